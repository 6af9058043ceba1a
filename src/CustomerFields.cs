/*
 * Holds one customer's contact details as public string fields that start out null; Clear sets
 * every field to an empty string rather than back to null, so cleared and unset customers differ.
 */
namespace cyredex
{
    public sealed class CustomerFields
    {
        public string CustomerID=null ;
        public string FirstName=null ;
        public string LastName=null ;
        public string Company=null ;
        public string Address=null ;
        public string Address2=null ;
        public string City=null ;
        public string State=null ;
        public string Zip=null ;
        public string Country=null ;
        public string Phone=null ;
        public string EMail=null ;

        // Clears this field
        internal void Clear()
        {
            CustomerID = Company = FirstName = LastName = Address = Address2 = City = State = Zip = Country = Phone = EMail="";
        }
    }
}
