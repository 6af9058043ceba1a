/*
 * Drives a serial card reader. Each request is a VivoFrame sent after clearing the port, answered
 * by a 16-character header frame and, for card reads, a payload whose length the header gives.
 * getCard splits the payload into track 1 and track 2, and setFields wraps them in swipe sentinels
 * and hands them to EasyIntegrator.parseSwipe with the form controls. startThread polls on a
 * worker thread until stop is set, while testVivo swaps the port to send a ping and sets pause so
 * the loop skips reads. Neither constructor calls Open, so openPort comes before polling.
 */
namespace cyredex
{
    using cyredex.ralmetia;
    using System;
    using System.IO.Ports;
    using System.Text;
    using System.Threading;
    using System.Windows.Forms;
    using System.Runtime.CompilerServices;

    /// <summary>
    /// Reads card data from a serial reader by sending request frames and parsing the reply frames.
    /// Both constructors open the port at 19200 baud, 8 data bits, no parity, one stop
    /// bit.
    /// </summary>
    internal class VivoTech
    {
        private EasyIntegrator easyIntegrator = null;
        public Label lblCardType = null;
        public TextBox lblName = null;
        public string portName = "";
        private CIPSerialPort port = null;
        public TextBox edtAcct;
        public TextBox edtExpDate;
        /// <summary>
        /// Set by stopQuery or after a card fills the form, and cleared by openPort; startThread
        /// exits once it is true.
        /// </summary>
        public bool stop = false;
        /// <summary>
        /// Set by testVivo while it swaps the port, so startThread skips reading during that time.
        /// </summary>
        private bool pause = false;
        public bool isSwipe = false;
        private string swipe = "";

        internal bool cardSwiped;

