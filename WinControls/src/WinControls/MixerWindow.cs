/*
 * A floating tool window that shows mixer strips, owned by the host's window, together with small
 * native types it uses. Strips sit in a chassis control inside a view. The chassis is as wide as
 * the widest strip and as tall as the height given to SetStripSpaceHeight, and the vertical scroll
 * bar moves its pixels within the view. An optional toolbar above the view receives CPU samples,
 * button states and tips. While the window is active, a keyboard hook passes key presses to the
 * host through the builder's callbacks, and closing the window only hides it and broadcasts a
 * closed message.
 */
namespace WinControls
{
    using System;
    using System.ComponentModel;
    using System.Drawing;
    using System.Runtime.CompilerServices;
    using System.Windows.Forms;
    using System.Resources;
    using Microsoft.VisualC;
    using CppRuntime;
    using MixerFront;
    
    internal partial class HandleWrapper : System.Windows.Forms.IWin32Window
    {
        /// <summary>
        /// The courier pointer is borrowed, and Handle asks it for the window each time Handle is
        /// read.
        /// </summary>
        public unsafe HandleWrapper(MixerFront.IWindowHandleCourier* pHandle)
        {
            this.m_pHandle = pHandle;
        }
        
        private unsafe MixerFront.IWindowHandleCourier* m_pHandle;

        /// <summary>
        /// The host's window, which the courier gives from the first slot of its vtable.
        /// </summary>
        public unsafe System.IntPtr Handle
        {
            get
            {
                return new System.IntPtr(((delegate*<MixerFront.IWindowHandleCourier*, HWND__*>)(*(nint*)(*(int*)m_pHandle)))(m_pHandle));
            }
        }
    }
    
    internal partial class MixerWindow : System.Windows.Forms.Form
    {
        /// <summary>
        /// One extra class style bit is ORed into the base parameters; it takes effect when the
        /// window handle is created.
        /// </summary>
        protected override System.Windows.Forms.CreateParams CreateParams
        {
            get
            {
                System.Windows.Forms.CreateParams cp = base.CreateParams;
                cp.ClassStyle = (cp.ClassStyle | 131072);
                return cp;
            }
        }
        
        /// <summary>
        /// Both DPI values are static. They start at 96 and are read again from the screen each
        /// time a MixerWindow is constructed.
        /// </summary>
        public static int WindowsXDPI()
        {
            return MixerWindow.s_dpiX;
        }
        
        public static int WindowsYDPI()
        {
            return MixerWindow.s_dpiY;
        }
        
        /// <summary>
        /// The chassis width only grows: it is set to the widest strip added so far, and
        /// RemoveStrip doesn't shrink it. Each strip is pinned to the left edge; its Top isn't set
        /// here.
        /// </summary>
        public void AddStrip(BaseStrip pStrip)
        {
            if ((pStrip != null))
            {
                pStrip.Anchor = (AnchorStyles.Top | AnchorStyles.Left);
                int w = pStrip.Width;
                if ((this.m_nMaxStripWidth < w))
                {
                    this.m_nMaxStripWidth = w;
                }
                this.m_pChassis.Width = this.m_nMaxStripWidth;
                this.m_pChassis.Controls.Add(pStrip);
                pStrip.Left = 0;
            }
        }
        
        public void RemoveStrip(BaseStrip pStrip)
        {
            if ((pStrip != null))
            {
                this.m_pChassis.Controls.Remove(pStrip);
            }
        }
        
        /// <summary>
        /// dY is the height of the strip stack. The width is fixed, because MaximumSize and
        /// MinimumSize get the same width, while the height can range from the frame plus 34 up to
        /// the toolbar plus strips. The client height becomes the smaller of that full height and
        /// m_nMaxAutoHeight. For example, a scroll bar of 17, a widest strip of 80, a toolbar of
        /// 30, dY 600.7 and a cap of 500 give an ideal of 97 × 630, a client size of 97 × 500 and a
        /// chassis 600 high.
        /// </summary>
        public void SetStripSpaceHeight(double dY)
        {
            if (!this.m_bDestroyed)
            {
                System.Drawing.Size ideal = new System.Drawing.Size(((this.m_scrollbar.Width + this.m_nMaxStripWidth)), ((int)((((this.m_pTools != null ? this.m_pTools.Height : 0) + dY)))));
                this.MaximumSize = new System.Drawing.Size(((ideal.Width + this.m_nNCOffsetX)), ((ideal.Height + this.m_nNCOffsetY)));
                this.MinimumSize = new System.Drawing.Size(((ideal.Width + this.m_nNCOffsetX)), ((this.m_nNCOffsetY + 34)));
                ideal.Height = Math.Min(this.m_nMaxAutoHeight, ideal.Height);
                this.ClientSize = ideal;
                this.m_pChassis.Height = ((int)(dY));
                // Passing true resets the scroll bar, so the chassis top matches the clamped
                // scroll value.
                this.RefreshScrollBar(true);
            }
        }
        
