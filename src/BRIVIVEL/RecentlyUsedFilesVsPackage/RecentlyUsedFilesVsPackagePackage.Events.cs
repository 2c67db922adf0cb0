namespace BRIVIVEL.RecentlyUsedFilesVsPackage
{
    public sealed partial class RecentlyUsedFilesVsPackagePackage
    {
        /// <summary>
        /// Hooks the solution and document events and the control's events once; the events
        /// objects are kept in fields so they stay alive.
        /// </summary>
        private void RegisterEvents()
        {
            if (!registered)
            {
                solutionEvents = _applicationObject.Events.SolutionEvents;
                solutionEvents.BeforeClosing += SolutionEvents_BeforeClosing;
                docEvents = _applicationObject.Events.get_DocumentEvents(null);
                docEvents.DocumentOpened += DocumentOpened;
                filesListControl.FileClicked += FilesListControl_FileClicked;
                filesListControl.FileRemoved += FilesListControl_FileRemoved;
                filesListControl.OptionsUpdated += FilesListControl_OptionsUpdated;
                filesListControl.ShowOptionsClicked += FilesListControl_ShowOptions;
                filesListControl.CloseAllClicked += FilesListControl_CloseAllClicked;
                filesListControl.SyncClicked += FilesListControl_SyncClicked;
                filesListControl.Resize += filesListControl_Resize;
                registered = true;
            }
        }
    }
}
