/*
 * Runs a Visual Studio add-in that keeps a list of recently used documents and shows it in a
 * dockable tool window. Connect builds a FilesManager that holds the list and the options. On
 * startup, or when the add-in command runs, it calls RegisterEvents, seeds the list from open
 * documents and creates the tool window. The tool window's control then raises click, remove,
 * options, sync, close-all and resize events, which Connect applies to FilesManager and to the
 * editor's document collection, and it redraws the control through RefreshFiles using the tool
 * window's size. Options are saved to isolated storage as comma-separated text, and the event-args
 * classes carry values from the control to these handlers.
 */
using System;
using Extensibility;
using EnvDTE;
using EnvDTE80;
using System.Collections.Generic;
using System.Windows.Forms;
using System.IO.IsolatedStorage;
using System.IO;

namespace RecentlyUsedFiles
{
    /// <summary>
    /// Carries the clicked entry's identifier and button text to FilesListControl_FileClicked,
    /// which converts FileId with Convert.ToInt32, so FileId must hold an integer.
    /// </summary>
    public class FileClickedEventArgs : EventArgs
    {
        private string fileId;
        private string fileButtonText;

        public FileClickedEventArgs(string fileId, string fileButtonText)
        {
            this.fileId = fileId;
            this.fileButtonText = fileButtonText;
        }

        public string FileId
        {
            get { return this.fileId; }
            set { this.fileId = value; }
        }

        public string FileButtonText
        {
            get { return this.fileButtonText; }
            set { this.fileButtonText = value; }
        }
    }

    /// <summary>
    /// FileId is parsed as an index into FilesManager.Files; FilePath, when not null or empty,
    /// replaces that entry's stored path when finding editor documents to close.
    /// </summary>
    public class FileRemovedEventArgs : EventArgs
    {
        private string fileId;
        private string filePath;

        public FileRemovedEventArgs(string fileId, string filePath)
        {
            this.fileId = fileId;
            this.filePath = filePath;
        }

        public string FileId
        {
            get { return this.fileId; }
            set { this.fileId = value; }
        }

        public string FilePath
        {
            get { return this.filePath; }
            set { this.filePath = value; }
        }
    }

    /// <summary>
    /// Setting the Selectable style lets this label take focus, which a plain Label does not.
    /// </summary>
    class SelectableLabel : Label
    {
        public SelectableLabel()
        {
            SetStyle(ControlStyles.Selectable, true);
        }
    }

    /// <summary>
    /// FilesListControl_OptionsUpdated passes these four values to FilesManager.UpdateOptions and
    /// writes them to storage in the order MaxFiles, SetSorted, ReOrderOnFetch, WrapFiles.
    /// </summary>
    public class OptionsUpdatedEventArgs : EventArgs
    {
        private int maxFiles;
        private bool setSorted;
        private bool reOrderOnFetch;
        private bool wrapFiles;

        public OptionsUpdatedEventArgs(int maxFiles, bool setSorted, bool reOrderOnFetch, bool wrapFiles)
        {
            this.maxFiles = maxFiles;
            this.setSorted = setSorted;
            this.reOrderOnFetch = reOrderOnFetch;
            this.wrapFiles = wrapFiles;
        }

        public bool SetSorted
        {
            get { return this.setSorted; }
            set { this.setSorted = value; }
        }

        public bool ReOrderOnFetch
        {
            get { return this.reOrderOnFetch; }
            set { this.reOrderOnFetch = value; }
        }

        public bool WrapFiles
        {
            get { return this.wrapFiles; }
            set { this.wrapFiles = value; }
        }

        public int MaxFiles 
        {
            get { return this.maxFiles; }
            set { this.maxFiles = value; }
        }
    }

    /// <summary>The object for implementing an Add-in.</summary>
    /// <seealso class='IDTExtensibility2' />
    public partial class Connect : IDTExtensibility2, IDTCommandTarget
	{
        private const string ToolWindowGuid = "{F02302F9-22C3-4cf0-81D3-934770C177C4}";
        private DTE2 _applicationObject;
        private AddIn _addInInstance;
        private SolutionEvents solutionEvents;
        private DocumentEvents docEvents;