        /// <summary>
        /// Calls nest and must be paired with ResumeAllLayout. Only the outermost call suspends
        /// layout and locks window drawing, and only the matching last resume unlocks drawing and
        /// repaints the window and its children.
        /// </summary>
        public unsafe void SuspendAllLayout()
        {
            if ((this.m_nSuspendCount == 0))
            {
                this.SuspendLayout();
                Module1.LockWindowUpdate((HWND__*)this.Handle.ToInt32());
            }
            ++this.m_nSuspendCount;
        }
        
        public unsafe void ResumeAllLayout()
        {
            int n = (this.m_nSuspendCount - 1);
            this.m_nSuspendCount = n;
            if ((n == 0))
            {
                this.ResumeLayout();
                Module1.LockWindowUpdate(null);
                this.FullyInvalidate();
            }
        }
        
        public void FullyInvalidate()
        {
            // 129 = RDW_INVALIDATE | RDW_ALLCHILDREN, which repaints the window and all of its
            // children.
            Module1.RedrawWindow(this.Handle, IntPtr.Zero, IntPtr.Zero, 129u);
        }
        
        public unsafe void ShowMixer()
        {
            // The startup rectangle is applied only on the first show after SetStartupPosition. It
            // is then cleared, so later shows keep the position where the user left the window.
            if ((this.m_rInitialPos.IsEmpty == false))
            {
                this.DesktopBounds = this.m_rInitialPos;
                this.m_rInitialPos = System.Drawing.Rectangle.Empty;
            }
            // Showing the form with the host's window as its owner keeps the mixer above that
            // window.
            HandleWrapper parent = new HandleWrapper(this.m_pParent);
            this.Show(parent);
        }
        
        public void HideMixer()
        {
            this.Hide();
        }
        
        public unsafe void SetToolbarTooltips(MixerFront.ITooltipTruck* pTips)
        {
            this.m_pTools.SetTips(pTips);
        }
        
        /// <summary>
        /// DesktopBounds is set first, so any Resize it raises has already refreshed m_nNCOffsetY
        /// before the cap is computed. The cap is the rectangle's height minus the frame, which
        /// makes it a client height.
        /// </summary>
        public void SetStartupPosition(System.Drawing.Rectangle r)
        {
            this.m_rInitialPos = r;
            this.DesktopBounds = r;
            this.m_nMaxAutoHeight = (r.Height - this.m_nNCOffsetY);
        }
        
        public void SetButtonStates()
        {
            ToolStrip pTools = this.m_pTools;
            if ((pTools != null))
            {
                pTools.SetButtonStates();
            }
        }
        
        public void AddCPUSample(double dSample)
        {
            ToolStrip pTools = this.m_pTools;
            if ((pTools != null))
            {
                pTools.AddCPUSample(dSample);
            }
        }
        
        /// <summary>
        /// Creates a single process-wide broadcaster on first use: 40 bytes are allocated and
        /// initialised through Module1. If initialisation throws, the block is freed and the static
        /// stays null. A null allocation also leaves the static null, so the next call tries again.
        /// Nothing in this class frees the broadcaster.
        /// </summary>
        public static unsafe MixerFront.MixerMessaging.HubSwimmer* GetBroadcaster()
        {
            if ((WinControls.MixerWindow.m_pBroadcaster == null))
            {
                MixerFront.MixerMessaging.HubSwimmer* pBroadcaster = ((MixerFront.MixerMessaging.HubSwimmer*)(Module1.@new(40u)));
                MixerFront.MixerMessaging.HubSwimmer* pCreated;
                bool fPublished = false;
                try
                {
                    if ((pBroadcaster != null))
                    {
                        pCreated = Module1.InitHubSwimmer(pBroadcaster);
                    }
                    else
                    {
                        pCreated = null;
                    }
                    fPublished = true;
                }
                finally
                {
                    if ((fPublished == false))
                    {
                        Module1.delete((void*)(pBroadcaster));
                    }
                }
                WinControls.MixerWindow.m_pBroadcaster = pCreated;
            }
            return WinControls.MixerWindow.m_pBroadcaster;
        }
        
