/*
 * Drives a USB HID card terminal. Commands are framed with STX, ETX and an XOR check character and
 * sent as output reports of at most 30 characters each; replies are read back from input reports.
 * authorize shows the amount and sends it, then startReading starts a Forms timer whose ticks
 * begin asynchronous report reads. Each read is marshalled to the form's thread, where AccessForm
 * gathers blocks up to ETX and its check character, verifies them, and passes the parsed card
 * through cardReceived to the onSwipe delegate. After the host decides, postTransaction sends the
 * result and, for approved credit, retrieveSignature polls for signature blocks and embeds the
 * approval code. The shared fields reply, replyCrc, busy, readyToRead, stopLooping and swipeFields
 * link the timer, the read callback and the form handler, so onSwipe must be set before authorize
 * starts the loop.
 */
using Microsoft.Win32.SafeHandles;
using System;
using System.Collections.Generic;
using Microsoft.VisualBasic;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using System.Xml;
using System.Runtime.InteropServices;
using System.Threading;
using System.IO.Ports;
using System.Text.RegularExpressions;
using System.Data;
using cyredex.Properties;

namespace cyredex
{
  /// <summary>
  /// All device I/O goes through members inherited from CipHid: the handles, MyHid capabilities,
  /// FrmMy, myDevicePathName, findTheDevice and DisplayException.
  /// </summary>
  class Ingenico6550 : CipHid
  {
    #region Properties
    /// <summary>
    /// Outcome record handed to onSwipe. clearSwipeFields empties it on every authorize, and
    /// parseCard and the timeout path fill it. The canceled, timedout and swipeError flags tell a
    /// cancel, a timeout and an unreadable card apart. The card field holds the wrapped track 2 or
    /// "Timed out".
    /// </summary>
    public struct SwipeFields
    {
            internal string Track1;
            internal string Track2;
            internal string Track3;
            internal bool isDebit;
            internal bool canceled;
            internal bool transTypeModified;
            internal string pinBlock;
            internal double amountApproved;
            internal string smid;
            internal bool timedout;
            internal string card;
            internal bool swipeError;
    }

    /// <summary>
    /// setCard writes these values into fixed-width, space-padded columns. The composite format
    /// pads a value that is shorter than its width but does not cut one that is longer, so an
    /// oversized number shifts every later column of the message.
    /// </summary>
    public struct CardFields
    {
            internal string cardType;
            internal long enabled;
            internal long infoCard;
            internal long requiredTrack;
            internal long showCard;
            internal long pinPrompt;
            internal long cashbackMax;
            internal long verifyCashback;
            internal long amountIndex;
            internal long verifyAmount;
            internal long signatureCapture;
            internal long signatureThreshold;
            internal long cardDescription;
            internal long checkExpDate;
            internal long onPINCancel;
            internal long partialPayment;
    }
    /// <summary>
    /// Tick period in milliseconds. The same value is added to timeLapsed on each tick.
    /// </summary>
    private static int INTERVAL = 500;

    /// <summary>
    /// parseCard fills these from fixed offsets of the card message. sendResult echoes terminal and
    /// transNumber back, so a card must have been parsed before the result is sent.
    /// </summary>
    private string bank, merchant, store, terminal, transNumber;

    private Label m_lblProgress;
    //**********************************
    //
    //This class is very dependent upon the threaded actions and timing
    //
    //*********************************

    # region protocol constants
    private static String NUL = char.ConvertFromUtf32(0x00),
                    SOH = char.ConvertFromUtf32(0x01),
                    STX = char.ConvertFromUtf32(0x02),
                    ETX = char.ConvertFromUtf32(0x03),
                    EOT = char.ConvertFromUtf32(0x04),
                    ACK = char.ConvertFromUtf32(0x06),
                    NAK = char.ConvertFromUtf32(0x15),
                    SI = char.ConvertFromUtf32(0x0F),
                    FF = char.ConvertFromUtf32(0x0C),
                    DC3 = char.ConvertFromUtf32(0x13),
                    DC4 = char.ConvertFromUtf32(0x14),
                    SYN = char.ConvertFromUtf32(0x16),
                    CAN = char.ConvertFromUtf32(0x18),
                    FS = char.ConvertFromUtf32(0x1C),
                    GS = char.ConvertFromUtf32(0x1D),
                    RS = char.ConvertFromUtf32(0x1E);
    private static Char EM = (char)0x19;
    /// <summary>
    /// Char form of FS, because parseCard's Split takes a char array.
    /// </summary>
    private static Char cFS = (char)0x1C;
    #endregion

    /// <summary>
    /// startReading sets startLoop. OnTimedEvent measures loopTimeSpan from it to enforce the read
    /// timeout.
    /// </summary>
    private DateTime startLoop;
    private System.TimeSpan loopTimeSpan;
    /// <summary>
    /// retrieveSignature keeps copies of the signature and approval it was called with.
    /// </summary>
    private string signature, approval;
    internal XmlElement root;
    public SwipeFields swipeFields;
    internal Label lblProgress {
        get { return m_lblProgress; }
        set { m_lblProgress = value; }
    }
    public void setSwipeTextBox(TextBox swipeField) {
      this.swipeField = swipeField;
    }
    /// <summary>
    /// Defaults that apply when no configuration element is given. The constructor overwrites them
    /// from the XML attributes; both timeouts are in seconds.
    /// </summary>
    internal bool requestSignatureCapture = true;
    private bool showSignatureCaptured = true, debitEnabled = true;
    private int timeout = 60, signatureTimeout = 60;
    private System.Windows.Forms.Timer timer = null;
    /// <summary>
    /// isLooping is true while the timer is running. readyToRead allows exactly one asynchronous
    /// read to be started; AccessForm sets it again when that read finishes.
    /// </summary>
    internal bool isLooping = false;
    /// <summary>
    /// lastCharFound records whether the reply gathered so far contains ETX. stopLooping makes
    /// later ticks do nothing once a card is accepted or reading stops.
    /// </summary>
    private bool readyToRead = false, lastCharFound = false, stopLooping=false;
    /// <summary>
    /// getStatus adds one for each status request it sends, and getBlock subtracts one for each
    /// reply that starts with "11.". The counter is only logged.
    /// </summary>
    private int statusRequest = 0;
    /// <summary>
    /// swipedAsDebit is set before a return forces the card to credit, so it keeps the customer's
    /// debit choice; postTransaction skips signature capture when it is true.
    /// </summary>
    private bool busy = false, swipedAsDebit = false;
    private Button btnCancelSignature=null;
    public bool isActivated = false;
    public delegate void OnSwipe(SwipeFields swipeFields);
    /// <summary>
    /// cardReceived and the timeout path call this delegate without a null check, so it must be
    /// assigned before authorize.
    /// </summary>
    public OnSwipe onSwipe = null;
    /// <summary>
    /// timed is the read timeout in milliseconds (authorize multiplies seconds by 1000); zero or
    /// less turns the timeout off.
    /// </summary>
    private int timed = 0, timeLapsed = 0;
    private EasyIntegrator easyIntegrator = null;
    private bool invalidHandle = false;
    /// <summary>
    /// Text gathered by the last getBlock call. setCard and getStatus also store their command
    /// replies here.
    /// </summary>
    private string blockReply = "";
    /// <summary>
    /// authorize sets this from the transaction type. parseCard uses it to treat a debit swipe as
    /// credit.
    /// </summary>
    private bool isReturn = false;
    private bool userCancelled = false;
    /// <summary>
    /// Both fields collect the payload bytes of the input reports that make up one terminal
    /// message. replyCrc is used to find the span covered by the check character. Both are emptied
    /// whenever a NAK is sent, so the next block starts a fresh message.
    /// </summary>
    private string reply = "", replyCrc = "";
    /// <summary>
    /// Same signature as Hid.InputReportViaInterruptTransfer.Read, so getReport can run the read
    /// through BeginInvoke and GetInputReportData can collect the ref results with EndInvoke.
    /// </summary>
    private delegate void ReadInputReportDelegate(SafeFileHandle hidHandle, SafeFileHandle readHandle, SafeFileHandle writeHandle,
                                                  ref bool myDeviceDetected, ref byte[] readBuffer, ref bool success);
    #endregion

