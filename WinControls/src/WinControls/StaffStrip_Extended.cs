/*
 * Extends StaffStrip with twelve more controls: device, MIDI-channel and sound-ID text fields; UI,
 * sound-ID, channel-up, channel-down, device and test buttons; a pan slider; and two rotaries.
 * Each override runs the StaffStrip version first, so the five base controls are created, handed
 * to Sack() and attached before these. The sound-ID button and the device button each share a
 * focus controller with their text field. CreateBacker replaces the base image set with
 * StaffStripOpen_ images.
 */
using System.Drawing;
using System.Runtime.InteropServices;

namespace WinControls
{
  internal class StaffStrip_Extended : StaffStrip
  {
    private ActiveBackerText m_textDevice;
    private ActiveBackerText m_textMIDIChannel;
    private ActiveBackerToolbarButton m_buttonUI;
    private ActiveBackerButton m_buttonSoundID;
    private ActiveBackerText m_textSoundID;
    private MixerSlider m_sliderPan;
    private ActiveBackerButton m_buttonChannelUp;
    private ActiveBackerButton m_buttonChannelDown;
    private ActiveBackerButton m_buttonDevice;
    private ActiveBackerButton m_buttonTest;
    private ActiveBackerRotary m_rotaryReverb;
    private ActiveBackerRotary m_rotaryChorus;
    public StaffStrip_Extended ()
    {
    }
    /// <summary>
    /// This method is private, so it sits alongside StaffStrip's own ReleaseControls rather than
    /// replacing it; each class releases only its own fields.
    /// </summary>
    void ReleaseControls ()
    {
      if (m_textDevice != null)
        m_textDevice.Dispose();
      m_textDevice = null;
      if (m_textMIDIChannel != null)
        m_textMIDIChannel.Dispose();
      m_textMIDIChannel = null;
      if (m_buttonUI != null)
        m_buttonUI.Dispose();
      m_buttonUI = null;
      if (m_buttonSoundID != null)
        m_buttonSoundID.Dispose();
      m_buttonSoundID = null;
      if (m_textSoundID != null)
        m_textSoundID.Dispose();
      m_textSoundID = null;
      if (m_sliderPan != null)
        m_sliderPan.Dispose();
      m_sliderPan = null;
      if (m_buttonChannelUp != null)
        m_buttonChannelUp.Dispose();
      m_buttonChannelUp = null;
      if (m_buttonChannelDown != null)
        m_buttonChannelDown.Dispose();
      m_buttonChannelDown = null;
      if (m_buttonDevice != null)
        m_buttonDevice.Dispose();
      m_buttonDevice = null;
      if (m_buttonTest != null)
        m_buttonTest.Dispose();
      m_buttonTest = null;
      if (m_rotaryReverb != null)
        m_rotaryReverb.Dispose();
      m_rotaryReverb = null;
      if (m_rotaryChorus != null)
        m_rotaryChorus.Dispose();
      m_rotaryChorus = null;
    }
    protected override void CreateControls ()
    {
      // The base call adds the five StaffStrip controls and sets Name to StaffStrip inside its own
      // layout block. This method then opens a second block and sets the final name,
      // StaffStrip_Extended.
      base.CreateControls();
      m_textDevice = new ActiveBackerText();
      m_textMIDIChannel = new ActiveBackerText();
      m_buttonUI = new ActiveBackerToolbarButton();
      m_buttonSoundID = new ActiveBackerButton();
      m_buttonChannelDown = new ActiveBackerButton();
      m_buttonChannelUp = new ActiveBackerButton();
      m_buttonDevice = new ActiveBackerButton();
      m_textSoundID = new ActiveBackerText();
      // This slider is built without the index argument that the other MixerSlider instances in
      // these strips take.
      m_sliderPan = new MixerSlider();
      m_buttonTest = new ActiveBackerButton();
      // The rotary arguments 0 and 1 match the continuous-control indices passed to Sack() for
      // reverb and chorus.
      m_rotaryReverb = new ActiveBackerRotary(0);
      m_rotaryChorus = new ActiveBackerRotary(1);
      // One controller instance is assigned to both the sound-ID button and its text, and a second
      // instance to the device button and its text, so each pair holds the same object.
      ActiveBackerFocusController soundIDFocus = new ActiveBackerFocusController();
      m_buttonSoundID.FocusController = soundIDFocus;
      m_textSoundID.FocusController = soundIDFocus;
      ActiveBackerFocusController deviceFocus = new ActiveBackerFocusController();
      m_buttonDevice.FocusController = deviceFocus;
      m_textDevice.FocusController = deviceFocus;
      SuspendLayout();
      // These are added after the base controls, so all twelve sit behind the base five in the
      // z-order, with the sound-ID button frontmost among them.
      Controls.Add(m_buttonSoundID);
      Controls.Add(m_textSoundID);
      Controls.Add(m_textMIDIChannel);
      Controls.Add(m_buttonUI);
      Controls.Add(m_textDevice);
      Controls.Add(m_sliderPan);
      Controls.Add(m_buttonChannelDown);
      Controls.Add(m_buttonChannelUp);
      Controls.Add(m_buttonDevice);
      Controls.Add(m_buttonTest);
      Controls.Add(m_rotaryReverb);
      Controls.Add(m_rotaryChorus);
      Name = ("StaffStrip_Extended");
      ResumeLayout(false);
    }
    protected override void SackControls ()
    {
      base.SackControls();
      Sack().SetSoundIDField(m_textSoundID);
      Sack().SetPlaybackDeviceField(m_textDevice);
      Sack().SetPlaybackDeviceButton(m_buttonDevice);
      // UI button 1 is the toolbar button and UI button 2 is the test button.
      Sack().SetUIButton1(m_buttonUI);
      Sack().SetPan(m_sliderPan);
      Sack().SetSoundIDButton(m_buttonSoundID);
      Sack().SetChannelField(m_textMIDIChannel);
      Sack().SetUIButton2(m_buttonTest);
      Sack().SetChannelDownButton(m_buttonChannelDown);
      Sack().SetChannelUpButton(m_buttonChannelUp);
      Sack().SetUserContinuousControl(m_rotaryReverb, 0);
      Sack().SetUserContinuousControl(m_rotaryChorus, 1);
    }
    protected override void AttachControls (ActiveBacker pBacker)
    {
      base.AttachControls(pBacker);
      // Each of these twelve colours differs from the others here and from the five colours
      // StaffStrip attaches.
      pBacker.AttachControl(m_buttonUI, Color.FromArgb(128, 0, 0));
      pBacker.AttachControl(m_textDevice, Color.FromArgb(255, 255, 255));
      pBacker.AttachControl(m_textSoundID, Color.FromArgb(0, 0, 128));
      pBacker.AttachControl(m_buttonSoundID, Color.FromArgb(0, 128, 0));
      pBacker.AttachControl(m_sliderPan, Color.FromArgb(128, 0, 128));
      pBacker.AttachControl(m_textMIDIChannel, Color.FromArgb(0, 255, 255));
      pBacker.AttachControl(m_buttonChannelDown, Color.FromArgb(255, 128, 128));
      pBacker.AttachControl(m_buttonChannelUp, Color.FromArgb(255, 128, 0));
      pBacker.AttachControl(m_buttonDevice, Color.FromArgb(255, 0, 128));
      pBacker.AttachControl(m_buttonTest, Color.FromArgb(153, 51, 255));
      pBacker.AttachControl(m_rotaryReverb, Color.FromArgb(128, 128, 0));
      pBacker.AttachControl(m_rotaryChorus, Color.FromArgb(0, 102, 204));
    }
    protected override ActiveBacker CreateBacker ()
    {
      // This replaces the base backer rather than extending it, using StaffStripOpen_ images
      // instead of StaffStripClosed_.
      ActiveBacker activeBacker;
      (activeBacker = new ActiveBacker()).Create("StaffStripOpen_Over", "StaffStripOpen_Off", "StaffStripOpen_Mask", "StaffStripOpen_Disabled", "StaffStripOpen_Down", "StaffStripOpen_Selected", "StaffStripOpen_On", "StaffStripOpen_HalfOn");
      return activeBacker;
    }
    protected override void Dispose ([MarshalAs (UnmanagedType.U1)] bool b)
    {
      if (b)
      {
        try
        {
          // This releases the twelve controls here. base.Dispose(true) then reaches
          // StaffStrip.Dispose, which releases the base five.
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