        protected override unsafe void DefWndProc(ref System.Windows.Forms.Message m)
        {
            // 532 is WM_SIZING, where LParam points to the drag RECT (left, top, right, bottom). A
            // user resize sets the new automatic height cap. Dragging exactly to the maximum lifts
            // the cap to at least Module1.workingAreaHeight. The cap is a client height: the RECT's less the frame.
            if ((m.Msg == 532))
            {
                int* pRect = ((int*)(m.LParam.ToInt32()));
                if ((pRect != null))
                {
                    // For example, a frame of 30 with a RECT from top 100 to bottom 700 gives a
                    // cap of 570. If MaximumSize is 600 high, the drag is at the limit, so with a
                    // working area of 900 the cap becomes 900.
                    this.m_nMaxAutoHeight = (pRect[3] - pRect[1] - this.m_nNCOffsetY);
                    System.Drawing.Size maxSize = this.MaximumSize;
                    if (((this.m_nMaxAutoHeight == (maxSize.Height - this.m_nNCOffsetY)) 
                                && (this.m_nMaxAutoHeight < Module1.workingAreaHeight)))
                    {
                        this.m_nMaxAutoHeight = Module1.workingAreaHeight;
                    }
                }
            }
            // The default handling runs for every message, so the sizing itself goes ahead
            // unchanged.
            base.DefWndProc(ref m);
        }
        
        /// <summary>
        /// The view is a plain control that holds the chassis. The chassis starts 1000 pixels
        /// square at the origin, and AddStrip and SetStripSpaceHeight resize it later.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(WinControls.MixerWindow));
            this.m_pView = new System.Windows.Forms.Control();
            this.m_pChassis = new System.Windows.Forms.Control();
            this.SuspendLayout();
            resources.ApplyResources(this, "$this");
            this.Controls.Add(this.m_pView);
            this.m_pView.Controls.Add(this.m_pChassis);
            this.m_pChassis.Location = new System.Drawing.Point(0, 0);
            this.m_pChassis.Size = new System.Drawing.Size(1000, 1000);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.SizableToolWindow;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "MixerWindow";
            this.Opacity = 0.9;
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.Resize += new EventHandler(this.MixerWindow_Resize);
            this.Load += new EventHandler(this.MixerWindow_Load);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
        
        private unsafe void MixerWindow_Activated(object sender, EventArgs e)
        {
            // The keyboard hook is installed only while the mixer is active, and only one at a
            // time, shared through Module1.keyboardHook.
            if ((Module1.keyboardHook == 0))
            {
                // The hook applies to the current thread only. The delegate passed is the one kept
                // in m_pKeyboardHookProcedure, so it isn't garbage-collected while the native hook
                // can still call it.
                Module1.keyboardHook = Module1.SetWindowsHookExW(2, this.m_pKeyboardHookProcedure, IntPtr.Zero, AppDomain.GetCurrentThreadId());
            }
        }
        
        /// <summary>
        /// Deactivation removes the hook and zeroes the shared handle, so the next activation
        /// installs the hook again.
        /// </summary>
        private unsafe void MixerWindow_Deactivated(object sender, EventArgs e)
        {
            if ((Module1.keyboardHook != 0))
            {
                Module1.UnhookWindowsHookEx(Module1.keyboardHook);
                Module1.keyboardHook = 0;
            }
        }
        
        /// <summary>
        /// Once the handle is gone, SetStripSpaceHeight does nothing, so it won't resize a
        /// destroyed window.
        /// </summary>
        private void MixerWindow_HandleDestroyed(object sender, EventArgs e)
        {
            this.m_bDestroyed = true;
        }
        
        private void MixerWindow_Load(object sender, EventArgs e)
        {
        }
        
        /// <summary>
        /// Uses a Graphics for the screen (FromHwnd with a zero handle) and reads two device
        /// capabilities into s_dpiX and s_dpiY. The DC is released before the Graphics is disposed.
        /// If no Graphics is obtained, the old values stay.
        /// </summary>
        private static void CalcWindowsResolution()
        {
            Graphics g = Graphics.FromHwnd(IntPtr.Zero);
            if ((g != null))
            {
                IntPtr hdc = g.GetHdc();
                WinControls.MixerWindow.s_dpiX = Module1.GetDeviceCaps(hdc, 88);
                WinControls.MixerWindow.s_dpiY = Module1.GetDeviceCaps(hdc, 90);
                g.ReleaseHdc(hdc);
                g.Dispose();
            }
        }
        
