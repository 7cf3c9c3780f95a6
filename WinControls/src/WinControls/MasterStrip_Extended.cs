/*
 * Adds four effect slot text fields and four toolbar UI buttons to the master strip. Slot n pairs
 * with UI button n and user text index n minus one. Each override runs the base first, so the
 * name, fader and disclosure controls are created, sacked and attached before these eight.
 * CreateBacker uses another prefix and passes seven names plus a null for the last argument.
 */
namespace WinControls
{
	using System.Drawing;

	internal class MasterStrip_Extended : MasterStrip
	{
		private ActiveBackerText m_textFXSlot1;
		private ActiveBackerText m_textFXSlot2;
		private ActiveBackerText m_textFXSlot3;
		private ActiveBackerText m_textFXSlot4;
		private ActiveBackerToolbarButton m_buttonFX1UI;
		private ActiveBackerToolbarButton m_buttonFX2UI;
		private ActiveBackerToolbarButton m_buttonFX3UI;
		private ActiveBackerToolbarButton m_buttonFX4UI;
		public MasterStrip_Extended(

		) : base()
		{
		}

		protected override void CreateControls()
		{
			base.CreateControls();
			m_textFXSlot1 = new ActiveBackerText();
			m_textFXSlot2 = new ActiveBackerText();
			m_textFXSlot3 = new ActiveBackerText();
			m_textFXSlot4 = new ActiveBackerText();
			m_buttonFX1UI = new ActiveBackerToolbarButton();
			m_buttonFX2UI = new ActiveBackerToolbarButton();
			m_buttonFX3UI = new ActiveBackerToolbarButton();
			m_buttonFX4UI = new ActiveBackerToolbarButton();
			// Base CreateControls has already suspended and resumed layout, so this is a separate
			// batch for the eight new controls.
			SuspendLayout();
			Controls.Add(m_buttonFX1UI);
			Controls.Add(m_buttonFX2UI);
			Controls.Add(m_buttonFX3UI);
			Controls.Add(m_buttonFX4UI);
			Controls.Add(m_textFXSlot1);
			Controls.Add(m_textFXSlot2);
			Controls.Add(m_textFXSlot3);
			Controls.Add(m_textFXSlot4);
			Name = "MasterStrip_Extended";
			ResumeLayout(false);
		}

		protected override void SackControls()
		{
			base.SackControls();
			// UI buttons 1 to 4 go to SetUIButton1 to SetUIButton4, while the text fields use
			// zero-based user text indices, so slot 1 is index 0 and slot 4 is index 3.
			Sack().SetUIButton1(m_buttonFX1UI);
			Sack().SetUIButton2(m_buttonFX2UI);
			Sack().SetUIButton3(m_buttonFX3UI);
			Sack().SetUIButton4(m_buttonFX4UI);
			Sack().SetUserText(m_textFXSlot1, 0);
			Sack().SetUserText(m_textFXSlot2, 1);
			Sack().SetUserText(m_textFXSlot3, 2);
			Sack().SetUserText(m_textFXSlot4, 3);
		}

		protected override void AttachControls(ActiveBacker pBacker)
		{
			base.AttachControls(pBacker);
			// All eight colours differ from one another and from the three the base attaches.
			pBacker.AttachControl(m_buttonFX1UI, Color.FromArgb(-8388480));
			pBacker.AttachControl(m_buttonFX2UI, Color.FromArgb(-256));
			pBacker.AttachControl(m_buttonFX3UI, Color.FromArgb(-16711936));
			pBacker.AttachControl(m_buttonFX4UI, Color.FromArgb(-6736897));
			pBacker.AttachControl(m_textFXSlot1, Color.FromArgb(-16777088));
			pBacker.AttachControl(m_textFXSlot2, Color.FromArgb(-16711681));
			pBacker.AttachControl(m_textFXSlot3, Color.FromArgb(-65281));
			pBacker.AttachControl(m_textFXSlot4, Color.FromArgb(-8388608));
		}

		protected override ActiveBacker CreateBacker()
		{
			ActiveBacker activeBacker;
			activeBacker = new ActiveBacker();
			// Unlike the base's six-name call, this passes eight arguments, with null as the
			// eighth.
			activeBacker.Create("MasterStrip_Open_Over", "MasterStrip_Open_Off", "MasterStrip_Open_Mask", "MasterStrip_Open_Disabled", "MasterStrip_Open_Down", "MasterStrip_Open_Selected", "MasterStrip_Open_On", null);
			return activeBacker;
		}
	}
}
