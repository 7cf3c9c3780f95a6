/*
 * Holds a DisabledButtonMembrane and a Windows Forms control side by side as two public fields.
 */
using System.Windows.Forms;

// Button pair

namespace WinControls
{
    internal class ButtonPair
    {
        public DisabledButtonMembrane membrane;
        public System.Windows.Forms.Control control;
    }
}
