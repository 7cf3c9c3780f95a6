/*
 * A transparent, double-buffered user control with no drawing of its own: OnPaint passes the paint
 * event to the ActiveBackerControl set through the write-only ClientControl property. While no
 * client is set, OnPaint draws nothing.
 */
using System.Windows.Forms;

namespace WinControls
{
    class DisabledButtonMembrane : System.Windows.Forms.UserControl
    {
        private ActiveBackerControl m_pClientControl;

        public DisabledButtonMembrane()
        {
            // If a style call throws, the finally disposes the half-built control before the
            // exception leaves the constructor.
            bool bSuccessful = false;
            try
            {
                SetStyle(ControlStyles.DoubleBuffer, true);
                SetStyle(ControlStyles.AllPaintingInWmPaint, true);
                SetStyle(ControlStyles.UserPaint, true);
                SetStyle(ControlStyles.SupportsTransparentBackColor , true);

                BackColor = System.Drawing.Color.Transparent;

                bSuccessful = true;
            }
            finally
            {
                if (bSuccessful == false)
                    Dispose(true);
            }

        }

        public ActiveBackerControl ClientControl
        {
            set
            {
                m_pClientControl = value;

            }
        }

        protected override void OnPaint(System.Windows.Forms.PaintEventArgs pe)
        {
            ActiveBackerControl pC;
            pC = m_pClientControl;
            if (pC != null)
                pC.PerformDraw(pe);

        }
    }
}
