/*
 * Shows a customer's saved card and lets the user change its MMYY expiration. The constructor
 * fills the header, account label and text box from the given customer and payment. Save checks
 * the typed text with validDate and only then stores it on the payment and closes with OK.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using cyredex.ralmetia;
namespace cyredex {
	internal partial class DlgCustomerPaymentExpDate : Form {
		PaymentMethod payment = null;

		public DlgCustomerPaymentExpDate(Customer customer, PaymentMethod payment) {

			InitializeComponent();

			this.payment = payment;

			Icon = CIPUtils.getIcon();
			CIPUtils.setColors(this, customer.easyIntegrator);
			DlgCustomerPayments.setHeader(customer, lblCustRef, lblCompany, lblCustName);
			customer.easyIntegrator.configFields.setBar(statusStrip1);

			lblAccount.Text = CIPUtils.getCardName(CIPUtils.customerCardType(payment.CreditCardData.CardType)) + " " + Swipe.maskAndTruncate(payment.CreditCardData.CardNumber);
			// Starts from the stored expiry, so Save with no edits keeps the old value if it is
			// valid.
			edtExpDate.Text = payment.CreditCardData.CardExpiration;
		}

		// A card expiry as MMYY, the month from 01 to 12.
		internal static bool validDate(string s) {
			// Only the month is checked, never the year. "0727" gives 7 (valid), "1325" gives 13
			// (rejected), and "727" or "07a7" gives 0 (rejected).
			int month = (s.Length == 4 && CIPUtils.isNumeric(s)) ? CIPUtils.parseInt(s.Substring(0, 2)) : 0;
			return (month >= 1 && month <= 12);
		}

		// The new expiry is written into the object the caller passed in; the caller saves it.
		private void btnSave_Click(object sender, EventArgs e) {
			string expDate = edtExpDate.Text.Trim();
			if(validDate(expDate)) {
				payment.CreditCardData.CardExpiration = expDate;
				// Setting DialogResult closes the modal dialog, returning OK to the caller.
				DialogResult = DialogResult.OK;
			} else {
				// The dialog stays open for a corrected date.
				CIPUtils.showException(Errors.Invalid_date);
			}
		}

		private void edtExpDate_Enter(object sender, EventArgs e) {
			CIPUtils.onEnter(ref sender);
		}

		private void edtExpDate_Leave(object sender, EventArgs e) {
			CIPUtils.onLeave(ref sender);
		}

		private void edtExpDate_KeyUp(object sender, KeyEventArgs e) {
			CIPUtils.EnterKeyUp(this, sender, e);
		}

		private void edtExpDate_KeyPress(object sender, KeyPressEventArgs e) {
			CIPUtils.ignoreKey(e);
		}
	}
}
