/*
 * Draws a button from one of four caller-supplied bitmaps, chosen each time it paints. The choice
 * depends on whether the button is enabled, whether the cursor lies strictly inside its bounds,
 * and whether only the left mouse button is down. Mouse enter and leave just invalidate the
 * control, so the state is read fresh in the paint handler and no flags are stored. Setting an
 * image property only stores the reference; the button shows it at its next repaint.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using Microsoft.VisualC;

namespace IdeasOrganiserButton
{
    public class IdeasOrganiserButton : System.Windows.Forms.Button
    {
        public IdeasOrganiserButton()
        {

            // The handlers are wired inside try so that, if wiring throws, the finally block
            // disposes the half-built control before the exception leaves the constructor.
            bool bSucceeded = false;
            try
            {
                this.Paint += new PaintEventHandler(MyPaint);
                this.MouseEnter +=new EventHandler(MyEnterLeave);
                this.MouseLeave += new EventHandler(MyEnterLeave);

                bSucceeded = true;
            }
            finally
            {
                if (!bSucceeded)
                    base.Dispose(true);
            }
        }

        public System.Drawing.Bitmap upImage
        {
            set
            {
                m_UpImage = value;
            }
            get
            {
                return m_UpImage;
            }
        }

    public System.Drawing.Bitmap downImage
        {
            set
            {
                m_DownImage = value;
            }
            get
            {
                return m_DownImage;
            }
        }

    public System.Drawing.Bitmap disabledImage
        {
            set
            {
                m_DisabledImage = value;
            }
            get
            {
                return m_DisabledImage;
            }
        }

    public System.Drawing.Bitmap overImage
        {
            set
            {
                m_OverImage = value;
            }
            get
            {
                return m_OverImage;
            }
        }

        /// <summary>
        /// Repaints on both enter and leave, because MyPaint picks the hover or plain image by
        /// reading the cursor position when it runs.
        /// </summary>
        void MyEnterLeave(Object sender, EventArgs e)
        {
            this.Invalidate();
        }

        void MyPaint(Object sender, PaintEventArgs e)
        {
            // A disabled button always uses disabledImage, even when the cursor is over it.
            Bitmap b = disabledImage;

            if (Enabled)
            {
                Point mousePos =  Control.MousePosition;
                Point ourPos = PointToClient(mousePos);

                // The bounds test is strict on every edge, so a cursor on column 0 or row 0 counts
                // as outside. For example, with Width 100, X = 0 gives upImage, while X = 1 is
                // inside.
                if (ourPos.X > 0 && ourPos.X < Width && ourPos.Y > 0 && ourPos.Y < Height)
                {
                    // Equality means the left button must be the only one held: Left plus Right
                    // together falls through to the hover or up image.
                    if (Control.MouseButtons == MouseButtons.Left)
                    {
                        b = downImage;
                    }
                    else if (overImage != null)
                    {
                        b = overImage;
                    }
                    else
                    {
                        b = upImage;
                    }
                }
                else
                {
                    b = upImage;
                }
            }

            // If the chosen bitmap is null, for example when downImage is unset and the button is
            // pressed, no image is drawn. Otherwise the bitmap is drawn at the top-left at its own
            // size and is not scaled to the button.
            if (b != null)
                e.Graphics.DrawImage(b, 0, 0, b.Width, b.Height);
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
        {
            if (disposing)
            {
                try
                {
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
        }

        private System.Drawing.Bitmap m_UpImage;
        private System.Drawing.Bitmap m_DownImage;
        private System.Drawing.Bitmap m_DisabledImage;
        private System.Drawing.Bitmap m_OverImage;
    }
}
