namespace talvania
{
    /// <summary>
    /// Security settings of a customer; Customer only creates it.
    /// </summary>
    public sealed class SecurityFields
    {
    }
}
