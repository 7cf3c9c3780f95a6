using System;

namespace WinControls
{
	using System;
	using System.Runtime.InteropServices;
	using System.Windows.Forms;

	public partial class ControlSack : IDisposable
	{
		
		// We collect all the controls in an array so that we can just get them in one.
		private enum ButtonCodes
		{
			but_pickSoundID,
			but_channelUp,
			but_channelDown,
			but_pickDevice,
			but_solo,
			but_mute,
			UI1Button,
			UI2Button,
			UI3Button,
			UI4Button
		}
		
		private enum RotorCodes
		{
			rotor_fx1,
			rotor_fx2,
			rotor_fx3,
			rotor_fx4
		}
		
		// required to operate
		
		private MixerSlider m_fader;
		private MixerSlider m_panpot;
		private MixerSlider m_trim;
		private DisclosureButton m_discBut;
		
		private unsafe MixerFront.CommonMixerStrip* m_pReceiver;
		
		private System.Windows.Forms.Control[] m_controls;
		/// <summary>
		/// The array size must cover every EnableState.Control index and both user blocks; the last
		/// user continuous slot is 26 + 8 - 1 = 33.
		/// </summary>
		const int num_controls = 34;

		// Slots in m_controls holding the user text fields and the user continuous controls
		const int user_text_first = 18;
		const int user_rotor_first = 26;
		const int num_user_slots = 8;
		
		public unsafe ControlSack()
		{
			
			m_fader = null;
			m_panpot = null;
			m_trim = null;
			m_discBut = null;
			m_pReceiver = null;
			
			
			m_controls = new Control[num_controls];
			
		}
		
		private unsafe void Release()
		{
			
			System.Windows.Forms.Control[] p = m_controls;
			if (p != null)
			{
				for (int i = 0; i < p.Length; ++i)
				{
					m_controls[i] = null;
				}
				
				m_controls = null;
			}
			m_fader = null;
			m_panpot = null;
			m_trim = null;
			m_discBut = null;
			m_pReceiver = null;
		}

        public unsafe void SetCallbackReceiver(MixerFront.CommonMixerStrip* pStrip)
		{
			m_pReceiver = pStrip;
		}
		
		#region public accessors
		#region Fader : MixerSlider handling
		// Controls
		public virtual double MeterLevel
		{
			get
			{
				MeterControl pMeter = m_fader as MeterControl;
				if (pMeter != null)
				{
					return pMeter.MeterLevel;
				}
				else
					return 0.0;
			}
			set
			{
				MeterControl f = m_fader as MeterControl;
				if (f != null)
					f.MeterLevel = value;
			}
		}
		
		#endregion
		#region Pan
		public virtual double Volume
		{
			get
			{
				MixerSlider f = m_fader;
				if (f != null)
					return f.Value;
				else
					return 0.0;
			}
			set
			{
				MixerSlider f = m_fader;
				if (f != null)
					f.Value = value;
			}
		}
		
		public virtual double Pan
		{
			get
			{
				MixerSlider f = m_panpot;
				if (f != null)
					return f.Value;
				else
					return 0.0;
			}
			set
			{
				MixerSlider f = m_panpot;
				if (f != null)
					f.Value = value;
			}
		}
		#endregion
		#region Controls that are textual
		public virtual string Name
		{
			get
			{
				{
					Control[] ctr = m_controls;
					// The text accessors index m_controls directly, so after Dispose, which nulls
					// the array, they throw instead of returning null.
					if (ctr[(int)EnableState.Control.name_text] != null)
						return ctr[(int)EnableState.Control.name_text].Text;
					else
						return null;
				}
			}
			
			set
			{
				{
					Control[] ctr = m_controls;
					if (ctr[(int)EnableState.Control.name_text] != null)
						ctr[(int)EnableState.Control.name_text].Text = value;
				}
			}
		}
		
