/*
 * Drives the add-in through the same steps a user takes. Each fact builds a Host with named
 * documents open, acts on the tool window's controls by clicks, keys and raised events, then
 * checks the listed names, the open and active documents, and the saved settings. Message boxes
 * are answered through Host.Answer, which returns their text so the fact can assert on it. Two
 * private helpers read the selection and apply options. Facts share no state, and each disposes
 * its Host or Editor in a using block.
 */
using System;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using VisualStudio;
using Xunit;

namespace RecentlyUsedFiles.Tests
{
    /// <summary>Each job of the add-in, done as a user does it in the stand-in Visual Studio.</summary>
    public class JobTests
    {
        /// <summary>
        /// Collects the label texts of entries whose label, the entry's second child control,
        /// carries the Tag "selected". The facts on keys and resizing compare the result to exactly
        /// one name, so two selected entries would fail them.
        /// </summary>
        private static string[] Selected(Host host)
        {
            return host.Entries.Where(e => (string)e.Controls[1].Tag == "selected").Select(e => e.Controls[1].Text).ToArray();
        }

        /// <summary>
        /// Makes the same clicks a user makes: open the options, fill the fields, apply. maxFiles
        /// is passed as text, so facts can also feed values the add-in must refuse.
        /// </summary>
        private static void Settings(Host host, string maxFiles, string option)
        {
            host.Click("optionButton");
            Host.Get<TextBox>(host.Panel, "maxFilestextBox").Text = maxFiles;
            Host.Get<RadioButton>(host.Panel, option).Checked = true;
            host.Click("updateButton");
        }

        [Fact]
        public void LoadListsTheOpenDocumentsInTheToolWindow()
        {
            // Documents opened as Alpha, Beta, Gamma are listed newest first, so the expected
            // order is the reverse of the arguments.
            using (var host = new Host("Alpha.cs", "Beta.cs", "Gamma.cs"))
            {
                Assert.True(host.ToolWindow.Form.Visible);
                Assert.Equal(new[] { "Gamma.cs", "Beta.cs", "Alpha.cs" }, host.Listed);
            }
            // From an assembly without the control the window can't be created: its error is shown.
            using (var editor = new Editor(new string[0]))
            {
                // The entry points at this test assembly, which holds no FilesListControl, so
                // creating the window in OnStartupComplete fails with the message asserted below.
                var entry = new AddInEntry { ProgID = "RecentlyUsedFiles.Connect", Assembly = typeof(JobTests).Assembly };
                var connect = new Connect();
                // OnConnection takes the custom array by ref, so it needs a local variable; an
                // empty array is enough.
                Array custom = new object[0];
                connect.OnConnection(editor.Dte.Face, Extensibility.ext_ConnectMode.ext_cm_Startup, entry.Face, ref custom);
                Assert.Equal("The add-in's assembly has no class RecentlyUsedFiles.FilesListControl",
                    Host.Answer(DialogResult.OK, () => connect.OnStartupComplete(ref custom)));
            }
        }

        [Fact]
        public void CtrlQShowsTheClosedWindowAgainWithTheFirstFileSelected()
        {
            using (var host = new Host("Alpha.cs", "Beta.cs"))
            {
                // After Close the form is no longer visible, and Ctrl+Q must bring this same form
                // back.
                host.ToolWindow.Form.Close();
                Assert.False(host.ToolWindow.Form.Visible);
                // Down on Beta selects Alpha, and Gamma is then opened, so before Ctrl+Q the
                // selection is not on the first entry.
                host.Key("Beta.cs", Keys.Down);
                host.Editor.Dte.OpenFile(host.Create("Gamma.cs"));
                // Ctrl+Q is raised on the editor, not on the tool window.
                Host.Raise(host.Editor, "OnKeyDown", new KeyEventArgs(Keys.Control | Keys.Q));
                Assert.True(host.ToolWindow.Form.Visible);
                // LightBlue marks the selected entry and RGB(220, 240, 255) the others. Three
                // entries show that Gamma was listed while the window was closed, and that the
                // first entry is the selected one.
                Assert.Equal(new[] { Color.LightBlue, Color.FromArgb(220, 240, 255), Color.FromArgb(220, 240, 255) }, host.Entries.Select(e => e.BackColor));
            }
        }

