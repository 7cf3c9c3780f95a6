/*
 * Builds the closed VST instrument strip: a disclosure button, a name text, a UI toolbar button
 * and a fader, over an ActiveBacker made from eight VSTStripClosed_ images. CreateControls creates
 * the four children and adds them. SackControls hands each child to Sack() by role, and
 * AttachControls registers each under its own colour. JalvoRaVSTInstrumentStrip derives from this
 * class and builds on each of these steps.
 */
using System.Drawing;
using System.Runtime.InteropServices;

namespace WinControls
{
  internal class VSTInstrumentStrip : BaseStrip
  {
    private DisclosureButton m_buttonDisclosure;
    private ActiveBackerText m_textName;
    /// <summary>
    /// This field is typed ActiveBackerButton but holds an ActiveBackerToolbarButton.
    /// </summary>
    private ActiveBackerButton m_buttonUI;
    private MeterControl m_sliderFader;
    public VSTInstrumentStrip ()
    {
    }
    void ReleaseControls ()
    {
      // Skips fields that were never created and clears each one, so a second call does nothing.
      if (m_buttonDisclosure != null)
        m_buttonDisclosure.Dispose();
      m_buttonDisclosure = null;
      if (m_textName != null)
        m_textName.Dispose();
      m_textName = null;
      if (m_buttonUI != null)
        m_buttonUI.Dispose();
      m_buttonUI = null;
      if (m_sliderFader != null)
        m_sliderFader.Dispose();
      m_sliderFader = null;
    }
    protected override void CreateControls ()
    {
      m_buttonDisclosure = new DisclosureButton();
      m_textName = new ActiveBackerText();
      m_buttonUI = new ActiveBackerToolbarButton();
      m_sliderFader = new MeterControl();
      SuspendLayout();
      // The fader is added first, so it is frontmost; the disclosure button, added last, is at the
      // back.
      Controls.Add(m_sliderFader);
      Controls.Add(m_buttonUI);
      Controls.Add(m_textName);
      Controls.Add(m_buttonDisclosure);
      Name = ("VSTInstrumentStrip");
      ResumeLayout(false);
    }
    protected override void SackControls ()
    {
      Sack().SetDiscButton(m_buttonDisclosure);
      Sack().SetNameField(m_textName);
      Sack().SetUIButton1(m_buttonUI);
      Sack().SetFader(m_sliderFader);
    }
    protected override void AttachControls (ActiveBacker pBacker)
    {
      // These four colours are also attached for JalvoRaVSTInstrumentStrip, whose extra four
      // colours differ from them.
      pBacker.AttachControl(m_buttonDisclosure, Color.FromArgb(0, 255, 0));
      pBacker.AttachControl(m_textName, Color.FromArgb(0, 0, 255));
      pBacker.AttachControl(m_buttonUI, Color.FromArgb(255, 0, 0));
      pBacker.AttachControl(m_sliderFader, Color.FromArgb(255, 255, 0));
    }
    protected override ActiveBacker CreateBacker ()
    {
      ActiveBacker activeBacker;
      (activeBacker = new ActiveBacker()).Create("VSTStripClosed_Over", "VSTStripClosed_Off", "VSTStripClosed_Mask", "VSTStripClosed_Disabled", "VSTStripClosed_Down", "VSTStripClosed_Selected", "VSTStripClosed_On", "VSTStripClosed_HalfOn");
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
          // This runs from finally, so BaseStrip disposal still happens if disposing a child
          // throws.
          base.Dispose(true);
        }
      }
      else
        base.Dispose(false);
    }
  }
}