        private WindowEvents WindowEvents
        { get; set; }

        /// <summary>
        /// Receives the hosted control through the ref argument of CreateToolWindow2;
        /// CreateToolWindow then casts it to FilesListControl.
        /// </summary>
        private object tempObject;
        /// <summary>
        /// Stays null until CreateToolWindow succeeds, and CreateToolWindow uses it as the guard
        /// that makes window creation and handler wiring happen once.
        /// </summary>
        private EnvDTE.Window toolWindow;
        private FilesListControl filesListControl;
        private FilesManager filesManager;

        private string visualStudioDirectory;
        private bool registered;

        private List<EnvDTE.Window> openedWindows;

        /// <summary>
        /// Set by RefreshFiles when wrapping is on; the next resize in wrap mode clears it and
        /// skips its own redraw.
        /// </summary>
        private bool justModified;

        /// <summary>Implements the constructor for the Add-in object.</summary>
        public Connect()
        {
            // The directory is resolved here because CreateToolWindow builds the add-in assembly
            // path from it.
            filesManager = new FilesManager();
            SetVisualStudioDirectory();
        }

        /// <summary>Implements the OnStartupComplete method of the IDTExtensibility2 interface. Receives notification that the host application has completed loading.</summary>
        /// <param term='custom'>Array of parameters that are host application specific.</param>
        /// <seealso class='IDTExtensibility2' />
        public void OnStartupComplete(ref System.Array custom)
        {
            // LoadOpenFiles runs before CreateToolWindow, so the RefreshFiles inside window
            // creation draws the seeded list.
            RegisterEvents();
            LoadOpenFiles();
            CreateToolWindow();
        }

        private void LoadOpenFiles()
        {
            // Seeds only an empty list, so repeated Exec calls leave an existing list as it is.
            if (this.filesManager.Files.Count == 0)
            {
                foreach(EnvDTE.Document document in this._applicationObject.Documents)
                {
                    // Documents with no active window are skipped, and so are those whose
                    // ProjectItem is null.
                    if (document.ActiveWindow != null)
                    {
                        // An exception from one document is swallowed so the loop goes on to the
                        // rest.
                        try
                        {
                            if (document.ProjectItem != null)
                            {
                                this.filesManager.AddFile(document);
                            }
                        }
                        catch (Exception) { }
                    }
                }
            } 
        }

        /// <summary>Implements the Exec method of the IDTCommandTarget interface. This is called when the command is invoked.</summary>
        /// <param term='commandName'>The name of the command to execute.</param>
        /// <param term='executeOption'>Describes how the command should be run.</param>
        /// <param term='varIn'>Parameters passed from the caller to the command handler.</param>
        /// <param term='varOut'>Parameters passed from the command handler to the caller.</param>
        /// <param term='handled'>Informs the caller if the command was handled or not.</param>
        /// <seealso class='Exec' />
        public void Exec(string commandName, vsCommandExecOption executeOption, ref object varIn, ref object varOut, ref bool handled)
        {
            // Stays false for other commands or execute options, which tells the host this add-in
            // did not handle them.
            handled = false;
            if (executeOption == vsCommandExecOption.vsCommandExecOptionDoDefault)
            {
                if (commandName == "RecentlyUsedFiles.Connect.RecentlyUsedFiles")
                {
                    // Runs the same sequence as OnStartupComplete; once the tool window exists,
                    // CreateToolWindow only makes it visible again.
                    RegisterEvents();
                    this.LoadOpenFiles();
                    CreateToolWindow();
                    handled = true;
                }
            }
        }

        /// <summary>
        /// When the list is empty, this reseeds it from every open document that has an active
        /// window and a ProjectItem, not just the opened one, then redraws. Otherwise the document
        /// goes to AddFile, and the control is redrawn here only when AddFile returns false.
        /// </summary>
        private void DocumentOpened(Document document)
        {
            bool added = false;
            if (this.filesManager.Files.Count == 0)
            {
                foreach (EnvDTE.Document openDocument in this._applicationObject.Documents)
                {
                    if (openDocument.ActiveWindow != null)
                    {
                        try
                        {
                            if (openDocument.ProjectItem != null) 
                            {
                                this.filesManager.AddFile(openDocument);
                            }
                        }
                        catch (Exception) { }
                    }
                }
                RefreshFiles();
                return;
            }
            added = this.filesManager.AddFile(document);
            if (!added)
            {
                RefreshFiles();
            }
        }

