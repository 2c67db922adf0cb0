/*
 * Keeps a recently used files list in a tool window in line with the editor's open documents.
 * Initialize registers the menu command, gets the DTE automation object and creates the window,
 * then PrepareToolWindow registers events, seeds the list and draws it. Events from
 * FilesListControl (click, remove, sync, close all, options, resize) and from the editor (document
 * opened, solution closing) change the list held by FilesManager. Most handlers finish by
 * redrawing through RefreshFiles, and several first call CleanUpZombies so that documents without
 * a window are closed before the list is matched against DTE.Documents.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Design;
using System.IO;
using System.IO.IsolatedStorage;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using EnvDTE;
using EnvDTE80;
using Microsoft.VisualStudio;
using Microsoft.VisualStudio.Shell;
using Microsoft.VisualStudio.Shell.Interop;
using RecentlyUsedFiles;
using Document = EnvDTE.Document;
using FileInfo = RecentlyUsedFiles.FileInfo;

namespace BRIVIVEL.RecentlyUsedFilesVsPackage
{
    /// <summary>
    /// This is the class that implements the package exposed by this assembly.
    ///
    /// The minimum requirement for a class to be considered a valid package for Visual Studio
    /// is to implement the IVsPackage interface and register itself with the shell.
    /// This package uses the helper classes defined inside the Managed Package Framework (MPF)
    /// to do it: it derives from the Package class that provides the implementation of the
    /// IVsPackage interface and uses the registration attributes defined in the framework to
    /// register itself and its components with the shell.
    /// </summary>
    [PackageRegistration(UseManagedResourcesOnly = true)]

    // This attribute is used to register the informations needed to show the this package
    // in the Help/About dialog of Visual Studio.
    [InstalledProductRegistration("#110", "#112", "1.0", IconResourceID = 400)]

    [ProvideMenuResource("Menus.ctmenu", 1)]
    [ProvideToolWindow(typeof(MyToolWindow), Style = VsDockStyle.Tabbed)]
    [Guid(GuidList.guidRecentlyUsedFilesVsPackagePkgString)]
    public sealed partial class RecentlyUsedFilesVsPackagePackage : Package
    {
        /// <summary>
        /// The DTE automation root, set in Initialize; every document lookup, open and close here
        /// goes through it, so it must be set before PrepareToolWindow runs.
        /// </summary>
        private DTE2 _applicationObject;
        /// <summary>
        /// Holds the FileInfo list and the display options; it is created in the constructor, so it
        /// already exists when Initialize and the event handlers read it.
        /// </summary>
        private FilesManager filesManager;
        private SolutionEvents solutionEvents;
        private DocumentEvents docEvents;
        private bool registered;
        private FilesListControl filesListControl;
        /// <summary>
        /// Set by RefreshFiles when wrapping is on. The next Resize call clears it and skips its
        /// own redraw, so a refresh is not followed by a second wrapped redraw.
        /// </summary>
        private bool justModified;
        /// <summary>
        /// Copied from the MyToolWindow pane in ShowToolWindowCustom; it supplies the width and
        /// height passed to ShowFiles, and both stay 0 while it is null.
        /// </summary>
        private WindowStatus windowFrameEventsHandler;

        public RecentlyUsedFilesVsPackagePackage()
        {
            filesManager = new FilesManager();
        }

        private void ShowToolWindow(object sender, EventArgs e)
        {
            ShowToolWindowCustom(true);
        }

        /// <summary>
        /// Creates the window if needed, caches its control and view helper in fields, shows it and
        /// selects a file only when selectFile is true.
        /// </summary>
        private void ShowToolWindowCustom(bool selectFile)
        {
            // Get the instance number 0 of this tool window. This window is single instance so this instance
            // is actually the only one.
            // The last flag is set to true so that if the tool window does not exists it will be created.
            var window = FindToolWindow(typeof (MyToolWindow), 0, true);
            // A missing pane or frame leaves nothing to show or bind to, so this throws rather
            // than continuing.
            if ((null == window) || (null == window.Frame))
            {
                throw new NotSupportedException(Resources.CanNotCreateWindow);
            }
            IVsWindowFrame windowFrame = (IVsWindowFrame) window.Frame;

            // manage toolwindow events
            filesListControl = (FilesListControl) window.Window;
            // The pane created this helper in OnToolWindowCreated, so it is read only after
            // FindToolWindow has produced the window.
            windowFrameEventsHandler = ((MyToolWindow) window).windowFrameEventsHandler;

            // Finally show the window
            ErrorHandler.ThrowOnFailure(windowFrame.Show());
            if (selectFile)
            {
                filesListControl.SelectFile();
            }
        }

        /// <summary>
        /// The order matters: events are registered first, then the list is seeded, drawn and a
        /// file selected. filesListControl must already be set by ShowToolWindowCustom.
        /// </summary>
        private void PrepareToolWindow()
        {
            RegisterEvents();
            LoadOpenFiles();
            RefreshFiles();
            filesListControl.SelectFile();
        }

        /// <summary>
        /// Initialization of the package; this method is called right after the package is sited, so this is the place
        /// where you can put all the initialization code that rely on services provided by VisualStudio.
        /// </summary>
        protected override void Initialize()
        {
            base.Initialize();

            // Add our command handlers for menu (commands must exist in the .vsct file)
            var menuCommandService = GetService(typeof (IMenuCommandService)) as OleMenuCommandService;
            // Getting DTE and building the window both happen inside this check, so without the
            // menu service the package does no further setup.
            if (null != menuCommandService)
            {
                // Create the command for the tool window
                var toolwndCommandID = new CommandID(GuidList.guidRecentlyUsedFilesVsPackageCmdSet,
                    (int) PkgCmdIDList.cmdidRecentlyUsedFilesWindow);
                var menuToolWin = new MenuCommand(ShowToolWindow, toolwndCommandID);
                menuCommandService.AddCommand(menuToolWin);

                _applicationObject = (DTE2) GetService(typeof (DTE));
                // Passes false so the window and its fields are ready without a selection yet;
                // PrepareToolWindow selects a file after loading the list.
                ShowToolWindowCustom(false);

                PrepareToolWindow();
            }
        }

        private void LoadOpenFiles()
        {
            // Seeds only an empty list and leaves an already filled one untouched.
            if (filesManager.Files.Count == 0)
            {
                foreach (Document doc in _applicationObject.Documents)
                {
                    // Documents without an active window are skipped, and of the rest only those
                    // with a ProjectItem are added.
                    if (doc.ActiveWindow != null)
                    {
                        // An exception here skips only this document, and the loop goes on with
                        // the next one.
                        try
                        {
                            if (doc.ProjectItem != null)
                            {
                                filesManager.AddFile(doc);
                            }
                        }
                        catch (Exception)
                        {
                            //in case user opens a server file..not our problem..
                        }

                    }
                }
            }
        }

        /// <summary>
        /// Without wrapping, every resize redraws with the last argument true. With wrapping, the
        /// first resize after RefreshFiles only clears justModified, and later ones redraw with
        /// false.
        /// </summary>
        private void filesListControl_Resize(object sender, EventArgs e)
        {
            var height = 0;
            var width = 0;
            if (windowFrameEventsHandler != null)
            {
                width = windowFrameEventsHandler.Width;
                height = windowFrameEventsHandler.Height;
            }
            if (filesManager.WrapFiles == false)
            {
                filesListControl.ShowFiles(filesManager.Files, height, width, filesManager.WrapFiles, true);
            }
            else
            {
                if (justModified)
                {
                    justModified = false;
                    return;
                }
                filesListControl.ShowFiles(filesManager.Files, height, width, filesManager.WrapFiles, false);
            }
        }

        /// <summary>
        /// Rebuilds the list to match the editor: it keeps listed entries, in their order, whose
        /// path matches an open document, then appends each open document not matched. E.g. list
        /// [A,B,C] with editor documents {B,D} keeps [B] and then appends D, giving [B,D].
        /// </summary>
        private void FilesListControl_SyncClicked(object sender, EventArgs e)
        {
            CleanUpZombies();
            Dictionary<Document, bool> editorDocs = new Dictionary<Document, bool>();
            foreach (Document doc in _applicationObject.Documents)
            {
                // False means no listed file has matched this document yet; ContainsFile sets it
                // to true.
                editorDocs.Add(doc, false);
            }
            var newFiles = new List<FileInfo>();
            foreach (var fileInfo in filesManager.Files)
            {
                if (ContainsFile(editorDocs, fileInfo))
                {
                    newFiles.Add(fileInfo);
                }
            }
            filesManager.Files = newFiles;
            foreach (var doc in editorDocs)
            {
                if (doc.Value == false)
                {
                    filesManager.Files.Add(new FileInfo(doc.Key.Name, doc.Key.FullName));
                }
            }
            RefreshFiles();
        }

        /// <summary>
        /// Compares paths without regard to case and stops at the first match, marking that
        /// document as seen so the caller does not append it again.
        /// </summary>
        private bool ContainsFile(Dictionary<Document, bool> editorDocs, FileInfo file)
        {
            foreach (var doc in editorDocs.Keys)
            {
                if (doc.FullName.ToLower() == file.Path.ToLower())
                {
                    editorDocs[doc] = true;
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Closes every editor document with a save prompt, then empties the list and closes any
        /// leftovers without a window before redrawing.
        /// </summary>
        private void FilesListControl_CloseAllClicked(object sender, EventArgs e)
        {
            _applicationObject.Documents.CloseAll(vsSaveChanges.vsSaveChangesPrompt);
            filesManager.Files.Clear();
            CleanUpZombies();
            RefreshFiles();
        }

        /// <summary>
        /// Redraws the control with the current list and frame size; width and height stay 0 until
        /// a view helper has been captured.
        /// </summary>
        private void RefreshFiles()
        {
            var height = 0;
            var width = 0;
            if (windowFrameEventsHandler != null)
            {
                width = windowFrameEventsHandler.Width;
                height = windowFrameEventsHandler.Height;
            }
            // Arms the flag so that the next Resize does not draw the wrapped list a second time.
            if (filesManager.WrapFiles)
            {
                justModified = true;
            }
            filesListControl.ShowFiles(filesManager.Files, height, width, filesManager.WrapFiles, false);
        }

        /// <summary>
        /// Empties the list before the solution closes so that its files do not stay listed.
        /// </summary>
        private void SolutionEvents_BeforeClosing()
        {
            filesManager.RemoveAll();
            RefreshFiles();
        }

        /// <summary>
        /// Documents that DTE still lists but that have no active window are closed with a save
        /// prompt, so later path matching sees only documents shown in the editor.
        /// </summary>
        private void CleanUpZombies()
        {
            foreach (Document document in _applicationObject.Documents)
            {
                if (document.ActiveWindow == null)
                {
                    document.Close(vsSaveChanges.vsSaveChangesPrompt);
                }
            }
        }

        /// <summary>
        /// The three out flags returned by GetFile decide what follows: error shows a warning and
        /// stops, showFile opens filePath in its primary view, and orderModified redraws the list.
        /// </summary>
        private void FilesListControl_FileClicked(object sender, FileClickedEventArgs e)
        {
            CleanUpZombies();
            bool orderModified;
            bool showFile;
            bool error;
            var filePath = filesManager.GetFile(Convert.ToInt32(e.FileId), _applicationObject.Documents,
                e.FileButtonText, out orderModified, out showFile, out error);
            if (error)
            {
                // On error nothing is opened or redrawn; the message points to Sync, which
                // rebuilds the list from the editor.
                MessageBox.Show(
                    "Oops! looks like some problem. Please click the Sync button to get your dashboard in sync with the editor.",
                    "Recently Used Files", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }
            if (showFile)
            {
                _applicationObject.ItemOperations.OpenFile(filePath, EnvDTE.Constants.vsViewKindPrimary);
            }
            if (orderModified)
            {
                RefreshFiles();
            }
        }

        private void FilesListControl_ShowOptions(object sender, EventArgs e)
        {
            filesListControl.ShowOptions(filesManager.MaxFiles, filesManager.Sorted, filesManager.ReOrderOnFetch,
                filesManager.WrapFiles);
        }

        /// <summary>
        /// Applies the new options, saves them to isolated storage, then tops the list up from open
        /// documents when MaxFiles now allows more entries.
        /// </summary>
        private void FilesListControl_OptionsUpdated(object sender, OptionsUpdatedEventArgs e)
        {
            CleanUpZombies();
            filesManager.UpdateOptions(e.MaxFiles, e.SetSorted, e.ReOrderOnFetch, e.WrapFiles);

            // Saved as one comma-separated line in the order MaxFiles, sorted, reorder-on-fetch,
            // wrap, e.g. "10,True,False,True"; any reader must use the same order.
            var toSave = e.MaxFiles + "," + e.SetSorted + "," + e.ReOrderOnFetch + "," +
                         e.WrapFiles;
            using (var isf = IsolatedStorageFile.GetUserStoreForAssembly())
            {
                // FileMode.Create overwrites any earlier settings file.
                using (var stream = new IsolatedStorageFileStream("RecentlyUsedFiles.config", FileMode.Create, isf))
                {
                    using (var writer = new StreamWriter(stream))
                    {
                        writer.Write(toSave);
                        writer.Flush();
                    }
                }
            }

            // E.g. MaxFiles 10 with 7 listed gives neededDocs 3: up to three unlisted open
            // documents are added in DTE order, and the loop stops at the third. Fewer are added
            // if fewer unlisted documents exist.
            if (filesManager.Files.Count < e.MaxFiles)
            {
                var docs = _applicationObject.Documents;
                var neededDocs = e.MaxFiles - filesManager.Files.Count;
                foreach (Document doc in docs)
                {
                    var alreadyExists = false;
                    foreach (var fileInfo in filesManager.Files)
                    {
                        // As in sync, this comparison ignores case.
                        if (fileInfo.Path.ToLower() == doc.FullName.ToLower())
                        {
                            alreadyExists = true;
                            break;
                        }
                    }
                    if (alreadyExists == false)
                    {
                        filesManager.Files.Add(new FileInfo(doc.Name, doc.FullName));
                        neededDocs = neededDocs - 1;
                        if (neededDocs == 0)
                        {
                            break;
                        }
                    }
                }
            }
            RefreshFiles();
        }

        /// <summary>
        /// The entry's path is read by index before RemoveFile is called with the same index; a
        /// non-empty FilePath from the event replaces the stored path.
        /// </summary>
        private void FilesListControl_FileRemoved(object sender, FileRemovedEventArgs e)
        {
            CleanUpZombies();
            var file = filesManager.Files[int.Parse(e.FileId)];
            var filePath = file.Path;
            if (!string.IsNullOrEmpty(e.FilePath))
            {
                filePath = e.FilePath;
            }
            filesManager.RemoveFile(Convert.ToInt32(e.FileId));
            // Documents are matched by an exact, case-sensitive path. Any exception while closing
            // is swallowed, so the list is still redrawn.
            try
            {
                foreach (Document doc in _applicationObject.Documents)
                {
                    if (doc.FullName == filePath)
                    {
                        doc.Close(vsSaveChanges.vsSaveChangesPrompt);
                    }
                }
                _applicationObject.Documents.Item(filePath).Close(vsSaveChanges.vsSaveChangesPrompt);
            }
            catch
            {
            }
            RefreshFiles();
        }

        /// <summary>
        /// With an empty list, this seeds it from all open documents as LoadOpenFiles does and
        /// redraws. Otherwise it adds only this document and redraws only when AddFile returns
        /// false.
        /// </summary>
        private void DocumentOpened(Document document)
        {
            var loaded = false;
            if (filesManager.Files.Count == 0)
            {
                foreach (Document doc in _applicationObject.Documents)
                {
                    if (doc.ActiveWindow != null)
                    {
                        try
                        {
                            if (doc.ProjectItem != null)
                            {
                                filesManager.AddFile(doc);
                            }
                        }
                        catch (Exception)
                        {
                            //in case user opens a server file..not our problem..
                        }
                    }
                }
                RefreshFiles();
                return;
            }
            loaded = filesManager.AddFile(document);
            if (!loaded)
            {
                RefreshFiles();
            }
        }
    }
}
