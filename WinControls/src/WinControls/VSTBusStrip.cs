/*
 * Builds a three-control strip of disclosure button, name text and fader, where the fader is a
 * MixerSlider rather than the MeterControl used by the master and click strips. CreateControls
 * fills the fields that SackControls and AttachControls then pass on, so it must run before them.
 * CreateBacker builds a six-name backer, and Dispose frees the children ahead of the base.
 */
namespace WinControls
{
	using System.Drawing;

	internal class VSTBusStrip : BaseStrip
	{
		private DisclosureButton m_buttonDisclosure;
		private ActiveBackerText m_textName;
		private MixerSlider m_sliderFader;

		public VSTBusStrip() : base()
		{
		}

		/// <summary>
		/// Checks and nulls each field in turn, so both a partly created strip and repeat calls are
		/// handled.
		/// </summary>
		private void DisposeControls()
		{
			if (m_buttonDisclosure != null)
			{
				m_buttonDisclosure.Dispose();
			}
			m_buttonDisclosure = null;
			if (m_textName != null)
			{
				m_textName.Dispose();
			}
			m_textName = null;
			if (m_sliderFader != null)
			{
				m_sliderFader.Dispose();
			}
			m_sliderFader = null;
		}

		protected override void CreateControls()
		{
			m_buttonDisclosure = new DisclosureButton();
			m_textName = new ActiveBackerText();
			m_sliderFader = new MixerSlider();
			SuspendLayout();
			// Add order sets z-order: the fader, added first, is frontmost where controls overlap.
			Controls.Add(m_sliderFader);
			Controls.Add(m_textName);
			Controls.Add(m_buttonDisclosure);
			Name = "VSTBusStrip";
			ResumeLayout(false);
		}

		protected override void SackControls()
		{
			Sack().SetDiscButton(m_buttonDisclosure);
			Sack().SetNameField(m_textName);
			Sack().SetFader(m_sliderFader);
		}

		protected override void AttachControls(ActiveBacker pBacker)
		{
			pBacker.AttachControl(m_buttonDisclosure, Color.FromArgb(-16776961));
			pBacker.AttachControl(m_textName, Color.FromArgb(-16711936));
			pBacker.AttachControl(m_sliderFader, Color.FromArgb(-65536));
		}

		protected override ActiveBacker CreateBacker()
		{
			ActiveBacker activeBacker;
			activeBacker = new ActiveBacker();
			activeBacker.Create("FXStrip_Closed_Over", "FXStrip_Closed_Off", "FXStrip_Closed_Mask", "FXStrip_Closed_Disabled", "FXStrip_Closed_Down", "FXStrip_Closed_Selected");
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
				// With disposing false, only the base is called and the child controls are left
				// alone, as the standard dispose pattern does for managed objects.
				base.Dispose(false);
			}
		}
	}
}
