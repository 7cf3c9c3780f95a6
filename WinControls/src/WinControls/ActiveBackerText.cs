using System.Drawing;
using System.Windows.Forms;

namespace WinControls
{
    // Summary:
    //     Button that draws its text over the button picture.
    public class ActiveBackerText : ActiveBackerButton
    {
        // Summary:
        //     Default constructor.
        public ActiveBackerText() : base()
        {
        }

        // Called to set Text from the Parent window
        public override string Text
        {
            set {
                base.Text = value;

				this.Invalidate();
			}
        }

        protected override void OnPaint(PaintEventArgs pe)
        {
            base.OnPaint(pe);

			Rectangle bounds = ClientRectangle;
			RectangleF rc = new RectangleF(bounds.Left, bounds.Top, bounds.Width, bounds.Height);
			if(Region != null)
			{
				// With a Region, the text is placed in the region's bounding box.
				rc = Region.GetBounds(pe.Graphics);
			}

			// A new font, brush and format are created on every paint and disposed when it ends.
			using Font pFont = new System.Drawing.Font("Arial", 7);
			using Brush pBrush = new SolidBrush(Color.White);

			using StringFormat format = new StringFormat(StringFormatFlags.NoWrap);

			format.Alignment = StringAlignment.Near;
			format.LineAlignment = StringAlignment.Center;
			format.Trimming		= StringTrimming.EllipsisCharacter;
			
			pe.Graphics.DrawString(Text, pFont, pBrush, rc, format);
        }
    }
}
