/*
 * Holds a pointer to a native MixerFront.WinStripImp exactly as passed in. This class neither
 * dereferences nor frees that pointer, and it follows the usual IDisposable pattern.
 */
using System;
using System.Runtime.InteropServices;

namespace WinControls
{
  public unsafe class WinMenuHandlers : IDisposable
  {
    private MixerFront.WinStripImp* m_pImp;
    public WinMenuHandlers (MixerFront.WinStripImp* pImp)
    {
      m_pImp = pImp;
    }
    void ReleaseResources ()
    {
    }
    protected virtual void Dispose ([MarshalAs (UnmanagedType.U1)] bool b)
    {
      if (b)
      {
        ReleaseResources();
      }
    }
    public void Dispose ()
    {
      Dispose(true);
      GC.SuppressFinalize(this);
    }
  }
}
