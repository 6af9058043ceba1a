/*
 * Wraps a SOAP gateway client to manage stored customers and their payment methods and to run
 * card, check, gift, void, tip and capture transactions for an EasyIntegrator host. The host
 * supplies settings and input fields and receives every outcome through its resultsFields.
 * runTransaction takes an XML request, sets per-request fields and flags, checks them in validate,
 * dispatches to a gateway call (or to the gift server over HTTPS), and builds an XML reply.
 * setConnectionParams must run before any gateway call, since it builds the two security tokens
 * and sets the endpoint. Each gateway wrapper retries once on the other endpoint after a non-SOAP
 * failure, flipping the failover flag through switchFailover.
 */
using System;
using System.Text;
using System.Windows.Forms;
using cyredex.ralmetia;
using talvania;
using System.Xml;
using System.Net;
using System.IO;
using System.Security.Cryptography;
using System.Xml.Serialization;
using System.CodeDom.Compiler;
using System.Security.Permissions;
using Microsoft.VisualBasic;

namespace cyredex
{
    /// <summary>
    /// One instance keeps state between calls: the cached customerObject, the last response, and
    /// the request fields and flags that runTransaction sets. Calls on one instance should
    /// therefore run one at a time.
    /// </summary>
    public sealed class Customer
    {
        /// <summary>
        /// Gateway SOAP client shared by every call. Its Url is replaced by setConnectionParams,
        /// which also runs on each failover switch.
        /// </summary>
        private usaepayService client;

        /// <summary>
        /// A blank or "0" value means no stored customer. validate parses this value, and any
        /// number above zero sends runTransaction down the stored-customer path.
        /// </summary>
        public String CustomerRef = null;
        /// <summary>
        /// Method id of the stored payment to charge. When it is blank or zero,
        /// runCustomerTransaction asks the user to pick one in a dialog.
        /// </summary>
        public String PaymentID = null;

        public CustomerFields customerFields = null;
        public SecurityFields securityFields = null;

        internal EasyIntegrator easyIntegrator = null;

        internal CreditCardData cc = null;
        internal CheckData checkData = null;
        internal BatchStatus batch = null;

        /// <summary>
        /// Stays null until setConnectionParams runs. switchFailover reads it, so a failover before
        /// that call throws.
        /// </summary>
        private CommunicationFields communicationFields = null;
        private String userName = null;
        private String password = null;

        private String masterUserName = null;
        private String masterPassword = null;

        // Gift server account information
        private String giftServer = null;
        private String giftServerPassword = null;

        /// <summary>
        /// Copied from the communication settings. When true, customer records are kept under the
        /// master account and copied to the transaction account for each charge.
        /// </summary>
        private bool useMultiLocation = false;

        /// <summary>
        /// The hash object most recently built by getToken. Each token carries its own hash, so
        /// this only points at the last one built.
        /// </summary>
        private ueHash hash = null;
        /// <summary>
        /// Token for the transaction account, used for sales, voids, reports and batches.
        /// </summary>
        private ueSecurityToken token = null;
        /// <summary>
        /// Token for customer-record calls. It is the same object as token unless multi-location is
        /// on.
        /// </summary>
        private ueSecurityToken masterToken = null;
        private Address address = null;
        /// <summary>
        /// Cached customer record. setAsDefault, UpdateExpirationDate and the multi-location path
        /// read its PaymentMethods, so it must be loaded before they run.
        /// </summary>
        internal CustomerObject customerObject = null;
        private TransactionDetail transDetails = null;
        private TransactionObject transObject = null;
        private TransactionResponse response = null;
        private PaymentMethod[] payments = null;

        /// <summary>
        /// Holds the message of the most recent failed check or call. runTransaction rethrows it as
        /// the error text.
        /// </summary>
        private String LastError = "";
        private String transName = null;

        private String transType = null;

        /// <summary>
        /// Request flags set together at the start of runTransaction. validate and the dispatch
        /// there read them.
        /// </summary>
        private bool isVoid = false;
        private bool isAddTip = false;
        private bool isForce = false;
        private bool isGift = false;
        private bool isRefund = false;
        private bool isQuickTransaction = false;

        /// <summary>
        /// Values reported in the BILLING_NAME, AMOUNT_TOTAL and AMOUNT_TIP reply attributes.
        /// runTransaction resets them to empty or zero on every request.
        /// </summary>
        private String billingName = "";
        private String paymentName = "";
        private double amount = 0.0;
        private double amountTip = 0.0;

        /// <summary>
        /// Per-request working state. node and param point first at the incoming Document/Params
        /// elements and later at the reply elements. account and uniqueTransRef hold the raw
        /// request attributes.
        /// </summary>
        TransactionRequestObject transaction = null;
        XmlElement node = null;
        XmlElement param = null;
        String account = null;
        String uniqueTransRef = null;
        bool isCustomerTransaction = false;

        /// <summary>
        /// Creates the SOAP client and empty field holders only. Tokens and the endpoint URL come
        /// later from setConnectionParams.
        /// </summary>
        internal Customer(EasyIntegrator easyIntegrator)
        {
            this.easyIntegrator = easyIntegrator;
            customerFields = new CustomerFields();
            securityFields = new SecurityFields();
            client = new usaepayService();
        }

        /// <summary>
        /// These four accessors work on the host's communication settings, not on the
        /// communicationFields held by this class.
        /// </summary>
        internal void setFailover(bool on)
        {
            easyIntegrator.communicationFields.failOver = on;
        }

        internal bool getFailover()
        {
            return easyIntegrator.communicationFields.failOver;
        }

        internal void setGiftFailover(bool on)
        {
            easyIntegrator.communicationFields.giftFailOver = on;
        }

        internal bool getGiftFailover()
        {
            return easyIntegrator.communicationFields.giftFailOver;
        }

        /// <summary>
        /// Clears the public references and LastError to empty strings rather than null, which the
        /// blank checks in this class treat the same way.
        /// </summary>
        public void Clear()
        {
            PaymentID = LastError = CustomerRef = "";
            if (customerFields != null) customerFields.Clear();
        }

        #region Calls to Gateway
        /// <summary>
        /// Gateway-call pattern shared by the wrappers below: a SoapException is a gateway answer
        /// and is rethrown without retry. Any other failure flips to the other endpoint and tries
        /// once more. If that retry also fails, the switch is undone so the endpoint choice ends
        /// where it began.
        /// </summary>
        private CustomerObject getCustomerObject(ueSecurityToken token, String customerRef)
        {
            try
            {
                try
                {
                    // Stores the fetched record in the customerObject field as well as returning
                    // it, so callers and later methods share the same instance.
                    customerObject = client.getCustomer(token, customerRef);
                    return customerObject;
                }
                catch (System.Web.Services.Protocols.SoapException e)
                {
                    throw e;
                }
                catch
                {
                    // switchFailover also rebuilds both tokens, but this retry passes the token
                    // captured in the parameter, not the rebuilt one.
                    switchFailover();
                    try
                    {
                        customerObject = client.getCustomer(token, customerRef);
                        return customerObject;
                    }
                    catch (System.Web.Services.Protocols.SoapException e)
                    {
                        throw e;
                    }
                    catch (Exception e)
                    {
                        switchFailover();
                        throw e;
                    }
                }
            }
            finally
            {
                try
                {
                    // Runs on success and on failure alike, using whatever customerObject holds at
                    // that point. Null name parts concatenate as empty, so FirstName "Ann" with a
                    // null LastName gives "Ann ".
                    if (customerObject != null
                        && customerObject.BillingAddress != null)
                        easyIntegrator.resultsFields.BillingName =
                            customerObject.BillingAddress.FirstName + " " +
                            customerObject.BillingAddress.LastName;
                }
                catch (System.Exception) { }
            }
        }

        /// <summary>
        /// Returns the reference the gateway assigns to the new customer, with the same retry rules
        /// as getCustomerObject.
        /// </summary>
        private String addCustomer(ueSecurityToken token, CustomerObject customerObject)
        {
            try
            {
                return client.addCustomer(token, customerObject);
            }
            catch (System.Web.Services.Protocols.SoapException e)
            {
                throw e;
            }
            catch
            {
                switchFailover();
                try
                {
                    return client.addCustomer(token, customerObject);
                }
                catch (System.Web.Services.Protocols.SoapException e)
                {
                    throw e;
                }
                catch (Exception e)
                {
                    switchFailover();
                    throw e;
                }
            }
        }

        /// <summary>
        /// Chooses the call from the host's TransType, so QuickTransaction sets that field before
        /// calling here. A return type runs runQuickCredit, and any other type runs runQuickSale
        /// with auth telling the gateway whether to authorize only.
        /// </summary>
        private TransactionResponse runQuickTransaction(ueSecurityToken token, String UTRef,
            TransactionDetail details)
        {
            bool auth = Trans.isAuth(easyIntegrator.transFields.TransType);
            bool credit = Trans.isReturn(easyIntegrator.transFields.TransType);
            try
            {
                if (credit) return client.runQuickCredit(token, UTRef, details);
                else return client.runQuickSale(token, UTRef, details, auth);
            }
            catch (System.Web.Services.Protocols.SoapException e)
            {
                throw e;
            }
            catch
            {
                switchFailover();
                try
                {
                    if (credit) return client.runQuickCredit(token, UTRef, details);
                    else return client.runQuickSale(token, UTRef, details, auth);
                }
                catch (Exception e)
                {
                    switchFailover();
                    throw e;
                }
            }
        }

        /// <summary>
        /// The five wrappers below follow the getCustomerObject retry rules, each for one gateway
        /// command on a prepared TransactionRequestObject.
        /// </summary>
        private TransactionResponse runSale(ueSecurityToken token, TransactionRequestObject transaction)
        {
            try
            {
                return client.runSale(token, transaction);
            }
            catch (System.Web.Services.Protocols.SoapException e)
            {
                throw e;
            }
            catch
            {
                switchFailover();
                try
                {
                    return client.runSale(token, transaction);
                }
                catch (System.Web.Services.Protocols.SoapException e)
                {
                    throw e;
                }
                catch (Exception e)
                {
                    switchFailover();
                    throw e;
                }
            }
        }

        private TransactionResponse runCredit(ueSecurityToken token, TransactionRequestObject transaction)
        {
            try
            {
                return client.runCredit(token, transaction);
            }
            catch (System.Web.Services.Protocols.SoapException e)
            {
                throw e;
            }
            catch
            {
                switchFailover();
                try
                {
                    return client.runCredit(token, transaction);
                }
                catch (System.Web.Services.Protocols.SoapException e)
                {
                    throw e;
                }
                catch (Exception e)
                {
                    switchFailover();
                    throw e;
                }
            }
        }

