/*
 * Builds a mixer strip with four child controls: a mute button, a solo button, a name text and a
 * fader, laid over an ActiveBacker made from eight GroupStrip_ image names. CreateControls creates
 * the children and adds them. SackControls hands each child to the object Sack() returns, by role.
 * AttachControls registers each child with the backer under its own colour. Dispose disposes the
 * children and then lets the base class finish.
 */
using System.Drawing;
using System.Runtime.InteropServices;

namespace WinControls
{
  internal class GroupStrip : BaseStrip
  {
    private ActiveBackerButton m_buttonSolo;
    private ActiveBackerButton m_buttonMute;
    private ActiveBackerText m_textName;
    private MeterControl m_sliderFader;
    public GroupStrip ()
    {
    }
    void ReleaseControls ()
    {
      // Each field is checked for null and then reset to null, so this does nothing for a control
      // that was never created or was already released.
      if (m_buttonSolo != null)
        m_buttonSolo.Dispose();
      m_buttonSolo = null;
      if (m_buttonMute != null)
        m_buttonMute.Dispose();
      m_buttonMute = null;
      if (m_textName != null)
        m_textName.Dispose();
      m_textName = null;
      if (m_sliderFader != null)
        m_sliderFader.Dispose();
      m_sliderFader = null;
    }
    protected override void CreateControls ()
    {
      // The mute field holds a tri-state button and the solo field holds a toolbar button,
      // although both fields are typed ActiveBackerButton.
      m_buttonMute = new ActiveBackerTriStateButton();
      m_buttonSolo = new ActiveBackerToolbarButton();
      m_textName = new ActiveBackerText();
      m_sliderFader = new MeterControl();
      SuspendLayout();
      // In WinForms the first control added is frontmost in the z-order, so the fader is in front
      // and the solo button is at the back.
      Controls.Add(m_sliderFader);
      Controls.Add(m_textName);
      Controls.Add(m_buttonMute);
      Controls.Add(m_buttonSolo);
      Name = ("GroupStrip");
      // ResumeLayout(false) ends the suspended block without forcing an immediate layout pass.
      ResumeLayout(false);
    }
    protected override void SackControls ()
    {
      Sack().SetMuteButton(m_buttonMute);
      Sack().SetSoloButton(m_buttonSolo);
      Sack().SetNameField(m_textName);
      Sack().SetFader(m_sliderFader);
    }
    protected override void AttachControls (ActiveBacker pBacker)
    {
      // All four colours differ from one another: white, magenta, red and yellow.
      pBacker.AttachControl(m_buttonMute, Color.FromArgb(255, 255, 255));
      pBacker.AttachControl(m_buttonSolo, Color.FromArgb(255, 0, 255));
      pBacker.AttachControl(m_textName, Color.FromArgb(255, 0, 0));
      pBacker.AttachControl(m_sliderFader, Color.FromArgb(255, 255, 0));
    }
    protected override ActiveBacker CreateBacker ()
    {
      ActiveBacker activeBacker;
      (activeBacker = new ActiveBacker()).Create("GroupStrip_Over", "GroupStrip_Off", "GroupStrip_Mask", "GroupStrip_Disabled", "GroupStrip_Down", "GroupStrip_Selected", "GroupStrip_On", "GroupStrip_HalfOn");
      return activeBacker;
    }
    protected override void Dispose ([MarshalAs (UnmanagedType.U1)] bool b)
    {
      if (b)
      {
        try
        {
          ReleaseControls();
        }
        finally
        {
          // This runs from finally, so base disposal still happens if disposing a child throws.
          base.Dispose(true);
        }
      }
      else
        base.Dispose(false);
    }
  }
}