        private void WindowEvents_WindowActivated(Window GotFocus, Window LostFocus)
        {

        }

        /// <summary>
        /// Creates a dockable window and add usercontrol to it
        /// </summary>
        private void CreateToolWindow()
        {
            try
            {
                // The first call loads FilesListControl from the Addins folder under
                // visualStudioDirectory and wires its events. Later calls only show the existing
                // window, so the handlers are attached once.
                if (this.toolWindow == null)
                {
                    Windows2 windows2 = (Windows2) this._applicationObject.Windows;
                    string assemblyPath = this.visualStudioDirectory + "\\Addins\\RecentlyUsedFiles.dll";
                    string className = "RecentlyUsedFiles.FilesListControl";
                    this.toolWindow = windows2.CreateToolWindow2(this._addInInstance, assemblyPath, className, "Recently Used Files", ToolWindowGuid, ref tempObject);
                    this.toolWindow.IsFloating = false;
                    this.toolWindow.Visible = true;
                    // filesListControl must be set before RefreshFiles below, because RefreshFiles
                    // calls ShowFiles on it.
                    this.filesListControl = (FilesListControl)this.tempObject;

                    this.filesListControl.FileClicked += FilesListControl_FileClicked;
                    this.filesListControl.OptionsUpdated += FilesListControl_OptionsUpdated;
                    this.filesListControl.FileRemoved += FilesListControl_FileRemoved;
                    this.filesListControl.ShowOptionsClicked += FilesListControl_ShowOptions;
                    this.filesListControl.CloseAllClicked += FilesListControl_CloseAllClicked;
                    this.filesListControl.SyncClicked += FilesListControl_SyncClicked;
                    this.filesListControl.Resize += filesListControl_Resize;
                    RefreshFiles();
                }
                else
                {
                    this.toolWindow.Visible = true;
                }
                // Runs on both branches, so reopening the window also selects a file.
                this.filesListControl.SelectFile();
            }
            catch (Exception ex)
            {
                // Any exception during creation or wiring is shown as a message and does not reach
                // the host.
                FilesListControl.ShowMessage(ex.Message);
            }
        }

        /// <summary>
        /// Redraws only when the window is docked and wrapping is on; one call after a refresh is
        /// skipped through justModified.
        /// </summary>
        void filesListControl_ResizeOld(object sender, EventArgs e)
        {
            if (!toolWindow.IsFloating)
                if (this.filesManager.WrapFiles)
                {
                    if (justModified)
                    {
                        justModified = false;
                        return;
                    }
                    int height= 0;
                    int width = 0;
                    if (toolWindow != null && toolWindow.Object != null)
                    {
                        height = toolWindow.Height;
                        width = toolWindow.Width;
                    }
                    this.filesListControl.ShowFiles(this.filesManager.Files, height, width, this.filesManager.WrapFiles, false);
                }
        }

        /// <summary>
        /// Redraws only while docked. In wrap mode the first resize after RefreshFiles is skipped
        /// and justModified is cleared. Otherwise it passes the current tool window size, and true
        /// as the last argument only when wrapping is off.
        /// </summary>
        void filesListControl_Resize(object sender, EventArgs e)
        {
            if (!toolWindow.IsFloating)
            {
                if (this.filesManager.WrapFiles)
                {
                    if (justModified)
                    {
                        justModified = false;
                        return;
                    }
                    int height = 0;
                    int width = 0;
                    // The size stays 0 by 0 when there is no window or its Object is null.
                    if (toolWindow != null && toolWindow.Object != null)
                    {
                        height = toolWindow.Height;
                        width = toolWindow.Width;
                    }
                    this.filesListControl.ShowFiles(this.filesManager.Files, height, width, this.filesManager.WrapFiles, false);
                }
                else
                {
                    int height = 0;
                    int width = 0;
                    if (toolWindow != null && toolWindow.Object != null)
                    {
                        height = toolWindow.Height;
                        width = toolWindow.Width;
                    }
                    this.filesListControl.ShowFiles(this.filesManager.Files, height, width, this.filesManager.WrapFiles, true);
                }
            }
        }

