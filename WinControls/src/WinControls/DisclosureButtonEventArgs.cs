/*
 * Event data that carries a single true/false state, fixed when the event is created.
 */
using System;

namespace WinControls
{
	public class DisclosureButtonEventArgs : EventArgs
	{
		public DisclosureButtonEventArgs ( bool bState)
		{
			m_bState = bState;
		}

		public bool State
		{
			get
			{
				return m_bState;
			}
		}

		private bool m_bState;
	}
}
