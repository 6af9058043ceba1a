using System;
using System.Drawing;
using System.Windows.Forms;
using cyredex.ralmetia;
namespace cyredex {
	/// <summary>
	/// Picks the stored method to charge. OK charges it, Retry runs the transaction as an ordinary
	/// one instead, Cancel drops it.
	/// </summary>
	internal partial class DlgCustomerTransaction : Form {

		public DlgCustomerTransaction(string transType, Customer customer, double amount) {

			InitializeComponent();

			Icon = CIPUtils.getIcon();
			CIPUtils.setColors(this, customer.easyIntegrator);
			DlgCustomerPayments.setHeader(customer, lblCustRef, lblCompany, lblCustName);
			customer.easyIntegrator.configFields.setBar(statusStrip1);

			lblTransaction.Text = Trans.getTransCaption(transType) + ": " + CIPUtils.formatAsAmount(amount);
			DlgCustomerPayments.fillList(lvPayments, customer.customerObject.PaymentMethods);
			// The default method (SecondarySort "0") is preselected, else the first.
			ListViewItem first = null;
			foreach(ListViewItem item in lvPayments.Items) {
				if(first == null || "0".Equals(((PaymentMethod)item.Tag).SecondarySort)) first = item;
			}
			if(first != null) first.Selected = true;
			btnOK.Enabled = (first != null);
		}

		private PaymentMethod selected() {
			return (lvPayments.SelectedItems.Count == 0) ? null : (PaymentMethod)lvPayments.SelectedItems[0].Tag;
		}

		internal string selectedPayment() {
			return (selected() == null) ? "" : selected().MethodID;
		}

		internal string selectedPaymentName() {
			return (selected() == null) ? "" : selected().MethodName;
		}

		private void lvPayments_SelectedIndexChanged(object sender, EventArgs e) {
			btnOK.Enabled = (selected() != null);
		}
	}
}
