using System;
using System.Drawing;
using System.Resources;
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
					Image imageNew = new Bitmap(nWidth, nHeight, image.PixelFormat);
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