        [Fact]
        public void OpeningADocumentPutsItAtTheTop()
        {
            using (var host = new Host("Alpha.cs", "Beta.cs"))
            {
                // A document opened after load moves to the top with no action in the tool window.
                host.Editor.Dte.OpenFile(host.Create("Gamma.cs"));
                Assert.Equal(new[] { "Gamma.cs", "Beta.cs", "Alpha.cs" }, host.Listed);
            }
        }

        [Fact]
        public void ClickingAFileActivatesOrReopensItAndAStaleEntrySaysOops()
        {
            using (var host = new Host("Alpha.cs", "Beta.cs"))
            {
                // Clicking the label of an open document makes it the active one.
                Host.Raise(host.Label("Alpha.cs"), "OnClick", EventArgs.Empty);
                Assert.Equal("Alpha.cs", host.Active);
                host.Close("Beta.cs");
                // Enter on the entry of a closed document reopens it. Beta is added after Alpha
                // among the open documents and moves to the top of the list.
                host.Key("Beta.cs", Keys.Enter);
                Assert.Equal(new[] { "Alpha.cs", "Beta.cs" }, host.Open);
                Assert.Equal("Beta.cs", host.Active);
                Assert.Equal(new[] { "Beta.cs", "Alpha.cs" }, host.Listed);

                // Keeps 20, the default shown in the settings fact, and picks last-used-on-top, so
                // the click moves Alpha from second place to first.
                Settings(host, "20", "radioButtonLastUsedOnTop");
                Host.Raise(host.Label("Alpha.cs"), "OnClick", EventArgs.Empty);
                Assert.Equal(new[] { "Alpha.cs", "Beta.cs" }, host.Listed);

                // Once its label text names a file that isn't open, the entry can't be resolved.
                // The click must answer with an Oops! box and leave Alpha active.
                Control stale = host.Label("Beta.cs");
                stale.Text = "Other.cs";
                Assert.StartsWith("Oops!", Host.Answer(DialogResult.OK, () => Host.Raise(stale, "OnClick", EventArgs.Empty)));
                Assert.Equal("Alpha.cs", host.Active);
            }
        }

        [Fact]
        public void RemovingAFileByItsCloseBoxOrDeleteDropsItAndClosesIt()
        {
            using (var host = new Host("Alpha.cs", "Beta.cs", "Gamma.cs"))
            {
                // Controls[2] of an entry is its close box. Index 1 is Beta, the middle of Gamma,
                // Beta, Alpha.
                Host.Raise(host.Entries[1].Controls[2], "OnClick", EventArgs.Empty);
                Assert.Equal(new[] { "Gamma.cs", "Alpha.cs" }, host.Listed);
                Assert.Equal(new[] { "Alpha.cs", "Gamma.cs" }, host.Open);
                // Delete on an entry drops it and closes its document, as the close box does.
                host.Key("Gamma.cs", Keys.Delete);
                Assert.Equal(new[] { "Alpha.cs" }, host.Listed);
                Assert.Equal(new[] { "Alpha.cs" }, host.Open);
            }
        }

