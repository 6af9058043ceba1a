/*
 * Holds one transaction's values as plain fields and provides resetting, validating and logging.
 * The constructor calls Clear, so every string starts as "" and every amount as 0.
 * clearSensitiveFields blanks the account, card, billing, identity and pin-pad strings and
 * Level2Tax, but keeps the other amounts, the cashier, the approval and reference, TransType,
 * DriversLicenseState and the ACH settings. validateStrings passes each string by reference to
 * CIPUtils.validateString with a length limit and two flags. logIt writes a chosen subset of
 * fields only while the log is active.
 */
using System;


namespace cyredex
{
	/// <summary>Fields of a single transaction.</summary>
	public sealed class TransFields
	{
		public string AccountData;
		public double AmountTotal;
		public string Cashier;
		public string ApprovalNumber;
		internal double AmountPreviouslyApproved;
		public string TransactionReference;
		public string AccountExpirationDate;
		public string BillingStreetAddress;
		public string BillingZip;
		internal string BillingName;
		public string CVVNumber;
		internal string TransType;
		public string PinPadNumber;
		public string PinpadBlock;
		public string SMID;
		public string UniqueTransRef;
		public double CashBack;
		public double AmountTip;
		public double AmountFee;
		public string Level2CustomerCode;
		public string Level2OrderNumber;
		public double Level2Tax;
		internal string Routing;
		internal string DriversLicense;
		internal string DriversLicenseState;
		internal string ACHType;
		internal string ACHFormat;
		internal string CheckNumber;
		internal string Phone;

		internal TransFields()
		{
			Clear();
		}

		internal void clearSensitiveFields()
		{
			// Level2Tax is the only amount reset here; AmountTotal, CashBack, tips and fees
			// survive for later use.
			CheckNumber = Phone = DriversLicense = Routing = PinpadBlock = UniqueTransRef = SMID =
				PinPadNumber = Level2OrderNumber = Level2CustomerCode = CVVNumber = BillingName =
				BillingZip = BillingStreetAddress = AccountExpirationDate = AccountData = "";
			Level2Tax = 0d;
		}

		internal void toUpper()
		{
		}

		public void Clear()
		{
			Phone = DriversLicense = Routing = PinpadBlock = SMID = UniqueTransRef = PinPadNumber =
				TransType = Level2OrderNumber = Level2CustomerCode = CVVNumber = BillingName =
				BillingZip = BillingStreetAddress = AccountExpirationDate = TransactionReference =
				ApprovalNumber = Cashier = AccountData = CheckNumber = DriversLicenseState =
				ACHType = ACHFormat = "";
			AmountPreviouslyApproved = AmountFee = AmountTip = Level2Tax = CashBack = AmountTotal = 0d;
		}

		internal void validateStrings()
		{
			CIPUtils.validateString(ref AccountData, 512, false, true);
			CIPUtils.validateString(ref Cashier, 30, false, false);
			CIPUtils.validateString(ref ApprovalNumber, 20, false, false);
			// Only TransactionReference passes through CIPUtils.lastChars with 10 before its
			// check, so the 50 limit sees that shortened value.
			TransactionReference = CIPUtils.lastChars(TransactionReference, 10);
			CIPUtils.validateString(ref TransactionReference, 50, false, false);
			// The third flag is true only for the expiration date and CVV, and the fourth is true
			// only for AccountData.
			CIPUtils.validateString(ref AccountExpirationDate, 4, true, false);
			CIPUtils.validateString(ref BillingStreetAddress, 30, false, false);
			CIPUtils.validateString(ref BillingZip, 10, false, false);
			CIPUtils.validateString(ref BillingName, 512, false, false);
			CIPUtils.validateString(ref CVVNumber, 5, true, false);
			CIPUtils.validateString(ref Level2CustomerCode, 30, false, false);
			CIPUtils.validateString(ref Level2OrderNumber, 30, false, false);
			CIPUtils.validateString(ref UniqueTransRef, 1024, false, false);
			CIPUtils.validateString(ref Routing, 100, false, false);
			CIPUtils.validateString(ref DriversLicense, 50, false, false);
			CIPUtils.validateString(ref DriversLicenseState, 50, false, false);
			CIPUtils.validateString(ref Phone, 50, false, false);
			CIPUtils.validateString(ref CheckNumber, 50, false, false);
			CIPUtils.validateString(ref ACHType, 50, false, false);
			CIPUtils.validateString(ref ACHFormat, 50, false, false);
		}

		internal void logIt(Log log)
		{
			if (log.isActive)
			{
				// Account data, CVV, expiration and billing name are left out, and UniqueTransRef
				// goes through Swipe.maskAndTruncate before it is written.
				string message = string.Concat(new object[] {
					"TransFields: AmountFee: ", CIPUtils.formatAsAmount(AmountFee),
					" - AmountTip: ", CIPUtils.formatAsAmount(AmountTip),
					" - AmountTotal: ", CIPUtils.formatAsAmount(AmountTotal),
					" - ApprovalNumber: ", ApprovalNumber,
					" - BillingStreetAddress: ", BillingStreetAddress,
					" - BillingZip: ", BillingZip,
					" - Cashier: ", Cashier,
					" - Level2CustomerCode: ", Level2CustomerCode,
					" - Level2OrderNumber: ", Level2OrderNumber,
					" - Level2Tax: ", Level2Tax,
					" - TransactionReference: ", TransactionReference,
					" - UniqueTransRef: ", Swipe.maskAndTruncate(UniqueTransRef),
					" - Computer Name: ", Environment.MachineName,
					" - Version: ", EasyIntegrator.Version
				});
				log.log(message);
			}
		}
	}
}
