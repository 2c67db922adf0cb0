using System;
using System.IO;
using System.IO.IsolatedStorage;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using RecentlyUsedFiles;
using VisualStudio;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace RecentlyUsedFiles.Tests
{
    /// <summary>
    /// The stand-in Visual Studio started as devenv starts it: the given files open in the editor,
    /// then the add-in loaded from its .AddIn file. It starts and leaves no saved options.
    /// </summary>
    public sealed class Host : IDisposable
    {
        /// <summary>
        /// Each host gets its own random folder under the temp path, and Dispose deletes it.
        /// </summary>
        public readonly string Folder = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
        public readonly Editor Editor;

        public Host(params string[] files)
        {
            // Deleting before the add-in loads makes it start from its default options.
            DeleteSavedOptions();
            foreach (string file in files)
                this.Create(file);
            this.Editor = new Editor(files.Select(this.PathOf));
            this.Editor.LoadAddIns(AppDomain.CurrentDomain.BaseDirectory);
        }

        /// <summary>
        /// Single throws if the add-in created no tool window or more than one.
        /// </summary>
        public ToolWindow ToolWindow { get { return this.Editor.Dte.ToolWindows.Created.Single(); } }

        public FilesListControl Panel { get { return (FilesListControl)this.ToolWindow.get_Object(); } }

        /// <summary>The panel's entries, each a row of file icon, file name and close box.</summary>
        public Control[] Entries { get { return EntriesOf(this.Panel); } }

        public string[] Listed { get { return ListedIn(this.Panel); } }

        public static Control[] EntriesOf(FilesListControl panel)
        {
            return Get<Control>(panel, "filesFlowLayoutPanel").Controls.Cast<Control>().ToArray();
        }

        public static string[] ListedIn(FilesListControl panel)
        {
            // Controls[1] is the name label in each row of icon, name and close box.
            return EntriesOf(panel).Select(e => e.Controls[1].Text).ToArray();
        }

        public string[] Open { get { return this.Editor.Dte.Open.Select(d => Path.GetFileName(d.FullName)).ToArray(); } }

        public string Active { get { return Path.GetFileName(this.Editor.Dte.Active.FullName); } }

        public Control Label(string name)
        {
            return this.Entries.Select(e => e.Controls[1]).Single(l => l.Text == name);
        }

        public string PathOf(string file)
        {
            return Path.Combine(this.Folder, file);
        }

        public string Create(string file)
        {
            Directory.CreateDirectory(Path.GetDirectoryName(this.PathOf(file)));
            File.WriteAllText(this.PathOf(file), file);
            return this.PathOf(file);
        }

        public void Close(string name)
        {
            this.Editor.Dte.Close(this.Editor.Dte.Open.Single(d => Path.GetFileName(d.FullName) == name));
        }

        public static T Get<T>(object owner, string field)
        {
            // GetField returns null for a wrong or public field name, so such a name ends in a
            // NullReferenceException here.
            return (T)owner.GetType().GetField(field, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(owner);
        }

        /// <summary>Raises a control's event as a user's click or key press does, through its On... method.</summary>
        public static void Raise(Control control, string method, EventArgs e)
        {
            // The On... methods are protected, so they are reached through reflection on Control.
            typeof(Control).GetMethod(method, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(control, new object[] { e });
        }

        public void Click(string control)
        {
            Raise(Get<Control>(this.Panel, control), "OnClick", EventArgs.Empty);
        }

        public void Key(string name, Keys key)
        {
            Raise(this.Label(name), "OnKeyDown", new KeyEventArgs(key));
        }

        /// <summary>Runs the action, answering the message box it shows; returns the box's text, or null if none showed.</summary>
        public static string Answer(DialogResult answer, Action action)
        {
            string text = null;
            // A WinForms timer ticks on the UI thread, and the modal message box keeps pumping
            // messages while action is blocked in it; starting the timer before action is what
            // lets a tick find the box.
            using (var timer = new Timer { Interval = 50 })
            {
                timer.Tick += (sender, e) =>
                {
                    // The box is found by its class name and its text read from a private field;
                    // setting DialogResult closes the modal form with that answer.
                    Form box = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.GetType().Name == "MessageBoxForm");
                    if (box != null)
                    {
                        text = Get<string>(box, "msgbox_text");
                        box.DialogResult = answer;
                    }
                };
                timer.Start();
                action();
            }
            return text;
        }

        /// <summary>The add-in's isolated storage, where it saves its options.</summary>
        public static IsolatedStorageFile Store()
        {
            // Passing the evidence of Connect's assembly selects the same user-and-assembly store
            // that the add-in's own code opens.
            return IsolatedStorageFile.GetStore(IsolatedStorageScope.User | IsolatedStorageScope.Assembly, null, null, typeof(Connect).Assembly.Evidence, null);
        }

        public static void DeleteSavedOptions()
        {
            using (IsolatedStorageFile store = Store())
            {
                if (store.GetFileNames("RecentlyUsedFiles.config").Length > 0)
                    store.DeleteFile("RecentlyUsedFiles.config");
            }
        }

        public void Dispose()
        {
            // The tool window's form is a separate top-level form, not owned by the editor, so
            // disposing the editor alone would leave it open.
            this.ToolWindow.Form.Dispose();
            this.Editor.Dispose();
            DeleteSavedOptions();
            // The recursive delete also removes subfolders such as those made for "a/Alpha.cs".
            Directory.Delete(this.Folder, true);
        }
    }
}
