/*
 * Cleans card-reader swipe text so it starts at the '%' header and has no line breaks, then writes
 * it into a text box and presses Enter. A public isActive flag records whether the reader is
 * attached, and device removal clears it.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;

namespace cyredex
{
    class HidCardReader
    {
        public bool isActive = false;
        private System.ComponentModel.IContainer components = null;
        private TextBox edtSwipe = null;
        private UpdateTextCallback callback = null;
        public HidCardReader()
        {
        }

        public void setCallBack(UpdateTextCallback callback)
        {
            this.callback = callback;
        }
        #region Event Handlers

        // Handler for specified device removed event.
        private void usb_OnSpecifiedDeviceRemoved(object sender, EventArgs e)
        {
            isActive = false;
        }

        // Called when a device arrives.
        private void usb_OnDeviceArrived(object sender, EventArgs e)
        {

        }

        // Called when a device is removed.
        private void usb_OnDeviceRemoved(object sender, EventArgs e)
        {

        }

        #endregion

        #region Private housekeeping

        // Drops everything before the '%' header and removes line breaks.
        private void cleanSwipe(ref string text)
        {
            char header = '%';
            // Characters are dropped one at a time until '%' leads. If there is no '%', the string
            // ends up empty: "ab%B1" becomes "%B1".
            while (text.Length > 0 && text[0] != header)
                text = text.Remove(0, 1);

            int pos = 0;
            // pos only advances when nothing was removed, so adjacent breaks such as "\r\n" are
            // both removed.
            while (pos < text.Length)
            {
                if (text[pos] == '\n' || text[pos] == '\r')
                    text = text.Remove(pos, 1);
                else
                    pos++;
            }
        }

        private void updateText(string text)
        {
            // Copy the text to the textbox
            edtSwipe.Text = text;

            edtSwipe.Focus();
            // The Enter keystroke goes to whichever control has focus, which is why Focus runs
            // first.
            SendKeys.Send("~");
        }

        public delegate void UpdateTextCallback(string text);
        #endregion
    }
}
