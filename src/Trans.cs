/*
 * Names every transaction type string and its display caption, and classifies a type string into
 * groups through boolean checks. These checks are used to decide whether a type needs approval, an
 * account, a reference or the secure screen, and whether it is gift, credit, debit, ACH, return or
 * void. Type comparisons are exact and case-sensitive, so a type only matches when it is spelled
 * exactly as one of these constants.
 */
using System;
using System.Runtime.ExceptionServices;
using System.Windows.Forms;

namespace cyredex
{
	/// <summary>
	/// Class supporting the various transactions available through the system.
	/// </summary>
	internal static class Trans
	{
		public static readonly String CREDIT_SALE = "CreditSale";
		public static readonly String CREDIT_ADD_TIP = "CreditAddTip";
		public static readonly String CREDIT_RETURN = "CreditReturn";
		public static readonly String CREDIT_AUTH = "CreditAuth";
		public static readonly String CREDIT_FORCE = "CreditForce";
		public static readonly String CLOSE_BATCH = "CloseBatch";
		
		public static readonly String VOID = "Void";
		public static readonly String CREDIT_VOID_SALE = "CreditVoidSale";
		public static readonly String CREDIT_VOID_RETURN = "CreditVoidReturn";
		public static readonly String CREDIT_VOID_FORCE = "CreditVoidForce";
		public static readonly String CREDIT_VOID = "CreditVoid";
		public static readonly String DEBIT_SALE ="DebitSale";
		public static readonly String CREDIT_DEBIT_SALE = "CreditDebitSale";
		public static readonly String DEBIT_RETURN = "DebitReturn";
		public static readonly String GIFT_BALANCE = "GiftBalance";
		public static readonly String GIFT_ADD_VALUE = "GiftAddValue";
		public static readonly String GIFT_REDEEM = "GiftRedeem";
		public static readonly String GIFT_REDEEM_MAX = "GiftRedeemMax";
		public static readonly String GIFT_VOID_REDEEM = "GiftVoidRedeem";
		public static readonly String GIFT_VOID_ADD_VALUE = "GiftVoidAddValue";
		public static readonly String GIFT_VOID = "GiftVoid";
		public static readonly String GIFT_CLOSE = "GiftClose";
		public static readonly String ACH_SALE = "ACHSale";
		public static readonly String ACH_RETURN = "ACHReturn";
		
		public static readonly String QUICK_RETURN = "QuickReturn";
		
		public static readonly String CREDIT_SALE_CAPTION = "Credit Sale";
		public static readonly String CREDIT_ADD_TIP_CAPTION = "Credit Add Tip";
		public static readonly String CREDIT_RETURN_CAPTION = "Credit Return";
		public static readonly String CREDIT_AUTH_CAPTION = "Credit Authorization";
		public static readonly String CREDIT_FORCE_CAPTION = "Credit Force";
		
		public static readonly String CREDIT_VOID_SALE_CAPTION = "Void Sale";
		public static readonly String CREDIT_VOID_RETURN_CAPTION = "Void Return";
		public static readonly String CREDIT_VOID_FORCE_CAPTION = "Void Force";
		public static readonly String VOID_CAPTION = "Generic Void";
		public static readonly String CREDIT_VOID_CAPTION = "Credit Void";
		public static readonly String GIFT_VOID_CAPTION = "Void Gift";
		
		public static readonly String DEBIT_SALE_CAPTION = "Debit Sale";
		public static readonly String CREDIT_DEBIT_SALE_CAPTION = "Credit/Debit Sale";
		public static readonly String DEBIT_RETURN_CAPTION = "Debit Return";
		
		public static readonly String GIFT_BALANCE_CAPTION = "Gift Balance";
		public static readonly String GIFT_ADD_VALUE_CAPTION = "Gift Add Value";
		public static readonly String GIFT_REDEEM_CAPTION = "Gift Redeem";
		public static readonly String GIFT_REDEEM_MAX_CAPTION = "Gift Redeem Max";
		public static readonly String GIFT_VOID_REDEEM_CAPTION = "Void Gift Redeem";
		public static readonly String GIFT_VOID_ADD_VALUE_CAPTION = "Void Gift Add Value";
		
		public static readonly String ACH_SALE_CAPTION = "ACH Sale";
		public static readonly String ACH_RETURN_CAPTION = "ACH Return";
		