        private TransactionResponse runAuthOnly(ueSecurityToken token, TransactionRequestObject transaction)
        {
            try
            {
                return client.runAuthOnly(token, transaction);
            }
            catch (System.Web.Services.Protocols.SoapException e)
            {
                throw e;
            }
            catch 
            {
                switchFailover();
                try
                {
                    return client.runAuthOnly(token, transaction);
                }
                catch (System.Web.Services.Protocols.SoapException e)
                {
                    throw e;
                }
                catch (Exception e)
                {
                    switchFailover();
                    throw e;
                }
            }
        }

        /// <summary>
        /// Posts an offline (force) authorization. runTransaction fills transaction.AuthCode with
        /// the approval number before calling this.
        /// </summary>
        private TransactionResponse postAuth(ueSecurityToken token, TransactionRequestObject transaction)
        {
            try
            {
                return client.postAuth(token, transaction);
            }
            catch (System.Web.Services.Protocols.SoapException e)
            {
                throw e;
            }
            catch 
            {
                switchFailover();
                try
                {
                    return client.postAuth(token, transaction);
                }
                catch (System.Web.Services.Protocols.SoapException e)
                {
                    throw e;
                }
                catch (Exception e)
                {
                    switchFailover();
                    throw e;
                }
            }
        }

        /// <summary>
        /// Looks up an earlier transaction by its reference number. On the first attempt a found
        /// transaction also fills the masked account and card type in the results.
        /// </summary>
        private TransactionObject getTransaction(ueSecurityToken token, String refNum)
        {
            try
            {
                TransactionObject t = client.getTransaction(token, refNum);
                if (t != null) populateAccountWithTrans(t);
                return t;
            }
            catch (System.Web.Services.Protocols.SoapException e)
            {
                throw e;
            }
            catch 
            {
                switchFailover();
                try
                {
                    return client.getTransaction(token, refNum);
                }
                catch (System.Web.Services.Protocols.SoapException e)
                {
                    throw e;
                }
                catch (Exception e)
                {
                    switchFailover();
                    throw e;
                }
            }
        }

        /// <summary>
        /// Fills the result account fields from a fetched transaction. A card number takes
        /// precedence over check data, and when neither is present the fields are left as they
        /// were.
        /// </summary>
        private void populateAccountWithTrans(TransactionObject transObject)
        {
            if (transObject.CreditCardData != null && transObject.CreditCardData.CardNumber != null)
            {
                easyIntegrator.resultsFields.MaskedAccount =
                    Swipe.maskAndTruncate(transObject.CreditCardData.CardNumber);

                easyIntegrator.resultsFields.AccountCardType =
                    CIPUtils.customerCardType(transObject.CreditCardData.CardType);

            }
            else if (transObject.CheckData != null && transObject.CheckData.Account != null)
            {
                easyIntegrator.resultsFields.MaskedAccount = 
                    Swipe.maskAndTruncate(transObject.CheckData.Account);
                // Check accounts are always reported with the card type "CK", the same code
                // runTransaction and populateResultsFromPayment use.
                easyIntegrator.resultsFields.AccountCardType = "CK";
            }
        }

        /// <summary>
        /// Stamps the machine name and library version into the gateway comments, so the sending
        /// workstation can be seen on the gateway record.
        /// </summary>
        private void setComments(TransactionDetail transDetails, bool addRunningMode)
        {
            transDetails.Comments = Environment.MachineName + " / DLL " + EasyIntegrator.GetVersion(true);
        }

        /// <summary>
        /// Reuses the card stored on an earlier transaction (UniqueTransRef) for a new sale, auth
        /// or credit of AmountTotal. Returns true only for result code "A". Missing references and
        /// zero or negative amounts are rejected before any gateway call.
        /// </summary>
        internal bool QuickTransaction(String transType)
        {
            if (CIPUtils.isBlank(easyIntegrator.transFields.UniqueTransRef))
                throw new Exception("No Unique Transaction Reference found.");
            if (easyIntegrator.transFields.AmountTotal <= 0)
                throw new Exception("Invalid amount: " +
                    CIPUtils.formatAsAmount(easyIntegrator.transFields.AmountTotal) + ".");
            CIPUtils.showProcessing(Trans.getTransCaption(transType));
            try
            {
                // Must be set before runQuickTransaction, which picks credit or sale from this
                // field.
                easyIntegrator.transFields.TransType = transType;
                transObject = getTransaction(token, easyIntegrator.transFields.UniqueTransRef);
                if (transObject == null)
                    throw new Exception("Transaction not found.");
                // A check transaction can't be reused here. When AccountType reads CHECKING or
                // SAVINGS (any case, because of ToUpper), the request is refused before anything
                // is sent.
                if (transObject.CheckData != null)
                {
                    String t = "";
                    if (transObject != null && transObject.CheckData != null && 
                        !CIPUtils.isBlank(transObject.CheckData.AccountType)) 
                        t = transObject.CheckData.AccountType.ToUpper();
                    if (t.Equals("CHECKING") || t.Equals("SAVINGS"))
                        throw new Exception("Invalid Transaction. The Transaction Reference " +
                            "points to a Check Transaction");
                }
                populateAccountWithTrans(transObject);
                transDetails = new TransactionDetail();
                // validateStrings runs before the ToUpper calls below, which would throw on a null
                // field.
                easyIntegrator.transFields.validateStrings();
                transDetails.Amount = easyIntegrator.transFields.AmountTotal;
                transDetails.AmountSpecified = true;
                transDetails.Clerk = easyIntegrator.transFields.Cashier.ToUpper();
                transDetails.Invoice = easyIntegrator.transFields.TransactionReference.ToUpper();
                transDetails.OrderID = easyIntegrator.transFields.Level2OrderNumber.ToUpper();
                transDetails.Tax = easyIntegrator.transFields.Level2Tax;
                // A tax of 0 is left unsent because TaxSpecified is false, so the gateway sees no
                // tax rather than a zero tax.
                transDetails.TaxSpecified = (transDetails.Tax != 0);
                transDetails.PONum = easyIntegrator.transFields.Level2CustomerCode.ToUpper();
                setComments(transDetails, false);

                // Set before the call so a failed gateway request still reports the amount that
                // was attempted.
                easyIntegrator.resultsFields.AmountProcessed = easyIntegrator.transFields.AmountTotal;
                response = runQuickTransaction(token, easyIntegrator.transFields.UniqueTransRef, transDetails);
                populateResults(response);
                easyIntegrator.resultsFields.TransactionType = transType;
                return response.ResultCode.Equals("A");
            }
            finally { CIPUtils.disposeProcessing(); }
        }

        /// <summary>
        /// Flips the primary/backup choice and rebuilds tokens and the URL from the stored
        /// settings. It relies on setConnectionParams having stored communicationFields.
        /// </summary>
        private void switchFailover()
        {
            communicationFields.failOver = !communicationFields.failOver;
            setConnectionParams(communicationFields);
        }

        /// <summary>
        /// Deletes a payment method from a stored customer through the master token. The customer
        /// is fetched first so a bad reference fails with a clear message. Every failure is shown
        /// to the user and reported as false.
        /// </summary>
        public bool DeletePayment(String CustRef, String PaymentID)
        {
            bool result = false;
            try
            {
                easyIntegrator.resultsFields.Clear();
                CustomerRef = CustRef;
                this.PaymentID = PaymentID;
                CIPUtils.showProcessing("Delete Payment: " + PaymentID + " from Customer: " + CustomerRef);
                // CustomerRef and PaymentID were already copied to the public fields before these
                // checks, so they keep the passed values even when the checks fail.
                if (CIPUtils.isBlankOrZero(CustomerRef))
                    throw new Exception("CustomerRef not set.");
                if (CIPUtils.isBlankOrZero(PaymentID))
                    throw new Exception("PaymentID not set.");

                customerObject = getCustomerObject(masterToken, CustomerRef);
                if (customerObject == null)
                    throw new Exception("Invalid CustomerRef " + CustomerRef + ".");

                result = client.deleteCustomerPaymentMethod(masterToken, CustomerRef, PaymentID);
            }
            catch (Exception e)
            {
                easyIntegrator.resultsFields.ResultMessage = e.Message;
                CIPUtils.showException(e.Message);
                result = false;
            }
            finally { CIPUtils.disposeProcessing(); }
            easyIntegrator.resultsFields.ResultStatus = result;
            return result;
        }

        /// <summary>
        /// Opens the card-entry dialog for an existing customer. On OK the new method becomes the
        /// default and the masked number and card type are reported. Cancel returns false without
        /// an error message.
        /// </summary>
        public bool AddCreditPayment(string CustRef)
        {
            bool result = false;
            try
            {
                CustomerRef = CustRef;
                easyIntegrator.resultsFields.Clear();
                CIPUtils.showProcessing("Add Credit Payment to Customer " + CustomerRef);
                if (CIPUtils.isBlankOrZero(CustomerRef))
                    throw new Exception("CustomerRef not set.");

                customerObject = getCustomerObject(masterToken, CustomerRef);
                if (customerObject == null)
                    throw new Exception("Invalid CustomerRef " + CustomerRef + ".");

                // The processing indicator is closed before the modal dialog so it doesn't sit
                // over it. The finally block closes it again on the error paths.
                CIPUtils.disposeProcessing();
                DlgCustomerCCPayment frm = new DlgCustomerCCPayment(this);
                DialogResult dr = frm.ShowDialog();
                result = (dr == DialogResult.OK);

                if (result)
                {
                    PaymentID = frm.methodID;
                    // setAsDefault walks customerObject.PaymentMethods, loaded just above by
                    // getCustomerObject.
                    setAsDefault(null, PaymentID);
                    easyIntegrator.resultsFields.ResultMessage = "Payment " + PaymentID + " Added";
                    easyIntegrator.resultsFields.MaskedAccount = Swipe.maskAndTruncate(
                        frm.payment.CreditCardData.CardNumber);
                    easyIntegrator.resultsFields.AccountCardType = CIPUtils.customerCardType(
                        frm.payment.CreditCardData.CardType);
                }
            }
            catch (Exception e)
            {
                CIPUtils.showException(easyIntegrator, e);
                result = false;
            }
            finally { CIPUtils.disposeProcessing(); }
            easyIntegrator.resultsFields.ResultStatus = result;
            return result;
        }

