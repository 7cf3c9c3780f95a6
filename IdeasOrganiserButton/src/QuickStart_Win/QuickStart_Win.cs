/*
 * Shows a fixed-size modal dialog that a native host drives through raw pointers to a callback
 * object and an owner window. The dialog holds a web browser, a check box and a cancel button. The
 * host creates it with both pointers, may replace the title, check-box and cancel texts and the
 * check state, points the browser at a URL, and then calls ShowModal. ShowModal parents the dialog
 * to the native window and reports whether it closed with OK. The browser's navigation events are
 * forwarded to three functions reached through the callback object's function table. The first of
 * these may claim a link, which cancels the navigation and closes the dialog with OK.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using Microsoft.VisualC;

namespace QuickStart_Win
{
    public partial class QuickStart_Win : System.Windows.Forms.Form
    {
        /// <summary>
        /// Both pointers are stored as given. Every browser event handler dereferences m_Callback,
        /// so the callback object must stay valid for as long as the browser can navigate.
        /// </summary>
        unsafe public QuickStart_Win(QuickStartCallback* callback, HWND__* owner)
        {
            // save the HWND owner of the window we're to display over
            this.m_OwnerHwnd = owner;

            this.m_Callback = callback;

            bool bSucceeded = false;
            try
            {
                ShowInTaskbar = false;

                InitializeComponent();

                bSucceeded = true;
            }
            finally
            {
                // If InitializeComponent throws, the partly built form is disposed before the
                // exception propagates.
                if (!bSucceeded)
                    base.Dispose(true);
            }
        }

        unsafe public void SetUIString(QuickStartCallback.QuickStartStringID id, char* str)
        {
            // The string constructor copies characters up to the first null, so str must be
            // null-terminated; the form keeps no reference to the native buffer.
            string newstr = new string(str);

            switch (id)
            {
                case QuickStartCallback.QuickStartStringID.kQuickStartStringTitle:
                    this.Text = newstr;
                    break;

                case QuickStartCallback.QuickStartStringID.kQuickStartSetShowDialogEachTimeText:
                    showEachTimeCheck.Text = newstr;
                    break;

                case QuickStartCallback.QuickStartStringID.kQuickStartSetCancelText:
                    cancelButton.Text = newstr;
                    break;

                // Ids not listed above are ignored, and the string is discarded.
                default:
                    break;
            }
        }

        unsafe public void ShowURL(char* url)
        {
            // The Uri constructor throws on a malformed or relative string, and that exception
            // reaches the caller.
            System.Uri uri = new Uri(new string(url));
            webBrowser.Navigate(uri);
        }


        public void SetShowDialogEachTime([MarshalAs(UnmanagedType.U1)] bool showEachTime)
        {
            showEachTimeCheck.Checked = showEachTime;
        }

        [return: MarshalAs(UnmanagedType.U1)]
        unsafe public bool ShowModal()
        {
            // Wrapping the native handle as an IWin32Window lets ShowDialog treat the native
            // window as owner, which is what CenterParent centres against.
            HandleWrapper win32Parent = new HandleWrapper(m_OwnerHwnd);

            // Returns true only when a link handler set DialogResult to OK; the Cancel button,
            // Escape or closing the window give false.
            return (ShowDialog(win32Parent) == System.Windows.Forms.DialogResult.OK);
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public bool GetShowDialogEachTime()
        {
            return showEachTimeCheck.Checked;
        }

        void InitializeComponent()
        {
            this.webBrowser = new System.Windows.Forms.WebBrowser();
            this.showEachTimeCheck = new System.Windows.Forms.CheckBox();
            this.cancelButton = new System.Windows.Forms.Button();
            this.SuspendLayout();
            
            //
            // WebBrowser
            //
            this.webBrowser.Anchor = System.Windows.Forms.AnchorStyles.None;
            this.webBrowser.CausesValidation = false;
            this.webBrowser.IsWebBrowserContextMenuEnabled = false;
            this.webBrowser.Location = new System.Drawing.Point(0, 0);
            this.webBrowser.Margin = new System.Windows.Forms.Padding(0);
            this.webBrowser.MinimumSize = new System.Drawing.Size(20, 20);
            this.webBrowser.Name = "webBrowser";
            this.webBrowser.ScriptErrorsSuppressed = true;
            this.webBrowser.ScrollBarsEnabled = false;
            this.webBrowser.Size = new System.Drawing.Size(960, 540);
            this.webBrowser.TabIndex = 0;

            this.webBrowser.Navigating += new WebBrowserNavigatingEventHandler(webBrowser_Navigating);
            this.webBrowser.FileDownload += new EventHandler(webBrowser_FileDownload);
            this.webBrowser.DocumentCompleted += new WebBrowserDocumentCompletedEventHandler(webBrowser_DocumentCompleted);
            this.webBrowser.LocationChanged += new EventHandler(webBrowser_LocationChanged);
            this.webBrowser.Navigated += new WebBrowserNavigatedEventHandler(webBrowser_Navigated);

            //
            // showEachTimeCheck
            //
            this.showEachTimeCheck.Location = new System.Drawing.Point(10, 553);
            this.showEachTimeCheck.Name = "showEachTimeCheck";
            this.showEachTimeCheck.Size = new System.Drawing.Size(600, 17);
            this.showEachTimeCheck.TabIndex = 9;
            this.showEachTimeCheck.Text = "&Show this each time Dalritra starts";
            this.showEachTimeCheck.UseVisualStyleBackColor = true;

            //
            // cancelButton
            //
            this.cancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.cancelButton.Location = new System.Drawing.Point(856, 549);
            this.cancelButton.Name = "cancelButton";
            this.cancelButton.Size = new System.Drawing.Size(90, 23);
            this.cancelButton.TabIndex = 10;
            this.cancelButton.Text = "&Cancel";
            this.cancelButton.UseVisualStyleBackColor = true;
            //
            // QuickStart_Win
            //
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.cancelButton;
            this.ClientSize = new System.Drawing.Size(958, 582);
            this.Controls.Add(this.cancelButton);
            this.Controls.Add(this.showEachTimeCheck);
            this.Controls.Add(this.webBrowser);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "QuickStart_Win";
            this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Title goes here";

            this.Load += new EventHandler(QuickStart_Win_Load);

            this.ResumeLayout(false);

        }

        void tipOfTheDayGroup_Enter(object sender, EventArgs e)
        {
        }

        void QuickStart_Win_Load(object sender, EventArgs e)
        {
        }
        
        void webBrowser_FileDownload(object sender, EventArgs e)
        {
        }

        void webBrowser_LocationChanged(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// The host sees each link first; one it takes itself is not followed here, and the dialog
        /// closes with OK, so that ShowModal tells the host the user chose something.
        /// </summary>
        unsafe void webBrowser_Navigating(object sender, WebBrowserNavigatingEventArgs e)
        {
            fixed (char* url = e.Url.AbsoluteUri)
            {
                // Reads the first word of the callback object as the address of a function table
                // and calls that table's first entry with the object and the URL. A true result
                // means the host has taken the link.
                if (((delegate*<QuickStartCallback*, char*, bool>)(*(nint*)(*(nint*)m_Callback)))(m_Callback, url))
                {
                    // Cancelling stops the browser from following the link; setting DialogResult
                    // then closes the modal dialog with OK.
                    e.Cancel = true;
                    DialogResult = System.Windows.Forms.DialogResult.OK;
                }
            }
        }

        unsafe void webBrowser_Navigated(object sender, WebBrowserNavigatedEventArgs e)
        {
            // Calls the table's second entry, one pointer size further on, after each navigation
            // finishes; the URL pointer is valid only during the call.
            fixed (char* url = e.Url.AbsoluteUri)
                ((delegate*<QuickStartCallback*, char*, void>)(*(nint*)(*(nint*)m_Callback + sizeof(nint))))(m_Callback, url);
        }

        unsafe void webBrowser_DocumentCompleted(object sender, WebBrowserDocumentCompletedEventArgs e)
        {
            // Calls the table's third entry, two pointer sizes on, whenever a document finishes
            // loading.
            fixed (char* url = e.Url.AbsoluteUri)
                ((delegate*<QuickStartCallback*, char*, void>)(*(nint*)(*(nint*)m_Callback + 2 * sizeof(nint))))(m_Callback, url);
        }

        /// <summary>
        /// Exposes a native window handle through the interface that ShowDialog takes as its owner,
        /// without taking ownership of the window.
        /// </summary>
        class HandleWrapper : System.Windows.Forms.IWin32Window
        {
            unsafe public HandleWrapper(HWND__* hWnd)
            {
                m_hWnd = hWnd;
            }

            unsafe public virtual System.IntPtr Handle
            {
                get
                {
                    return new System.IntPtr(m_hWnd);
                }
            }
            unsafe private HWND__* m_hWnd;
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
        {
            if (disposing)
            {
                try
                {
                    // components is never assigned in this class, so the check keeps the disposing
                    // path from throwing.
                    if (components != null)
                        components.Dispose();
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

        unsafe private HWND__* m_OwnerHwnd;
        unsafe private QuickStartCallback* m_Callback;

        private WebBrowser webBrowser;
        private CheckBox showEachTimeCheck;
        private Button cancelButton;

        private System.ComponentModel.Container components;

    }
}