		public virtual string SoundID
		{
			get
			{
				{
					Control[] ctr = m_controls;
					if (ctr[(int)EnableState.Control.soundID_text] != null)
						return ctr[(int)EnableState.Control.soundID_text].Text;
					else
						return null;
				}
			}
			
			set
			{
				{
					Control[] ctr = m_controls;
					if (ctr[(int)EnableState.Control.soundID_text] != null)
						ctr[(int)EnableState.Control.soundID_text].Text = value;
				}
			}
		}
		
		public virtual string PlaybackDevice
		{
			get
			{
				{
					Control[] ctr = m_controls;
					if (ctr[(int)EnableState.Control.device_text] != null)
						return ctr[(int)EnableState.Control.device_text].Text;
					else
						return null;
				}
			}
			
			set
			{
				{
					Control[] ctr = m_controls;
					if (ctr[(int)EnableState.Control.device_text] != null)
						ctr[(int)EnableState.Control.device_text].Text = value;
				}
			}
		}
		
		public virtual string MidiChannel
		{
			get
			{
				{
					Control[] ctr = m_controls;
					if (ctr[(int)EnableState.Control.channel_text] != null)
						return ctr[(int)EnableState.Control.channel_text].Text;
					else
						return null;
				}
			}
			
			set
			{
				{
					Control[] ctr = m_controls;
					if (ctr[(int)EnableState.Control.channel_text] != null)
						ctr[(int)EnableState.Control.channel_text].Text = value;
				}
			}
		}
		#endregion
		#region Buttons
		
		[return:MarshalAs(UnmanagedType.U1)]
		public unsafe bool GetSoloState(MixerFront.SoloState.SoloState* state)
		{
			ActiveBackerToolbarButton
				but = m_controls[(int)EnableState.Control.but_Solo] as ActiveBackerToolbarButton;

			if (but != null)
			{
				*state = but.Checked ? MixerFront.SoloState.SoloState.NotInAudibleSolo : MixerFront.SoloState.SoloState.InAudibleSolo;
				return true;
			}

			return false;
		}
		
		public void SetSoloState(MixerFront.SoloState.SoloState state)
		{
			ActiveBackerToolbarButton
				but = m_controls[(int)EnableState.Control.but_Solo] as ActiveBackerToolbarButton;

			if (but != null)
			{
				but.Checked = (state == MixerFront.SoloState.SoloState.InAudibleSolo) ? false : true;
			}
		}
		
		[return:MarshalAs(UnmanagedType.U1)]
		unsafe public bool GetMuteState(MixerFront.MuteState.MuteState* state)
		{
			ActiveBackerTriStateButton
				but = m_controls[(int)EnableState.Control.but_Mute] as ActiveBackerTriStateButton;

			if (but != null)
			{
				switch(but.CheckState)
				{
					case WinControls.ActiveBackerTriStateButton.checkState.check_off:
						*state = MixerFront.MuteState.MuteState.NotMuted;
						return true;
					case WinControls.ActiveBackerTriStateButton.checkState.check_mid:
						*state = MixerFront.MuteState.MuteState.MutedByOthers;
						return true;
					case WinControls.ActiveBackerTriStateButton.checkState.check_on:
						*state = MixerFront.MuteState.MuteState.Muted;
						return true;
				}
			}
			
			return false;
		}
		
		public void SetMuteState(MixerFront.MuteState.MuteState state)
		{
			ActiveBackerTriStateButton
				but = m_controls[(int)EnableState.Control.but_Mute] as ActiveBackerTriStateButton;

			if (but != null)
			{
				switch (state)
				{
					case MixerFront.MuteState.MuteState.Muted:
						but.CheckState = ActiveBackerTriStateButton.checkState.check_on;
						break;
					case MixerFront.MuteState.MuteState.MutedByOthers:
						but.CheckState = ActiveBackerTriStateButton.checkState.check_mid;
						break;
					case MixerFront.MuteState.MuteState.NotMuted:
						but.CheckState = ActiveBackerTriStateButton.checkState.check_off;
						break;
				}
			}
		}