        [Fact]
        public void SettingsShowTheValuesApplyAreSavedAndReadAtTheNextStart()
        {
            using (var host = new Host("Alpha.cs", "Beta.cs", "Gamma.cs"))
            {
                // Opening the panel shows the defaults: 20 files and no sorting. The second click
                // on optionButton hides the panel again before Settings opens it.
                host.Click("optionButton");
                Assert.True(Host.Get<Control>(host.Panel, "optionsPanel").Visible);
                Assert.Equal("20", Host.Get<TextBox>(host.Panel, "maxFilestextBox").Text);
                Assert.True(Host.Get<RadioButton>(host.Panel, "radioButtonNoSort").Checked);
                host.Click("optionButton");

                // With 2 files and alphabetical order, Gamma and Beta, the two newest, are kept
                // and sorted, and Alpha, the oldest, is dropped.
                Settings(host, "2", "radioButtonAlphabetical");
                Assert.False(Host.Get<Control>(host.Panel, "optionsPanel").Visible);
                Assert.Equal(new[] { "Beta.cs", "Gamma.cs" }, host.Listed);
                // The settings are saved as one comma-separated line: maxFiles first, then three
                // True/False flags.
                using (var store = Host.Store())
                using (var reader = new StreamReader(store.OpenFile("RecentlyUsedFiles.config", FileMode.Open)))
                    Assert.Equal("2,True,False,False", reader.ReadToEnd());

                // A new Editor opens Gamma, Alpha and Beta and loads the add-ins from the test's
                // base directory. Newest first, that gives Beta, Alpha, Gamma; the saved limit of
                // 2 keeps Beta and Alpha; alphabetical order gives Alpha, Beta.
                using (var next = new Editor(new[] { host.PathOf("Gamma.cs"), host.PathOf("Alpha.cs"), host.PathOf("Beta.cs") }))
                {
                    next.LoadAddIns(AppDomain.CurrentDomain.BaseDirectory);
                    var panel = (FilesListControl)next.Dte.ToolWindows.Created.Single().get_Object();
                    Assert.Equal(new[] { "Alpha.cs", "Beta.cs" }, Host.ListedIn(panel));
                    Host.Raise(Host.Get<Control>(panel, "optionButton"), "OnClick", EventArgs.Empty);
                    Assert.Equal("2", Host.Get<TextBox>(panel, "maxFilestextBox").Text);
                    Assert.True(Host.Get<RadioButton>(panel, "radioButtonAlphabetical").Checked);
                    next.Dte.ToolWindows.Created.Single().Form.Dispose();
                }
            }
        }

        [Fact]
        public void WrongMaxFilesGivesItsMessageAndCancelChangesNothing()
        {
            using (var host = new Host("Alpha.cs", "Beta.cs"))
            {
                host.Click("optionButton");
                var maxFiles = Host.Get<TextBox>(host.Panel, "maxFilestextBox");
                // A non-digit and zero are refused, each with its own message, and neither closes
                // the panel.
                maxFiles.Text = "x";
                Assert.StartsWith("Eeks! Number of files a non-digit", Host.Answer(DialogResult.OK, () => host.Click("updateButton")));
                maxFiles.Text = "0";
                Assert.StartsWith("Trying to crash it", Host.Answer(DialogResult.OK, () => host.Click("updateButton")));
                // Cancel hides the panel. Nothing was applied, so both files stay listed and no
                // config file exists.
                host.Click("cancelButton");
                Assert.False(Host.Get<Control>(host.Panel, "optionsPanel").Visible);
                Assert.Equal(2, host.Listed.Length);
                using (var store = Host.Store())
                    Assert.Empty(store.GetFileNames("RecentlyUsedFiles.config"));
            }
        }

        [Fact]
        public void RaisingMaxFilesTopsTheListUpFromOpenDocuments()
        {
            using (var host = new Host("Alpha.cs", "Beta.cs", "Gamma.cs"))
            {
                // Lowering the limit to 1 keeps only Gamma, the newest. Raising it to 2 refills
                // from the open documents and adds Alpha, not Beta, though Beta was opened later.
                Settings(host, "1", "radioButtonNoSort");
                Assert.Equal(new[] { "Gamma.cs" }, host.Listed);
                Settings(host, "2", "radioButtonNoSort");
                Assert.Equal(new[] { "Gamma.cs", "Alpha.cs" }, host.Listed);
            }
        }

        [Fact]
        public void SyncKeepsListedOpenFilesThenAddsTheOthers()
        {
            // Two documents share the name Alpha.cs in different folders, and entries show only
            // the name. The close box's Name ends with the full path, so it tells them apart:
            // a/Alpha.cs ends up third.
            using (var host = new Host("a/Alpha.cs", "Beta.cs", "Gamma.cs"))
            {
                host.Close("Beta.cs");
                host.Editor.Dte.OpenFile(host.Create("b/Alpha.cs"));
                host.Click("buttonSync");
                Assert.Equal(new[] { "Gamma.cs", "Alpha.cs", "Alpha.cs" }, host.Listed);
                Assert.EndsWith(host.PathOf("a/Alpha.cs"), host.Entries[2].Controls[2].Name);
            }
        }