    #region Ingenico class constructor and destructor
    /// <summary>
    /// The constructor queries the device status before reading the configuration. With a null root
    /// it returns early, and the field initializer defaults stay in force.
    /// </summary>
    public Ingenico6550(XmlElement root)
      : base ("0b00", "6550")
    {
      userCancelled = false;
      isActivated = isActive();
      if(root == null)
        return;
      this.root = root;
      // Settings come from the child element with this name. An attribute that is missing or not
      // numeric falls back to the 60 that is passed to parseInt.
      XmlElement config = CIPUtils.getElement (root, "Ingenico6550");
      requestSignatureCapture = CIPUtils.isTrue(config.GetAttribute("Signature"));
      showSignatureCaptured = CIPUtils.isTrue(config.GetAttribute("ShowSignature"));
      debitEnabled = CIPUtils.isTrue(config.GetAttribute("DebitEnabled"));
      timeout = CIPUtils.parseInt(config.GetAttribute("Timeout"), 60);
      signatureTimeout = CIPUtils.parseInt(config.GetAttribute("SignatureTimeout"),60);

      invalidHandle = false;

      lblProgress = null;
      btnCancelSignature = null;

    }


    /// <summary>
    /// With the label and button references cleared, myMarshalToLabel and myMarshalToButton skip UI
    /// updates.
    /// </summary>
    internal void clearControls() {
      lblProgress = null;
      btnCancelSignature = null;
    }

    /// <summary>
    /// The finalizer stops the timer. It runs on the finalizer thread, not the UI thread.
    /// </summary>
    ~Ingenico6550()
    {
      printLog ("Destroy Ingenico class", "");
      stopReading();
    }
    #endregion
    #region Debug and Test
    /// <summary>
    /// Replaces every letter with X and every digit with 9 while keeping the length and
    /// punctuation, so "VISA 1234" is logged as "XXXX 9999". A regex failure logs an empty string.
    /// </summary>
    private static string maskString(string s) {
      try {
        return System.Text.RegularExpressions.Regex.Replace( System.Text.RegularExpressions.Regex.Replace( s, "[A-Za-z]", "X"), "\\d", "9");
      } catch (Exception) {
        return "";
      }
    }
    private void printLog(String name, String value) {
      printLog(name, value, true);
    }
    /// <summary>
    /// Masking is the default. Callers pass false only for values such as counters and flags that
    /// need to be read as they are.
    /// </summary>
    private void printLog(String name, String value, bool maskIt) {
      if (EasyIntegrator.log.isActive ) {
        if (maskIt)
          EasyIntegrator.log.log(name + Devices.printedString(maskString(value)));
        else
          EasyIntegrator.log.log(name + Devices.printedString(value));
      }
    }
    #endregion

    /// <summary>
    /// Unhooks the tick handler and drops the timer, so the next startReading creates a new one
    /// instead of adding a second handler.
    /// </summary>
    public void stopReading() {
      EasyIntegrator.log.log("stopReading ");
      if (timer != null) {
        timer.Stop();
        EasyIntegrator.log.log("Ingenico Timer Stop");
        isLooping = false;
        timer.Tick -= new System.EventHandler(OnTimedEvent);
        timer = null;
      }
      // Set even when no timer exists, so a tick that is already queued does nothing.
      stopLooping = true;
    }

    /// <summary>
    /// Returns the one or two characters after the first '.' as a number. For "11.05" the dot is at
    /// index 2 and the length 5 is greater than 4, so "05" gives 5. For "60.2" only one character
    /// follows, so the result is 2. A missing dot, a dot at position 0, or characters that are not
    /// digits give -1.
    /// </summary>
    internal int parseSubCommand(String cmd) {
      try {
        String s = CIPUtils.printableCharacters (cmd);
        var index = s.IndexOf (".");

        if (index <= 0) return -1; 
        if (s.Length > index + 2) 
          s = cmd.Substring (index + 1, 2);
        else
          s = cmd.Substring (index + 1, 1);
        return int.Parse (s);      
      } catch (Exception) {
        return -1;
      }
    }
    /// <summary>
    /// Takes the terminal offline, sends the card parameter message, decodes the reply's
    /// sub-command, and brings the terminal back online before reporting the outcome. A reply of
    /// "60.2..." gives sub-command 2 and a success message.
    /// </summary>
    public void setCard(CardFields card, String cardType) {
      EasyIntegrator.log.log("setCard");
      offline ();

      String s;
      int subCommand;
      bool isOk;

      // The fields are separated by GS. Column widths follow the format string, with a literal "
      // 0" between signatureCapture and cardDescription.
      string cmd = "60.11" + GS + card.cardType + GS
				+ String.Format("{0,1}{1,2}{2,2}{3,2}{4,4}{5,6}{6,2}{7,2}{8,2}{9,2} 0{10,4}{11,2}{12,2}{13,2}", card.enabled, card.infoCard, card.requiredTrack,
								card.showCard, card.pinPrompt, card.cashbackMax, card.verifyCashback, card.amountIndex, card.verifyAmount,
				card.signatureCapture, card.cardDescription, card.checkExpDate, card.onPINCancel, card.partialPayment);
      // sendCommand returns "" on any failure. parseSubCommand then gives -1, which falls to the
      // "unknown error" case.
      this.blockReply = sendCommand (cmd, true);
      subCommand = parseSubCommand (this.blockReply);
      isOk = false;
        switch (subCommand)
        {
          case 2:
            isOk = true;
            s = "Successful";
            break;
          case 3:
            s = "Error, one or more of parameters has invalid ID.";
            break;
          case 4:
            s = "Error, one or more of parameters was not updated.";
            break;
          case 5:
            s = "message rejected, wrong message format";
            break;
          case 9:
            s = "message rejected, cannot be executed.";
            break;
          default:
            s = "Fail, unknown error";
            break;
        }
        // online runs for every outcome, before the modal message box is shown.
        online ();
        if (isOk)
          CIPUtils.showMyMessage ("Setting " + cardType + " card: " + s + ".");
        else
          CIPUtils.showException ("Setting " + cardType + " card: " + s + ".");
    }
    public bool checkConnection() {
      return findTheDevice ();
    }

    internal void hardReset() {
      hardReset(true);
    }

    /// <summary>
    /// With getCmdAck false, the reset is sent without waiting for an ACK. The reset is sent
    /// without asking for a reply.
    /// </summary>
    internal void hardReset(bool getCmdAck) {
      EasyIntegrator.log.log("hardReset");
      sendCommand(@"10.1", false, getCmdAck);
    }


    /// <summary>
    /// Sends "0", the terminal id, "0", the transaction number, AA or EE, six approval characters,
    /// the date as yyMMdd, the display text and FS. Only the first six approval characters are
    /// kept, so "1234567" is sent as "123456"; shorter values go through CIPUtils.padZeros to
    /// length 6.
    /// </summary>
    internal void sendResult(bool isApproved, String approvalResult) {
      EasyIntegrator.log.log("sendResult");
      String appr = "", disp = "", dt = "";

      // Nothing is sent when the status check in the constructor or in authorize found no device.
      if (!isActivated)
        return;

      if (isApproved) {
        appr = "AA";
        disp = "Approved";
      } else {
        appr = "EE";
        disp = "DECLINED";
      }
      dt = DateTime.Today.ToString ("yyMMdd");
      if (approvalResult.Length > 6)
        approvalResult = approvalResult.Substring (0, 6);
      approvalResult = CIPUtils.padZeros (approvalResult, 6);
      sendCommand(@"0" + terminal + "0" + transNumber + appr + approvalResult + dt + disp + FS, false);
    }