        /// <summary>
        /// Leaves the form controls null, so setComponents must supply them before startThread
        /// reads edtAcct.Text.
        /// </summary>
        public VivoTech(ref EasyIntegrator easyIntegrator, string comPort)
        {
            try
            {
                this.portName = comPort;
                this.swipe = "";
                this.lblName = null;
                this.edtAcct = null;
                this.lblCardType = null;
                this.edtExpDate = null;
                this.easyIntegrator = easyIntegrator;
                this.port = new CIPSerialPort(comPort, 19200, Parity.None, 8, StopBits.One);
                this.port.Encoding = Encoding.Default;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Binds the reader to the given form controls, with cardSwiped starting false.
        /// </summary>
        public VivoTech(string comPort, ref TextBox lblName, ref TextBox edtAcct, ref Label lblCardType, ref TextBox edtExpDate)
        {
            this.portName = comPort;
            this.lblName = lblName;
            this.edtAcct = edtAcct;
            this.lblCardType = lblCardType;
            this.edtExpDate = edtExpDate;
            this.cardSwiped = false;
            this.swipe = "";
            try
            {
                this.port = new CIPSerialPort(comPort, 19200, Parity.None, 8, StopBits.One);
                this.port.Encoding = Encoding.Default;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        public void closePort()
        {
            this.port.Close();
        }

        internal void discard()
        {

            // Reads and drops one reply so a stale card does not reach the form when polling
            // starts.
            this.getCard(1000, false);
        }

        /// <summary>
        /// Sends a read-data request, or a NAK when resend is true, then waits up to 1000 ms for
        /// the header and up to ms for the payload. A payload that setCard rejects is retried once
        /// with resend set. A second rejection is not retried, and the frame is used as parsed.
        /// </summary>
        private VivoFrame getCard(int ms, bool resend)
        {

            string msgin = "";
            int dLen = 0;
            try
            {
                VivoFrame frame = new VivoFrame();
                if (resend)
                {
                    frame.setNak();
                }
                else
                {
                    frame.setReadData();
                }
                this.sendFrame(frame);
                VivoFrame f = this.getFrame(1000);
                if (f == null)
                {
                    return null;
                }
                // data2 carries the payload length; 0 means no card is waiting.
                dLen = f.data2;
                if (dLen == 0)
                {
                    return null;
                }
                f.printFrame("Response:");
                VivoFrame frame3 = new VivoFrame();
                frame3.dataLength = dLen;
                // The reply is read as 10 + dLen + 2 characters, so a dLen of 40 means reading 52.
                int lenin = (10 + dLen) + 2;
                int totalTime = 0;
                msgin = "";
                // totalTime counts only the 20 ms sleeps, not time spent inside fetchBuffer.
                while (msgin.Length < lenin && totalTime < ms)
                {
                    totalTime += 20;
                    msgin += this.port.fetchBuffer(lenin - msgin.Length);
                    Thread.Sleep(20);
                }
                if (!frame3.setCard(msgin, dLen) && !resend)
                {
                    this.port.clear();
                    CIPUtils.debug("RESEND !!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!");
                    return this.getCard(ms, true);
                }
                // data1 tells which track the payload holds; any value other than the three track
                // codes drops the card.
                if (f.data1 == VivoFrame.TRACK_1)
                {
                    frame3.track1 = frame3.data;
                }
                else if (f.data1 == VivoFrame.TRACK_2)
                {
                    frame3.track2 = frame3.data;
                }
                else
                {
                    if (f.data1 != VivoFrame.TRACK_3)
                    {
                        return null;
                    }
                    // Both tracks come split at the first NUL: "AB\0CD" gives track1 "AB" and
                    // track2 "CD". A NUL at position 0, or no NUL at all, sets neither.
                    int pos = frame3.data.IndexOf('\0');
                    if ((pos > 0) && (pos < frame3.data.Length))
                    {
                        frame3.track1 = frame3.data.Substring(0, pos);
                        frame3.track2 = frame3.data.Substring(pos + 1);
                    }
                }
                CIPUtils.debug("Track1 length:" + (frame3.track1 == null ? 0 : frame3.track1.Length) + " - Track2 length:" + (frame3.track2 == null ? 0 : frame3.track2.Length));
                return frame3;
            }
            catch (Exception)
            {
                CIPUtils.debug("Card read failed:" + msgin.Length + " - " + dLen);
            }
            return null;
        }

        /// <summary>
        /// Collects exactly 16 characters and parses them as a header. Each loop adds 20 to
        /// totalTime whether or not it slept, so ms 1000 allows 50 passes; a port error or a
        /// timeout returns null.
        /// </summary>
        private VivoFrame getFrame(int ms)
        {

            try
            {
                VivoFrame frame = new VivoFrame();
                double totalTime = 0.0;
                string msgin = "";
                while (totalTime < ms)
                {
                    try
                    {
                        if (!port.isEmpty())
                        {
                            msgin += port.fetchBuffer(16 - msgin.Length);
                            if (msgin.Length == 16)
                            {
                                frame.setInfo(msgin);
                                return frame;
                            }
                        }
                        else
                        {
                            System.Threading.Thread.Sleep(20);
                        }
                        totalTime += 20.0;
                    }
                    catch (Exception)
                    {
                        return null;
                    }
                }
                CIPUtils.debug("Invalid Frame:" + msgin);
                return null;
            }
            catch (Exception)
            {
                return null;
            }
        }

        public bool isOpen()
        {
            try
            {
                return this.port.IsOpen;
            }
            catch (Exception)
            {
                return false;
            }
        }

        public void openPort()
        {
            this.port.Open();
            // Opening also clears stop, so a new startThread call will poll again.
            this.stop = false;
        }

        private void sendFrame(VivoFrame vf)
        {
            // Clearing first means the reply read next belongs to this request and not to an
            // earlier one.
            this.port.clear();
            string toSend = vf.getPacket();
            this.port.writePlain(toSend);
        }

        /// <summary>
        /// When called from another thread, the call is re-posted to the box's UI thread with
        /// BeginInvoke. On that thread it only writes an empty box and then disables it.
        /// </summary>
        private void setText(TextBox box, string s)
        {
            if (box.InvokeRequired)
            {
                BoxTextDelegate method = new BoxTextDelegate(setText);
                box.BeginInvoke(method, new object[] { box, s });
            }
            else if (box.Text.Length == 0)
            {
                box.Text = s;
                box.Enabled = false;
            }
        }

        /// <summary>
        /// Unlike the TextBox overload, this always replaces the label text.
        /// </summary>
        private void setText(Label label, string s)
        {
            if (label.InvokeRequired)
            {
                LabelCaptionDelegate method = new LabelCaptionDelegate(setText);
                label.BeginInvoke(method, new object[] { label, s });
            }
            else
            {
                label.Text = s;
            }
        }

        public void setComponents(TextBox lblName, ref TextBox edtAcct, ref Label lblCardType, ref TextBox edtExpDate)
        {
            this.lblName = lblName;
            this.edtAcct = edtAcct;
            this.lblCardType = lblCardType;
            this.edtExpDate = edtExpDate;
        }

        private void setFields(VivoFrame card)
        {
            try
            {
                // Only a 'D' frame with a non-blank track 2 is used; track 1 is optional and goes
                // in front of track 2.
                if ((card == null || card.frameType != 'D') || CIPUtils.isBlank(card.track2)) return;
                string track = Swipe.T2_START + card.track2 + Swipe.T2_END;
                if (!CIPUtils.isBlank(card.track1)) track = Swipe.T1_START + card.track1 + Swipe.T1_END + track;
                // cardSwiped is set before parseSwipe, so startThread stops even if parseSwipe
                // throws.
                cardSwiped = true;
                easyIntegrator.parseSwipe(track, lblName, edtAcct, lblCardType, edtExpDate);
            }
            catch (Exception)
            {
            }
        }



        /// <summary>
        /// Runs on a worker thread. It clears any stale reply, then polls until one card fills an
        /// empty account field. That card stops the loop; a non-empty account field or a frame
        /// without a track 2 does not.
        /// </summary>
        public void startThread()
        {
            this.discard();
            VivoFrame card = null;
            this.cardSwiped = false;
            while (!this.stop)
            {
                try
                {
                    if (!this.pause)
                    {
                        card = this.getCard(1000, false);
                        if (card != null)
                        {
                            if (CIPUtils.isBlank(this.edtAcct.Text))
                            {
                                this.setFields(card);
                                if (this.cardSwiped)
                                    this.stop = true;
                            }
                        }
                    }
                    // The 100 ms sleep also runs while paused, and exceptions are swallowed so the
                    // loop keeps polling.
                    Thread.Sleep(100);
                }
                catch (Exception)
                {
                }
            }
            CIPUtils.debug("Vivo Thread Stopped");
        }

        public void stopQuery()
        {
            this.stop = true;
        }

        public bool testVivo()
        {
            return this.testVivo(this.portName);
        }

        /// <summary>
        /// Pauses a running loop, closes the current port and pings comPort on a new port, waiting
        /// up to 10 s for a reply; only a reply of type 'A' counts as success.
        /// </summary>
        public bool testVivo(string comPort)
        {
            VivoFrame frame;
            bool wasOpen = this.port.IsOpen;
            bool running = this.port.IsOpen && !this.stop;
            bool success = false;
            try
            {
                if (running)
                {
                    this.pause = true;
                }
                if (wasOpen)
                {
                    this.closePort();
                }
                this.port = new CIPSerialPort(comPort, 19200, Parity.None, 8, StopBits.One);
                this.port.Encoding = Encoding.Default;
                this.port.Open();
                VivoFrame f = new VivoFrame();
                f.setPing();
                this.sendFrame(f);
                frame = this.getFrame(10000);
                this.closePort();
                if (frame != null)
                {
                    frame.printFrame();
                    success = frame.frameType == 'A';
                }
            }
            catch (Exception)
            {
            }
            finally
            {
                // The port is rebuilt on portName, not comPort, and reopened only if it was open
                // before; otherwise this.port is left as the closed test port.
                if (wasOpen)
                {
                    this.port = new CIPSerialPort(this.portName, 19200, Parity.None, 8, StopBits.One);
                    this.port.Encoding = Encoding.Default;
                    this.openPort();
                }
                if (running)
                {
                    this.pause = false;
                }
            }
            return success;
        }

        /// <summary>
        /// Builds throwaway controls only to satisfy the constructor; its port was never opened, so
        /// testVivo leaves it closed afterwards.
        /// </summary>
        public static bool staticTestVivo(string comPort)
        {
            bool success = false;
            try
            {
                TextBox box = new TextBox();
                TextBox box2 = new TextBox();
                Label label = new Label();
                TextBox box3 = new TextBox();
                VivoTech tech = new VivoTech(comPort, ref box, ref box2, ref label, ref box3);
                success = tech.testVivo();
            }
            catch (Exception)
            {
            }
            return success;
        }

        /// <summary>
        /// Delegate types that setText uses to re-post itself through BeginInvoke.
        /// </summary>
        private delegate void BoxTextDelegate(TextBox box, string info);

        private delegate void LabelCaptionDelegate(Label label, string info);
    }
}