        [Fact]
        public void CloseAllFilesClosesEverythingOnlyAfterYes()
        {
            using (var host = new Host("Alpha.cs", "Beta.cs"))
            {
                // The close-all button sits on the options panel. Answering No leaves both
                // documents open; only Yes closes them and empties the list.
                host.Click("optionButton");
                Assert.StartsWith("This will close all files", Host.Answer(DialogResult.No, () => host.Click("buttonCloseAll")));
                Assert.Equal(2, host.Open.Length);
                Host.Answer(DialogResult.Yes, () => host.Click("buttonCloseAll"));
                Assert.Empty(host.Open);
                Assert.Empty(host.Listed);
            }
        }

        [Fact]
        public void KeysMoveTheSelectionAndTheHelpIconListsThem()
        {
            using (var host = new Host("Alpha.cs", "Beta.cs", "Gamma.cs"))
            {
                // Gamma, the newest document, is selected at load.
                Assert.Equal(new[] { "Gamma.cs" }, Selected(host));
                host.Key("Gamma.cs", Keys.Down);
                Assert.Equal(new[] { "Beta.cs" }, Selected(host));
                host.Key("Beta.cs", Keys.Down);
                // Down on the last entry keeps it selected rather than wrapping to the top.
                host.Key("Alpha.cs", Keys.Down);
                Assert.Equal(new[] { "Alpha.cs" }, Selected(host));
                host.Key("Alpha.cs", Keys.Up);
                Assert.Equal(new[] { "Beta.cs" }, Selected(host));
                // Shift+Tab moves the selection up and Tab moves it down, as Up and Down do.
                host.Key("Beta.cs", Keys.Tab | Keys.Shift);
                Assert.Equal(new[] { "Gamma.cs" }, Selected(host));
                host.Key("Gamma.cs", Keys.Tab);
                Assert.Equal(new[] { "Beta.cs" }, Selected(host));
                // Pressing A selects Alpha, the entry whose name starts with that letter.
                host.Key("Beta.cs", Keys.A);
                Assert.Equal(new[] { "Alpha.cs" }, Selected(host));
                // The help text is the tooltip of the help picture box. It must name the Ctrl+Q
                // shortcut and the Delete key.
                string help = Host.Get<ToolTip>(host.Panel, "tooltip").GetToolTip(Host.Get<Control>(host.Panel, "pictureBoxHelp"));
                Assert.Contains("Ctrl+Q", help);
                Assert.Contains("Delete to remove file", help);
            }
        }

        [Fact]
        public void ClosingTheSolutionEmptiesTheList()
        {
            using (var host = new Host("Alpha.cs", "Beta.cs"))
            {
                // Closing the solution closes every document and empties the list.
                host.Editor.Dte.CloseSolution();
                Assert.Empty(host.Listed);
                Assert.Empty(host.Open);
            }
        }

        [Fact]
        public void ResizingLaysTheListOutInOneColumnOrWrapped()
        {
            using (var host = new Host("Alpha.cs", "Beta.cs"))
            {
                host.ToolWindow.Form.Width = 400;
                // At a form width of 400, each entry is 380 wide, 20 less than the form.
                Assert.All(host.Entries, e => Assert.Equal(380, e.Width));
                host.Click("optionButton");
                Host.Get<CheckBox>(host.Panel, "checkBoxWrapContents").Checked = true;
                host.Click("updateButton");
                // With wrapping on, every label is 140 wide.
                Assert.All(host.Entries, e => Assert.Equal(140, e.Controls[1].Width));
                host.Key("Beta.cs", Keys.Down);
                // Alpha is selected before the resize. A height of 450 keeps it; a height of 400
                // moves the selection to Beta.
                host.ToolWindow.Form.Height = 450;
                Assert.Equal(new[] { "Alpha.cs" }, Selected(host));
                host.ToolWindow.Form.Height = 400;
                Assert.Equal(new[] { "Beta.cs" }, Selected(host));
            }
        }
    }
}