        /// <summary>
        /// Closes window-less documents, then keeps only list entries whose path matches an open
        /// document ignoring case, in list order, and appends documents no entry matched. Example:
        /// list [a.cs, b.cs] with editor documents B.CS and c.cs keeps b.cs, marks B.CS as matched,
        /// then appends c.cs, giving [b.cs, c.cs].
        /// </summary>
        void FilesListControl_SyncClicked(object sender, EventArgs e)
        {
            CleanUpZombies();
            // The bool records whether some list entry matched the document; unmatched documents
            // are appended after filtering.
            Dictionary<Document, bool> editorDocs = new Dictionary<Document, bool>();
            foreach (EnvDTE.Document document in this._applicationObject.Documents)
            {
                editorDocs.Add(document, false);
            }

            List<FileInfo> newFiles = new List<FileInfo>();

            foreach(FileInfo file in this.filesManager.Files)
            {
                if (ContainsFile(editorDocs, file))
                {
                    newFiles.Add(file);
                }
            }

            this.filesManager.Files = newFiles;
            foreach (KeyValuePair<Document, bool> keyValuePair in editorDocs)
            {
                if (keyValuePair.Value == false)
                {
                    this.filesManager.Files.Add(new FileInfo(keyValuePair.Key.Name, keyValuePair.Key.FullName));
                }
            }
            RefreshFiles();
        }

