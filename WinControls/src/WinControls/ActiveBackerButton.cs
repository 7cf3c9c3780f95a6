using System;
using System.Drawing;
using System.Windows.Forms;

namespace WinControls
{
    // Summary:
    //     This class provided to perform button clicks and and dragging operation on top
    //     of the ActiveBackerControl. Dragging is only performed by derived classes
    //     that want it.
	public class ActiveBackerButton : ActiveBackerControl
    {
		// Summary:
		//     The mouse up event.
		public event EventHandler<EventArgs> OnABClick;
        private StateType m_state;
		private System.Drawing.Bitmap m_pBmpHot;
		private System.Drawing.Bitmap m_pBmpSelected;
		private System.Drawing.Bitmap m_pBmpDisabled;
		private System.Drawing.Bitmap m_pBmpOn;
		private System.Drawing.Bitmap m_pBmpHalfOn;

        // Summary:
        //     Default constructor.
        public ActiveBackerButton() : base()
        {
        	m_state = StateType.state_dormant;
			m_pBmpHot = null;
			m_pBmpSelected = null;
			m_pBmpDisabled = null;
			m_pBmpOn = null;
			m_pBmpHalfOn = null;
            
			// The flag is set only after setup has finished, so if any step before it throws, the
			// finally block disposes the partly built control.
			bool bWillNotHandeException = false;

            try
            {
                this.InitializeComponent();
				
				// from ControlStyles enumeraion as per MSDN
				// This allow control to perform drawing (using buffering if needed)
				// in the OnPaint
				this.SetStyle(ControlStyles.DoubleBuffer, true); 
				this.SetStyle(ControlStyles.AllPaintingInWmPaint, true);
				this.SetStyle(ControlStyles.UserPaint, true);
			    //This means that control will want parent to paint the background
				this.SetStyle(ControlStyles.SupportsTransparentBackColor, true);

				// This allow control to ignore the background paint event because
				// control want parent to paint the background on the regular basic.
				// A transparent BackColor is allowed only because SupportsTransparentBackColor was
				// set just before it; without that style the setter throws.
				BackColor = Color.Transparent;
				bWillNotHandeException = true;
            }
            finally
            {
				if(false == bWillNotHandeException)
					base.Dispose(true);
            }
        }

        private void DestroyMembers()
        {
			// Detaching from the focus controller removes this button from its list, so no shared
			// state or hit reaches a disposed button.
			FocusController = null;
        }

        private void ActiveBackerButton_MouseDown(object sender,
		System.Windows.Forms.MouseEventArgs e)
        {
			//  Lock this button for dragging or capture for pressed ststus check
			//

			if(WantDragging())
			{
				SetState(StateType.state_dragging);
				OnDragBegin(e);
			}
			else
			{   
				SetState(StateType.state_pressed_hot);
			}
        }

        private void ActiveBackerButton_EnableStateChanged(object sender,
		System.EventArgs e)
        {
            if (Enabled == false)
			{
				SetState(StateType.state_disabled);
			}
			else
			{
				SetState(StateType.state_dormant);
			}
        }

        private void ActiveBackerButton_MouseLeave(object sender, EventArgs e)
        {
			// A press held while the pointer leaves becomes pressed_cold, so releasing the mouse
			// outside the button does not click.
			if(State == StateType.state_hot)
				SetState(StateType.state_dormant);
			else if(State == StateType.state_pressed_hot)
				SetState(StateType.state_pressed_cold);
        }

        private void ActiveBackerButton_MouseUp(object sender,
		System.Windows.Forms.MouseEventArgs e)
        {
			// Unlock button for the drag and also if button was pressed 
			// and mouse cursor is over the button then perform
			// Button.OnClick.

            if (State == StateType.state_pressed_hot)
            {
				// Set mouse up state
				SetState(StateType.state_dormant);

				// Determine if there are any controllers attach to this control
				ActiveBackerFocusController pController = m_pController;
				
				// With a controller, the hit is passed to every linked button, this one included,
				// in place of a local HitExternal.
				if(pController != null)
				{	
					// Send hit states to the controller for processing
					pController.ProcessHit(this);
				}
				else
				{
					HitExternal();
				}
            }
            else if (State == StateType.state_pressed_cold)
            {
				SetState(StateType.state_dormant);
            }
			else if(State == StateType.state_dragging)
			{
				SetState(StateType.state_dormant);
				OnDragEnd(e);
			}
        }

