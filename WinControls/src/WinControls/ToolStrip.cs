/*
 * The mixer's toolbar strip. Five toggles choose which strip types the form builder shows, and a
 * CPU meter plots samples. The toggles and the builder's flags are kept in step in both
 * directions: SetButtonStates reads flag bits 0 to 4 into the toggles, and a toggle press writes
 * all five back. BaseStrip.Initialise drives setup: it calls CreateControls, uses CreateBacker
 * when no backer is found, and then calls AttachControls, which moves the background image out of
 * BackgroundImage so that OnPaint paints it instead.
 */
namespace WinControls
{
    using System;
    using System.Drawing;
    using System.Runtime.CompilerServices;
    using System.Windows.Forms;
    using Microsoft.VisualC;
    using CppRuntime;
    using MixerFront;
    
    internal partial class ToolStrip : BaseStrip
    {
        /// <summary>
        /// No controls are made here; they exist only after Initialise, so before then the toggle
        /// and meter fields are null.
        /// </summary>
        public unsafe ToolStrip()
        {
            this.m_pBuilder = null;
        }
        
        public unsafe void SetBuilder(MixerFront.CommonFormBuilder* pBuilder)
        {
            this.m_pBuilder = pBuilder;
        }
        
        /// <summary>
        /// Bit 0 is staff, 1 group, 2 VST instrument, 3 VST bus and 4 master. For example, flags of
        /// 17 check the staff and master toggles. Without a builder nothing changes.
        /// </summary>
        public unsafe void SetButtonStates()
        {
            MixerFront.CommonFormBuilder* pBuilder = this.m_pBuilder;
            if ((pBuilder != null))
            {
                int nStates = Module1.GetFormFlags(pBuilder);
                this.toggleStaffStrips.Checked = ((nStates & 1) != 0);
                this.toggleGroupStrips.Checked = (((nStates >> 1) & 1) != 0);
                this.toggleVSTInstrumentStrips.Checked = (((nStates >> 2) & 1) != 0);
                this.toggleVSTBusStrips.Checked = (((nStates >> 3) & 1) != 0);
                this.toggleMasterStrip.Checked = (((nStates >> 4) & 1) != 0);
            }
        }
        
        /// <summary>
        /// Samples are dropped until Initialise has created the meter.
        /// </summary>
        public void AddCPUSample(double dSample)
        {
            CPUMeter meter = this.m_pCPUMeter;
            if ((meter != null))
            {
                meter.AddSample(dSample);
            }
        }
        
        /// <summary>
        /// The toolbar puts none of its controls into the sack.
        /// </summary>
        protected override void SackControls()
        {
        }

        /// <summary>
        /// The five strip-type toggles and the CPU meter. A toggle flips when pressed, and then tells
        /// the builder which strip types are shown.
        /// </summary>
        protected override void CreateControls()
        {
            this.toggleStaffStrips = new ActiveBackerToolbarButton();
            this.toggleGroupStrips = new ActiveBackerToolbarButton();
            this.toggleVSTInstrumentStrips = new ActiveBackerToolbarButton();
            this.toggleVSTBusStrips = new ActiveBackerToolbarButton();
            this.toggleMasterStrip = new ActiveBackerToolbarButton();
            this.m_pCPUMeter = new CPUMeter();
            this.m_tooltip = new ToolTip();
            this.SuspendLayout();
            // Each toggle is wired to HandleToolToggle and added as a direct child, so
            // HookControls later also hooks its clicks and enabled changes.
            foreach (ActiveBackerToolbarButton toggle in new ActiveBackerToolbarButton[] { this.toggleStaffStrips, this.toggleGroupStrips, this.toggleVSTInstrumentStrips, this.toggleVSTBusStrips, this.toggleMasterStrip })
            {
                toggle.OnABClick += new System.EventHandler<System.EventArgs>(this.HandleToolToggle);
                this.Controls.Add(toggle);
            }
            this.Controls.Add(this.m_pCPUMeter);
            this.Name = "ToolStrip";
            this.ResumeLayout(false);
        }

        /// <summary>
        /// The press flips the toggle first, so HandleToolPress writes the new state.
        /// </summary>
        private void HandleToolToggle(object pSender, System.EventArgs e)
        {
            ActiveBackerToolbarButton toggle = ((ActiveBackerToolbarButton)(pSender));
            toggle.Checked = !toggle.Checked;
            this.HandleToolPress(pSender, e);
        }

        /// <summary>
        /// The toggles' tips are the tokens of the truck's second block, in the toggles' order.
        /// </summary>
        public unsafe void SetTips(MixerFront.ITooltipTruck* pTips)
        {
            // The tokens are 4 bytes apart, the size of StringToken, so toggle n gets the token at
            // the block address plus 4 × n. The tips go to this class's m_tooltip, not to the base
            // ToolTip.
            int pBlock = *(int*)((byte*)pTips + 40);
            ActiveBackerToolbarButton[] toggles = new ActiveBackerToolbarButton[] { this.toggleStaffStrips, this.toggleGroupStrips, this.toggleVSTInstrumentStrips, this.toggleVSTBusStrips, this.toggleMasterStrip };
            for (int n = 0; n < toggles.Length; ++n)
            {
                this.m_tooltip.SetToolTip(toggles[n], Module1.GetTokenText((MixerFront.StringToken*)(pBlock + n * 4)));
            }
        }

