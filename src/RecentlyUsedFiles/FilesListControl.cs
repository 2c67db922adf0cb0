/*
 * Shows a list of files as rows inside a scrolling or wrapping panel, and reports user actions on
 * them through events for the host to handle. ShowFiles and SyncFiles reuse, add or dispose rows
 * so that each row matches an entry of the given list, and UpdateFileControl rewrites each row's
 * text, index and path. Each row is a TableLayoutPanel whose Controls hold, in order, a logo
 * PictureBox, a SelectableLabel and a close PictureBox, and most methods cast by those positions.
 * The selected row is marked by the label's Tag being "selected" (others "none"), and keyboard,
 * mouse and repaint code all read and write that shared marker. Clicks, deletes, option changes,
 * Close All and Sync are passed out as events rather than acted on here.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Timers;

namespace RecentlyUsedFiles
{
    public partial class FilesListControl : UserControl
    {
        #region Variables

        /// <summary>
        /// Font given to every file label that AddFileItem creates.
        /// </summary>
        private Font font = new Font(FontFamily.GenericSansSerif, 9.8f);
        private IContainer components;
        private FlowLayoutPanel filesFlowLayoutPanel;
        private FlowLayoutPanel optionButtonFlowLayoutPanel;
        private TableLayoutPanel parentTableLayoutPanel;
        /// <summary>
        /// Normal fill of a file row; hover and keyboard highlight swap it for LightBlue and
        /// restore it afterwards.
        /// </summary>
        private Color DefaultPanelBackgroundColor = Color.FromArgb(255, 220, 240, 255);
        private FlowLayoutPanel optionsPanel;
        private Label label1;
        private TextBox maxFilestextBox;
        private FlowLayoutPanel flowLayoutPanel3;
        private Button optionButton;
        private Button updateButton;
        private FlowLayoutPanel flowLayoutPanel2;
        private Button cancelButton;
        private Button buttonCloseAll;
        private FlowLayoutPanel flowLayoutPanel4;
        private Button buttonSync;
        private GroupBox sortGroupBox;
        private RadioButton radioButtonAlphabetical;
        private RadioButton radioButtonLastUsedOnTop;
        private RadioButton radioButtonNoSort;
        private ToolTip tooltip;
        private ToolTip tooltipControls;
        private Label labelHappyHolidays;
        private FlowLayoutPanel flowLayoutPanel5;
        private CheckBox checkBoxWrapContents;
        private PictureBox pictureBoxHelp;

        /// <summary>
        /// True while SyncFiles is rebuilding the rows, so that a ShowFiles call made with
        /// afterResize set returns without touching them.
        /// </summary>
        private bool whileSyncingItems;
        /// <summary>
        /// Shown as the help icon's tooltip; the keys it lists are the ones handled in
        /// fileButton_KeyDown.
        /// </summary>
        private readonly string KeyboardShortcutsText = "Keyboard Shortcuts: \n\n 1. Ctrl+Q to activate Recently Used Files \n 2. Up-Down arrow keys to navigate between files \n 3. Alternatively Tab and Shift+Tab to navigate between files \n 4. Type the first character of the file to navigate to that file \n 5. Enter or Space to select file \n 6. Delete to remove file from here and also close in editor";

        #endregion

        /// <summary>
        /// Builds the designer layout, then adds the help icon and its tooltip, which the designer
        /// code does not set.
        /// </summary>
        public FilesListControl()
        {
            this.InitializeComponent();
            this.pictureBoxHelp.Image = Images.question;
            this.tooltip.SetToolTip(this.pictureBoxHelp, KeyboardShortcutsText);

            // The holiday banner is visible from December 24 to December 31 inclusive on the local
            // clock, and hidden on every other day.
            if (DateTime.Now.Date.Month == 12 && DateTime.Now.Date.Day >= 24 && DateTime.Now.Date.Day <= 31)
                this.labelHappyHolidays.Visible = true;
            else
                this.labelHappyHolidays.Visible = false;
        }

        #region Events

        public event EventHandler<FileClickedEventArgs> FileClicked;
        public event EventHandler<FileRemovedEventArgs> FileRemoved;
        public event EventHandler<OptionsUpdatedEventArgs> OptionsUpdated;
        public event EventHandler ShowOptionsClicked;
        public event EventHandler CloseAllClicked;
        public event EventHandler SyncClicked;

        #endregion

        /// <summary>
        /// Declines every dialog key without calling the base, so container navigation does not
        /// consume keys such as Tab and the arrows here; they stay available to fileButton_KeyDown
        /// on the focused label.
        /// </summary>
        protected override bool ProcessDialogKey(Keys keyData)
        {
            return false;
        }

        /// <summary>
        /// Lays out the panel for the chosen mode and then makes the rows match files; any
        /// exception from the sync is shown to the user rather than thrown.
        /// </summary>
        internal void ShowFiles(List<FileInfo> files, int windowHeight, int windowWidth, bool wrapFiles, bool afterResize = false)
        {
            // A resize that arrives while a sync is still in progress is dropped, so the row
            // collection is not walked by two passes at once.
            if (afterResize && this.whileSyncingItems)
                return;

            //It needs to be wrapped in flow panel if resized. Possible issue while using while using margins
            if (wrapFiles)
            {
                // ResizeWrap(150, 150) sets the files panel to 0 by 0 before the sync; the real
                // size is applied afterwards from the window dimensions.
                this.ResizeWrap(150, 150);
            }
            else
            {
                this.SetScroll();
            }

            try
            {
                // processResize is true, so every row's width is recomputed for the current width
                // and mode as well as its text.
                this.SyncFiles(files, true, windowWidth, wrapFiles); //reset
                if (wrapFiles)
                {
                    // For example a window 600 high and 400 wide leaves the files panel 250 wide
                    // and 450 high.
                    this.ResizeWrap(windowHeight, windowWidth);
                }
            }
            catch (Exception ex)
            {
                System.Windows.Forms.MessageBox.Show(ex.Message + "\n\n Please click the Sync button to get your dashboard in sync.", "Recently Used Files");
            }
        }

        /// <summary>
        /// Disposes every existing row and builds one new row for each file, in list order.
        /// </summary>
        private void FullRefreshControls(List<FileInfo> files, int windowWidth, bool wrapFiles)
        {
            this.DisposeCurrentControls();

            for (int count = 0; count < files.Count; count++)
            {
                this.AddFileItem(files, count, windowWidth, wrapFiles);
            }
        }

        /// <summary>
        /// Reconciles the row count with files.Count, then rewrites each row so that row i shows
        /// files[i].
        /// </summary>
        private void SyncFiles(List<FileInfo> files, bool processResize, int windowWidth, bool wrapFiles)
        {
            this.whileSyncingItems = true;
            // Positive diff means surplus rows, negative means rows are missing; zero leaves the
            // count as it is.
            var controlCount = filesFlowLayoutPanel.Controls.Count;
            var diff = controlCount - files.Count;

            if (diff > 0)
            {
                // Surplus rows are disposed from the end backwards; disposing a control takes it
                // out of its parent's Controls, and walking downwards keeps the lower indices
                // valid. With 5 rows and 3 files, rows 4 and then 3 are disposed.
                for (var count = controlCount - 1; count >= controlCount - diff; count--)
                {
                    var currentControl = filesFlowLayoutPanel.Controls[count];
                    this.DisposeControl(currentControl);
                }
            }
            else if (diff < 0)
            {
                // The new rows are built from files[0] onwards, but their content is replaced in
                // the loop below; with 2 rows and 5 files, 3 rows are added and then rows 0 to 4
                // are rewritten from files 0 to 4.
                for (var count = 0; count < (-1 * diff); count++)
                {
                    this.AddFileItem(files, count, windowWidth, wrapFiles);
                }
            }

            for (int count = 0; count < files.Count; count++)
                this.UpdateFileControl(files, count, processResize, windowWidth, wrapFiles);

            this.whileSyncingItems = false;
        }

        /// <summary>
        /// Rewrites the row at index count from files[count]; the row must already exist and must
        /// hold the logo, label and close controls in that order.
        /// </summary>
        private void UpdateFileControl(List<FileInfo> files, int count, bool processResize, int windowWidth, bool wrapFiles)
        {
            var parentControl = (TableLayoutPanel)(filesFlowLayoutPanel.Controls[count]);
            var fileButton = (SelectableLabel)parentControl.Controls[1];
            var deleteButton = (PictureBox)parentControl.Controls[2];

            if (processResize)
            {
                if (!wrapFiles)
                {
                    // A width of zero or less leaves the row's current width unchanged; a positive
                    // one keeps a 20 pixel margin, so 300 gives 280.
                    if (windowWidth > 0)
                        parentControl.Width = windowWidth - 20;
                    parentControl.AutoSize = false;
                }
                else
                {
                    parentControl.AutoSize = true;
                }

                // Label width: 140 when wrapping, 150 when the window is narrower than 100,
                // otherwise windowWidth minus 64, so 300 gives 236.
                fileButton.Width = wrapFiles ? 140 : (windowWidth < 100 ? 150 : windowWidth - 64);
            }

            // Every row is reset to unselected, and only row 0 is selected again below, so after a
            // sync the first file holds the selection.
            fileButton.Tag = "none";
            fileButton.Text = files[count].Name;
            // The label's Name is its row index as text; FileClicked reports it, and the Delete
            // key and GetSelectedControl read it back.
            fileButton.Name = count.ToString();
            fileButton.TabIndex = count;
            this.tooltipControls.SetToolTip(fileButton, files[count].Path);

            this.tooltipControls.SetToolTip(deleteButton, "Close");
            // The close icon's Name packs the index and the full path around the "@%#" separator,
            // and RemoveFile splits them apart again.
            deleteButton.Name = count.ToString() + "@%#" + files[count].Path;

            if (count == 0)
            {
                fileButton.Tag = "selected";
                fileButton.Select();
            }
        }

        /// <summary>
        /// Runs from the last row down to index 0, because each dispose removes the row from the
        /// collection being walked.
        /// </summary>
        private void DisposeCurrentControls()
        {
            for (int count = filesFlowLayoutPanel.Controls.Count - 1; count >= 0; count--)
            {
                var currentControl = filesFlowLayoutPanel.Controls[count];
                this.DisposeControl(currentControl);
            }
        }

        /// <summary>
        /// Detaches the handlers that AddFileItem attached, clears the tooltips and images of the
        /// row's controls, and then disposes the row.
        /// </summary>
        private void DisposeControl(Control currentControl)
        {
            var fileButton = ((SelectableLabel)(currentControl.Controls[1]));
            fileButton.MouseEnter -= this.fileButton_MouseEnter;
            fileButton.MouseLeave -= this.fileButton_MouseLeave;
            fileButton.Click -= this.FileButton_Click;
            fileButton.KeyDown -= this.fileButton_KeyDown;
            this.tooltipControls.SetToolTip(fileButton, null);

            ((PictureBox)(currentControl.Controls[0])).Image = null;
            ((PictureBox)(currentControl.Controls[2])).Image = null;
            ((PictureBox)(currentControl.Controls[2])).MouseEnter -= this.removeBox_MouseEnter;
            ((PictureBox)(currentControl.Controls[2])).MouseLeave -= this.removeBox_MouseLeave;
            ((PictureBox)(currentControl.Controls[2])).Click -= this.RemoveButton_Click;
            this.tooltipControls.SetToolTip(((PictureBox)(currentControl.Controls[2])), null);

            // The Paint handler is attached to the row itself rather than to a child, so it is
            // detached here separately.
            currentControl.Paint -= this.buttonPanel_Paint;
            currentControl.Dispose();
        }

        /// <summary>
        /// Focuses the row whose label is tagged "selected" and paints it LightBlue, resetting
        /// every other row to the normal fill.
        /// </summary>
        internal void SelectFile()
        {
            foreach (var filelabel in filesFlowLayoutPanel.Controls)
            {
                var fileButton = ((SelectableLabel)((TableLayoutPanel)filelabel).Controls[1]);

                if (fileButton.Tag.ToString() == "selected")
                {
                    fileButton.Select();
                    fileButton.Parent.BackColor = Color.LightBlue;
                }
                else
                    fileButton.Parent.BackColor = this.DefaultPanelBackgroundColor;
            }

            // The repaint runs buttonPanel_Paint for every row, which draws the border of the
            // selected row.
            this.Refresh();
        }

        /// <summary>
        /// Builds a row from a FlowLayoutPanel holding two Buttons, which differs from the logo,
        /// label and close layout that UpdateFileControl and DisposeControl cast into.
        /// </summary>
        private void AddFileItemOld(List<FileInfo> files, int count)
        {
            FlowLayoutPanel filePanel = new FlowLayoutPanel();
            filePanel.Height = 30;

            Button fileButton = new Button();
            fileButton.Width = 150;
            fileButton.Height = 28;
            fileButton.Click += this.FileButton_Click;

            string fileButtonText = files[count].Name;
            // Names of 24 characters or more are cut to their first 24 characters plus "...", so a
            // 30 character name shows 27 characters.
            fileButton.Text = fileButtonText.Length >= 24 ? fileButtonText.Substring(0, 24) + "..." : fileButtonText;
            fileButton.TextAlign = ContentAlignment.MiddleLeft;
            fileButton.Name = count.ToString();
            fileButton.TabIndex = count;
            fileButton.UseVisualStyleBackColor = true;

            if (count == 0)
                fileButton.Select();

            ToolTip tooltip = new ToolTip();
            tooltip.SetToolTip(fileButton, files[count].Path);

            Button deleteButton = new Button();
            deleteButton.Text = "x";
            deleteButton.Name = count.ToString() + "@%#" + files[count].Path;
            fileButton.TextAlign = ContentAlignment.MiddleCenter;
            deleteButton.Width = 28;
            deleteButton.Height = 28;
            deleteButton.Click += this.RemoveButton_Click;
            deleteButton.TabStop = false;
            deleteButton.UseVisualStyleBackColor = true;

            filePanel.Controls.Add(fileButton);
            filePanel.Controls.Add(deleteButton);
            filesFlowLayoutPanel.Controls.Add(filePanel);
        }

        /// <summary>
        /// Appends one row for files[count] at the end of the files panel and wires its mouse,
        /// click and key handlers.
        /// </summary>
        private void AddFileItem(List<FileInfo> files, int count, int windowWidth, bool wrapFiles)
        {
            TableLayoutPanel filePanel = new TableLayoutPanel();
            Padding padding = new Padding(1);
            filePanel.ColumnCount = 3;
            filePanel.Height = 26;

            filePanel.BackColor = this.DefaultPanelBackgroundColor;
            filePanel.Paint += this.buttonPanel_Paint;

            // In wrap mode, or when the width is not yet known, the row keeps its default width.
            if (!wrapFiles && windowWidth > 0)
                filePanel.Width = windowWidth - 20;

            SelectableLabel fileButton = new SelectableLabel();
            fileButton.FlatStyle = FlatStyle.Standard;
            fileButton.AutoEllipsis = true;
            fileButton.Margin = padding;
            fileButton.Tag = "none";

            // Same width rule as in UpdateFileControl, so a new row and a rewritten row come out
            // equally wide.
            fileButton.Width = wrapFiles ? 140 : (windowWidth < 100 ? 150 : windowWidth - 64);
            fileButton.Height = 20;
            fileButton.ImageAlign = ContentAlignment.MiddleCenter;

            fileButton.Click += this.FileButton_Click;
            fileButton.KeyDown += this.fileButton_KeyDown;

            fileButton.MouseEnter += this.fileButton_MouseEnter;
            fileButton.MouseLeave += this.fileButton_MouseLeave;

            fileButton.TextAlign = ContentAlignment.MiddleLeft;
            fileButton.Font = font;
            fileButton.Text = files[count].Name;
            fileButton.Name = count.ToString();
            fileButton.TabIndex = count;
            // Anchoring to none centres the label in its table cell.
            fileButton.Anchor = AnchorStyles.None;

            this.tooltipControls.SetToolTip(fileButton, files[count].Path);

            PictureBox fileLogoBox = new PictureBox();
            fileLogoBox.Height = 20;
            fileLogoBox.Width = 18;
            fileLogoBox.Image = Images.file;
            fileLogoBox.Margin = padding;

            PictureBox deleteBox = new PictureBox();
            deleteBox.Height = 20;
            deleteBox.Width = 20;
            deleteBox.Image = Images.cross;
            deleteBox.Margin = padding;

            this.tooltipControls.SetToolTip(deleteBox, "Close");

            deleteBox.Click += this.RemoveButton_Click;
            deleteBox.TabStop = false;
            deleteBox.AutoSize = false;
            deleteBox.Anchor = AnchorStyles.None;
            // Same index, separator and path format as in UpdateFileControl; RemoveFile depends on
            // it.
            deleteBox.Name = count.ToString() + "@%#" + files[count].Path;
            deleteBox.MouseEnter += this.removeBox_MouseEnter;
            deleteBox.MouseLeave += this.removeBox_MouseLeave;

            // The order of these three adds sets the indices 0, 1 and 2 that every other method
            // uses to find the logo, the label and the close icon.
            filePanel.Controls.Add(fileLogoBox);
            filePanel.Controls.Add(fileButton);
            filePanel.Controls.Add(deleteBox);
            filesFlowLayoutPanel.Controls.Add(filePanel);

            // The first row added is marked and focused as the current selection.
            if (count == 0)
            {
                fileButton.Tag = "selected";
                fileButton.Select();
            }
        }

        /// <summary>
        /// Draws a CornflowerBlue border around a row that is highlighted LightBlue or holds the
        /// selection tag; any other row gets no border.
        /// </summary>
        private void buttonPanel_Paint(object sender, PaintEventArgs e)
        {
            var fileButton = ((SelectableLabel)((TableLayoutPanel)sender).Controls[1]);
            if (((TableLayoutPanel)sender).BackColor == Color.LightBlue || fileButton.Tag.ToString() == "selected")
                ControlPaint.DrawBorder(e.Graphics, ((TableLayoutPanel)sender).DisplayRectangle, Color.CornflowerBlue, ButtonBorderStyle.Solid);
            else
                ((TableLayoutPanel)sender).BorderStyle = BorderStyle.None;
        }

        private void fileButton_MouseLeave(object sender, EventArgs e)
        {
            this.SetBlueNavigation((SelectableLabel)sender, false);
        }

        private void fileButton_MouseEnter(object sender, EventArgs e)
        {
            this.SetBlueNavigation((SelectableLabel)sender, true);
        }

        private void removeBox_MouseEnter(object sender, EventArgs e)
        {
            this.SetBlueNavigation((PictureBox)sender, true);
        }

        private void removeBox_MouseLeave(object sender, EventArgs e)
        {
            this.SetBlueNavigation((PictureBox)sender, false);
        }

        /// <summary>
        /// Highlights or restores the row that contains the given label or icon, and shows the hand
        /// cursor over the whole control while highlighted.
        /// </summary>
        private void SetBlueNavigation(Control label, bool set)
        {
            label.Parent.BackColor = set ? Color.LightBlue : this.DefaultPanelBackgroundColor;
            this.Cursor = set ? Cursors.Hand : Cursors.Arrow;
        }

        /// <summary>
        /// List mode: the outer table is undocked and the files panel grows with its rows, so the
        /// outer table's scroll bars do the scrolling.
        /// </summary>
        private void SetScroll()
        {
            this.parentTableLayoutPanel.Dock = DockStyle.None;
            filesFlowLayoutPanel.AutoSize = true;
            filesFlowLayoutPanel.AutoScroll = false;
            this.parentTableLayoutPanel.VerticalScroll.Enabled = true;
            this.parentTableLayoutPanel.HorizontalScroll.Enabled = true;
        }

        /// <summary>
        /// Wrap mode: the files panel gets a fixed size 150 pixels smaller in each direction than
        /// the given size and scrolls its own rows, while the outer table fills the control with
        /// its scroll bars off.
        /// </summary>
        public void ResizeWrap(int windowHeight, int windowWidth)
        {
            filesFlowLayoutPanel.AutoSize = false;
            filesFlowLayoutPanel.AutoScroll = true;
            filesFlowLayoutPanel.Width = windowWidth - 150;
            filesFlowLayoutPanel.Height = windowHeight - 150;

            this.parentTableLayoutPanel.Dock = DockStyle.Fill;

            this.parentTableLayoutPanel.VerticalScroll.Enabled = false;
            this.parentTableLayoutPanel.HorizontalScroll.Enabled = false;
        }

        /// <summary>
        /// Keyboard handling for a focused file label; each case maps to one of the shortcuts in
        /// KeyboardShortcutsText.
        /// </summary>
        private void fileButton_KeyDown(object sender, KeyEventArgs e)
        {
            switch (e.KeyCode)
            {
                case Keys.Up:
                    this.SelectAnotherFile(sender, true);
                    break;

                case Keys.Down:
                    this.SelectAnotherFile(sender, false);
                    break;

                case Keys.Delete:
                    // The row index of the deleted file, taken from the label's Name before the
                    // removal is raised.
                    int countSelected = Convert.ToInt32(((SelectableLabel)sender).Name);
                    this.RemoveFile((PictureBox)((SelectableLabel)sender).Parent.Controls[2]);

                    // When the handler has left more rows than that index, the selection moves
                    // from row 0 to the row now at that index; with rows 0 to 3 left after
                    // deleting index 2, row 2 is selected. Deleting the last row leaves the
                    // selection where it is.
                    if (this.filesFlowLayoutPanel.Controls.Count > countSelected)
                    {
                        ((SelectableLabel)this.filesFlowLayoutPanel.Controls[0].Controls[1]).Tag = "none";
                        ((SelectableLabel)this.filesFlowLayoutPanel.Controls[countSelected].Controls[1]).Tag = "selected";
                        ((SelectableLabel)this.filesFlowLayoutPanel.Controls[countSelected].Controls[1]).Select();
                    }

                    this.SelectFile();
                    this.Focus();
                    break;

                case Keys.Tab:
                    // Shift+Tab moves up and Tab moves down; the tab character is not a letter, so
                    // this goes through the direction branch of SelectAnotherFile.
                    if (e.Shift)
                        this.SelectAnotherFile(sender, true, '\t');
                    else
                        this.SelectAnotherFile(sender, false, '\t');
                    break;

                case Keys.Enter:
                case Keys.Space:
                    this.FileSelected((SelectableLabel)sender);
                    break;

                default:
                    // Letter keys jump by first character; KeyValue is the upper case letter code
                    // and the match ignores case.
                    if (e.KeyCode >= Keys.A && e.KeyCode <= Keys.Z)
                    {
                        this.SelectAnotherFile(sender, false, (char)e.KeyValue);
                    }
                    break;
            }
        }

        /// <summary>
        /// Moves the selection through GetSelectedControl, then takes the highlight off the row
        /// that held the selection and puts it on the new one.
        /// </summary>
        private void SelectAnotherFile(object sender, bool up, char charToGoTo = '\t')
        {
            SelectableLabel previous = null;
            SelectableLabel current = null;

            if (char.IsLetter(charToGoTo))
            {
                // In letter mode the direction is always forward from the current label.
                current = GetSelectedControl((SelectableLabel)sender, 1, out previous, charToGoTo);
            }
            else
            {
                current = GetSelectedControl((SelectableLabel)sender, up ? -1 : 1, out  previous);
            }

            if (previous != null)
                this.SetBlueNavigation(previous, false);

            if (current != null)
                this.SetBlueNavigation(current, true);
        }

        /// <summary>
        /// Walks every row beside sender's row once, resets the tags and marks and focuses the new
        /// target, returning it or null. previousSelected gets the row that held "selected" on
        /// entry. Down moves to the next row and stays on the last; up moves to the row before and
        /// stays on the first. In letter mode the first match after sender is chosen, wrapping to
        /// the top if needed.
        /// </summary>
        private static SelectableLabel GetSelectedControl(SelectableLabel sender, int position, out SelectableLabel previousSelected, char charToGoTo = '\n')
        {
            SelectableLabel currentlySelected = null;
            previousSelected = null;

            var controls = sender.Parent.Parent.Controls;

            var justSetSelected = false;
            var gotToMiddleOfControlList = false;
            var shouldGoToCharInText = char.IsLetter(charToGoTo);

            for (int count = 0; count < controls.Count; count++)
            {
                SelectableLabel currentControl = (SelectableLabel)controls[count].Controls[1];

                // The tag is read before this pass changes it, so previousSelected reflects the
                // state on entry.
                if (currentControl.Tag.ToString() == "selected")
                {
                    previousSelected = currentControl;
                }

                // Set on the previous iteration when sender's row was reached while moving down,
                // so this row, the next one, becomes the selection.
                if (justSetSelected)
                {
                    currentlySelected = currentControl;
                    currentControl.Tag = "selected";
                    currentControl.Select();
                    justSetSelected = false;
                }
                else
                {
                    currentControl.Tag = "none";

                    if (shouldGoToCharInText)
                    {
                        // Only rows after sender's row are eligible here, and only the first match
                        // counts.
                        if (gotToMiddleOfControlList && currentlySelected == null &&
                            currentControl.Text.StartsWith(charToGoTo.ToString(), StringComparison.OrdinalIgnoreCase))
                        {
                            currentlySelected = currentControl;
                            currentControl.Tag = "selected";
                            currentControl.Select();
                        }
                    }

                    if (currentControl.Name == sender.Name)
                    {
                        if (shouldGoToCharInText)
                        {
                            gotToMiddleOfControlList = true;
                        }
                        else
                        {
                            switch (position)
                            {
                                case 1: //down
                                    if (count != controls.Count - 1)
                                        justSetSelected = true;
                                    else
                                    {
                                        currentlySelected = currentControl;
                                        currentControl.Tag = "selected";
                                        currentControl.Select();
                                    }
                                    break;

                                case -1: //up
                                    if (count > 0)
                                    {
                                        // The row before sender was already reset to "none"
                                        // earlier in the pass and is marked again here.
                                        var previousControl = (SelectableLabel)controls[count - 1].Controls[1];
                                        currentlySelected = previousControl;
                                        previousControl.Tag = "selected";
                                        previousControl.Select();
                                    }
                                    else
                                    {
                                        currentlySelected = currentControl;
                                        currentControl.Tag = "selected";
                                        currentControl.Select();
                                    }
                                    break;
                            }
                        }
                    }
                }

                // Each row is repainted so that buttonPanel_Paint adds or drops its border to
                // match the new tag.
                controls[count].Refresh();
            }

            // Wrap-around for letter mode: scans from the top and takes the first match, stopping
            // at sender's row if that comes first. With rows "a.cs", "b.cs", "app.cs" and sender
            // at index 2, 'A' finds nothing after it and selects "a.cs"; with no match at all,
            // sender keeps the selection.
            if (shouldGoToCharInText && currentlySelected == null)
            {
                if (gotToMiddleOfControlList)
                {
                    for (int count = 0; count < controls.Count; count++)
                    {
                        SelectableLabel currentControl = (SelectableLabel)controls[count].Controls[1];
                        if (currentControl.Text.StartsWith(charToGoTo.ToString(), StringComparison.OrdinalIgnoreCase))
                        {
                            currentlySelected = currentControl;
                            currentControl.Tag = "selected";
                            currentControl.Select();
                            break;
                        }
                        else if (currentControl.Name == sender.Name && currentlySelected == null)
                        {
                            currentlySelected = currentControl;
                            currentControl.Tag = "selected";
                            currentControl.Select();
                            break;
                        }
                    }
                }
            }
            return currentlySelected;
        }

        internal static void ShowMessage(string message)
        {
            System.Windows.Forms.MessageBox.Show(message, "Recently Used Files");
        }

        /// <summary>
        /// Toggles the options panel; when opening, it first loads the current settings into the
        /// inputs.
        /// </summary>
        internal void ShowOptions(int maxFiles, bool setSorted, bool reorderOnFetch, bool wrapFiles)
        {
            if (!this.optionsPanel.Visible)
            {
                this.maxFilestextBox.Text = maxFiles.ToString();

                // Alphabetical wins over last-used-on-top when both flags are set; with neither
                // set, No sort is checked.
                if (setSorted)
                    this.radioButtonAlphabetical.Checked = true;
                else if (reorderOnFetch)
                    this.radioButtonLastUsedOnTop.Checked = true;
                else
                    this.radioButtonNoSort.Checked = true;

                this.checkBoxWrapContents.Checked = wrapFiles;

                this.optionsPanel.Visible = true;
            }
            else
            {
                this.optionsPanel.Visible = false;
            }
        }

        private void RemoveButton_Click(object sender, EventArgs e)
        {
            this.RemoveFile((PictureBox)sender);
        }

        /// <summary>
        /// Splits the close icon's Name into the row index and the path and raises FileRemoved with
        /// them; a failure in the split or in the handler is shown as a message.
        /// </summary>
        private void RemoveFile(PictureBox sender)
        {
            try
            {
                string[] fileName = sender.Name.Split(new string[] { "@%#" }, StringSplitOptions.None);
                this.FileRemoved(this, new FileRemovedEventArgs(fileName[0], fileName[1]));
            }
            catch (Exception)
            {
                System.Windows.Forms.MessageBox.Show("There was an error removing the file.\n\n Please click the Sync button to get your dashboard in sync.", "Recently Used Files");
            }
        }

        /// <summary>
        /// Makes fileButton the only selected row, then raises FileClicked with the label's Name,
        /// its row index, and its Text, the file name.
        /// </summary>
        private void FileSelected(Control fileButton)
        {
            var controls = fileButton.Parent.Parent.Controls;

            for (int count = 0; count < controls.Count; count++)
            {
                var currentlabel = (SelectableLabel)controls[count].Controls[1];
                var currentTag = currentlabel.Tag.ToString();
                currentlabel.Tag = "none";
                // Only the row that held the selection is repainted, which removes its border.
                if (currentTag == "selected")
                    controls[count].Refresh();
            }

            fileButton.Tag = "selected";
            fileButton.Select();
            // Restores the normal fill of the clicked row, which hover had turned LightBlue.
            fileButton.Parent.BackColor = this.DefaultPanelBackgroundColor;

            try
            {
                // An exception from the handler, such as for a file that no longer opens, is shown
                // as a warning instead of being thrown.
                FileClicked(this, new FileClickedEventArgs(fileButton.Name, fileButton.Text));
            }
            catch (Exception ex)
            {
                System.Windows.Forms.MessageBox.Show("The file does not exist at the original location. It may have been moved, deleted or renamed.\n\n Please click the Sync button to get your dashboard completely in sync with the editor.\n\n" + ex.Message, "Recently Used Files", MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
        }

        private void FileButton_Click(object sender, EventArgs e)
        {
            this.FileSelected((SelectableLabel)sender);
        }

        private void optionButton_Click(object sender, EventArgs e)
        {
            this.ShowOptionsClicked(sender, e);
        }

        /// <summary>
        /// Validates the max files text and, only when it is a positive integer, raises
        /// OptionsUpdated with it and the sort and wrap choices.
        /// </summary>
        private void updateButton_Click(object sender, EventArgs e)
        {
            try
            {
                int maxFiles;
                // The designer limits the box to 2 characters, so an accepted value lies between 1
                // and 99.
                if (!int.TryParse(this.maxFilestextBox.Text, out maxFiles))
                    System.Windows.Forms.MessageBox.Show("Eeks! Number of files a non-digit!! Only numbers please!", "Recently Used Files");
                else if (maxFiles <= 0)
                    System.Windows.Forms.MessageBox.Show("Trying to crash it, aren't you? Only positive numbers please!", "Recently Used Files");
                else
                {
                    var setSorted = this.radioButtonAlphabetical.Checked;
                    var reorderOnFetch = this.radioButtonLastUsedOnTop.Checked;
                    var wrapFiles = this.checkBoxWrapContents.Checked;
                    //call the optionsupdated method

                    this.OptionsUpdated(this, new OptionsUpdatedEventArgs(maxFiles, setSorted, reorderOnFetch, wrapFiles));
                    // The panel is hidden only once the event has returned without an exception;
                    // otherwise it stays open and the message is shown.
                    this.optionsPanel.Visible = false;
                }
            }
            catch (Exception ex)
            {
                System.Windows.Forms.MessageBox.Show(ex.Message, "Recently Used Files");
            }
        }

        /// <summary>
        /// Hides the panel without raising anything, so the edited fields are not applied.
        /// </summary>
        private void cancelButton_Click(object sender, EventArgs e)
        {
            this.optionsPanel.Visible = false;
        }

        private void buttonCloseAll_Click(object sender, EventArgs e)
        {
            // Close All is raised only after the user answers Yes; any other answer leaves both
            // the files and the panel untouched.
            var confirmResult = System.Windows.Forms.MessageBox.Show("This will close all files from visual studio editor as well as from add-in. Continue?", "Recently Used Files", MessageBoxButtons.YesNo);
            if (confirmResult == DialogResult.Yes)
            {
                this.CloseAllClicked(sender, e);
                this.optionsPanel.Visible = false;
            }
        }

        /// <summary>
        /// Passes the click straight on; the host is expected to call ShowFiles with the files it
        /// currently has open.
        /// </summary>
        private void buttonSync_Click(object sender, EventArgs e)
        {
            this.SyncClicked(sender, e);
        }
    }
}
