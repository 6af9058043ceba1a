using System;
using System.Drawing;
using System.Windows.Forms;
using cyredex.ralmetia;
namespace cyredex {
	internal partial class DlgCustomerCCPayment : Form {
		Customer customer = null;

		// The method added, and the id the gateway gave it.
		internal string methodID = null;
		internal PaymentMethod payment = null;

		public DlgCustomerCCPayment(Customer customer) {

			InitializeComponent();

			this.customer = customer;

			Icon = CIPUtils.getIcon();
			CIPUtils.setColors(this, customer.easyIntegrator);
			DlgCustomerPayments.setHeader(customer, lblCustRef, lblCompany, lblCustName);
			customer.easyIntegrator.configFields.setBar(statusStrip1);

			edtName.Text = lblCustName.Text.Trim();
			edtStreet.Text = customer.customerObject.BillingAddress.Street;
			edtZip.Text = customer.customerObject.BillingAddress.Zip;
		}

		/// <summary>
		/// The card is verified by a 0.05 authorization before it is stored. The customer is then
		/// read back, so that its method list holds the new card (the caller makes it the default).
		/// </summary>
		private void btnSave_Click(object sender, EventArgs e) {
			try {
				string acct = edtAccount.Text.Trim();
				string expDate = edtExpDate.Text.Trim();
				if(!CIPUtils.isNumeric(acct))
					throw new Exception("Invalid card number.");
				if(!DlgCustomerPaymentExpDate.validDate(expDate))
					throw new Exception(Errors.Invalid_date);
				if(!customer.preAuth(acct, expDate, edtStreet.Text.Trim(), edtZip.Text.Trim(), edtCVV.Text.Trim()))
					throw new Exception("Card not verified: " + customer.easyIntegrator.resultsFields.ResultMessage);
				PaymentMethod p = new PaymentMethod();
				p.MethodName = edtName.Text.Trim();
				p.CreditCardData = new CreditCardData();
				p.CreditCardData.CardNumber = acct;
				p.CreditCardData.CardExpiration = expDate;
				p.CreditCardData.CardType = CIPUtils.getNonXmlCardType(acct);
				p.CreditCardData.AvsStreet = edtStreet.Text.Trim();
				p.CreditCardData.AvsZip = edtZip.Text.Trim();
				p.CreditCardData.CardCode = edtCVV.Text.Trim();
				methodID = customer.addCustomerPaymentMethod(p, false, true);
				payment = p;
				// Only a stored card closes the dialog; after a mistake it stays open until the
				// user corrects it or cancels.
				DialogResult = DialogResult.OK;
				customer.getCustomerObject(customer.CustomerRef);
			}catch(Exception ex) {
				CIPUtils.showException(ex);
			}
		}

		private void edt_Enter(object sender, EventArgs e) {
			CIPUtils.onEnter(ref sender);
		}

		private void edt_Leave(object sender, EventArgs e) {
			CIPUtils.onLeave(ref sender);
		}

		private void edt_KeyUp(object sender, KeyEventArgs e) {
			CIPUtils.EnterKeyUp(this, sender, e);
		}

		private void edt_KeyPress(object sender, KeyPressEventArgs e) {
			CIPUtils.ignoreKey(e);
		}
	}
}