        /// <summary>
        /// Changes the expiry of one stored card through a dialog. Returns true only when the
        /// dialog ends with OK and the gateway accepts the update. Unlike the other public calls
        /// here, no processing indicator is shown.
        /// </summary>
        public bool UpdateExpirationDate(string CustRef, string PaymentID)
        {
            bool result = false;
            try
            {
                CustomerRef = CustRef;
                this.PaymentID = PaymentID;
                easyIntegrator.resultsFields.Clear();
                if (CIPUtils.isBlankOrZero(CustomerRef))
                    throw new Exception("CustomerRef not set.");
                customerObject = getCustomerObject(masterToken, CustomerRef);
                if (customerObject == null)
                    throw new Exception("Invalid CustomerRef " + CustomerRef + ".");
                // Searches the PaymentMethods array of the fetched record, so a PaymentID from
                // another customer is reported as invalid.
                PaymentMethod payment = getPaymentMethod(customerObject.PaymentMethods, PaymentID);
                if (payment == null)
                    throw new Exception("Invalid PaymentID " + PaymentID + ".");
                // Only card methods qualify: a method with no card number, such as a check, is
                // refused.
                if (payment.CreditCardData == null || CIPUtils.isBlank(payment.CreditCardData.CardNumber))
                    throw new Exception("Not a Credit Card Payment.");
                DlgCustomerPaymentExpDate frm = new DlgCustomerPaymentExpDate(this, payment);
                DialogResult dr = frm.ShowDialog();
                if (dr == DialogResult.OK)
                {
                    if (payment != null)
                    {
                        result = updatePaymentMethod(payment, false);
                    }
                }
            }
            catch (Exception e)
            {
                CIPUtils.showException(easyIntegrator, e);
                result = false;
            }
            easyIntegrator.resultsFields.ResultStatus = result;
            return result;
        }

        /// <summary>
        /// Same flow as AddCreditPayment, using the bank-account dialog. Check methods need a first
        /// or last name on the billing address, which is tested before the dialog opens.
        /// </summary>
        public bool AddCheckPayment(string CustRef)
        {
            bool result = false;
            try
            {
                CustomerRef = CustRef;
                easyIntegrator.resultsFields.Clear();
                CIPUtils.showProcessing("Add Check Payment to Customer " + CustomerRef);
                if (CIPUtils.isBlankOrZero(CustomerRef))
                    throw new Exception("CustomerRef not set.");

                customerObject = getCustomerObject(masterToken, CustomerRef);
                if (customerObject == null)
                    throw new Exception("Invalid CustomerRef " + CustomerRef + ".");
                if (CIPUtils.isBlank(customerObject.BillingAddress.FirstName) &&
                    CIPUtils.isBlank(customerObject.BillingAddress.LastName))
                    throw new Exception("First or last name is required to process checks.");

                CIPUtils.disposeProcessing();
                DlgCustomerACHPayment frm = new DlgCustomerACHPayment(this);
                DialogResult dr = frm.ShowDialog();
                result = (dr == DialogResult.OK);
                if (result)
                {
                    PaymentID = frm.methodID;
                    setAsDefault(null, PaymentID);
                    easyIntegrator.resultsFields.ResultMessage = "Payment " + PaymentID + " Added";
                    easyIntegrator.resultsFields.MaskedAccount = Swipe.maskAndTruncate(
                        frm.payment.CheckData.Account);
                    easyIntegrator.resultsFields.AccountCardType = CIPUtils.customerCardType(
                        frm.payment.CheckData.AccountType);
                }
            }
            catch (Exception e)
            {
                CIPUtils.showException(easyIntegrator, e);
                result = false;
            }
            finally { CIPUtils.disposeProcessing(); }
            easyIntegrator.resultsFields.ResultStatus = result;
            return result;
        }

        /// <summary>
        /// Makes paymentID the default by giving it SecondarySort "0" and numbering all other
        /// methods 1, 2, 3 in array order. Each of them is written back to the gateway. Example:
        /// methods A(2), B(0), C(1) with A chosen end as A=0, B=1, C=2.
        /// </summary>
        internal void setAsDefault(Form owner, string paymentID)
        {
            CIPUtils.showProcessing(owner, "Set Default Payment Method");
            try
            {
                int counter = 1;
                foreach (PaymentMethod m in customerObject.PaymentMethods)
                {
                    if (m.MethodID.Equals(paymentID))
                    {
                        // The chosen method is written back only when its sort actually changes.
                        // The other methods are always renumbered and updated.
                        if (!m.SecondarySort.Equals("0"))
                        {
                            m.SecondarySort = "0";
                            paymentName = m.MethodName;
                            easyIntegrator.resultsFields.BillingName = m.MethodName;
                            updatePaymentMethod(m, false);
                        }
                    }
                    else
                    {
                        // These sequential numbers keep sort values unique within one customer,
                        // which the multi-location copy in runCustomerTransaction relies on to
                        // find the matching method.
                        m.SecondarySort = (counter++).ToString();
                        updatePaymentMethod(m, false);
                    }
                }
            }
            finally { CIPUtils.disposeProcessing(); }
        }

        /// <summary>
        /// Creates or updates a stored customer from customerFields through the master token and
        /// reports success in ResultStatus. Outside customer mode it does nothing and reports
        /// success.
        /// </summary>
        public bool UpdateCustomer(string CustRef)
        {
            bool r = false;
            CustomerRef = CustRef;
            if (!easyIntegrator.configFields.inCustomerMode())
            {
                easyIntegrator.resultsFields.ResultStatus = true;
                return true;
            }
            try
            {
                easyIntegrator.resultsFields.Clear();
                if (CIPUtils.isBlank(customerFields.LastName + customerFields.Company))
                    throw new Exception("Company or last name must have a value.");
                // A non-blank reference must be numeric. "0" passes this check and then counts as
                // blank below, so it creates a new customer.
                if (!CIPUtils.isBlank(CustRef) && !CIPUtils.isNumeric(CustRef))
                    throw new Exception("Invalid customer reference.");
                // New customers start disabled with no payment methods, a "Daily" schedule and a
                // next date of today in yyyy-MM-dd form. The gateway returns the reference this
                // method stores.
                if (CIPUtils.isBlankOrZero(CustomerRef))
                {
                    CIPUtils.showProcessing("New Customer");
                    customerObject = new CustomerObject();
                    address = new Address();
                    customerObject.BillingAddress = address;
                    customerObject.Next = DateTime.Now.ToString("yyyy-MM-dd");
                    customerObject.Enabled = false;
                    customerObject.PaymentMethods = new PaymentMethod[0];
                    customerObject.Schedule = "Daily";
                    setCustomerFields();
                    CustomerRef = addCustomer(masterToken, customerObject);
                    r = true;
                }
                else
                {
                    CIPUtils.showProcessing("Update Customer " + CustomerRef);
                    customerObject = getCustomerObject(masterToken, CustomerRef);
                    if (customerObject == null)
                        throw new Exception("Customer " + CustomerRef + " not found.");
                    setCustomerFields();
                    // The update sends CustRef, the argument as passed, which is the same value as
                    // CustomerRef here.
                    r = client.updateCustomer(masterToken, CustRef, customerObject);
                }
            }
            catch (Exception e)
            {
                LastError = e.Message;
                easyIntegrator.resultsFields.ResultMessage = e.Message;
                r = false;
            }
            finally { CIPUtils.disposeProcessing(); }
            easyIntegrator.resultsFields.ResultStatus = r;
            return r;
        }

        /// <summary>
        /// Deletes a stored customer after the user confirms in an OK/Cancel box. Choosing Cancel
        /// leaves result false with no message.
        /// </summary>
        public bool DeleteCustomer(string CustRef)
        {
            bool result = false;
            CustomerRef = CustRef;
            try
            {
                easyIntegrator.resultsFields.Clear();
                if (CIPUtils.isBlankOrZero(CustRef))
                    throw new Exception("Invalid customer reference.");
                customerObject = getCustomerObject(masterToken, CustomerRef);
                // The name is reported before the confirmation, so it is filled even when the user
                // cancels.
                easyIntegrator.resultsFields.BillingName = customerObject.BillingAddress.FirstName
                    + " " + customerObject.BillingAddress.LastName;
                String question = "Delete " + customerObject.BillingAddress.Company + "   " +
                    customerObject.BillingAddress.FirstName + " " + customerObject.BillingAddress.LastName + "?";
                // Button2 makes Cancel the default, so pressing Enter doesn't delete.
                DialogResult r = MessageBox.Show(question, "Select", MessageBoxButtons.OKCancel,
                    MessageBoxIcon.Question, MessageBoxDefaultButton.Button2);
                if (r == DialogResult.OK) result = client.deleteCustomer(masterToken, CustRef);
            }
            catch (Exception e)
            {
                LastError = e.Message;
                easyIntegrator.resultsFields.ResultMessage = e.Message;
                result = false;
            }
            easyIntegrator.resultsFields.ResultStatus = result;
            return result;
        }
        #endregion

        /// <summary>
        /// Fetches a gateway report between two dates, decoding the Base64 payload as ASCII text.
        /// On failure the exception message comes back in place of the report, so callers must
        /// check ResultStatus to tell the two apart.
        /// </summary>
        internal String Report(String ReportName, String Format, String FromDate, String ToDate)
        {
            try
            {
                easyIntegrator.resultsFields.Clear();
                String b64 = client.getTransactionReport(token, FromDate, ToDate, ReportName, Format);
                byte[] report = Convert.FromBase64String(b64);
                String sReport = System.Text.Encoding.ASCII.GetString(report);
                easyIntegrator.resultsFields.ResultStatus = true;
                return sReport;
            }
            catch (Exception e)
            {
                LastError = e.Message;
                easyIntegrator.resultsFields.ResultStatus = false;
                return e.Message;
            }
        }

