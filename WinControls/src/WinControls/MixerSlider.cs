/*
 * A horizontal slider control that maps a double value between Min and Max onto a thumb position
 * across a track strip, and lets the user drag it with the left mouse button. Mouse handlers turn
 * cursor points into values through PointToValue, and RecalcThumb turns the value back into the
 * thumb rectangle, invalidating only the area that moved. OnPaint draws the tracker hook and then
 * the thumb. A drag raises SlideStart, throttled SlideContinue events and SlideEnd, while a
 * tooltip shows the formatted value near the cursor. An optional sticky point holds the value
 * while the thumb is over a narrow band, and a double click resets the value to it.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Imaging;
using System.Drawing.Drawing2D;

namespace WinControls
{
	public class MixerSlider : ActiveBackerContinuousControl
	{
		public MixerSlider (int nID)
		{
			// The ID is copied into every SliderEventArgs this slider raises, so handlers can tell
			// sliders apart; the parameterless constructor uses -1.
			m_nID = nID;
			
			m_tooltip = null;
			m_pThumbBmp = null;
			m_pThumbBmpHot = null;
			// These fields are set before ConstructSlider because its ThumbBmp assignment runs
			// RecalcThumb, which divides by Max minus Min; Min is left at its default of zero.
			m_dVal = 0.5;
			m_dMax = 1.0;
			m_nGranularity = 128;
			
			try
			{
				ConstructSlider();
			}
			catch (Exception)
			{
				// If construction fails, the base control is disposed before the exception is
				// rethrown.
				base.Dispose(true);
				throw;
			}
		}

		public MixerSlider ()
		{
			m_nID = -1;
			
			m_tooltip = null;
			m_pThumbBmp = null;
			m_pThumbBmpHot = null;
			m_dVal = 0.5;
			m_dMax = 1.0;
			m_nGranularity = 128;
			
			try
			{
				ConstructSlider();
			}
			catch (Exception)
			{
				base.Dispose(true);
				throw;
			}
		}

		private void ConstructSlider ()
		{
			InitializeComponent();
			
			SetStyle(ControlStyles.DoubleBuffer | ControlStyles.AllPaintingInWmPaint | ControlStyles.UserPaint | ControlStyles.ResizeRedraw, true);

			// register handlers
			MouseDown += new MouseEventHandler(MixerSlider_MouseDown);
			MouseMove += new MouseEventHandler(MixerSlider_MouseMove);
			MouseUp += new MouseEventHandler(MixerSlider_MouseUp);
			MouseDoubleClick += new MouseEventHandler(MixerSlider_MouseDoubleClick);
			MouseEnter += new System.EventHandler(MixerSlider_MouseEnter);
			Resize += new System.EventHandler(MixerSlider_Resize);
			
			// load in some images (use defaults, then override it)
			System.Resources.ResourceManager res = new System.Resources.ResourceManager(typeof(WinControls.ActiveBacker));
			// Either image may come back null if the resource is missing; DrawThumb then paints a
			// gradient and ThumbSize uses a 10-pixel-wide default.
			ThumbBmp = res.GetObject("ThumbOff") as Image;
			ThumbBmpHot = res.GetObject("ThumbOn") as Image;

			// create some tooltip shizzle
			m_tooltip = new ToolTip();
			m_tooltip.AutomaticDelay = 500;
			m_tooltip.UseAnimation = false;
			m_tooltip.UseFading = false;
			m_toolstring = "";
			m_tooltip.ShowAlways = true;
			UpdateToolTip(null, false);
		}
		private void DestroyToolTip ()
		{
			// dispose of the tooltip
			if (m_tooltip != null)
				m_tooltip.Dispose();
			m_tooltip = null;
		}
		
		
		/* API ------------ */
		public override double Value
		{
			get
			{
				return m_dVal;
			}
			set
			{
				// The value is stored as given, with no clamp to Min and Max; only PointToValue
				// clamps.
				m_dVal = value;
				RecalcThumb();
				UpdateToolTip(null, false);
			}
		}
		
		public double Min
		{
			get
			{
				return m_dMin;
			}
			set
			{
				m_dMin = value;
				RecalcThumb();
			}
		}
		
		public double Max
		{
			get
			{
				return m_dMax;
			}
			set
			{
				m_dMax = value;
				RecalcThumb();
			}
		}
		public override double StickValue
		{
			get
			{
				return m_dStickPoint;
			}
			set
			{
				m_dStickPoint = value;
				// Setting a stick value also turns stickiness on.
				m_bIsSticky = true;
				RecalcStickPoint();
			}
		}
		public int Granularity
		{
			get
			{
				return m_nGranularity;
			}
			set
			{
				m_nGranularity = value;
			}
		}
		public Image ThumbBmp
		{
			get
			{
				return m_pThumbBmp;
			}
			set
			{
				m_pThumbBmp = value;
				RecalcThumb();
			}
		}
		
		public Image ThumbBmpHot
		{
			get
			{
				return m_pThumbBmpHot;
			}
			set
			{
				m_pThumbBmpHot = value;
				Invalidate();
			}
		}
		
		public bool Sticky
		{
			get
			{
				return m_bIsSticky;
			}
			set
			{
				m_bIsSticky = value;
				// The band is recomputed only when stickiness is on; when it is off, IsLocked
				// ignores the stale band.
				RecalcStickPoint();
			}
		}
		
		
		/* handlers --------- */
		private void MixerSlider_MouseDown (System.Object sender, MouseEventArgs e)
		{
			if ((e.Button == MouseButtons.Left) && (m_bDragging == false))
			{
				Point p = new Point(e.X, e.Y);

				// A click on the thumb keeps the grab point's offset inside the thumb, so the
				// thumb does not jump. A click elsewhere first moves the thumb so that its centre
				// is under the cursor, then uses half the thumb width as the offset.
				if (m_rThumb.Contains(p))
					m_szOffset = new Size(e.X - m_rThumb.Left, 0);
				else
				{
					Point pt = new Point((int)(e.X - (m_rThumb.Width / 2.0)), e.Y);
					m_dVal = PointToValue(pt);
					RecalcThumb();
					UpdateToolTip(e, true);
					m_szOffset = new Size((int)(m_rThumb.Width / 2.0), 0);
				}
					
				m_bDragging = true;
				
				BeginAdjust(e);
				RaiseSlideStart(this, new SliderEventArgs(m_nID, Value));
				m_dValLastRaised = m_dVal;
			}
		}
		
		private void MixerSlider_MouseMove (System.Object sender, MouseEventArgs e)
		{
			if (m_bDragging == true)
			{
				ContinueAdjust(e);
				
				if (m_nGranularity > 0)
				{
					// A continue event fires only when the value has moved at least one
					// granularity step since the last event. For example, with Min 0, Max 1 and
					// granularity 128, the step is about 0.0078. A granularity of zero or less
					// suppresses continue events.
					if (Math.Abs(m_dValLastRaised - m_dVal) >= ((m_dMax - m_dMin) / m_nGranularity))
					{
						RaiseSlideContinue(this, new SliderEventArgs(m_nID, Value));
						m_dValLastRaised = m_dVal;
					}
				}
			}
		}
		
		private void MixerSlider_MouseUp (System.Object sender, MouseEventArgs e)
		{
			if (e.Button == MouseButtons.Left)
			{
				m_bDragging = false;
				
				EndAdjust(e);
				RaiseSlideEnd(this, new SliderEventArgs(m_nID, Value));
				m_dValLastRaised = m_dVal;
				m_szOffset = new Size(0, 0);
			}
		}
		
		private void MixerSlider_MouseDoubleClick (System.Object sender, MouseEventArgs e)
		{
			// may have gotten this event in lieu of a mousedown/up pair
			// be safe and stop dragging mode
			m_bDragging = false;
      		// A double click resets the value to the stick point, which is zero if it was never
      		// set. It raises only the start and end events, with no continue event between them.
      		double dval = m_dStickPoint;
			m_dVal = dval;
			m_dValLastRaised = dval;
			
			// send "about to change" messages
			RaiseSlideStart(this, new SliderEventArgs(m_nID, Value));
			// send "changed" messages
			RaiseSlideEnd(this, new SliderEventArgs(m_nID, Value));
			
			RecalcThumb();
		}
		
		private void MixerSlider_Resize (System.Object sender, System.EventArgs e)
		{
			RecalcThumb();
			RecalcStickPoint();
		}
		
		private void MixerSlider_MouseEnter (System.Object sender, System.EventArgs e)
		{
			if (m_bRelaunchTooltip == true)
			{
				UpdateToolTip(null, false);
				m_bRelaunchTooltip = false;
			}
		}
		
		
		/* protected -------- */
		protected override WinControls.StateType StateForDrawing ()
		{
			return this.State;
		}
		
		protected virtual void DrawThumb (Rectangle rThumb, PaintEventArgs pe)
		{
			Image pBmp = ThumbBmp;
			
			if (pBmp == null)
			{
				// show a gradient
				Color[] cols = new Color[3];
				cols[0] = Color.FromArgb(5, 8, 5);
				cols[1] = Color.FromArgb(255, 0, 40);
				cols[2] = Color.FromArgb(5, 8, 5);
				
				float[] pos = new float[3];
				pos[0] = 0;
				pos[1] = 0.5f;
				pos[2] = 1.0f;
				
				ColorBlend blend = new ColorBlend();
				blend.Colors = cols;
				blend.Positions = pos;

				Color col1 = Color.FromArgb(255, 0, 40);
				Color col2 = Color.FromArgb(5, 8, 5);

				Point p1 = new Point(rThumb.Left, rThumb.Top);
				Point p0 = new Point(rThumb.Right, rThumb.Top);
				LinearGradientBrush brush = new LinearGradientBrush(p1, p0, col2, col1);
				brush.InterpolationColors = blend;
				
				Region rThumbRegion = GetThumbRegion(rThumb);
				
				pe.Graphics.FillRegion(brush, rThumbRegion);
				rThumbRegion.Dispose();
				brush.Dispose();
			}
			else
			{
				Image pImage = ThumbBmp;
				StateType nState = State;
				// The hot image is used only for states other than dormant, disabled and hot; if no
				// hot image is set the normal one is kept.
				if ((nState != StateType.state_dormant) &&
					(nState != StateType.state_disabled) &&
					(nState != StateType.state_hot))
				{
					Image pTempImage = ThumbBmpHot;
					if (pTempImage != null)
						pImage = pTempImage;
				}
				
				pe.Graphics.DrawImage(pImage, rThumb);
			}
		}
		
		protected virtual void DrawTracker (Rectangle rTracker, PaintEventArgs pe)
		{
		}
		
		protected virtual Size ThumbSize ()
		{
			// Without a bitmap, the thumb is 10 pixels wide and fills the client height.
			if (ThumbBmp == null)
				return new Size(10, ClientRectangle.Height);
			else
				return ThumbBmp.Size;
		}
		
		
		protected virtual void UpdateToolTip (MouseEventArgs e, bool bShow)
		{
			if (m_tooltip != null)
			{
				string pNewString = GetFormattedTip(m_dVal);
				// The tooltip is rewritten when its text changes, and always when bShow is false.
				// With bShow and mouse data, it pops up 20 pixels below the cursor; otherwise it
				// is only registered as the hover text.
				if ((string.Compare(pNewString, m_toolstring) != 0) || (bShow == false))
				{
					m_toolstring = pNewString;
					
					if ((bShow) && (e != null))
						m_tooltip.Show(m_toolstring, this, e.X, e.Y + 20);
					else
					{
						m_tooltip.SetToolTip(this, pNewString);
					}
					
				}
			}
		}
		
		protected override void OnSetFormatter ()
		{
			UpdateToolTip(null, false);
		}
		
		protected virtual void BeginAdjust (MouseEventArgs e)
		{
			if (m_tooltip != null)
			{
				m_tooltip.Active = true;
				// During a drag, the tooltip delay drops to zero so the value shows at once;
				// EndAdjust restores 500.
				m_tooltip.AutomaticDelay = 0;
				UpdateToolTip(e, true);
			}
		}
		protected virtual void ContinueAdjust (MouseEventArgs e)
		{
			// Subtracting the grab offset makes the point the thumb's left edge, which is the same
			// x that ValueToPoint and the stick band use.
			Point p = new Point(e.X, e.Y) - m_szOffset;
			
			if (IsLocked(p))
			{
				m_dVal = m_dStickPoint;
			}
			else
			{
				m_dVal = PointToValue(p);
			}
			
			RecalcThumb();
		    UpdateToolTip(e, true);
		}
		protected virtual void EndAdjust (MouseEventArgs e)
		{
			if (m_tooltip != null)
			{
				m_tooltip.AutomaticDelay = 500;
				m_tooltip.SetToolTip(this, null);
				m_tooltip.Hide(this);
				// The hover text is cleared here, so the flag makes the next MouseEnter register
				// it again.
				m_bRelaunchTooltip = true;
			}
		}
		
		/* helpers --------- */
		protected double PointToValue (Point p)
		{
			Rectangle c = ClientRectangle;
			Rectangle r = GetTrackRectangle(c);
			Size szThumb = ThumbSize();

			double w = p.X - r.Left;
			// The thumb's width is taken off the track, because the value maps to the thumb's left
			// edge. For example, with a 344-wide client and a 10-wide thumb, x = 167 gives 167/334
			// = 0.5, which is 0.5 for Min 0 and Max 1. Results outside Min and Max are clamped.
			double fraction = w / (r.Width - szThumb.Width);
			double v = ((m_dMax - m_dMin) * fraction) + m_dMin;

			if (v < m_dMin)
				v = m_dMin;
			if (v > m_dMax)
				v = m_dMax;
			
			return v;
		}
		protected bool IsLocked (Point p)
		{
			return ((m_bIsSticky == true) && (m_rStick.Contains(p) == true));
		}
		protected Point ValueToPoint (double dVal)
		{
			// This is the inverse of PointToValue. It returns the thumb's left x on the track,
			// rounded to whole pixels, and the track top.
			double fraction = (dVal - m_dMin) / (m_dMax - m_dMin);

			Rectangle c = ClientRectangle;
			
			Rectangle r = GetTrackRectangle(c);
			Size szThumb = ThumbSize();
			double w = (r.Width - szThumb.Width) * fraction;

			double x = r.Left + w;
			int xx = (int)System.Math.Round(x);
			return new Point(xx, r.Top);
		}
		protected static Region GetRoundedRect (Rectangle r)
		{
			using GraphicsPath gp = new GraphicsPath();
			if ((r.Width >= 2) && (r.Height >= 2))
			{
				// The corner arc size is half the shorter side, capped at 10. For example, a 10×30
				// rectangle uses 5-pixel arcs. Rectangles under 2 pixels in either direction fall
				// back to a plain rectangular region.
				int nSize = Math.Min(Math.Min(r.Width, r.Height) / 2, 10);
				Rectangle arc = new Rectangle(r.Left, r.Top, nSize, nSize);
				gp.AddArc(arc, 180, 90);

				// Each offset moves the arc box to the next corner clockwise, stopping one pixel
				// inside the right and bottom edges.
				int n_pos = -1 - nSize;
				arc.Offset(r.Width + n_pos, 0);
				gp.AddArc(arc, 270, 90);

				arc.Offset(0, r.Height + n_pos);
				gp.AddArc(arc, 0, 90);

				arc.Offset(nSize - r.Width + 1, 0);
				gp.AddArc(arc, 90, 90);

				gp.CloseFigure();
				
				return new Region(gp);
			}
			else
				return new Region(r);
		}

		protected virtual Region GetThumbRegion (Rectangle r)
		{
			return GetRoundedRect(r);
		}
		protected virtual Rectangle GetTrackRectangle (Rectangle rClient)
		{
			Rectangle r = rClient;
			
			int nHeight = Math.Min(16, rClient.Height);
			// The track keeps the full width but is at most 16 pixels high and centred vertically.
			// For example, a client height of 48 inflates by (16 − 48)/2 = −16, which leaves rows
			// 16 to 32.
			r.Inflate(0, (nHeight - rClient.Height) / 2);
			return r;
		}
		
		
		override protected void OnPaint (PaintEventArgs e)
		{
			base.OnPaint(e);
			
			Rectangle r = ClientRectangle;
			// The tracker is drawn over the whole client rectangle before the thumb, so the thumb
			// stays on top. The thumb is skipped when it lies outside the clip area.
			DrawTracker(r, e);

			Rectangle rClip = e.ClipRectangle;

			if (m_rThumb.IntersectsWith(rClip))
				DrawThumb(m_rThumb, e);
		}
		
		/* private ---------- */
		private void RecalcThumb ()
		{
			Rectangle rPrev = m_rThumb;
			
			Point p = ValueToPoint(m_dVal);

			Size s = ThumbSize();
			Rectangle r = new Rectangle(p, s);

			Rectangle c = ClientRectangle;
			Size szThumb = ThumbSize();
			// This centres the thumb vertically. For example, a client height of 48 and a thumb
			// height of 20 put the top at 14.
			int v = (c.Height - szThumb.Height) / 2;
			r.Offset(0, v - r.Top);

			m_rThumb = r;

			// only invalidate the area that changed
			if (m_rThumb != rPrev)
			{
				// The old and new thumb areas are repainted together, so the thumb is erased at
				// its old spot and drawn at its new one.
				Rectangle rUnion = Rectangle.Union(m_rThumb, rPrev);
				Invalidate(rUnion);
			}
		}
		
		private void RecalcStickPoint ()
		{
			if (m_bIsSticky == true)
			{
				// a handy guide rect
				Rectangle rCenter = new Rectangle(new Point(-3, 0), new Size(6, ClientRectangle.Height));

				// update horiz pos
				Point p = ValueToPoint(m_dStickPoint);
				// The stick band is 6 pixels wide and centred on the stick value's thumb-left x; a
				// dragged thumb edge inside it locks to the stick value.
				rCenter.Offset(p.X, 0);
				m_rStick = rCenter;
			}
		}
		
		private void InitializeComponent ()
		{
			Name = "MixerSlider";
			Size = new Size(344, 48);

			Load += new System.EventHandler(MixerSlider_Load);
		}
		
		private void MixerSlider_Load (System.Object sender, System.EventArgs e)
		{
			// Once the control has loaded, the thumb and the stick band are recomputed from its
			// client size at that point.
			RecalcThumb();
			RecalcStickPoint();
		}
		protected override void Dispose (bool b)
		{
			if (b)
			{
				try
				{
					// The finally block makes sure the base control is disposed even if disposing
					// the tooltip throws.
					DestroyToolTip();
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
		
		/* Members ---------- */
		private int m_nID;
		
		private string m_toolstring;
		private ToolTip m_tooltip;
		private Image m_pThumbBmp;
		private Image m_pThumbBmpHot;
		private Rectangle m_rThumb;
		private Rectangle m_rStick;
		/// <summary>
		/// The offset from the cursor to the thumb's left edge, held while dragging and reset to
		/// zero on mouse up.
		/// </summary>
		private Size m_szOffset;

		private bool m_bDragging;
		private bool m_bIsSticky;
		private bool m_bRelaunchTooltip;
		
		private double m_dVal;
		/// <summary>
		/// This is the value sent with the last slide event; the granularity throttle measures
		/// against it.
		/// </summary>
		private double m_dValLastRaised;
		private double m_dMin;
		private double m_dMax;

		private int m_nGranularity;
		
		private double m_dStickPoint;
	}
}