        /// <summary>
        /// ~ToolStrip: the toggles, the meter and the tooltip. The background stays: the shared backer
        /// owns it.
        /// </summary>
        private void DestroyMembers()
        {
            foreach (System.IDisposable member in new System.IDisposable[] { this.toggleStaffStrips, this.toggleGroupStrips, this.toggleVSTInstrumentStrips, this.toggleVSTBusStrips, this.toggleMasterStrip, this.m_pCPUMeter, this.m_tooltip })
            {
                if ((member != null))
                {
                    member.Dispose();
                }
            }
        }

        /// <summary>
        /// !ToolStrip: nothing unmanaged is held (the Enabler pointers are never set).
        /// </summary>
        private void ReleaseUnmanaged()
        {
        }
        
        /// <summary>
        /// Runs after the backer exists. The strip is set up to show a fully transparent back
        /// colour, and whatever BackgroundImage holds is moved to m_pBmpBack so that only OnPaint
        /// draws it. Each of the six controls is attached with its own distinct colour value.
        /// </summary>
        protected override void AttachControls(ActiveBacker pBacker)
        {
            this.SetStyle(ControlStyles.Opaque, false);
            this.SetStyle(ControlStyles.SupportsTransparentBackColor, true);
            this.BackColor = Color.FromArgb(0);
            this.m_pBmpBack = this.BackgroundImage;
            this.BackgroundImage = null;
            pBacker.AttachControl(this.toggleStaffStrips, Color.FromArgb(-65536));
            pBacker.AttachControl(this.toggleGroupStrips, Color.FromArgb(-16776961));
            pBacker.AttachControl(this.toggleVSTInstrumentStrips, Color.FromArgb(-16711681));
            pBacker.AttachControl(this.toggleVSTBusStrips, Color.FromArgb(-1));
            pBacker.AttachControl(this.toggleMasterStrip, Color.FromArgb(-65281));
            pBacker.AttachControl(this.m_pCPUMeter, Color.FromArgb(-16711936));
        }
        
        /// <summary>
        /// The On image name is passed twice, as the first and the seventh argument.
        /// </summary>
        protected override ActiveBacker CreateBacker()
        {
            ActiveBacker pBacker = new ActiveBacker();
            string onImage;
            onImage = "ToolbarStrip_On";
            pBacker.Create(onImage, "ToolbarStrip_Off", "ToolbarStrip_Mask", "ToolbarStrip_Disabled", "ToolbarStrip_Down", null, onImage, null);
            return pBacker;
        }
        
        /// <summary>
        /// Replaces the base painting: the saved background is drawn at the origin, and the base
        /// class's selected image isn't drawn.
        /// </summary>
        protected override void OnPaint(System.Windows.Forms.PaintEventArgs pe)
        {
            Point p = new Point(0, 0);
            pe.Graphics.DrawImage(this.m_pBmpBack, p);
        }
        
        private unsafe void HandleToolPress(object pSender, System.EventArgs e)
        {
            MixerFront.CommonFormBuilder* pBuilder = this.m_pBuilder;
            if ((pBuilder != null))
            {
                // The five toggles are packed master-first by repeated doubling, the reverse of
                // SetButtonStates. For example, with master and staff checked,
                // ((((1·2+0)·2+0)·2+0)·2+1) = 17.
                Module1.SetFormFlags(pBuilder, ((((this.toggleMasterStrip.Checked ? 1 : 0) * 2 + (this.toggleVSTBusStrips.Checked ? 1 : 0)) * 2 + (this.toggleVSTInstrumentStrips.Checked ? 1 : 0)) * 2 + (this.toggleGroupStrips.Checked ? 1 : 0)) * 2 + (this.toggleStaffStrips.Checked ? 1 : 0));
            }
        }
        
        /// <summary>
        /// Follows the same pattern as the base class: managed members are released on the
        /// disposing path, and base.Dispose runs in a finally block on both paths.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                try
                {
                    this.DestroyMembers();
                }
                finally
                {
                    base.Dispose(true);
                }
            }
            else
            {
                try
                {
                    this.ReleaseUnmanaged();
                }
                finally
                {
                    base.Dispose(false);
                }
            }
        }
        
        private ActiveBackerToolbarButton toggleStaffStrips;
        
        private ActiveBackerToolbarButton toggleGroupStrips;
        
        private ActiveBackerToolbarButton toggleVSTInstrumentStrips;
        
        private ActiveBackerToolbarButton toggleVSTBusStrips;
        
        private ActiveBackerToolbarButton toggleMasterStrip;
        
        private CPUMeter m_pCPUMeter;
        
        /// <summary>
        /// Background taken from BackgroundImage in AttachControls; it is not disposed here.
        /// </summary>
        private Image m_pBmpBack;
        
        /// <summary>
        /// Borrowed builder pointer, null until SetBuilder is called.
        /// </summary>
        private unsafe MixerFront.CommonFormBuilder* m_pBuilder;
        
        private unsafe MixerFront.Enabler* m_pEnStaff;
        
        private unsafe MixerFront.Enabler* m_pEnGroup;
        
        private unsafe MixerFront.Enabler* m_pEnVSTInst;
        
        private unsafe MixerFront.Enabler* m_pEnVSTBus;
        
        /// <summary>
        /// Holds the toggles' tips, separate from BaseStrip's m_toolTip.
        /// </summary>
        private ToolTip m_tooltip;
    }
}
