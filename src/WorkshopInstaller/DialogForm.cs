/*
 * Reusable modal prompt with a header label, a read-only scrolling text box and a footer label
 * with OK and optional Cancel buttons. Callers take the shared form from GetInstance, write
 * TextStart, TextMain and TextEnd directly, call SetMode to show or hide Cancel, and read the
 * DialogResult that each button sets when pressed.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace WorkshopInstaller
{
    public class DialogForm : Form
    {
        private static DialogForm instance = null;

        private GroupBox GroupTop;
        private GroupBox groupMiddle;
        private GroupBox GroupBottom;
        public Label TextStart;
        public TextBox TextMain;
        public Label TextEnd;
        private Button ActionButton;
        private Button CancelButton;
        private System.ComponentModel.Container components = null;

        /// <summary>
        /// Creates the form on the first call and returns that same object afterwards, so text and
        /// Cancel state carry over between prompts.
        /// </summary>
        public static DialogForm GetInstance()
        {
            if (instance == null)
            {
                instance = new DialogForm();
            }

            return instance;
        }

        public DialogForm()
        {
            this.InitializeComponent();
        }

        public void InitializeForm()
        {

        }

        /// <summary>
        /// False removes the Cancel button; true puts it back, so the shared instance can offer
        /// Cancel again after a prompt without it.
        /// </summary>
        public void SetMode(bool withCancel)
        {
            if (!withCancel)
            {
                // Removal goes by the Name set in InitializeComponent; the field still holds the
                // button, which is what lets the branch below add it back.
                GroupBottom.Controls.RemoveByKey("CancelButton");
            }
            else if (!GroupBottom.Controls.Contains(CancelButton))
            {
                GroupBottom.Controls.Add(CancelButton);
            }
        }

        private void DisposeComponents()
        {
            if (components != null)
            {
                components.Dispose();
            }
        }

        private void InitializeComponent()
        {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(DialogForm));
            this.GroupTop = new GroupBox();
            this.TextStart = new Label();
            this.GroupBottom = new GroupBox();
            this.TextEnd = new Label();
            this.ActionButton = new Button();
            this.CancelButton = new Button();
            this.groupMiddle = new GroupBox();
            this.TextMain = new TextBox();
            this.GroupTop.SuspendLayout();
            this.GroupBottom.SuspendLayout();
            this.groupMiddle.SuspendLayout();
            this.SuspendLayout();
            this.GroupTop.Controls.Add(this.TextStart);
            this.GroupTop.Dock = DockStyle.Top;
            this.GroupTop.Location = new Point(7, 6);
            this.GroupTop.Name = "GroupTop";
            this.GroupTop.Size = new Size(638, 58);
            this.GroupTop.TabIndex = 1;
            this.GroupTop.TabStop = false;
            this.TextStart.Dock = DockStyle.Fill;
            this.TextStart.Location = new Point(3, 16);
            this.TextStart.Margin = new Padding(2);
            this.TextStart.Name = "TextStart";
            this.TextStart.Size = new Size(632, 39);
            this.TextStart.TabIndex = 2;
            this.TextStart.Text = "Conflicting files found:";
            this.GroupBottom.Controls.Add(this.TextEnd);
            this.GroupBottom.Controls.Add(this.ActionButton);
            this.GroupBottom.Controls.Add(this.CancelButton);
            this.GroupBottom.Dock = DockStyle.Bottom;
            this.GroupBottom.Location = new Point(7, 213);
            this.GroupBottom.Name = "GroupBottom";
            this.GroupBottom.Size = new Size(638, 70);
            this.GroupBottom.TabIndex = 0;
            this.GroupBottom.TabStop = false;
            this.TextEnd.Location = new Point(3, 16);
            this.TextEnd.Margin = new Padding(2);
            this.TextEnd.Name = "TextEnd";
            this.TextEnd.Size = new Size(350, 45);
            this.TextEnd.TabIndex = 1;
            this.TextEnd.Text = "Continue anyway? (Do this only if you know what you're doing!)";
            this.ActionButton.DialogResult = DialogResult.OK;
            this.ActionButton.Dock = DockStyle.Right;
            this.ActionButton.Location = new Point(425, 16);
            this.ActionButton.Margin = new Padding(2);
            this.ActionButton.Name = "ActionButton";
            this.ActionButton.Size = new Size(105, 51);
            this.ActionButton.TabIndex = 0;
            this.ActionButton.Text = "Ok";
            this.ActionButton.UseVisualStyleBackColor = true;
            this.ActionButton.Click += new EventHandler(this.ActionButton_Click);
            this.CancelButton.DialogResult = DialogResult.Cancel;
            this.CancelButton.Dock = DockStyle.Right;
            this.CancelButton.Location = new Point(530, 16);
            this.CancelButton.Margin = new Padding(2);
            this.CancelButton.Name = "CancelButton";
            this.CancelButton.Size = new Size(105, 51);
            this.CancelButton.TabIndex = 1;
            this.CancelButton.Text = "Cancel";
            this.CancelButton.UseVisualStyleBackColor = true;
            this.CancelButton.Click += new EventHandler(this.CancelButton_Click);
            this.groupMiddle.Controls.Add(this.TextMain);
            this.groupMiddle.Dock = DockStyle.Fill;
            this.groupMiddle.Location = new Point(7, 64);
            this.groupMiddle.Name = "groupMiddle";
            this.groupMiddle.Size = new Size(638, 149);
            this.groupMiddle.TabIndex = 2;
            this.groupMiddle.TabStop = false;
            this.TextMain.Dock = DockStyle.Fill;
            this.TextMain.Location = new Point(3, 16);
            this.TextMain.Margin = new Padding(2, 0, 2, 0);
            this.TextMain.Multiline = true;
            this.TextMain.Name = "TextMain";
            this.TextMain.ReadOnly = true;
            this.TextMain.ScrollBars = ScrollBars.Vertical;
            this.TextMain.Size = new Size(632, 130);
            this.TextMain.TabIndex = 1;
            this.AcceptButton = ActionButton;
            this.AutoScaleDimensions = new SizeF(6f, 13f);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.ClientSize = new Size(652, 289);
            this.Controls.Add(this.groupMiddle);
            this.Controls.Add(this.GroupBottom);
            this.Controls.Add(this.GroupTop);
            this.Icon = (Icon)resources.GetObject("$this.Icon");
            this.Margin = new Padding(2);
            this.Name = "DialogForm";
            this.Padding = new Padding(7, 6, 7, 6);
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.SizeGripStyle = SizeGripStyle.Hide;
            this.StartPosition = FormStartPosition.CenterScreen;
            this.GroupTop.ResumeLayout(false);
            this.GroupBottom.ResumeLayout(false);
            this.groupMiddle.ResumeLayout(false);
            this.groupMiddle.PerformLayout();
            this.ResumeLayout(false);
        }

        private void ActionButton_Click(object sender, EventArgs e)
        {

        }

        private void CancelButton_Click(object sender, EventArgs e)
        {

        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                try
                {
                    this.DisposeComponents();
                }
                finally
                {
                    // Runs in finally so the base form is disposed even if disposing the container
                    // throws.
                    base.Dispose(true);
                }
            }
            else
            {
                base.Dispose(false);
            }
        }
    }
}
