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

        /// <summary>
        /// The text of a value tooltip. The formatter is the host's; its
        /// vtable has one slot, slot 0:
        ///     bool FormatTip(ITooltipFormatter* self, double dVal, char* buffer, uint* length)
        /// On entry *length is the buffer's size in characters; the formatter writes the text and
        /// sets *length to its length, or returns false when it has no text for the value. With no
        /// formatter, or no text from it, the value is shown plainly.
        /// </summary>
        protected unsafe string GetFormattedTip(double dVal)
        {
            MixerFront.ITooltipFormatter* pFormatter = m_pFormatter;
            if (pFormatter != null)
            {
                const uint capacity = 128;
                char* buffer = stackalloc char[(int)capacity];
                uint length = capacity;
                if (((delegate*<MixerFront.ITooltipFormatter*, double, char*, uint*, bool>)(*(nint*)(*(int*)pFormatter)))(pFormatter, dVal, buffer, &length))
                {
                    return new string(buffer, 0, (int)System.Math.Min(length, capacity));
                }
            }
            return dVal.ToString("0.00");
        }
    }
}
