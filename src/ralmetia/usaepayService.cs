namespace cyredex.ralmetia {
    using System;
    using System.Web.Services;
    using System.Diagnostics;
    using System.Web.Services.Protocols;
    using System.Xml.Serialization;
    using System.ComponentModel;

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "2.0.50727.3053")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Web.Services.WebServiceBindingAttribute(Name="usaepayBinding", Namespace="urn:usaepay")]
    internal partial class usaepayService : System.Web.Services.Protocols.SoapHttpClientProtocol {
        
        /// <remarks/>
        public usaepayService() {
            this.Url = global::cyredex.Properties.Settings.Default.cyredex_usaepay_usaepayService;
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapRpcMethodAttribute("urn:usaepay#addCustomer", RequestNamespace="urn:usaepay", ResponseNamespace="urn:usaepay")]
        [return: System.Xml.Serialization.SoapElementAttribute("addCustomerReturn")]
        public string addCustomer(ueSecurityToken Token, CustomerObject CustomerData) {
            object[] results = this.Invoke("addCustomer", new object[] {
                        Token,
                        CustomerData});
            return ((string)(results[0]));
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapRpcMethodAttribute("urn:usaepay#addCustomerPaymentMethod", RequestNamespace="urn:usaepay", ResponseNamespace="urn:usaepay")]
        [return: System.Xml.Serialization.SoapElementAttribute("addCustomerPaymentMethodReturn")]
        public string addCustomerPaymentMethod(ueSecurityToken Token, string CustNum, PaymentMethod PaymentMethod, bool MakeDefault, bool Verify) {
            object[] results = this.Invoke("addCustomerPaymentMethod", new object[] {
                        Token,
                        CustNum,
                        PaymentMethod,
                        MakeDefault,
                        Verify});
            return ((string)(results[0]));
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapRpcMethodAttribute("urn:usaepay#captureTransaction", RequestNamespace="urn:usaepay", ResponseNamespace="urn:usaepay")]
        [return: System.Xml.Serialization.SoapElementAttribute("captureTransactionReturn")]
        public TransactionResponse captureTransaction(ueSecurityToken Token, string RefNum, double Amount) {
            object[] results = this.Invoke("captureTransaction", new object[] {
                        Token,
                        RefNum,
                        Amount});
            return ((TransactionResponse)(results[0]));
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapRpcMethodAttribute("urn:usaepay#closeBatch", RequestNamespace="urn:usaepay", ResponseNamespace="urn:usaepay")]
        [return: System.Xml.Serialization.SoapElementAttribute("closeBatchReturn")]
        public bool closeBatch(ueSecurityToken Token, string BatchRefNum) {
            object[] results = this.Invoke("closeBatch", new object[] {
                        Token,
                        BatchRefNum});
            return ((bool)(results[0]));
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapRpcMethodAttribute("urn:usaepay#copyCustomer", RequestNamespace="urn:usaepay", ResponseNamespace="urn:usaepay")]
        [return: System.Xml.Serialization.SoapElementAttribute("copyCustomerReturn")]
        public string copyCustomer(ueSecurityToken Token, string CustNum, ueSecurityToken NewToken) {
            object[] results = this.Invoke("copyCustomer", new object[] {
                        Token,
                        CustNum,
                        NewToken});
            return ((string)(results[0]));
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapRpcMethodAttribute("urn:usaepay#deleteCustomer", RequestNamespace="urn:usaepay", ResponseNamespace="urn:usaepay")]
        [return: System.Xml.Serialization.SoapElementAttribute("deleteCustomerReturn")]
        public bool deleteCustomer(ueSecurityToken Token, string CustNum) {
            object[] results = this.Invoke("deleteCustomer", new object[] {
                        Token,
                        CustNum});
            return ((bool)(results[0]));
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapRpcMethodAttribute("urn:usaepay#deleteCustomerPaymentMethod", RequestNamespace="urn:usaepay", ResponseNamespace="urn:usaepay")]
        [return: System.Xml.Serialization.SoapElementAttribute("deleteCustomerPaymentMethodReturn")]
        public bool deleteCustomerPaymentMethod(ueSecurityToken Token, string CustNum, string PaymentMethodID) {
            object[] results = this.Invoke("deleteCustomerPaymentMethod", new object[] {
                        Token,
                        CustNum,
                        PaymentMethodID});
            return ((bool)(results[0]));
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapRpcMethodAttribute("urn:usaepay#getAccountDetails", RequestNamespace="urn:usaepay", ResponseNamespace="urn:usaepay")]
        [return: System.Xml.Serialization.SoapElementAttribute("getAccountDetailsReturn")]
        public AccountDetails getAccountDetails(ueSecurityToken Token) {
            object[] results = this.Invoke("getAccountDetails", new object[] {
                        Token});
            return ((AccountDetails)(results[0]));
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapRpcMethodAttribute("urn:usaepay#getBatchStatus", RequestNamespace="urn:usaepay", ResponseNamespace="urn:usaepay")]
        [return: System.Xml.Serialization.SoapElementAttribute("getBatchStatusReturn")]
        public BatchStatus getBatchStatus(ueSecurityToken Token, string BatchRefNum) {
            object[] results = this.Invoke("getBatchStatus", new object[] {
                        Token,
                        BatchRefNum});
            return ((BatchStatus)(results[0]));
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapRpcMethodAttribute("urn:usaepay#getCustomer", RequestNamespace="urn:usaepay", ResponseNamespace="urn:usaepay")]
        [return: System.Xml.Serialization.SoapElementAttribute("getCustomerReturn")]
        public CustomerObject getCustomer(ueSecurityToken Token, string CustNum) {
            object[] results = this.Invoke("getCustomer", new object[] {
                        Token,
                        CustNum});
            return ((CustomerObject)(results[0]));
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapRpcMethodAttribute("urn:usaepay#getCustomerPaymentMethods", RequestNamespace="urn:usaepay", ResponseNamespace="urn:usaepay")]
        [return: System.Xml.Serialization.SoapElementAttribute("getCustomerPaymentMethodsReturn")]
        public PaymentMethod[] getCustomerPaymentMethods(ueSecurityToken Token, string CustNum) {
            object[] results = this.Invoke("getCustomerPaymentMethods", new object[] {
                        Token,
                        CustNum});
            return ((PaymentMethod[])(results[0]));
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapRpcMethodAttribute("urn:usaepay#getTransaction", RequestNamespace="urn:usaepay", ResponseNamespace="urn:usaepay")]
        [return: System.Xml.Serialization.SoapElementAttribute("getTransactionReturn")]
        public TransactionObject getTransaction(ueSecurityToken Token, string RefNum) {
            object[] results = this.Invoke("getTransaction", new object[] {
                        Token,
                        RefNum});
            return ((TransactionObject)(results[0]));
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapRpcMethodAttribute("urn:usaepay#getTransactionReport", RequestNamespace="urn:usaepay", ResponseNamespace="urn:usaepay")]
        [return: System.Xml.Serialization.SoapElementAttribute("getTransactionReportReturn")]
        public string getTransactionReport(ueSecurityToken Token, string StartDate, string EndDate, string Report, string Format) {
            object[] results = this.Invoke("getTransactionReport", new object[] {
                        Token,
                        StartDate,
                        EndDate,
                        Report,
                        Format});
            return ((string)(results[0]));
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapRpcMethodAttribute("urn:usaepay#postAuth", RequestNamespace="urn:usaepay", ResponseNamespace="urn:usaepay")]
        [return: System.Xml.Serialization.SoapElementAttribute("postAuthReturn")]
        public TransactionResponse postAuth(ueSecurityToken Token, TransactionRequestObject Params) {
            object[] results = this.Invoke("postAuth", new object[] {
                        Token,
                        Params});
            return ((TransactionResponse)(results[0]));
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapRpcMethodAttribute("urn:usaepay#runAuthOnly", RequestNamespace="urn:usaepay", ResponseNamespace="urn:usaepay")]
        [return: System.Xml.Serialization.SoapElementAttribute("runAuthOnlyReturn")]
        public TransactionResponse runAuthOnly(ueSecurityToken Token, TransactionRequestObject Params) {
            object[] results = this.Invoke("runAuthOnly", new object[] {
                        Token,
                        Params});
            return ((TransactionResponse)(results[0]));
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapRpcMethodAttribute("urn:usaepay#runCheckCredit", RequestNamespace="urn:usaepay", ResponseNamespace="urn:usaepay")]
        [return: System.Xml.Serialization.SoapElementAttribute("runCheckCreditReturn")]
        public TransactionResponse runCheckCredit(ueSecurityToken Token, TransactionRequestObject Params) {
            object[] results = this.Invoke("runCheckCredit", new object[] {
                        Token,
                        Params});
            return ((TransactionResponse)(results[0]));
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapRpcMethodAttribute("urn:usaepay#runCheckSale", RequestNamespace="urn:usaepay", ResponseNamespace="urn:usaepay")]
        [return: System.Xml.Serialization.SoapElementAttribute("runCheckSaleReturn")]
        public TransactionResponse runCheckSale(ueSecurityToken Token, TransactionRequestObject Params) {
            object[] results = this.Invoke("runCheckSale", new object[] {
                        Token,
                        Params});
            return ((TransactionResponse)(results[0]));
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapRpcMethodAttribute("urn:usaepay#runCredit", RequestNamespace="urn:usaepay", ResponseNamespace="urn:usaepay")]
        [return: System.Xml.Serialization.SoapElementAttribute("runCreditReturn")]
        public TransactionResponse runCredit(ueSecurityToken Token, TransactionRequestObject Params) {
            object[] results = this.Invoke("runCredit", new object[] {
                        Token,
                        Params});
            return ((TransactionResponse)(results[0]));
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapRpcMethodAttribute("urn:usaepay#runCustomerTransaction", RequestNamespace="urn:usaepay", ResponseNamespace="urn:usaepay")]
        [return: System.Xml.Serialization.SoapElementAttribute("runCustomerTransactionReturn")]
        public TransactionResponse runCustomerTransaction(ueSecurityToken Token, string CustNum, CustomerTransactionDetail Details, string Command, string PaymentMethodID) {
            object[] results = this.Invoke("runCustomerTransaction", new object[] {
                        Token,
                        CustNum,
                        Details,
                        Command,
                        PaymentMethodID});
            return ((TransactionResponse)(results[0]));
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapRpcMethodAttribute("urn:usaepay#runQuickCredit", RequestNamespace="urn:usaepay", ResponseNamespace="urn:usaepay")]
        [return: System.Xml.Serialization.SoapElementAttribute("runQuickCreditReturn")]
        public TransactionResponse runQuickCredit(ueSecurityToken Token, string RefNum, TransactionDetail Details) {
            object[] results = this.Invoke("runQuickCredit", new object[] {
                        Token,
                        RefNum,
                        Details});
            return ((TransactionResponse)(results[0]));
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapRpcMethodAttribute("urn:usaepay#runQuickSale", RequestNamespace="urn:usaepay", ResponseNamespace="urn:usaepay")]
        [return: System.Xml.Serialization.SoapElementAttribute("runQuickSaleReturn")]
        public TransactionResponse runQuickSale(ueSecurityToken Token, string RefNum, TransactionDetail Details, bool AuthOnly) {
            object[] results = this.Invoke("runQuickSale", new object[] {
                        Token,
                        RefNum,
                        Details,
                        AuthOnly});
            return ((TransactionResponse)(results[0]));
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapRpcMethodAttribute("urn:usaepay#runSale", RequestNamespace="urn:usaepay", ResponseNamespace="urn:usaepay")]
        [return: System.Xml.Serialization.SoapElementAttribute("runSaleReturn")]
        public TransactionResponse runSale(ueSecurityToken Token, TransactionRequestObject Params) {
            object[] results = this.Invoke("runSale", new object[] {
                        Token,
                        Params});
            return ((TransactionResponse)(results[0]));
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapRpcMethodAttribute("urn:usaepay#runTransaction", RequestNamespace="urn:usaepay", ResponseNamespace="urn:usaepay")]
        [return: System.Xml.Serialization.SoapElementAttribute("runTransactionReturn")]
        public TransactionResponse runTransaction(ueSecurityToken Token, TransactionRequestObject Params) {
            object[] results = this.Invoke("runTransaction", new object[] {
                        Token,
                        Params});
            return ((TransactionResponse)(results[0]));
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapRpcMethodAttribute("urn:usaepay#searchTransactionsCount", RequestNamespace="urn:usaepay", ResponseNamespace="urn:usaepay")]
        [return: System.Xml.Serialization.SoapElementAttribute("searchTransactionsCountReturn")]
        public TransactionSearchResult searchTransactionsCount(ueSecurityToken Token, SearchParam[] Search, bool MatchAll, string Start, string Limit, string Sort) {
            object[] results = this.Invoke("searchTransactionsCount", new object[] {
                        Token,
                        Search,
                        MatchAll,
                        Start,
                        Limit,
                        Sort});
            return ((TransactionSearchResult)(results[0]));
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapRpcMethodAttribute("urn:usaepay#updateCustomer", RequestNamespace="urn:usaepay", ResponseNamespace="urn:usaepay")]
        [return: System.Xml.Serialization.SoapElementAttribute("updateCustomerReturn")]
        public bool updateCustomer(ueSecurityToken Token, string CustNum, CustomerObject CustomerData) {
            object[] results = this.Invoke("updateCustomer", new object[] {
                        Token,
                        CustNum,
                        CustomerData});
            return ((bool)(results[0]));
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapRpcMethodAttribute("urn:usaepay#updateCustomerPaymentMethod", RequestNamespace="urn:usaepay", ResponseNamespace="urn:usaepay")]
        [return: System.Xml.Serialization.SoapElementAttribute("updateCustomerPaymentMethodReturn")]
        public bool updateCustomerPaymentMethod(ueSecurityToken Token, PaymentMethod PaymentMethod, bool Verify) {
            object[] results = this.Invoke("updateCustomerPaymentMethod", new object[] {
                        Token,
                        PaymentMethod,
                        Verify});
            return ((bool)(results[0]));
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapRpcMethodAttribute("urn:usaepay#voidTransaction", RequestNamespace="urn:usaepay", ResponseNamespace="urn:usaepay")]
        [return: System.Xml.Serialization.SoapElementAttribute("voidTransactionReturn")]
        public bool voidTransaction(ueSecurityToken Token, string RefNum) {
            object[] results = this.Invoke("voidTransaction", new object[] {
                        Token,
                        RefNum});
            return ((bool)(results[0]));
        }
    }
}