        private void HandleScroll(object sender, ScrollEventArgs se)
        {
            if (((this.m_scrollbar != null) 
                        && (this.m_pChassis != null)))
            {
                // Scrolls the view's pixels by the delta instead of moving the chassis. Flags 3 =
                // SW_SCROLLCHILDREN | SW_INVALIDATE, so the children move and exposed areas
                // repaint. The old value is the chassis's offset: Mono's events carry -1 for it.
                Module1.ScrollWindowEx(this.m_pView.Handle, 0, (-this.m_pChassis.Top - se.NewValue), IntPtr.Zero, IntPtr.Zero, IntPtr.Zero, IntPtr.Zero, 3u);
            }
        }
        
        /// <summary>
        /// A user close is turned into a hide, so the form and its strips remain for ShowMixer.
        /// MessageType_MixerClosed is then sent through the shared broadcaster with no payload.
        /// </summary>
        private unsafe void HandleFormClosing(object sender, System.Windows.Forms.FormClosingEventArgs fce)
        {
            this.Hide();
            fce.Cancel = true;
            MixerFront.MixerMessaging.HubSwimmer* pBroadcast = WinControls.MixerWindow.GetBroadcaster();
            Module1.ForwardSwimmerMessage(pBroadcast, MixerFront.MixerMessaging.MessageType.MessageType_MixerClosed, null);
        }
        
        /// <summary>
        /// The frame sizes measured here, window size minus client size, are used by
        /// SetStripSpaceHeight, SetStartupPosition and DefWndProc. The view fills the client area
        /// below the toolbar and to the left of the scroll bar, and the scroll bar spans the full
        /// client height.
        /// </summary>
        private void MixerWindow_Resize(object sender, System.EventArgs e)
        {
            this.m_nNCOffsetX = (this.Width - this.ClientSize.Width);
            this.m_nNCOffsetY = (this.Height - this.ClientSize.Height);
            this.m_pView.Height = (this.ClientSize.Height - (this.m_pTools != null ? this.m_pTools.Height : 0));
            this.m_pView.Width = (this.ClientSize.Width - this.m_scrollbar.Width);
            this.m_scrollbar.Left = this.m_pView.Right;
            this.m_scrollbar.Height = this.ClientSize.Height;
            this.RefreshScrollBar(false);
        }
        
        /// <summary>
        /// The scroll range is the chassis height with a page the size of the view, so the bar is
        /// enabled only when the chassis is taller than the view. A value past chassis minus view
        /// is pulled back to that limit, or to 0 if the limit is negative. For example, with a
        /// chassis of 800, a view of 500 and a value of 400, the limit is 300, so the view scrolls
        /// by 100 and the contents move down.
        /// </summary>
        private void RefreshScrollBar(bool bReset)
        {
            if (((this.m_scrollbar != null) 
                        && (this.m_pChassis != null)))
            {
                if (((this.m_pView != null) 
                            && (this.m_pView.Height > 0)))
                {
                    this.m_scrollbar.Enabled = (this.m_pChassis.Height > this.m_pView.Height);
                    this.m_scrollbar.Minimum = 0;
                    this.m_scrollbar.Maximum = this.m_pChassis.Height;
                    this.m_scrollbar.LargeChange = this.m_pView.Height;
                    this.m_scrollbar.SmallChange = 2;
                    int overAmount = (this.m_pChassis.Height - this.m_pView.Height);
                    if ((this.m_scrollbar.Value > overAmount))
                    {
                        int nNewPos = Math.Max((this.m_pChassis.Height - this.m_pView.Height), 0);
                        int nOldPos = this.m_scrollbar.Value;
                        this.m_scrollbar.Value = nNewPos;
                        if (!bReset)
                        {
                            Module1.ScrollWindowEx(this.m_pView.Handle, 0, (nOldPos - nNewPos), IntPtr.Zero, IntPtr.Zero, IntPtr.Zero, IntPtr.Zero, 3u);
                        }
                    }
                    // On reset the chassis top is set directly from the value. Otherwise the
                    // view's pixels were already scrolled by the change.
                    if (bReset)
                    {
                        this.m_pChassis.Top = -this.m_scrollbar.Value;
                    }
                }
            }
        }
        