    /// <summary>
    /// Returns false only when the dialog ends with Retry, which makes the caller capture the
    /// signature again. If showing the dialog throws, the exception is displayed and true is
    /// returned.
    /// </summary>
    internal bool showSignature(String signature) {
      var dlgs = new DlgShowSignature(signature, true);
      try {
        var response = dlgs.ShowDialog();
        return response != DialogResult.Retry;
      } catch (Exception e) {
        CIPUtils.showException(e);
      } finally {
        dlgs.Dispose();
      }
      return true;
    }

    /// <summary>
    /// Fetches the signature in pieces. It first asks for the block count, then requests each block
    /// in turn, joins the block data, keeps only printable characters and embeds the approval code.
    /// The early returns for a malformed count reply or a zero count leave the signature empty and
    /// skip the final hardReset. Parse errors are logged and rethrown.
    /// </summary>
    private void getSignatureBlock(ref string signature, String approval, String reply) {
      try {
        signature = "";

        EasyIntegrator.log.log("getSignatureBlock");

        // retrieveSignature always passes "11.06", so this test always succeeds for that caller.
        if (reply.IndexOf ("11.06") >= 0 || reply.IndexOf ("11.11") >= 0) {
          var blockIndex = 0;
          var qtyBlocks = 0;
          var numberBlocks = "";

          // The count is the text between the echoed "29.20000712" prefix and ETX. For a reply
          // "29.200007123" followed by ETX, the count is 3, and blocks 0 to 2 are requested.
          var qtyOfSignatureBlocksCmd = "29.10000712";
          reply = sendCommand(qtyOfSignatureBlocksCmd, true);

          var blocksIndex = reply.IndexOf ("29.20000712");
          var index = reply.IndexOf (ETX);
          // A reply with no prefix, or with the prefix after the first ETX, ends the attempt
          // without a signature.
          if (blocksIndex < 0 || blocksIndex >= index)
            return;
          blocksIndex += "29.20000712".Length;
          numberBlocks = reply.Substring (blocksIndex, index - blocksIndex);
          printLog ("Signature Blocks: ", numberBlocks);

          qtyBlocks = int.Parse (numberBlocks);
          if (qtyBlocks == 0)
            return;

          numberBlocks = "";
          // Block i is requested by appending its index to "29.1000070".
          for (var i = 0; i < qtyBlocks; i++) {
            reply = sendCommand(@"29.1000070" + i, true);
            cleanReply();
            // Each block's data runs from after the 11-character response header "29.2000070n" up
            // to the ETX, so the ETX and its LRC stay out of the signature.
            signature += reply.Substring(11, reply.IndexOf(ETX) - 11);
            printLog("signature: ", signature);
          }
          sendAck();
          signature = CIPUtils.printableCharacters (signature);
          signature = embedApproval(approval, signature);
        }
        // Runs only after a complete fetch, or when the reply test above fails.
        hardReset ();
      } catch (Exception ex) {
        EasyIntegrator.log.log ("Error: " + ex.Message);
        throw;
      }
    }

    /// <summary>
    /// Polls getSignatureBlock until it returns a signature, the signature timeout passes, or
    /// Utilities.signatureCanceled is set (sendBlock sets it when the handles are invalid). It then
    /// resets the terminal and optionally shows the signature. The result is false when the user
    /// chose Retry or an exception occurred, and the caller then uses easyIntegrator.getSignature.
    /// </summary>
    public bool retrieveSignature(ref String signature, String approval) {
      int delay = 500;

      EasyIntegrator.log.log ("retrieveSignature");
      var keepShowingSignature = true;
      try {

        signature = "";
        this.signature = signature;
        this.approval = approval;

        EasyIntegrator.log.log ("Marshal Get Signature");
        myMarshalToLabel(Resources.Get_Signature);
        if (btnCancelSignature != null && requestSignatureCapture) {
          EasyIntegrator.log.log("Marshal To Cancel Signature Button");
          myMarshalToButton(true);
        }

        // A non-positive setting falls back to 60 seconds.
        if (signatureTimeout <= 0)
          signatureTimeout = 60;

        int timeElapsed = 0;
        var keepGettingSignature = false;
        // With the default 60 seconds, timeToProcess is 60000 ms. Each empty attempt sleeps 500 ms
        // before the next one.
        var timeToProcess = signatureTimeout * 1000;
        var rejection = "";

        var tsInitSignature = DateTime.Now;

        var tsCompleteSignature = DateTime.Now;

        while (!keepGettingSignature) {
          getSignatureBlock (ref signature, approval, "11.06");
          if (CIPUtils.isBlank (signature)) {
            Thread.Sleep (delay);
            timeElapsed += delay;
          }
          var diffSignature = (DateTime.Now - tsInitSignature);
          // The loop ends when the signature is not blank, the wall-clock time since
          // tsInitSignature is over timeToProcess, or the cancel flag is set. timeElapsed plays no
          // part in this test.
          keepGettingSignature = !(CIPUtils.isBlank (signature) && diffSignature.TotalMilliseconds <= timeToProcess) || Utilities.signatureCanceled;
        }
        EasyIntegrator.log.log ("signature length: " + signature.Length);

        // Fewer than 20 characters is treated as no signature. If capture was requested, the
        // customer is asked to sign the printed receipt instead.
        if (signature.Length < 20) {
          hardReset ();
          if (requestSignatureCapture)
            CIPUtils.showMyMessage(Resources.Please_have_customer_sign_printed_receipt);
        }
        else {
          hardReset();
          if (showSignatureCaptured) {
            keepShowingSignature = showSignature(signature);
          }
        }
      } catch (Exception e) {
        EasyIntegrator.log.log ("Error: " + e.Message);
        // No signature was recorded, so the caller captures it again.
        keepShowingSignature = false;
      } finally {
      }
      return keepShowingSignature;
    }

    /// <summary>
    /// Sends command "20." without waiting for a reply, after clearing the invalid-handle flag that
    /// sendBlock sets.
    /// </summary>
    internal void requestSignature() {
      invalidHandle = false;
      EasyIntegrator.log.log ("Inside requestSignature()");

      sendCommand (@"20.", false);

      EasyIntegrator.log.log ("Command 20. Sent.");
    }

