/*
 * Links a group of ActiveBackerButtons so they act as one. A button with this controller sends
 * each state change through ProcessEvent, which applies it to every attached button, and its click
 * through ProcessHit, which makes each of them click. IsPointInControl lets a button count the
 * mouse as over it while it is over any button in the group. Buttons join and leave through their
 * FocusController setter, which calls AttachControl and ReleaseControl.
 */
using System;
using System.Collections;
using System.Drawing;

namespace WinControls
{
    // Summary:
    //     This class provided to share the state of the attached buttons, so that
    //     all of them change state and receive clicks together.
    public class ActiveBackerFocusController : IDisposable
    {
        private System.Collections.ArrayList m_controls;
        public ActiveBackerFocusController()
        {
            m_controls = new System.Collections.ArrayList();
        }
        private void DestroyMembers()
        {
            if (this.m_controls.Count != 0)
            {
                // Clearing a button's FocusController makes its setter call ReleaseControl, which
                // removes it, so each pass finds a new button at index 0 until the list is empty.
                do
                {
                    (m_controls[0] as ActiveBackerButton).FocusController = null;
                }
                while (this.m_controls.Count != 0);
            }
        }

        public StateType ProcessEvent(StateType state, ActiveBackerButton pSender)
        {
            int nControl = 0;

            if (0 < m_controls.Count)
            {
                do
                {
                    ActiveBackerButton pControl = m_controls[nControl] as ActiveBackerButton;

                    if (pControl != null)
                    {
                        // SetStateExternal changes only a button not already in this state,
                        // repainting it and calling its OnSetState; the sender, being attached,
                        // gets the state here too.
                        pControl.SetStateExternal(state);
                    }
                    nControl = nControl + 1;
                }
                while (nControl < m_controls.Count);
            }
            return state;
        }

        public void ProcessHit(ActiveBackerButton pSender)
        {
            int nControl = 0;

            if (0 < m_controls.Count)
            {
                do
                {
                    ActiveBackerButton pControl = m_controls[nControl]
                        as ActiveBackerButton;

                    if (pControl != null)
                    {
                        // Every attached button, the pressed one included, runs OnClick and raises
                        // OnABClick.
                        pControl.HitExternal();
                    }
                    nControl = nControl + 1;
                }
                while (nControl < m_controls.Count);
            }
        }

        public void AttachControl(ActiveBackerButton pControl)
        {
            //
            //  Check for the control exist to avoid duplicates
            int nControl;
            bool bFound = false;

            nControl = 0;
            // Compares by reference, so attaching a button twice leaves the list unchanged.
            while (!bFound && nControl < m_controls.Count)
            {
                if (this.m_controls[nControl] as ActiveBackerButton == pControl)
                {
                    bFound = true;
                }
                nControl = nControl + 1;
            }
            if (!bFound)
            {
                m_controls.Add(pControl);
            }
        }

        public void ReleaseControl(ActiveBackerButton pControl)
        {
            int nControl;
            bool find = false;
            nControl = 0;
            if (0 < m_controls.Count)
            {
                while (!find)
                {
                    // Only the first match is removed and the loop ends right after it; an unknown
                    // button leaves the list unchanged.
                    if (this.m_controls[nControl] as ActiveBackerButton == pControl)
                    {
                        find = true;
                        m_controls.RemoveAt(nControl);
                    }
                    nControl = nControl + 1;
                    if (nControl >= m_controls.Count)
                    {
                        break;
                    }
                }
            }
        }

        public bool IsPointInControl(Point pt)
        {
            ActiveBackerButton pControl;
            int nControl;

            bool lRetVal = false;

            nControl = 0;
            if (0 < m_controls.Count)
            {
                // Stops at the first control that holds the point.
                while (!lRetVal)
                {
                    pControl = m_controls[nControl] as ActiveBackerButton;
                    if (pControl != null)
                    {
                        bool lHit;
                        Point ptTest;
                        Rectangle rcBounds = pControl.Bounds;
                        Rectangle rcFormBounds = pControl.Bounds;
                        // pt is in the parent's coordinates, because the sending button adds its
                        // Bounds offset. A mouse at (5,3) in a button at (40,10) gives pt (45,13):
                        // that is (5,3) for this button and (-55,3) for one at (100,10).
                        ptTest = new Point(pt.X - rcFormBounds.Left, pt.Y - rcBounds.Top);

                        // Region is in client coordinates, as ActiveBacker.AttachControl sets it;
                        // without one, the whole client rectangle counts.
                        if (pControl.Region != null)
                        {
                            lHit = pControl.Region.IsVisible(ptTest);
                        }
                        else
                        {
                            Rectangle rcButton = new Rectangle(0, 0, rcBounds.Width, rcBounds.Height);
                            lHit = rcButton.Contains(ptTest);
                        }
                        lRetVal = lHit;
                    }
                    nControl = nControl + 1;
                    if (nControl >= m_controls.Count)
                    {
                        break;
                    }
                }
            }
            return lRetVal;
        }

        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                this.DestroyMembers();
            }
        }

        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }
    }
}
