/*
 * Extends the five-control strip with eight more: device and channel text fields, device, settings
 * and channel up/down buttons, a toolbar UI button and a pan slider. Each override calls the base
 * first, so the base's controls are created, sacked and attached before this class's.
 * CreateControls sets Name last, replacing the base's value. CreateBacker replaces the base's
 * backer with one using another name prefix. Dispose clears this class's controls before the base
 * clears its own.
 */
namespace WinControls
{
	using System.Drawing;

	internal class ClickStrip_Extended : ClickStrip
	{
		private ActiveBackerText m_textDevice;
		private ActiveBackerText m_textMIDIChannel;
		private ActiveBackerToolbarButton m_buttonUI;
		private ActiveBackerButton m_buttonSettings;
		private MixerSlider m_sliderPan;
		private ActiveBackerButton m_buttonChannelUp;
		private ActiveBackerButton m_buttonChannelDown;
		private ActiveBackerButton m_buttonDevice;
		public ClickStrip_Extended(

		) : base()
		{
		}

		/// <summary>
		/// Private, so it reaches only the eight fields declared here; the base's controls go
		/// through its own DisposeControls via base.Dispose(true). Each field is nulled right after
		/// its check, making repeat calls harmless.
		/// </summary>
		private void DisposeControls()
		{
			if (m_textDevice != null)
			{
				m_textDevice.Dispose();
			}
			m_textDevice = null;
			if (m_textMIDIChannel != null)
			{
				m_textMIDIChannel.Dispose();
			}
			m_textMIDIChannel = null;
			if (m_buttonUI != null)
			{
				m_buttonUI.Dispose();
			}
			m_buttonUI = null;
			if (m_buttonSettings != null)
			{
				m_buttonSettings.Dispose();
			}
			m_buttonSettings = null;
			if (m_sliderPan != null)
			{
				m_sliderPan.Dispose();
			}
			m_sliderPan = null;
			if (m_buttonChannelUp != null)
			{
				m_buttonChannelUp.Dispose();
			}
			m_buttonChannelUp = null;
			if (m_buttonChannelDown != null)
			{
				m_buttonChannelDown.Dispose();
			}
			m_buttonChannelDown = null;
			if (m_buttonDevice != null)
			{
				m_buttonDevice.Dispose();
			}
			m_buttonDevice = null;
		}

		protected override void CreateControls()
		{
			base.CreateControls();
			m_textDevice = new ActiveBackerText();
			m_textMIDIChannel = new ActiveBackerText();
			m_buttonUI = new ActiveBackerToolbarButton();
			m_buttonSettings = new ActiveBackerButton();
			m_buttonChannelDown = new ActiveBackerButton();
			m_buttonChannelUp = new ActiveBackerButton();
			m_buttonDevice = new ActiveBackerButton();
			m_sliderPan = new MixerSlider();
			// One focus controller instance is shared by the device button and the device text
			// field, and no other control here gets one.
			ActiveBackerFocusController FocusController;
			FocusController = new ActiveBackerFocusController();
			m_buttonDevice.FocusController = FocusController;
			m_textDevice.FocusController = FocusController;
			// A second SuspendLayout/ResumeLayout pair, since base.CreateControls already resumed
			// layout after adding its own five controls.
			SuspendLayout();
			// Controls collection order sets WinForms z-order, with earlier entries in front, so
			// these eight sit behind the base's five wherever they overlap.
			Controls.Add(m_buttonSettings);
			Controls.Add(m_textMIDIChannel);
			Controls.Add(m_buttonUI);
			Controls.Add(m_textDevice);
			Controls.Add(m_sliderPan);
			Controls.Add(m_buttonChannelDown);
			Controls.Add(m_buttonChannelUp);
			Controls.Add(m_buttonDevice);
			Name = "ClickStrip_Extended";
			ResumeLayout(false);
		}

		protected override void SackControls()
		{
			// The base's roles (disclosure, name, fader, mute, solo) are sacked first, and the
			// calls below add the device, UI, pan and channel roles.
			base.SackControls();
			Sack().SetPlaybackDeviceField(m_textDevice);
			Sack().SetPlaybackDeviceButton(m_buttonDevice);
			Sack().SetUIButton1(m_buttonUI);
			Sack().SetUIButton2(m_buttonSettings);
			Sack().SetPan(m_sliderPan);
			Sack().SetChannelField(m_textMIDIChannel);
			Sack().SetChannelDownButton(m_buttonChannelDown);
			Sack().SetChannelUpButton(m_buttonChannelUp);
		}

		protected override void AttachControls(ActiveBacker pBacker)
		{
			// These eight colour values differ from one another and from the five the base
			// attaches.
			base.AttachControls(pBacker);
			pBacker.AttachControl(m_buttonUI, Color.FromArgb(-8388608));
			pBacker.AttachControl(m_textDevice, Color.FromArgb(-1));
			pBacker.AttachControl(m_buttonSettings, Color.FromArgb(-16777088));
			pBacker.AttachControl(m_sliderPan, Color.FromArgb(-8388480));
			pBacker.AttachControl(m_textMIDIChannel, Color.FromArgb(-16711681));
			pBacker.AttachControl(m_buttonChannelDown, Color.FromArgb(-32640));
			pBacker.AttachControl(m_buttonChannelUp, Color.FromArgb(-32768));
			pBacker.AttachControl(m_buttonDevice, Color.FromArgb(-65408));
		}

		protected override ActiveBacker CreateBacker()
		{
			ActiveBacker activeBacker;
			activeBacker = new ActiveBacker();
			activeBacker.Create("MetronomeStripOpen_Over", "MetronomeStripOpen_Off", "MetronomeStripOpen_Mask", "MetronomeStripOpen_Disabled", "MetronomeStripOpen_Down", "MetronomeStripOpen_Selected", "MetronomeStripOpen_On", "MetronomeStripOpen_HalfOn");
			return activeBacker;
		}

		protected override void Dispose(bool b)
		{
			if (b)
			{
				try
				{
					// Same pattern as the base: this class's controls are released first, and
					// base.Dispose(true) in the finally then releases the base's five.
					DisposeControls();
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
