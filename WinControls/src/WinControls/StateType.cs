/*
 * Six states with implicit values 0 (dormant) through 5 (dragging), in declaration order.
 */
namespace WinControls
{
	public enum StateType
	{
		state_dormant,
		state_hot,
		state_disabled,
		state_pressed_cold,
		state_pressed_hot,
		state_dragging
	}
}
