using Microsoft.VisualStudio;
using Microsoft.VisualStudio.Shell.Interop;

namespace BRIVIVEL.RecentlyUsedFilesVsPackage
{
    /// <summary>
    /// The tool window frame's view helper: it keeps the frame's latest size from the frame's size,
    /// move and dock notifications, for the package to lay out the list.
    /// </summary>
    public class WindowStatus : IVsWindowFrameNotify3
    {
        public int Width { get; private set; }

        public int Height { get; private set; }

        public int OnShow(int fShow)
        {
            return VSConstants.S_OK;
        }

        public int OnMove(int x, int y, int w, int h)
        {
            return OnSize(x, y, w, h);
        }

        public int OnSize(int x, int y, int w, int h)
        {
            Width = w;
            Height = h;
            return VSConstants.S_OK;
        }

        public int OnDockableChange(int fDockable, int x, int y, int w, int h)
        {
            return OnSize(x, y, w, h);
        }

        public int OnClose(ref uint pgrfSaveOptions)
        {
            return VSConstants.S_OK;
        }
    }
}
