namespace cyredex.ralmetia {
    using System;
    using System.Diagnostics;
    using System.Xml.Serialization;
    using System.ComponentModel;

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "2.0.50727.3053")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.SoapTypeAttribute(Namespace="urn:usaepay")]
    public partial class ueSecurityToken {
        /// <remarks/>
        public string SourceKey;
        
        /// <remarks/>
        public ueHash PinHash;
        
        /// <remarks/>
        public string ClientIP;
    }

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "2.0.50727.3053")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.SoapTypeAttribute(Namespace="urn:usaepay")]
    public partial class ueHash {
        /// <remarks/>
        public string Type;
        
        /// <remarks/>
        public string Seed;
        
        /// <remarks/>
        public string HashValue;
    }

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "2.0.50727.3053")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.SoapTypeAttribute(Namespace="urn:usaepay")]
    public partial class CustomerObject {
        /// <remarks/>
        public string CustomerID;
        
        /// <remarks/>
        public Address BillingAddress;
        
        /// <remarks/>
        public PaymentMethod[] PaymentMethods;
        
        /// <remarks/>
        public bool Enabled;
        
        /// <remarks/>
        public string Schedule;
        
        /// <remarks/>
        public string Next;
    }

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "2.0.50727.3053")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.SoapTypeAttribute(Namespace="urn:usaepay")]
    public partial class Address {
        /// <remarks/>
        public string FirstName;
        
        /// <remarks/>
        public string LastName;
        
        /// <remarks/>
        public string Company;
        
        /// <remarks/>
        public string Street;
        
        /// <remarks/>
        public string Street2;
        
        /// <remarks/>
        public string City;
        
        /// <remarks/>
        public string State;
        
        /// <remarks/>
        public string Zip;
        
        /// <remarks/>
        public string Country;
        
        /// <remarks/>
        public string Phone;
        
        /// <remarks/>
        public string Email;
    }

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "2.0.50727.3053")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.SoapTypeAttribute(Namespace="urn:usaepay")]
    public partial class PaymentMethod {
        /// <remarks/>
        public string MethodID;
        
        /// <remarks/>
        public string MethodName;
        
        /// <remarks/>
        public string SecondarySort;
        
        /// <remarks/>
        public CreditCardData CreditCardData;
        
        /// <remarks/>
        public CheckData CheckData;
    }

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "2.0.50727.3053")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.SoapTypeAttribute(Namespace="urn:usaepay")]
    public partial class CreditCardData {
        /// <remarks/>
        public string CardType;
        
        /// <remarks/>
        public string CardNumber;
        
        /// <remarks/>
        public string CardExpiration;
        
        /// <remarks/>
        public string CardCode;
        
        /// <remarks/>
        public string AvsStreet;
        
        /// <remarks/>
        public string AvsZip;
        
        /// <remarks/>
        public bool CardPresent;
        
        /// <remarks/>
        public string MagStripe;
    }

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "2.0.50727.3053")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.SoapTypeAttribute(Namespace="urn:usaepay")]
    public partial class CheckData {
        /// <remarks/>
        public string CheckNumber;
        
        /// <remarks/>
        public string Routing;
        
        /// <remarks/>
        public string Account;
        
        /// <remarks/>
        public string AccountType;
        
        /// <remarks/>
        public string DriversLicense;
        
        /// <remarks/>
        public string DriversLicenseState;
        
        /// <remarks/>
        public string RecordType;
    }

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "2.0.50727.3053")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.SoapTypeAttribute(Namespace="urn:usaepay")]
    public partial class TransactionRequestObject {
        /// <remarks/>
        public string Command;
        
        /// <remarks/>
        public string RefNum;
        
        /// <remarks/>
        public string AuthCode;
        
        /// <remarks/>
        public string AccountHolder;
        
        /// <remarks/>
        public TransactionDetail Details;
        
        /// <remarks/>
        public Address BillingAddress;
        
        /// <remarks/>
        public CreditCardData CreditCardData;
        
        /// <remarks/>
        public CheckData CheckData;
    }

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "2.0.50727.3053")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.SoapTypeAttribute(Namespace="urn:usaepay")]
    public partial class TransactionDetail {
        /// <remarks/>
        public string Invoice;
        
        /// <remarks/>
        public string PONum;
        
        /// <remarks/>
        public string OrderID;
        
        /// <remarks/>
        public string Clerk;
        
        /// <remarks/>
        public string Comments;
        
        /// <remarks/>
        public double Amount;
        
        /// <remarks/>
        [System.Xml.Serialization.SoapIgnoreAttribute()]
        public bool AmountSpecified;
        
        /// <remarks/>
        public double Tax;
        
        /// <remarks/>
        [System.Xml.Serialization.SoapIgnoreAttribute()]
        public bool TaxSpecified;
        
        /// <remarks/>
        public double Tip;
        
        /// <remarks/>
        [System.Xml.Serialization.SoapIgnoreAttribute()]
        public bool TipSpecified;
    }

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "2.0.50727.3053")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.SoapTypeAttribute(Namespace="urn:usaepay")]
    public partial class CustomerTransactionDetail {
        /// <remarks/>
        public string Invoice;
        
        /// <remarks/>
        public string Clerk;
        
        /// <remarks/>
        public string Comments;
        
        /// <remarks/>
        public double Amount;
        
        /// <remarks/>
        [System.Xml.Serialization.SoapIgnoreAttribute()]
        public bool AmountSpecified;
        
        /// <remarks/>
        public double Tip;
        
        /// <remarks/>
        [System.Xml.Serialization.SoapIgnoreAttribute()]
        public bool TipSpecified;
    }

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "2.0.50727.3053")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.SoapTypeAttribute(Namespace="urn:usaepay")]
    public partial class TransactionObject {
        /// <remarks/>
        public string TransactionType;
        
        /// <remarks/>
        public string AccountHolder;
        
        /// <remarks/>
        public TransactionDetail Details;
        
        /// <remarks/>
        public CreditCardData CreditCardData;
        
        /// <remarks/>
        public CheckData CheckData;
    }

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "2.0.50727.3053")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.SoapTypeAttribute(Namespace="urn:usaepay")]
    public partial class TransactionResponse {
        /// <remarks/>
        public string RefNum;
        
        /// <remarks/>
        public string BatchRefNum;
        
        /// <remarks/>
        public string BatchNum;
        
        /// <remarks/>
        public string ResultCode;
        
        /// <remarks/>
        public string AuthCode;
        
        /// <remarks/>
        public string AvsResultCode;
        
        /// <remarks/>
        public string AvsResult;
        
        /// <remarks/>
        public string CardCodeResultCode;
        
        /// <remarks/>
        public string CardCodeResult;
        
        /// <remarks/>
        public string Error;
    }

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "2.0.50727.3053")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.SoapTypeAttribute(Namespace="urn:usaepay")]
    public partial class SearchParam {
        /// <remarks/>
        public string Field;
        
        /// <remarks/>
        public string Type;
        
        /// <remarks/>
        public string Value;
    }

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "2.0.50727.3053")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.SoapTypeAttribute(Namespace="urn:usaepay")]
    public partial class TransactionSearchResult {
        /// <remarks/>
        public float SalesAmount;
        
        /// <remarks/>
        public float CreditsAmount;
    }

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "2.0.50727.3053")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.SoapTypeAttribute(Namespace="urn:usaepay")]
    public partial class BatchStatus {
        /// <remarks/>
        public string BatchRefNum;
        
        /// <remarks/>
        public string Sequence;
        
        /// <remarks/>
        public string SalesCount;
        
        /// <remarks/>
        public double SalesAmount;
        
        /// <remarks/>
        public string CreditsCount;
        
        /// <remarks/>
        public double CreditsAmount;
    }

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "2.0.50727.3053")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.SoapTypeAttribute(Namespace="urn:usaepay")]
    public partial class AccountDetails {
        /// <remarks/>
        public string CreditCardPlatform;
        
        /// <remarks/>
        public string Industry;
        
        /// <remarks/>
        public string CheckPlatform;
    }

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "2.0.50727.3053")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.SoapTypeAttribute(Namespace="urn:usaepay")]
    public partial class MerchantSearchResult {
    }
}