        /// <summary>
        /// Sums the last 30 days of transactions on the transaction account. If today is day D, the
        /// search covers created after D−30 and before D. Net sales above 100 count as active:
        /// sales 150 less credits 60 gives 90 and returns false.
        /// </summary>
        internal bool accountActive(EasyIntegrator ei)
        {
            try
            {
                SearchParam[] param = new SearchParam[2];
                param[0] = new SearchParam();
                param[0].Field = "created";
                param[0].Type = "gt";
                DateTime n = DateTime.Today;
                DateTime d = n.AddDays(-30);
                param[0].Value = d.ToString("yyyy-MM-dd");
                param[1] = new SearchParam();
                param[1].Field = "created";
                param[1].Type = "lt";
                param[1].Value = n.ToString("yyyy-MM-dd");
                TransactionSearchResult r = client.searchTransactionsCount(token, param, true, "0", "0", "");
                float v = r.SalesAmount - r.CreditsAmount;
                ei.resultsFeeFields.ResultMessage = "Sales: " + CIPUtils.formatAsAmount(v);
                return v > 100;
            }
            catch (Exception e)
            {
                CIPUtils.showException(e);
                return false;
            }
        }

        /// <summary>
        /// Records the current batch totals, then closes the batch. A failure is reported as false,
        /// its message in ResultMessage.
        /// </summary>
        internal bool getBatchStatus(EasyIntegrator ei)
        {
            try
            {
                BatchStatus s = client.getBatchStatus(token, "0");
                // Sales and credits counts are added together, so "5" and "2" give a count of 7.
                // The settled amount is sales minus credits.
                ei.closeBatchFields.CreditCount = CIPUtils.parseInt(s.SalesCount) + CIPUtils.parseInt(s.CreditsCount);
                ei.closeBatchFields.CreditSettled = s.SalesAmount - s.CreditsAmount;
                ei.resultsFields.BatchNumber = s.BatchRefNum + " - " + s.Sequence;
                ei.closeBatchFields.CreditResultMessage = "Batch Number: " + ei.resultsFields.BatchNumber;
                // The totals above are read before the close, so they describe the batch being
                // closed. The batch id "0" is passed to both calls.
                return client.closeBatch(token, "0");
            }
            catch (System.Exception e)
            {
                ei.resultsFields.ResultMessage = e.Message;
            }
            return false;
        }

        /// <summary>
        /// Turns gateway AVS codes, three-letter or single-letter, into one letter. Checks run in
        /// order and the first match wins: "YNY" gives "A", "XXW" gives "S", "U" gives "R". An
        /// unknown code comes back unchanged, and a null input comes back as null through the
        /// catch.
        /// </summary>
        private String mapAvsCode(String avsCode)
        {
            try
            {
                if (avsCode.Equals("YYY") || avsCode.Equals("Y") || avsCode.Equals("YYA") || avsCode.Equals("YYD")) return "Y";// Address and ZIP match
                if (avsCode.Equals("NYZ") || avsCode.Equals("Z")) return "Z"; // Zip match only
                if (avsCode.Equals("YNA") || avsCode.Equals("A") || avsCode.Equals("YNY")) return "A"; // Address match only
                if (avsCode.Equals("NNN") || avsCode.Equals("N") || avsCode.Equals("NN")) return "N"; // No address or ZIP match
                if (avsCode.Equals("YYX") || avsCode.Equals("X")) return "X"; // Address and 9 digit ZIP match
                if (avsCode.Equals("NYW") || avsCode.Equals("W")) return "W"; // 9 digit ZIP match only
                if (avsCode.Equals("XXW")) return "S"; // Service not supported
                if (avsCode.Equals("XXU")) return "U"; // Address information unavailable
                if (avsCode.Equals("XXR") || avsCode.Equals("R") ||
                    avsCode.Equals("U") || avsCode.Equals("E")) return "R"; // Retry — System unavailable or timed out
                if (avsCode.Equals("XXS") || avsCode.Equals("S")) return "S"; // Service not supported
                if (avsCode.Equals("XXE")) return "E"; // Invalid AVS response
                if (avsCode.Equals("XXG") || avsCode.Equals("G") || 
                    avsCode.Equals("C") ||
                    avsCode.Equals("I")) return "G"; // Global non-AVS participant
                if (avsCode.Equals("YYG") || avsCode.Equals("B") || 
                    avsCode.Equals("M")) return "B"; // International street address match
                if (avsCode.Equals("GGG") || avsCode.Equals("D")) return "D"; // International street address and postal Code match
                if (avsCode.Equals("YGG") || avsCode.Equals("P")) return "P"; // International postal code match
                return avsCode;
            }
            catch (System.Exception) { return avsCode; }
        }
    
        /// <summary>
        /// Checks the flags and fields that runTransaction has set for the current request. A rule
        /// violation returns false with LastError set. An unexpected exception is recorded in
        /// LastError and rethrown.
        /// </summary>
        private bool validate()
        {
            LastError = "";
            int seq = 0;
            try
            {
                // Gift requests skip every rule here and also leave isCustomerTransaction as it
                // was from the previous request.
                if (isGift) return true;
                if (CIPUtils.isBlankOrZero(CustomerRef) || isGift) seq = 0;
                else seq = CIPUtils.parseInt(CustomerRef, 0);
                // Only a CustomerRef that parses to a positive number marks a stored-customer
                // transaction. A value that can't be parsed falls back to 0.
                isCustomerTransaction = seq > 0;
                // check void conditions
                if (CIPUtils.isBlankOrZero(uniqueTransRef))
                {
                    if (isVoid)
                    {
                        LastError = "Voids require a unique transaction reference.";
                        return false;
                    }
                    // check add tip conditions
                    if (isAddTip)
                    {
                        LastError = "Add Tip requires a unique transaction reference.";
                        return false;
                    }
                }

                // A stored-customer charge takes its account from the stored payment method, so
                // account data in the request is refused.
                if (isCustomerTransaction)
                {
                    if (!CIPUtils.isBlank(account))
                    {
                        LastError = "A customer transaction should NOT have credit card information.";
                        return false;
                    }
                }

                // This check reads the host's AccountData field, not the AccountData attribute of
                // the XML request.
                if (isAddTip)
                {
                    if (!CIPUtils.isBlank(easyIntegrator.transFields.AccountData))
                    {
                        LastError = "Add Tip doesn't require account information.";
                        return false;
                    }
                }

                return true;
            }
            catch (Exception a)
            {
                LastError = a.Message;
                throw a;
            }
        }

        /// <summary>
        /// Reads error/errormsg first and falls back to a top-level errormsg when that text is
        /// blank. Any missing element ends in the catch, which returns "".
        /// </summary>
        private String getErrorMessage(XmlElement xmlNode)
        {
            try
            {
                XmlElement error = CIPUtils.getElement(xmlNode, "error");
                XmlElement errormsg = CIPUtils.getElement(error, "errormsg");
                String s = errormsg.InnerText;
                if (CIPUtils.isBlank(s))
                {
                    errormsg = CIPUtils.getElement(xmlNode, "errormsg");
                    return errormsg.InnerText;
                }
                return s;
            }
            catch (Exception) { }
            return "";
        }

        // this method masks all except last 4 digits
        private String mask4(String account)
        {
            // Every character except the last four becomes '*': "4111111111111111" gives
            // "************1111". For input shorter than five characters the loop bound is zero or
            // negative, so nothing is masked.
            StringBuilder s = new StringBuilder(account);
            for (int x = account.Length - 4, y = 0; y < x; y++) s[y] = '*';
            return s.ToString();
        }

        /// <summary>
        /// Posts the body to /cip_process_card.cgi on the given host over HTTPS and returns the
        /// response text. The host is checked first, so nothing is sent to a host outside the
        /// allowed domains.
        /// </summary>
        private String getRequest(String url, String xml)
        {
            HttpWebRequest request = null;
            HttpWebResponse r = null;
            String result = null;
            try
            {
                validateUri(url, easyIntegrator.communicationFields.InTestMode);
                String p = "https://" + url + "/cip_process_card.cgi";
                request = (HttpWebRequest)WebRequest.Create(p);
                request.Method = "POST";
                // This is a process-wide ServicePointManager setting, so it applies to every HTTPS
                // request the application makes, not just this one.
                ServicePointManager.CheckCertificateRevocationList = true;
                request.ContentType = "application/x-www-form-urlencoded";
                // Timeout is 20000 milliseconds, so a request that gets no response within 20
                // seconds throws and processGift's retry chain takes over.
                request.Timeout = 20000;
                String param = xml;
                // The body is sent as ASCII, so any non-ASCII character in the XML becomes '?'.
                byte[] buff = System.Text.Encoding.ASCII.GetBytes(param);
                request.Credentials = CredentialCache.DefaultCredentials;
                Stream s = request.GetRequestStream();
                s.Write(buff, 0, buff.Length);
                s.Close();
                r = (HttpWebResponse)request.GetResponse();
                StreamReader responseStream = new StreamReader(request.GetResponse().GetResponseStream());
                result = responseStream.ReadToEnd();
                responseStream.Close();
            }
            finally 
            {
                // The request stream is closed once written; asking for it after the request was
                // sent throws, so only a request left without a response is released (aborted).
                if (r == null && request != null) request.Abort();
                if (r != null) r.GetResponseStream().Close(); 
            }
            return result;
        }

