/*
 * Implements a round knob control that maps a value between Min and Max onto a dial with a dead
 * zone at the bottom. It also defines the slide event arguments and a base class that raises slide
 * start, continue and end events. OnPaint computes the knob centre into m_cx and m_cy, then draws
 * a pointer and an arc from the start of the dial to the current angle. SetFromMouse reads those
 * same centre fields to turn a mouse position back into a value, so a paint has to happen before
 * drag input maps correctly. The drag callbacks from the button base call SetFromMouse and then
 * raise the matching slide event with the control's ID and the new value, while a tooltip shows
 * the formatted value.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace WinControls
{
    #region COMMENT
    /*

    The value range is [Min .. Max]
    This GUI allows:
    Sets the center line to the off-limit arc, the knob cannot be dragged that area

    */
    #endregion

    public class SliderEventArgs : EventArgs
    {
        private int m_nID;
        private double m_dVal;

        /// <summary>
        /// Without an ID the arguments carry -1 in ID.
        /// </summary>
        public SliderEventArgs( double dSliderValue )
        {
            m_nID = -1;
            m_dVal = dSliderValue;
        }// SliderEventArgs()

        public SliderEventArgs( int nID, double dSliderValue )
        {
            m_nID = nID;
            m_dVal = dSliderValue;
        }// SliderEventArgs()

        public double SliderValue
        {
            get { return( m_dVal ); }
        }// double SliderValue
        public int ID
        {
            get { return( m_nID ); }
        }// int ID
    }// class SliderEventArgs : EventArgs	

    /// <summary>
    /// Adds a value, a stick value and three slide events to the button base; subclasses decide
    /// when each event is raised.
    /// </summary>
    public class ActiveBackerContinuousControl : ActiveBackerButton
    {
        private double m_dValue;
        private double m_dStickValue;

        public event EventHandler<SliderEventArgs> slideStart;
        public event EventHandler<SliderEventArgs> slideContinue;
        public event EventHandler<SliderEventArgs> slideEnd;

        protected void RaiseSlideStart(object sender, SliderEventArgs e)
        {
            // The delegate is copied to a local before the null check, so a handler removed
            // between the check and the call cannot cause a null invocation.
            EventHandler<SliderEventArgs> handler = slideStart;
            if (handler != null)
            {
                handler(sender, e);
            }
        }// void RaiseSlideStart()

        protected void RaiseSlideContinue(object sender, SliderEventArgs e)
        {
            EventHandler<SliderEventArgs> handler = slideContinue;
            if (handler != null)
            {
                handler(sender, e);
            }
        }// void RaiseSlideContinue()

        protected void RaiseSlideEnd(object sender, SliderEventArgs e)
        {
            EventHandler<SliderEventArgs> handler = slideEnd;
            if (handler != null)
            {
                handler(sender, e);
            }
        }// void RaiseSlideEnd()

        /// <summary>
        /// Virtual so a subclass can keep its own storage; the rotary below overrides it with
        /// m_dVal plus clamping, bypassing m_dValue.
        /// </summary>
        public virtual double Value
        {
            get { return( m_dValue ); }
            set { m_dValue = value; }
        }// double Value

        public virtual double StickValue
        {
            get { return( m_dStickValue ); }
            set { m_dStickValue = value; }
        }// double StickValue
    }// class ActiveBackerContinuousControl : ActiveBackerButton

    public class ActiveBackerRotary : ActiveBackerContinuousControl
    {
        private int m_nID;
        private double m_dVal;
        private double m_dMax, m_dMin;
        /// <summary>
        /// Width in radians of the dead zone at the bottom of the dial that the pointer never
        /// enters; both the paint mapping and the mouse mapping depend on it.
        /// </summary>
        private double m_dOffLimitArc;    //off-limit arc

        /// <summary>
        /// Written by OnPaint and read by SetFromMouse; both stay 0 until the first paint.
        /// </summary>
        private float m_cx, m_cy;	//position of the knob's center

        private ToolTip m_tooltip;
        private string m_toolstring;

        /// <summary>
        /// Starts at value 0.5 in the range 0 to 1, with the minimum left at its default 0 and a
        /// dead zone of one tenth of a turn, which is 36 degrees.
        /// </summary>
        public ActiveBackerRotary( int nID )
        {
            m_nID = nID;
            m_dVal = 0.5;
            m_dMax = 1.0;
            m_dOffLimitArc = (Math.PI * 2.0) / 10.0;    //off-limit arc

            try
            {
                m_tooltip = new ToolTip();
                m_tooltip.AutomaticDelay = 0;
                m_tooltip.UseAnimation = false;
                m_tooltip.UseFading = false;
                m_toolstring = "";
            }
            catch
            {
                // If the tooltip cannot be created, the base control is disposed before the
                // exception propagates, so a half-built control is not left holding resources.
                base.Dispose( true );
                throw;
            }
        }// ActiveBackerRotary( int nID )

        /// <summary>
        /// Disposes the tooltip if one exists and clears the field; Dispose(true) calls it.
        /// </summary>
        private void Killer()
        {
            if( m_tooltip != null )
		        m_tooltip. Dispose();
	        m_tooltip = null;
        }// void Killer()

        public override double Value
        {
            get { return( m_dVal ); }
            // Each of the three setters clamps through ForceLimits and repaints, so an
            // out-of-range value is stored as the nearest bound; for example, Value = 1.7 with Max
            // 1 stores 1.
            set { m_dVal = value; ForceLimits(); Invalidate(); }
        }// double Value
        public double Max
        {
            get { return( m_dMax ); }
            set { m_dMax = value; ForceLimits(); Invalidate(); }
        }// double Max
        public double Min
        {
            get { return( m_dMin ); }
            set { m_dMin = value; ForceLimits(); Invalidate(); }
        }// double Min

        protected override void OnPaint(PaintEventArgs pe)
        {
            #region METHOD
            base.OnPaint(pe);

            Pen pOn;
            double angle, range, proportion;
            float r;

            SmoothingMode oldMode = pe.Graphics.SmoothingMode;
            pe.Graphics.SmoothingMode = SmoothingMode.HighQuality;

            // get base circle
            Rectangle rc = ClientRectangle;
            RectangleF rcf = new RectangleF(rc.Left, rc.Top, rc.Width, rc.Height);
            if (Region != null)
            {
                rcf = Region.GetBounds(pe.Graphics);
            }

            m_cx = (float)(rcf.Left + (rcf.Width / 2.0));
            m_cy = (float)(rcf.Top + (rcf.Height / 2.0));

            // With the 36-degree dead zone, proportion 0 gives 108 degrees and proportion 1 gives
            // 432, which is 72. Screen y grows downward, so the gap spans the bottom between 72
            // and 108 degrees. The default value 0.5 lands at 270 degrees, straight up.
            range = m_dMax - m_dMin;
            // A range of 1e-5 or less draws nothing beyond the base control, which also keeps the
            // division below away from zero.
            if (range>1e-5)
            {
                // proportion range is [0, 1]
                proportion = (m_dVal - m_dMin) / range;

                // angle
                angle = proportion *
                        (2.0 * Math.PI - m_dOffLimitArc) +
                        (m_dOffLimitArc + Math.PI) / 2.0;

                pOn = new Pen(Color.FromArgb(234, 43, 43, 43), 2);
                // The pointer pen turns red while the control's state is hot.
                if (State == StateType.state_hot)
                {
                    pOn.Color = Color.Red;
                }

                // The radius is half the larger side, and the pointer stops 4 pixels short of it.
                if (rcf.Width > rcf.Height)
                {
                    r = rcf.Width;
                }
                else
                {
                    r = rcf.Height;
                }
                r /= 2.0f;

                pe.Graphics.DrawLine(pOn, m_cx, m_cy,
                    (float)(Math.Cos(angle) * (r - 4) + m_cx),
                    (float)(Math.Sin(angle) * (r - 4) + m_cy)
                );
                pOn.Dispose();

                pOn = new Pen(Color.FromArgb(255, 49, 210, 0), 2);

                // The arc box is pulled in so the 2-pixel pen stays inside; a 40 by 40 box at the
                // origin becomes 38 by 34 at (0, 1).
                RectangleF rcArc = rcf;
                rcArc.Inflate(0f, -2f);
                rcArc.Width = rcArc.Width - 2;
                rcArc.Height = rcArc.Height - 2;
                rcArc.Offset(0f, -1f);
                float startAngle;
                // The arc starts at 108 degrees with the default dead zone, which matches the
                // angle for proportion 0. The sweep then runs to the pointer, for example 162
                // degrees at value 0.5.
                startAngle = (float)(m_dOffLimitArc * 90.0 / Math.PI + 90.0);
                float sweepAngle;
                sweepAngle = (float)(angle * 180.0 / Math.PI - startAngle);
                // Sweeps of one degree or less, which occur near the minimum, draw no arc.
                if (sweepAngle > 1f)
                {
                    pe.Graphics.DrawArc(pOn, rcArc, startAngle, sweepAngle);
                }
                pOn.Dispose();

                // The selected bitmap, when present, is drawn over the dial.
                if (BmpSel() != null)
                {
                    pe.Graphics.DrawImage(BmpSel(), rcf);
                }
            }
            pe.Graphics.SmoothingMode = oldMode;
            #endregion
        }// void OnPaint(PaintEventArgs pe)

        /// <summary>
        /// Opts in to the drag callbacks below.
        /// </summary>
        protected override Boolean WantDragging()
        {
            return (true);
        }// Boolean WantDragging()
        protected override void OnDragBegin(MouseEventArgs e)
        {
            // Only the drag start allows a jump, so pressing anywhere on the dial moves the value
            // straight there; moves and the drag end refuse large jumps.
            m_tooltip.Active = true;

            SetFromMouse(e, true);
            RaiseSlideStart(this, new SliderEventArgs(m_nID, Value));
        }// void OnDragBegin(MouseEventArgs e)
        protected override void OnDragEnd(MouseEventArgs e)
        {
            SetFromMouse(e, false);
            RaiseSlideEnd(this, new SliderEventArgs(m_nID, Value));
            m_tooltip.AutomaticDelay = 0;
            m_tooltip.UseAnimation = false;
            m_tooltip.UseFading = false;
            m_tooltip.Hide(this);
            m_tooltip.Active = false;
        }// void OnDragEnd(MouseEventArgs e)
        protected override void OnDragMove(MouseEventArgs e)
        {
            SetFromMouse(e, false);
            RaiseSlideContinue(this, new SliderEventArgs(m_nID, Value));
        }// void OnDragMove(MouseEventArgs e)

        /// <summary>
        /// Pressed-while-hot is drawn with the hot look; every other state passes through
        /// unchanged.
        /// </summary>
        protected override StateType StateForDrawing()
        {
            #region METHOD

            StateType st;
            if (State == StateType.state_pressed_hot)
            {
                st = StateType.state_hot;
            }
            else
            {
                st = State;
            }

            return st;

            #endregion
        }// StateType StateForDrawing()

        /// <summary>
        /// Swaps the bounds if they cross, then clamps the value into them; setting Min to 2 while
        /// Max is 1 leaves Min 1 and Max 2.
        /// </summary>
        private void ForceLimits()
        {
            #region METHOD

            // bounds check
            if (m_dMax < m_dMin)
            {
                double t = m_dMax;
                m_dMax = m_dMin;
                m_dMin = t;
            }

            if (m_dVal > m_dMax)
            {
                m_dVal = m_dMax;
            }
            if (m_dVal < m_dMin)
            {
                m_dVal = m_dMin;
            }

            #endregion
        }// void ForceLimits()

        /// <summary>
        /// Inverts the paint mapping. dx and dy are the centre minus the mouse position, so dy is
        /// positive when the mouse is above the centre.
        /// </summary>
        private void SetFromMouse(MouseEventArgs e, Boolean bAllowJump)
        {
            #region METHOD

            double angle, proportion;

            // calc angle
            // calculate pt to point difference
            double cx = m_cx;
            float fX = e.X;
            double fdx = cx - fX;
            double cy = m_cy;
            float fY = e.Y;
            double fdy = cy - fY;
            double hypot = Math.Sqrt(fdy * fdy + fdx * fdx);
            // Within 0.1 pixel of the centre the direction has no meaning, so the value is left as
            // it is.
            if (hypot < 0.1)
            {
                // too small
                return;
            }
            // this is the raw angle with nonlinear mapping
        
            double arcsine = Math.Asin(fdy / hypot);
            // Asin only covers -90 to 90 degrees, so points right of the centre are mirrored with
            // PI minus the angle to reach the other half of the circle.
            angle = arcsine;

            // mouse orientation is reversed
            if (fdx < 0.0)
            {
                // add extra half circle + mirrored repeated angle
                angle = Math.PI - angle;
            }

            // adjust angle to kick at the discontinuity
            angle += (Math.PI / 2.0 - m_dOffLimitArc / 2.0);

            // proportion
            proportion = angle / (2.0 * Math.PI - m_dOffLimitArc);

            // force proportion into bounds
            if (proportion < 0.0)
            {
                // A mouse in the bottom gap gives a proportion below 0 on the gap's left half or
                // above 1 on its right half, and these are clamped to Min or Max. For reference,
                // straight above the centre gives 0.5 and straight left gives about 0.22.
                proportion = 0.0;
            }
            else if (proportion > 1.0)
            {
                proportion = 1.0;
            }

            // scale to value
            Double range = m_dMax-m_dMin;
            Double val = m_dMin + (range)*proportion;

            if (!bAllowJump)
            {
                // check if difference is too far away
                Double delta = range;
                // During a move or at drag end, a new value more than half the range from the
                // current one is ignored, so dragging across the gap cannot flip from Max to Min;
                // with range 1 and value 0.95, a reading of 0.02 is dropped.
                if (Math.Abs(m_dVal - val) > (delta * 0.5))
                {
                    return;
                }
            }

            m_dVal = val;
            Invalidate();

            // The tooltip is shown again, 20 pixels below the cursor, only when the formatted text
            // changes.
            string s = GetFormattedTip(m_dVal);
            if (string.Compare(s,m_toolstring) != 0)
            {
                m_toolstring = s;
                m_tooltip.Show(m_toolstring, this, e.X, e.Y + 20);
            }

            #endregion
        }// void SetFromMouse()

        /// <summary>
        /// Dispose(true) releases the tooltip first and disposes the base in a finally block, so
        /// the base is disposed even if that step throws; Dispose(false) only disposes the base.
        /// </summary>
        protected override void Dispose(Boolean b)
        {
            #region METHOD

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

            #endregion
        }// Dispose(Boolean b)
    }// class ActiveBackerRotary : ActiveBackerContinuousControl

}
