using System;
using System.Windows.Forms;

namespace cyredex {
	/// <summary>
	/// Shows the certificate the transaction server presented and asks whether to accept it:
	/// Yes (DialogResult.Yes) accepts, No refuses. An invalid certificate can only be closed.
	/// </summary>
	internal partial class DlgCertificateAcceptance : Form {

		public DlgCertificateAcceptance() {
			InitializeComponent();
			Icon = CIPUtils.getIcon();
		}

		/// <summary>
		/// issuer is "CN=..|OU=..|O=..|L=..|S=..|C=.."; each part is shown on its own line.
		/// </summary>
		internal void setComponents(bool issuerPresent, string issuer, string comments, bool invalid,
			string machineNameIP, int port, DateTime validTo) {
			lblComments.Text = comments;
			lblIssuer.Text = (issuer ?? "").Replace("|", Environment.NewLine);
			lblTrust.Text = issuerPresent ? "The issuer is a trusted authority." : "The issuer is not a trusted authority.";
			lblServer.Text = machineNameIP;
			lblPort.Text = port.ToString();
			lblValidTo.Text = validTo.ToString();
			lblQuestion.Visible = btnYes.Visible = btnNo.Visible = !invalid;
			btnClose.Visible = invalid;
			AcceptButton = invalid ? btnClose : null;
			CancelButton = invalid ? btnClose : btnNo;
		}
	}
}
