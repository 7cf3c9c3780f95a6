/*
 * Requires implementers to report a bounding Rectangle and to refresh their display on request.
 */
namespace WinControls
{
	using System.Drawing;

	internal interface IMeterOwner
	{
		Rectangle GetRect();

		void RefreshDisplay();
	}
}
