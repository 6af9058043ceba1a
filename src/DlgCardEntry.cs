using System;
using System.Threading;
using System.Windows.Forms;
namespace cyredex {
	/// <summary>
	/// The card-entry screen that EasyIntegrator.transaction shows when ScreenNumber is above 0:
	/// the card comes from the reader named in Devices or is keyed (a check with its routing number
	/// and the rest), the PIN pad is asked for a debit, and the transaction is processed; the
	/// result stays in easyIntegrator.resultsFields.
	/// </summary>
	internal partial class DlgCardEntry : Form {
		private static readonly String CANCELED = "Transaction canceled by user.";

		private EasyIntegrator easyIntegrator;
		private CipMSR msr = null;
		private VivoTech vivo = null;
		private Ingenico6550 terminal = null;
		private bool swiped = false, terminalCard = false, padUsed = false;

		public DlgCardEntry(EasyIntegrator easyIntegrator) {

			InitializeComponent();

			this.easyIntegrator = easyIntegrator;

			Icon = CIPUtils.getIcon();
			CIPUtils.setColors(this, easyIntegrator);
			easyIntegrator.configFields.setBar(statusStrip1);

			String type = easyIntegrator.transFields.TransType;
			Text = Trans.getTransCaption(type) + easyIntegrator.communicationFields.mode(Trans.isGift(type));
			lblAmount.Text = "$" + CIPUtils.formatAsAmount(easyIntegrator.transFields.AmountTotal);
			Swipe.setSentinels(easyIntegrator.devices);
			if(Trans.isACH(type)) {
				pnlCheck.Visible = true;
				lblProgress.Top += pnlCheck.Height;
				ClientSize = new System.Drawing.Size(ClientSize.Width, ClientSize.Height + pnlCheck.Height);
			}
		}

		/// <summary>
		/// Starts the reader that Devices names; readers look for the first open form, so this
		/// waits until the screen is shown.
		/// </summary>
		private void DlgCardEntry_Shown(object sender, EventArgs e) {
			EasyIntegrator.cipScreen = this;
			Devices devices = easyIntegrator.devices;
			try {
				if(devices.CardReader == Devices.IDTECH || devices.CardReader == Devices.MAGTEK) {
					msr = devices.CardReader == Devices.IDTECH ? (CipMSR)new IDTech(edtSwipe) : new Magtek(edtSwipe);
					msr.startReading();
				} else if(devices.CardReader == Devices.VIVOTECH) {
					vivo = new VivoTech(ref easyIntegrator, devices.VivoPort);
					vivo.setComponents(edtName, ref edtAccount, ref lblCardType, ref edtExpDate);
					vivo.openPort();
					new Thread(readVivo) { IsBackground = true }.Start();
				} else if(devices.CardReader == Devices.INGENICO6550) {
					terminal = new Ingenico6550(devices.root);
					easyIntegrator.terminal = terminal;
					terminal.setSwipeTextBox(edtSwipe);
					terminal.onSwipe = onTerminalCard;
					terminal.authorize(easyIntegrator.transFields.AmountTotal, easyIntegrator.transFields.TransType);
				}
			}catch(Exception ex) {
				CIPUtils.showException(ex);
			}
		}

		private void readVivo() {
			vivo.startThread();
			try {
				if(vivo.cardSwiped)
					BeginInvoke(new MethodInvoker(cardRead));
			}catch(Exception) {
				// the screen closed while the card was read
			}
		}

		/// <summary>The terminal's card, or its cancel or time-out.</summary>
		private void onTerminalCard(Ingenico6550.SwipeFields card) {
			if(card.canceled) {
				cancel(card.timedout ? card.card : CANCELED);
				return;
			}
			try {
				easyIntegrator.parseSwipe(card.card, edtName, edtAccount, lblCardType, edtExpDate);
				if(card.isDebit) {
					easyIntegrator.transFields.PinpadBlock = card.pinBlock;
					easyIntegrator.transFields.SMID = card.smid;
					easyIntegrator.transFields.TransType = Trans.DEBIT_SALE;
				} else if(easyIntegrator.transFields.TransType == Trans.CREDIT_DEBIT_SALE)
					easyIntegrator.transFields.TransType = Trans.CREDIT_SALE;
			}catch(Exception ex) {
				// an unreadable card sets no account: the server refuses it and the terminal shows that
				EasyIntegrator.log.log(ex.Message);
			}
			swiped = terminalCard = true;
			process();
		}

		private void edtSwipe_KeyUp(object sender, KeyEventArgs e) {
			if(e.KeyCode != Keys.Enter || edtSwipe.Text.Length == 0)
				return;
			try {
				easyIntegrator.parseSwipe(edtSwipe.Text, edtName, edtAccount, lblCardType, edtExpDate);
				cardRead();
			}catch(Exception ex) {
				CIPUtils.showException(ex);
			}
			edtSwipe.Text = "";
		}

		private void cardRead() {
			swiped = true;
			if(easyIntegrator.configFields.ProcessAfterSwipe)
				process();
		}

		private void btnProcess_Click(object sender, EventArgs e) {
			process();
		}

