/*
 * Implements a toolbar button with a checked flag that selects its dormant bitmap. When the button
 * is checked and has no selected bitmap, it darkens its whole face with a translucent overlay. It
 * holds an unmanaged handler pointer that HasHandler tests and Dispose clears without freeing it.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace WinControls
{
    public partial class ActiveBackerToolbarButton : ActiveBackerButton
    {
	    /// <summary>
	    /// This is an unmanaged pointer, so every member that touches it needs unsafe code; null
	    /// means there is no handler.
	    /// </summary>
	    unsafe private MixerFront.IButtonHandler* m_pHandler;
        private Boolean m_bChecked = false;	// if found then it's checked

        public ActiveBackerToolbarButton() : base()
        {
        }// ActiveBackerToolbarButton()

        public Boolean Checked
        {
            get { return(m_bChecked); }
            // Changing Checked repaints at once.
            set { m_bChecked = value; Invalidate(); }
        }// get/set Checked

	    unsafe public Boolean HasHandler()
	    {
		    return (null != m_pHandler);
	    }// Boolean HasHandler()

        protected override void OnPaint(PaintEventArgs pe)
        {
            base.OnPaint(pe);
            // A checked button with no selected bitmap gets a black fill at alpha 128 over the
            // client area, or over the region's bounds if a region is set.
            if ((m_bChecked) && (BmpSel() == null))
            {
                using SolidBrush b = new SolidBrush(Color.FromArgb(128, 0, 0, 0));
                Rectangle rc = ClientRectangle;
                RectangleF rf = new RectangleF(rc.Left, rc.Top, rc.Width, rc.Height);
                if (Region != null)
                {
                    rf = Region.GetBounds(pe.Graphics);
                }
                pe.Graphics.FillRectangle(b, rf);
            }
        }// void OnPaint(PaintEventArgs pe)

        protected override Bitmap BitmapForDrawing()
        {
            Bitmap bmp = null;
            // Hot and disabled pick their own bitmaps whether checked or not. Dormant and any
            // unlisted state show the on bitmap only when checked and no bitmap otherwise. Both
            // pressed states show the selected bitmap.
            switch (State)
            {
                case StateType.state_hot:
                    bmp = BmpHot();
                    break;

                case StateType.state_disabled:
                    bmp = BmpDis();
                    break;

                default:
                case StateType.state_dormant:
                    if (m_bChecked)
                    {
                        bmp = BmpOn();
                    }
                    break;

                case StateType.state_pressed_cold:
                case StateType.state_pressed_hot:
                    bmp = BmpSel();
                    break;
            }
            return bmp;
        }// Bitmap BitmapForDrawing()

        // The destructor's body. The handler belongs to the host, which frees it, so the button
        // only lets go of it; the bitmaps belong to the backer.
        unsafe private void Killer()
        {
            m_pHandler = null;
        }// void Killer()

        /// <summary>
        /// Dispose(true) clears the pointer, then disposes the base in a finally block.
        /// </summary>
        protected override void Dispose(Boolean b)
        {
            if (b)
            {
                try
                {
                    Killer();
                }
                finally
                {
                    base.Dispose(true);
                }
            }
            else
            {
                base.Dispose(false);
            }
        }// Dispose(Boolean b)

    }// ActiveBackerToolbarButton
}