		#endregion
		#region User Controls
		public double GetUserContinuousValue(int nSlot)
		{
			double
				result = 0.0;
			ActiveBackerContinuousControl
				abcc = null;
			// The offset is rebased before the range check so a negative or too-large slot returns
			// 0.0 instead of indexing another block.
			int
				offset = nSlot + user_rotor_first;
			if (offset >= user_rotor_first && offset < user_rotor_first + num_user_slots)
				abcc = m_controls[offset] as ActiveBackerContinuousControl;

			if (abcc != null)
				result = abcc.Value;
			
			return result;
		}
		
		public void SetUserContinuousValue(int nSlot, double dVal)
		{
			ActiveBackerContinuousControl
				abcc = null;
			int
				offset = nSlot + user_rotor_first;

			if (offset >= user_rotor_first && offset < user_rotor_first + num_user_slots)
				abcc = m_controls[offset] as ActiveBackerContinuousControl;

			if (abcc != null)
				abcc.Value = dVal;
		}
		
		public void SetUserContinuousControlStickyPoint(int nSlot, double dVal)
		{
			ActiveBackerContinuousControl
				abcc = null;
			int
				offset = nSlot + user_rotor_first;

			if (offset >= user_rotor_first && offset < user_rotor_first + num_user_slots)
				abcc = m_controls[offset] as ActiveBackerContinuousControl;

			if (abcc != null)
				abcc.StickValue = dVal;
		}

		public string GetUserText(int nSlot)
		{
			ActiveBackerText
				abt = null;
			int
				offset = nSlot + user_text_first;

			if (offset >= user_text_first && offset < user_text_first + num_user_slots)
				abt = m_controls[offset] as ActiveBackerText;

			if (abt != null)
				return ((System.Windows.Forms.UserControl)abt).Text;
			
			return null;
		}
		
		public void SetUserText(ActiveBackerText pText, int nSlot)
		{
			// Checks the range 0 to 7 by hand instead of using num_user_slots and, unlike
			// SetUserContinuousControl, hooks no events.
			if ((nSlot >= 0) && (nSlot <= 7))
			{
				m_controls[nSlot + user_text_first] = pText;
			}
		}
		public void SetUserText(int nSlot, string pText)
		{
			ActiveBackerText
				pCust = null;
			int
				offset =  nSlot + user_text_first;
			
			if (offset >= user_text_first && offset < user_text_first + num_user_slots)
				pCust = m_controls[offset] as ActiveBackerText;

			if (pCust != null)
				pCust.Text = pText;
		}
		#endregion
		#region Trim
		public virtual double Trim
		{
			get
			{
				MixerSlider f = m_trim;
				if (f != null)
					return f.Value;
				else
					return 0.0;
			}
			set
			{
				MixerSlider f = m_trim;
				if (f != null)
					f.Value = value;
			}
		}
		#endregion
		#region DiscClose Button
		
		public void SetDiscButtonState([MarshalAs(UnmanagedType.U1)]bool bExpanded)
		{
			DisclosureButton pb = m_discBut;
			if (pb != null)
				pb.SetOpen(bExpanded);
		}
		
		public void SetDiscButtonVisibility([MarshalAs(UnmanagedType.U1)] bool bShow)
		{
			DisclosureButton pb = m_discBut;
			if (pb != null)
				pb.Visible = bShow;
		}

        #endregion
        #endregion
        #region Setters for controls

        public void SetDiscButton(DisclosureButton pBut)
		{
			m_discBut = pBut;
			// The disclosure button also fills the close slot so it can be reached by index like
			// the other controls.
			m_controls[(int)EnableState.Control.but_Close] = pBut;
			HookupDiscButton();
		}
		
		public void SetNameField(System.Windows.Forms.Control pTxt)
		{
			m_controls[(int)EnableState.Control.name_text] = pTxt;
		}
		
		public void SetSoundIDField(System.Windows.Forms.Control pTxt)
		{
			m_controls[(int)EnableState.Control.soundID_text] = pTxt;
		}
		
