// A native device context, opaque: only the pointer is used, handed on to GetDeviceCaps.
public struct HDC__
{
}
