/*
 * Holds the outcome of one payment transaction as public fields that callers read after
 * processing. The fields are filled from one of three sources: setResult copies named values from
 * a response XML element (clone and cloneFees do this for the integrator's main and fee parameter
 * elements), populateGiftResults parses a gift-card response string, and getResult reads only a
 * Result attribute. Clear resets every field to empty or zero and runs in the constructor, so
 * string fields start as empty rather than null. The integrator supplies the swiped account data
 * that Swipe hashes into AccountHash, and logIt writes a masked one-line summary.
 */
using System;
using System.Text;
using System.Xml;

namespace cyredex
{
    /// <summary>
    /// This class is used to hold the results of a transaction
    /// 
    /// Remark: Some of this data is obscure so the results need to be referenced from the original XML response
    /// too see if the data is available for a particular transaction
    /// 
    /// </summary>
    public sealed class ResultsFields
    {
        /// <summary>
        /// The MaskedAccount can be used on a receipt which is masked and truncated.
        /// </summary>
        public String MaskedAccount = "";
        /// <summary>
        /// True when the processor approved the transaction; set from RESULT_STATUS, the gift-card
        /// error check or the Result attribute, depending on which populate method ran.
        /// </summary>
        public bool ResultStatus;
        public String ResultMessage;
        public String TransactionType;
        /// <summary>
        /// Raw Result attribute text stored by getResult, kept so the original value is available
        /// after it is interpreted.
        /// </summary>
        internal String Result;
        public String ApprovalNumberResult;
        public String BatchNumber;
        public String BillingName;
        public String AVSResponseCode;
        public String AVSResponseText;
        public String CVVResponseCode;
        public String CVVResponseText;
        public double AmountBalance;
        protected double AmountCashBack;
        public double AmountBill;
        public double AmountFee;
        internal double AmountProcessed;
        //Common variables for all transactions
        public string AccountCardType;
        public string UniqueTransID;
        public String Signature;
        public ReceiptFields receiptFields;
        public string AccountHash;
        /// <summary>
        /// Source of the swiped account data used for AccountHash; may be null, in which case
        /// setResult leaves AccountHash empty.
        /// </summary>
        private EasyIntegrator easyIntegrator = null;
        private XmlElement elem = null;

        /// <summary>
        /// receiptFields must exist before Clear runs, because Clear also resets the receipt
        /// fields.
        /// </summary>
        public ResultsFields(EasyIntegrator easyIntegrator)
        {
            this.easyIntegrator = easyIntegrator;
            receiptFields = new ReceiptFields();
            Clear();
        }

        /// <summary>
        /// Builds a fresh result from the integrator's main parameter element; because the new
        /// object starts with a blank BillingName, setResult fills it from BILLING_NAME.
        /// </summary>
        internal ResultsFields clone(EasyIntegrator easyIntegrator)
        {
            ResultsFields ret = new ResultsFields(easyIntegrator);
            ret.setResult(easyIntegrator.xmlParams);
            return ret;
        }

        /// <summary>
        /// Same as clone but reads the fee parameter element, giving a separate result for the fee
        /// part of a transaction.
        /// </summary>
        internal ResultsFields cloneFees(EasyIntegrator easyIntegrator)
        {
            ResultsFields ret = new ResultsFields(easyIntegrator);
            ret.setResult(easyIntegrator.xmlFeeParams);
            return ret;
        }

        /// <summary>
        /// Replaces every character except the last four with '*', e.g. "123456" becomes "**3456";
        /// strings of four or fewer characters come back unchanged, and a null account ends in the
        /// catch and yields "".
        /// </summary>
        private String mask4(String account)
        {
            try
            {
                StringBuilder masked = new StringBuilder(account);
                int len = account.Length - 4;
                for (int i = 0; i < len; i++) masked[i] = '*';
                return masked.ToString();
            }
            catch (Exception ex)
            {
                return "";
            }
        }

