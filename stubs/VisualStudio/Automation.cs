// Stand-in for Visual Studio's automation model (EnvDTE, EnvDTE80): the objects that the host hands
// to an add-in. Each is a plain class behind a proxy of the EnvDTE interface; a call on the interface
// goes to the member of the same name here, so only the members that the add-in calls are written.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.Remoting;
using System.Runtime.Remoting.Messaging;
using System.Runtime.Remoting.Proxies;
using System.Windows.Forms;
using EnvDTE;
using EnvDTE80;

namespace VisualStudio
{
    /// <summary>Hands calls made on the interface T to the member of the same name on this object.</summary>
    public abstract class Forwarder<T> : RealProxy
    {
        protected Forwarder() : base(typeof(T)) { }

        public T Face
        {
            get { return (T)this.GetTransparentProxy(); }
        }

        public static TPlain Of<TPlain>(object face) where TPlain : class
        {
            return RemotingServices.GetRealProxy(face) as TPlain;
        }

        public override IMessage Invoke(IMessage message)
        {
            var call = (IMethodCallMessage)message;
            object[] args = call.Args;
            try
            {
                object result;
                if (call.MethodName == "Equals")
                    result = args[0] != null && RemotingServices.IsTransparentProxy(args[0]) && RemotingServices.GetRealProxy(args[0]) == this;
                else if (call.MethodName == "GetHashCode")
                    result = RuntimeHelpers.GetHashCode(this);
                else
                    result = this.GetType().GetMethods().First(m => m.Name == call.MethodName && m.GetParameters().Length == args.Length).Invoke(this, args);
                return new ReturnMessage(result, args, args.Length, call.LogicalCallContext, call);
            }
            catch (TargetInvocationException ex)
            {
                return new ReturnMessage(ex.InnerException, call);
            }
            catch (InvalidOperationException)
            {
                return new ReturnMessage(new NotImplementedException(call.MethodName), call);
            }
        }
    }

    public class Dte : Forwarder<DTE2>
    {
        public readonly List<Doc> Open = new List<Doc>();
        public readonly DocumentList DocumentList;
        public readonly ToolWindows ToolWindows = new ToolWindows();
        public readonly CommandList CommandList = new CommandList();
        public readonly EventSource Events = new EventSource();
        private readonly Operations operations;
        public Doc Active;
        public event Action Changed = delegate { };

        public Dte()
        {
            this.DocumentList = new DocumentList(this);
            this.operations = new Operations(this);
        }

        public Documents get_Documents() { return this.DocumentList.Face; }
        public Windows get_Windows() { return this.ToolWindows.Face; }
        public Commands get_Commands() { return this.CommandList.Face; }
        public EnvDTE.Events get_Events() { return this.Events.Face; }
        public ItemOperations get_ItemOperations() { return this.operations.Face; }

        /// <summary>Opens the file, or activates it when it is open already.</summary>
        public Doc OpenFile(string fileName)
        {
            string fullName = System.IO.Path.GetFullPath(fileName);
            Doc doc = this.Open.FirstOrDefault(d => d.FullName == fullName);
            if (doc == null)
            {
                if (!File.Exists(fullName))
                    throw new FileNotFoundException("The file does not exist.", fullName);
                doc = new Doc(this, fullName);
                this.Open.Add(doc);
                this.Activate(doc);
                this.Events.Documents.Raise(doc.Face);
            }
            else
            {
                this.Activate(doc);
            }
            return doc;
        }

        public void Activate(Doc doc)
        {
            Doc previous = this.Active;
            this.Active = doc;
            this.Changed();
            this.Events.Windows.Raise(doc.Window.Face, previous == null ? null : previous.Window.Face);
        }

        public void Close(Doc doc)
        {
            this.Open.Remove(doc);
            if (this.Active == doc)
                this.Active = this.Open.LastOrDefault();
            this.Changed();
        }

        public void CloseSolution()
        {
            this.Events.Solution.Raise();
            this.DocumentList.CloseAll(vsSaveChanges.vsSaveChangesPrompt);
        }
    }

    public class DocumentList : Forwarder<Documents>
    {
        private readonly Dte dte;

