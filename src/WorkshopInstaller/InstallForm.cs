/*
 * Shows a topmost "processing" notice with no window buttons while a workshop item is handled.
 * Callers take the shared instance from GetInstance and bracket the work with LoadForm and
 * UnloadForm.
 */
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace WorkshopInstaller
{
    public class InstallForm : Form
    {
        private static InstallForm instance = null;

        private Label InstallLabel;
        private System.ComponentModel.Container components = null;

        public static InstallForm GetInstance()
        {
            if (instance == null)
            {
                instance = new InstallForm();
            }

            return instance;
        }

        public void LoadForm()
        {
            this.Show();
            // Update repaints at once, so the label is drawn even if the caller keeps the UI
            // thread busy right after.
            this.Update();
        }

        public void UnloadForm()
        {
            // Hiding rather than closing keeps the shared instance usable for the next LoadForm.
            this.Hide();
        }

        public InstallForm()
        {
            this.InitializeComponent();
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
            ComponentResourceManager resources = new ComponentResourceManager(typeof(InstallForm));
            InstallLabel = new Label();
            this.SuspendLayout();
            InstallLabel.AutoSize = true;
            InstallLabel.Location = new Point(87, 29);
            InstallLabel.Margin = new Padding(2, 0, 2, 0);
            InstallLabel.Name = "InstallLabel";
            InstallLabel.Size = new Size(139, 13);
            InstallLabel.TabIndex = 0;
            InstallLabel.Text = "Processing workshop item...";
            this.AutoScaleDimensions = new SizeF(6f, 13f);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.ClientSize = new Size(319, 94);
            this.ControlBox = false;
            this.Controls.Add(InstallLabel);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.Icon = (Icon)resources.GetObject("$this.Icon");
            this.Margin = new Padding(2, 2, 2, 2);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "InstallForm";
            this.SizeGripStyle = SizeGripStyle.Hide;
            this.StartPosition = FormStartPosition.CenterScreen;
            this.Text = "Item management";
            this.TopMost = true;
            this.ResumeLayout(false);
            this.PerformLayout();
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
