using System;
using System.Drawing;
using System.Windows.Forms;
using cyredex.ralmetia;
namespace cyredex {
	internal partial class DlgCustomerPayments : Form {
		Customer customer = null;

		public DlgCustomerPayments(Customer customer) {

			InitializeComponent();

			this.customer = customer;

			Icon = CIPUtils.getIcon();
			CIPUtils.setColors(this, customer.easyIntegrator);
			setHeader(customer, lblCustRef, lblCompany, lblCustName);
			customer.easyIntegrator.configFields.setBar(statusStrip1);
			fillList(lvPayments, customer.customerObject.PaymentMethods);
		}

		// The customer box that heads every customer dialog.
		internal static void setHeader(Customer customer, Label custRef, Label company, Label custName) {
			custRef.Text = CIPUtils.CHARGEITPRO_NET + " Customer: " + customer.CustomerRef;
			company.Text = customer.customerObject.BillingAddress.Company;
			custName.Text = customer.customerObject.BillingAddress.FirstName + ' ' + customer.customerObject.BillingAddress.LastName;
		}

		// A method counts as a bank account when it has no card data or a blank card number,
		// as in DlgCustomerPaymentName.
		internal static bool isCheck(PaymentMethod m) {
			return (m.CreditCardData == null || CIPUtils.isBlank(m.CreditCardData.CardNumber));
		}

		// One row per method (name, account, expiry, default); the row's Tag is the method.
		internal static void fillList(ListView list, PaymentMethod[] methods) {
			list.Items.Clear();
			if(methods == null) return;
			foreach(PaymentMethod m in methods) {
				ListViewItem item = new ListViewItem(m.MethodName);
				if(isCheck(m)) {
					item.SubItems.Add(m.CheckData.AccountType + " " + Swipe.maskAndTruncate(m.CheckData.Account));
					item.SubItems.Add("");
				} else {
					item.SubItems.Add(CIPUtils.getCardName(CIPUtils.customerCardType(m.CreditCardData.CardType)) + " " + Swipe.maskAndTruncate(m.CreditCardData.CardNumber));
					item.SubItems.Add(m.CreditCardData.CardExpiration);
				}
				item.SubItems.Add("0".Equals(m.SecondarySort) ? "Yes" : "");
				item.Tag = m;
				list.Items.Add(item);
			}
		}

		// Runs one change on the selected method, then shows the methods as the gateway holds them.
		private void change(Action<PaymentMethod> action) {
			if(lvPayments.SelectedItems.Count == 0) return;
			try {
				try {
					action((PaymentMethod)lvPayments.SelectedItems[0].Tag);
				} finally {
					customer.getCustomerObject(customer.CustomerRef);
				}
			}catch(Exception ex) {
				CIPUtils.showException(ex);
			}
			fillList(lvPayments, customer.customerObject.PaymentMethods);
		}

		// The add dialogs read the customer back from the gateway after adding.
		private void btnAddCard_Click(object sender, EventArgs e) {
			if(new DlgCustomerCCPayment(customer).ShowDialog(this) == DialogResult.OK)
				fillList(lvPayments, customer.customerObject.PaymentMethods);
		}

		private void btnAddCheck_Click(object sender, EventArgs e) {
			if(new DlgCustomerACHPayment(customer).ShowDialog(this) == DialogResult.OK)
				fillList(lvPayments, customer.customerObject.PaymentMethods);
		}

		private void btnDelete_Click(object sender, EventArgs e) {
			change(delegate(PaymentMethod m) {
				if(MessageBox.Show("Delete " + m.MethodName + "?", Text, MessageBoxButtons.OKCancel,
					MessageBoxIcon.Question, MessageBoxDefaultButton.Button2) == DialogResult.OK)
					customer.deletePaymentMethod(m.MethodID);
			});
		}

		// DlgCustomerPaymentName only renames the object it is given; the gateway is updated here.
		private void btnRename_Click(object sender, EventArgs e) {
			change(delegate(PaymentMethod m) {
				if(new DlgCustomerPaymentName(customer, m).ShowDialog(this) == DialogResult.OK)
					customer.updatePaymentMethod(m, false);
			});
		}

		private void btnExpDate_Click(object sender, EventArgs e) {
			change(delegate(PaymentMethod m) {
				if(isCheck(m)) throw new Exception("Not a Credit Card Payment.");
				if(new DlgCustomerPaymentExpDate(customer, m).ShowDialog(this) == DialogResult.OK)
					customer.updatePaymentMethod(m, false);
			});
		}

		private void btnDefault_Click(object sender, EventArgs e) {
			change(delegate(PaymentMethod m) { customer.setAsDefault(this, m.MethodID); });
		}
	}
}