        public DocumentList(Dte dte) { this.dte = dte; }

        public System.Collections.IEnumerator GetEnumerator()
        {
            return this.dte.Open.Select(d => d.Face).ToList().GetEnumerator();
        }

        /// <summary>
        /// Only a document's full name is matched here; Visual Studio's Documents.Item also takes a
        /// numeric index.
        /// </summary>
        public Document Item(object index)
        {
            Doc doc = this.dte.Open.FirstOrDefault(d => d.FullName == (string)index);
            if (doc == null)
                throw new ArgumentException("No open document has this name.", "index");
            return doc.Face;
        }

        public void CloseAll(vsSaveChanges save)
        {
            foreach (Doc doc in this.dte.Open.ToList())
                doc.Close(save);
        }
    }

    public class Doc : Forwarder<Document>
    {
        private readonly Dte dte;
        public readonly DocumentWindow Window = new DocumentWindow();
        private readonly Item projectItem = new Item();

        public Doc(Dte dte, string fullName)
        {
            this.dte = dte;
            this.FullName = fullName;
        }

        public string FullName { get; private set; }
        public string get_Name() { return System.IO.Path.GetFileName(this.FullName); }
        public string get_Path() { return System.IO.Path.GetDirectoryName(this.FullName) + System.IO.Path.DirectorySeparatorChar; }
        public ProjectItem get_ProjectItem() { return this.projectItem.Face; }

        public Window get_ActiveWindow()
        {
            return this.dte.Open.Contains(this) ? this.Window.Face : null;
        }

        public void Activate() { this.dte.Activate(this); }

        /// <summary>
        /// The save option is ignored, so the document closes without asking; in Visual Studio
        /// vsSaveChangesPrompt asks whether to save a modified document.
        /// </summary>
        public void Close(vsSaveChanges save) { this.dte.Close(this); }
    }

    public class DocumentWindow : Forwarder<Window> { }

    public class Item : Forwarder<ProjectItem> { }

    public class Operations : Forwarder<ItemOperations>
    {
        private readonly Dte dte;

        public Operations(Dte dte) { this.dte = dte; }

        public Window OpenFile(string fileName, string viewKind)
        {
            return this.dte.OpenFile(fileName).Window.Face;
        }
    }

    /// <summary>The tool windows; each is a form that hosts the add-in's control.</summary>
    public class ToolWindows : Forwarder<Windows2>
    {
        public readonly List<ToolWindow> Created = new List<ToolWindow>();

        /// <summary>Creates the control from the add-in's own assembly; the path passed is that of a Windows install.</summary>
        public Window CreateToolWindow2(AddIn addIn, string assembly, string className, string caption, string guidPosition, ref object control)
        {
            control = Of<AddInEntry>(addIn).Assembly.CreateInstance(className, false);
            if (control == null)
                throw new ArgumentException("The add-in's assembly has no class " + className);
            var window = new ToolWindow((Control)control, caption);
            this.Created.Add(window);
            return window.Face;
        }
    }

    public class ToolWindow : Forwarder<Window>
    {
        public readonly Form Form = new Form();
        private readonly Control control;

        public ToolWindow(Control control, string caption)
        {
            this.control = control;
            control.Dock = DockStyle.Fill;
            this.Form.Text = caption;
            this.Form.StartPosition = FormStartPosition.Manual;
            this.Form.Bounds = new System.Drawing.Rectangle(720, 0, 300, 500);
            this.Form.Controls.Add(control);
            // Closing a tool window only hides it, as Visual Studio does.
            this.Form.FormClosing += (sender, e) =>
            {
                if (e.CloseReason == CloseReason.UserClosing)
                {
                    e.Cancel = true;
                    this.Form.Hide();
                }
            };
        }

        public bool IsFloating { get; set; }
        public bool Visible { get { return this.Form.Visible; } set { this.Form.Visible = value; } }
        public int get_Width() { return this.Form.Width; }
        public int get_Height() { return this.Form.Height; }
        public object get_Object() { return this.control; }
    }

