/*
 * Adds mute and solo buttons, four rotaries and a pan slider to the instrument strip. Rotary n is
 * built with index n minus one and sacked as the user continuous control with that same index,
 * filling slots 0 to 3. JalvoRaVSTInstrumentStrip_Extended puts its sliders in slots 4 and 5.
 * Every override runs the base first, so the base's controls are in place before these seven.
 * CreateBacker swaps in a backer with another name prefix, and Dispose frees this class's controls
 * before the base's.
 */
namespace WinControls
{
	using System.Drawing;

	internal class VSTInstrumentStrip_Extended : VSTInstrumentStrip
	{
		private ActiveBackerRotary m_rotorFX1;
		/// <summary>
		/// Solo and mute have the base button type; CreateControls assigns a toolbar button and a
		/// tri-state button to them.
		/// </summary>
		private ActiveBackerButton m_buttonSolo;
		private ActiveBackerButton m_buttonMute;
		private ActiveBackerRotary m_rotorFX2;
		private ActiveBackerRotary m_rotorFX3;
		private ActiveBackerRotary m_rotorFX4;
		private MixerSlider m_sliderPan;
		public VSTInstrumentStrip_Extended(

		) : base()
		{
		}

		private void DisposeControls()
		{
			if (m_rotorFX1 != null)
			{
				m_rotorFX1.Dispose();
			}
			m_rotorFX1 = null;
			if (m_buttonSolo != null)
			{
				m_buttonSolo.Dispose();
			}
			m_buttonSolo = null;
			if (m_buttonMute != null)
			{
				m_buttonMute.Dispose();
			}
			m_buttonMute = null;
			if (m_sliderPan != null)
			{
				m_sliderPan.Dispose();
			}
			m_sliderPan = null;
			if (m_rotorFX2 != null)
			{
				m_rotorFX2.Dispose();
			}
			m_rotorFX2 = null;
			if (m_rotorFX3 != null)
			{
				m_rotorFX3.Dispose();
			}
			m_rotorFX3 = null;
			if (m_rotorFX4 != null)
			{
				m_rotorFX4.Dispose();
			}
			m_rotorFX4 = null;
		}

		protected override void CreateControls()
		{
			base.CreateControls();
			// Rotary indices 0 to 3 are the same indices SackControls passes: FX1 is 0 and FX4 is
			// 3.
			m_rotorFX1 = new ActiveBackerRotary(0);
			m_rotorFX2 = new ActiveBackerRotary(1);
			m_rotorFX3 = new ActiveBackerRotary(2);
			m_rotorFX4 = new ActiveBackerRotary(3);
			m_buttonMute = new ActiveBackerTriStateButton();
			m_buttonSolo = new ActiveBackerToolbarButton();
			m_sliderPan = new MixerSlider();
			SuspendLayout();
			// Rotaries are added from FX4 down to FX1, so FX4 is in front of FX3 and so on, while
			// the pan slider, added last, sits behind all of them.
			Controls.Add(m_buttonMute);
			Controls.Add(m_buttonSolo);
			Controls.Add(m_rotorFX4);
			Controls.Add(m_rotorFX3);
			Controls.Add(m_rotorFX2);
			Controls.Add(m_rotorFX1);
			Controls.Add(m_sliderPan);
			Name = "VSTInstrumentStrip_Extended";
			ResumeLayout(false);
		}

		protected override void SackControls()
		{
			base.SackControls();
			Sack().SetSoloButton(m_buttonSolo);
			Sack().SetMuteButton(m_buttonMute);
			Sack().SetUserContinuousControl(m_rotorFX1, 0);
			Sack().SetUserContinuousControl(m_rotorFX2, 1);
			Sack().SetUserContinuousControl(m_rotorFX3, 2);
			Sack().SetUserContinuousControl(m_rotorFX4, 3);
			Sack().SetPan(m_sliderPan);
		}

		protected override void AttachControls(ActiveBacker pBacker)
		{
			base.AttachControls(pBacker);
			// These seven colours are distinct from one another and from the four the derived
			// reverb/chorus strip attaches.
			pBacker.AttachControl(m_buttonSolo, Color.FromArgb(-8388608));
			pBacker.AttachControl(m_buttonMute, Color.FromArgb(-16744448));
			pBacker.AttachControl(m_rotorFX1, Color.FromArgb(-8355840));
			pBacker.AttachControl(m_rotorFX2, Color.FromArgb(-16777088));
			pBacker.AttachControl(m_rotorFX3, Color.FromArgb(-65281));
			pBacker.AttachControl(m_rotorFX4, Color.FromArgb(-6736897));
			pBacker.AttachControl(m_sliderPan, Color.FromArgb(-8388480));
		}

		protected override ActiveBacker CreateBacker()
		{
			ActiveBacker activeBacker;
			activeBacker = new ActiveBacker();
			activeBacker.Create("VSTStripOpen_Over", "VSTStripOpen_Off", "VSTStripOpen_Mask", "VSTStripOpen_Disabled", "VSTStripOpen_Down", "VSTStripOpen_Selected", "VSTStripOpen_On", "VSTStripOpen_HalfOn");
			return activeBacker;
		}

		protected override void Dispose(bool b)
		{
			if (b)
			{
				try
				{
					DisposeControls();
				}
				finally
				{
					// Runs even if a child's Dispose throws, so the base strip's controls are
					// still released.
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
