/*
 * Gathers the Windows Forms controls of one mixer strip view into a fixed array and links them to
 * a native host. The Set* methods each store a control in its slot and attach handlers; the
 * properties and Get/Set methods then read or write values, check states and texts, and do nothing
 * or return a default while a slot is empty. User drags and clicks become calls through function
 * pointers read from the IMixerUICallbacks vtable, which is reached through the strip given to
 * SetCallbackReceiver. GetEnableState, SetEnableState, SetTooltips and CopyValuesTo move state
 * between the array and native structures or another view of the same strip. Dispose clears the
 * array and every held reference.
 */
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
			/// <summary>
			/// Values run 0 to 9 in declaration order. HookupButton stores the code as the button's
			/// ControlID and HitButton casts it back, so the code also reaches the host as the
			/// strip hint number; for example UI1Button is 6.
			/// </summary>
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
		/// <summary>
		/// The fader, pan and trim sliders are also kept in m_controls. These typed copies let the
		/// value properties and hookups reach them without a cast.
		/// </summary>
		private MixerSlider m_panpot;
		private MixerSlider m_trim;
		/// <summary>
		/// Also stored at but_Close in m_controls; null until SetDiscButton is called.
		/// </summary>
		private DisclosureButton m_discBut;
		
		/// <summary>
		/// Kept as given, not copied or owned. Callbacks reaches the host through it, and it is
		/// passed as the IMixerStrip argument of every notification; while it is null, no host
		/// callback is made.
		/// </summary>
		private unsafe MixerFront.CommonMixerStrip* m_pReceiver;
		
		/// <summary>
		/// Indices 0 to 17 are EnableState.Control values, 18 to 25 the user texts and 26 to 33 the
		/// user continuous controls. An empty slot holds null.
		/// </summary>
		private System.Windows.Forms.Control[] m_controls;
		/// <summary>
		/// 34 = 18 enable-state slots + 8 user texts + 8 user continuous controls, which equals
		/// user_rotor_first + num_user_slots.
		/// </summary>
		const int num_controls = 34;

		// Slots in m_controls holding the user text fields and the user continuous controls
		const int user_text_first = 18;
		/// <summary>
		/// 26 = user_text_first + num_user_slots, so the two user ranges sit back to back after the
		/// enable-state slots.
		/// </summary>
		const int user_rotor_first = 26;
		/// <summary>
		/// Slot numbers given to the user accessors run 0 to 7; for example, slot 3 maps to index
		/// 21 for a text and to index 29 for a continuous control.
		/// </summary>
		const int num_user_slots = 8;

		// EnableState holds one State per EnableState.Control, fader_control to but_Close; a
		// State is 0 for a disabled control and 1 for an enabled one.
		const int num_states = 18;
		const int state_disabled = 0;
		const int state_enabled = 1;

		// The longest tooltip text read from the truck, in characters
		const int tip_capacity = 256;

		// The host's IMixerUICallbacks vtable slots used here: the Notify* defaults of
		// Module1.StripsAndCallbacks.cs in their order.
		private enum CallbackSlot
		{
			/// <summary>
			/// Each value is an index into the host's vtable, and HostSlot scales it by the pointer
			/// size. Numbers missing from the sequence are slots this class never calls.
			/// </summary>
			PanChanged = 0,
			VolumeChanged = 1,
			TrimChanged = 3,
			ChannelValueChanged = 6,
			StripHint = 12,
			StripTypeOpenState = 14,
			MuteToggled = 16,
			SoloToggled = 17,
			StripDelta = 18,
			BatchBegin = 23,
			BatchEnd = 24
		}

		// The host's button handlers, by EnableState.Control (SetUIButtonHandler); null until one
		// is set.
		private unsafe MixerFront.IButtonHandler*[] m_handlers;
		
		/// <summary>
		/// Starts with no receiver, no typed controls and an array of num_controls null slots. Each
		/// Set* method writes only its own slot.
		/// </summary>
		public unsafe ControlSack()
		{
			
			m_fader = null;
			m_panpot = null;
			m_trim = null;
			m_discBut = null;
			m_pReceiver = null;
			
			
			m_controls = new Control[num_controls];
			
		}
		
		/// <summary>
		/// Nulls each slot and then drops the array itself, so the sack holds no reference to any
		/// control or to the native strip afterwards.
		/// </summary>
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

        /// <summary>
        /// Passing null turns the host notifications off, because Callbacks then returns null. The
        /// handlers set through SetUIButtonHandler are still called.
        /// </summary>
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
				// Only a fader that is a MeterControl carries a meter. With any other fader, or
				// with none, the level reads as 0.0 and writes are dropped.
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
				// Reads 0.0 and drops writes while no fader has been set; Pan and Trim work the
				// same way with their own sliders.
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
		/// <summary>
		/// The four text properties read and write the Text of whatever control sits in their slot,
		/// and return null when that slot is empty.
		/// </summary>
		public virtual string Name
		{
			get
			{
				{
					Control[] ctr = m_controls;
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
			// SetSoloButton accepts any ActiveBackerButton, but only an ActiveBackerToolbarButton
			// has a Checked state here. With any other kind, or with no button, this returns false
			// and leaves *state untouched. A checked button reports NotInAudibleSolo and an
			// unchecked one reports InAudibleSolo.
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
				// This is the inverse of the mapping in GetSoloState: any state other than
				// InAudibleSolo checks the button, so a get followed by a set restores the same
				// Checked value.
				but.Checked = (state == MixerFront.SoloState.SoloState.InAudibleSolo) ? false : true;
			}
		}
		
		[return:MarshalAs(UnmanagedType.U1)]
		unsafe public bool GetMuteState(MixerFront.MuteState.MuteState* state)
		{
			// Off, mid and on map one to one onto NotMuted, MutedByOthers and Muted. A button that
			// is not tri-state, or a check state outside these three, returns false with *state
			// untouched.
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
				// A state outside the three cases leaves the button as it is.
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
		/// <summary>
		/// The slot is turned into an array index first, and that index is range-checked, so only
		/// slots 0 to 7 are read. For example, slot 8 gives index 34 and slot -1 gives index 25;
		/// both are rejected and the result is 0.0.
		/// </summary>
		public double GetUserContinuousValue(int nSlot)
		{
			double
				result = 0.0;
			ActiveBackerContinuousControl
				abcc = null;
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
		
		/// <summary>
		/// Sets the control's StickValue, the same property the hookups give the fader (0.75), pan
		/// (0.5) and trim (0.75).
		/// </summary>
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

		/// <summary>
		/// Returns null for an out-of-range slot, for an empty slot, or for a control that is not
		/// an ActiveBackerText.
		/// </summary>
		public string GetUserText(int nSlot)
		{
			ActiveBackerText
				abt = null;
			int
				offset = nSlot + user_text_first;

			if (offset >= user_text_first && offset < user_text_first + num_user_slots)
				abt = m_controls[offset] as ActiveBackerText;

			if (abt != null)
				return abt.Text;
			
			return null;
		}
		
		/// <summary>
		/// Places the control in user text slot 0 to 7 and replaces any earlier one; a null pText
		/// empties the slot. No event is hooked for text controls.
		/// </summary>
		public void SetUserText(ActiveBackerText pText, int nSlot)
		{
			if ((nSlot >= 0) && (nSlot <= 7))
			{
				m_controls[nSlot + user_text_first] = pText;
			}
		}
		/// <summary>
		/// Sets the text of a control already placed. The string is dropped when the slot is out of
		/// range or empty.
		/// </summary>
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
		
		/// <summary>
		/// SetOpen jumps the arrow to its end angle and raises no disclosure events, so
		/// DiscChanging does not tell the host again about a state the host set.
		/// </summary>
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
		#region Enable states, tooltips and button handlers
		
		/// <summary>
		/// Writes each control's enabled state into the vector, growing it to one State per
		/// EnableState.Control first. Entries of controls this strip does not have are left as
		/// they are, so the other view of the same strip can fill them.
		/// </summary>
		public unsafe void GetEnableState(EnableState* state)
		{
			// With no vector, or after Dispose, the call does nothing.
			if (state == null || m_controls == null)
				return;
			
			// The EnableState is handed to the native helpers as a ControlFlagBlock.
			CppRuntime.ControlFlagBlock* block = (CppRuntime.ControlFlagBlock*)state;
			// Element count = (end - begin) >> 2, because subtraction binds tighter than the
			// shift. The begin pointer is read at byte 4 and the end pointer at byte 8, and each
			// State takes 4 bytes. For example, begin 0x1000 and end 0x1048 gives 0x48 / 4 = 18.
			int count = *(int*)((byte*)state + 8) - *(int*)((byte*)state + 4) >> 2;
			// Only a vector shorter than 18 entries is handed to FillStateVector, with
			// state_enabled as the fill value.
			if (count < num_states)
			{
				EnableState.State fill = (EnableState.State)state_enabled;
				Module1.FillStateVector(block, num_states, &fill);
			}
			
			// Only the first 18 slots carry enable states, so the user texts and controls are
			// never reported. Each State is written as an int through the pointer GetStateAt
			// returns.
			for (int i = 0; i < num_states; ++i)
			{
				Control ctrl = m_controls[i];
				if (ctrl != null)
					*(int*)Module1.GetStateAt(block, (uint)i) = ctrl.Enabled ? state_enabled : state_disabled;
			}
		}
		
		/// <summary>
		/// Enables or disables each control that has an entry in the vector; any State other than
		/// 0 enables.
		/// </summary>
		public unsafe void SetEnableState(EnableState* state)
		{
			if (state == null || m_controls == null)
				return;
			
			CppRuntime.ControlFlagBlock* block = (CppRuntime.ControlFlagBlock*)state;
			int count = *(int*)((byte*)state + 8) - *(int*)((byte*)state + 4) >> 2;
			// The loop is bounded by both 18 and the vector's count. A short vector changes only
			// the controls it covers and leaves the others as they are.
			for (int i = 0; i < num_states && i < count; ++i)
			{
				Control ctrl = m_controls[i];
				if (ctrl != null)
					ctrl.Enabled = *(int*)Module1.GetStateAt(block, (uint)i) != state_disabled;
			}
		}
		
		/// <summary>
		/// Sets the tooltips of the strip's controls from the truck. Its strip texts are one
		/// StringToken per m_controls slot, in the block whose address is at +8 (the truck's
		/// strip tip setters in Module1.TruckAndFormatters.cs write them: fader at 0, UI
		/// buttons from 24, user texts from 72, user controls from 104). Its value formatters
		/// are a vector of ITooltipFormatter* at +20 (first at +24, last at +28), one per
		/// m_controls slot as well; each ActiveBackerControl gets its own.
		/// </summary>
		public unsafe void SetTooltips(MixerFront.CommonTooltipTruck* pTruck, ToolTip pTip)
		{
			// Each argument must be present; after Dispose nothing is set.
			if (pTruck == null || pTip == null || m_controls == null)
				return;
			
			// The address of the token block is read as a 4-byte value at offset 8 of the truck.
			// Each token is 4 bytes, so slot i's token sits at i * 4; for example, the user texts
			// from slot 18 start at byte 72.
			MixerFront.StringToken* pTokens = (MixerFront.StringToken*)(*(int*)((byte*)pTruck + 8));
			// The formatter vector sits inside the truck itself at offset 20, not behind a
			// pointer.
			CppRuntime.HandleTable* pFormatters = (CppRuntime.HandleTable*)((byte*)pTruck + 20);
			uint nFormatters = Module1.HandleTableSize(pFormatters);
			// One 256-char stack buffer is reused for every control's text.
			char* buffer = stackalloc char[tip_capacity];
			
			for (int i = 0; i < num_controls; ++i)
			{
				Control ctrl = m_controls[i];
				if (ctrl == null)
					continue;
				
				if (pTokens != null)
				{
					// length goes in as the buffer's capacity and comes back as the copied length.
					// It is clamped to 256 again, so the new string never takes more than the
					// buffer holds.
					uint length = tip_capacity;
					// A failed copy leaves the control's current tooltip unchanged.
					if (Module1.CopyTokenText(Module1.GetStringManager(), (MixerFront.StringToken*)((byte*)pTokens + i * 4), buffer, &length))
						pTip.SetToolTip(ctrl, new string(buffer, 0, (int)Math.Min(length, (uint)tip_capacity)));
				}
				
				ActiveBackerControl abc = ctrl as ActiveBackerControl;
				// Only an ActiveBackerControl takes a formatter, and only while its slot index is
				// inside the vector. The pointer is read as a 4-byte value from the entry
				// GetFormatterAt returns.
				if (abc != null && (uint)i < nFormatters)
					abc.TooltipFormatter = (MixerFront.ITooltipFormatter*)(*(int*)Module1.GetFormatterAt(pFormatters, (uint)i));
			}
		}
		
		/// <summary>
		/// Keeps the host's handler for a button (the UI buttons, but_UI1 to but_UI4); HitButton
		/// calls it in place of the host's callbacks. A null handler removes it.
		/// </summary>
		public unsafe void SetUIButtonHandler(MixerFront.IButtonHandler* pHandler, EnableState.Control control)
		{
			// Any control index from 0 to 17 is accepted, not only the UI buttons. The array is
			// created on first use, and each pointer is stored without being copied or owned.
			int index = (int)control;
			if (index < 0 || index >= num_states)
				return;
			
			if (m_handlers == null)
				m_handlers = new MixerFront.IButtonHandler*[num_states];
			m_handlers[index] = pHandler;
		}
		
		/// <summary>
		/// Gives the strip's other view this view's values, states and texts when the strip opens or
		/// closes: each control that this view has sets the same control there.
		/// </summary>
		public unsafe void CopyValuesTo(ControlSack other)
		{
			// Values go through the other sack's setters, which drop them where the other view
			// lacks the control. The meter level is copied only together with a fader, since the
			// fader is what carries it.
			if (m_fader != null)
			{
				other.Volume = Volume;
				other.MeterLevel = MeterLevel;
			}
			if (m_panpot != null)
				other.Pan = Pan;
			if (m_trim != null)
				other.Trim = Trim;
			
			// Solo and mute are copied only when this view's button has the type the getter needs,
			// so that the getter reports success.
			MixerFront.SoloState.SoloState solo;
			if (GetSoloState(&solo))
				other.SetSoloState(solo);
			MixerFront.MuteState.MuteState mute;
			if (GetMuteState(&mute))
				other.SetMuteState(mute);
			
			// The four text fields are copied straight between the two arrays, so both views must
			// have the field.
			foreach (EnableState.Control text in new EnableState.Control[] { EnableState.Control.name_text, EnableState.Control.soundID_text, EnableState.Control.device_text, EnableState.Control.channel_text })
			{
				if (m_controls[(int)text] != null && other.m_controls[(int)text] != null)
					other.m_controls[(int)text].Text = m_controls[(int)text].Text;
			}
			// Each of the 8 user slots that this view fills is copied, text and continuous value
			// separately.
			for (int n = 0; n < num_user_slots; ++n)
			{
				if (GetUserTextControl(n) != null)
					other.SetUserText(n, GetUserText(n));
				if (GetUserContinuousControl(n) != null)
					other.SetUserContinuousValue(n, GetUserContinuousValue(n));
			}
		}
		
		#endregion
        #endregion
        #region Setters for controls

        /// <summary>
        /// Stores the button in the but_Close slot as well, then hooks both disclosure events. Each
        /// call attaches the handlers again.
        /// </summary>
        public void SetDiscButton(DisclosureButton pBut)
		{
			m_discBut = pBut;
			m_controls[(int)EnableState.Control.but_Close] = pBut;
			HookupDiscButton();
		}
		
		/// <summary>
		/// The text fields get no event handlers. They are reached only through the text
		/// properties, CopyValuesTo, the enable-state methods and SetTooltips.
		/// </summary>
		public void SetNameField(System.Windows.Forms.Control pTxt)
		{
			m_controls[(int)EnableState.Control.name_text] = pTxt;
		}
		
		public void SetSoundIDField(System.Windows.Forms.Control pTxt)
		{
			m_controls[(int)EnableState.Control.soundID_text] = pTxt;
		}
		
		/// <summary>
		/// Each button setter stores the button in its enable slot and tags it with its ButtonCodes
		/// value, which HitButton uses to choose the host callback.
		/// </summary>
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
		
		/// <summary>
		/// HookupFader also gives the fader its sticky point of 0.75. MeterLevel works only when
		/// this slider is a MeterControl.
		/// </summary>
		public void SetFader(MixerSlider pMeter)
		{
			m_fader = pMeter;
			m_controls[(int)EnableState.Control.fader_control] = pMeter;
			HookupFader();	
		}
		#endregion
		#region Pan
		
		/// <summary>
		/// HookupPanPot gives the pan a sticky point of 0.5.
		/// </summary>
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
		/// An out-of-range slot is ignored completely: nothing is stored and nothing is hooked.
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
		
		/// <summary>
		/// HookupTrim gives the trim a sticky point of 0.75.
		/// </summary>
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
		
		/// <summary>
		/// Channel up and channel down both reach the host's StripDelta slot, as +1 and -1.
		/// </summary>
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
		
		/// <summary>
		/// The user opened or closed the strip: the strip's builder applies the operation that the
		/// modifier keys give, then the host hears the strip's new open state, with its type,
		/// through NotifyStripTypeOpenState.
		/// </summary>
		private unsafe void DiscChanging(Object sender, DisclosureButtonEventArgs e)
		{
			// Runs before the animation starts, because DisclosureButton raises the changing event
			// as soon as a click is accepted; e.State already holds the new open state. The
			// expansion is skipped while there is no receiver or no form builder.
			if (m_pReceiver != null && Module1.GetFormBuilder(m_pReceiver) != null)
				Module1.ExpandStrips(Module1.GetFormBuilder(m_pReceiver), m_pReceiver, Module1.GetExpansionOperation(Module1.GetStripImp(m_pReceiver), e.State), e.State);
			MixerFront.IMixerUICallbacks* pCallbacks = Callbacks();
			Control pBut = sender as Control;
			if (pCallbacks == null || pBut == null)
				return;
			
			MixerFront.MixerStripType.MixerStripType type;
			// The view is the button's parent. A view StripTypeOf does not know sends no
			// open-state notification.
			if (StripTypeOf(pBut.Parent, &type))
				((delegate*<MixerFront.IMixerUICallbacks*, MixerFront.IMixerStrip*, MixerFront.MixerStripType.MixerStripType, bool, void>)HostSlot(pCallbacks, CallbackSlot.StripTypeOpenState))(pCallbacks, (MixerFront.IMixerStrip*)m_pReceiver, type, e.State);
		}
		
		/// <summary>
		/// Nothing is done when the animation ends; the host was already told in DiscChanging.
		/// </summary>
		private void DiscChanged(Object sender, DisclosureButtonEventArgs e)
		{
			
		}

        #endregion
		#region Sliders
		
		// A drag is one batch for the host: the start opens it and the end closes it, and every
		// step of the drag reports the value.
		
		private void FaderStart(Object sender, SliderEventArgs e)
		{
			// The first value is reported inside the batch, after BatchBegin, and the End handler
			// reports the last value before BatchEnd. A drag from 0.2 to 0.6 thus sends
			// BatchBegin, VolumeChanged(0.2), the values in between, VolumeChanged(0.6) and
			// BatchEnd.
			NotifyBatch(CallbackSlot.BatchBegin);
			NotifyValue(CallbackSlot.VolumeChanged, e.SliderValue);
		}
		
		private void FaderContinue(Object sender, SliderEventArgs e)
		{
			NotifyValue(CallbackSlot.VolumeChanged, e.SliderValue);
		}
		
		private void FaderEnd(Object sender, SliderEventArgs e)
		{
			NotifyValue(CallbackSlot.VolumeChanged, e.SliderValue);
			NotifyBatch(CallbackSlot.BatchEnd);
		}
		
		private void PanStart(Object sender, SliderEventArgs e)
		{
			// Pan follows the same pattern with the PanChanged slot, and trim with TrimChanged.
			NotifyBatch(CallbackSlot.BatchBegin);
			NotifyValue(CallbackSlot.PanChanged, e.SliderValue);
		}
		
		private void PanContinue(Object sender, SliderEventArgs e)
		{
			NotifyValue(CallbackSlot.PanChanged, e.SliderValue);
		}
		
		private void PanEnd(Object sender, SliderEventArgs e)
		{
			NotifyValue(CallbackSlot.PanChanged, e.SliderValue);
			NotifyBatch(CallbackSlot.BatchEnd);
		}
		
		private void TrimStart(Object sender, SliderEventArgs e)
		{
			NotifyBatch(CallbackSlot.BatchBegin);
			NotifyValue(CallbackSlot.TrimChanged, e.SliderValue);
		}
		
		private void TrimContinue(Object sender, SliderEventArgs e)
		{
			NotifyValue(CallbackSlot.TrimChanged, e.SliderValue);
		}
		
		private void TrimEnd(Object sender, SliderEventArgs e)
		{
			NotifyValue(CallbackSlot.TrimChanged, e.SliderValue);
			NotifyBatch(CallbackSlot.BatchEnd);
		}
		
		// The user controls (rotaries, smart knobs) carry their slot as the event's ID, which the
		// host hears as the channel of NotifyChannelValueChanged.
		
		private void ContinuousControlStart(Object sender, SliderEventArgs e)
		{
			// e.ID is passed through unchanged as the channel argument.
			NotifyBatch(CallbackSlot.BatchBegin);
			NotifyChannelValue(e.ID, e.SliderValue);
		}
		
		private void ContinuousControlContinue(Object sender, SliderEventArgs e)
		{
			NotifyChannelValue(e.ID, e.SliderValue);
		}
		
		private void ContinuousControlEnd(Object sender, SliderEventArgs e)
		{
			NotifyChannelValue(e.ID, e.SliderValue);
			NotifyBatch(CallbackSlot.BatchEnd);
		}
		
		#endregion
		#region Buttons
		
		/// <summary>
		/// A button the host set a handler for calls the handler, slot 0 of its vtable:
		///     void HandleButton(IButtonHandler* self, IMixerStrip* pStrip)
		/// Otherwise the button's code picks the host's callback: solo and mute toggle (with the
		/// Shift key's state), channel up and down step by +1 and -1, and the others, the sound
		/// and device pickers and a UI button with no handler, send their ButtonCodes value as a
		/// strip hint.
		/// </summary>
		private unsafe void HitButton(Object sender, EventArgs e)
		{
			ActiveBackerButton pBut = sender as ActiveBackerButton;
			if (pBut == null || m_controls == null)
				return;
			
			// The button's slot is found by searching the array, so a button stored in two slots
			// resolves to the first one. A handler is looked up only for slots 0 to 17.
			int index = Array.IndexOf(m_controls, pBut);
			MixerFront.IButtonHandler* pHandler = (m_handlers != null && index >= 0 && index < num_states) ? m_handlers[index] : null;
			// The handler is called through the first entry of its vtable, whose address is read
			// as a 4-byte value at the handler's start. It replaces the host callbacks for this
			// button and runs even without a receiver, in which case it gets a null strip.
			if (pHandler != null)
			{
				((delegate*<MixerFront.IButtonHandler*, MixerFront.IMixerStrip*, void>)(*(nint*)(*(int*)pHandler)))(pHandler, (MixerFront.IMixerStrip*)m_pReceiver);
				return;
			}
			
			// Without a receiver, nothing more happens.
			MixerFront.IMixerUICallbacks* pCallbacks = Callbacks();
			if (pCallbacks == null)
				return;
			
			MixerFront.IMixerStrip* pStrip = (MixerFront.IMixerStrip*)m_pReceiver;
			// Shift is read from the global modifier state at the moment of the click, not from
			// the event.
			bool bShift = (Control.ModifierKeys & Keys.Shift) != Keys.None;
			// ControlID was set by HookupButton; a value outside ButtonCodes also falls to the
			// default branch.
			ButtonCodes code = (ButtonCodes)pBut.ControlID;
			switch (code)
			{
				case ButtonCodes.but_solo:
					((delegate*<MixerFront.IMixerUICallbacks*, MixerFront.IMixerStrip*, bool, void>)HostSlot(pCallbacks, CallbackSlot.SoloToggled))(pCallbacks, pStrip, bShift);
					break;
				case ButtonCodes.but_mute:
					((delegate*<MixerFront.IMixerUICallbacks*, MixerFront.IMixerStrip*, bool, void>)HostSlot(pCallbacks, CallbackSlot.MuteToggled))(pCallbacks, pStrip, bShift);
					break;
				case ButtonCodes.but_channelUp:
					((delegate*<MixerFront.IMixerUICallbacks*, MixerFront.IMixerStrip*, int, void>)HostSlot(pCallbacks, CallbackSlot.StripDelta))(pCallbacks, pStrip, 1);
					break;
				case ButtonCodes.but_channelDown:
					((delegate*<MixerFront.IMixerUICallbacks*, MixerFront.IMixerStrip*, int, void>)HostSlot(pCallbacks, CallbackSlot.StripDelta))(pCallbacks, pStrip, -1);
					break;
				// The sound picker, the device picker and any UI button without a handler send
				// their code as a hint; for example, but_pickDevice sends 3 and UI2Button sends 7.
				default:
					((delegate*<MixerFront.IMixerUICallbacks*, MixerFront.IMixerStrip*, int, void>)HostSlot(pCallbacks, CallbackSlot.StripHint))(pCallbacks, pStrip, (int)code);
					break;
			}
		}
		
		#endregion
        #region Hookup methods
		
		/// <summary>
		/// Subscribes start, continue and end, so each drag opens and closes one host batch. The
		/// sticky point is set after the handlers are attached.
		/// </summary>
		private void HookupFader()
		{
			if (m_fader != null)
			{
				m_fader.slideStart += new System.EventHandler<SliderEventArgs>(FaderStart);
				m_fader.slideContinue += new System.EventHandler<SliderEventArgs>(FaderContinue);
				m_fader.slideEnd += new System.EventHandler<SliderEventArgs>(FaderEnd);
				m_fader.StickValue = 0.75;
			}
		}
		
		/// <summary>
		/// The pan's sticky point is 0.5, and the trim below gets 0.75 like the fader.
		/// </summary>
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
		
		/// <summary>
		/// User controls get no sticky point here; SetUserContinuousControlStickyPoint sets one.
		/// </summary>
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
		/// Overwrites the button's ControlID with the code. Each call adds one more HitButton
		/// subscription, and a null button is left without any.
		/// </summary>
		private void HookupButton(ActiveBackerButton pBut,ButtonCodes nCode)
		{
			if (pBut != null)
			{
				pBut.ControlID = (int)nCode;
				pBut.OnABClick += new System.EventHandler<System.EventArgs>(HitButton);
			}
		}
		
		#endregion
		
		#region Helper functions - single points of access for controls
		
		/// <summary>
		/// Uses the same slot-to-index check as the public user accessors. CopyValuesTo uses this
		/// and GetUserTextControl to tell filled slots from empty ones.
		/// </summary>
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
		
		// The host's callbacks, reached through the strip; null while the strip has no receiver
		private unsafe MixerFront.IMixerUICallbacks* Callbacks()
		{
			// The callbacks are fetched on every call and not cached, so a new receiver takes
			// effect at the next event.
			MixerFront.CommonMixerStrip* pStrip = m_pReceiver;
			if (pStrip == null)
				return null;
			return Module1.GetUICallbacks(pStrip);
		}
		
		// Slot k of the callbacks' vtable; its first field holds the vtable's address in 4 bytes
		private static unsafe nint HostSlot(MixerFront.IMixerUICallbacks* pCallbacks, CallbackSlot k)
		{
			// The vtable's address is read as a 4-byte int and widened, and slot k is read k
			// pointer-widths past it. With 4-byte pointers, VolumeChanged (1) is at vtable + 4 and
			// BatchEnd (24) at vtable + 96.
			return *(nint*)(*(int*)pCallbacks + (int)k * sizeof(nint));
		}
		
		// NotifyBatchBegin() or NotifyBatchEnd()
		private unsafe void NotifyBatch(CallbackSlot k)
		{
			MixerFront.IMixerUICallbacks* pCallbacks = Callbacks();
			if (pCallbacks != null)
				((delegate*<MixerFront.IMixerUICallbacks*, void>)HostSlot(pCallbacks, k))(pCallbacks);
		}
		
		// One of the Notify*Changed(double, IMixerStrip*) slots
		private unsafe void NotifyValue(CallbackSlot k, double dVal)
		{
			MixerFront.IMixerUICallbacks* pCallbacks = Callbacks();
			// In these slots the value comes before the strip. NotifyChannelValue puts the channel
			// first and the value after it.
			if (pCallbacks != null)
				((delegate*<MixerFront.IMixerUICallbacks*, double, MixerFront.IMixerStrip*, void>)HostSlot(pCallbacks, k))(pCallbacks, dVal, (MixerFront.IMixerStrip*)m_pReceiver);
		}
		
		private unsafe void NotifyChannelValue(int nChannel, double dVal)
		{
			MixerFront.IMixerUICallbacks* pCallbacks = Callbacks();
			if (pCallbacks != null)
				((delegate*<MixerFront.IMixerUICallbacks*, int, double, MixerFront.IMixerStrip*, void>)HostSlot(pCallbacks, CallbackSlot.ChannelValueChanged))(pCallbacks, nChannel, dVal, (MixerFront.IMixerStrip*)m_pReceiver);
		}
		
		// The type of the strip a view shows, as Module1.CreateStrip makes the views; false for a
		// view without a disclosure button of its own (group, smart knobs, spacer).
		private static unsafe bool StripTypeOf(Control pView, MixerFront.MixerStripType.MixerStripType* type)
		{
			// The first test that matches decides the type, and the JalvoRa views are tested
			// before VSTInstrumentStrip. When the method returns false, *type is left untouched.
			if (pView is JalvoRaVSTInstrumentStrip || pView is JalvoRaVSTInstrumentStrip_Extended)
				*type = MixerFront.MixerStripType.MixerStripType.MST_JalvoRaVSTInstrument;
			else if (pView is VSTInstrumentStrip)
				*type = MixerFront.MixerStripType.MixerStripType.MST_VSTInstrument;
			else if (pView is StaffStrip)
				*type = MixerFront.MixerStripType.MixerStripType.MST_Staff;
			else if (pView is ClickStrip)
				*type = MixerFront.MixerStripType.MixerStripType.MST_Click;
			else if (pView is VSTBusStrip)
				*type = MixerFront.MixerStripType.MixerStripType.MST_VSTBus;
			else if (pView is MasterStrip)
				*type = MixerFront.MixerStripType.MixerStripType.MST_MainOut;
			else
				return false;
			return true;
		}
        #endregion
        #endregion

        #region Destructor support
        /// <summary>
        /// Only the disposing path (b true) releases anything; a call with b false does nothing.
        /// </summary>
        protected virtual void Dispose(bool b)
        {
            if (b == true)
            {
                Release();
            }
        }

        /// <summary>
        /// Release runs on every call. A second Dispose finds the array already null and only
        /// clears the fields again.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            System.GC.SuppressFinalize(this);
            
        }
        #endregion
    }

}
