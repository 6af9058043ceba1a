using System;
using System.Windows.Forms;

namespace cyredex
{
    /// <summary>
    /// Common contract for a point-of-sale PIN pad; the host drives it through display, debit
    /// prompt, PIN entry, reset and hostDone.
    /// </summary>
    abstract class Pinpad
    {
        /// <summary>
        /// Not set anywhere in this class or in VeriFone.
        /// </summary>
        public String pinpadString = null;

        /// <summary>
        /// Displays the message on the display of the pinpad
        /// </summary>
        /// <param name="msg">The message that should be up to 12 characters long</param>
        /// <returns>True if the pinpad acknowledges the request</returns>
        public abstract bool displayMessage(String msg);

        /// <summary>
        /// Displays the message for the timeperiod then returns to the signon message
        /// of the system if the pinpad is not being used by something else.
        /// </summary>
        /// <param name="msg">The 12 character long message</param>
        /// <returns>True if the pinpad acknowledges the request</returns>
        public abstract bool testPinPad(String msg);

        /// <summary>
        /// Test the connection to the pin pad.
        /// </summary>
        /// <returns>True if a response is received from the pin pad</returns>
        public abstract bool testPinPadConnection();

        /// <summary>
        /// Initializes the pin pad
        /// </summary>
        public abstract void initializePinPad();

        /// <summary>
        /// Gets a key from the keypad.
        /// </summary>
        /// <returns>The characters sent or null</returns>
        public abstract String getKey();

        /// <summary>
        /// Determines if the user is requesting a debit transaction or not
        /// </summary>
        /// <returns>True if the user is requesting a debit transaction
        /// or false if they are not or did not answer</returns>
        public abstract bool isDebit();

        /// <summary>
        /// Gets the pin from the pin pad given the amount to be debited from the accoun
        /// </summary>
        /// <param name="btnCancel">The cancel button</param>
        /// <param name="account">The account to use</param>
        /// <param name="amt">The amount to debit</param>
        /// <param name="strictDebit">
        /// if true the pin pad prompt will be shown regardless of whether it is a debit request or not.
        /// if false the system will prompt user if they want a debit first</param>
        /// <param name="isReturn">True if this is a return</param>
        /// <returns>The pin entered or null if none was entered</returns>
        public abstract String getPin(Button btnCancel, string account, bool strictDebit, bool isReturn, double amt);

        /// <summary>
        /// Forces a low level port open on pin pad
        /// </summary>
        public abstract void openPort();

        /// <summary>
        /// Forces a low level port close on pin pad
        /// </summary>
        public abstract void closePort();

        /// <summary>
        /// Resets the pinpad display to the normal display and prepares for next request
        /// </summary>
        public abstract void resetPinPad();

        /// <summary>
        /// Standard low level call to port
        /// </summary>
        /// <param name="btnCancel">The cancel button</param>
        /// <param name="account">The account to pass back</param>
        /// <param name="isReturn">True if this is a return or not</param>
        /// <param name="amt">The amount</param>
        /// <returns>The pin entered or null if the op was cancelled</returns>
        protected abstract String enterPin(Button btnCancel, string account, bool isReturn, double amt);

        /// <summary>
        /// Issue a beep to the pinpad
        /// </summary>
        protected abstract void beep();

        /// <summary>
        /// Called when the host is done with the pin pad. This should reset the pin pad, close the
        /// port and the screen should return to standard signon screen
        /// </summary>
        public abstract void hostDone();

        /// <summary>
        /// Returns the name of this pinpad
        /// </summary>
        /// <returns></returns>
        public abstract String getName();
    }
}
