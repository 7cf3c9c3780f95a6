/*
 * A base user control for a mixer strip. Initialise runs the virtual steps that subclasses fill
 * in, always in the same order: create the controls, put them in the sack, attach them to a
 * backer, then hook their events. The base class handles focus selection, clicks and disabled
 * children. The backer is found through Module1 or, when none is found, created and added to a
 * repository there under the strip's Name. Entering and leaving focus flip m_bSelected, which
 * OnPaint uses to draw the selected image. When a child is disabled, a DisabledButtonMembrane with
 * the child's bounds, region and tip text is laid over it, and the membrane is kept for reuse once
 * the child is enabled again.
 */
namespace WinControls
{
    using System;
    using System.Collections;
    using System.Drawing;
    using System.Runtime.CompilerServices;
    using System.Windows.Forms;
    using System.Runtime.InteropServices;
    using Microsoft.VisualC;
    using CppRuntime;
    using MixerFront;
    
    internal partial class BaseStrip : System.Windows.Forms.UserControl
    {
        /// <summary>
        /// If any setup step throws, fPublished stays false, so the finally block disposes the
        /// half-built control before the exception leaves the constructor.
        /// </summary>
        public unsafe BaseStrip()
        {
            this.m_pStrip = null;
            this.m_pSack = null;
            bool fPublished = false;
            try
            {
                this.InitializeComponent();
                // Double buffering, all painting done in WM_PAINT and user painting together let
                // OnPaint draw the whole strip itself.
                this.SetStyle(ControlStyles.DoubleBuffer, true);
                this.SetStyle(ControlStyles.AllPaintingInWmPaint, true);
                this.SetStyle(ControlStyles.UserPaint, true);
                // The sack is created here, so SetReceiver and the enable-state methods can be
                // called before Initialise.
                this.m_pSack = new WinControls.ControlSack();
                base.Enter += new System.EventHandler(this.OnEnter);
                base.Leave += new System.EventHandler(this.OnLeave);
                // There are two tooltips: m_toolTip holds the tips for the strip's own controls,
                // and m_disabledToolTip shows the same text on the membranes that cover disabled
                // controls.
                this.m_toolTip = new ToolTip();
                this.m_disabledToolTip = new ToolTip();
                this.m_toolTip.Active = true;
                this.m_toolTip.ShowAlways = true;
                this.m_disabledToolTip.Active = true;
                this.m_disabledToolTip.ShowAlways = true;
                fPublished = true;
            }
            finally
            {
                if (!fPublished)
                {
                    base.Dispose(true);
                }
            }
        }
        
        /// <summary>
        /// This property is write-only. The image is neither copied nor disposed here, and OnPaint
        /// draws it only while the strip is selected.
        /// </summary>
        public Image SelectedImage { set { this.m_pBmpSelected = value; } }
        
        /// <summary>
        /// The tips set on this tooltip are the ones ChildEnableStateChanged copies onto a membrane
        /// when its control becomes disabled.
        /// </summary>
        public ToolTip ToolTip { get { return this.m_toolTip; } }
        
        /// <summary>
        /// The steps depend on their order: the backer needs the controls to exist, and
        /// HookControls runs last so that it reaches every child added by CreateControls.
        /// </summary>
        public unsafe void Initialise()
        {
            this.CreateControls();
            this.SackControls();
            ActiveBacker pBacker = Module1.FindActiveBacker(Module1.GetActiveBackerRepository(), this);
            if ((pBacker == null))
            {
                pBacker = this.CreateBacker();
                ActiveBackerRepository* pRepository = Module1.GetActiveBackerRepository();
                GCHandle repositoryHandle = ((GCHandle)(new System.IntPtr(*(((int*)(pRepository))))));
                ((Hashtable)(repositoryHandle.Target)).Add(this.Name, pBacker);
            }
            pBacker.AttachView(this);
            this.AttachControls(pBacker);
            this.HookControls();
        }
        
        /// <summary>
        /// The strip pointer is borrowed and is not freed by this class. It is kept for OnMouseUp
        /// and Strip(), and the sack is given the same pointer as its callback receiver.
        /// </summary>
        public unsafe void SetReceiver(MixerFront.CommonMixerStrip* pStrip)
        {
            this.m_pStrip = pStrip;
            this.m_pSack.SetCallbackReceiver(pStrip);
        }
        
        /// <summary>
        /// Both enable-state calls pass straight through to the sack, so they act only on what the
        /// subclass put into it in SackControls.
        /// </summary>
        public virtual unsafe void SetEnableState(EnableState* state)
        {
            this.m_pSack.SetEnableState(state);
        }
        
        public virtual unsafe void GetEnableState(EnableState* state)
        {
            this.m_pSack.GetEnableState(state);
        }
        
        public unsafe ControlSack Sack()
        {
            return this.m_pSack;
        }
        
