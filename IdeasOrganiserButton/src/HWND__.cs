// A native window, opaque: the host hands its window in as an HWND__*, and only the pointer is used.
public struct HWND__
{
}