        /// <summary>
        /// Looks for the message first under error/errormsg and, if that text is blank, under an
        /// errormsg child of the root; if any lookup throws, the catch returns "", which
        /// populateGiftResults reads as no error.
        /// </summary>
        private String getErrorMessage(XmlElement xmlNode)
        {
            try
            {
                XmlElement elem = CIPUtils.getElement(xmlNode, "error");
                XmlElement secondChance = CIPUtils.getElement(elem, "errormsg");
                String ret = secondChance.InnerText;
                if (CIPUtils.isBlank(ret))
                {
                    secondChance = CIPUtils.getElement(xmlNode, "errormsg");
                    return secondChance.InnerText;
                }
                else
                {
                    return ret;
                }
            }
            catch (Exception ex) { }
            return "";
        }


        internal void validateStrings()
        {
            // BillingName is passed by reference, so the helper can replace the field's value in
            // place.
            CIPUtils.validateString(ref BillingName, 100, false, true);
        }

        /// <summary>
        /// BillingName is saved across Clear because it may have been set before the response
        /// arrived and the gift response does not replace it.
        /// </summary>
        internal void populateGiftResults(String transType, String response)
        {
            String bName = BillingName;
            Clear();
            BillingName = bName;

            XmlDocument doc = new XmlDocument();
            doc.LoadXml(response);
            XmlElement xmlNode = doc.DocumentElement;
            String errorMsg = getErrorMessage(xmlNode);
            xmlNode = CIPUtils.getElement(xmlNode, "row");

            TransactionType = transType;

            // Any non-blank error text marks the transaction as failed; success here can still be
            // reversed below by the amount check.
            ResultStatus = CIPUtils.isBlank(errorMsg);
            if (!ResultStatus)
            {
                //Errors always show current balance
                xmlNode = CIPUtils.getElement(doc.DocumentElement, "response");
                xmlNode = CIPUtils.getElement(xmlNode, "row");
                // On failure only the balance and the error text are kept; the other fields stay
                // at the values Clear gave them.
                AmountBalance = CIPUtils.parseDouble(CIPUtils.getElement(xmlNode, "balance").InnerText);
                ResultMessage = errorMsg;
            }
            else
            {
                double grossBalance = CIPUtils.parseDouble(CIPUtils.getElement(xmlNode, "balance").InnerText);
                // The gift transaction number and action code are prefixed with "G" so the action
                // maps through the shared transaction-code lookup and the number reads as a gift
                // invoice.
                String invoiceNo = "G" + CIPUtils.getElement(xmlNode, "giftcardtransaction").InnerText;
                String transCode = "G" + CIPUtils.getElement(xmlNode, "action").InnerText;
                TransactionType = CIPUtils.getTransactionTypeFromCode(transCode, false);
                // Any void variant returned by the lookup is reported simply as "Void".
                if (TransactionType.Contains("Void")) TransactionType = "Void";
                ResultMessage = invoiceNo + ". Current Balance: $" + CIPUtils.formatAsAmount(grossBalance);
                //Normal
                MaskedAccount = Swipe.maskAccount(CIPUtils.getElement(xmlNode, "cardnumber").InnerText);
                AccountHash = Swipe.getHashedAccount(easyIntegrator.transFields.AccountData);
                ApprovalNumberResult = invoiceNo;
                BatchNumber = CIPUtils.getElement(xmlNode, "batch").InnerText;
                AccountCardType = "GC";
                AmountBalance = grossBalance;
                UniqueTransID = invoiceNo;
                AmountProcessed = CIPUtils.parseDouble(CIPUtils.getElement(xmlNode, "request").InnerText);
                // Balance inquiries and voids are allowed to process no amount; for any other gift
                // type, a requested amount of 0 or less turns an error-free response into a
                // failure, e.g. a gift sale with request "0" ends with ResultStatus false while
                // ResultMessage still shows the invoice and balance.
                bool noAmountExpected = transType.Equals(Trans.GIFT_BALANCE) || transType.Equals(Trans.GIFT_VOID) || transType.Equals(Trans.VOID);
                if (AmountProcessed <= 0 && !noAmountExpected)
                    ResultStatus = false;
            }
        }

