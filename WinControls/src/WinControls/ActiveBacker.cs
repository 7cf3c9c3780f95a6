using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.Resources;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace WinControls
{
	// Summary:
	//     This class provided to manage complex picture element: it loads the
	//     background images from resources, scales them to the screen DPI and
	//     attaches them to a strip control.
    internal partial class ActiveBacker : IDisposable
    {
        // Summary:
        //     Create a active backer
		//
		// Parameters:
        //   strResHot:
        //     The hot resource image
		//
		//   strResCold:
		//     The cold resource image
        //
        //   strResMask:
        //     The mask image for regions
        //
        //   strResDisabled:
        //     The disabled image for specific element
        //
        //   strResSelected:
		//     The selected image for specific element
		//
        //   strBackSelected:
        //     The complete selected image element
        //
        //   strResOn:
        //     The on image for specific element
		//
        //   strResHalfOn:
        //     The half on image for specific element
		public void Create(string strResHot, string strResCold, string strResMask, string strResDisabled, string strResSelected, string strBackSelected, string strResOn, string strResHalfOn)
		{
			// Regions are built before the cold and selected images are loaded, so a failure while
			// building regions leaves both image fields untouched.
			this.CreateRegions(strResHot, strResMask, strResDisabled, strResSelected, strResOn, strResHalfOn);
			Image bmpCold;
            Image bmpSelected;
		
			// A null name leaves the cold image null; AttachView then gives the strip no
			// background and a 0 by 0 size.
			if (strResCold != null) 
				bmpCold = ActiveBacker.CreateResBitmap(strResCold, true);
            else
                bmpCold = null;
            
			// The backer owns this image and disposes it in DestroyMembers, so a strip it was
			// attached to must not keep drawing it after Dispose.
			m_pBmpCold = bmpCold;

			if (strBackSelected != null)
				bmpSelected = ActiveBacker.CreateResBitmap(strBackSelected, true);
			else
                bmpSelected = null;
            
			m_pBmpSelected = bmpSelected;
		}

        // Summary:
        //     Create a active backer
        //
        // Parameters:
        //   strResHot:
        //     The hot resource image
        //
        //   strResCold:
        //     The cold resource image
        //
        //   strResMask:
        //     The mask image for regions
        //
        //   strResDisabled:
        //     The disabled image for specific element
        //
        //   strResSelected:
        //     The selected image for specific element
        //
        //   strBackSelected:
        //     The complete selected image element
		public void Create(string strResHot, string strResCold, string strResMask, string strResDisabled, string strResSelected, string strBackSelected)
		{
			// This overload passes null for the on and half-on names, so those images are never
			// created.
			this.Create(strResHot, strResCold, strResMask, strResDisabled, strResSelected, strBackSelected, null, null);
		}

        // Summary:
        //     The method used to find and return correspond bitmap if scaling requered
		//
		// Parameters:
		//   strRes:
		//     The resource name.
		//
		//   bInterpolate:
		//     Indicate if interpolation should be used during conversion
		//
		//
		// Returns:
        //     The new scaled bitmap
		private static Image CreateResBitmap(string strRes, bool bInterpolate)
		{

			if (strRes == null)
			{
                return null;
			}
            // Returns null when the resource is missing or is not an Image; that null is passed
            // through unscaled.
            Image image = new ResourceManager(typeof(ActiveBacker)).GetObject(strRes) as Image;
            if(null != image)
			{
				int xdpi = MixerWindow.WindowsXDPI();
				int ydpi = MixerWindow.WindowsYDPI();

				// At the 96 DPI baseline the resource image is returned as it is, with no copy
				// made.
				if( xdpi != 96 || ydpi!= 96)
				{	
					double xkf;
					double ykf;
					Graphics graph;
					
					// The scale factor is the DPI over 96, for example 144 DPI gives 1.5, so a 40
					// by 20 image becomes 60 by 30.
					xkf = (double)xdpi / 96.0d;
					ykf = (double)ydpi / 96.0d;

					// Rounding rather than truncating keeps odd sizes, for example 25 * 1.25 =
					// 31.25 becomes 31 and 13 * 1.5 = 19.5 becomes 20.
					int nWidth	= (int) Math.Round(image.Width * xkf);
					int nHeight	= (int) Math.Round(image.Height * ykf);

					// The new bitmap keeps the source pixel format so transparency in the source
					// survives the copy.
					// An indexed format, which Graphics cannot draw into, becomes 32-bit ARGB.
					Image imageNew = new Bitmap(nWidth, nHeight, ((image.PixelFormat & PixelFormat.Indexed) != 0) ? PixelFormat.Format32bppArgb : image.PixelFormat);
					graph = Graphics.FromImage(imageNew);
					graph.InterpolationMode = (bInterpolate ? System.Drawing.Drawing2D.InterpolationMode.HighQualityBicubic : System.Drawing.Drawing2D.InterpolationMode.NearestNeighbor);
					// The transform scales the source rectangle drawn next, which is given in
					// unscaled source pixels, up to the size of the new bitmap.
					graph.ScaleTransform((float)xkf, (float)ykf);

					Rectangle rect = new Rectangle(0,0, image.Width, image.Height);
					graph.DrawImage(image, rect, rect, GraphicsUnit.Pixel);
					graph.Dispose();
					// The source image is disposed and replaced, so the caller owns only the
					// scaled copy.
					image.Dispose();
					image = imageNew;
				}
			}
			return image;
		}

        // Summary:
        //     Attaches the backer images to the client control
        //
        // Parameters:
        //   client:
        //     The control attached to this active backer
		public void AttachView(BaseStrip client)
		{
			if(client != null)
			{
				// AutoScaleMode is turned off because the images are already scaled to DPI; form
				// scaling would resize the strip a second time.
				client.AutoScaleMode = AutoScaleMode.None;
				client.BackgroundImage = this.m_pBmpCold;
				client.SelectedImage = this.m_pBmpSelected;
				// The strip is sized exactly to its background image, or to 0 by 0 when there is
				// none.
				Size sz = (client.BackgroundImage != null) ? client.BackgroundImage.Size : new Size(0,0);
				client.Size = sz;
				client.Anchor = AnchorStyles.Left | AnchorStyles.Top;
			}
		}

        // Summary:
        //     Gives a control its place in the strip: the rectangle of its colour in the mask
        //     becomes its bounds and, moved to the control's own coordinates, its region, and an
        //     ActiveBackerButton gets the parts of the hot, disabled, selected, on and half-on
        //     images under that rectangle to draw in its states. A colour the mask does not hold
        //     leaves the control as it is.
        //
        // Parameters:
        //   pControl:
        //     The control, a child of the strip this backer is attached to
        //
        //   col:
        //     Its colour in the mask
		public void AttachControl(Control pControl, Color col)
		{
			if (pControl == null || m_buttons == null)
				return;

			for (int i = 0; i < m_buttons.Length; i = i + 1)
			{
				ActiveBacker.Button button = m_buttons[i];
				// Colours are compared by their ARGB value, so a colour made with FromArgb matches
				// the pixel colour read from the mask.
				if (button != null && button.col != null && ((Color)button.col).ToArgb() == col.ToArgb())
				{
					Rectangle r = button.rButton;
					pControl.Bounds = r;
					// Each control gets its own copy of the region: a control's Region is in its
					// client coordinates, and every strip sharing this backer attaches its own
					// controls.
					Region region = button.region.Clone();
					region.Translate(-r.Left, -r.Top);
					pControl.Region = region;

					ActiveBackerButton pButton = pControl as ActiveBackerButton;
					if (pButton != null)
					{
						// The bitmaps stay owned by the backer; the button only draws them.
						pButton.SetHotBitmap(button.bmpHot);
						pButton.SetDisabledBitmap(button.bmpDisabled);
						pButton.SetSelectedBitmap(button.bmpSelected);
						pButton.SetOnBitmap(button.bmpOn);
						pButton.SetHalfOnBitmap(button.bmpHalfOn);
					}
					return;
				}
			}
		}

        // Summary:
        //     Reads the mask: every colour in it (transparent pixels aside) becomes one button
        //     with the region its pixels cover, their bounding rectangle and the parts of the
        //     other images under that rectangle. A missing mask leaves the backer without
        //     buttons.
        //
        // Parameters:
        //   strResHot, strResDisabled, strResSelected, strResOn, strResHalfOn:
        //     The images cut up for the buttons' states; any of them may be null
        //
        //   strResMask:
        //     The mask image
		private void CreateRegions(string strResHot, string strResMask, string strResDisabled, string strResSelected, string strResOn, string strResHalfOn)
		{
			// The mask is scaled without interpolation, so its colours stay exactly as drawn.
			Bitmap bmpMask = ActiveBacker.CreateResBitmap(strResMask, false) as Bitmap;
			if (bmpMask == null)
				return;

			List<ActiveBacker.Button> buttons = new List<ActiveBacker.Button>();
			Dictionary<int, ActiveBacker.Button> byColour = new Dictionary<int, ActiveBacker.Button>();
			Dictionary<int, List<Rectangle>> runs = new Dictionary<int, List<Rectangle>>();

			int nWidth = bmpMask.Width;
			int nHeight = bmpMask.Height;
			int[] row = new int[nWidth];
			BitmapData data = bmpMask.LockBits(new Rectangle(0, 0, nWidth, nHeight), ImageLockMode.ReadOnly, PixelFormat.Format32bppArgb);
			try
			{
				for (int y = 0; y < nHeight; y = y + 1)
				{
					Marshal.Copy(new IntPtr(data.Scan0.ToInt64() + (long)y * data.Stride), row, 0, nWidth);
					int x = 0;
					while (x < nWidth)
					{
						int argb = row[x];
						int xStart = x;
						while (x < nWidth && row[x] == argb)
							x = x + 1;
						// Fully transparent pixels are the mask's background.
						if (((argb >> 24) & 0xFF) == 0)
							continue;

						ActiveBacker.Button button;
						List<Rectangle> list;
						Rectangle run = new Rectangle(xStart, y, x - xStart, 1);
						if (!byColour.TryGetValue(argb, out button))
						{
							button = new ActiveBacker.Button();
							button.col = Color.FromArgb(argb);
							button.rButton = run;
							byColour.Add(argb, button);
							buttons.Add(button);
							list = new List<Rectangle>();
							runs.Add(argb, list);
						}
						else
						{
							button.rButton = Rectangle.Union(button.rButton, run);
							list = runs[argb];
						}
						// A run right under the same run of the row above extends it, so a filled
						// rectangle ends as one rectangle.
						int last = list.Count - 1;
						if (last >= 0 && list[last].Left == run.Left && list[last].Width == run.Width && list[last].Bottom == y)
						{
							Rectangle grown = list[last];
							grown.Height = grown.Height + 1;
							list[last] = grown;
						}
						else
							list.Add(run);
					}
				}
			}
			finally
			{
				bmpMask.UnlockBits(data);
				bmpMask.Dispose();
			}

			Image bmpHot = ActiveBacker.CreateResBitmap(strResHot, true);
			Image bmpDisabled = ActiveBacker.CreateResBitmap(strResDisabled, true);
			Image bmpSelected = ActiveBacker.CreateResBitmap(strResSelected, true);
			Image bmpOn = ActiveBacker.CreateResBitmap(strResOn, true);
			Image bmpHalfOn = ActiveBacker.CreateResBitmap(strResHalfOn, true);
			try
			{
				foreach (ActiveBacker.Button button in buttons)
				{
					Region region = new Region();
					region.MakeEmpty();
					foreach (Rectangle r in runs[((Color)button.col).ToArgb()])
						region.Union(r);
					button.region = region;
					button.bmpHot = ActiveBacker.CutBitmap(bmpHot, button.rButton);
					button.bmpDisabled = ActiveBacker.CutBitmap(bmpDisabled, button.rButton);
					button.bmpSelected = ActiveBacker.CutBitmap(bmpSelected, button.rButton);
					button.bmpOn = ActiveBacker.CutBitmap(bmpOn, button.rButton);
					button.bmpHalfOn = ActiveBacker.CutBitmap(bmpHalfOn, button.rButton);
				}
			}
			finally
			{
				// Only the cut parts are kept; the whole images are freed here.
				if (bmpHot != null) bmpHot.Dispose();
				if (bmpDisabled != null) bmpDisabled.Dispose();
				if (bmpSelected != null) bmpSelected.Dispose();
				if (bmpOn != null) bmpOn.Dispose();
				if (bmpHalfOn != null) bmpHalfOn.Dispose();
			}
			m_buttons = buttons.ToArray();
		}

		// The part of an image under a rectangle, as a bitmap of the rectangle's size; null
		// when there is no image.
		private static Bitmap CutBitmap(Image image, Rectangle r)
		{
			if (image == null)
				return null;
			Bitmap part = new Bitmap(r.Width, r.Height, PixelFormat.Format32bppArgb);
			using (Graphics graph = Graphics.FromImage(part))
			{
				graph.DrawImage(image, new Rectangle(0, 0, r.Width, r.Height), r, GraphicsUnit.Pixel);
			}
			return part;
		}

        private ActiveBacker.Button[] m_buttons;

        private System.Drawing.Image m_pBmpCold;

        private System.Drawing.Image m_pBmpSelected;

        public ActiveBacker()
        {
            this.m_buttons = null;
        }

        private void DestroyMembers()
        {
            if (this.m_pBmpCold != null)
            {
                this.m_pBmpCold.Dispose();
                this.m_pBmpCold = null;
            }
            if (this.m_pBmpSelected != null)
            {
                this.m_pBmpSelected.Dispose();
                this.m_pBmpSelected = null;
            }
            // Each button is disposed and its slot cleared before the array is dropped, so a
            // second call finds nothing left to free.
            if (this.m_buttons != null)
            {
                for (int i = 0; i < this.m_buttons.Length; i = i + 1)
                {
                    ActiveBacker.Button button = this.m_buttons[i];
                    if (button != null)
                    {
                        button.Dispose();
                        this.m_buttons[i] = null;
                    }
                }
                this.m_buttons = null;
            }
        }

        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                this.DestroyMembers();
            }
        }

        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }

        private class Button : IDisposable
        {
            public System.Drawing.Region region;
            /// <summary>
            /// col is kept as a boxed value so that null can mean no colour was set.
            /// </summary>
            public System.ValueType col;
            public System.Drawing.Bitmap bmpHot;
            public System.Drawing.Bitmap bmpDisabled;
            public System.Drawing.Bitmap bmpSelected;
            public System.Drawing.Bitmap bmpOn;
            public System.Drawing.Bitmap bmpHalfOn;
            public System.Drawing.Rectangle rButton;
            public Button()
            {
                this.region = null;
                this.col = null;
                this.bmpHot = null;
                this.bmpDisabled = null;
                this.bmpSelected = null;
                this.bmpOn = null;
                this.bmpHalfOn = null;
            }
            private void DestroyMembers()
            {
                if (this.region != null)
                {
                    this.region.Dispose();
                    this.region = null;
                }
                if (this.bmpHot != null)
                {
                    this.bmpHot.Dispose();
                    this.bmpHot = null;
                }
                if (this.bmpDisabled != null)
                {
                    this.bmpDisabled.Dispose();
                    this.bmpDisabled = null;
                }
                if (this.bmpSelected != null)
                {
                    this.bmpSelected.Dispose();
                    this.bmpSelected = null;
                }
                if (this.bmpOn != null)
                {
                    this.bmpOn.Dispose();
                    this.bmpOn = null;
                }
                if (this.bmpHalfOn != null)
                {
                    this.bmpHalfOn.Dispose();
                    this.bmpHalfOn = null;
                }
            }
            protected virtual void Dispose(bool disposing)
            {
                if (disposing)
                {
                    this.DestroyMembers();
                }
            }
            public void Dispose()
            {
                this.Dispose(true);
                GC.SuppressFinalize(this);
            }
        }
    }
}