    /// <summary>
    /// Runs after the host has answered. It shows the outcome, sends the result to the terminal and
    /// clears any earlier signature. An approved credit sale that was not swiped as debit then goes
    /// through signature capture; other approved sales get a hard reset. A decline shows "DECLINED"
    /// and blocks the caller for 3 seconds. The UI references are dropped at the end, so later
    /// marshalling does nothing.
    /// </summary>
    public void postTransaction(EasyIntegrator easyIntegrator, Label lblProgress, Button btnCancelSignature, bool justSignature) {
      invalidHandle = false;
      this.lblProgress = lblProgress;
      this.btnCancelSignature = btnCancelSignature;
      this.easyIntegrator = easyIntegrator;
      string result;

      // An approval shows the approval number. A decline shows the host's result message.
      if (easyIntegrator.IsApproved())
        result = easyIntegrator.resultsFields.ApprovalNumberResult;
      else
        result = easyIntegrator.resultsFields.ResultMessage;
      myMarshalToLabel(result);

      sendResult(easyIntegrator.IsApproved(), easyIntegrator.resultsFields.ApprovalNumberResult);
      easyIntegrator.resultsFields.Signature = "";
      if (easyIntegrator.IsApproved()) {
        if (Trans.isCredit (easyIntegrator.transFields.TransType)) {
          if (swipedAsDebit) {
          }
          else {
            try {
              Utilities.signatureCanceled = false;
              Utilities.showDialog = false;
              if (requestSignatureCapture) {
              // Because || short-circuits, justSignature skips terminal capture and goes straight
              // to easyIntegrator.getSignature. Otherwise getSignature runs only when
              // retrieveSignature returns false. Utilities.showDialog stays false for the whole
              // capture and is restored in finally.
              if (justSignature || !retrieveSignature (ref easyIntegrator.resultsFields.Signature, easyIntegrator.resultsFields.ApprovalNumberResult))
                easyIntegrator.getSignature (easyIntegrator.resultsFields.ApprovalNumberResult);
              }
            }
            finally {
              Utilities.showDialog = true;
            }
          }
        }
        else
          hardReset();
      }

      if (!easyIntegrator.IsApproved()) {
        myMarshalToLabel("DECLINED");
        Thread.Sleep(3000);
      }

      this.lblProgress = null;
      this.btnCancelSignature = null;
    }

    /// <summary>
    /// Any non-negative status sub-command counts as active. For "11.05" the sub-command is 5, so
    /// the result is true. An empty reply from a failed send parses to -1, so the result is false.
    /// </summary>
    internal bool isActive() {
      var status = getIngenicoStatus();
      printLog ("isActive:", status > 0 ? "true" : "false", false);
      return status >= 0;
    }


    #region Callback Search Routines
    //Routine called when a swiped has been found
    private void cardReceived()
    {
      // Called on the form thread once a reply has passed its check character; reply already has
      // the STX prefix removed. The command number before the first '.' chooses between a cancel,
      // a card and an unexpected message. Each of these paths ends in onSwipe.
      printLog("cardReceived", "");
      int command = parseCommand(reply);
      // Once the user has cancelled or the timeout has fired, a late reply is ignored and onSwipe
      // is not called a second time.
      if (!isActivated || userCancelled)
        return;

      if (reply.Length == 0) {
        printLog ("reply with length zero", "");
        hardReset ();
        return;
      }
      // Command 10 comes from the terminal's cancel and is reported as a cancellation.
      if (command == 10) {  //Request cancels
        userCancelled = true;
        swipeFields.canceled = true;
        onSwipe(this.swipeFields);
      } else if (command == 50) {
        try {
          swipeFields.card = parseCard (reply);
        } catch (Exception e) {
          // An unreadable card still ends the wait, with no card.
          printLog (e.Message, "");
          swipeFields.swipeError = true;
        }
        swipeFields.card = CIPUtils.printableCharacters (swipeFields.card);
        onSwipe(this.swipeFields);
      } else {
        printLog ("Unexpected Command: ", reply);
        userCancelled = true;
        hardReset();
        swipeFields.canceled = true;
        onSwipe(this.swipeFields);
      } 
    }
    #endregion
    //==============================================
    // Start Form communication
    //==============================================
    #region Label display 
    private void accessLabel(String s)
    {
      // Runs on the label's UI thread through Invoke.
      lblProgress.Text = s;
    }

    private delegate void MarshalToLabel(String text);
    /// <summary>
    /// Invoke is synchronous, so the calling thread waits until the label is updated. A null label
    /// skips the update, and failures are shown rather than thrown.
    /// </summary>
    private void myMarshalToLabel(String s)
    {
      try {
        if (lblProgress != null) {
          var args = new object[] { s };
          var del = new MarshalToLabel(accessLabel);
          lblProgress.Invoke(del, args);
        }
      }
      catch (Exception ex) {
        CIPUtils.showException(ex);
      }
    }
    #endregion

    #region Button Visible Toggle
    private void accessButton(bool visible)
    {
      btnCancelSignature.Visible = visible;
    }

    private delegate void MarshalToButton(bool visible);
    /// <summary>
    /// Works like myMarshalToLabel, but for the cancel-signature button's visibility.
    /// </summary>
    private void myMarshalToButton(bool visible)
    {
      try
      {
        if (btnCancelSignature != null) {
          var args = new object[] { visible };
          var del = new MarshalToButton(accessButton);
          btnCancelSignature.Invoke(del, args);
        }

      }
      catch (Exception ex)
      {
        CIPUtils.showException(ex);
      }
    }
    #endregion
    //==============================================
    // End Form communication
    //==============================================

    internal void setEasyIntegrator(EasyIntegrator easyIntegrator) {
      this.easyIntegrator = easyIntegrator;
    }
    #region reading
    /// <summary>
    /// A Forms timer raises Tick on the UI thread, so ticks, AccessForm and cardReceived all run
    /// there. Only the report read itself runs on a pool thread.
    /// </summary>
    private void startReading()
    {
      EasyIntegrator.log.log( "startReading");
      stopLooping = false;
      // Because isLooping is cleared here, the check below always starts the timer.
      isLooping = false;
      readyToRead = true;
      startLoop = DateTime.Now;

      // The timer is created only when stopReading has removed it. readyToRead lets the first tick
      // start a read, and startLoop restarts the timeout clock.
      if (timer == null)
      {
        timeLapsed = 0;
        timer = new System.Windows.Forms.Timer();
        timer.Interval = INTERVAL;
        timer.Tick += new EventHandler(OnTimedEvent);
      }

      if (!isLooping)
      {
        timer.Start();
        EasyIntegrator.log.log("Ingenico Timer Start");
        isLooping = true;
      }
      return;
    }

    #endregion

    #region Status Related
    /// <summary>
    /// Returns the status reply's sub-command, or -1 when the request or parsing fails.
    /// </summary>
    private int getIngenicoStatus() {
      try {
        var s = getStatus();
        int subCommand = parseSubCommand(s);
        return subCommand;
      } catch (Exception) {
        return -1;
      }
    }
    /// <summary>
    /// A sub-command of 0 means offline. For "11.00" the result is 0.
    /// </summary>
    private bool isIngenicoOffLine() {
      return getIngenicoStatus() == 0;
    }
    #endregion

    public void authorize(double amount, String transType) {
      authorize(amount, transType, timeout);
    }

    #region authorization
    /// <summary>
    /// Resets the outcome record so results from an earlier card cannot leak into this one.
    /// </summary>
    private void clearSwipeFields() {
			swipeFields.card = swipeFields.Track1 = swipeFields.Track2 = swipeFields.Track3 = swipeFields.pinBlock = swipeFields.smid = "";
			swipeFields.isDebit = swipeFields.canceled = swipeFields.transTypeModified = swipeFields.timedout = swipeFields.swipeError = false;
			swipeFields.amountApproved = 0;
    }