        /// <summary>
        /// Copies named fields from a response element without clearing first, so fields not read
        /// here, such as Signature, keep their earlier values.
        /// </summary>
        internal void setResult(XmlElement elem)
        {
            this.elem = elem;
            MaskedAccount = CIPUtils.getField(elem, "ACCOUNT_DATA_TRUNCATED");
            AmountBalance = CIPUtils.getDoubleField(elem, "AMOUNT_BALANCE");
            AmountCashBack = CIPUtils.getDoubleField(elem, "AMOUNT_CASH_BACK");
            AmountFee = CIPUtils.getDoubleField(elem, "AMOUNT_FEE");
            AmountBill = CIPUtils.getDoubleField(elem, "AMOUNT_BILL");
            AmountProcessed = CIPUtils.getDoubleField(elem, "AMOUNT_TOTAL");
            AVSResponseCode = CIPUtils.getField(elem, "AVS_RESPONSE_CODE");
            AVSResponseText = getAvsResponseText(AVSResponseCode);
            CVVResponseCode = CIPUtils.getField(elem, "CVV_RESPONSE_CODE");
            UniqueTransID = CIPUtils.getField(elem, "REQUEST_ID");
            CVVResponseText = getCvvResponseText(CVVResponseCode);
            ApprovalNumberResult = CIPUtils.getField(elem, "APPROVAL_NUMBER");
            // Joins the batch id and number with " - ", e.g. id 12 and number 3 give "12 - 3".
            BatchNumber = CIPUtils.getField(elem, "BATCH_ID") + " - " + CIPUtils.getField(elem, "BATCH_NUMBER");
            String theType = CIPUtils.getTransactiontype(elem, "TRANSACTION_CODE");
            // TransactionType is replaced unless it is already "Void" and the new code is also a
            // void variant, so a prior plain "Void" label survives; after Clear it is "" and
            // always gets overwritten.
            if (!TransactionType.Equals("Void") || !theType.Contains("Void")) TransactionType = theType;
            AccountCardType = CIPUtils.getField(elem, "ACCOUNT_CARD_TYPE");
            if (easyIntegrator == null) AccountHash = "";
            else AccountHash = Swipe.getHashedAccount(easyIntegrator.transFields.AccountData);
            // A name set earlier, such as one from the swipe or a preserved value, takes priority
            // over the response's BILLING_NAME.
            if (CIPUtils.isBlank(BillingName)) BillingName = CIPUtils.getField(elem, "BILLING_NAME");
            ResultMessage = CIPUtils.getField(elem, "RESULT_MESSAGE");
            // A RESULT_STATUS of "0" means approved; any other value, including an absent one,
            // counts as a failure.
            ResultStatus = "0".Equals(CIPUtils.getField(elem, "RESULT_STATUS"));

            // The C011 message prefix overrides the status read just above.
            if (ResultMessage.StartsWith("C011")) ResultStatus = true;		//check void "approved"

            // The receipt details come from the License child of the same element.
            receiptFields.setReceipt(CIPUtils.getElement(elem, "License"));
        }

        /// <summary>
        /// Used for a response that carries only a Result attribute; on failure ResultStatus is
        /// left as it was and only the message changes.
        /// </summary>
        internal bool getResult(XmlElement element)
        {
            Result = element.GetAttribute("Result");
            if (CIPUtils.isTrue(Result))
            {
                ResultStatus = true;
                ResultMessage = "Success";
                return true;
            }
            else
            {
                ResultMessage = "Invalid ServerID";
                return false;
            }
        }

        /// <summary>
        /// Resets every field, including the receipt, to empty strings, zero amounts and a false
        /// status.
        /// </summary>
        public void Clear()
        {
            AmountBalance = AmountCashBack = AmountBill = AmountFee = AmountProcessed = 0.0;
            MaskedAccount = ResultMessage = Result = ApprovalNumberResult = BillingName =
                  AVSResponseCode = AVSResponseText = CVVResponseCode = CVVResponseText = UniqueTransID = Signature =
                  TransactionType = AccountCardType = AccountHash = "";
            ResultStatus = false;
            BatchNumber = "";
            receiptFields.clear();
        }

