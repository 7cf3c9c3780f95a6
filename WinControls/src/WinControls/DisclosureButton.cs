/*
 * A small toggle that draws a triangle turned between 0 degrees (closed) and 90 degrees (open).
 * Mouse handlers drive a five-state hover and press machine, which chooses the fill colour. A
 * release over the pressed button flips the open state, raises discChangingState with the new
 * state, and starts a 10 ms timer that turns the arrow 12 degrees per tick. At the target the
 * timer stops, hover is checked again and discChangedState is raised. SetOpen changes the state
 * with no animation and no events.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace WinControls
{
	public class DisclosureButton : System.Windows.Forms.UserControl
	{
        public event System.EventHandler<DisclosureButtonEventArgs> discChangingState;
        public event System.EventHandler<DisclosureButtonEventArgs> discChangedState;

        protected void raise_discChangingState(object sender, DisclosureButtonEventArgs e)
        {
            System.EventHandler<DisclosureButtonEventArgs> handler = discChangingState;
            if (handler != null)
                handler(sender, e);
        }

        protected void raise_discChangedState(object sender, DisclosureButtonEventArgs e)
        {
            System.EventHandler<DisclosureButtonEventArgs> handler = discChangedState;
            if (handler != null)
                handler(sender, e);
        }

        /// <summary>
        /// NotHovered and HoverDormant are idle states. HoverClicking is a press with the pointer
        /// over the button, ClickingHoverHidden is a press whose pointer has left, and Clicked
        /// lasts from the release to the end of the animation.
        /// </summary>
        private enum State
        {
            osqNotHovered,
            osqHoverDormant,
            osqClicked,
            osqHoverClicking,
            osqClickingHoverHidden
        }

        private State m_state;
		
		private bool m_bOpen;
		
		private System.Drawing.Color m_colDormant;
		private System.Drawing.Color m_colHot;
		private System.Drawing.Color m_colPressed;
		
		private Timer m_pTimer;
		private float m_fAngle;			// Current angle
		private float m_fDelta;			// current angle delta
		private float m_fTarget;		// Target angle for current animation
		
		public DisclosureButton()
		{
			m_state = State.osqNotHovered;
			m_pTimer = null;
			bool bSuccessful = false;
			
			try
			{
				
				InitializeComponent();
				SetStyle(ControlStyles.DoubleBuffer,true);
				SetStyle(ControlStyles.AllPaintingInWmPaint,true);
				SetStyle(ControlStyles.UserPaint,true);
				SetStyle(ControlStyles.SupportsTransparentBackColor,true);
				BackColor = Color.FromArgb(0,0,0,0);
				Color
					col = Color.FromArgb(216,12,12,12);
				SetOverallColour(col);
				bSuccessful = true;
			}
			finally
			{
				if (bSuccessful == false)
					base.Dispose(true);
			}

			
			
		}
		
		private void DestroyTimer()
		{
			if (m_pTimer != null)
				m_pTimer.Dispose();
			m_pTimer = null;
		}
		
		/// <summary>
		/// Only the dormant colour comes from the argument; hot and pressed are both white, so
		/// hovering and pressing look the same.
		/// </summary>
		public void SetOverallColour(Color col)
		{
			m_colDormant = col;
			m_colHot = Color.White;
			m_colPressed = m_colHot;
		}
		
		/// <summary>
		/// Jumps straight to the end angle, with no timer and no events; a call with the current
		/// state does nothing. A running timer is not stopped, so its next tick continues from the
		/// new angle.
		/// </summary>
		public void SetOpen(bool bOpen)
		{
			if (bOpen != m_bOpen)
			{
				m_bOpen = bOpen;
				int
					angle = bOpen == false ? 0 : 90;
				m_fAngle = angle;
				CalcRegion();
			}
		}
		
		protected override void OnPaint(System.Windows.Forms.PaintEventArgs pe)
		{
			Color
				col;
			GraphicsPath
				path;
			
			System.Drawing.Drawing2D.SmoothingMode
				mode = pe.Graphics.SmoothingMode;
			
			pe.Graphics.SmoothingMode = SmoothingMode.HighQuality;
			// HoverDormant and Clicked use the hot colour, HoverClicking the pressed one, and
			// NotHovered and ClickingHoverHidden the dormant one.
			switch(m_state)
			{
				case State.osqHoverDormant:
				case State.osqClicked:
					col = m_colHot;
					break;
				case State.osqHoverClicking:
					col = m_colPressed;
					break;
				default:
					col = m_colDormant;
					break;
			}

            // Only the size of Bounds shapes the triangle, which is drawn from the control's own
            // origin.
            Rectangle area = Bounds;

			path = new GraphicsPath();
			int
				maxSize = Math.Min(area.Width, area.Height);
			double
				z = maxSize * 0.5;
			int
				z2 = (int)z;
			// The arrow is a right-pointing triangle in the largest square that fits: a 32 by 32
			// button gives corners (0,0), (32,16) and (0,32).
			path.AddLine(0,0,maxSize,z2);
			path.AddLine(maxSize,z2,0,maxSize);
			path.AddLine(0,maxSize,0,0);

            Matrix
                mat = new Matrix();

            float
                off = (float)z;
            PointF
                rotPt = new PointF(off, off);
            
            // Rotation is about (z, z), the centre of the square, so at 90 degrees the arrow
            // points down.
            mat.RotateAt(m_fAngle,rotPt);
            path.Transform(mat);

            System.Drawing.SolidBrush
				br = new SolidBrush(col), br2 = new SolidBrush(Color.FromArgb(0, 0, 0, 0));
            // The area is filled with a fully transparent brush before the arrow is drawn.
            pe.Graphics.FillRectangle(br2, area);
			pe.Graphics.FillPath(br,path);
			
			if (br != null) br.Dispose();
			br2.Dispose();
			path.Dispose();
			mat.Dispose();

            pe.Graphics.SmoothingMode = mode;
        }
		
		/// <summary>
		/// Only repaints, and sets no Region; unless a Region is set on the control, the hover
		/// tests use ClientRectangle.
		/// </summary>
		private void CalcRegion()
		{
            Invalidate();
        }
		
		private void KickOffTransition()
		{
			SetState(State.osqClicked);
			// The flag flips before discChangingState is raised, so handlers see the new state in
			// e.State.
			m_bOpen = !m_bOpen;
			
            raise_discChangingState(this, new DisclosureButtonEventArgs(m_bOpen));

			float
				delta;
			bool
				rOpen = m_bOpen;
			int
				startAngle = rOpen ? 0 : 90;
			// The angle restarts from the closed or open end, whatever it was before.
			m_fAngle = startAngle;
			
			int
				targetAngle = rOpen ? 90 : 0;	// End angle
			m_fTarget =	targetAngle;
			// Opening goes 12, 24, up to 84 on the seventh tick. There the distance to 90 is 6,
			// under 12, so CloseTransition snaps the angle to 90; closing mirrors this down to 0.
			if (rOpen)
				delta = 12;
			else
				delta = -12;
			
			m_fDelta = delta;
			
			// The timer is created once and reused; the Dispose override frees it.
			if (m_pTimer == null)
			{
				m_pTimer = new Timer();
				m_pTimer.Tick += new System.EventHandler(PerformAnimationStep);
				m_pTimer.Interval = 10;
			}
			
			m_pTimer.Start();
		}
		
		private void CloseTransition()
		{
			// Snaps to the exact target and stops the timer, then checks hover again from the
			// current mouse position, since the pointer may have moved during the animation.
			m_fAngle = m_fTarget;
			m_pTimer.Stop();
			
			CalcRegion();
			
			// Get Mouse Position to see if we should highlight or not
			Point
				ptMouse = Control.MousePosition;
			Point
				pt = PointToClient(ptMouse);
			
			if (Region != null ? Region.IsVisible(pt) : ClientRectangle.Contains(pt))
				SetState(State.osqHoverDormant);
			else
				SetState(State.osqNotHovered);
			
			// Carries the same open state that discChangingState announced.
			raise_discChangedState(this, new DisclosureButtonEventArgs(m_bOpen));
		}
		
		private void PerformAnimationStep(object state, System.EventArgs e)
		{
			float
				cur = m_fAngle;
			
			cur += m_fDelta;
			
			m_fAngle = cur;
			
			float
				dist;
			
			dist = Math.Abs(cur - m_fTarget);
			if(dist < Math.Abs(m_fDelta))
				CloseTransition();
			else
				CalcRegion();
		}
		
		private void SetState(State s)
		{
			if (m_state != s)
			{
				m_state = s;
				Invalidate();
			}
		}

		private void InitializeComponent()
	    {
		    Name = "DisclosureButton";
		    Size = new System.Drawing.Size(32,32);
		    Resize += new System.EventHandler(DisclosureButton_Resize);
		    MouseUp += new System.Windows.Forms.MouseEventHandler(DisclosureButton_MouseUp);
		    MouseEnter += new System.EventHandler(DisclosureButton_MouseEnter);
		    MouseLeave += new System.EventHandler(DisclosureButton_MouseLeave);
		    MouseDown += new System.Windows.Forms.MouseEventHandler(DisclosureButton_MouseDown);
		    MouseMove += new System.Windows.Forms.MouseEventHandler(DisclosureButton_MouseMove);
	    }

		/// <summary>
		/// Any mouse button counts. A press during the animation (state Clicked) is ignored, so the
		/// button cannot flip again until the transition ends.
		/// </summary>
		private void DisclosureButton_MouseDown(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			if (m_state != State.osqClicked)
			SetState(State.osqHoverClicking);
				
			return;
		}

		/// <summary>
		/// Only the hover part changes. A press that leaves becomes ClickingHoverHidden, so coming
		/// back resumes the press.
		/// </summary>
		private void DisclosureButton_MouseLeave(object sender, System.EventArgs e)
		{
			State s = m_state;
			switch(s)
			{
				case State.osqHoverDormant:
					SetState(State.osqNotHovered);
					break;
				case State.osqHoverClicking:
					SetState(State.osqClickingHoverHidden);
					break;
			}
			return;
		}

		/// <summary>
		/// Only a release over the button toggles it; a release away from it cancels the press.
		/// </summary>
		private void DisclosureButton_MouseUp(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			switch (m_state)
			{
				case State.osqHoverClicking:
					SetState(State.osqClicked);
					KickOffTransition();
					break;
				case State.osqClickingHoverHidden:
					SetState(State.osqNotHovered);
					break;
			}
			return;
		}

		/// <summary>
		/// While the button is held, moving out of the shape and back in switches between the two
		/// pressing states.
		/// </summary>
		private void DisclosureButton_MouseMove(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			bool
				bHoverOver;
            Point
                pt = new Point(e.X, e.Y);
			bHoverOver = Region != null ? Region.IsVisible(pt) : ClientRectangle.Contains(pt);
				
			State
				st = m_state;
			switch (st)
			{
				case State.osqHoverClicking:
					if (bHoverOver == false)
						SetState(State.osqClickingHoverHidden);
					break;
				case State.osqClickingHoverHidden:
					if (bHoverOver == true)
						SetState(State.osqHoverClicking);
					break;
			}
			return;
		}

		private void DisclosureButton_Resize(object sender, System.EventArgs e)
		{
			CalcRegion();
		}

		private void DisclosureButton_MouseEnter(object sender, System.EventArgs e)
		{
			State s = m_state;
			switch (s)
			{
				case State.osqClickingHoverHidden:
					SetState(State.osqHoverClicking);
					break;
				case State.osqNotHovered:
					SetState(State.osqHoverDormant);
					break;
			}
			return;
		}

        /// <summary>
        /// The timer is freed before the base disposal, and the finally makes sure the base
        /// disposal runs even if freeing the timer throws.
        /// </summary>
        protected override void Dispose(bool b)
        {
            if (b)
            {
                try
                {
                    DestroyTimer();
                }
                finally
                {
                    base.Dispose(true);
                }
            }
            else
                base.Dispose(false);
        }

    }
}
