using System;

namespace cyredex
{
    /// <summary>
    /// One frame of the contactless reader. A header frame is 16 characters: the 9-character tag,
    /// the frame type, command, status, data1, data2 and 2 check characters. A body frame is the
    /// tag, the frame type ('D'), the data and 2 check characters. The check is a CRC-16 (CCITT,
    /// start 0xFFFF) of every character before it, high byte first.
    /// </summary>
    internal class VivoFrame
    {
        internal const string TAG = "ViVOtech\0";
        internal const int HEADER_LENGTH = 16;
        internal const int CMD_PING = 0x18;
        internal const int CMD_READ = 0x52;
        /// <summary>
        /// What a read header's data1 says the body holds: track 1, track 2, or both split by a NUL.
        /// </summary>
        internal const int TRACK_1 = 1;
        internal const int TRACK_2 = 2;
        internal const int TRACK_3 = 3;

        internal char frameType = 'C';
        internal int command;
        internal int status;
        internal int data1;
        /// <summary>
        /// In a read header, the length of the body's data; 0 when no card was presented.
        /// </summary>
        internal int data2;
        internal int dataLength;
        internal string data;
        internal string track1;
        internal string track2;

        internal void setPing()
        {
            frameType = 'C';
            command = CMD_PING;
        }

        internal void setReadData()
        {
            frameType = 'C';
            command = CMD_READ;
        }

        /// <summary>
        /// Asks the reader to send its last card again.
        /// </summary>
        internal void setNak()
        {
            frameType = 'N';
            command = CMD_READ;
        }

        internal string getPacket()
        {
            return withCheck(TAG + frameType + (char)command + (char)status + (char)data1 + (char)data2);
        }

        /// <summary>
        /// Reads a 16-character header; false when its tag or check is wrong.
        /// </summary>
        internal bool setInfo(string s)
        {
            if (s.Length != HEADER_LENGTH || !s.StartsWith(TAG) || !withCheck(s.Substring(0, 14)).Equals(s))
                return false;
            frameType = s[9];
            command = s[10];
            status = s[11];
            data1 = s[12];
            data2 = s[13];
            return true;
        }

        /// <summary>
        /// Reads a body of dLen data characters; false when it is short or its tag or check is wrong.
        /// </summary>
        internal bool setCard(string s, int dLen)
        {
            if (s.Length != 10 + dLen + 2 || !s.StartsWith(TAG) || !withCheck(s.Substring(0, 10 + dLen)).Equals(s))
                return false;
            frameType = s[9];
            dataLength = dLen;
            data = s.Substring(10, dLen);
            return true;
        }

        internal void printFrame(string caption = "")
        {
            CIPUtils.debug(caption + " type " + frameType + " command " + command + " status " + status
                + " data1 " + data1 + " data2 " + data2);
        }

        private static string withCheck(string s)
        {
            int crc = 0xFFFF;
            foreach (char c in s)
            {
                crc ^= (c & 0xFF) << 8;
                for (int i = 0; i < 8; i++)
                    crc = (crc & 0x8000) != 0 ? ((crc << 1) ^ 0x1021) & 0xFFFF : (crc << 1) & 0xFFFF;
            }
            return s + (char)(crc >> 8) + (char)(crc & 0xFF);
        }
    }
}
