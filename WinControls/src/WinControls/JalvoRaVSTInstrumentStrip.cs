/*
 * Extends VSTInstrumentStrip with two sliders and two text fields, named reverb and chorus by
 * their fields, on top of the four controls the base strip creates. Each override calls the base
 * version first and then handles its own four controls. So the base controls are created, handed
 * to Sack() and attached before these ones. CreateBacker is replaced outright with its own set of
 * eight image names, so the base image set is not used.
 */
using System.Drawing;
using System.Runtime.InteropServices;

namespace WinControls
{
  internal class JalvoRaVSTInstrumentStrip : VSTInstrumentStrip
  {
    private ActiveBackerText m_textReverb;
    private ActiveBackerText m_textChorus;
    private MixerSlider m_sliderReverb;
    private MixerSlider m_sliderChorus;
    public JalvoRaVSTInstrumentStrip ()
    {
    }
    void ReleaseControls ()
    {
      if (m_sliderReverb != null)
        m_sliderReverb.Dispose();
      m_sliderReverb = null;
      if (m_sliderChorus != null)
        m_sliderChorus.Dispose();
      m_sliderChorus = null;
      if (m_textReverb != null)
        m_textReverb.Dispose();
      m_textReverb = null;
      if (m_textChorus != null)
        m_textChorus.Dispose();
      m_textChorus = null;
    }
    protected override void CreateControls ()
    {
      // The base call sets Name to VSTInstrumentStrip and resumes its own layout block; the Name
      // assignment below replaces that name.
      base.CreateControls();
      // For each slider the constructor argument matches the index passed to
      // SetUserContinuousControl in SackControls: 4 for reverb and 5 for chorus.
      m_sliderReverb = new MixerSlider(4);
      m_sliderChorus = new MixerSlider(5);
      m_textReverb = new ActiveBackerText();
      m_textChorus = new ActiveBackerText();
      SuspendLayout();
      Controls.Add(m_sliderReverb);
      Controls.Add(m_sliderChorus);
      Controls.Add(m_textReverb);
      Controls.Add(m_textChorus);
      Name = ("JalvoRaVSTInstrumentStrip");
      ResumeLayout(false);
    }
    protected override void SackControls ()
    {
      base.SackControls();
      // The text fields use user-text slots 0 and 1, while the sliders use continuous slots 4 and
      // 5; these are separate numberings.
      Sack().SetUserText(m_textReverb, 0);
      Sack().SetUserText(m_textChorus, 1);
      Sack().SetUserContinuousControl(m_sliderReverb, 4);
      Sack().SetUserContinuousControl(m_sliderChorus, 5);
    }
    protected override void AttachControls (ActiveBacker pBacker)
    {
      base.AttachControls(pBacker);
      // These four colours are the same ones SmartKnobStrip uses for the slider and name in its
      // slots 0 and 1. They differ from the four colours the base strip attaches.
      pBacker.AttachControl(m_sliderReverb, Color.FromArgb(153, 153, 153));
      pBacker.AttachControl(m_sliderChorus, Color.FromArgb(51, 51, 51));
      pBacker.AttachControl(m_textReverb, Color.FromArgb(204, 204, 204));
      pBacker.AttachControl(m_textChorus, Color.FromArgb(102, 102, 102));
    }
    protected override ActiveBacker CreateBacker ()
    {
      ActiveBacker activeBacker;
      (activeBacker = new ActiveBacker()).Create("DalritraPlayerVSTStripClosed_Over", "DalritraPlayerVSTStripClosed_Off", "DalritraPlayerVSTStripClosed_Mask", "DalritraPlayerVSTStripClosed_Disabled", "DalritraPlayerVSTStripClosed_Down", "DalritraPlayerVSTStripClosed_Selected", "DalritraPlayerVSTStripClosed_On", "DalritraPlayerVSTStripClosed_HalfOn");
      return activeBacker;
    }
    protected override void Dispose ([MarshalAs (UnmanagedType.U1)] bool b)
    {
      if (b)
      {
        try
        {
          // This private ReleaseControls does not replace the base one. base.Dispose(true) then
          // reaches VSTInstrumentStrip.Dispose, which releases the base controls afterwards.
          ReleaseControls();
        }
        finally
        {
          base.Dispose(true);
        }
      }
      else
        base.Dispose(false);
    }
  }
}