        /// <summary>
        /// Clears the flag that OnEnter set. Invalidate makes OnPaint run again, so the selected
        /// image is no longer drawn.
        /// </summary>
        protected void OnLeave(object sender, System.EventArgs e)
        {
            this.m_bSelected = false;
            this.Invalidate();
        }
        
        /// <summary>
        /// Entering, when the strip or one of its controls takes the focus, sets the selection
        /// flag and repaints, so OnPaint draws the selected image until OnLeave.
        /// </summary>
        protected void OnEnter(object sender, System.EventArgs e)
        {
            this.m_bSelected = true;
            this.Invalidate();
        }
        
        /// <summary>
        /// A click on the strip or on any control HookControls found selects the strip and tells
        /// the host through NotifyStripSelected, slot 13 of its IMixerUICallbacks (the Notify*
        /// defaults in Module1.StripsAndCallbacks.cs, in their order). A strip with no receiver yet, like the
        /// toolbar, is only selected.
        /// </summary>
        protected unsafe void OnMouseUp(object sender, MouseEventArgs e)
        {
            // Select moves focus into the strip. If focus was elsewhere, this raises Enter and so
            // sets m_bSelected before the host is told.
            this.Select();
            MixerFront.CommonMixerStrip* pStrip = this.m_pStrip;
            if ((pStrip != null))
            {
                MixerFront.IMixerUICallbacks* pCallbacks = Module1.GetUICallbacks(pStrip);
                if ((pCallbacks != null))
                {
                    ((delegate*<MixerFront.IMixerUICallbacks*, MixerFront.IMixerStrip*, void>)(*(nint*)(*(int*)pCallbacks + 13 * sizeof(nint))))(pCallbacks, (MixerFront.IMixerStrip*)pStrip);
                }
            }
        }
        
        /// <summary>
        /// Only the selected image is drawn, at the top-left corner. base.OnPaint isn't called, so
        /// any Paint event handlers on the strip don't run.
        /// </summary>
        protected override void OnPaint(System.Windows.Forms.PaintEventArgs pe)
        {
            if (((this.m_pBmpSelected != null) 
                        && this.m_bSelected))
            {
                Point p = new Point(0, 0);
                pe.Graphics.DrawImage(this.m_pBmpSelected, p);
            }
        }
        
        /// <summary>
        /// CreateControls, SackControls, AttachControls and CreateBacker are empty defaults for
        /// Initialise to call; a subclass overrides the ones it needs.
        /// </summary>
        protected virtual void CreateControls()
        {
        }
        
        protected virtual void SackControls()
        {
        }
        
        protected virtual void AttachControls(ActiveBacker pBacker)
        {
        }
        
        protected virtual ActiveBacker CreateBacker()
        {
            return null;
        }
        
        /// <summary>
        /// Only the direct children present in Controls at this moment are hooked. Membranes added
        /// later by ChildEnableStateChanged get no MouseUp handler, and each call adds the handlers
        /// again, so this should run once.
        /// </summary>
        protected virtual void HookControls()
        {
            this.MouseUp += new MouseEventHandler(this.OnMouseUp);
            for (int n = 0; n < this.Controls.Count; ++n)
            {
                this.Controls[n].MouseUp += new MouseEventHandler(this.OnMouseUp);
                this.Controls[n].EnabledChanged += new EventHandler(this.ChildEnableStateChanged);
            }
        }
        
        /// <summary>
        /// Returns null until SetReceiver has been called.
        /// </summary>
        protected unsafe MixerFront.CommonMixerStrip* Strip()
        {
            return this.m_pStrip;
        }
        