        private void ActiveBackerButton_MouseMove(object sender,
		System.Windows.Forms.MouseEventArgs e)
        {
			bool isMouseOver = false;

			if(m_pController != null)
			{
				Rectangle rcBounds = Bounds;
				Rectangle rcFormBounds = Bounds;
				// The button-local point is shifted into parent coordinates because the controller
				// tests it against every linked button.
				Point ptTest = new Point(e.X + rcFormBounds.Left, e.Y + rcBounds.Top);
				isMouseOver = m_pController.IsPointInControl(ptTest);
			}
			else
			{
				// Without a controller, a non-rectangular Region limits hover and press tracking
				// to the visible shape.
				if (Region != null) 
				{
					Point ptTest = new Point(e.X, e.Y);
					isMouseOver = Region.IsVisible(ptTest);
				} 
				else 
				{
					Rectangle rc = ClientRectangle;
					isMouseOver = rc.Contains(e.X, e.Y);
				}
			}

			if(State == StateType.state_pressed_hot && isMouseOver == false)
            {
				SetState(StateType.state_pressed_cold);
            }
            else if (State == StateType.state_pressed_cold && isMouseOver == true)
            {
				SetState(StateType.state_pressed_hot);
            }
			else if(State == StateType.state_dragging)
			{
				OnDragMove(e);
			}
			else if(StateType.state_dormant == State && isMouseOver == true)
			{
				SetState(StateType.state_hot);
			}
        }

        private void ActiveBackerButton_MouseEnter(object sender,
		System.EventArgs e)
        {
			if(StateType.state_pressed_cold == State)
			{
				SetState(StateType.state_pressed_hot);
			}
			else if(StateType.state_dormant == State)
			{
				SetState(StateType.state_hot);
			}
        }

		// Raise the event 
		protected void raise_OnABClick(object sender, System.EventArgs e) {
            EventHandler<System.EventArgs> handler = this.OnABClick;

            if (handler != null) {
                handler(sender, e);
            }
        }

        private void InitializeComponent()
        {
            this.Name = "ActiveBackerButton";

            this.MouseUp += new
			System.Windows.Forms.MouseEventHandler(ActiveBackerButton_MouseUp);

			this.MouseEnter += new System.EventHandler(ActiveBackerButton_MouseEnter);
			this.MouseLeave += new System.EventHandler(ActiveBackerButton_MouseLeave);

            this.MouseDown += new
			System.Windows.Forms.MouseEventHandler(ActiveBackerButton_MouseDown);

            this.MouseMove += new
			System.Windows.Forms.MouseEventHandler(ActiveBackerButton_MouseMove);

			this.EnabledChanged += new System.EventHandler(ActiveBackerButton_EnableStateChanged);												 
        }

        public void SetHotBitmap(Bitmap pBmp)
		{			
			m_pBmpHot = pBmp;
			this.Invalidate();
		}

		public void SetDisabledBitmap(Bitmap pBmp)
		{			
			m_pBmpDisabled = pBmp;
			this.Invalidate();
		}

		public void SetSelectedBitmap(Bitmap pBmp)
		{
			m_pBmpSelected = pBmp;
			this.Invalidate();
		}

		public void SetOnBitmap(Bitmap pBmp)
		{			
			m_pBmpOn = pBmp;
			this.Invalidate();
		}

		public void SetHalfOnBitmap(Bitmap pBmp)
		{			
			m_pBmpHalfOn = pBmp;
			this.Invalidate();
		}

		// Called to set state of the button particular from the Button Focus Controller
		public void SetStateExternal(StateType s)
		{
			// An unchanged state causes no repaint and no OnSetState call.
			if(m_state != s) 
			{
                m_state = s;

				this.Invalidate();
                OnSetState(s);
			}
		}

		// Called by the Button Fous Controller to distribute clicks from one control
		// to all associated controls
		public void HitExternal()
		{
			// OnClick receives null mouse arguments because the click may come from another linked
			// button.
			OnClick(null);
			raise_OnABClick(this, new EventArgs());
			this.Invalidate();
		}

