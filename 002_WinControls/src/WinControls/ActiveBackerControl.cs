using System.Windows.Forms;

namespace WinControls
{
    // Summary:
    //     This class provided to support changeble border styles throw user created
    //     frames.
    public class ActiveBackerControl : UserControl
    {
        private int m_nControlID;
        /// <summary>
        /// A raw native pointer that this control does not free; its owner has to keep it valid for
        /// as long as the control uses it.
        /// </summary>
        private unsafe MixerFront.ITooltipFormatter* m_pFormatter;
        public unsafe ActiveBackerControl()
        {
            this.m_nControlID = -1;
            this.m_pFormatter = null;
        }

        public int ControlID
        {
            get
            {
                return m_nControlID;
            }
            set
            {
                m_nControlID = value;
            }
        }

        public unsafe MixerFront.ITooltipFormatter* TooltipFormatter
        {
            get
            {
                return m_pFormatter;
            }
            set
            {
                m_pFormatter = value;
                // Derived controls react to a new formatter through OnSetFormatter, which runs
                // after the field is stored.
                this.OnSetFormatter();
            }
        }

        /// <summary>
        /// Lets a container paint this control into its own Graphics by calling the protected
        /// OnPaint directly.
        /// </summary>
        public virtual void PerformDraw(PaintEventArgs pe)
        {
            this.OnPaint(pe);
        }

        protected virtual void OnSetFormatter()
        {

        }
    }
}