        /// <summary>
        /// Only ActiveBackerControl children are handled; other senders are ignored. Both lists are
        /// created on first use, so they stay null until some child changes its enabled state.
        /// </summary>
        private void ChildEnableStateChanged(object sender, System.EventArgs e)
        {
            ActiveBackerControl abc = sender as ActiveBackerControl;
            if ((abc != null))
            {
                if ((this.m_disabledControls == null))
                {
                    this.m_disabledControls = new ArrayList();
                }
                if ((this.m_spareMembranes == null))
                {
                    this.m_spareMembranes = new ArrayList();
                }
                // On enable, the first pair for this control is removed, its membrane is taken off
                // the strip, parked in m_spareMembranes and unlinked from its client. If no pair
                // matches, nothing changes.
                if (abc.Enabled)
                {
                    bool fFound = false;
                    for (int n = 0; ((n < this.m_disabledControls.Count) 
                                && !fFound); ++n)
                    {
                        ButtonPair pair = this.m_disabledControls[n] as ButtonPair;
                        if (((pair != null) 
                                    && (pair.control == abc)))
                        {
                            fFound = true;
                            this.m_disabledControls.RemoveAt(n);
                            this.Controls.Remove(pair.membrane);
                            this.m_spareMembranes.Add(pair.membrane);
                            pair.membrane.ClientControl = null;
                        }
                    }
                }
                else
                {
                    ButtonPair pair = new ButtonPair();
                    pair.control = abc;
                    DisabledButtonMembrane membrane;
                    // A parked membrane is reused, the oldest first, before a new one is made.
                    if ((this.m_spareMembranes.Count > 0))
                    {
                        membrane = (this.m_spareMembranes[0] as DisabledButtonMembrane);
                        this.m_spareMembranes.RemoveAt(0);
                    }
                    else
                    {
                        membrane = new DisabledButtonMembrane();
                    }
                    pair.membrane = membrane;
                    this.m_disabledControls.Add(pair);
                    // The membrane is added, sized to the control and given its own clone of the
                    // control's region, so it covers exactly the same shape. BringToFront then
                    // puts it above the control.
                    this.Controls.Add(membrane);
                    membrane.Bounds = abc.Bounds;
                    if ((abc.Region != null))
                    {
                        membrane.Region = abc.Region.Clone();
                    }
                    else
                    {
                        membrane.Region = null;
                    }
                    membrane.ClientControl = abc;
                    membrane.BringToFront();
                    // The tip is copied from m_toolTip at the moment of disabling, so a tip
                    // changed afterwards shows on the membrane only after the next disable.
                    this.m_disabledToolTip.SetToolTip(membrane, this.m_toolTip.GetToolTip(abc));
                }
            }
        }
        
        private void InitializeComponent()
        {
            this.Name = "BaseStrip";
            base.Load += new System.EventHandler(this.BaseStrip_Load);
            base.SizeChanged += new System.EventHandler(this.BaseStrip_SizeChanged);
        }
        
        private void BaseStrip_Load(object sender, System.EventArgs e)
        {
        }
        
        private void BaseStrip_SizeChanged(object sender, System.EventArgs e)
        {
        }
        
        /// <summary>
        /// The finally block makes base.Dispose run even if ReleaseMembers throws. The finalizer
        /// path calls only the base class, since the members are managed objects.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                try
                {
                    this.ReleaseMembers();
                }
                finally
                {
                    base.Dispose(true);
                }
            }
            else
            {
                base.Dispose(false);
            }
        }
        
        /// <summary>
        /// Unlinks every membrane, active or spare, from its control, then disposes the sack and
        /// both tooltips and nulls the fields. Each step checks for null, so a partly built strip
        /// can be released. The spare membranes, no longer children, are disposed here too.
        /// </summary>
        private void ReleaseMembers()
        {
            int n;
            DisabledButtonMembrane membrane;
            ButtonPair pair;
            ArrayList disabledControls = this.m_disabledControls;
            if ((disabledControls != null))
            {
                // Membranes still covering disabled controls are only unlinked here. They are
                // still children of the strip, so the base Dispose disposes them along with the
                // other controls.
                for (n = 0; (n < disabledControls.Count); n = (n + 1))
                {
                    pair = (this.m_disabledControls[n] as ButtonPair);
                    if ((pair != null))
                    {
                        membrane = pair.membrane;
                        if ((membrane != null))
                        {
                            membrane.ClientControl = null;
                        }
                    }
                }
            }
            ArrayList spareMembranes = this.m_spareMembranes;
            if ((spareMembranes != null))
            {
                for (n = 0; (n < spareMembranes.Count); n = (n + 1))
                {
                    membrane = (this.m_spareMembranes[n] as DisabledButtonMembrane);
                    if ((membrane != null))
                    {
                        membrane.ClientControl = null;
                        membrane.Dispose();
                    }
                }
            }
            IDisposable sack = this.m_pSack;
            if ((sack != null))
            {
                sack.Dispose();
            }
            this.m_pSack = null;
            IDisposable toolTip = this.m_toolTip;
            if ((toolTip != null))
            {
                toolTip.Dispose();
            }
            this.m_toolTip = null;
            IDisposable disabledToolTip = this.m_disabledToolTip;
            if ((disabledToolTip != null))
            {
                disabledToolTip.Dispose();
            }
            this.m_disabledToolTip = null;
        }
        
        /// <summary>
        /// Borrowed pointer to the host strip; it is null until SetReceiver is called.
        /// </summary>
        private unsafe MixerFront.CommonMixerStrip* m_pStrip;
        
        private WinControls.ControlSack m_pSack;
        
        private Image m_pBmpSelected;
        
        private ToolTip m_toolTip;
        
        private ToolTip m_disabledToolTip;
        
        /// <summary>
        /// Holds one ButtonPair for each covered control, pairing the control with its membrane.
        /// </summary>
        private ArrayList m_disabledControls;
        
        /// <summary>
        /// Membranes that are no longer in Controls, kept for reuse by the next disable.
        /// </summary>
        private ArrayList m_spareMembranes;
        
        private bool m_bSelected;
    }
}