        /// <summary>
        /// Converts the request's Params into the gift server's flat &lt;data&gt; XML and posts it.
        /// Returns the server's raw reply, or "" after showing an error. The action code is 2 for
        /// add value, 4 for balance, 7 for redeem and 11 for void, and other types send no action
        /// element.
        /// </summary>
        internal string processGift(XmlDocument param, string transType)
        {
            XmlDocument doc = null;
            try
            {
                XmlElement eParams = param.DocumentElement;
                doc = new XmlDocument();
                XmlNode newnode = doc.CreateNode(XmlNodeType.XmlDeclaration, "", "");
                doc.InsertBefore(newnode, doc.DocumentElement);
                XmlNode parent = doc.CreateNode(XmlNodeType.Element, "data", "");
                doc.AppendChild(parent);
                eParams = CIPUtils.getElement(eParams, "Params");
                if (transType.Equals(Trans.GIFT_ADD_VALUE))
                    parent.AppendChild(doc.CreateNode(XmlNodeType.Element, "action", "")).InnerText = "2";
                else if (transType.Equals(Trans.GIFT_BALANCE))
                    parent.AppendChild(doc.CreateNode(XmlNodeType.Element, "action", "")).InnerText = "4";
                else if (transType.Equals(Trans.GIFT_REDEEM))
                    parent.AppendChild(doc.CreateNode(XmlNodeType.Element, "action", "")).InnerText = "7";
                else if (transType.Equals(Trans.GIFT_VOID) || transType.Equals(Trans.VOID))
                {
                    parent.AppendChild(doc.CreateNode(XmlNodeType.Element, "action", "")).InnerText = "11";
                    // A reference starting with "G" is treated as a gift reference. The prefix is
                    // stripped, so "G12345" is sent as "12345", and the uniqueTransRef field keeps
                    // the stripped value afterwards.
                    if (!CIPUtils.isBlank(uniqueTransRef) && uniqueTransRef.StartsWith("G"))
                    {
                        uniqueTransRef = uniqueTransRef.Substring(1);
                        transType = Trans.GIFT_VOID;
                        parent.AppendChild(doc.CreateNode(XmlNodeType.Element, "uniquetransref", "")).InnerText =
                            uniqueTransRef;
                    }
                }
                parent.AppendChild(doc.CreateNode(XmlNodeType.Element, "amount", "")).InnerText =
                    eParams.GetAttribute("AmountTotal");
                parent.AppendChild(doc.CreateNode(XmlNodeType.Element, "merchantnumber", "")).InnerText =
                    easyIntegrator.communicationFields.GiftServer;
                parent.AppendChild(doc.CreateNode(XmlNodeType.Element, "cardnumber", "")).InnerText =
                    eParams.GetAttribute("AccountData");
                parent.AppendChild(doc.CreateNode(XmlNodeType.Element, "password", "")).InnerText =
                    easyIntegrator.communicationFields.GiftServerPassword;
                // Uses the current tick count as the request id, so each call sends a different
                // value.
                parent.AppendChild(doc.CreateNode(XmlNodeType.Element, "requestid", "")).InnerText =
                    "" + DateTime.Now.Ticks;
                parent.AppendChild(doc.CreateNode(XmlNodeType.Element, "cashier", "")).InnerText =
                    eParams.GetAttribute("Cashier");
                parent.AppendChild(doc.CreateNode(XmlNodeType.Element, "transno", "")).InnerText =
                    eParams.GetAttribute(Fields.TRANSACTION_REFERENCE);
                parent.AppendChild(doc.CreateNode(XmlNodeType.Element, "deviceid", "")).InnerText = "0";
                parent.AppendChild(doc.CreateNode(XmlNodeType.Element, "batchid", "")).InnerText = "0";
                parent.AppendChild(doc.CreateNode(XmlNodeType.Element, "cipserver", "")).InnerText = "0";

                String result = null;
                // Retry order: the current gift URL twice, then once more after flipping
                // giftFailOver, which changes the URL that getGiftPrimaryURL returns. A successful
                // fallback leaves the flag flipped for later calls.
                try
                {
                    result = getRequest(easyIntegrator.communicationFields.getGiftPrimaryURL(),
                        doc.OuterXml);

                }
                catch (Exception)
                {
                    try
                    {
                        result = getRequest(easyIntegrator.communicationFields.getGiftPrimaryURL(),
                            doc.OuterXml);
                    }
                    catch (Exception e)
                    {
                        try
                        {
                            easyIntegrator.communicationFields.giftFailOver = !easyIntegrator.communicationFields.giftFailOver;
                            result = getRequest(easyIntegrator.communicationFields.getGiftPrimaryURL(),
                                doc.OuterXml);
                        }
                        catch
                        {
                            // When the fallback also fails, the flag is restored and the exception
                            // from the second attempt is thrown, not the fallback's.
                            easyIntegrator.communicationFields.giftFailOver = !easyIntegrator.communicationFields.giftFailOver;
                            throw e;
                        }
                    }
                }
                return result;
            }
            catch (Exception e)
            {
                CIPUtils.showException(easyIntegrator, e);
            }
            return "";
        }

        /// <summary>
        /// Lower-cases the host and accepts it only when it ends with one of three fixed domain
        /// suffixes. Any other host throws before a request is created.
        /// </summary>
        private void validateUri(string s, bool inTestMode)
        {
            // A dot is prepended so a bare host like "mivonogserver1.example" also matches its
            // ".mivonogserver1.example" suffix check.
            String url = "." + s.ToLower();
            bool valid = url.EndsWith(".mivonotestserver.example") ||
                url.EndsWith(".mivonogserver1.example") ||
                url.EndsWith(".mivonogserver2.example");
            if (!valid)
                throw new Exception("Invalid gift server URL.");
        }

        // This method matches the methodID provide in the PaymentMethod list.
        // The list MUST be populated already
        private PaymentMethod getPaymentMethod(PaymentMethod[] payments, String methodID)
        {
            // Linear search that returns the first method whose MethodID matches, or null when
            // none does. A null array throws.
            foreach (PaymentMethod p in payments)
            {
                if (p.MethodID.Equals(methodID))
                    return p;
            }
            return null;
        }

        // make a preauth transaction to verify credit card to establish customer record
        internal bool preAuth(String acct, String expDate, String address, String zip, String cvv)
        {
            // Runs a 0.05 authorization with the given card details through the host's CreditAuth
            // to check the card. Customer reference, screen settings and amount are saved first
            // and restored in the finally block even if the auth throws.
            bool result = false;
            String oldRef = easyIntegrator.customer.CustomerRef;
            // Blanked so that validate sees no customer and the auth goes out as a plain card
            // transaction.
            easyIntegrator.customer.CustomerRef = "";
            double amt = easyIntegrator.transFields.AmountTotal;
            int ss = easyIntegrator.configFields.ScreenNumber;
            bool ps = easyIntegrator.configFields.DisplayResultScreen;
            // Screen 0 and no result screen keep the check from showing the host's transaction
            // screens.
            easyIntegrator.configFields.ScreenNumber = 0;
            easyIntegrator.configFields.DisplayResultScreen = false;
            try
            {
                easyIntegrator.transFields.AccountData = acct;
                easyIntegrator.transFields.AccountExpirationDate = expDate;
                easyIntegrator.transFields.BillingStreetAddress = address;
                easyIntegrator.transFields.BillingZip = zip;
                easyIntegrator.transFields.CVVNumber = cvv;
                easyIntegrator.transFields.AmountTotal = 0.05;
                result = easyIntegrator.CreditAuth();
            }
            finally
            {
                easyIntegrator.customer.CustomerRef = oldRef;
                easyIntegrator.configFields.ScreenNumber = ss;
                easyIntegrator.configFields.DisplayResultScreen = ps;
                easyIntegrator.transFields.AmountTotal = amt;
            }
            return result;
        }

        /// <summary>
        /// Copies a gateway response into the host's results. Only result code "A" counts as
        /// approved. ResultMessage is "Y" plus the auth code on approval and "N" plus the gateway
        /// error otherwise, for example "Y123456" or "NCard declined".
        /// </summary>
        private void populateResults(TransactionResponse response)
        {
            bool approved = 
            easyIntegrator.resultsFields.ResultStatus = response.ResultCode.Equals("A");
            easyIntegrator.resultsFields.AmountProcessed = easyIntegrator.transFields.AmountTotal;
            easyIntegrator.resultsFields.ResultStatus = approved;
            if (approved)
            {
                // Force and add-tip approvals can come back without an auth code. In that case the
                // approval number the user entered is reported instead.
                if ((easyIntegrator.transFields.TransType.Equals(Trans.CREDIT_FORCE) ||
                    easyIntegrator.transFields.TransType.Equals(Trans.CREDIT_ADD_TIP)) &&
                    CIPUtils.isBlank(response.AuthCode))
                    response.AuthCode = easyIntegrator.transFields.ApprovalNumber;
                easyIntegrator.resultsFields.ResultMessage = "Y" + response.AuthCode;
                easyIntegrator.resultsFields.ApprovalNumberResult = response.AuthCode;
                easyIntegrator.resultsFields.BatchNumber = response.BatchRefNum + " - " + response.BatchNum;
                easyIntegrator.resultsFields.AVSResponseCode = mapAvsCode(response.AvsResultCode);
                easyIntegrator.resultsFields.AVSResponseText =
                    ResultsFields.getAvsResponseText(easyIntegrator.resultsFields.AVSResponseCode);
                // When the text lookup returns the code itself, no text is known for it, so the
                // gateway's own description is shown instead. The CVV fields below follow the same
                // rule.
                if (CIPUtils.equalStrings(easyIntegrator.resultsFields.AVSResponseCode, 
                    easyIntegrator.resultsFields.AVSResponseText))
                    easyIntegrator.resultsFields.AVSResponseText = response.AvsResult;
                easyIntegrator.resultsFields.CVVResponseCode = response.CardCodeResultCode;
                easyIntegrator.resultsFields.CVVResponseText =
                    ResultsFields.getCvvResponseText(easyIntegrator.resultsFields.CVVResponseCode);
                if (CIPUtils.equalStrings(easyIntegrator.resultsFields.CVVResponseText,
                    easyIntegrator.resultsFields.CVVResponseCode))
                    easyIntegrator.resultsFields.CVVResponseText = response.CardCodeResult;
                easyIntegrator.resultsFields.UniqueTransID = response.RefNum;
                // The hash is taken from the host's AccountData, not from the gateway response.
                easyIntegrator.resultsFields.AccountHash = Swipe.getHashedAccount(
                    easyIntegrator.transFields.AccountData);
            }
            else
            {
                easyIntegrator.resultsFields.ResultMessage = "N" + response.Error;
            }

            // Cleared after every response, approved or not, so each new transaction must supply
            // its own reference.
            easyIntegrator.transFields.TransactionReference = "";
        }

        /// <summary>
        /// Reads from whichever element param points to at the time. Before the reply is built that
        /// is the request's Params, afterwards the reply's.
        /// </summary>
        private String getAttribute(String field)
        {
            return param.GetAttribute(field);
        }

        private void setAttribute(String field, String value)
        {
            // Upper-cases the value before storing it, so a null value throws here. That is why
            // the numeric attributes in runTransaction use param.SetAttribute directly.
            String v = value.ToUpper();
            param.SetAttribute(field, v);
        }

