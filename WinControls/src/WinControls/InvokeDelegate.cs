/*
 * Delegate type for callbacks that take no arguments and return nothing.
 */
namespace WinControls
{
	internal delegate void InvokeDelegate();
}