    /// <summary>
    /// Prepares one card read. It clears the reply state, re-checks the device, brings the terminal
    /// online, shows the amount, sends it, and starts the timer loop that ends in onSwipe.
    /// </summary>
    public void authorize(double amount, String transType, int timed) {
			clearSwipeFields();
      // The timeout argument is in seconds; 60 becomes 60000 ms.
      this.timed = timed * 1000;
      myDevicePathName = "";
      reply = replyCrc = "";
      lastCharFound = false;
      isActivated = isActive();
      timeLapsed = 0;

      try {
        var status = getStatus ();
        // A status containing "11.05" means the terminal needs the online command before it takes
        // a new amount.
        if (status.Contains ("11.05"))
          online ();    //at the end of a swipe occasionally the terminal doesn't return to online mode. 
                        //Sendind the 01 command resets it.
    
        var amountString = CIPUtils.formatAsAmount (amount);
        // The amount command takes the amount without its decimal point. If formatAsAmount gives
        // "12.50", the command sent is "13.1250".
        var formatAsLongString = amountString.Replace (".", "");

        // *************
        // determine status before entering pin.
        // check to see if it i offline.
        var j = 0;
        // Retries online every 500 ms while the status reads offline, for at most 3000 ms, which
        // is six attempts.
        while (isIngenicoOffLine() && j < 3000) {
            online();
            Thread.Sleep(500);
            j += 500;
        }

        isReturn = Trans.isReturn (transType);
        String msg = "";
        // A return shows a different total line and also sends "14.03" before the amount.
        if (isReturn) {
          msg = sendCommand (@"28.11000104RETURN TOTAL DUE.......$" + amountString, true);
          sendCommand (@"14.03", false);
        } else
          msg = sendCommand (@"28.11000104TOTAL DUE.......$" + amountString, true);

        sendCommand (@"13." + formatAsLongString, false);

        startReading ();   // *****
      } catch (Exception) {
      } finally {
      }
    }

    /// <summary>
    /// Hides the approval code inside the signature text. The code is padded with spaces to 12
    /// characters, and character c is inserted at insertPosition[c]+c-1. Since later inserts land
    /// further right, the characters end up at indexes 0, 3, 6, 9, 14, 17, 22, 25, 30, 37, 40 and
    /// 47. Insert needs the signature to be at least 36 characters long, because the last insert at
    /// index 47 follows 11 earlier ones. An approval longer than 12 characters runs past
    /// insertPosition.
    /// </summary>
    private String embedApproval(String approval, string signature) {
      var insertPosition = new[] {1, 3, 5, 7, 11, 13, 17, 19, 23, 29, 31, 37};
      var result = signature;
				
      while (approval.Length < 12)
        approval += " ";
      var c = 0;
      foreach (var symbol in approval) {
        result = result.Insert (insertPosition[c]+c-1, symbol.ToString());
        c++;
      }
      return result;
    }
    #endregion

    #region Communication with Ingenico
    #region parsing - general
    /// <summary>
    /// XOR of all character codes. For "11." followed by ETX: 0x31 ^ 0x31 = 0, ^ 0x2E = 0x2E, ^
    /// 0x03 = 0x2D, which is '-'. Convert.ToByte throws for characters above 255.
    /// </summary>
    private Char crc(String s)
    {
      int result = 0;
      int n;
      foreach (Char c in s) {
        n = Convert.ToByte(c);
        result ^= n;
      }
      return Convert.ToChar(result);
    }

    private void cleanReply() {
      cleanReply(ref reply);
    }
    private void cleanReply(ref String reply) {
      cleanReply(ref reply, true);
    }
    /// <summary>
    /// Removes SOH, RS, DC4 and SYN wherever they occur. When startsWithSTX is true, it also drops
    /// everything up to and including the first STX. A reply of SOH, STX, "50.x" becomes "50.x".
    /// </summary>
    private void cleanReply(ref String reply, bool startsWithSTX) {
      removeSpecialChar(ref reply, SOH);
      removeSpecialChar(ref reply, RS);

      removeSpecialChar(ref reply, DC4);
      removeSpecialChar(ref reply, SYN);
      if (startsWithSTX) {
        var index = reply.IndexOf(STX);
        if (index >= 0)
          reply = reply.Substring(index+1);
      }
    }
    #endregion

    private String getBlock(String upTo) {
      return getBlock(upTo, true);
    }

    /// <summary>
    /// True only for ACK followed by nothing but NUL padding, since unused bytes in a report are
    /// zero. ACK, NUL, NUL passes; ACK, 'A' fails; an empty string fails.
    /// </summary>
    private bool isAck(String value) {
      if (value.Length == 0)
        return false;
      if (!value.StartsWith (ACK))
        return false;
      var s = value.Substring (1);
      foreach (char c in s) {
        if (c != 0)
          return false;
      }
      return true;
    }

    /// <summary>
    /// Reads input reports synchronously and collects their text until upTo appears or 5 seconds
    /// pass since the call began. In ACK mode it returns after the first successful report: "10."
    /// for a terminal cancel (which also stops the timer loop), ACK for an acknowledgement,
    /// otherwise the cleaned text. Other modes return the cleaned collection.
    /// </summary>
    private String getBlock(String upTo, bool startsWithSTX) {
      EasyIntegrator.log.log ("getBlock");

      // A device that reports no input report length cannot be read, so an exception is thrown.
      if (MyHid.Capabilities.InputReportByteLength > 0) {
        bool success = false;
        byte[] readBuffer = new byte[MyHid.Capabilities.InputReportByteLength];
        Hid.InputReportViaInterruptTransfer hidReport;
        var msTimedOut = 0;
        blockReply = "";
        var needsMoreText = false;
        var start = DateTime.Now;
        while (!needsMoreText) {
          hidReport = new Hid.InputReportViaInterruptTransfer ();
          hidReport.Read (hidHandle, readHandle, writeHandle, ref this.myDeviceDetected,
                               ref readBuffer, ref success); // Read an Input report.

          if (success)
          {
            EasyIntegrator.log.log ("success");
            var additionalText = System.Text.Encoding.ASCII.GetString (readBuffer);
            // When a report contains EOT with an ETX after it, only the text from EOT through ETX
            // is kept.
            if (additionalText.IndexOf (EOT) >= 0) {
              var eot = additionalText.IndexOf (EOT);
              var etx = additionalText.IndexOf (ETX);
              if (etx > eot)
                additionalText = additionalText.Substring (eot, etx - eot + 1);
            }
            removeSpecialChar (ref additionalText, SOH);
            removeSpecialChar (ref additionalText, RS);
            blockReply += additionalText;
            if (upTo.Equals (ACK)) {
              if (isAck (blockReply))
                printLog ("<ACK>", ""); 
              else
                printLog ("Expecting an ACK: ", blockReply);
              
              var b = blockReply;
              cleanReply (ref b);

              // A cancel from the terminal arriving in place of the ACK stops the swipe loop at
              // once.
              if (b.StartsWith ("10.")) {
                printLog ("Block starts with 10.", b);
                stopReading ();
                return "10.";
              }
              if (blockReply.StartsWith (ACK))
                return ACK;
              if (b.StartsWith ("11.")) {
                statusRequest--;
                printLog ("statusRequest #:", "" + statusRequest, false);
              }
              return b;
            }
          }
          else {
            EasyIntegrator.log.log ("no success");
            // A failed read waits 100 ms. If the HID handle has closed, the read and write handles
            // are reopened from myDevicePathName, and "Device Error" is thrown when the read
            // handle cannot be opened.
            Thread.Sleep (100);
            msTimedOut += 3000;
            if (hidHandle.IsClosed) {
              readHandle = FileIO.CreateFile(myDevicePathName, Constants.GENERIC_READ,
                              Constants.FILE_SHARE_READ | Constants.FILE_SHARE_WRITE, null, Constants.OPEN_EXISTING,
                              Constants.FILE_FLAG_OVERLAPPED, 0);
              if (readHandle.IsInvalid)
                throw new Exception("Device Error");

              writeHandle = FileIO.CreateFile(myDevicePathName, Constants.GENERIC_WRITE,
                                Constants.FILE_SHARE_READ | Constants.FILE_SHARE_WRITE, null,
                                Constants.OPEN_EXISTING, 0, 0);
            }
          }
          printLog ("blockReply: ", blockReply);
          var n = DateTime.Now - start;
          var i = blockReply.IndexOf(upTo);
          printLog ("Index UpTo: " + i, "");
          // The loop ends when upTo appears anywhere in the collected text, or after 5000 ms of
          // wall-clock time.
          needsMoreText = i >= 0 || n.TotalMilliseconds > 5000;
          msTimedOut += 100;
        }

        // startsWithSTX controls whether the framing before STX is dropped. A status reply then
        // lowers the counter that getStatus raised.
        cleanReply (ref blockReply, startsWithSTX);
        if (blockReply.StartsWith ("11.")) {
          statusRequest--;
          printLog ("statusRequest #:", "" + statusRequest, false);
        }
        return blockReply;
      } else {
        EasyIntegrator.log.log("Throw Exception: The HID doesn't have an Input report.");
        throw new Exception("The HID doesn't have an Input report.");
      }
    }

