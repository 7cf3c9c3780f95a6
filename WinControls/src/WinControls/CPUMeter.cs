/*
 * A scrolling history graph. Each AddSample draws a one-pixel column for a value from 0 to 1 into
 * an off-screen bitmap twice the control's width. The paint handler shows a control-wide window of
 * that bitmap, so the newest column is at the right edge. A resize to a positive client size
 * creates a new bitmap, which clears the history and resets the write offset.
 */
namespace WinControls
{
    using System;
    using System.Drawing;
    using System.Runtime.CompilerServices;
    using System.Windows.Forms;
    using Microsoft.VisualC;
    using CppRuntime;
    using MixerFront;
    
    public class CPUMeter : System.Windows.Forms.UserControl
    {
        /// <summary>
        /// If a setup step throws, the control is disposed before the exception leaves the
        /// constructor.
        /// </summary>
        public CPUMeter()
        {
            this.m_pBmp = null;
            bool fPublished = false;
            try
            {
                this.InitializeComponent();
                this.SetStyle(ControlStyles.DoubleBuffer, true);
                this.SetStyle(ControlStyles.AllPaintingInWmPaint, true);
                this.SetStyle(ControlStyles.UserPaint, true);
                this.Paint += new PaintEventHandler(this.HandlePaint);
                fPublished = true;
            }
            finally
            {
                if (!fPublished)
                {
                    base.Dispose(true);
                }
            }
        }
        
        /// <summary>
        /// Samples that arrive before the first qualifying resize are dropped. Each column is
        /// written at m_nOffset and again at m_nOffset + Width, so the window HandlePaint shows is
        /// contiguous. For example, with Width 32 and offset 5, columns 5 and 37 are written and
        /// the offset becomes 6; the paint then shows columns 6 to 37, with 37 at the right edge.
        /// </summary>
        public void AddSample(double dSample)
        {
            Bitmap pBmp = this.m_pBmp;
            if ((pBmp != null))
            {
                Graphics g = Graphics.FromImage(pBmp);
                // SourceCopy makes the transparent fill replace the old column instead of blending
                // over it.
                g.CompositingMode = System.Drawing.Drawing2D.CompositingMode.SourceCopy;
                Color backColorBrushBase = Color.Transparent;
                Color foreColorBrushBase = Color.Red;
                Color foreColorBrushEnd = Color.Green;
                Point p0 = new Point(0, 0);
                Point p1 = new Point(0, this.ClientSize.Height);
                Brush foreColorBrush = new System.Drawing.Drawing2D.LinearGradientBrush(p0, p1, foreColorBrushBase, foreColorBrushEnd);
                Brush backColorBrush = new System.Drawing.SolidBrush(backColorBrushBase);
                // The bar rises from the bottom by dSample of the height: with height 32 and a
                // sample of 0.25, it starts at y 24 and is 8 pixels high. The gradient spans the
                // full height, from red at the top to green at the bottom, so only tall bars reach
                // the red.
                RectangleF rect1 = new RectangleF(0, ((float)((this.ClientSize.Height * (1 - dSample)))), 1, ((float)((this.ClientSize.Height * dSample))));
                RectangleF rect0 = new RectangleF(0, 0, 1, this.ClientSize.Height);
                rect1.Offset(this.m_nOffset, 0);
                rect0.Offset(this.m_nOffset, 0);
                g.FillRectangle(backColorBrush, rect0);
                g.FillRectangle(foreColorBrush, rect1);
                rect1.Offset(this.ClientSize.Width, 0);
                rect0.Offset(this.ClientSize.Width, 0);
                g.FillRectangle(backColorBrush, rect0);
                g.FillRectangle(foreColorBrush, rect1);
                foreColorBrush.Dispose();
                backColorBrush.Dispose();
                g.Dispose();
                this.m_nOffset = (this.m_nOffset + 1);
                // Wrapping at Width keeps the second copy, at offset + Width, inside the bitmap's
                // last column.
                if ((this.m_nOffset >= this.ClientSize.Width))
                {
                    this.m_nOffset = 0;
                }
                this.Invalidate();
            }
        }
        
        /// <summary>
        /// Stretches the double-width bitmap to 2×Width and shifts it left by the offset, so the
        /// newest column sits at the right edge.
        /// Draws nothing until a resize has created the bitmap.
        /// </summary>
        private void HandlePaint(object pSender, PaintEventArgs e)
        {
            Rectangle r = this.ClientRectangle;
            r.Width = (this.ClientSize.Width << 1);
            r.Offset(-this.m_nOffset, 0);
            if ((this.m_pBmp != null))
            {
                e.Graphics.DrawImage(this.m_pBmp, r);
            }
        }
        
        private void InitializeComponent()
        {
            this.Name = "CPUMeter";
            this.Size = new System.Drawing.Size(32, 32);
            this.Resize += new System.EventHandler(this.CPUMeter_Resize);
        }
        
        /// <summary>
        /// A zero width or height keeps the old bitmap instead of creating an empty one.
        /// </summary>
        private void CPUMeter_Resize(object sender, System.EventArgs e)
        {
            if (((this.ClientSize.Width > 0) 
                        && (this.ClientSize.Height > 0)))
            {
                Bitmap bmp = new Bitmap((this.ClientSize.Width << 1), this.ClientSize.Height, System.Drawing.Imaging.PixelFormat.Format32bppArgb);
                if ((this.m_pBmp != null))
                {
                    this.m_pBmp.Dispose();
                }
                this.m_pBmp = bmp;
                Graphics g = Graphics.FromImage(bmp);
                g.Clear(Color.Transparent);
                g.Dispose();
                this.m_nOffset = 0;
            }
        }
        
        private Bitmap m_pBmp;
        
        private int m_nOffset;
    }
}