		public void SetSoundIDButton(ActiveBackerButton pBut)
		{
			m_controls[(int)EnableState.Control.soundID_but] = pBut;
			HookupButton(pBut,ButtonCodes.but_pickSoundID);
		}
		
		public void SetPlaybackDeviceField(System.Windows.Forms.Control pTxt)
		{
			m_controls[(int)EnableState.Control.device_text] = pTxt;
		}
		
		public void SetPlaybackDeviceButton(ActiveBackerButton pBut)
		{
			m_controls[(int)EnableState.Control.device_but] = pBut;
			HookupButton(pBut,ButtonCodes.but_pickDevice);
		}
		
		#region Fader : MixerSlider handling
		
		public void SetFader(MixerSlider pMeter)
		{
			m_fader = pMeter;
			m_controls[(int)EnableState.Control.fader_control] = pMeter;
			HookupFader();	
		}
		#endregion
		#region Pan
		
		public void SetPan(MixerSlider pPan)
		{
			m_panpot = pPan;
			m_controls[(int)EnableState.Control.pan_control] = pPan;
			HookupPanPot();
		}

        #endregion
        #region buttons
		
		public void SetSoloButton(ActiveBackerButton pBut)
		{
			m_controls[(int)EnableState.Control.but_Solo] = pBut;
			HookupButton(pBut,ButtonCodes.but_solo);
		}
		
		public void SetMuteButton(ActiveBackerButton pBut)
		{
			m_controls[(int)EnableState.Control.but_Mute] = pBut;
			HookupButton(pBut,ButtonCodes.but_mute);
		}
		#endregion
		#region User Control buttons
		public void SetUIButton1(ActiveBackerButton pBut)
		{
			m_controls[(int)EnableState.Control.but_UI1] = pBut;
			HookupButton(pBut,ButtonCodes.UI1Button);
		}
		
		public void SetUIButton2(ActiveBackerButton pBut)
		{
			m_controls[(int)EnableState.Control.but_UI2] = pBut;
			HookupButton(pBut,ButtonCodes.UI2Button);
		}
		
		public void SetUIButton3(ActiveBackerButton pBut)
		{
			m_controls[(int)EnableState.Control.but_UI3] = pBut;
			HookupButton(pBut,ButtonCodes.UI3Button);
		}
		
		public void SetUIButton4(ActiveBackerButton pBut)
		{
			m_controls[(int)EnableState.Control.but_UI4] = pBut;
			HookupButton(pBut,ButtonCodes.UI4Button);
		}
		
		/// <summary>
		/// An out-of-range slot is ignored silently.
		/// </summary>
		public void SetUserContinuousControl(ActiveBackerContinuousControl pControl, int nSlot)
		{
			if (nSlot >= 0 && nSlot < num_user_slots)
			{
				m_controls[nSlot + user_rotor_first] =  pControl;
				HookupContinuousControl(pControl);
			}
		}
		#endregion
		#region Trim
		
		public void SetTrim(MixerSlider pTrim)
		{
			m_trim = pTrim;
			m_controls[(int)EnableState.Control.trim_control] = pTrim;
			HookupTrim();
		}
		#endregion
		#region Channel
		
		public void SetChannelField(System.Windows.Forms.Control pTxt)
		{
			m_controls[(int)EnableState.Control.channel_text] = pTxt;
		}
		
		public void SetChannelUpButton(ActiveBackerButton pBut)
		{
			m_controls[(int)EnableState.Control.channel_up] = pBut;
			HookupButton(pBut,ButtonCodes.but_channelUp);
		}
		
		public void SetChannelDownButton(ActiveBackerButton pBut)
		{
			m_controls[(int)EnableState.Control.channel_down] = pBut;
			HookupButton(pBut,ButtonCodes.but_channelDown);
		}
		#endregion
        #endregion
        #region Event handling
		
		#region DiscButton 
		
		private void DiscChanged(Object sender, DisclosureButtonEventArgs e)
		{
			
		}