    /// <summary>
    /// Returns "" for a proper ACK. Otherwise it returns whatever arrived instead, such as "10."
    /// for a cancel; sendCommand does not inspect this value.
    /// </summary>
    private String getAck()
    {
      EasyIntegrator.log.log ("getAck");
      String s = getBlock(ACK);
      if (s.Equals(ACK))
        return "";
      printLog("Got this instead of ACK: ", s);
      

      return s;
    }

    //Sends a Block of Data whose length must be a max of 30 characters
    //This means that <STX>...<ETX> and <DLE>...<DLE> should add 4 characters
    //and the data blocks can not exceed 26
    private void sendBlock(String block)
    {
      // Packs one chunk into an output report: byte 0 is report id 2, byte 1 is the chunk length,
      // and the data starts at byte 2. A new byte array is zero-filled, so the unused tail is
      // already 0. The chunk plus two bytes must fit OutputReportByteLength, which sendCommand's
      // 30-character limit relies on.
      byte[] outputReportBuffer = null;  	// Holds the report data
      bool success = false;

      try
      {
    	success = false;

        // Don't continue if the device's handles are invalid.
        if ((!readHandle.IsInvalid & !writeHandle.IsInvalid)) {
          if (MyHid.Capabilities.OutputReportByteLength > 1) {     // Set the size of the Output report buffer.
            outputReportBuffer = new byte[MyHid.Capabilities.OutputReportByteLength];
            outputReportBuffer[0] = 2;  // The first byte is the Report ID
            var blockLength = Convert.ToByte(block.Length);
            outputReportBuffer[1] = blockLength;

            //Prepare buffer to send Output report
            //We need to copy all characters in block to the outputReportBuffer, starting at index 2.
            //All characters up to outputReportBuffer.Lenght must be set to 0.
            for (int i = 0; i < block.Length; i++)
              outputReportBuffer[i + 2] = Convert.ToByte(block[i]);
            var oReport = new Hid.OutputReportViaInterruptTransfer();

            #region Write
            success = oReport.Write(outputReportBuffer, writeHandle);
            #endregion

          }
        } 
        else  {
          // Invalid handles set Utilities.signatureCanceled so retrieveSignature's polling loop
          // ends. The exception then reaches the catch below.
          invalidHandle = true;
          Utilities.signatureCanceled = true;
          throw new ExceptionInvalidHandle (); 
        }
      }
      catch (Exception ex)
      {
        // The error is displayed and rethrown. sendCommand catches it and returns "".
        DisplayException(Name, ex);
        throw;
      }
    }

    private String readUpTo(String s)
    {
      return "";
    }

    //Sends an Ack to the Ingenico
    private void sendAck()
    {
      EasyIntegrator.log.log ("sendAck");
      // A three-byte report: report id 2, length 1, then the ACK byte, with the rest left zero.
      var ackBuffer = new byte[MyHid.Capabilities.OutputReportByteLength];
      ackBuffer[0] = 2;              // Report ID.
      ackBuffer[1] = 1;              // Short report length.
      ackBuffer[2] = Convert.ToByte(ACK[0]); // Command byte.

      Hid.OutputReportViaInterruptTransfer oReport = new Hid.OutputReportViaInterruptTransfer();
      oReport.Write(ackBuffer, writeHandle);

    }
    //Sends a Nak to the Ingenico
    private void sendNak() {
      // Same layout as sendAck, with NAK in the data byte. AccessForm sends it to reject a block
      // or reply.
      EasyIntegrator.log.log ("sendNak");
      var ackBuffer = new byte[MyHid.Capabilities.OutputReportByteLength];
      ackBuffer[0] = 2;              // Report ID.
      ackBuffer[1] = 1;              // Short report length.
      ackBuffer[2] = Convert.ToByte(NAK[0]); // Command byte.

      Hid.OutputReportViaInterruptTransfer oReport = new Hid.OutputReportViaInterruptTransfer();
      oReport.Write(ackBuffer, writeHandle);
    }

    //Calculates CRC for string containing exactly one command  excluding <STX>
    private String sendCommand(String cmd, bool getReply) {
      // Waits for the terminal's ACK by default.
      return sendCommand(cmd, getReply, true);
    }
    private String sendCommand(String cmd, bool getReply, bool getCmdAck) {
      string response = "";
      try {
        // The device is located again for every command. If it is not found, nothing is sent and
        // "" is returned.
        myDeviceDetected = findTheDevice();
        if (myDeviceDetected)
        {
          // The check character covers the command and ETX, but not STX. "11." becomes STX "11."
          // ETX '-', six characters in a single report.
          String finalCmd = cmd + ETX;
          cmd = STX + finalCmd + crc(finalCmd);
          bool sendCmdHasEnded;
          do {
            int len = cmd.Length;
            // Frames longer than 30 characters go out in 30-character chunks. A 43-character frame
            // is sent as 30 + 13, and the ACK is awaited only after the last chunk.
            if (len > 30) {
              sendBlock (cmd.Substring (0, 30));
              cmd = cmd.Substring(30);
              sendCmdHasEnded = false;
            } else {
              sendBlock(cmd);
              sendCmdHasEnded = true;
              if (getCmdAck) {
                getAck();
              }
            }
          } while (!sendCmdHasEnded);
          // getReply reads up to ETX. An ACK is then sent whether or not a reply was read.
          if (getReply)
            response = getBlock(ETX);

          sendAck();
        }
      } catch (Exception) {
        // Every failure, including invalid handles and timeouts, comes back to the caller as an
        // empty string.
        return "";
      }
      return response;
    }

    public void offline()
    {
      // Command "00.0000", sent without waiting for a reply. setCard sends it before changing card
      // parameters.
      sendCommand(@"00.0000", false);
    }

    protected String getStatus() {
      EasyIntegrator.log.log ("Request Status");
      // Raises the counter that getBlock lowers when the "11." reply arrives.
      statusRequest++;
      printLog ("statusRequest #:", "" + statusRequest, false);
      blockReply = sendCommand(@"11.", true);
      printLog ("Status: ", blockReply);
      return blockReply;
    }

    #region Parsing results
    # region Basically General
		/// <summary>
		/// Returns the number before the first '.': "50.xxx" gives 50 and "10." gives 10. A missing
		/// dot or a dot at position 0 gives 0. Text that is not a number is shown as an exception
		/// and also gives 0.
		/// </summary>
		private int parseCommand(String cmd) {
			int command = 0;
			int pos = 0;

			try {
				pos = cmd.IndexOf(@".");
				if (pos > 0) {
					cmd = cmd.Substring(0, pos);
					command = int.Parse(cmd);
				}
      } catch (Exception e) {
				CIPUtils.showException(e);
			}
			return command;
		}
		private void removeSpecialChar(ref String cmd, String c) {
			// Removes every occurrence, one at a time. The char overload below does the same for
			// Char values.
			while (cmd.IndexOf(c) >= 0)
				cmd = cmd.Remove (cmd.IndexOf(c),1);
		}
    private void removeSpecialChar(ref String cmd, Char c) {
      while (cmd.IndexOf(c) >= 0)
        cmd = cmd.Remove(cmd.IndexOf(c), 1);
    }
    #endregion

