/*
 * Exception whose fixed message blames a system mouse or keyboard device.
 */
using System;
using System.Windows.Forms;

namespace cyredex
{
    class ExceptionInvalidHandle : Exception
    {
        public ExceptionInvalidHandle() : base("Invalid handle. The device is probably a system mouse or keyboard.") { }
    }
}