        /// <summary>
        /// Compares lower-cased full paths and returns at the first match, marking only that
        /// document as matched so the sync loop does not append it again.
        /// </summary>
        private bool ContainsFile(Dictionary<Document, bool> editorDocs, FileInfo file)
        {
            foreach (Document document in editorDocs.Keys)
            { 
                if (document.FullName.ToLower() == file.Path.ToLower())
                {
                    editorDocs[document] = true;
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// The list is cleared after CloseAll returns, and CleanUpZombies then closes any document
        /// still left without a window.
        /// </summary>
        void FilesListControl_CloseAllClicked(object sender, System.EventArgs e)
        {
            this._applicationObject.Documents.CloseAll(vsSaveChanges.vsSaveChangesPrompt);
            this.filesManager.Files.Clear();
            CleanUpZombies();
            RefreshFiles();
       }

        /// <summary>
        /// Reads the tool window size, or 0 by 0 without a window or Object, and always passes
        /// false as the last ShowFiles argument. It needs filesListControl to be set, so it can
        /// only run after CreateToolWindow has succeeded.
        /// </summary>
        private void RefreshFiles()
        {
            int height = 0;
            int width = 0;
            if (toolWindow != null && toolWindow.Object != null)
            {
                height = toolWindow.Height;
                width = toolWindow.Width;
            }
            if (this.filesManager.WrapFiles)
            {
                // Makes the next resize skip one redraw in wrap mode.
                this.justModified = true;
            }
            this.filesListControl.ShowFiles(this.filesManager.Files, height, width, this.filesManager.WrapFiles, false);
        }

        /// <summary>
        /// Uses the VisualStudioDir environment variable when it is set. Otherwise it falls back to
        /// the Documents\Visual Studio 2013 folder under USERPROFILE, and to My Documents\Visual
        /// Studio 2013 when that folder does not exist; the second fallback is used without
        /// checking that it exists.
        /// </summary>
        private void SetVisualStudioDirectory()
        {
            this.visualStudioDirectory = System.Environment.GetEnvironmentVariable("VisualStudioDir");
            if (string.IsNullOrEmpty(this.visualStudioDirectory))
            {
                string userDirectory = System.Environment.GetEnvironmentVariable("USERPROFILE");
                this.visualStudioDirectory = userDirectory + "\\Documents\\Visual Studio 2013";
                if(!Directory.Exists(visualStudioDirectory))
                {
                    this.visualStudioDirectory = userDirectory + "\\My Documents\\Visual Studio 2013";
                }
            }
        }

        /// <summary>
        /// Empties the list and redraws before the solution closes.
        /// </summary>
        private void SolutionEvents_BeforeClosing()
        {
            this.filesManager.RemoveAll();
            RefreshFiles();
        }

        /// <summary>
        /// Closes each document that has no active window and prompts about unsaved changes. The
        /// handlers call this first so such documents do not count as open when lists and paths are
        /// compared.
        /// </summary>
        private void CleanUpZombies()
        {
            foreach (EnvDTE.Document document in this._applicationObject.Documents)
            {
                if (document.ActiveWindow == null)
                {
                    document.Close(vsSaveChanges.vsSaveChangesPrompt);
                }
            }
        }

        /// <summary>
        /// GetFile turns the entry index and button text into a path and three flags: sync shows a
        /// warning and stops, open opens the path in its primary view, and remove redraws the list.
        /// The starting values are replaced by the out parameters.
        /// </summary>
        private void FilesListControl_FileClicked(object sender, FileClickedEventArgs e)
        {
            CleanUpZombies();
            bool remove = false;
            bool open = true;
            bool sync = false;
            // Convert.ToInt32 throws FormatException if FileId is not an integer string.
            string file = this.filesManager.GetFile(System.Convert.ToInt32(e.FileId), 
                this._applicationObject.Documents, e.FileButtonText, out remove, out open, out sync);
            if (sync)
            {
                System.Windows.Forms.MessageBox.Show("Oops! looks like some problem. Please click the Sync button to get your dashboard in sync with the editor.", "Recently Used Files", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                return;
            }
            if (open)
            {
                this._applicationObject.ItemOperations.OpenFile(file, EnvDTE.Constants.vsViewKindPrimary);
            }
            if (remove)
            {
                RefreshFiles();
            }
        }

        /// <summary>
        /// Fills the options UI with FilesManager's current values.
        /// </summary>
        private void FilesListControl_ShowOptions(object sender, System.EventArgs e)
        {
            this.filesListControl.ShowOptions(this.filesManager.MaxFiles, this.filesManager.Sorted, this.filesManager.ReOrderOnFetch, this.filesManager.WrapFiles);
        }

        /// <summary>
        /// Applies the new options, saves them, and, when MaxFiles now exceeds the list size, tops
        /// the list up from open documents before redrawing.
        /// </summary>
        private void FilesListControl_OptionsUpdated(object sender, OptionsUpdatedEventArgs e)
        {
            CleanUpZombies();
            this.filesManager.UpdateOptions(e.MaxFiles, e.SetSorted, e.ReOrderOnFetch, e.WrapFiles);

            // persist the changes
            string userOptions = e.MaxFiles + "," + e.SetSorted + "," + e.ReOrderOnFetch + "," + e.WrapFiles;
            // Bools concatenate as True or False, so the text looks like 10,True,False,True;
            // FileMode.Create replaces any earlier file in the per-user, per-assembly store.
            using (IsolatedStorageFile storage = IsolatedStorageFile.GetUserStoreForAssembly())
            {
                using (StreamWriter streamWriter =
                               new StreamWriter(new IsolatedStorageFileStream("RecentlyUsedFiles.config", FileMode.Create, storage)))
                {
                    streamWriter.Write(userOptions);
                    streamWriter.Flush();
                    streamWriter.Close();
                }
            }
            // When the list already has MaxFiles or more entries, nothing is added here.
            if (this.filesManager.Files.Count < e.MaxFiles)
            {
                // need to run the additions
                Documents documents = this._applicationObject.Documents;
                // Example: MaxFiles 5 with 3 entries gives 2; the first two open documents, in
                // Documents order, whose paths are not already listed get appended, and then the
                // loop stops.
                int remainingFiles = e.MaxFiles - this.filesManager.Files.Count;
                foreach (Document document in documents)
                {
                    bool alreadyAdded = false;
                    foreach (FileInfo file in this.filesManager.Files)
                    {
                        // Paths are compared without case, as in ContainsFile.
                        if (file.Path.ToLower() == document.FullName.ToLower())
                        {
                            alreadyAdded = true;
                            break;
                        }
                    }
                    if (!alreadyAdded)
                    {
                        this.filesManager.Files.Add(new FileInfo(document.Name, document.FullName));
                        remainingFiles--;
                        // remainingFiles starts above zero and drops by one per addition, so it
                        // reaches exactly zero and ends the loop.
                        if (remainingFiles == 0)
                        {
                            break;
                        }
                    }
                }

            }

            RefreshFiles();
        }

        /// <summary>
        /// Reads the entry before RemoveFile so its path is still available, and lets a non-empty
        /// e.FilePath override it. Every document whose FullName equals the path exactly, with case
        /// counted unlike in Sync, is closed with a save prompt, and then Documents.Item(path) is
        /// closed too. Any exception in the closing steps is ignored and the redraw still runs.
        /// </summary>
        private void FilesListControl_FileRemoved(object sender, FileRemovedEventArgs e)
        {
            CleanUpZombies();
            // A FileId that is not an integer, or an index outside the list, throws here before
            // anything is removed.
            FileInfo file = this.filesManager.Files[int.Parse(e.FileId)];
            string path = file.Path;
            if(!string.IsNullOrEmpty(e.FilePath))
            {
                path = e.FilePath;
            }
            this.filesManager.RemoveFile(System.Convert.ToInt32(e.FileId));
            try
            {
                foreach (Document document in this._applicationObject.Documents)
                {
                    if (document.FullName == path)
                    {
                        document.Close(vsSaveChanges.vsSaveChangesPrompt);
                    }
                }
                this._applicationObject.Documents.Item(path).Close(vsSaveChanges.vsSaveChangesPrompt);
            }
            catch { }
            RefreshFiles();
        }

        /// <summary>
        /// Implements the OnDisconnection method of the IDTExtensibility2 interface. Receives notification that the Add-in is being unloaded.
        /// </summary>
        /// <param term='disconnectMode'>Describes how the Add-in is being unloaded.</param>
        /// <param term='custom'>Array of parameters that are host application specific.</param>
        /// <seealso class='IDTExtensibility2' />
        public void OnDisconnection(Extensibility.ext_DisconnectMode disconnectMode, ref System.Array custom)
        {
        }

        /// <summary>Implements the OnAddInsUpdate method of the IDTExtensibility2 interface. Receives notification when the collection of Add-ins has changed.</summary>
        /// <param term='custom'>Array of parameters that are host application specific.</param>
        /// <seealso class='IDTExtensibility2' />		
        public void OnAddInsUpdate(ref System.Array custom)
        {
        }

        /// <summary>Implements the OnBeginShutdown method of the IDTExtensibility2 interface. Receives notification that the host application is being unloaded.</summary>
        /// <param term='custom'>Array of parameters that are host application specific.</param>
        /// <seealso class='IDTExtensibility2' />
        public void OnBeginShutdown(ref System.Array custom)
        {
            
        }

        /// <summary>Implements the QueryStatus method of the IDTCommandTarget interface. This is called when the command's availability is updated</summary>
        /// <param term='commandName'>The name of the command to determine state for.</param>
        /// <param term='neededText'>Text that is needed for the command.</param>
        /// <param term='status'>The state of the command in the user interface.</param>
        /// <param term='commandText'>Text requested by the neededText parameter.</param>
        /// <seealso class='Exec' />
        public void QueryStatus(string commandName, vsCommandStatusTextWanted neededText, ref vsCommandStatus status, ref object commandText)
        {
            // Reports the add-in command as supported and enabled only when no text is requested;
            // otherwise status is left unchanged.
            if (neededText == vsCommandStatusTextWanted.vsCommandStatusTextWantedNone)
            {
                if (commandName == "RecentlyUsedFiles.Connect.RecentlyUsedFiles")
                {
                    status = vsCommandStatus.vsCommandStatusSupported | vsCommandStatus.vsCommandStatusEnabled;
                    return;
                }
            }
        }
	}
}
