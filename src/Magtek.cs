/*
 * A CipMSR reader over a swipe text box with two fixed code strings.
 */
using cyredex;
using System.Windows.Forms;

namespace cyredex
{
    internal class Magtek : CipMSR
    {
        public Magtek(TextBox swipeField)
            : base(swipeField, "0801", "0002")
        {

        }
    }
}
