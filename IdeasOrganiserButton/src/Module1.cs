// The C++ half's functions that this part calls. GetDeviceCaps hands on to the gdi32 stand-in in stubs/.
internal static unsafe class Module1
{
    internal static int GetDeviceCaps(HDC__* hdc, int index)
    {
        return Stubs.Gdi32.GetDeviceCaps((System.IntPtr)hdc, index);
    }
}
