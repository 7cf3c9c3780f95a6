/*
 * Produces an empty filler strip. It creates no child controls, so SackControls, AttachControls
 * and the release step in Dispose have nothing to do, and its backer gets a single image name.
 */
using System.Runtime.InteropServices;

namespace WinControls
{
  internal class SpacerStrip : BaseStrip
  {
    public SpacerStrip ()
    {
    }
    protected override void CreateControls ()
    {
      Name = ("SpacerStrip");
    }
    protected override void SackControls ()
    {
    }
    protected override void AttachControls (ActiveBacker pBacker)
    {
    }
    protected override ActiveBacker CreateBacker ()
    {
      // Only the second of the eight Create arguments is set; the others are null.
      ActiveBacker activeBacker;
      (activeBacker = new ActiveBacker()).Create(null, "JalvoRaStaffStripOpenBottomNoDrawer", null, null, null, null, null, null);
      return activeBacker;
    }
    protected override void Dispose ([MarshalAs (UnmanagedType.U1)] bool b)
    {
      if (b)
      {
        try
        {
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