        /// <summary>
        /// Handles one XML request (Document/Params) and returns an XML Document with a Result
        /// attribute. Gift requests instead return the gift server's raw reply, and any exception
        /// returns just its message. The type is checked in order: gift, void, add tip, quick
        /// reuse, then a fresh sale, return, auth, force or check.
        /// </summary>
        internal String runTransaction(XmlDocument docRequest)
        {
            billingName = "";
            paymentName = "";
            amount = 0;
            amountTip = 0;
            bool ok = false;

            try
            {
                // These fields are read by validate and processGift, so they must be set before
                // either runs.
                node = CIPUtils.getElement(docRequest.DocumentElement, "Document");
                param = CIPUtils.getElement(node, "Params");
                account = getAttribute("AccountData");
                uniqueTransRef = getAttribute("UniqueTransRef");
                transaction = new TransactionRequestObject();

                transType = getAttribute("TransactionType");
                transName = Trans.getTransCaption(transType);
                easyIntegrator.resultsFields.TransactionType = transType;
                isVoid = transType.Equals(Trans.VOID);
                isAddTip = transType.Equals(Trans.CREDIT_ADD_TIP);
                // A force counts as a capture of an earlier auth only when a reference is given.
                // Without one it falls through to the postAuth path below.
                isForce = transType.Equals(Trans.CREDIT_FORCE) &&
                    !CIPUtils.isBlank(uniqueTransRef);
                isGift = Trans.isGift(transType, uniqueTransRef);
                isRefund = transType.Equals(Trans.CREDIT_RETURN) &&
                    !CIPUtils.isBlankOrZero(uniqueTransRef);
                // Any quickable type that carries a nonzero reference is sent to QuickTransaction
                // instead of a fresh card entry.
                isQuickTransaction = Trans.isQuickable(transType) &&
                    !CIPUtils.isBlankOrZero(uniqueTransRef);
                if (!validate()) throw new Exception(LastError);

                // The gift reply is returned at once, so the XML reply built at the end is never
                // produced for gift requests.
                if (isGift)
                {
                    return processGift(docRequest, transType);
                }

                else if (isVoid)
                {
                    // The original transaction is fetched first so the reply can report its
                    // amount, tip, account and holder. A fetch or void failure is reported as "N"
                    // plus the message rather than thrown.
                    try
                    {
                        transObject = getTransaction(token, uniqueTransRef);
                        amount = transObject.Details.Amount;
                        amountTip = transObject.Details.Tip;
                        populateAccountWithTrans(transObject);
                        billingName = transObject.AccountHolder;
                        easyIntegrator.resultsFields.UniqueTransID = uniqueTransRef;
                        // The reference is recorded before the void call, so it is reported even
                        // when the void fails.
                        ok = client.voidTransaction(token, uniqueTransRef);
                        easyIntegrator.resultsFields.ResultStatus = ok;
                        if (ok) easyIntegrator.resultsFields.ResultMessage = "YTransaction Voided";
                    }
                    catch (Exception e)
                    {
                        easyIntegrator.resultsFields.ResultStatus = false;
                        LastError = e.Message;
                        easyIntegrator.resultsFields.ResultMessage = "N" + e.Message;
                    }
                }
                else if (isAddTip)
                {
                    try
                    {
                        transObject = getTransaction(token, uniqueTransRef);
                        amount = CIPUtils.getDoubleField(param, "AmountTotal");
                        amountTip = CIPUtils.getDoubleField(param, "AmountTip");
                        transaction = new TransactionRequestObject();
                        transaction.RefNum = getAttribute("UniqueTransRef");
                        // The "capture" command re-sends the earlier transaction with its final
                        // amount and tip. A tip of 0 is left unsent.
                        transaction.Command = "capture";
                        transDetails = new TransactionDetail();
                        transDetails.Amount = amount;
                        transDetails.AmountSpecified = true;
                        transDetails.Tip = amountTip;
                        transDetails.TipSpecified = (amountTip > 0);
                        setComments(transDetails, true);
                        transaction.Details = transDetails;
                        response = client.runTransaction(token, transaction);
                        populateResults(response);
                        ok = response.ResultCode.Equals("A");
                    }
                    catch (Exception e)
                    {
                        LastError = e.Message;
                        easyIntegrator.resultsFields.ResultStatus = false;
                        easyIntegrator.resultsFields.ResultMessage = "N" + e.Message;
                    }
                }
                else if (isQuickTransaction) ok = QuickTransaction(transType);
                else
                {
                    // Starts as true but is replaced later by the host's ResultStatus. Negative
                    // amounts are refused, while zero is allowed except for a force.
                    ok = true;
                    amount = CIPUtils.getDoubleField(param, "AmountTotal");
                    if (amount < 0) throw new Exception(Errors.Invalid_amount);
                    amountTip = CIPUtils.getDoubleField(param, "AmountTip");
                    if (isForce)
                    {
                        if (amount <= 0) throw new Exception(Errors.Invalid_amount);
                        transObject = getTransaction(token, uniqueTransRef);
                        // Only an "Auth Only" transaction can be captured. Any other type is
                        // refused and its type is named in the message.
                        if (!transObject.TransactionType.Equals("Auth Only"))
                            throw new Exception("The transaction reference is a " + transObject.TransactionType + ".");
                        populateAccountWithTrans(transObject);
                        billingName = transObject.AccountHolder;
                        // Captures the earlier auth for the requested amount. The amount comes
                        // from the request, not from the original auth.
                        response = client.captureTransaction(token, uniqueTransRef, amount);
                    }
                    else
                    {
                        if (isCustomerTransaction)
                        {
                            // Loads the customer and its payment methods through the master token
                            // before any dialog can show them.
                            customerObject = getCustomerObject(CustomerRef);
                            payments = client.getCustomerPaymentMethods(masterToken, CustomerRef);
                            if (easyIntegrator.configFields.DisplayResultScreen || easyIntegrator.configFields.DisplayResultScreenOnError)
                            {
                                DlgCustomerTransaction frm = new DlgCustomerTransaction(transType, this, amount);
                                DialogResult dr = frm.ShowDialog();
                                if (!(dr == DialogResult.OK))
                                {
                                    // Retry in the dialog hands the request to the host's
                                    // CreditSale to run as a plain sale.
                                    if (dr == DialogResult.Retry) easyIntegrator.CreditSale();
                                    else throw new Exception("Transaction canceled.");
                                }
                            }
                            else
                            {
                                // With no dialog, the charge uses the PaymentID already set on
                                // this object.
                                CustomerTransactionDetail details = new CustomerTransactionDetail();
                                details.Amount = amount;
                                details.AmountSpecified = true;
                                details.Clerk = getAttribute(Fields.CASHIER);
                                details.Invoice = getAttribute(Fields.TRANSACTION_REFERENCE);
                                details.Tip = amountTip;
                                details.TipSpecified = (amountTip > 0);
                                response = runCustomerTransaction(CustomerRef, details,
                                    getCustomerTransaction(transType), PaymentID);
                            }
                        }
                        else
                        {
                            // Fresh transaction details come straight from the request attributes.
                            // Tax and tip are sent only when nonzero.
                            transDetails = new TransactionDetail();
                            transDetails.Amount = amount;
                            transDetails.Clerk = getAttribute(Fields.CASHIER);
                            transDetails.Invoice = getAttribute(Fields.TRANSACTION_REFERENCE);
                            transDetails.OrderID = getAttribute(Fields.LEVEL2_ORDER_NUMBER);
                            transDetails.Tax = CIPUtils.getDoubleField(param, Fields.LEVEL2_AMOUNT_TAX);
                            transDetails.TaxSpecified = (transDetails.Tax != 0);
                            transDetails.PONum = getAttribute(Fields.LEVEL2_CUSTOMER_CODE);
                            transDetails.Tip = amountTip;
                            transDetails.TipSpecified = (amountTip > 0);
                            setComments(transDetails, true);
                            transaction.Details = transDetails;
                            // The check path reports the masked bank account. The account holder
                            // and phone come from the request.
                            if (Trans.isACH(transType))
                            {
                                checkData = new CheckData();
                                checkData.Account = getAttribute(Fields.ACCOUNT_DATA);
                                easyIntegrator.resultsFields.MaskedAccount =
                                    Swipe.maskAndTruncate(checkData.Account);
                                checkData.Routing = getAttribute(Fields.ROUTING);
                                checkData.AccountType = getAttribute(Fields.ACH_TYPE);
                                checkData.RecordType = getAttribute(Fields.ACH_FORMAT);
                                checkData.DriversLicense = getAttribute(Fields.DRIVERS_LICENSE);
                                checkData.DriversLicenseState = getAttribute(Fields.DRIVERS_LICENSE_STATE);
                                checkData.CheckNumber = getAttribute(Fields.CHECK_NUMBER);
                                transaction.AccountHolder = getAttribute(Fields.BILLING_NAME);
                                Address add = new Address();
                                add.Phone = getAttribute(Fields.PHONE);
                                transaction.BillingAddress = add;
                                transaction.CheckData = checkData;
                            }
                            else
                            {
                                cc = new CreditCardData();
                                cc.AvsStreet = getAttribute(Fields.BILLING_STREET_ADDRESS);
                                cc.AvsZip = getAttribute(Fields.BILLING_ZIP);
                                cc.CardExpiration = getAttribute(Fields.ACCOUNT_EXP_DATE);
                                // processSwipe parses the raw account data and sets the billing
                                // name that is reported below.
                                easyIntegrator.processSwipe(getAttribute(Fields.ACCOUNT_DATA));
                                billingName = easyIntegrator.resultsFields.BillingName;
                                // Account data containing the track-2 start marker is sent as
                                // magnetic-stripe data with the card present. Anything else is
                                // sent as a keyed card number with the card absent.
                                if (account.IndexOf(Swipe.T2_START) >= 0)
                                {
                                    cc.MagStripe = account;
                                    cc.CardPresent = true;
                                }
                                else
                                {
                                    cc.CardNumber = account;
                                    cc.CardPresent = false;
                                }
                                cc.CardCode = getAttribute(Fields.CVV_NUMBER);
                                transaction.CreditCardData = cc;
                            }
                            transDetails.AmountSpecified = true;
                            transaction.Details = transDetails;
                            // The transaction type picks the gateway command, and an unrecognised
                            // type throws before anything is sent.
                            if (transType.Equals(Trans.CREDIT_SALE))
                                response = runSale(token, transaction);
                            else if (transType.Equals(Trans.CREDIT_RETURN))
                                response = runCredit(token, transaction);
                            else if (transType.Equals(Trans.CREDIT_AUTH))
                                response = runAuthOnly(token, transaction);
                            else if (transType.Equals(Trans.CREDIT_FORCE))
                            {
                                transaction.AuthCode = getAttribute(Fields.APPROVAL_NUMBER);
                                response = postAuth(token, transaction);
                            }
                            else if (transType.Equals(Trans.ACH_SALE))
                                response = client.runCheckSale(token, transaction);
                            else if (transType.Equals(Trans.ACH_RETURN))
                                response = client.runCheckCredit(token, transaction);
                            else throw new Exception("Invalid customer transaction: " + transType + ".");
                            // The card type is worked out from the masked account here because a
                            // keyed or swiped card carries no type field.
                            if (Trans.isACH(transType))
                                easyIntegrator.resultsFields.AccountCardType = "CK";
                            else easyIntegrator.resultsFields.AccountCardType =
                                CIPUtils.customerCardType(CIPUtils.getNonXmlCardType(easyIntegrator.resultsFields.MaskedAccount));


                        }
                    }
                    populateResults(response);

                }

                // The reply is built under a new Document element, and Params is then taken from
                // that element.
                easyIntegrator.resultsFields.AmountProcessed = amount;
                XmlDocument newDoc = new XmlDocument();
                node = newDoc.CreateElement("", "Document", "");
                // Starts with "Y" or "N" after populateResults, or after the void and add-tip
                // branches.
                node.SetAttribute("Result", easyIntegrator.resultsFields.ResultMessage);
                param = CIPUtils.getElement(node, "Params");
                // Attributes written through setAttribute are upper-cased. Amounts are written
                // directly and formatted by formatAsAmount.
                setAttribute("ACCOUNT_CARD_TYPE", easyIntegrator.resultsFields.AccountCardType);
                setAttribute("ACCOUNT_DATA_TRUNCATED", easyIntegrator.resultsFields.MaskedAccount);
                param.SetAttribute("AMOUNT_TOTAL", CIPUtils.formatAsAmount(amount));
                param.SetAttribute("AMEX_CHARGE_TYPE", "Needed?");
                param.SetAttribute("AMOUNT_TIP", CIPUtils.formatAsAmount(amountTip));
                setAttribute("BILLING_NAME", billingName);
                param.SetAttribute("CARD_TYPE_INDICATOR", "Not Done Yet");
                param.SetAttribute("CARD_VERIFICATION_PRESENCE_IND", "Not done yet");
                setAttribute("CASHIER", getAttribute("Cashier"));
                param.SetAttribute("RESULT_MESSAGE", easyIntegrator.resultsFields.ResultMessage);
                if (response != null)
                {
                    setAttribute("APPROVAL_NUMBER", response.AuthCode);
                    param.SetAttribute("AVS_RESPONSE_CODE", response.AvsResultCode);
                    param.SetAttribute("BATCH", response.BatchNum);
                    param.SetAttribute("BATCH_NUMBER", response.BatchNum);
                    param.SetAttribute("CVV_RESPONSE_CODE", response.CardCodeResultCode);
                    param.SetAttribute("REQUEST_ID", response.RefNum);
                }
                // RESULT_STATUS is written only on success, as "0". A failed reply has no
                // RESULT_STATUS attribute.
                ok = easyIntegrator.resultsFields.ResultStatus;
                if (ok) param.SetAttribute("RESULT_STATUS", "0");

                return node.OuterXml;
            }
            catch (Exception e)
            {
                LastError = e.Message;
                easyIntegrator.resultsFields.ResultMessage = e.Message;
                easyIntegrator.resultsFields.ResultStatus = false;
                // Returns the plain message instead of XML, so callers must check ResultStatus
                // before parsing the reply.
                return e.Message;
            }
        }