		/// <summary>
		/// Stops the readers and runs the transaction on a worker thread, so the PIN pad's and the
		/// terminal's cancel buttons stay usable; keyed data, a check's too, goes into transFields first.
		/// </summary>
		private void process() {
			if(!btnProcess.Enabled)
				return;
			btnProcess.Enabled = btnClose.Enabled = false;
			stopReaders();
			TransFields t = easyIntegrator.transFields;
			if(!swiped) {
				t.AccountData = edtAccount.Text;
				t.AccountExpirationDate = edtExpDate.Text;
			}
			t.CVVNumber = edtCVV.Text;
			t.BillingName = edtName.Text;
			if(Trans.isACH(t.TransType)) {
				t.Routing = edtRouting.Text;
				t.CheckNumber = edtCheckNumber.Text;
				t.ACHType = cbACHType.Text;
				t.ACHFormat = edtACHFormat.Text;
				t.DriversLicense = edtDriversLicense.Text;
				t.DriversLicenseState = edtDriversLicenseState.Text;
				t.Phone = edtPhone.Text;
			}
			new Thread(run) { IsBackground = true }.Start();
		}

		private void run() {
			ResultsFields r = easyIntegrator.resultsFields;
			try {
				if(askPin())
					easyIntegrator.process();
				else {
					r.ResultStatus = false;
					r.ResultMessage = "No PIN entered.";
				}
			}catch(Exception e) {
				r.ResultStatus = false;
				r.ResultMessage = e.Message;
			}
			try {
				if(terminalCard)
					terminal.postTransaction(easyIntegrator, lblProgress, btnCancelSignature, false);
				if(padUsed)
					easyIntegrator.pinPad.hostDone();
			}catch(Exception e) {
				EasyIntegrator.log.log(e.Message);
			}
			BeginInvoke(new MethodInvoker(finish));
		}

		/// <summary>
		/// Asks the PIN pad for a debit type (strictly for DebitSale and DebitReturn, the customer's
		/// choice for CreditDebitSale) or for a credit sale or return when PopupOnDebit is set.
		/// A customer's no runs the sale as credit; false when a strict debit has no PIN.
		/// </summary>
		private bool askPin() {
			TransFields t = easyIntegrator.transFields;
			String type = t.TransType;
			bool popup = easyIntegrator.configFields.PopupOnDebit && (type == Trans.CREDIT_SALE || type == Trans.CREDIT_RETURN);
			if(easyIntegrator.pinPad == null || !CIPUtils.isBlank(t.PinpadBlock) || !(Trans.isDebit(type) || popup))
				return true;
			bool strict = Trans.isPureDebit(type);
			padUsed = true;
			String pin = easyIntegrator.pinPad.getPin(btnCancel, Swipe.getAccount(t.AccountData), strict, Trans.isReturn(type), t.AmountTotal);
			if(CIPUtils.isBlank(pin)) {
				if(type == Trans.CREDIT_DEBIT_SALE)
					t.TransType = Trans.CREDIT_SALE;
				return !strict;
			}
			// The pad answers "71", a status character, the 20-character SMID (key serial
			// number), then the 16-character PIN block.
			t.SMID = pin.Substring(3, 20);
			t.PinpadBlock = pin.Substring(23);
			if(!Trans.isDebit(type))
				t.TransType = Trans.isReturn(type) ? Trans.DEBIT_RETURN : Trans.DEBIT_SALE;
			return true;
		}

		private void finish() {
			btnCancel.Visible = btnCancelSignature.Visible = false;
			ResultsFields r = easyIntegrator.resultsFields;
			if(easyIntegrator.configFields.DisplayResultScreen || (easyIntegrator.configFields.DisplayResultScreenOnError && !r.ResultStatus))
				CIPUtils.showMyMessage(r.ResultMessage);
			DialogResult = DialogResult.OK;
		}

		private void cancel(String message) {
			easyIntegrator.resultsFields.ResultStatus = false;
			easyIntegrator.resultsFields.ResultMessage = message;
			DialogResult = DialogResult.Cancel;
		}

		private void btnClose_Click(object sender, EventArgs e) {
			cancel(CANCELED);
		}

		/// <summary>Ends the PIN pad's wait for a PIN.</summary>
		private void btnCancel_Click(object sender, EventArgs e) {
			easyIntegrator.pinPad.closePort();
		}

		private void btnCancelSignature_Click(object sender, EventArgs e) {
			Utilities.signatureCanceled = true;
		}

		private void stopReaders() {
			if(msr != null)
				msr.stopReading();
			if(vivo != null)
				vivo.stopQuery();
			if(terminal != null)
				terminal.stopReading();
		}

		private void DlgCardEntry_FormClosed(object sender, FormClosedEventArgs e) {
			stopReaders();
			if(vivo != null)
				vivo.closePort();
			EasyIntegrator.cipScreen = null;
		}

		private void edit_Enter(object sender, EventArgs e) {
			CIPUtils.onEnter(ref sender);
		}

		private void edit_Leave(object sender, EventArgs e) {
			CIPUtils.onLeave(ref sender);
		}

		private void edit_KeyUp(object sender, KeyEventArgs e) {
			CIPUtils.EnterKeyUp(this, sender, e);
		}

		private void edit_KeyPress(object sender, KeyPressEventArgs e) {
			CIPUtils.ignoreKey(e);
		}
	}
}