		/// <summary>
		/// True for forces and every void type, credit or gift; blank input is checked first, so it
		/// returns false instead of failing.
		/// </summary>
		public static bool needsApproval(String transType)
		{
			if(CIPUtils.isBlank(transType))
				return false;
			else
				return( transType.Equals(CREDIT_FORCE) ||
				       transType.Equals(VOID) ||
				       transType.Equals(CREDIT_VOID_SALE) ||
				       transType.Equals(CREDIT_VOID_RETURN) ||
				       transType.Equals(CREDIT_VOID_FORCE) ||
				       transType.Equals(CREDIT_VOID) ||
				       transType.Equals(GIFT_VOID) ||
				       transType.Equals(GIFT_VOID_ADD_VALUE) ||
				       transType.Equals(GIFT_VOID_REDEEM));

		}
		/// <summary>
		/// Besides the gift type names, a generic void counts as gift when the reference starts
		/// with 'G'; for example, "Void" with "G1001" is true and with "1001" is false. transType
		/// must not be null, and uniqueTransRef must not be null when transType is a void.
		/// </summary>
		internal static bool isGift(string transType, String uniqueTransRef)
		{
			return (transType.Equals(GIFT_ADD_VALUE) ||
			       	transType.Equals(GIFT_REDEEM)    ||
			       	transType.Equals(GIFT_REDEEM_MAX)||
			       	transType.Equals(GIFT_VOID)      ||
			       	transType.Equals(GIFT_BALANCE)   ||
			       	transType.Equals(GIFT_VOID_ADD_VALUE) ||
			       	transType.Equals(GIFT_VOID_REDEEM) ||
			       	(isVoid(transType) && uniqueTransRef.IndexOf('G') == 0));
		}
		/// <summary>
		/// An empty reference never starts with 'G', so here a void only counts as gift when its
		/// type is GiftVoid itself.
		/// </summary>
		internal static bool isGift(String transType)
		{
			return isGift(transType,"");
		}
		
		/// <summary>
		/// Besides sales, returns and forces, batch close and the generic void are also treated as
		/// able to carry a fee.
		/// </summary>
		internal static bool isFeeFeasible(String transType)
		{
			return (transType.Equals(CREDIT_SALE) ||
			    transType.Equals(CREDIT_RETURN) ||
			    transType.Equals(CREDIT_FORCE) ||
			        transType.Equals(CLOSE_BATCH) ||
			    transType.Equals(VOID));
		}
		/// <summary>
		/// False for every void type and for add-tip, which work from an existing transaction;
		/// every other type, including unknown strings, returns true.
		/// </summary>
		internal static bool useSecureScreen(String transType)
		{
			return !(transType.Equals(GIFT_VOID) ||
			    transType.Equals(GIFT_VOID_ADD_VALUE) ||
			    transType.Equals(GIFT_VOID_REDEEM) ||
			    transType.Equals(VOID) ||
			    transType.Equals(CREDIT_VOID) ||
			    transType.Equals(CREDIT_VOID_FORCE) ||
			    transType.Equals(CREDIT_VOID_RETURN) ||
			    transType.Equals(CREDIT_VOID_SALE) ||
			    transType.Equals(CREDIT_ADD_TIP));
		}

		/// <summary>
		/// Comparing from the constant side means a null transaction returns false here instead of
		/// throwing.
		/// </summary>
		internal static bool isCredit(String transaction)
		{
			return (CREDIT_SALE.Equals(transaction) ||
					CREDIT_RETURN.Equals(transaction) ||
					CREDIT_FORCE.Equals(transaction) ||
					CREDIT_AUTH.Equals(transaction));

		}
		/// <summary>
		/// Includes the combined credit/debit sale, unlike isPureDebit below.
		/// </summary>
		internal static bool isDebit(String transaction)
		{
			return (DEBIT_SALE.Equals(transaction) ||
			        CREDIT_DEBIT_SALE.Equals(transaction)  ||
			        DEBIT_RETURN.Equals(transaction));

		}
		
