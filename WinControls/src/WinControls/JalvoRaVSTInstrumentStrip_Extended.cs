/*
 * Adds reverb and chorus sliders with matching text fields to the extended instrument strip. The
 * sliders are built with indices 4 and 5 and sacked as user continuous controls 4 and 5, after the
 * base's rotaries at 0 to 3. The two text fields take user text slots 0 and 1. Every override
 * calls the base first, and CreateBacker swaps in a backer under another name prefix.
 */
namespace WinControls
{
	using System.Drawing;

	internal class JalvoRaVSTInstrumentStrip_Extended : VSTInstrumentStrip_Extended
	{
		private ActiveBackerText m_textReverb;
		private ActiveBackerText m_textChorus;
		private MixerSlider m_sliderReverb;
		private MixerSlider m_sliderChorus;

		public JalvoRaVSTInstrumentStrip_Extended() : base()
		{
		}

		/// <summary>
		/// Nulls each field after disposing it, so repeated calls skip controls already released.
		/// </summary>
		private void DisposeControls()
		{
			if (m_sliderReverb != null)
			{
				m_sliderReverb.Dispose();
			}
			m_sliderReverb = null;
			if (m_sliderChorus != null)
			{
				m_sliderChorus.Dispose();
			}
			m_sliderChorus = null;
			if (m_textReverb != null)
			{
				m_textReverb.Dispose();
			}
			m_textReverb = null;
			if (m_textChorus != null)
			{
				m_textChorus.Dispose();
			}
			m_textChorus = null;
		}

		protected override void CreateControls()
		{
			base.CreateControls();
			// The constructor argument, 4 here and 5 below, is the same index SackControls passes
			// for each slider.
			m_sliderReverb = new MixerSlider(4);
			m_sliderChorus = new MixerSlider(5);
			m_textReverb = new ActiveBackerText();
			m_textChorus = new ActiveBackerText();
			SuspendLayout();
			Controls.Add(m_sliderReverb);
			Controls.Add(m_sliderChorus);
			Controls.Add(m_textReverb);
			Controls.Add(m_textChorus);
			Name = "JalvoRaVSTInstrumentStrip_Extended";
			ResumeLayout(false);
		}

		protected override void SackControls()
		{
			base.SackControls();
			Sack().SetUserText(m_textReverb, 0);
			Sack().SetUserText(m_textChorus, 1);
			Sack().SetUserContinuousControl(m_sliderReverb, 4);
			Sack().SetUserContinuousControl(m_sliderChorus, 5);
		}

		protected override void AttachControls(ActiveBacker pBacker)
		{
			base.AttachControls(pBacker);
			// These four colours differ from one another and from the seven
			// VSTInstrumentStrip_Extended attaches.
			pBacker.AttachControl(m_sliderReverb, Color.FromArgb(-6710887));
			pBacker.AttachControl(m_sliderChorus, Color.FromArgb(-13421773));
			pBacker.AttachControl(m_textReverb, Color.FromArgb(-3355444));
			pBacker.AttachControl(m_textChorus, Color.FromArgb(-10066330));
		}

		protected override ActiveBacker CreateBacker()
		{
			ActiveBacker activeBacker;
			activeBacker = new ActiveBacker();
			activeBacker.Create("DalritraPlayerVSTStripOpen_Over", "DalritraPlayerVSTStripOpen_Off", "DalritraPlayerVSTStripOpen_Mask", "DalritraPlayerVSTStripOpen_Disabled", "DalritraPlayerVSTStripOpen_Down", "DalritraPlayerVSTStripOpen_Selected", "DalritraPlayerVSTStripOpen_On", "DalritraPlayerVSTStripOpen_HalfOn");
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
					// Runs even if one of the four child Dispose calls throws, so the base's
					// controls are still released.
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
