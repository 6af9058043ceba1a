using System;

namespace cyredex
{
    /// <summary>
    /// Control characters and small helpers shared by the serial devices.
    /// </summary>
    internal static class DeviceHelper
    {
        internal const char STX = '\u0002';
        internal const char ETX = '\u0003';
        internal const char EOT = '\u0004';
        internal const char ACK = '\u0006';
        internal const char SO = '\u000E';
        internal const char SI = '\u000F';
        /// <summary>
        /// Field separator between a display command and its text.
        /// </summary>
        internal const char C26 = '\u001A';
        /// <summary>
        /// An ACK as a string, written to acknowledge a packet received from the device.
        /// </summary>
        internal const string SACK = "\u0006";

        /// <summary>
        /// The value with zeros in front up to width characters, e.g. padZeros(20, 3) gives "020".
        /// </summary>
        internal static string padZeros(int value, int width)
        {
            return value.ToString().PadLeft(width, '0');
        }
    }
}