	    public StateType State
		{
			get
			{
				return m_state;
			}
		}

		// FocusController
		// gets/sets The current focus controller attached to this button.
		// Setting a value different from null means that the current
		// object will attached to the provided Button Focus Controller.
		// Setting a value to null means that a current object will be
		// detached from the current Button Focus Controller.
		private ActiveBackerFocusController m_pController;
		public ActiveBackerFocusController FocusController
		{
			get
			{
				return m_pController;
			}
			set
			{
				ActiveBackerFocusController ctrl = m_pController;
				// Setting the same controller again does nothing. Otherwise the button is released
				// from the old controller before it attaches to the new one.
				if(value != ctrl) 
				{
					if(ctrl != null)
					{
						ctrl.ReleaseControl(this);
					}

					m_pController = value;
					
					if(value != null)
					{
						value.AttachControl(this);
					}
				}
			}
		}

        // Called by the toolbar to perform all drawing calls. In deived
		// classes should be overriden to provide new block of calls.
		// The main requerement should be to call into the base class
		// OnPaint which will perform this operation anyway and needed for
		// base elements.    
        protected override void OnPaint(PaintEventArgs pe)
        {
            Bitmap pBmp = BitmapForDrawing();
			
			// A derived class can supply the bitmap through BitmapForDrawing; the state-based
			// choice below is used only when it returns null.
			if(pBmp == null)
			{
				switch(StateForDrawing())
				{
				case StateType.state_pressed_hot:
				case StateType.state_dragging:
					// Pressed and dragging use the selected image and fall back to the hot image
					// when no selected image is set.
					pBmp = m_pBmpSelected;
					if(pBmp == null)
						pBmp = m_pBmpHot;
					break;

				case StateType.state_hot:
					pBmp = m_pBmpHot;
					break;

				case StateType.state_disabled:
					pBmp = m_pBmpDisabled;
					break;

				case StateType.state_pressed_cold:
				default:
					// Dormant and pressed_cold draw nothing here and leave the parent's background
					// showing through.
					pBmp = null;
					break;
				}
			}

			if(pBmp != null)
			{
				PointF pt = new PointF(0x00, 0x00);
				pe.Graphics.DrawImage(pBmp, pt);
			}
        }

		// Called to determine if control wants drag operation
        protected virtual bool WantDragging()
        {
            return false;
        }

        // Called on the grag operation begin
        protected virtual void OnDragBegin(MouseEventArgs e)
        {
        }

        // Called on the grag operation end
        protected virtual void OnDragEnd(MouseEventArgs e)
        {
        }

        // Called on the grag operation in process
        protected virtual void OnDragMove(MouseEventArgs e)
        {
        }

        // Called on the Button click either from the control or externally
        protected virtual void OnClick(MouseEventArgs e)
        {
        }

        // Called when control state was changed
        protected virtual void OnSetState(StateType s)
        {
        }

        // Called by the Paint procedure to determine what state should be used during
		// draw operation.
        protected virtual StateType StateForDrawing()
        {
            return m_state;
        }

        // Called by the Paint procedure to deternime what bitmap to draw depending on
		// the control state.
        protected virtual System.Drawing.Bitmap BitmapForDrawing()
        {
            return null;
        }

        protected System.Drawing.Bitmap BmpHot()
        {
            return m_pBmpHot;
        }

        protected System.Drawing.Bitmap BmpSel()
        {
            return m_pBmpSelected;
        }

        protected System.Drawing.Bitmap BmpDis()
        {
            return m_pBmpDisabled;
        }

        protected System.Drawing.Bitmap BmpOn()
        {
            return m_pBmpOn;
        }

        protected System.Drawing.Bitmap BmpHOn()
        {
            return m_pBmpHalfOn;
        }

        // State that button is about to be changed to
        protected void SetState(StateType s)
        {
            // With a controller attached, the state is applied to every linked button through it.
            ActiveBackerFocusController pController = m_pController;
            
				if(pController != null)
				{
					pController.ProcessEvent(s, this);
				}
				else
				{
					// Set state as usually
                    SetStateExternal(s);
                }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                try
                {
                    DestroyMembers();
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
	}
}