    public class CommandList : Forwarder<Commands2>
    {
        public readonly List<NamedCommand> Added = new List<NamedCommand>();

        /// <summary>
        /// Only the add-in, name and button text are used, and a name added before is simply added
        /// again; Visual Studio throws an ArgumentException for a command that already exists.
        /// </summary>
        public Command AddNamedCommand2(AddIn addIn, string name, string buttonText, string tooltip, bool msoButton, object bitmap, ref object[] contextUIGuids, int status, int style, vsCommandControlType controlType)
        {
            AddInEntry entry = Of<AddInEntry>(addIn);
            var command = new NamedCommand(entry, entry.ProgID + "." + name, buttonText);
            this.Added.Add(command);
            return command.Face;
        }
    }

    public class NamedCommand : Forwarder<Command>
    {
        public readonly AddInEntry AddIn;
        public readonly string Name;
        public readonly string ButtonText;

        public NamedCommand(AddInEntry addIn, string name, string buttonText)
        {
            this.AddIn = addIn;
            this.Name = name;
            this.ButtonText = buttonText;
        }

        /// <summary>The key bound to the command, from a binding such as "Global::Ctrl+Q".</summary>
        public Keys Key { get; private set; }

        public void set_Bindings(object bindings)
        {
            string binding = ((string)bindings).Substring(((string)bindings).IndexOf("::") + 2);
            this.Key = binding.Split('+').Select(k => (Keys)Enum.Parse(typeof(Keys), k == "Ctrl" ? "Control" : k)).Aggregate((a, b) => a | b);
        }

        /// <summary>Runs the command as Visual Studio does: it asks QueryStatus, then calls Exec when enabled.</summary>
        public void Run()
        {
            var target = (IDTCommandTarget)this.AddIn.Connect;
            vsCommandStatus status = vsCommandStatus.vsCommandStatusUnsupported;
            object text = null, varIn = null, varOut = null;
            bool handled = false;
            target.QueryStatus(this.Name, vsCommandStatusTextWanted.vsCommandStatusTextWantedNone, ref status, ref text);
            if ((status & vsCommandStatus.vsCommandStatusEnabled) != 0)
                target.Exec(this.Name, vsCommandExecOption.vsCommandExecOptionDoDefault, ref varIn, ref varOut, ref handled);
        }
    }

    /// <summary>An add-in as its .AddIn registration file describes it.</summary>
    public class AddInEntry : Forwarder<AddIn>
    {
        public string ProgID;
        public Assembly Assembly;
        public object Connect;
    }

    public class EventSource : Forwarder<EnvDTE.Events>
    {
        public readonly SolutionEventSource Solution = new SolutionEventSource();
        public readonly DocumentEventSource Documents = new DocumentEventSource();
        public readonly WindowEventSource Windows = new WindowEventSource();

        public SolutionEvents get_SolutionEvents() { return this.Solution.Face; }
        /// <summary>
        /// The filter is ignored, so the events cover every document; in Visual Studio a non-null
        /// document limits them to that document.
        /// </summary>
        public DocumentEvents get_DocumentEvents(Document filter) { return this.Documents.Face; }
        /// <summary>
        /// The filter is ignored here as well; in Visual Studio a non-null window limits the events
        /// to that window.
        /// </summary>
        public WindowEvents get_WindowEvents(Window filter) { return this.Windows.Face; }
    }

    public class SolutionEventSource : Forwarder<SolutionEvents>
    {
        public event _dispSolutionEvents_BeforeClosingEventHandler BeforeClosing = delegate { };
        public void Raise() { this.BeforeClosing(); }
    }

    public class DocumentEventSource : Forwarder<DocumentEvents>
    {
        public event _dispDocumentEvents_DocumentOpenedEventHandler DocumentOpened = delegate { };
        public void Raise(Document document) { this.DocumentOpened(document); }
    }

    public class WindowEventSource : Forwarder<WindowEvents>
    {
        public event _dispWindowEvents_WindowActivatedEventHandler WindowActivated = delegate { };
        public void Raise(Window gotFocus, Window lostFocus) { this.WindowActivated(gotFocus, lostFocus); }
    }
}