    private String parseCard(String cmd) {
      String sTrack2, cmdType, trans;
      char trk;
      String result = "Error";
      try {
        // CAN characters are removed before splitting.
        removeSpecialChar(ref cmd, CAN);
        // Only the text between the first and second '.' is used, so a '.' inside the card data
        // would cut the message short there.
        var arr = cmd.Split(new Char[] { '.' });
        var reply = arr[1];
        arr = reply.Split(new Char[] { cFS });
        // The message must have at least four FS-separated fields, otherwise it is rejected as an
        // invalid entry.
        if (arr.Length < 4)
          throw new Exception("Invalid entry.");
        var room = arr[0];
        // Fixed offsets in the first field: bank 0-5, merchant 6-17, store 18-21, entry type
        // 41-42, terminal 43-50, transaction number 51-54, track marker 57, track 2 from 58. A
        // field that is too short throws an out-of-range exception.
        bank = room.Substring(0, 6);
        merchant = room.Substring(6, 12);
        store = room.Substring(18, 4);
        cmdType = room.Substring(41, 2);
        // Entry type "10" or "12" marks debit. swipedAsDebit keeps that choice even when a return
        // turns it into credit below.
        swipeFields.isDebit = cmdType.Equals("10") || cmdType.Equals("12");
        swipedAsDebit = swipeFields.isDebit;
        if (swipeFields.isDebit) {		//Debit Card
					if (isReturn) {
						swipeFields.isDebit = false;
					}
				}

				if (swipeFields.isDebit) {
					try {
						// Debit data comes from the second field: 16 characters from offset 7,
						// then the rest with non-word characters removed. From the first "FFFF" in
						// that rest, 20 characters are kept. Any failure here becomes "Invalid
						// Debit Card".
						swipeFields.pinBlock = arr[1].Substring(7, 16);
						swipeFields.smid = arr[1].Substring(23);
						swipeFields.smid = System.Text.RegularExpressions.Regex.Replace(swipeFields.smid, @"[\W]", "");
						int smidIndex = 0;
						smidIndex = swipeFields.smid.IndexOf(@"FFFF");
						if (smidIndex < 0)
							throw new Exception("Invalid SMID.");
						swipeFields.smid = swipeFields.smid.Substring(smidIndex, 20);
						trans = "DEBIT";
					} catch (Exception) {
						throw new Exception("Invalid Debit Card");
					}
				} else {
					swipeFields.pinBlock = "";
					swipeFields.smid = "";
					trans = "CREDIT";
				}
        EasyIntegrator.log.log ("Customer Selected " + trans);
        myMarshalToLabel(trans + " Verifying...");

        System.Threading.Thread.Sleep(100);
        terminal = room.Substring(43, 8);
        transNumber = room.Substring(51, 4);

        // The marker at offset 57 decides the result. 'D' returns track 2 between Swipe.T2_START
        // and Swipe.T2_END, 'H' asks for the card to be swiped again, and any other value returns
        // "".
        trk = room[57];
        if (trk == 'D') {
          swipeFields.Track1 = "";
          // arr[0] contains no FS, so splitting it again leaves it whole and reply becomes the
          // first field.
          arr = arr[0].Split(new Char[] { cFS });
          reply = arr[0];
          swipeFields.Track2 = reply.Substring(58);
          sTrack2 = Swipe.T2_START + swipeFields.Track2 + Swipe.T2_END;
        } else {
          if (trk == 'H') {
            throw new Exception("Bad Swipe. Please swipe card again.");
          } 
          sTrack2 = "";
        }

        return sTrack2;
      } catch (Exception ex) {
        // Only the message is kept, so cardReceived logs it and flags swipeError.
        throw new Exception(ex.Message);
      }
    }

    protected void displayline(String line) {
      EasyIntegrator.log.log ("displayLine");
      // Shows a line on the terminal using the "28.90000104" display prefix, without waiting for a
      // reply.
      sendCommand(@"28.90000104"+ line, false);
    }

    public void online()
    {
      // Unlike offline, this waits for the terminal's reply before returning.
      sendCommand(@"01.00000000", true);
    }
    #endregion

    #region Human Interface Device Windows Class
    /// <summary>
    /// Also true for an empty string.
    /// </summary>
    private bool isNulls(String value) {
      foreach (Char c in value) {
        if (c != 0)
          return false;
      }
      return true;
    }

    // *************
    // Completes an asynchronous request for data returned in an Input report. ********
    private void GetInputReportData(IAsyncResult ar)
    {
      // Completion callback of the asynchronous read, running on a pool thread. It collects the
      // read results and marshals the report text to AccessForm on the form thread. It then
      // marshals "EnableCmdOnce" so the next tick may start another read, and clears busy in
      // finally.
      byte[] readBuffer = null;      		//The Input report buffer
      bool success = false;
      try
      {
        // getReport passed the delegate itself as the async state, and EndInvoke needs that same
        // delegate to return the ref results.
        ReadInputReportDelegate del = (ReadInputReportDelegate)ar.AsyncState;
        del.EndInvoke(ref myDeviceDetected, ref readBuffer, ref success, ar);

        if (ar.IsCompleted & success)
        {
          String returnedText = System.Text.Encoding.ASCII.GetString(readBuffer);
          printLog("Got something. Hopefully the swipe.", returnedText);
          MyMarshalToForm("AddItemToTextBox", returnedText);
        }
        else
        {
          printLog("The attempt to read an Input report has failed", "", false);
        }
        // Both marshals use a synchronous Invoke, so the block has been processed before
        // readyToRead is set again.
        MyMarshalToForm("EnableCmdOnce", "");
      }
      catch (Exception ex)
      {
        DisplayException(Name, ex);
      }
      finally {
        busy = false;
      }
    }

    //Tries to read an Input report.
    //To retrieve a report from a device that participates in interrupt transfers, use the ReadFile method.
    //To retrieve a report from a device that doesn't participate in interrupt transfers, send a Get_Report request over the control pipe. 
    //(Sending a Get_Report request over the control pipe is supported in Windows XP Service Pack 1 and later in the Win2K/XP family.)
    //Returns True on success, False on failure.
    private bool getReport(bool threaded)
    {
      // Starts one input-report read. The timer path always uses the threaded form: the read runs
      // through BeginInvoke and finishes in GetInputReportData. In that form the returned success
      // is still its initial false. The direct form reads, hands the text to AccessForm, and
      // clears busy itself.
      try
      {
        byte[] readBuffer = null;  	//holds the input report data
        bool success = false;

        // Specify how many bytes to retrieve from the device.
        // Use the value of InputReportByteLength.
        // To retrieve reports sent from a device that doesn't use report IDs, the buffer's 
        // first byte still must contain a report ID. The actual report data begins at byte 1.
        if (MyHid.Capabilities.InputReportByteLength > 0) {
          readBuffer = new byte[MyHid.Capabilities.InputReportByteLength];
          IAsyncResult ar = null;

          var reportInterrupt = new Hid.InputReportViaInterruptTransfer();
          var del = new ReadInputReportDelegate(reportInterrupt.Read);

          if (!threaded) //We are not using this option.  
          {
            reportInterrupt.Read(hidHandle, readHandle, writeHandle, ref myDeviceDetected, ref readBuffer,
                                ref success);

            // **************
            // Got something. Hopefully the Swipe.

            if (success) {
              string returnedText = System.Text.Encoding.ASCII.GetString (readBuffer);
              printLog("Got something. Hopefully the swipe.", returnedText);
              MyMarshalToForm("AddItemToTextBox", returnedText);
            } else {
              printLog("The attempt to read an Input report has failed.", "");
            }
            AccessForm("EnableCmdOnce", "");
            busy = false;
          }
          else {
            //This is the only option that we utilize. 
            ar = del.BeginInvoke(hidHandle, readHandle, writeHandle, ref myDeviceDetected, ref readBuffer,
                               ref success, GetInputReportData, del);
          }
        }
        return success;
      }
      catch (Exception e) {
        busy = false;
        throw e;
      }
    }
    #endregion