        /// <summary>
        /// Turns a host transaction type into the gateway's customer-transaction command. Any other
        /// type returns "", which callers treat as invalid.
        /// </summary>
        private String getCustomerTransaction(String transType)
        {
            if (transType.Equals(Trans.CREDIT_SALE)) return "Sale";
            else if (transType.Equals(Trans.CREDIT_RETURN)) return "Credit";
            else if (transType.Equals(Trans.CREDIT_AUTH)) return "AuthOnly";
            else if (transType.Equals(Trans.ACH_SALE)) return "Check:Sale";
            else if (transType.Equals(Trans.ACH_RETURN)) return "Check:Credit";
            else return "";
        }

        /// <summary>
        /// Each failing check overwrites LastError, so only the last one is reported. An add tip
        /// with amount 0 and account data gives "Add Tip doesn't require account information."
        /// </summary>
        private bool validateCustomerTransaction(String transType)
        {
            LastError = "";
            if (easyIntegrator.transFields.AmountTotal <= 0)
                LastError = "Invalid amount: " +
                    CIPUtils.formatAsAmount(easyIntegrator.transFields.AmountTotal) + ".";
            if (Trans.CREDIT_ADD_TIP.Equals(transType))
            {
                if (CIPUtils.isBlank(easyIntegrator.transFields.UniqueTransRef))
                    LastError = "Add Tip requires a unique transaction reference.";
                if (!CIPUtils.isBlank(easyIntegrator.transFields.AccountData))
                    LastError = "Add Tip doesn't require account information.";
            }
            return CIPUtils.isBlank(LastError);
        }

        /// <summary>
        /// Reports the masked account, card type and method name of a stored payment. Any failure,
        /// such as an unknown id giving a null payment, is swallowed and leaves the result fields
        /// as they were.
        /// </summary>
        private void populateResultsFromPayment(String paymentID)
        {
            try
            {
                PaymentMethod payment = getPaymentMethod(customerObject.PaymentMethods, paymentID);
                paymentName = payment.MethodName;
                if (payment.CreditCardData != null &&
                    !CIPUtils.isBlank(payment.CreditCardData.CardNumber))
                {
                    easyIntegrator.resultsFields.MaskedAccount = payment.CreditCardData.CardNumber;
                    easyIntegrator.resultsFields.AccountCardType =
                        CIPUtils.customerCardType(payment.CreditCardData.CardType);
                }
                else if (payment.CheckData != null && !CIPUtils.isBlank(payment.CheckData.Account))
                {
                    easyIntegrator.resultsFields.MaskedAccount = payment.CheckData.Account;
                    easyIntegrator.resultsFields.AccountCardType = "CK";
                }
                // Masking runs on whatever MaskedAccount holds, so a method with neither card nor
                // check data masks the previous value again.
                easyIntegrator.resultsFields.MaskedAccount = Swipe.maskAndTruncate(
                    easyIntegrator.resultsFields.MaskedAccount);
            }

            catch (System.Exception) { }
        }

        /// <summary>
        /// Charges a stored customer for the host's amount and tip, asking for a payment method
        /// when none is set. Returns the ResultStatus that populateResults sets. The customer
        /// record is also copied back into customerFields.
        /// </summary>
        internal bool runCustomerTransaction(String transType, EasyIntegrator easyIntegrator)
        {
            if (!validateCustomerTransaction(transType)) throw new Exception(LastError);
            customerObject = getCustomerObject(CustomerRef);
            getCustomerFields();
            DialogResult dr = DialogResult.OK;
            TransactionResponse ret = null;
            // With no PaymentID the user picks one. Cancel throws, and Retry clears CustomerRef
            // and reruns the request as a plain transaction through the host.
            if (CIPUtils.isBlankOrZero(PaymentID))
            {
                DlgCustomerTransaction frm = new DlgCustomerTransaction(transType, this, easyIntegrator.transFields.AmountTotal);
                dr = frm.ShowDialog();
                if (!(dr == DialogResult.OK))
                {
                    if (dr == DialogResult.Retry)
                    {
                        CustomerRef = "";
                        return easyIntegrator.transaction(transType);
                    }
                    else throw new Exception("Transaction canceled by user.");
                }
                PaymentID = frm.selectedPayment();
                paymentName = frm.selectedPaymentName();
            }
            if (dr == DialogResult.OK || !CIPUtils.isBlankOrZero(PaymentID))
            {
                String command = getCustomerTransaction(transType);
                if (CIPUtils.isBlank(command)) throw new Exception("Invalid customer transaction: " + transType + ".");
                CustomerTransactionDetail details = new CustomerTransactionDetail();
                details.Amount = easyIntegrator.transFields.AmountTotal;
                details.AmountSpecified = true;
                details.Clerk = easyIntegrator.transFields.Cashier.ToUpper();
                details.Invoice = easyIntegrator.transFields.TransactionReference.ToUpper();
                details.Tip = easyIntegrator.transFields.AmountTip;
                details.TipSpecified = (easyIntegrator.transFields.AmountTip > 0);
                // Unlike setComments, this uses GetVersion(false) and omits "DLL".
                details.Comments = Environment.MachineName + " / " + EasyIntegrator.GetVersion(false);
                ret = runCustomerTransaction(CustomerRef, details, command, PaymentID);
                populateResults(ret);
                easyIntegrator.resultsFields.TransactionType = transType;
                easyIntegrator.resultsFields.BillingName = paymentName;
                return easyIntegrator.resultsFields.ResultStatus;
            }
            else return false;
        }

        // if multilocation is enabled, then the customer wll be copied to the
        // transaction location and the payment method will be mapped according
        // to the sequence number
        internal TransactionResponse runCustomerTransaction(String custRef, CustomerTransactionDetail transactionDetails,
            String command, String paymentID)
        {
            // In multi-location mode the stored customer is copied to the transaction account, and
            // the copy's method with the same SecondarySort is charged. The copy is then deleted.
            TransactionResponse ret = null;
            if (useMultiLocation)
            {
                // get original payment
                PaymentMethod payment = null;
                // Searches the cached customerObject, so the customer must already be loaded. If
                // two methods share an id, the last one wins.
                foreach (PaymentMethod p in this.customerObject.PaymentMethods)
                {
                    if (p.MethodID == paymentID)
                    {
                        payment = p;
                        paymentName = p.MethodName;
                    }
                }
                if (payment == null)
                    throw new System.Exception("PaymentID not found.");
                // Read before the copy: getLocalCustomerObject below makes the copy, whose
                // methods have other ids, the customerObject.
                populateResultsFromPayment(paymentID);
                String account = "";
                String checkAccount = "";
                // The sort value is the only link between the master method and its copy. It works
                // because setAsDefault gives each method a distinct sort.
                String sort = payment.SecondarySort;
                if (payment.CreditCardData != null)
                    account = payment.CreditCardData.CardNumber;
                if (payment.CheckData != null)
                    checkAccount = payment.CheckData.Account;
                // copy customer to transaction account
                // this creates a new customer object
                String customerRef = client.copyCustomer(masterToken, CustomerRef, token);
                // getLocalCustomerObject goes through the transaction-account token and sets the
                // customerObject field to the copy.
                CustomerObject customerObject = getLocalCustomerObject(customerRef);
                // get new payment from copy
                String newPaymentID = "";
                // If no copied method has the same sort, newPaymentID stays "" and the gateway
                // receives an empty method id.
                foreach (PaymentMethod p in customerObject.PaymentMethods)
                {
                    if (p.SecondarySort == sort)
                    {
                        newPaymentID = p.MethodID;
                    }
                }
                // run transaction with new payment id
                ret = client.runCustomerTransaction(token, customerRef, transactionDetails, command, newPaymentID);

                // delete the newly created customer object
                client.deleteCustomer(token, customerRef);

            }
            else
            {
                // Without multi-location the stored record is charged directly, and results are
                // filled after the gateway call.
                ret = client.runCustomerTransaction(token, CustomerRef, transactionDetails, command, paymentID);
                populateResultsFromPayment(PaymentID);
            }
            return ret;
        }

