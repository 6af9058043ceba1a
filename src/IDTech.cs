/*
 * Builds a CipMSR bound to a text box and two fixed codes.
 */
using System.Windows.Forms;

namespace cyredex
{
    class IDTech : CipMSR
    {
        public IDTech(TextBox swipeField) : base(swipeField, "0ACD", "0500") { }
    }
}
