/*
 * Builds a strip of five child controls: disclosure button, name text, meter fader, mute button
 * and solo button. CreateControls creates the controls and adds them, SackControls hands each one
 * to the object returned by Sack() through its own setter, and AttachControls registers each with
 * an ActiveBacker under its own colour value. Both later methods read the fields CreateControls
 * sets, so they depend on it having run first. CreateBacker builds the backer from eight names
 * sharing one prefix, and Dispose releases the children before the base.
 */
namespace WinControls
{
	using System.Drawing;

	internal class ClickStrip : BaseStrip
	{
		private DisclosureButton m_buttonDisclosure;
		private ActiveBackerText m_textName;
		private MeterControl m_sliderFader;
		/// <summary>
		/// Declared as the base button type but assigned a tri-state button in CreateControls, so
		/// only ActiveBackerButton members are reachable through this field.
		/// </summary>
		private ActiveBackerButton m_buttonMute;
		private ActiveBackerButton m_buttonSolo;

		public ClickStrip() : base()
		{
		}

		/// <summary>
		/// Disposes whichever children exist and nulls every field, so a second call finds only
		/// nulls and does nothing.
		/// </summary>
		private void DisposeControls()
		{
			if (m_buttonDisclosure != null)
			{
				m_buttonDisclosure.Dispose();
			}
			if (m_textName != null)
			{
				m_textName.Dispose();
			}
			if (m_sliderFader != null)
			{
				m_sliderFader.Dispose();
			}
			if (m_buttonMute != null)
			{
				m_buttonMute.Dispose();
			}
			if (m_buttonSolo != null)
			{
				m_buttonSolo.Dispose();
			}
			m_buttonDisclosure = null;
			m_textName = null;
			m_sliderFader = null;
			m_buttonMute = null;
			m_buttonSolo = null;
		}

		protected override void CreateControls()
		{
			m_buttonDisclosure = new DisclosureButton();
			m_textName = new ActiveBackerText();
			m_sliderFader = new MeterControl();
			m_buttonMute = new ActiveBackerTriStateButton();
			m_buttonSolo = new ActiveBackerToolbarButton();
			// SuspendLayout paired with ResumeLayout(false) batches the five Adds without forcing
			// a layout pass when layout resumes.
			SuspendLayout();
			Controls.Add(m_sliderFader);
			Controls.Add(m_textName);
			Controls.Add(m_buttonDisclosure);
			Controls.Add(m_buttonSolo);
			Controls.Add(m_buttonMute);
			Name = "ClickStrip";
			ResumeLayout(false);
		}

		protected override void SackControls()
		{
			Sack().SetDiscButton(m_buttonDisclosure);
			Sack().SetNameField(m_textName);
			Sack().SetFader(m_sliderFader);
			Sack().SetMuteButton(m_buttonMute);
			Sack().SetSoloButton(m_buttonSolo);
		}

		protected override void AttachControls(ActiveBacker pBacker)
		{
			// The five colour values all differ, so each control gets its own key in the backer.
			pBacker.AttachControl(m_buttonMute, Color.FromArgb(-16711936));
			pBacker.AttachControl(m_buttonSolo, Color.FromArgb(-65536));
			pBacker.AttachControl(m_textName, Color.FromArgb(-16776961));
			pBacker.AttachControl(m_sliderFader, Color.FromArgb(-256));
			pBacker.AttachControl(m_buttonDisclosure, Color.FromArgb(-65281));
		}

		protected override ActiveBacker CreateBacker()
		{
			ActiveBacker activeBacker;
			activeBacker = new ActiveBacker();
			activeBacker.Create("StaffStripClosed_Over", "StaffStripClosed_Off", "StaffStripClosed_Mask", "StaffStripClosed_Disabled", "StaffStripClosed_Down", "StaffStripClosed_Selected", "StaffStripClosed_On", "StaffStripClosed_HalfOn");
			return activeBacker;
		}

		protected override void Dispose(bool b)
		{
			if (b)
			{
				// The finally makes base.Dispose(true) run even if a child's Dispose throws.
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
