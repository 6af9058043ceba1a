using System;
using System.Drawing;
using System.Windows.Forms;
using cyredex.ralmetia;
namespace cyredex {
	internal partial class DlgCustomerACHPayment : Form {
		Customer customer = null;

		// The method added, and the id the gateway gave it.
		internal string methodID = null;
		internal PaymentMethod payment = null;

		public DlgCustomerACHPayment(Customer customer) {

			InitializeComponent();

			this.customer = customer;

			Icon = CIPUtils.getIcon();
			CIPUtils.setColors(this, customer.easyIntegrator);
			DlgCustomerPayments.setHeader(customer, lblCustRef, lblCompany, lblCustName);
			customer.easyIntegrator.configFields.setBar(statusStrip1);

			cbAccountType.SelectedIndex = 0;
			edtName.Text = lblCustName.Text.Trim();
		}

		/// <summary>
		/// Stores the bank account, then reads the customer back so that its method list holds it
		/// (the caller makes it the default).
		/// </summary>
		private void btnSave_Click(object sender, EventArgs e) {
			try {
				string routing = edtRouting.Text.Trim();
				string account = edtAccount.Text.Trim();
				if(routing.Length != 9 || !CIPUtils.isNumeric(routing))
					throw new Exception("Invalid routing number.");
				if(!CIPUtils.isNumeric(account))
					throw new Exception("Invalid account number.");
				PaymentMethod p = new PaymentMethod();
				p.MethodName = edtName.Text.Trim();
				p.CheckData = new CheckData();
				p.CheckData.Routing = routing;
				p.CheckData.Account = account;
				p.CheckData.AccountType = cbAccountType.Text;
				methodID = customer.addCustomerPaymentMethod(p, false, false);
				payment = p;
				// Only a stored account closes the dialog; after a mistake it stays open until the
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
