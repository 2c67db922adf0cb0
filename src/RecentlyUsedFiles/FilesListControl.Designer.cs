using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace RecentlyUsedFiles
{
    public partial class FilesListControl
    {
        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            // The container owns both tooltips, so disposing it releases them; skip this during
            // finalization, when managed objects must not be touched.
            if (disposing && (components != null))
                components.Dispose();
            // The base call disposes the child panels and their controls.
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new Container();

            this.parentTableLayoutPanel = new TableLayoutPanel();
            this.flowLayoutPanel4 = new FlowLayoutPanel();
            this.optionButton = new Button();
            this.buttonSync = new Button();
            this.pictureBoxHelp = new PictureBox();
            this.optionsPanel = new FlowLayoutPanel();
            this.sortGroupBox = new GroupBox();
            this.radioButtonAlphabetical = new RadioButton();
            this.radioButtonLastUsedOnTop = new RadioButton();
            this.radioButtonNoSort = new RadioButton();
            this.flowLayoutPanel3 = new FlowLayoutPanel();
            this.label1 = new Label();
            this.maxFilestextBox = new TextBox();
            this.flowLayoutPanel5 = new FlowLayoutPanel();
            this.checkBoxWrapContents = new CheckBox();
            this.flowLayoutPanel2 = new FlowLayoutPanel();
            this.updateButton = new Button();
            this.cancelButton = new Button();
            this.buttonCloseAll = new Button();
            this.optionButtonFlowLayoutPanel = new FlowLayoutPanel();
            this.labelHappyHolidays = new Label();
            filesFlowLayoutPanel = new FlowLayoutPanel();

            this.tooltip = new ToolTip(this.components);
            this.tooltipControls = new ToolTip(this.components);
            this.parentTableLayoutPanel.SuspendLayout();
            this.flowLayoutPanel4.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxHelp)).BeginInit();
            this.optionsPanel.SuspendLayout();
            this.sortGroupBox.SuspendLayout();
            this.flowLayoutPanel3.SuspendLayout();
            this.flowLayoutPanel5.SuspendLayout();
            this.flowLayoutPanel2.SuspendLayout();
            this.SuspendLayout();

            // 
            // parentTableLayoutPanel
            // 
            this.parentTableLayoutPanel.AutoSize = true;
            this.parentTableLayoutPanel.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            this.parentTableLayoutPanel.BackColor = System.Drawing.Color.White;
            this.parentTableLayoutPanel.ColumnCount = 1;
            this.parentTableLayoutPanel.ColumnStyles.Add(new ColumnStyle());
            this.parentTableLayoutPanel.Controls.Add(this.flowLayoutPanel4);
            this.parentTableLayoutPanel.Controls.Add(this.optionsPanel);
            this.parentTableLayoutPanel.Controls.Add(this.optionButtonFlowLayoutPanel);
            this.parentTableLayoutPanel.Controls.Add(this.labelHappyHolidays);
            this.parentTableLayoutPanel.Controls.Add(filesFlowLayoutPanel);
            this.parentTableLayoutPanel.Dock = DockStyle.Fill;
            this.parentTableLayoutPanel.Location = new System.Drawing.Point(0, 0);
            this.parentTableLayoutPanel.Name = "parentTableLayoutPanel";
            this.parentTableLayoutPanel.RowStyles.Add(new RowStyle());
            this.parentTableLayoutPanel.RowStyles.Add(new RowStyle());
            this.parentTableLayoutPanel.RowStyles.Add(new RowStyle());
            this.parentTableLayoutPanel.RowStyles.Add(new RowStyle());
            this.parentTableLayoutPanel.RowStyles.Add(new RowStyle());
            this.parentTableLayoutPanel.Size = new System.Drawing.Size(278, 671);
            this.parentTableLayoutPanel.TabIndex = 2;
            // 
            // flowLayoutPanel4
            // 
            this.flowLayoutPanel4.AutoSize = true;
            this.flowLayoutPanel4.BackColor = System.Drawing.Color.Transparent;
            this.flowLayoutPanel4.Controls.Add(this.optionButton);
            this.flowLayoutPanel4.Controls.Add(this.buttonSync);
            this.flowLayoutPanel4.Controls.Add(this.pictureBoxHelp);
            this.flowLayoutPanel4.Location = new System.Drawing.Point(3, 3);
            this.flowLayoutPanel4.Name = "flowLayoutPanel4";
            this.flowLayoutPanel4.Size = new System.Drawing.Size(195, 29);
            this.flowLayoutPanel4.TabIndex = 7;
            // 
            // optionButton
            // 
            this.optionButton.Location = new System.Drawing.Point(3, 3);
            this.optionButton.Name = "optionButton";
            this.optionButton.Size = new System.Drawing.Size(75, 23);
            this.optionButton.TabIndex = 2;
            this.optionButton.TabStop = false;
            this.optionButton.Text = "Settings";
            this.tooltip.SetToolTip(this.optionButton, "Settings");
            this.optionButton.UseVisualStyleBackColor = true;
            this.optionButton.Click += this.optionButton_Click;
            //
            // buttonSync
            //
            this.buttonSync.Location = new System.Drawing.Point(84, 3);
            this.buttonSync.Name = "buttonSync";
            this.buttonSync.Size = new System.Drawing.Size(75, 23);
            this.buttonSync.TabIndex = 6;
            this.buttonSync.TabStop = false;
            this.buttonSync.Text = "Sync";
            this.tooltip.SetToolTip(this.buttonSync, "Updates the collection of files below to reflect only the open files in the editor.");
            this.buttonSync.UseVisualStyleBackColor = true;
            this.buttonSync.Click += this.buttonSync_Click;
            // 
            // pictureBoxHelp
            // 
            this.pictureBoxHelp.Location = new System.Drawing.Point(172, 5);
            this.pictureBoxHelp.Margin = new Padding(10, 5, 3, 3);
            this.pictureBoxHelp.Name = "pictureBoxHelp";
            this.pictureBoxHelp.Size = new System.Drawing.Size(20, 20);
            this.pictureBoxHelp.TabIndex = 7;
            this.pictureBoxHelp.TabStop = false;

            // 
            // optionsPanel
            // 
            this.optionsPanel.AutoSize = true;
            this.optionsPanel.BorderStyle = BorderStyle.FixedSingle;
            this.optionsPanel.Controls.Add(this.sortGroupBox);
            this.optionsPanel.Controls.Add(this.flowLayoutPanel3);
            this.optionsPanel.Controls.Add(this.flowLayoutPanel5);
            this.optionsPanel.Controls.Add(this.flowLayoutPanel2);
            this.optionsPanel.FlowDirection = FlowDirection.TopDown;
            this.optionsPanel.Location = new System.Drawing.Point(3, 38);
            this.optionsPanel.Name = "optionsPanel";
            this.optionsPanel.Size = new System.Drawing.Size(236, 197);
            this.optionsPanel.TabIndex = 1;
            this.optionsPanel.Visible = false;
            this.optionsPanel.WrapContents = false;
            // 
            // sortGroupBox
            // 
            this.sortGroupBox.Controls.Add(this.radioButtonAlphabetical);
            this.sortGroupBox.Controls.Add(this.radioButtonLastUsedOnTop);
            this.sortGroupBox.Controls.Add(this.radioButtonNoSort);
            this.sortGroupBox.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this.sortGroupBox.Location = new System.Drawing.Point(3, 3);
            this.sortGroupBox.Name = "sortGroupBox";
            this.sortGroupBox.Size = new System.Drawing.Size(200, 85);
            this.sortGroupBox.TabIndex = 5;
            this.sortGroupBox.TabStop = false;
            this.sortGroupBox.Text = "Sort Order:";
            // 
            // radioButtonAlphabetical
            // 
            this.radioButtonAlphabetical.AutoSize = true;
            this.radioButtonAlphabetical.Location = new System.Drawing.Point(6, 40);
            this.radioButtonAlphabetical.Name = "radioButtonAlphabetical";
            this.radioButtonAlphabetical.Size = new System.Drawing.Size(83, 17);
            this.radioButtonAlphabetical.TabIndex = 2;
            this.radioButtonAlphabetical.Text = "Alphabetical";
            this.radioButtonAlphabetical.UseVisualStyleBackColor = true;
            // 
            // radioButtonLastUsedOnTop
            // 
            this.radioButtonLastUsedOnTop.AutoSize = true;
            this.radioButtonLastUsedOnTop.Location = new System.Drawing.Point(6, 63);
            this.radioButtonLastUsedOnTop.Name = "radioButtonLastUsedOnTop";
            this.radioButtonLastUsedOnTop.Size = new System.Drawing.Size(135, 17);
            this.radioButtonLastUsedOnTop.TabIndex = 1;
            this.radioButtonLastUsedOnTop.Text = "Last used file at the top";
            this.radioButtonLastUsedOnTop.UseVisualStyleBackColor = true;
            // 
            // radioButtonNoSort
            // 
            this.radioButtonNoSort.AutoSize = true;
            this.radioButtonNoSort.Checked = true;
            this.radioButtonNoSort.Location = new System.Drawing.Point(7, 20);
            this.radioButtonNoSort.Name = "radioButtonNoSort";
            this.radioButtonNoSort.Size = new System.Drawing.Size(59, 17);
            this.radioButtonNoSort.TabIndex = 0;
            this.radioButtonNoSort.TabStop = true;
            this.radioButtonNoSort.Text = "No sort";
            this.radioButtonNoSort.UseVisualStyleBackColor = true;
            // 
            // flowLayoutPanel3
            // 
            this.flowLayoutPanel3.Controls.Add(this.label1);
            this.flowLayoutPanel3.Controls.Add(this.maxFilestextBox);
            this.flowLayoutPanel3.Location = new System.Drawing.Point(3, 94);
            this.flowLayoutPanel3.Name = "flowLayoutPanel3";
            this.flowLayoutPanel3.Size = new System.Drawing.Size(168, 28);
            this.flowLayoutPanel3.TabIndex = 2;
            // 
            // label1
            // 
            this.label1.Anchor = ((AnchorStyles)(((AnchorStyles.Top | AnchorStyles.Bottom) | AnchorStyles.Left) | AnchorStyles.Right));
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(3, 0);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(54, 26);
            this.label1.TabIndex = 0;
            this.label1.Text = "Max Files:";
            this.label1.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // maxFilestextBox
            // 
            this.maxFilestextBox.Location = new System.Drawing.Point(63, 3);
            this.maxFilestextBox.MaxLength = 2;
            this.maxFilestextBox.Name = "maxFilestextBox";
            this.maxFilestextBox.Size = new System.Drawing.Size(49, 20);
            this.maxFilestextBox.TabIndex = 1;
            // 
            // flowLayoutPanel5
            // 
            this.flowLayoutPanel5.Controls.Add(this.checkBoxWrapContents);
            this.flowLayoutPanel5.Location = new System.Drawing.Point(3, 128);
            this.flowLayoutPanel5.Name = "flowLayoutPanel5";
            this.flowLayoutPanel5.Size = new System.Drawing.Size(228, 28);
            this.flowLayoutPanel5.TabIndex = 3;
            // 
            // checkBoxWrapContents
            // 
            this.checkBoxWrapContents.AutoSize = true;
            this.checkBoxWrapContents.Location = new System.Drawing.Point(3, 3);
            this.checkBoxWrapContents.Name = "checkBoxWrapContents";
            this.checkBoxWrapContents.Size = new System.Drawing.Size(225, 17);
            this.checkBoxWrapContents.TabIndex = 0;
            this.checkBoxWrapContents.Text = "Wrap Files in multiple columns on overflow";
            this.tooltip.SetToolTip(this.checkBoxWrapContents, "Optimal for horizontal docking");
            this.checkBoxWrapContents.UseVisualStyleBackColor = true;

            // 
            // flowLayoutPanel2
            // 
            this.flowLayoutPanel2.Controls.Add(this.updateButton);
            this.flowLayoutPanel2.Controls.Add(this.cancelButton);
            this.flowLayoutPanel2.Controls.Add(this.buttonCloseAll);
            this.flowLayoutPanel2.Location = new System.Drawing.Point(3, 162);
            this.flowLayoutPanel2.Name = "flowLayoutPanel2";
            this.flowLayoutPanel2.Size = new System.Drawing.Size(228, 30);
            this.flowLayoutPanel2.TabIndex = 4;
            // 
            // updateButton
            // 
            this.updateButton.Location = new System.Drawing.Point(3, 3);
            this.updateButton.Name = "updateButton";
            this.updateButton.Size = new System.Drawing.Size(54, 23);
            this.updateButton.TabIndex = 3;
            this.updateButton.Text = "OK";
            this.tooltip.SetToolTip(this.updateButton, "OK");
            this.updateButton.UseVisualStyleBackColor = true;
            this.updateButton.Click += this.updateButton_Click;
            // 
            // cancelButton
            // 
            this.cancelButton.Location = new System.Drawing.Point(63, 3);
            this.cancelButton.Name = "cancelButton";
            this.cancelButton.Size = new System.Drawing.Size(60, 23);
            this.cancelButton.TabIndex = 4;
            this.cancelButton.Text = "Cancel";
            this.tooltip.SetToolTip(this.cancelButton, "Cancel");
            this.cancelButton.UseVisualStyleBackColor = true;
            this.cancelButton.Click += this.cancelButton_Click;
            // 
            // buttonCloseAll
            // 
            this.buttonCloseAll.Location = new System.Drawing.Point(129, 3);
            this.buttonCloseAll.Name = "buttonCloseAll";
            this.buttonCloseAll.Size = new System.Drawing.Size(81, 23);
            this.buttonCloseAll.TabIndex = 5;
            this.buttonCloseAll.Text = "Close All Files";
            this.tooltip.SetToolTip(this.buttonCloseAll, "Close All Files");
            this.buttonCloseAll.UseVisualStyleBackColor = true;
            this.buttonCloseAll.Click += this.buttonCloseAll_Click;
            // 
            // optionButtonFlowLayoutPanel
            // 
            this.optionButtonFlowLayoutPanel.AutoSize = true;
            this.optionButtonFlowLayoutPanel.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            this.optionButtonFlowLayoutPanel.Dock = DockStyle.Fill;
            this.optionButtonFlowLayoutPanel.FlowDirection = FlowDirection.TopDown;
            this.optionButtonFlowLayoutPanel.Location = new System.Drawing.Point(3, 241);
            this.optionButtonFlowLayoutPanel.Name = "optionButtonFlowLayoutPanel";
            this.optionButtonFlowLayoutPanel.Size = new System.Drawing.Size(272, 1);
            this.optionButtonFlowLayoutPanel.TabIndex = 5;
            // 
            // happy holidays
            // 
            this.labelHappyHolidays.Anchor = ((AnchorStyles)(((AnchorStyles.Top | AnchorStyles.Bottom)
            | AnchorStyles.Left)
            | AnchorStyles.Right));
            this.labelHappyHolidays.BackColor = System.Drawing.Color.PeachPuff;
            this.labelHappyHolidays.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, FontStyle.Bold);
            this.labelHappyHolidays.Location = new System.Drawing.Point(3, 244);
            this.labelHappyHolidays.Name = "labelHappyHolidays";
            this.labelHappyHolidays.Size = new System.Drawing.Size(272, 20);
            this.labelHappyHolidays.TabIndex = 2;
            this.labelHappyHolidays.Text = "*** Happy Holidays !!! ***";
            this.labelHappyHolidays.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // filesFlowLayoutPanel
            // 
            filesFlowLayoutPanel.AutoSize = true;
            filesFlowLayoutPanel.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            filesFlowLayoutPanel.BackColor = Color.White;
            filesFlowLayoutPanel.Dock = DockStyle.Fill;
            filesFlowLayoutPanel.FlowDirection = FlowDirection.TopDown;
            filesFlowLayoutPanel.Location = new System.Drawing.Point(3, 267);
            filesFlowLayoutPanel.Name = "filesFlowLayoutPanel";
            filesFlowLayoutPanel.Size = new System.Drawing.Size(272, 401);
            filesFlowLayoutPanel.TabIndex = 0;

            // 
            // FilesListControl
            // 
            this.AllowDrop = true;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.AutoScroll = true;
            this.AutoSize = true;
            this.BackColor = System.Drawing.Color.White;
            this.Controls.Add(this.parentTableLayoutPanel);
            this.Location = new System.Drawing.Point(250, 100);
            this.Name = "FilesListControl";
            this.Size = new System.Drawing.Size(278, 671);
            this.parentTableLayoutPanel.ResumeLayout(false);
            this.parentTableLayoutPanel.PerformLayout();
            this.flowLayoutPanel4.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxHelp)).EndInit();
            this.optionsPanel.ResumeLayout(false);
            this.sortGroupBox.ResumeLayout(false);
            this.sortGroupBox.PerformLayout();
            this.flowLayoutPanel3.ResumeLayout(false);
            this.flowLayoutPanel3.PerformLayout();
            this.flowLayoutPanel5.ResumeLayout(false);
            this.flowLayoutPanel5.PerformLayout();
            this.flowLayoutPanel2.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion
    }
}
