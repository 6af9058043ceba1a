using System;
using System.Text;
using System.Xml;

namespace cyredex
{
    /// <summary>
    /// The devices named by the Devices element of the settings file: the card reader, its track
    /// sentinels, its serial port, and the PIN pad.
    /// </summary>
    internal sealed class Devices
    {
        internal static readonly string NONE = "None";
        internal static readonly string IDTECH = "IDTech";
        internal static readonly string MAGTEK = "Magtek";
        internal static readonly string INGENICO6550 = "Ingenico6550";
        internal static readonly string VIVOTECH = "VivoTech";

        private static readonly string[] NAMES = { "NUL", "SOH", "STX", "ETX", "EOT", "ENQ", "ACK", "BEL", "BS", "HT",
            "LF", "VT", "FF", "CR", "SO", "SI", "DLE", "DC1", "DC2", "DC3", "DC4", "NAK", "SYN", "ETB", "CAN", "EM",
            "SUB", "ESC", "FS", "GS", "RS", "US" };

        internal string CardReader = NONE;
        internal string VivoPort = "";
        internal XmlElement root = null;
        internal XmlElement pinPad = null;
        private string track1Start = Swipe.T1_START;
        private string track1End = Swipe.T1_END;
        private string track2Start = Swipe.T2_START;
        private string track2End = Swipe.T2_END;

        internal Devices(XmlElement root)
        {
            if (root == null)
                return;
            this.root = root;
            CardReader = root.GetAttribute("CardReader");
            if (CIPUtils.isBlank(CardReader))
                CardReader = NONE;
            VivoPort = root.GetAttribute("VivoPort");
            track1Start = valueOr(root.GetAttribute("Track1Start"), track1Start);
            track1End = valueOr(root.GetAttribute("Track1End"), track1End);
            track2Start = valueOr(root.GetAttribute("Track2Start"), track2Start);
            track2End = valueOr(root.GetAttribute("Track2End"), track2End);
            if (root.GetElementsByTagName("PinPad").Count > 0)
                pinPad = CIPUtils.getElement(root, "PinPad");
        }

        private static string valueOr(string value, string defaultValue)
        {
            return CIPUtils.isBlank(value) ? defaultValue : value;
        }

        internal string getTrack1Start() { return track1Start; }
        internal string getTrack1End() { return track1End; }
        internal string getTrack2Start() { return track2Start; }
        internal string getTrack2End() { return track2End; }

        /// <summary>Shows control characters by name, e.g. "&lt;STX&gt;", for the log.</summary>
        internal static string printedString(string s)
        {
            StringBuilder sb = new StringBuilder();
            foreach (char c in s ?? "")
            {
                if (c < NAMES.Length)
                    sb.Append("<" + NAMES[c] + ">");
                else
                    sb.Append(c);
            }
            return sb.ToString();
        }
    }
}
