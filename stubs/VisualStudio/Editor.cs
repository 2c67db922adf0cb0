// Stand-in for Visual Studio itself (devenv.exe), the host that loads the add-in: not the real IDE.
// Its window is the editor: the open documents, the active one marked, and buttons to open and close
// them, to close the solution and to run the add-in's commands. At start it loads the add-ins that the
// .AddIn files beside it name, as Visual Studio does.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using System.Xml.Linq;
using EnvDTE;
using Extensibility;

namespace VisualStudio
{
    public class Editor : Form
    {
        public readonly Dte Dte = new Dte();
        private readonly ListBox documents = new ListBox { Dock = DockStyle.Fill };
        private readonly TextBox path = new TextBox { Width = 300 };
        private readonly FlowLayoutPanel bar = new FlowLayoutPanel { Dock = DockStyle.Top, AutoSize = true };

        /// <summary>Opens the editor with the given files open, each with a window and a project item.</summary>
        public Editor(IEnumerable<string> files)
        {
            this.Text = "Visual Studio (stand-in)";
            this.Size = new System.Drawing.Size(700, 400);
            this.KeyPreview = true;
            this.bar.Controls.Add(this.path);
            this.AddButton("Open", () => this.Dte.OpenFile(this.path.Text));
            this.AddButton("Close", () => this.Dte.Close(this.Dte.Open[this.documents.SelectedIndex]));
            this.AddButton("Close Solution", this.Dte.CloseSolution);
            this.Controls.Add(this.documents);
            this.Controls.Add(this.bar);
            this.Dte.Changed += () => this.documents.DataSource = this.Dte.Open.Select(d => (d == this.Dte.Active ? "> " : "   ") + d.FullName).ToList();
            foreach (string file in files)
                this.Dte.OpenFile(file);
        }

        [STAThread]
        public static void Main(string[] files)
        {
            var editor = new Editor(files);
            editor.Shown += (sender, e) => editor.LoadAddIns(AppDomain.CurrentDomain.BaseDirectory);
            Application.Run(editor);
        }

        /// <summary>
        /// Loads each add-in whose .AddIn file in the folder says to load it at start-up: creates its
        /// class, connects it, then tells it that start-up is complete.
        /// </summary>
        public void LoadAddIns(string folder)
        {
            XNamespace ns = "http://schemas.microsoft.com/AutomationExtensibility";
            foreach (string file in Directory.GetFiles(folder, "*.AddIn"))
            {
                XElement addIn = XDocument.Load(file).Root.Element(ns + "Addin");
                if (((int)addIn.Element(ns + "LoadBehavior") & 1) == 0)
                    continue;
                var entry = new AddInEntry();
                entry.ProgID = (string)addIn.Element(ns + "FullClassName");
                entry.Assembly = Assembly.LoadFrom(Path.Combine(folder, (string)addIn.Element(ns + "Assembly")));
                entry.Connect = entry.Assembly.CreateInstance(entry.ProgID);
                Array custom = new object[0];
                ((IDTExtensibility2)entry.Connect).OnConnection(this.Dte.Face, ext_ConnectMode.ext_cm_Startup, entry.Face, ref custom);
                foreach (NamedCommand command in this.Dte.CommandList.Added.Where(c => c.AddIn == entry))
                    this.AddButton(command.ButtonText, command.Run);
                ((IDTExtensibility2)entry.Connect).OnStartupComplete(ref custom);
            }
        }

        private void AddButton(string text, Action action)
        {
            var button = new Button { Text = text, AutoSize = true };
            button.Click += (sender, e) => this.Run(action);
            this.bar.Controls.Add(button);
        }

        /// <summary>Runs an action of the user's; what it throws is shown, as Visual Studio shows an error.</summary>
        private void Run(Action action)
        {
            try
            {
                action();
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, this.Text);
            }
        }

        protected override void OnKeyDown(KeyEventArgs e)
        {
            NamedCommand command = this.Dte.CommandList.Added.FirstOrDefault(c => c.Key == e.KeyData);
            if (command != null)
            {
                e.Handled = true;
                this.Run(command.Run);
            }
            base.OnKeyDown(e);
        }
    }
}