        /// <summary>
        /// Adds a method to the customer in CustomerRef through the master token and returns the
        /// new method id. The method name is reported as the billing name.
        /// </summary>
        internal String addCustomerPaymentMethod(PaymentMethod payment, bool makeDefault, bool verify)
        {
            paymentName = payment.MethodName;
            easyIntegrator.resultsFields.BillingName = payment.MethodName;
            return client.addCustomerPaymentMethod(masterToken, CustomerRef, payment, makeDefault, false);
        }

        /// <summary>
        /// Copies customerFields into the cached record. BillingAddress must not be null, so new
        /// records get an Address before this runs.
        /// </summary>
        private void setCustomerFields()
        {
            customerObject.CustomerID = customerFields.CustomerID;
            customerObject.BillingAddress.City = customerFields.City;
            customerObject.BillingAddress.Company = customerFields.Company;
            customerObject.BillingAddress.Country = customerFields.Country;
            customerObject.BillingAddress.Email = customerFields.EMail;
            customerObject.BillingAddress.FirstName = customerFields.FirstName;
            customerObject.BillingAddress.LastName = customerFields.LastName;
            customerObject.BillingAddress.Phone = customerFields.Phone;
            customerObject.BillingAddress.State = customerFields.State;
            customerObject.BillingAddress.Street = customerFields.Address;
            customerObject.BillingAddress.Street2 = customerFields.Address2;
            customerObject.BillingAddress.Zip = customerFields.Zip;
        }

        /// <summary>
        /// Mirror of setCustomerFields. It fills customerFields from the cached record so the host
        /// sees the stored values.
        /// </summary>
        private void getCustomerFields()
        {
            customerFields.CustomerID = customerObject.CustomerID;
            customerFields.City = customerObject.BillingAddress.City;
            customerFields.Company = customerObject.BillingAddress.Company;
            customerFields.Country = customerObject.BillingAddress.Country;
            customerFields.EMail = customerObject.BillingAddress.Email;
            customerFields.FirstName = customerObject.BillingAddress.FirstName;
            customerFields.LastName = customerObject.BillingAddress.LastName;
            customerFields.Phone = customerObject.BillingAddress.Phone;
            customerFields.State = customerObject.BillingAddress.State;
            customerFields.Address = customerObject.BillingAddress.Street;
            customerFields.Address2 = customerObject.BillingAddress.Street2;
            customerFields.Zip = customerObject.BillingAddress.Zip;
            
        }

        /// <summary>
        /// Sends the whole method object to the gateway through the master token and returns the
        /// gateway's boolean.
        /// </summary>
        internal bool updatePaymentMethod(PaymentMethod payment, bool verify)
        {
            return client.updateCustomerPaymentMethod(masterToken, payment, verify);
        }

        internal bool deletePaymentMethod(string methodID)
        {
            bool result = client.deleteCustomerPaymentMethod(masterToken, CustomerRef, methodID);
            // The record is refreshed after a successful delete, so the cached PaymentMethods
            // matches the gateway.
            if (result) customerObject = getCustomerObject(masterToken, CustomerRef);
            return result;
        }

        /// <summary>
        /// Customer records live in the master account. This lookup and getLocalCustomerObject use
        /// the same token unless multi-location is on.
        /// </summary>
        internal CustomerObject getCustomerObject(string custRef)
        {
            return getCustomerObject(masterToken, custRef);
        }

        internal CustomerObject getLocalCustomerObject(string custRef)
        {
            return getCustomerObject(token, custRef);
        }

        #region method UpdatePayments
        /// <summary>
        /// Makes sure the customer exists, creating it from customerFields when the reference is
        /// blank, and then opens the payment-method dialog. It returns true however the dialog is
        /// closed, and false only on an exception.
        /// </summary>
        public bool UpdatePayments(String CustomerRef)
        {
            bool r = false;
            this.CustomerRef = CustomerRef;
            if (!easyIntegrator.configFields.inCustomerMode())
            {
                easyIntegrator.resultsFields.ResultStatus = true;
                return true;
            }
            try
            {
                easyIntegrator.resultsFields.Clear();
                if (CIPUtils.isBlank(customerFields.LastName + customerFields.Company))
                    throw new Exception("Company or last name must have a value.");
                if (CIPUtils.isBlankOrZero(CustomerRef))
                {
                    CIPUtils.showProcessing("New Customer");
                    customerObject = new CustomerObject();
                    address = new Address();
                    customerObject.BillingAddress = address;
                    customerObject.Next = DateTime.Now.ToString("yyyy-MM-dd");
                    customerObject.Enabled = false;
                    customerObject.PaymentMethods = new PaymentMethod[0];
                    customerObject.Schedule = "Daily";
                    setCustomerFields();
                    this.CustomerRef = addCustomer(masterToken, customerObject);
                    // The new record is fetched back so that customerObject reflects the gateway's
                    // copy before the update below and before the dialog reads it.
                    customerObject = getCustomerObject(masterToken, this.CustomerRef);
                }
                else
                {
                    CIPUtils.showProcessing("Update Payments for Customer " + this.CustomerRef);
                    customerObject = getCustomerObject(masterToken, CustomerRef);
                    if (customerObject == null)
                        throw new Exception("Invalid CustomerRef " + this.CustomerRef + ".");
                }
                // Both branches write customerFields into the record and save it before the dialog
                // opens.
                setCustomerFields();
                client.updateCustomer(masterToken, this.CustomerRef, customerObject);
                CIPUtils.disposeProcessing();
                DlgCustomerPayments frm = new DlgCustomerPayments(this);
                frm.ShowDialog();
                r = true;
            }
            catch (Exception e)
            {
                CIPUtils.showException(easyIntegrator, e);
                r = false;
            }
            finally { CIPUtils.disposeProcessing(); }
            easyIntegrator.resultsFields.ResultStatus = r;
            return r;
        }
        #endregion

        /// <summary>
        /// Calls getAccountDetails with the token to test it and shows a summary unless silent is
        /// set. A failure is rethrown, so it never returns false.
        /// </summary>
        private bool testThisToken(string name, ueSecurityToken token, bool silent)
        {
            try
            {
                AccountDetails details = client.getAccountDetails(token);
                String msg = "Test Successful\n";
                msg += "Credit Card Platform: " + details.CreditCardPlatform + "\n";
                msg += "Check Platform: " + details.CheckPlatform + "\n";
                msg += "Industry: " + details.Industry + "\n";
                if (! silent) MessageBox.Show(msg, name, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                return true;
            }
            catch (Exception e)
            {
                throw e;
            }

        }

        /// <summary>
        /// Always tests the transaction token. The master token is tested only in multi-location
        /// mode, where it differs from the transaction token.
        /// </summary>
        internal bool TestAccount(bool silent)
        {
            try
            {
                if (testThisToken("Transaction Account", token, silent))
                {
                    if (easyIntegrator.communicationFields.IsMultiLocation)
                        return testThisToken("Master Acccount", masterToken, silent);
                    else return true;
                }
                else return false;
            }
            catch (Exception e)
            {
                throw e;
            }
        }

        #region Create Hash Token for gateway access
        /// <summary>
        /// Returns the MD5 of the input as lowercase hex, 32 characters for the 16 hash bytes. Each
        /// byte becomes two digits, so 0x0A becomes "0a".
        /// </summary>
        private static string GenerateHash(string input)
        {
            MD5 md5 = System.Security.Cryptography.MD5.Create();
            // Encoding.Default depends on the machine's code page, so a non-ASCII input can hash
            // differently on different machines.
            byte[] inputBytes = System.Text.Encoding.Default.GetBytes(input);
            byte[] hash = md5.ComputeHash(inputBytes);
            StringBuilder sb = new StringBuilder();
            for (int i = 0; i < hash.Length; i++)
            {
                sb.Append(hash[i].ToString("x2"));
            }
            return sb.ToString();
        }

        /// <summary>
        /// Builds a gateway token: SourceKey from Hatzfana.iHatzfen of the user name, a fresh GUID
        /// seed, and an MD5 of SourceKey + seed + iHatzfen(password). Any failure returns null,
        /// which later gateway calls receive as is.
        /// </summary>
        private ueSecurityToken getToken(String userName, String password)
        {
            try
            {
                hash = new ueHash();
                ueSecurityToken token = new ueSecurityToken();
                token.SourceKey = Hatzfana.iHatzfen(userName);
                token.ClientIP = "127.0.0.1";
                token.PinHash = hash;
                hash.Type = "md5";
                // A new seed on every build means each token carries a different hash for the same
                // credentials.
                hash.Seed = System.Guid.NewGuid().ToString();
                String s = token.SourceKey + hash.Seed + Hatzfana.iHatzfen(password);
                hash.HashValue = Customer.GenerateHash(s);
                return token;
            }
            catch (Exception) { return null; }
        }
        #endregion

        /// <summary>
        /// Must run before any gateway call. It stores the settings, builds the transaction token,
        /// and reuses that token as the master token unless multi-location is on. switchFailover
        /// calls it again, which also regenerates the seeds.
        /// </summary>
        internal void setConnectionParams(CommunicationFields communicationFields)
        {
            this.communicationFields = communicationFields;
            token = getToken(communicationFields.UserName, communicationFields.UserPassword);
            useMultiLocation = communicationFields.IsMultiLocation;
            if (useMultiLocation)
                masterToken = getToken(communicationFields.MultiLocationUserName,
                    communicationFields.MultiLocationPassword);
            else masterToken = token;
            // The endpoint comes from getURL, which switchFailover relies on to move to the other
            // server after it flips failOver.
            client.Url = communicationFields.getURL();
        }
    }
}
