/*
 * Shows load progress while GameManagerApi loads items on a BackgroundWorker, then hands off to
 * ManagerForm. InitializeForm wires and starts the worker; each SetLoading call raises a progress
 * event whose handler recomputes the bar and label from values read at fixed offsets in the
 * GameManagerApi instance. When the worker finishes, the form writes a byte in that instance and
 * either opens ManagerForm modally or refreshes its grid if it is already showing.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace WorkshopInstaller
{
    public class LoadingForm : Form
    {
        public BackgroundWorker m_pBckWorker;

        private static LoadingForm instance = null;

        private Label LoadingLabel;
        private ProgressBar LoadingProgress;
        private System.ComponentModel.Container components = null;

        public static LoadingForm GetInstance()
        {
            if (instance == null)
            {
                instance = new LoadingForm();
            }

            return instance;
        }

        public LoadingForm()
        {
            this.InitializeComponent();
        }

        /// <summary>
        /// The worker starts before GameManagerApi.Start, so LoadItems can run on the worker while
        /// Start runs on this thread.
        /// </summary>
        public unsafe void InitializeForm()
        {
            m_pBckWorker = new BackgroundWorker();
            m_pBckWorker.WorkerReportsProgress = true;
            m_pBckWorker.WorkerSupportsCancellation = true;
            m_pBckWorker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(this.m_pBckWorkerCompleted);
            m_pBckWorker.DoWork += new DoWorkEventHandler(this.m_pBckWorkerWork);
            m_pBckWorker.ProgressChanged += new ProgressChangedEventHandler(this.m_pBckWorkerProgressChanged);
            m_pBckWorker.RunWorkerAsync();

            GameManagerApi.Start(GameManagerApi.GetInstance());
        }

        public void SetLoading(int value)
        {
            // The handler ignores the reported value and recomputes progress from the instance, so
            // this call only serves to raise the event.
            m_pBckWorker.ReportProgress(value);

            // CancelAsync only sets CancellationPending; it does not abort LoadItems while it
            // runs.
            if (value == 100)
                m_pBckWorker.CancelAsync();
        }

        public unsafe void m_pBckWorkerWork(object sender, DoWorkEventArgs e)
        {
            GameManagerApi.LoadItems(GameManagerApi.GetInstance());
        }

        public unsafe void m_pBckWorkerProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            // Nothing is updated until the int at offset 4 is nonzero.
            if (*(int*)((byte*)GameManagerApi.GetInstance() + 4) != 0)
            {
                float value = (float)(100.0 / (float)GameManagerApi.GetItemTotal(GameManagerApi.GetInstance()));
                int* items = (int*)((byte*)GameManagerApi.GetInstance() + 24);
                // The difference of the two ints at offset 24, shifted right by 2, is the loaded
                // count also shown below; times 100 over the total it gives a percent, e.g. a
                // difference of 400 with a total of 200 gives 100 loaded and 50.
                value = (float)((float)(uint)(items[1] - items[0] >> 2) * (double)value);

                // Clamped because setting ProgressBar.Value above its Maximum, 100 by default,
                // throws.
                if (value > 100.0f)
                    value = 100.0f;

                LoadingProgress.Value = (int)value;

                uint loaded = (uint)(items[1] - items[0] >> 2);
                LoadingLabel.Text = "Loading " + loaded + " of " + GameManagerApi.GetItemTotal(GameManagerApi.GetInstance());
            }
        }

        public unsafe void m_pBckWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            // On failure the form stays visible and only the error message is shown.
            if (e.Error != null)
            {
                MessageBox.Show(e.Error.Message);
            }
            else
            {
                *(sbyte*)((byte*)GameManagerApi.GetInstance() + 8) = 1;
                LoadingProgress.Value = 100;
                this.Hide();

                // ShowDialog blocks until ManagerForm closes; when that form is already visible,
                // the instance is refreshed and its grid refilled instead of a second window being
                // opened.
                if (!ManagerForm.GetInstance().Visible)
                {
                    ManagerForm.GetInstance().InitializeForm();
                    ManagerForm.GetInstance().ShowDialog();
                }
                else
                {
                    GameManagerApi.Refresh(GameManagerApi.GetInstance());
                    ManagerForm.GetInstance().FillDataGrid();
                }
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
            ComponentResourceManager resources = new ComponentResourceManager(typeof(LoadingForm));
            LoadingLabel = new Label();
            LoadingProgress = new ProgressBar();
            this.SuspendLayout();
            LoadingLabel.Location = new Point(11, 96);
            LoadingLabel.Margin = new Padding(2, 0, 2, 0);
            LoadingLabel.Name = "LoadingLabel";
            LoadingLabel.Size = new Size(497, 27);
            LoadingLabel.TabIndex = 0;
            LoadingLabel.TextAlign = ContentAlignment.MiddleCenter;
            LoadingProgress.Location = new Point(175, 125);
            LoadingProgress.Margin = new Padding(2);
            LoadingProgress.Name = "LoadingProgress";
            LoadingProgress.Size = new Size(171, 15);
            LoadingProgress.TabIndex = 1;
            this.AutoScaleDimensions = new SizeF(6f, 13f);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.ClientSize = new Size(519, 224);
            this.Controls.Add(LoadingProgress);
            this.Controls.Add(LoadingLabel);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.Icon = (Icon)resources.GetObject("$this.Icon");
            this.Margin = new Padding(2);
            this.MaximizeBox = false;
            this.Name = "LoadingForm";
            this.ShowIcon = false;
            this.StartPosition = FormStartPosition.CenterScreen;
            this.ResumeLayout(false);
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
