/*
 * Gives each transaction field a single shared string name, one static field per name, so code can
 * refer to a field through Fields rather than retyping its string; the value is the field name
 * with no prefix or separators, such as "AccountData" or "AmountTotal".
 */
namespace cyredex
{
    static internal class Fields
    {
        internal static string ACCOUNT_DATA = "AccountData";
        internal static string AMOUNT_TOTAL = "AmountTotal";
        internal static string AMOUNT_TIP = "AmountTip";
        internal static string AMOUNT_FEE = "AmountFee";
        internal static string AMOUNT_BILL = "AmountBill";
        internal static string AMOUNT_PREVIOUSLY_APPROVED = "AmountPreviouslyApproved";
        internal static string ACCOUNT_EXP_DATE = "AccountExpDate";
        internal static string APPROVAL_NUMBER = "ApprovalNumber";
        internal static string BILLING_STREET_ADDRESS = "BillingStreetAddress";
        internal static string BILLING_ZIP = "BillingZip";
        internal static string AMOUNT_CASH_BACK = "AmountCashBack";
        internal static string CASHIER = "Cashier";
        /// <summary>
        /// The three LEVEL2_ members carry no level prefix in their values: code that matches by
        /// value sees only "CustomerCode", "OrderNumber" and "AmountTax".
        /// </summary>
        internal static string LEVEL2_CUSTOMER_CODE = "CustomerCode";
        internal static string LEVEL2_ORDER_NUMBER = "OrderNumber";
        internal static string LEVEL2_AMOUNT_TAX = "AmountTax";
        /// <summary>
        /// Acronyms stay in upper case inside the values, as in "CVVNumber", "ACHType" and
        /// "ServerID", so a value cannot be rebuilt by title-casing the member name.
        /// </summary>
        internal static string CVV_NUMBER = "CVVNumber";
        internal static string BILLING_NAME = "BillingName";
        internal static string ROUTING = "Routing";
        internal static string PHONE = "Phone";
        internal static string ACH_TYPE = "ACHType";
        internal static string ACH_FORMAT = "ACHFormat";
        internal static string DRIVERS_LICENSE = "DriversLicense";
        internal static string DRIVERS_LICENSE_STATE = "DriversLicenseState";
        internal static string CHECK_NUMBER = "CheckNumber";
        internal static string SERVER_ID = "ServerID";
        internal static string TRANSACTION_REFERENCE = "TransactionReference";
        internal static string CLIENT_SOURCE = "ClientSource";
    }
}
