/*
 * Implements a three-state button that steps from off to mid to on and back to off on each click.
 * It picks its dormant bitmap from that state. Painting is left entirely to the base class, and
 * BitmapForDrawing supplies the bitmap for each state.
 */
using System.Windows.Forms;
using System.Drawing;

namespace WinControls
{
    public class ActiveBackerTriStateButton : ActiveBackerButton
    {
        /// <summary>
        /// The values are 0, 1 and 2, in click order.
        /// </summary>
        public enum checkState
        {
            check_off = 0,
            check_mid,
            check_on
        }

        // Init
        private checkState m_checkState = checkState.check_on;

        public ActiveBackerTriStateButton()
        {
        }// ActiveBackerTriStateButton()

        public checkState CheckState
        {
            get { return m_checkState; }
            // Setting the state from code only stores it and repaints; it does not step the cycle.
            set { m_checkState = value; Invalidate(); }
        }// get/set CheckState

        protected override void OnPaint(PaintEventArgs pe)
        {
            #region METHOD

            base.OnPaint(pe);

            #endregion
        }// void OnPaint(PaintEventArgs pe)

        protected override void OnClick(MouseEventArgs e)
        {
            #region METHOD

            // Each click moves one step around the cycle, so three clicks return to the starting
            // state, and the repaint then shows the new bitmap.
            switch (m_checkState)
            {
                case checkState.check_off:
                    m_checkState = checkState.check_mid;
                    break;

                case checkState.check_mid:
                    m_checkState = checkState.check_on;
                    break;

                case checkState.check_on:
                    m_checkState = checkState.check_off;
                    break;
            }
            Invalidate();

            #endregion
        }// void OnClick(MouseEventArgs e)

        protected override Bitmap BitmapForDrawing()
        {
            #region METHOD

            Bitmap bmp = null;
            // The hot, disabled and pressed states ignore the check state. Only dormant and
            // unlisted states use it: off gives no bitmap, mid gives BmpHOn and on gives BmpOn.
            switch (State)
            {
                case StateType.state_hot:
                    bmp = BmpHot();
                    break;

                case StateType.state_disabled:
                    bmp = BmpDis();
                    break;

                default:
                case StateType.state_dormant:
                    switch (m_checkState)
                    {
                        case checkState.check_off:
                            bmp = null;
                            break;

                        case checkState.check_mid:
                            bmp = BmpHOn();
                            break;

                        case checkState.check_on:
                            bmp = BmpOn();
                            break;
                    }
                    break;

                case StateType.state_pressed_cold:
                case StateType.state_pressed_hot:
                    bmp = BmpSel();
                    break;
            }
            return bmp;

            #endregion
        }// Bitmap BitmapForDrawing()
    }// ActiveBackerTriStateButton
}
