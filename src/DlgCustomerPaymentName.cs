/*
 * Lets the user rename a customer's stored payment method while showing the customer's reference,
 * company, name and a masked account line. The constructor fills the labels from the customer and
 * payment method. Save writes the edited name back onto the same PaymentMethod object that was
 * passed in, so the caller can read the new name after an OK result.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using cyredex.ralmetia;
namespace cyredex {
	internal partial class DlgCustomerPaymentName : Form {
		ralmetia.PaymentMethod paymentMethod = null;

		public DlgCustomerPaymentName(Customer customer, ralmetia.PaymentMethod paymentMethod) {

			InitializeComponent();

			this.paymentMethod = paymentMethod;

			Icon = CIPUtils.getIcon();

			// A method with no card data or a blank card number is shown as a bank account, and
			// CheckData is then expected to be set.
			bool isCheck = (paymentMethod.CreditCardData == null || CIPUtils.isBlank(paymentMethod.CreditCardData.CardNumber));
			lblCustRef.Text = CIPUtils.CHARGEITPRO_NET + " Customer: " + customer.CustomerRef;
			lblCompany.Text = customer.customerObject.BillingAddress.Company;
			lblCustName.Text = customer.customerObject.BillingAddress.FirstName + ' ' + customer.customerObject.BillingAddress.LastName;

			customer.easyIntegrator.configFields.setBar(statusStrip1);

			edtName.Text = paymentMethod.MethodName;
			if(isCheck) {
				lblCardType.Text = paymentMethod.CheckData.AccountType;
				lblAccount.Text  = paymentMethod.CheckData.AccountType + " " + Swipe.maskAndTruncate(paymentMethod.CheckData.Account);
			} else {
				lblCardType.Text = CIPUtils.getCardName(CIPUtils.customerCardType(paymentMethod.CreditCardData.CardType));
				lblAccount.Text = CIPUtils.getCardName(CIPUtils.customerCardType(paymentMethod.CreditCardData.CardType)) + " " + Swipe.maskAndTruncate(paymentMethod.CreditCardData.CardNumber);
			}
		}

		private void btnSave_Click(object sender, EventArgs e) {
			try {
				if(paymentMethod != null) {
					// Save is the OK button, so the dialog closes with OK after this runs unless
					// the catch resets the result to Cancel.
					paymentMethod.MethodName = edtName.Text;
				}
			}catch(Exception ex) {
				CIPUtils.showException(ex);
				DialogResult = DialogResult.Cancel;
			}
		}

		private void edtName_Enter(object sender, EventArgs e) {
			CIPUtils.onEnter(ref sender);
		}

		private void edtName_Leave(object sender, EventArgs e) {
			CIPUtils.onLeave(ref sender);
		}

		private void edtName_KeyUp(object sender, KeyEventArgs e) {
			CIPUtils.EnterKeyUp(this, sender, e);
		}

		private void edtName_KeyPress(object sender, KeyPressEventArgs e) {
			CIPUtils.ignoreKey(e);
		}
	}
}