        /// <summary>
        /// The disposing path releases the hook and then the child controls. The finalizer path
        /// removes only the hook, the one native resource. base.Dispose runs in a finally block on
        /// both paths.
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
        
        /// <summary>
        /// The window over the host's window (the courier gives its handle): the toolbar on top unless
        /// suppressed, the view of strips below it and the scroll bar on its right.
        /// </summary>
        public unsafe MixerWindow(MixerFront.IWindowHandleCourier* pHandle, bool suppressToolbar)
        {
            // The courier is borrowed and is used later as the owner in ShowMixer.
            this.m_pParent = pHandle;
            this.m_pBuilder = null;
            // The automatic height cap starts at the working area's height until
            // SetStartupPosition or a user drag changes it.
            this.m_nMaxAutoHeight = Module1.workingAreaHeight;
            WinControls.MixerWindow.CalcWindowsResolution();
            this.InitializeComponent();
            this.SuspendLayout();
            // Without a toolbar, m_pTools stays null and the view keeps its initial top.
            if (!suppressToolbar)
            {
                this.m_pTools = new ToolStrip();
                this.m_pTools.Initialise();
                this.Controls.Add(this.m_pTools);
                this.m_pView.Top = this.m_pTools.Height;
            }
            this.m_scrollbar = new VScrollBar();
            this.m_scrollbar.Scroll += new ScrollEventHandler(this.HandleScroll);
            this.Controls.Add(this.m_scrollbar);
            // The delegate is created once and kept in a field for as long as a hook may use it.
            this.m_pKeyboardHookProcedure = new HookProc(this.KeyboardHookProcedure);
            this.Activated += new EventHandler(this.MixerWindow_Activated);
            this.Deactivate += new EventHandler(this.MixerWindow_Deactivated);
            this.HandleDestroyed += new EventHandler(this.MixerWindow_HandleDestroyed);
            this.FormClosing += new FormClosingEventHandler(this.HandleFormClosing);
            this.ResumeLayout(false);
        }

        /// <summary>
        /// The builder pointer is borrowed. It is also given to the toolbar, whose toggles are then
        /// synced to the builder's flags.
        /// </summary>
        public unsafe void SetBuilder(MixerFront.CommonFormBuilder* pBuilder)
        {
            this.m_pBuilder = pBuilder;
            if ((this.m_pTools != null))
            {
                this.m_pTools.SetBuilder(pBuilder);
            }
            this.SetButtonStates();
        }

        /// <summary>
        /// The form's one string, its caption, is the token of the truck's third block.
        /// </summary>
        public unsafe void SetFormStrings(MixerFront.ITooltipTruck* pTips)
        {
            this.Text = Module1.GetTokenText((MixerFront.StringToken*)(*(int*)((byte*)pTips + 56)));
        }

        /// <summary>
        /// A key going down (bit 31 of lParam clear) reaches the host's NotifyKeyPressed (slot 25 of its
        /// IMixerUICallbacks) as an IKeyMessage laid out as +4 the virtual key, +8 the key flags; then
        /// the next hook runs.
        /// </summary>
        private unsafe int KeyboardHookProcedure(int nCode, IntPtr wParam, IntPtr lParam)
        {
            MixerFront.CommonFormBuilder* pBuilder = this.m_pBuilder;
            // A hook must pass a negative nCode straight on, and without a builder there is
            // nowhere to send the key, so in both cases the key only goes to the next hook.
            if (((nCode >= 0) && ((lParam.ToInt64() & 0x80000000L) == 0) && (pBuilder != null)))
            {
                MixerFront.IMixerUICallbacks* pReceiver = ((MixerFront.IMixerUICallbacks*)(*(int*)((byte*)pBuilder + 4)));
                // The message is three ints on the stack: a zero first word, then the two values.
                // It exists only for this call, so the receiver must not keep the pointer.
                int* pMessage = stackalloc int[3];
                pMessage[0] = 0;
                pMessage[1] = wParam.ToInt32();
                pMessage[2] = (int)lParam.ToInt64();
                ((delegate*<MixerFront.IMixerUICallbacks*, MixerFront.IKeyMessage*, void>)(*(nint*)(*(int*)pReceiver + 25 * sizeof(nint))))(pReceiver, (MixerFront.IKeyMessage*)pMessage);
            }
            // The next hook runs on every call, whether or not the key was forwarded.
            return Module1.CallNextHookEx(Module1.keyboardHook, nCode, wParam, lParam);
        }

