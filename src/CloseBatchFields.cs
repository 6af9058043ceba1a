namespace cyredex
{
    /// <summary>
    /// Totals of the batch closed by a CloseBatch on the gateway.
    /// </summary>
    public sealed class CloseBatchFields
    {
        public int CreditCount;
        public double CreditSettled;
        public string CreditResultMessage = "";
    }
}
