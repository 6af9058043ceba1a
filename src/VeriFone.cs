/*
 * Drives a pinpad over a serial port, by default at 1200 baud, even parity, 7 data bits and one
 * stop bit. sendPacket frames each request and adds an LRC character, and can wait for an ACK.
 * getPacket polls the port buffer in 100 ms steps and returns the text between STX and ETX. getPin
 * tests the connection and beeps, then optionally asks isDebit before enterPin sends the account
 * and amount and waits for the reply. hostDone resets the pad and closes the port between
 * configurable pauses.
 */
using System;
using System.Windows.Forms;
using System.Xml;

namespace cyredex
{
    class VeriFone: Pinpad
    {
        private CIPSerialPort port = null;
        /// <summary>
        /// Wait time passed to port.getThisChar whenever an ACK is expected.
        /// </summary>
        private static int WAIT_FOR_CHAR= 1000;
        /// <summary>
        /// Sent to the pad as the prompt length and multiplied by 1100 to get the read timeout in
        /// milliseconds.
        /// </summary>
        private int debitPromptSeconds = 20;
        private int pinEntrySeconds = 40;
        private XmlElement root=null;
        private bool doBeep = true;
        private int msBeforeClosePort = 100;
        private int msAfterClosePort = 100;
        String comPort = null ;
        private Button btnCancel = null;

        public VeriFone(String comport, int baudrate, System.IO.Ports.Parity parity,int byteSize, System.IO.Ports.StopBits stopbits)
        {
            try
            {
                this.port = new CIPSerialPort(comport, baudrate, parity, byteSize, stopbits);
            }
            catch (Exception pe)
            {
                throw pe;
            }
        }
        /// <summary>
        /// Reads the port name and timing settings from the element's attributes, passing parseInt
        /// the same defaults as the field initializers.
        /// </summary>
        public VeriFone(XmlElement root)
        {
            this.root = root;
            comPort = root.GetAttribute("Port");
            port = new CIPSerialPort(comPort, 1200, System.IO.Ports.Parity.Even, 7
                , System.IO.Ports.StopBits.One);
            debitPromptSeconds = CIPUtils.parseInt(root.GetAttribute("DebitPromptSeconds"), 20);
            pinEntrySeconds= CIPUtils.parseInt(root.GetAttribute("PinEntrySeconds"),40);
            doBeep = CIPUtils.isTrue(root.GetAttribute("PinPadBeep"));
            msBeforeClosePort = CIPUtils.parseInt(root.GetAttribute("msBeforeClosePort"), 100);
            msAfterClosePort = CIPUtils.parseInt(root.GetAttribute("msAfterClosePort"), 100);
        }
        delegate void MarshalToButton();

        private void myMarshalToButton()
        { 
        }
        public override String getName()
        {
            return "VeriFone";
        }

        /*
        * Used when calling verifone or whatever class this is
        * from the command line
        */
        public VeriFone(String comport)
        {
            try
            {
                this.port = new CIPSerialPort(comport, 1200, System.IO.Ports.Parity.Even, 7
                , System.IO.Ports.StopBits.One);
            }
            catch (Exception pe)
            {
                throw pe;
            }
        }

        /// <summary>
        /// The ACK result is discarded, so a missing ACK does not stop the caller.
        /// </summary>
        private void sendPacket(String packet,bool siso,bool getAck)
        {
            sendPacket(packet, siso);
            if ( getAck)
                port.getThisChar(DeviceHelper.ACK, WAIT_FOR_CHAR);
        }

        /**
        * This works
        * @param packet
        * @param siso
        */
        private void sendPacket(String packet, bool siso)
        {
            try 
		    {
                port.clear();
                 // append etx to your buffer
                String str;
                // Uses STX and ETX by default; SI and SO are used only by testPinPadConnection.
                if ( ! siso)
                    str= DeviceHelper.STX + packet + DeviceHelper.ETX;
                else
                     str = DeviceHelper.SI + packet + DeviceHelper.SO;
                 // Opens the port on demand, so callers need not call openPort first.
                 if ( ! port.IsOpen)
                    port.Open();
                  // The LRC is computed over the framed string, including the start and end
                  // characters, and appended as one character.
                  port.write(str + CIPSerialPort.lrcAsChar(str));
		    } 
		    catch(Exception pe) 
		    {
                throw pe;
		    }
        }

        public override bool displayMessage(String msg)
        {
            // Uppercases the message and prefixes "Z2" and C26; the result is whether an ACK
            // arrives.
            String packet = "Z2" + DeviceHelper.C26 + msg.ToUpper(); //11 char
            sendPacket(packet, false);
            return port.getThisChar(DeviceHelper.ACK, WAIT_FOR_CHAR);
        }

        public override bool testPinPad(String msg)
        {
            return displayMessage(msg);
        }

        public override bool testPinPadConnection()
        {
            try
            {
                sendPacket("11", true);
                return port.getThisChar(DeviceHelper.ACK, WAIT_FOR_CHAR);
            }
            catch (Exception e)
            {
                // Any failure, such as the port not opening, is reported as no connection.
                return false;
            }
        }

        public override void initializePinPad()
        {
            resetPinPad();
        }