        #endregion
        #region Hookup methods
		
		private void HookupFader()
		{
			if (m_fader != null)
			{
				m_fader.slideStart += new System.EventHandler<SliderEventArgs>(FaderStart);
				m_fader.slideContinue += new System.EventHandler<SliderEventArgs>(FaderContinue);
				m_fader.slideEnd += new System.EventHandler<SliderEventArgs>(FaderEnd);
				// The fader and trim snap to 0.75 and the pan to its centre, 0.5, on a 0 to 1
				// scale.
				m_fader.StickValue = 0.75;
			}
		}
		
		private void HookupPanPot()
		{
			if (m_panpot != null)
			{
				m_panpot.slideStart += new System.EventHandler<SliderEventArgs>(PanStart);
				m_panpot.slideContinue += new System.EventHandler<SliderEventArgs>(PanContinue);
				m_panpot.slideEnd += new System.EventHandler<SliderEventArgs>(PanEnd);
				m_panpot.StickValue = 0.5;
			}
		}
		
		private void HookupTrim()
		{
			if (m_trim != null)
			{
				m_trim.slideStart += new System.EventHandler<SliderEventArgs>(TrimStart);
				m_trim.slideContinue += new System.EventHandler<SliderEventArgs>(TrimContinue);
				m_trim.slideEnd += new System.EventHandler<SliderEventArgs>(TrimEnd);
				m_trim.StickValue = 0.75;
			}
		}
		
		private void HookupContinuousControl(ActiveBackerContinuousControl pControl)
		{
			if (pControl != null)
			{
				pControl.slideStart += new System.EventHandler<SliderEventArgs>(ContinuousControlStart);
				pControl.slideContinue += new System.EventHandler<SliderEventArgs>(ContinuousControlContinue);
				pControl.slideEnd += new System.EventHandler<SliderEventArgs>(ContinuousControlEnd);
			}
		}

		private void HookupDiscButton()
		{
			if (m_discBut != null)
			{
				m_discBut.discChangingState += new System.EventHandler<DisclosureButtonEventArgs>(DiscChanging);
				m_discBut.discChangedState += new System.EventHandler<DisclosureButtonEventArgs>(DiscChanged);
			}
		}
		
		/// <summary>
		/// ControlID carries the ButtonCodes value so the shared HitButton handler can tell which
		/// button fired.
		/// </summary>
		private void HookupButton(ActiveBackerButton pBut,ButtonCodes nCode)
		{
			if (pBut != null)
			{
				// Calling a setter twice with the same control adds its handlers twice, so each
				// change is then reported twice.
				pBut.ControlID = (int)nCode;
				pBut.OnABClick += new System.EventHandler<System.EventArgs>(HitButton);
			}
		}
		
		#endregion
		
		#region Helper functions - single points of access for controls
		
		private ActiveBackerContinuousControl GetUserContinuousControl(int nSlot)
		{
			ActiveBackerContinuousControl abcc = null;
			int
				offset = nSlot + user_rotor_first;

			if (offset >= user_rotor_first && offset < user_rotor_first + num_user_slots)
				abcc = m_controls[offset] as ActiveBackerContinuousControl;
			
			return abcc;
		}
		
		private ActiveBackerText GetUserTextControl(int nSlot)
		{
			ActiveBackerText
				abt = null;
			int
				offset = nSlot + user_text_first;

			if (offset >= user_text_first && offset < user_text_first + num_user_slots)
				abt = m_controls[offset] as ActiveBackerText;				

			return abt;
		}
        #endregion
        #endregion

        #region Destructor support
        /// <summary>
        /// There is no finaliser, so the disposing flag is always true here; Release only drops
        /// references and never unsubscribes the events.
        /// </summary>
        protected virtual void Dispose(bool b)
        {
            if (b == true)
            {
                Release();
            }
        }

        public void Dispose()
        {
            Dispose(true);
            System.GC.SuppressFinalize(this);
            
        }
        #endregion
    }

}
