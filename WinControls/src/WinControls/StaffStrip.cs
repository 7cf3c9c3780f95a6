/*
 * Builds the closed staff strip: a disclosure button, a name text, a fader, and mute and solo
 * buttons, over an ActiveBacker made from eight StaffStripClosed_ images. CreateControls creates
 * the five children and adds them. SackControls hands each child to Sack() by role, and
 * AttachControls registers each with the backer under a distinct colour. StaffStrip_Extended calls
 * each of these overrides before adding its own controls, so changes here reach both strips.
 */
using System.Drawing;
using System.Runtime.InteropServices;

namespace WinControls
{
  internal class StaffStrip : BaseStrip
  {
    private DisclosureButton m_buttonDisclosure;
    private ActiveBackerText m_textName;
    private MeterControl m_sliderFader;
    private ActiveBackerButton m_buttonMute;
    private ActiveBackerButton m_buttonSolo;
    public StaffStrip ()
    {
    }
    void ReleaseControls ()
    {
      // The null checks and resets make this a no-op for any field that was never created or was
      // already released.
      if (m_buttonDisclosure != null)
        m_buttonDisclosure.Dispose();
      m_buttonDisclosure = null;
      if (m_textName != null)
        m_textName.Dispose();
      m_textName = null;
      if (m_sliderFader != null)
        m_sliderFader.Dispose();
      m_sliderFader = null;
      if (m_buttonMute != null)
        m_buttonMute.Dispose();
      m_buttonMute = null;
      if (m_buttonSolo != null)
        m_buttonSolo.Dispose();
      m_buttonSolo = null;
    }
    protected override void CreateControls ()
    {
      m_buttonDisclosure = new DisclosureButton();
      m_textName = new ActiveBackerText();
      m_sliderFader = new MeterControl();
      // Mute is a tri-state button and solo is a toolbar button, although both fields are typed
      // ActiveBackerButton.
      m_buttonMute = new ActiveBackerTriStateButton();
      m_buttonSolo = new ActiveBackerToolbarButton();
      SuspendLayout();
      // The add order sets the z-order: the fader, added first, is in front, and the mute button,
      // added last, is at the back.
      Controls.Add(m_sliderFader);
      Controls.Add(m_textName);
      Controls.Add(m_buttonDisclosure);
      Controls.Add(m_buttonSolo);
      Controls.Add(m_buttonMute);
      Name = ("StaffStrip");
      ResumeLayout(false);
    }
    protected override void SackControls ()
    {
      Sack().SetDiscButton(m_buttonDisclosure);
      Sack().SetNameField(m_textName);
      Sack().SetFader(m_sliderFader);
      Sack().SetMuteButton(m_buttonMute);
      Sack().SetSoloButton(m_buttonSolo);
    }
    protected override void AttachControls (ActiveBacker pBacker)
    {
      // These five colours also apply in StaffStrip_Extended, and none of that class's colours
      // repeats them.
      pBacker.AttachControl(m_buttonMute, Color.FromArgb(0, 255, 0));
      pBacker.AttachControl(m_buttonSolo, Color.FromArgb(255, 0, 0));
      pBacker.AttachControl(m_textName, Color.FromArgb(0, 0, 255));
      pBacker.AttachControl(m_sliderFader, Color.FromArgb(255, 255, 0));
      pBacker.AttachControl(m_buttonDisclosure, Color.FromArgb(255, 0, 255));
    }
    protected override ActiveBacker CreateBacker ()
    {
      ActiveBacker activeBacker;
      (activeBacker = new ActiveBacker()).Create("StaffStripClosed_Over", "StaffStripClosed_Off", "StaffStripClosed_Mask", "StaffStripClosed_Disabled", "StaffStripClosed_Down", "StaffStripClosed_Selected", "StaffStripClosed_On", "StaffStripClosed_HalfOn");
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
          // This runs from finally, so BaseStrip disposal still happens if a child's Dispose
          // throws.
          base.Dispose(true);
        }
      }
      else
        base.Dispose(false);
    }
  }
}
