/*
 * Defines the tool window pane that hosts a FilesListControl. The constructor builds the control
 * and the pane exposes it through Window. After the shell creates the window, OnToolWindowCreated
 * attaches a WindowStatus as the frame's view helper. The package later reads both public fields
 * to draw the list and to size it.
 */
using Microsoft.VisualStudio;
using Microsoft.VisualStudio.Shell;
using Microsoft.VisualStudio.Shell.Interop;
using RecentlyUsedFiles;
using System;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace BRIVIVEL.RecentlyUsedFilesVsPackage
{
    [Guid(GuidList.guidToolWindowPersistanceString)]
    public class MyToolWindow : ToolWindowPane
    {
        public FilesListControl control;
        public WindowStatus windowFrameEventsHandler;

        public MyToolWindow()
            : base(null)
        {
            this.Caption = Resources.ToolWindowTitle;
            this.BitmapResourceID = 301;
            this.BitmapIndex = 1;
            this.control = new FilesListControl();
        }

        public override void OnToolWindowCreated()
        {
            base.OnToolWindowCreated();
            // Built here rather than in the constructor because the very next call uses
            // base.Frame, which this override reaches only after base.OnToolWindowCreated has run.
            this.windowFrameEventsHandler = new WindowStatus();
            ErrorHandler.ThrowOnFailure(((IVsWindowFrame)base.Frame).SetProperty((int)__VSFPROPID.VSFPROPID_ViewHelper,
                this.windowFrameEventsHandler));
        }

        /// <summary>
        /// The shell hosts whatever Window returns, so the control built in the constructor is what
        /// appears in the pane.
        /// </summary>
        public override IWin32Window Window => control;
    }
}
