using System;
using System.IO.Ports;
using System.Threading;

namespace cyredex
{
    /// <summary>
    /// Serial port of the PIN pad and the contactless reader. Received bytes are read one
    /// character each and writePlain sends one byte per character, so binary frames pass
    /// whatever Encoding the caller sets.
    /// </summary>
    internal class CIPSerialPort : SerialPort
    {
        public CIPSerialPort(string portName, int baudRate, Parity parity, int dataBits, StopBits stopBits)
            : base(portName, baudRate, parity, dataBits, stopBits)
        {
        }

        /// <summary>
        /// The exclusive-or of every character of s; the caller appends it after the framed packet.
        /// </summary>
        internal static char lrcAsChar(string s)
        {
            char lrc = '\0';
            foreach (char c in s)
                lrc ^= c;
            return lrc;
        }

        /// <summary>
        /// Drops what has arrived and not been read; a closed port has nothing to drop.
        /// </summary>
        internal void clear()
        {
            if (IsOpen)
                DiscardInBuffer();
        }

        /// <summary>
        /// Writes s as it is, through the port's Encoding; no LRC is added.
        /// </summary>
        internal void write(string s)
        {
            Write(s);
        }

        /// <summary>
        /// Writes each character as one byte.
        /// </summary>
        internal void writePlain(string s)
        {
            byte[] b = new byte[s.Length];
            for (int i = 0; i < s.Length; i++)
                b[i] = (byte)s[i];
            Write(b, 0, b.Length);
        }

        internal bool isEmpty()
        {
            return !IsOpen || BytesToRead == 0;
        }

        /// <summary>
        /// Everything that has arrived, without waiting; "" when nothing has.
        /// </summary>
        internal string fetchBuffer()
        {
            return fetchBuffer(int.MaxValue);
        }

        /// <summary>
        /// At most max characters of what has arrived, without waiting.
        /// </summary>
        internal string fetchBuffer(int max)
        {
            int n = Math.Min(max, BytesToRead);
            if (n <= 0)
                return "";
            byte[] b = new byte[n];
            n = Read(b, 0, n);
            char[] c = new char[n];
            for (int i = 0; i < n; i++)
                c[i] = (char)b[i];
            return new string(c);
        }

        /// <summary>
        /// Waits up to ms for the character c, dropping anything before it. Reads one character at
        /// a time, so what follows c stays unread for the next fetch.
        /// </summary>
        internal bool getThisChar(char c, int ms)
        {
            DateTime end = DateTime.Now.AddMilliseconds(ms);
            while (IsOpen)
            {
                if (BytesToRead > 0)
                {
                    if (ReadByte() == c)
                        return true;
                }
                else if (DateTime.Now >= end)
                    return false;
                else
                    Thread.Sleep(10);
            }
            return false;
        }
    }
}