		internal static bool isReturn(String transaction)
		{
			return CREDIT_RETURN.Equals(transaction) || DEBIT_RETURN.Equals(transaction) || ACH_RETURN.Equals(transaction);
		}
		/// <summary>
		/// Only the two debit-only types; a CreditDebitSale is debit but not pure debit.
		/// </summary>
		internal static bool isPureDebit(String transaction)
		{
			return (DEBIT_SALE.Equals(transaction) ||
			        DEBIT_RETURN.Equals(transaction));

		}
		/// <summary>
		/// Only the three generic voids count here; CreditVoidSale, CreditVoidReturn and
		/// CreditVoidForce are not voids by this test.
		/// </summary>
		internal static bool isVoid(String transaction)
		{
			return VOID.Equals(transaction) || CREDIT_VOID.Equals(transaction) || GIFT_VOID.Equals(transaction);
		}
		/// <summary>
		/// An account is needed for every type except the three voids, add-tip and force;
		/// transaction must not be null.
		/// </summary>
		internal static bool needsAccount(String transaction)
		{
			return (!isVoid(transaction) && !transaction.Equals(CREDIT_ADD_TIP) && !transaction.Equals(CREDIT_FORCE));
		}
		internal static bool isACH(String transaction)
		{
			return (transaction.Equals(ACH_SALE) || transaction.Equals(ACH_RETURN));
		}
		internal static bool isAddTip(String transaction)
		{
			return transaction.Equals(CREDIT_ADD_TIP);
		}
		internal static bool isAuth(String transaction)
		{
			return transaction.Equals(CREDIT_AUTH);
		}
		/// <summary>
		/// Only credit sale, return and auth qualify; QuickReturn is not itself quickable.
		/// </summary>
		internal static bool isQuickable(String transaction)
		{
			return transaction.Equals(CREDIT_SALE) || transaction.Equals(CREDIT_RETURN) || transaction.Equals(CREDIT_AUTH);
		}
		
		/// <summary>
		/// A quickable type with a non-blank reference counts as a passphrase transaction; for
		/// example, CreditSale with an empty reference returns false.
		/// </summary>
		internal static bool isTransWithPassphrase(TransFields transFields)
		{
			return (isQuickable(transFields.TransType) && !CIPUtils.isBlank(transFields.UniqueTransRef));
		}
		
		/// <summary>
		/// Add-tip and the three generic voids act on an earlier transaction and so need its
		/// reference.
		/// </summary>
		internal static bool requiresReference(String transaction)
		{
			return (isAddTip(transaction) || isVoid(transaction));
		}
		
		/// <summary>
		/// Maps a type name to its caption by exact match; null gives null and any unmapped name,
		/// such as "CloseBatch" or "QuickReturn", is returned unchanged.
		/// </summary>
		internal static String getTransCaption(String name)
		{
			if(name == null)
				return null;
			else if(name.Equals(CREDIT_SALE))
				return CREDIT_SALE_CAPTION;
			else if(name.Equals(CREDIT_ADD_TIP))
				return CREDIT_ADD_TIP_CAPTION;
			else if(name.Equals(CREDIT_RETURN))
				return CREDIT_RETURN_CAPTION;
			else if(name.Equals(CREDIT_FORCE))
				return CREDIT_FORCE_CAPTION;
			else if(name.Equals(CREDIT_AUTH))
				return CREDIT_AUTH_CAPTION;
			else if(name.Equals(CREDIT_DEBIT_SALE))
				return CREDIT_DEBIT_SALE_CAPTION;
			else if(name.Equals(DEBIT_SALE))
				return DEBIT_SALE_CAPTION;
			else if(name.Equals(DEBIT_RETURN))
				return DEBIT_RETURN_CAPTION;
			else if(name.Equals(CREDIT_VOID_SALE))
				return CREDIT_VOID_SALE_CAPTION;
			else if(name.Equals(CREDIT_VOID_RETURN))
				return CREDIT_VOID_RETURN_CAPTION;
			else if(name.Equals(CREDIT_VOID_FORCE))
				return CREDIT_VOID_FORCE_CAPTION;
			else if(name.Equals(GIFT_REDEEM))
				return GIFT_REDEEM_CAPTION;
			else if(name.Equals(GIFT_REDEEM_MAX))
				return GIFT_REDEEM_MAX_CAPTION;
			else if(name.Equals(GIFT_ADD_VALUE))
				return GIFT_ADD_VALUE_CAPTION;
			else if(name.Equals(GIFT_BALANCE))
				return GIFT_BALANCE_CAPTION;
			else if(name.Equals(GIFT_VOID_ADD_VALUE))
				return GIFT_VOID_ADD_VALUE_CAPTION;
			else if(name.Equals(GIFT_VOID_REDEEM))
				return GIFT_VOID_REDEEM_CAPTION;
			else if(name.Equals(GIFT_VOID_ADD_VALUE))
				return GIFT_VOID_ADD_VALUE_CAPTION;
			else if(name.Equals(CREDIT_VOID))
				return CREDIT_VOID_CAPTION;
			else if(name.Equals(GIFT_VOID))
				return GIFT_VOID_CAPTION;
			else if(name.Equals(VOID))
				return VOID_CAPTION;
			else if(name.Equals(ACH_SALE))
				return ACH_SALE_CAPTION;
			else if(name.Equals(ACH_RETURN))
				return ACH_RETURN_CAPTION;
			else
				return name;
		}

	}
	
}
