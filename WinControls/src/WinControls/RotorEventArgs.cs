/*
 * Event data that carries an integer ID and a double value, both set once in the constructor and
 * then read-only.
 */
using System;

namespace WinControls
{
    /// <summary>
    /// Rotor event arguments
    /// </summary>
    public class RotorEventArgs: EventArgs
	{
		int m_nID;
		double m_dVal;
		public RotorEventArgs(int nID, double dValue)
		{
			m_nID = nID;
			m_dVal = dValue;
		}
		public int ID { get {return m_nID;} }
		public double Value { get {return m_dVal;} }
	}
}
