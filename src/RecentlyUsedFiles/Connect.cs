using System;
using Extensibility;
using EnvDTE;
using EnvDTE80;

namespace RecentlyUsedFiles
{
    public partial class Connect
    {
        /// <summary>Implements the OnConnection method of the IDTExtensibility2 interface. Receives notification that the Add-in is being loaded.</summary>
        /// <param term='application'>Root object of the host application.</param>
        /// <param term='connectMode'>Describes how the Add-in is being loaded.</param>
        /// <param term='addInInst'>Object representing this Add-in.</param>
        /// <seealso class='IDTExtensibility2' />
        public void OnConnection(object application, ext_ConnectMode connectMode, object addInInst, ref Array custom)
        {
            this._applicationObject = (DTE2)application;
            this._addInInstance = (AddIn)addInInst;
            object[] contextGUIDS = new object[] { };
            Commands2 commands = (Commands2)this._applicationObject.Commands;
            // Visual Studio keeps a named command between sessions, and adding it again throws.
            try
            {
                Command command = commands.AddNamedCommand2(this._addInInstance, "RecentlyUsedFiles", "Recently Used Files", "Shows the Recently Used Files window", true, 59, ref contextGUIDS);
                command.Bindings = "Global::Ctrl+Q";
            }
            catch (ArgumentException) { }
        }

        /// <summary>
        /// Hooks the solution, document and window events once; the events objects are kept in
        /// fields so they stay alive.
        /// </summary>
        private void RegisterEvents()
        {
            if (!this.registered)
            {
                Events events = this._applicationObject.Events;
                this.solutionEvents = events.SolutionEvents;
                this.solutionEvents.BeforeClosing += SolutionEvents_BeforeClosing;
                this.docEvents = events.get_DocumentEvents(null);
                this.docEvents.DocumentOpened += DocumentOpened;
                this.WindowEvents = events.get_WindowEvents(null);
                this.WindowEvents.WindowActivated += WindowEvents_WindowActivated;
                this.registered = true;
            }
        }
    }
}
