using System;
using System.Windows.Forms;

namespace cyredex {
	/// <summary>
	/// Asks for a swipe (filled by the configured card reader) or a keyed account and hashes it.
	/// </summary>
	internal partial class DlgHash : Form {
		private EasyIntegrator easyIntegrator = null;
		private CipMSR reader = null;

		internal string hashedAccount = "";

		public DlgHash(EasyIntegrator easyIntegrator) {

			InitializeComponent();

			this.easyIntegrator = easyIntegrator;

			Icon = CIPUtils.getIcon();

			easyIntegrator.configFields.setBar(statusStrip1);
		}

		/// <summary>
		/// The reader is created only once the form is shown, because it marshals its swipes
		/// through the first open form. It types the swipe into edtSwipe and presses Enter.
		/// </summary>
		private void DlgHash_Shown(object sender, EventArgs e) {
			if (easyIntegrator.devices.CardReader == Devices.IDTECH)
				reader = new IDTech(edtSwipe);
			else if (easyIntegrator.devices.CardReader == Devices.MAGTEK)
				reader = new Magtek(edtSwipe);
			if (reader != null) {
				edtSwipe.Focus();
				reader.startReading();
			}
		}

		private void DlgHash_FormClosed(object sender, FormClosedEventArgs e) {
			if (reader != null)
				reader.stopReading();
		}

		/// <summary>
		/// Hashes the swipe when there is one, else the keyed account. A bad swipe shows Swipe's
		/// message and the dialog stays open.
		/// </summary>
		private void btnOK_Click(object sender, EventArgs e) {
			try {
				hashedAccount = Swipe.getHashedAccount(CIPUtils.isBlank(edtSwipe.Text) ? edtAccount.Text.Trim() : edtSwipe.Text);
				if (!CIPUtils.isBlank(hashedAccount))
					DialogResult = DialogResult.OK;
			} catch (Exception ex) {
				CIPUtils.showException(ex);
				edtSwipe.Text = "";
			}
		}

		private void edt_Enter(object sender, EventArgs e) {
			CIPUtils.onEnter(ref sender);
		}

		private void edt_Leave(object sender, EventArgs e) {
			CIPUtils.onLeave(ref sender);
		}
	}
}
