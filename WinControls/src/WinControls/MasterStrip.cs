/*
 * Builds a three-control strip of name text, meter fader and disclosure button. CreateControls
 * makes the controls and adds them. SackControls and AttachControls pass the same fields to Sack()
 * and to the backer, so both rely on CreateControls having run. CreateBacker builds its backer
 * from six names, not the eight used by several other strips, and Dispose releases the children
 * before the base.
 */
namespace WinControls
{
	using System.Drawing;

	internal class MasterStrip : BaseStrip
	{
		private ActiveBackerText m_textName;
		private MeterControl m_sliderFader;
		private DisclosureButton m_discButton;

		public MasterStrip() : base()
		{
		}

		/// <summary>
		/// Nulls each field after disposal, so a second call does nothing.
		/// </summary>
		private void DisposeControls()
		{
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
			if (m_discButton != null)
			{
				m_discButton.Dispose();
			}
			m_discButton = null;
		}

		protected override void CreateControls()
		{
			m_textName = new ActiveBackerText();
			m_sliderFader = new MeterControl();
			m_discButton = new DisclosureButton();
			// The disclosure button gets alpha 216 with red, green and blue all 230, set before
			// the button is added to the strip.
			m_discButton.SetOverallColour(Color.FromArgb(216, 230, 230, 230));
			SuspendLayout();
			Controls.Add(m_sliderFader);
			Controls.Add(m_textName);
			Controls.Add(m_discButton);
			Name = "MasterStrip";
			ResumeLayout(false);
		}

		protected override void SackControls()
		{
			Sack().SetNameField(m_textName);
			Sack().SetFader(m_sliderFader);
			Sack().SetDiscButton(m_discButton);
		}

		protected override void AttachControls(ActiveBacker pBacker)
		{
			pBacker.AttachControl(m_textName, Color.FromArgb(-16776961));
			pBacker.AttachControl(m_sliderFader, Color.FromArgb(-65536));
			pBacker.AttachControl(m_discButton, Color.FromArgb(-1));
		}

		protected override ActiveBacker CreateBacker()
		{
			ActiveBacker activeBacker;
			activeBacker = new ActiveBacker();
			activeBacker.Create("MasterStrip_Over", "MasterStrip_Off", "MasterStrip_Mask", "MasterStrip_Disabled", "MasterStrip_Down", "MasterStrip_Selected");
			return activeBacker;
		}

		/// <summary>
		/// The finally runs base.Dispose(true) even when a child's Dispose throws.
		/// </summary>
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