        /// <summary>
        /// ~MixerWindow: the keyboard hook goes with the window, then the toolbar, scroll bar and view.
        /// </summary>
        private void DestroyMembers()
        {
            this.ReleaseUnmanaged();
            if ((this.m_pTools != null))
            {
                this.m_pTools.Dispose();
            }
            if ((this.m_scrollbar != null))
            {
                this.m_scrollbar.Dispose();
            }
            if ((this.m_pView != null))
            {
                this.m_pView.Dispose();
            }
        }

        /// <summary>
        /// !MixerWindow: only the keyboard hook is not managed.
        /// </summary>
        private void ReleaseUnmanaged()
        {
            if ((Module1.keyboardHook != 0))
            {
                Module1.UnhookWindowsHookEx(Module1.keyboardHook);
                Module1.keyboardHook = 0;
            }
        }

        /// <summary>
        /// Nesting depth of SuspendAllLayout; only the transitions from 0 and back to 0 act.
        /// </summary>
        private int m_nSuspendCount;
        
        private static unsafe MixerFront.MixerMessaging.HubSwimmer* m_pBroadcaster;
        
        private unsafe MixerFront.IWindowHandleCourier* m_pParent;
        
        private IntPtr m_pWinParent;
        
        private HookProc m_pKeyboardHookProcedure;
        
        private int m_nNCOffsetX;
        
        private int m_nNCOffsetY;
        
        private VScrollBar m_scrollbar;
        
        private unsafe MixerFront.CommonFormBuilder* m_pBuilder;
        
        private int m_nMaxStripWidth;
        
        private int m_nMaxAutoHeight;
        
        private bool m_bDestroyed;
        
        /// <summary>
        /// Startup rectangle waiting for the first ShowMixer; it is Empty once applied.
        /// </summary>
        private System.Drawing.Rectangle m_rInitialPos;
        
        private ToolStrip m_pTools;
        
        private System.Windows.Forms.Control m_pView;
        
        private System.Windows.Forms.Control m_pChassis;
        
        private static int s_dpiX = 96;
        
        private static int s_dpiY = 96;
    }
}

namespace MixerFront
{
    using System;
    using System.Runtime.InteropServices;
    using Microsoft.VisualC;
    using CppRuntime;
    using System.Runtime.CompilerServices;
    
    /// <summary>
    /// A 4-byte opaque token. Copying and releasing go through Module1, and Module1.GetTokenText
    /// reads its text.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Size = 4)]
    internal struct StringToken
    {
        [SpecialName()]
        public unsafe static void AssignFrom(StringToken* target, StringToken* source)
        {
            Module1.AssignStringToken(target, source);
        }
        
        [SpecialName()]
        public unsafe static void Release(StringToken* token)
        {
            Module1.DestroyStringToken(token);
        }
    }
}

namespace CppRuntime
{
    using System;
    using System.Runtime.CompilerServices;
    using Microsoft.VisualC;
    
    /// <summary>
    /// The AssignFrom methods of these structs are empty, so assigning through them leaves the
    /// target unchanged.
    /// </summary>
    internal struct FrameCell
    {
        [SpecialName()]
        public unsafe static void AssignFrom(FrameCell* target, FrameCell* source)
        {
        }
    }
    
    internal struct FramePair
    {
        [SpecialName()]
        public unsafe static void AssignFrom(FramePair* target, FramePair* source)
        {
        }
    }
    
    internal struct FrameSlot
    {
        [SpecialName()]
        public unsafe static void AssignFrom(FrameSlot* target, FrameSlot* source)
        {
        }
    }
    
    internal struct FrameView
    {
        [SpecialName()]
        public unsafe static void AssignFrom(FrameView* target, FrameView* source)
        {
        }
    }
    
    internal struct FrameTail
    {
        [SpecialName()]
        public unsafe static void AssignFrom(FrameTail* target, FrameTail* source)
        {
        }
    }
    
    internal struct HandleSlotAllocator
    {
        [SpecialName()]
        public unsafe static void AssignFrom(HandleSlotAllocator* target, HandleSlotAllocator* source)
        {
        }
    }
    
    internal struct DataEntry
    {
        [SpecialName()]
        public unsafe static void AssignFrom(DataEntry* target, DataEntry* source)
        {
        }
    }
    
    internal struct DataHeader
    {
        [SpecialName()]
        public unsafe static void AssignFrom(DataHeader* target, DataHeader* source)
        {
        }
    }
}