    #region Thread Functions (timer/form interface)
    // *************************
    //Specify what you want to happen when the Tick event is raised.
    private void OnTimedEvent(object source, EventArgs e)
    {
      // A tick arriving while an earlier one is still running is skipped; while a read is
      // pending, readyToRead keeps a tick from starting another.
      if (busy){
        // The tick returns at once while an earlier tick is still running.
        printLog("Was Busy", "");
        return;
      }
      try
      {
        busy = true;

        timeLapsed += INTERVAL;
        loopTimeSpan = DateTime.Now - startLoop;
        // After timed ms since startLoop (60000 for a 60-second timeout), the terminal is reset
        // and onSwipe gets a record marked canceled and timedout, with card "Timed out".
        // userCancelled makes any late reply be ignored.
        if (timed > 0 && loopTimeSpan.TotalMilliseconds > timed) {
          printLog("timed out", "");
          stopReading();
          stopLooping = true;
          userCancelled = true;
          hardReset();
          swipeFields.timedout = true;
          swipeFields.canceled = true;
          swipeFields.card = "Timed out";
          onSwipe(swipeFields);
          return;
        }
        
        if (!stopLooping) {
          // readyToRead is cleared before the read starts, so later ticks do nothing until
          // AccessForm handles "EnableCmdOnce".
          if (readyToRead) {
            readyToRead = false;
            if (findTheDevice())
              if (getReport(true)) {//Get Input Report
              }
          }
        }
      }
      catch (Exception ex)
      {
        DisplayException(Name, ex);
        throw;
      }
      finally {
        busy = false;
      }

    }

    /// <summary>
    /// Same signature as AccessForm, so Invoke can call it on the form's thread.
    /// </summary>
    private delegate void MarshalToForm(string action, string textToAdd);

    //Marshals data from an asynchronous read to the user interface
    private void MyMarshalToForm(string action, string textToDisplay)
    {
      // Called from the read callback on a pool thread. It runs AccessForm synchronously on
      // FrmMy's thread and shows errors instead of throwing.
      try
      {
        object[] myArray = { action, textToDisplay };
        MarshalToForm myDelegate = new MarshalToForm(AccessForm);

        // A read that ends after the form has closed is dropped: Invoke would throw.
        if (!FrmMy.IsHandleCreated)
          return;
        FrmMy.Invoke(myDelegate, myArray);
            printLog("Loop Action: " + action + ". Text: ", textToDisplay);
        
      }
      catch (Exception ex)
      {
        DisplayException("MyMarshalToForm", ex);
      }
    }

    private string extractReply(String value) {
      try {
        // Uses the first STX and the first ETX. When ETX comes before STX, Substring gets a
        // negative length, the catch logs it and "" is returned.
        var index = value.IndexOf (STX);
        if (index < 0) {
          printLog ("No STX found", "");
          return "";
        }

        var lastIndex = value.IndexOf (ETX);
        if (lastIndex < 0) {
          printLog ("No ETX found. Might be in next block", "");
          return "";
        }

        // Everything between STX and ETX plus the ETX itself, which is the span the terminal's CRC
        // covers.
        return value.Substring (index + 1, lastIndex - index);
      } catch (Exception e) {
        printLog ("Error on extractReply. " + e.Message, "");
        return "";
      }
    }
    /// <summary>
    /// Handles each report on the form thread. Reports are collected until ETX and the check
    /// character after it are in. The message is then accepted with an ACK and passed to
    /// cardReceived, or rejected with a NAK and the buffers cleared. Any exception resets the
    /// terminal and is rethrown.
    /// </summary>
    private void AccessForm(String action, String formText)
    {
      Char receivedCRC = 'z', calculatedCRC = 'x';
      int receivedLen = 0;
      var isCRCOk = false;
      try {
       switch(action) {
        case "AddItemToTextBox":
                 // formText[0] is the report id and formText[1] the payload length, so the payload
                 // starts at index 2. A report of two characters or fewer is rejected with a NAK.
                 if (formText.Length > 2)
                 {
                    receivedLen = formText[1];  //64 if all blocks received
                    replyCrc += formText.Substring(2, receivedLen);
                    reply += formText.Substring(2, receivedLen);
                 }
                 else {
                   reply += formText;
                   printLog ("Invalid Block: ", formText);
                   reply = replyCrc = "";
                   sendNak();
                   break;
                 }
                 // Is the current block last block? (Or there is additional block? Apparently, not all.
                 int etxLoc = reply.IndexOf (ETX);
                 // If ETX is the last character gathered so far, the check character is still in
                 // the next report.
                 lastCharFound = etxLoc >= 0;
                 if (lastCharFound) {
                   printLog("Reply Length: " + reply.Length +". ETX position: "+ etxLoc, "");
                   if (etxLoc == reply.Length - 1) {  //Last Char is <ETX> second CRC character is on next block
                     printLog ("Last Char is <ETX>. Read one more block", "");
                     break;
                   }
                   //The second to the last character always contains the received CRC

                   if (receivedLen == 1) {
                     // For a one-byte report the check character is that byte, at formText[2]. For
                     // a three-byte report it is the third payload byte, at formText[4]. Otherwise
                     // it is the character right after ETX in reply.
                     if (formText.Length >= 3)
                       receivedCRC = formText[2];
                     else
                       throw new Exception ("Unexpected Block");
                   } else if (receivedLen == 3){
                     if (formText.Length >= 5)
                       receivedCRC = formText[4];
                     else
                       throw new Exception ("Unexpected Block 2");
                   }
                   else
                     receivedCRC = reply[etxLoc + 1];
                   removeSpecialChar(ref reply, NUL);
                   removeSpecialChar(ref replyCrc, NUL);
                   // NUL padding is removed first, so the check runs over STX..ETX content only,
                   // the same span sendCommand covers. STX "50.x" ETX 'k' gives "50.x"+ETX, whose
                   // XOR must equal 'k'.
                   replyCrc = extractReply(replyCrc);
                   // A reply with no STX..ETX span is rejected with a NAK.
                   if (CIPUtils.isBlank(replyCrc)) {  //We may have already processed this golden card and this transaction is finished already
                     //Or transaction cancelled already
                     reply = replyCrc = "";
                     sendNak();
                     break;
                   }
                   
                   calculatedCRC = crc(replyCrc);
                       
                  isCRCOk = receivedCRC == calculatedCRC;
             
                   if (isCRCOk)
                   {
                     // The order matters: reply is cleaned for parseCommand, the timer stops so no
                     // new read starts, and the ACK goes out before onSwipe runs.
                     cleanReply();
                     stopReading();
                     stopLooping = true;
                     sendAck();
                     cardReceived();
                   }
                   else
                   {
                     // On a mismatch both buffers are cleared and a NAK is sent, so the next
                     // report starts a new message.
                     printLog("Invalid CRC: ", receivedCRC +" <> " + calculatedCRC);
                     reply = replyCrc = "";
                     sendNak();
                   }
                 }
                 break;
        // Sent by the read callback after each report, so the next tick can start another read.
        case "EnableCmdOnce":
                 readyToRead = true;
                 break;
        default:
               break;
       }
      }
      catch (Exception ex) {
        DisplayException(Name, ex);
        // A failed block resets the terminal before the exception moves on.
        hardReset();
        throw;
      }
    }
    #endregion
    #endregion
  }
}
