/*
 * Adds a trim slider, two effect slot text fields and two toolbar UI buttons to the bus strip.
 * Each override calls the base first, so the disclosure, name and fader controls exist and are
 * sacked and attached before these five. Name is set last, replacing the base's value.
 * CreateBacker swaps in another prefix with eight arguments, the last one null, and Dispose
 * releases these five before the base's three.
 */
namespace WinControls
{
	using System.Drawing;

	internal class VSTBusStrip_Extended : VSTBusStrip
	{
		private MixerSlider m_sliderTrim;
		private ActiveBackerText m_textFXSlot1;
		private ActiveBackerText m_textFXSlot2;
		private ActiveBackerToolbarButton m_buttonFX1UI;
		private ActiveBackerToolbarButton m_buttonFX2UI;
		public VSTBusStrip_Extended(

		) : base()
		{
		}

		/// <summary>
		/// Private, so only the five fields declared here are freed; the base frees its own three
		/// through base.Dispose(true).
		/// </summary>
		private void DisposeControls()
		{
			if (m_sliderTrim != null)
			{
				m_sliderTrim.Dispose();
			}
			m_sliderTrim = null;
			if (m_textFXSlot1 != null)
			{
				m_textFXSlot1.Dispose();
			}
			m_textFXSlot1 = null;
			if (m_textFXSlot2 != null)
			{
				m_textFXSlot2.Dispose();
			}
			m_textFXSlot2 = null;
			if (m_buttonFX1UI != null)
			{
				m_buttonFX1UI.Dispose();
			}
			m_buttonFX1UI = null;
			if (m_buttonFX2UI != null)
			{
				m_buttonFX2UI.Dispose();
			}
			m_buttonFX2UI = null;
		}

		protected override void CreateControls()
		{
			base.CreateControls();
			m_sliderTrim = new MixerSlider();
			m_textFXSlot1 = new ActiveBackerText();
			m_textFXSlot2 = new ActiveBackerText();
			m_buttonFX1UI = new ActiveBackerToolbarButton();
			m_buttonFX2UI = new ActiveBackerToolbarButton();
			SuspendLayout();
			// Added in reverse of creation, UI button 2 first, so it lies in front of the others
			// added here but behind the base's three.
			Controls.Add(m_buttonFX2UI);
			Controls.Add(m_buttonFX1UI);
			Controls.Add(m_textFXSlot2);
			Controls.Add(m_textFXSlot1);
			Controls.Add(m_sliderTrim);
			Name = "VSTBusStrip_Extended";
			ResumeLayout(false);
		}

		protected override void SackControls()
		{
			base.SackControls();
			// Text slots 1 and 2 use zero-based user text indices 0 and 1, while the UI buttons
			// use setters numbered 1 and 2.
			Sack().SetTrim(m_sliderTrim);
			Sack().SetUIButton1(m_buttonFX1UI);
			Sack().SetUIButton2(m_buttonFX2UI);
			Sack().SetUserText(m_textFXSlot1, 0);
			Sack().SetUserText(m_textFXSlot2, 1);
		}

		protected override void AttachControls(ActiveBacker pBacker)
		{
			base.AttachControls(pBacker);
			// The five colours differ from one another and from the three the base uses.
			pBacker.AttachControl(m_sliderTrim, Color.FromArgb(-8388608));
			pBacker.AttachControl(m_buttonFX1UI, Color.FromArgb(-8388480));
			pBacker.AttachControl(m_buttonFX2UI, Color.FromArgb(-256));
			pBacker.AttachControl(m_textFXSlot1, Color.FromArgb(-16777088));
			pBacker.AttachControl(m_textFXSlot2, Color.FromArgb(-16711681));
		}

		protected override ActiveBacker CreateBacker()
		{
			ActiveBacker activeBacker;
			activeBacker = new ActiveBacker();
			activeBacker.Create("FXStrip_Open_Over", "FXStrip_Open_Off", "FXStrip_Open_Mask", "FXStrip_Open_Disabled", "FXStrip_Open_Down", "FXStrip_Open_Selected", "FXStrip_Open_On", null);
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