        /// <summary>
        /// Maps a one-letter AVS code to readable text; any other code, including empty or null, is
        /// returned unchanged.
        /// </summary>
        internal static String getAvsResponseText(String avsResponseCode)
        {
            if ("A".Equals(avsResponseCode)) return "Address Matches, ZIP Code does not Match";
            else if ("E".Equals(avsResponseCode)) return "Error Response for Merchant Category Code - Visa Only";
            else if ("N".Equals(avsResponseCode)) return "Address and ZIP Code do not Match";
            else if ("R".Equals(avsResponseCode)) return "Retry, System not Available";
            else if ("S".Equals(avsResponseCode)) return "Service not Supported by Issuer";
            else if ("U".Equals(avsResponseCode)) return "Address Information is Not Available";
            else if ("W".Equals(avsResponseCode)) return "9-Digit ZIP Code Matches, Address does not Match";
            else if ("X".Equals(avsResponseCode)) return "Exact Match of Address and ZIP Code";
            else if ("Y".Equals(avsResponseCode)) return "Match of Address and 5-Digit ZIP Code";
            else if ("Z".Equals(avsResponseCode)) return "5-Digit ZIP Code Matches, Address does not Match";
            else if ("G".Equals(avsResponseCode)) return "Non AVS Participant Outside US;Not Verified";
            else if ("B".Equals(avsResponseCode)) return "International: Street Address Matches, Postal Code not Verified";
            else if ("C".Equals(avsResponseCode)) return "International: Street Address and Postal Code not Verified";
            else if ("D".Equals(avsResponseCode)) return "International: Street Address and Postal Code Match";
            else if ("I".Equals(avsResponseCode)) return "International: Address Information is not Verified";
            else if ("M".Equals(avsResponseCode)) return "International: Street Address and Postal Code Match";
            else if ("P".Equals(avsResponseCode)) return "International: Postal Code Matches, Street Address not Verified";
            return avsResponseCode;
        }

        /// <summary>
        /// Maps a one-letter CVV code to readable text; unknown codes are returned unchanged, as
        /// for AVS.
        /// </summary>
        internal static String getCvvResponseText(String cvvResponseCode)
        {
            if ("M".Equals(cvvResponseCode)) return "Card Verification Value Matches";
            else if ("N".Equals(cvvResponseCode)) return "Card Verification Value does not Match";
            else if ("P".Equals(cvvResponseCode)) return "Not Processed";
            else if ("S".Equals(cvvResponseCode)) return "Card Should have a Card Verification Value";
            else if ("U".Equals(cvvResponseCode)) return "Issuer Not Certified for Feature";
            return cvvResponseCode;
        }

        /// <summary>
        /// Writes one summary line only when the log is active; fees is appended to the
        /// "ResultsFields" label to tell the fee result apart, and any exception is swallowed so
        /// logging cannot interrupt the transaction.
        /// </summary>
        internal void logIt(Log log, String fees)
        {
            try
            {
                if (log.isActive)
                {
                    // MaskedAccount is masked again to its last four and UniqueTransID is cut to
                    // its last four, so neither value appears in full in the log.
                    String t = "ResultsFields" + fees + ": AccountCardType: " + AccountCardType +
                        " - AmountBalance: " + CIPUtils.formatAsAmount(AmountBalance) +
                        " - AmountBill: " + CIPUtils.formatAsAmount(AmountBill) +
                        " - AmountFee: " + CIPUtils.formatAsAmount(AmountFee) +
                        " - AmountProcessed: " + CIPUtils.formatAsAmount(AmountProcessed) +
                        " - ApprovalNumberResult: " + ApprovalNumberResult +
                        " - AVSResponseCode: " + AVSResponseCode +
                        " - AVSResponseText: " + AVSResponseText +
                        " - BatchNumber: " + BatchNumber +
                        " - BillingName: " + BillingName +
                        " - CVVResponseCode: " + CVVResponseCode +
                        " - CVVResponseText: " + CVVResponseText +
                        " - MaskedAccount: " + mask4(MaskedAccount) +
                        " - ResultMessage: " + ResultMessage +
                        " - ResultStatus: " + CIPUtils.booleanString(ResultStatus) +
                        " - Signature: " + Signature +
                        " - TransactionType: " + TransactionType +
                        " - UniqueTransID: " + Swipe.maskAndTruncate(UniqueTransID);
                    log.log(t);
                }
            }
            catch (Exception ex) { }
        }

    }
}
