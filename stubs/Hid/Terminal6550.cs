// Stands in for the 6550 payment terminal (vendor 0B00, product 6550) behind the Windows HID API.
// Output reports from the host are [2, n, n bytes]; input reports to the host are [1, n, n bytes]
// padded to 32 bytes. A frame is STX text ETX LRC, the LRC being the XOR of text and ETX. A good
// frame is answered with ACK (and a reply frame when it asks for one), a bad LRC with NAK, and a
// NAK from the host gets the last frame again.
// Settings for the customer (environment variables, read when used):
//   HIDSIM_6550_CHOICE     what the customer does a second after the amount: credit (default),
//                          debit or cancel
//   HIDSIM_6550_CARD       the card's track 2, sentinels optional, for example
//                          4111111111111111=28121010000000000000 (nothing is swiped when empty)
//   HIDSIM_6550_PINBLOCK   16 hex characters, sent with a debit choice
//   HIDSIM_6550_SMID       20 characters starting with FFFF, sent with a debit choice
//   HIDSIM_6550_SIGNATURE  what the customer signs after an approved result or a "20." request, in the
//                          stroke format that DlgSignature.showImage decodes; served in blocks of 100
//                          characters (so at most 1000 characters)
using System;
using System.Text;

namespace cyredex
{
    internal class Terminal6550 : SimulatedDevice
    {
        private const char STX = '\x02', ETX = '\x03', ACK = '\x06', NAK = '\x15', FS = '\x1C', GS = '\x1D';
        private const int BLOCK = 100;
        private string received = "", lastFrame = "", signature = "";
        private bool online = false;
        private int transNumber = 0;

        internal Terminal6550() : base(0x0B00, 0x6550, 32, 32)
        {
        }

        private static string setting(string name)
        {
            return Environment.GetEnvironmentVariable(name) ?? "";
        }

        private static char lrc(string s)
        {
            int result = 0;
            foreach (char c in s)
                result ^= c;
            return (char)result;
        }

        private void sendText(string text, int delayMs)
        {
            for (int i = 0; i < text.Length; i += 30)
            {
                var report = new byte[capabilities.InputReportByteLength];
                var n = Math.Min(30, text.Length - i);
                report[0] = 1;
                report[1] = (byte)n;
                Encoding.ASCII.GetBytes(text, i, n, report, 2);
                send(report, delayMs);
            }
        }

        private void sendFrame(string text, int delayMs)
        {
            lastFrame = STX + text + ETX + lrc(text + ETX);
            sendText(lastFrame, delayMs);
        }

        internal override void written(byte[] report)
        {
            lock (this)
            {
                received += Encoding.ASCII.GetString(report, 2, Math.Min((int)report[1], report.Length - 2));
                while (received.Length > 0)
                {
                    var c = received[0];
                    if (c != STX)
                    {
                        // The host's ACK needs nothing; stray bytes are dropped.
                        received = received.Substring(1);
                        if (c == NAK && lastFrame.Length > 0)
                            sendText(lastFrame, 0);
                        continue;
                    }
                    var etx = received.IndexOf(ETX);
                    if (etx < 0 || etx + 1 >= received.Length)
                        return;
                    var text = received.Substring(1, etx - 1);
                    var good = received[etx + 1] == lrc(text + ETX);
                    received = received.Substring(etx + 2);
                    if (good)
                        answer(text);
                    else
                        sendText(NAK.ToString(), 0);
                }
            }
        }

        /// <summary>
        /// Requests are "NN." and a sub-command; the result frame starts with "0" and the terminal
        /// number and has no '.' at index 2.
        /// </summary>
        private void answer(string text)
        {
            var command = text.Length > 2 && text[2] == '.' ? text.Substring(0, 2) : "";
            string reply = null;
            if (command == "10")
            {
                // A hard reset drops what was pending and leaves the terminal offline.
                clear(IntPtr.Zero, false);
                online = false;
                signature = "";
            }
            sendText(ACK.ToString(), 0);
            switch (command)
            {
                case "11":
                    reply = "11." + (online ? "01" : "00");
                    break;
                case "01":
                    online = true;
                    reply = text;
                    break;
                case "00":
                    online = false;
                    break;
                case "28":
                    if (text.StartsWith("28.1") && text.Length >= 11)
                        reply = "28.2" + text.Substring(4, 7);
                    break;
                case "29":
                    // Variable 0000712 holds the signature's block count, 000070n its block n.
                    var variable = text.Length > 4 ? text.Substring(4) : "";
                    if (variable == "0000712")
                        reply = "29.2" + variable + (signature.Length + BLOCK - 1) / BLOCK;
                    else if (variable.StartsWith("00007"))
                    {
                        var start = int.Parse(variable.Substring(5)) * BLOCK;
                        reply = "29.2" + variable + (start < signature.Length ? signature.Substring(start, Math.Min(BLOCK, signature.Length - start)) : "");
                    }
                    break;
                case "60":
                    reply = text.Split(GS).Length == 3 ? "60.2" : "60.5";
                    break;
                case "13":
                    customer(text.Substring(3));
                    break;
                case "20":
                    signature = setting("HIDSIM_6550_SIGNATURE");
                    break;
                case "":
                    // Result: "0", terminal, "0", transaction number, AA (approved) or EE, ...
                    if (text.Length >= 16 && text.Substring(14, 2) == "AA")
                        signature = setting("HIDSIM_6550_SIGNATURE");
                    break;
            }
            if (reply != null)
                sendFrame(reply, 0);
        }

        /// <summary>
        /// The card message: "50.", then a header of bank, merchant and store numbers (zeros), the
        /// card type at 41 ("10" debit, "00" credit), the terminal number at 43, the transaction
        /// number at 51, 'D' at 57 and track 2 from 58; then FS, the debit PIN block and SMID after 7
        /// characters, FS, the amount in cents, FS.
        /// </summary>
        private void customer(string cents)
        {
            var choice = setting("HIDSIM_6550_CHOICE").ToLowerInvariant();
            var card = setting("HIDSIM_6550_CARD").Trim(';', '?');
            if (choice == "cancel")
            {
                sendFrame("10.", 1000);
                return;
            }
            if (card.Length == 0)
                return;
            var debit = choice == "debit";
            transNumber = transNumber % 9999 + 1;
            var header = new string('0', 41) + (debit ? "10" : "00") + "00000001" + transNumber.ToString("D4") + "00D";
            var pin = debit ? "0000000" + setting("HIDSIM_6550_PINBLOCK") + setting("HIDSIM_6550_SMID") : "";
            sendFrame("50." + header + card + FS + pin + FS + cents + FS, 1000);
        }
    }
}