        /// <summary>
        /// Returns null only if EOT is in the first fetch; EOT seen later, a closed port or a
        /// timeout gives "". The loop runs up to ms/100 polls in integer division, e.g. 22000 ms
        /// gives 220 polls of 100 ms.
        /// </summary>
        private String getPacket(int ms)
        {
            double cycles = 0;
            String rtn = "";
            bool empty = this == null || port.isEmpty();
            if (!empty)
            {
                rtn = port.fetchBuffer();
                if (rtn.IndexOf(DeviceHelper.EOT) >= 0)
                {
                    rtn = null;
                    return rtn;
                }
                // Buffered data without ETX is incomplete, so polling continues and later reads
                // are appended.
                if (rtn.IndexOf(DeviceHelper.ETX) == -1)
                    empty = true;
            }

            while (empty && cycles < ms / 100)
            {
                try
                {
                    if (!port.IsOpen)
                        return "";
                    cycles++;
                    System.Threading.Thread.Sleep(100);
                    if (this != null && !port.isEmpty())
                    {
                        rtn += port.fetchBuffer();
                        if (rtn.IndexOf(DeviceHelper.EOT) >= 0)
                        {
                            return "";
                        }
                        if (rtn.IndexOf(DeviceHelper.ETX) >= 0)
                            empty = false;
                    }
                }
                catch (Exception e)
                {
                }
            }

            //find packet
            int start = rtn.IndexOf(DeviceHelper.STX);
            // Takes the text between the first STX and the first ETX, e.g. STX "Z4115" ETX LRC
            // gives "Z4115".
            int end = rtn.IndexOf(DeviceHelper.ETX);
            if (start == -1 || end == -1)
                return "";
            else
                return rtn.Substring(start + 1, end - start - 1);
        }


        public override String getKey()
        {
            try
            {
                System.Threading.Thread.Sleep(1200);
            }
            catch (Exception e)
            {
            }
            // Sends "Z500" followed by debitPromptSeconds padded by padZeros to width 3, and waits
            // for an ACK.
            sendPacket("Z500" + DeviceHelper.padZeros(debitPromptSeconds, 3), false, true);

            String rtn = getPacket(debitPromptSeconds * 1100);
            // SACK is written whatever came back, even null.
            port.write(DeviceHelper.SACK);

            return rtn;
        }

        protected override void beep()
        {
            if (doBeep)
                sendPacket("Z50100105", false, true);
        }

        public override String getPin(Button btnCancel, string account, bool strictDebit, bool isReturn,double amt)
        {
            // If the pad does not ACK, returns null without beeping or prompting.
            if (!testPinPadConnection())
                return null;
            beep();
            String rtn = null;
            // strictDebit skips the debit question and goes straight to PIN entry.
            if (strictDebit)
            {
                rtn = enterPin(btnCancel,account, isReturn, amt);
            }
            else
            {
                if (isDebit())
                    rtn = enterPin(btnCancel,account, isReturn, amt);
                else
                    resetPinPad();
            }
            return rtn;
        }
        public override bool isDebit()
        {
            // Shows DEBIT? and pauses 500 ms before sending the timed "Z40" prompt.
            displayMessage("DEBIT?");
            try
            {
                System.Threading.Thread.Sleep(500);
            }
            catch (Exception e)
            {
            }
            if (!port.IsOpen)
                return false;
           sendPacket("Z40" + DeviceHelper.padZeros(debitPromptSeconds, 3),false, true);


            // Waits a little longer than the prompt the device shows, e.g. 20 s gives 22000 ms.
            String rtn = getPacket(debitPromptSeconds*1100);
            CIPUtils.debug(rtn);
            port.write(DeviceHelper.SACK);

            // A null reply, which means EOT was read, is handled like Z4113.
            if (rtn == null || rtn.Equals("Z4113")) // ignore
                return false;
            else if (rtn.Equals("Z4115")) // debit
                return true;
            else
            {
                // Any other reply, including "" after a timeout, shows the prompt again and
                // returns false.
                displayMessage("DEBIT?"); // still there (Z4120)
                return false;
            }
        }

        public override void hostDone()
        {
            // Exceptions from sending, sleeping or closing are swallowed, so hostDone never
            // throws.
            try
            {
                System.Threading.Thread.Sleep(msBeforeClosePort); // pause so chit can print
                sendPacket("Q2", false, true); // reset pin pad
                closePort();
                System.Threading.Thread.Sleep(msAfterClosePort); // pause so closePort() can clear
            }
            catch (Exception e) { }
        }

        public override void openPort()
        {
            port.Open();
        }

        public override void closePort()
        {
            port.Close();
        }

        public override void resetPinPad()
        {
            try
            {
                // Waits for an ACK, but any exception is swallowed, so a reset never throws.
                sendPacket("72", false, true);
            }
            catch (Exception e)
            {
            }
        }
        
        /// <summary>
        /// Resets the pad and shows ENTERPIN before sending the PIN request.
        /// </summary>
        protected override String enterPin(Button btnCancel, string account, bool isReturn, double amt)
        {   
            // reset
            resetPinPad();
            displayMessage("ENTERPIN");
            try
            {
                System.Threading.Thread.Sleep(500);
            }
            catch (Exception e)
            {
            }

            char acct;
            // 'C' marks a return and 'D' anything else.
            if (isReturn)
                acct = 'C';
            else
                acct = 'D';

            // Packet is "70", the account, a 0x1C separator, C or D, then the amount formatted by
            // CIPUtils.formatAsAmount.
            sendPacket("70" + account + '\u001C' + acct + CIPUtils.formatAsAmount(amt), false, true);

            // The cancel button is made visible before the wait and is not hidden again here.
            if (btnCancel != null)
                btnCancel.Visible = true;

            // Waits pinEntrySeconds*1000 ms, e.g. 40 s gives 400 polls of 100 ms.
            String s = getPacket(pinEntrySeconds * 1000);
            try
            {
                System.Threading.Thread.Sleep(300);
            }
            catch (Exception e)
            {
            }
            // On null or "" the pad is reset; either way s is returned, so a timeout reaches the
            // caller as "".
            if (s == null || s.Length == 0)
                resetPinPad();
            else
                port.write(DeviceHelper.SACK); // acknowledge

            return s;
        }
    }
}
