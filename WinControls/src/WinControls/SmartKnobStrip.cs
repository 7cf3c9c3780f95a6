/*
 * Builds a strip of up to MAX_SMART_CONTROLS slider-and-name pairs, with the count fixed at
 * construction. Slot i holds a MixerSlider created with i + 2 and an ActiveBackerText.
 * SackControls registers the slider as continuous control i + 2 and the text as user text i, and
 * AttachControls looks up a colour for each slot. The knob count also sets the control Name and
 * the image-name prefix for the backer.
 */
using System.Drawing;
using System.Runtime.InteropServices;

namespace WinControls
{
  internal class SmartKnobStrip : BaseStrip
  {
    /// <summary>
    /// Both arrays are sized MAX_SMART_CONTROLS, but only the first m_nKnobs entries are ever
    /// filled.
    /// </summary>
    private MixerSlider[] m_sliders;
    private ActiveBackerText[] m_names;
    private int m_nKnobs;
    public SmartKnobStrip (int nKnobs)
    {
      // Only counts above the maximum are clamped, so 9 becomes 6. Zero or a negative count leaves
      // every loop empty, and no controls are made.
      m_nKnobs = nKnobs;
      bool b = false;
      // If an allocation throws, b stays false, and the finally block disposes the base before the
      // exception leaves the constructor.
      try
      {
        if (m_nKnobs > MAX_SMART_CONTROLS)
        {
          m_nKnobs = MAX_SMART_CONTROLS;
        }
        m_sliders = new MixerSlider[MAX_SMART_CONTROLS];
        m_names = new ActiveBackerText[MAX_SMART_CONTROLS];
        b = true;
      }
      finally
      {
        if (!b)
        {
          base.Dispose(true);
        }
      }
    }
    void ReleaseControls ()
    {
      // Only the first m_nKnobs slots are visited, matching what CreateControls filled; the arrays
      // are then dropped, so a second call finds nothing to release.
      if (m_sliders == null)
        return;
      for (int i = 0; i < m_nKnobs; i = i + 1)
      {
        if (m_sliders[i] != null)
          m_sliders[i].Dispose();
        m_sliders[i] = null;
        if (m_names[i] != null)
          m_names[i].Dispose();
        m_names[i] = null;
      }
      m_sliders = null;
      m_names = null;
    }
    protected override void CreateControls ()
    {
      SuspendLayout();
      for (int i = 0; i < m_nKnobs; i = i + 1)
      {
        // For example, slot 0 gets MixerSlider(2) and slot 5 gets MixerSlider(7); SackControls
        // uses the same i + 2.
        m_sliders[i] = new MixerSlider(i + 2);
        m_names[i] = new ActiveBackerText();
        Controls.Add(m_sliders[i]);
        Controls.Add(m_names[i]);
      }
      // With 4 knobs the name is SmartKnobStrip4.
      Name = ("SmartKnobStrip" + m_nKnobs.ToString());
      ResumeLayout(false);
    }
    protected override void SackControls ()
    {
      for (int i = 0; i < m_nKnobs; i = i + 1)
      {
        Sack().SetUserContinuousControl(m_sliders[i], i + 2);
        Sack().SetUserText(m_names[i], i);
      }
    }
    protected override void AttachControls (ActiveBacker pBacker)
    {
      for (int i = 0; i < m_nKnobs; i = i + 1)
      {
        pBacker.AttachControl(m_sliders[i], SliderAttachmentColour(i));
        pBacker.AttachControl(m_names[i], NameAttachmentColour(i));
      }
    }
    protected override ActiveBacker CreateBacker ()
    {
      ActiveBacker activeBacker = new ActiveBacker();
      // For example, 3 knobs gives the prefix StaffStripSmartKnob3_, which makes the image names
      // StaffStripSmartKnob3_Down, _Off and _Mask; the other three Create arguments are null.
      string prefix = "StaffStripSmartKnob" + m_nKnobs.ToString() + "_";
      activeBacker.Create(prefix + "Down", prefix + "Off", prefix + "Mask", null, null, null);
      return activeBacker;
    }
    Color SliderAttachmentColour (int i)
    {
      // Cases 0 to 5 cover every slot allowed when MAX_SMART_CONTROLS is 6; any other index
      // returns black.
      switch (i)
      {
        case 0:
          return Color.FromArgb(153, 153, 153);
        case 1:
          return Color.FromArgb(51, 51, 51);
        case 2:
          return Color.FromArgb(153, 153, 255);
        case 3:
          return Color.FromArgb(51, 51, 204);
        case 4:
          return Color.FromArgb(153, 204, 153);
        case 5:
          return Color.FromArgb(51, 102, 51);
        default:
          return Color.Black;
      }
    }
    Color NameAttachmentColour (int i)
    {
      // Each name colour is a lighter shade of the slider colour for the same slot; for example,
      // slot 0 pairs 204,204,204 with 153,153,153.
      switch (i)
      {
        case 0:
          return Color.FromArgb(204, 204, 204);
        case 1:
          return Color.FromArgb(102, 102, 102);
        case 2:
          return Color.FromArgb(204, 204, 255);
        case 3:
          return Color.FromArgb(102, 102, 204);
        case 4:
          return Color.FromArgb(204, 255, 204);
        case 5:
          return Color.FromArgb(102, 153, 102);
        default:
          return Color.Black;
      }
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
          base.Dispose(true);
        }
      }
      else
        base.Dispose(false);
    }
    /// <summary>
    /// This field is public and not readonly. The constructor reads it both to clamp the count and
    /// to size the arrays.
    /// </summary>
    public static int MAX_SMART_CONTROLS = 6;
  }
}
