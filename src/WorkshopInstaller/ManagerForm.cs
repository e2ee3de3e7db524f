/*
 * Shows cached workshop items in a sortable, read-only grid and keeps it up to date while a
 * BackgroundWorker processes the cache. InitWorker starts ProcessItems on the worker and calls
 * LoadDB on the calling thread. Each progress report moves the progress bar and refreshes the
 * current item's row. On completion the DB is updated and the grid is refilled. InitializeForm
 * does the same refresh on demand, wiring selection handling only once, so the grid, the worker
 * and the shared Program.m_pItemCache all work on one cache object.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace WorkshopInstaller
{
    public partial class ManagerForm : Form
    {
        private Button PageButton;

        private Button FilesButton;

        private DataGridViewTextBoxColumn SubscribedColumn;

        private DataGridViewTextBoxColumn InstalledColumn;

        private DataGridViewTextBoxColumn IdColumn;

        private DataGridViewTextBoxColumn TitleColumn;

        private DataGridViewTextBoxColumn AuthorColumn;

        private DataGridViewTextBoxColumn SizeColumn;

        /// <summary>
        /// Seventh grid column, so its cells are read as Cells[6] when rows are coloured.
        /// </summary>
        private DataGridViewTextBoxColumn DBID;

        public BackgroundWorker m_pBckWorker;

        /// <summary>
        /// Guards the one-time setup in InitializeForm, so SelectionChanged is subscribed only once
        /// however often the form is refreshed.
        /// </summary>
        public bool initdone;

        private static ManagerForm instance;

        private GroupBox ItemsGroup;

        private GroupBox SideGroup;

        private Button ActionButton;

        private Label DescriptionLabel;

        private TextBox DescriptionText;

        private DataGridView ItemsDataGrid;

        private Label LoadingLabel;

        private ProgressBar LoadingProgress;

        private Container components;

        /// <summary>
        /// Lazily creates one shared form on first call; every later call returns that same
        /// instance.
        /// </summary>
        public static ManagerForm GetInstance()
        {
            if (instance == null)
            {
                instance = new ManagerForm();
            }
            return instance;
        }

        public ManagerForm()
        {
            InitializeComponent();
        }

        public void InitializeForm()
        {
            if (!initdone)
            {
                ItemsDataGrid.SelectionChanged += m_DataGridViewRowEnter;
                initdone = true;
                // Removing by Name drops the page and files buttons from the side panel, leaving
                // the description box and action button.
                SideGroup.Controls.RemoveByKey("PageButton");
                SideGroup.Controls.RemoveByKey("FilesButton");
            }
            Program.m_pItemCache.UpdateDB();
            FillDataGrid();
            if (ItemsDataGrid.Rows.Count != 0)
            {
                // Selecting, deselecting and reselecting row 0 makes SelectionChanged fire even
                // when row 0 was already selected after the refill.
                ItemsDataGrid.Rows[0].Selected = true;
                ItemsDataGrid.Rows[0].Selected = false;
                ItemsDataGrid.Rows[0].Selected = true;
            }
        }

        public void FillDataGrid()
        {
            // Clearing first keeps repeated refills from stacking duplicate rows.
            ItemsDataGrid.Rows.Clear();
            if (Program.m_pItemCache.Items.Count != 0)
            {
                for (int i = 0; i < Program.m_pItemCache.Items.Count; i++)
                {
                    // One blank row is added per cache item, and SetRow then fills row i for item
                    // i.
                    ItemsDataGrid.Rows.Add();
                    SetRow(i);
                }
                sort();
                ItemsDataGrid.Focus();
            }
        }

        public void sort()
        {
            // When nothing is sorted yet, the Title column is used. Otherwise the user's sort
            // column is kept across refills.
            DataGridViewColumn dataGridViewColumn = ((ItemsDataGrid.SortedColumn == null) ? TitleColumn : ItemsDataGrid.SortedColumn);
            DataGridViewColumn sortedColumn = ItemsDataGrid.SortedColumn;
            // Both branches yield Ascending: with no sorted column the chosen column is
            // TitleColumn, not null, so the inner test is false. Each refill therefore sorts
            // ascending on the current or Title column.
            ListSortDirection direction = ((sortedColumn == null) ? ((sortedColumn == dataGridViewColumn && ItemsDataGrid.SortOrder == SortOrder.Ascending) ? ListSortDirection.Descending : ListSortDirection.Ascending) : ListSortDirection.Ascending);
            if (dataGridViewColumn == null)
            {
                MessageBox.Show("Select a single column and try again.", "Error: Invalid Selection", MessageBoxButtons.OK, MessageBoxIcon.Hand);
                return;
            }
            ItemsDataGrid.Sort(dataGridViewColumn, direction);
            dataGridViewColumn.HeaderCell.SortGlyphDirection = ((direction != ListSortDirection.Ascending) ? SortOrder.Descending : SortOrder.Ascending);
        }

        public void m_ItemsDataGrid_Sorted(object sender, EventArgs e)
        {
            ItemsDataGrid.Visible = true;
        }

        public void m_dataGridView_RowPrePaint(object sender, DataGridViewRowPrePaintEventArgs e)
        {
            // Only odd row indexes (1, 3, 5…) are painted light gray, and the colour stays in that
            // row's own style.
            if (e.RowIndex % 2 != 0)
            {
                ItemsDataGrid.Rows[e.RowIndex].DefaultCellStyle.BackColor = Color.LightGray;
            }
        }

        public void m_dataGridView_DataBindingComplete(object sender, DataGridViewBindingCompleteEventArgs e)
        {
            if (e.ListChangedType != ListChangedType.ItemDeleted)
            {
                DataGridViewCellStyle greenStyle = ItemsDataGrid.DefaultCellStyle.Clone();
                greenStyle.BackColor = Color.Green;
                DataGridViewCellStyle grayStyle = ItemsDataGrid.DefaultCellStyle.Clone();
                grayStyle.BackColor = Color.LightGray;
                for (int i = 0; i < ItemsDataGrid.Rows.Count; i++)
                {
                    DataGridViewRow dataGridViewRow = ItemsDataGrid.Rows[i];
                    // Colour comes from the DBID cell's parity; for example, a DBID of 3 gives
                    // green and 4 gives gray.
                    dataGridViewRow.DefaultCellStyle = ((Convert.ToInt32(dataGridViewRow.Cells[6].Value) % 2 != 0) ? greenStyle : grayStyle);
                }
            }
        }

        public void InitWorker()
        {
            m_pBckWorker = new BackgroundWorker();
            m_pBckWorker.WorkerReportsProgress = true;
            m_pBckWorker.WorkerSupportsCancellation = true;
            m_pBckWorker.RunWorkerCompleted += m_pBckWorkerCompleted;
            m_pBckWorker.DoWork += m_pBckWorkerWork;
            m_pBckWorker.ProgressChanged += m_pBckWorkerProgressChanged;
            // The worker starts before LoadDB runs, so ProcessItems on the worker thread and
            // LoadDB on this thread run side by side.
            m_pBckWorker.RunWorkerAsync();
            Program.m_pItemCache.LoadDB();
        }

        public void SetLoading(int value)
        {
            // ReportProgress needs WorkerReportsProgress, set in InitWorker. It raises
            // ProgressChanged, which reads the cache itself and does not use this value.
            m_pBckWorker.ReportProgress(value);
            if (value == 100)
            {
                // At 100 the worker is only asked to cancel; CancelAsync sets CancellationPending
                // and does not stop ProcessItems.
                m_pBckWorker.CancelAsync();
            }
        }

        public void m_pBckWorkerWork(object sender, DoWorkEventArgs e)
        {
            Program.m_pItemCache.ProcessItems();
        }

        public void m_pBckWorkerProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            CWorkshopItem currentItem = Program.m_pItemCache.pCurrentItem;
            if (currentItem != null)
            {
                // Each processed item is worth 100 divided by the pending count. For example, 8
                // pending and 3 processed gives 12.5 × 3 = 37.5, which Convert.ToInt32 rounds to
                // 38, and the result is capped at 100.
                float percent = (float)(100.0 / (float)Program.m_pItemCache.GetItemsPending());
                percent = (float)((float)Program.m_pItemCache.ProcessedItems.Count * (double)percent);
                if (percent > 100.0)
                {
                    percent = 100f;
                }
                LoadingProgress.Value = Convert.ToInt32(percent);
                // The current item's row is refreshed only while the grid accepts input. The ID is
                // passed as a base-10 string.
                if (ItemsDataGrid.Enabled)
                {
                    UpdateItem(Convert.ToString((long)currentItem.GetItemID(), 10));
                }
            }
        }

        public void m_pBckWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            // An exception thrown in ProcessItems arrives here. Its message is shown and the cache
            // is not marked InCache.
            if (e.Error != null)
            {
                MessageBox.Show(e.Error.Message);
                return;
            }
            Program.m_pItemCache.InCache = true;
            LoadingProgress.Value = 100;
            Program.m_pItemCache.UpdateDB();
            FillDataGrid();
        }

        private void DisposeComponents()
        {
            if (components != null)
            {
                components.Dispose();
            }
        }

        /// <summary>
        /// Builds the layout and connects the Sorted, MouseHover and Click handlers. The column
        /// order here fixes DBID at index 6, which the colouring code relies on.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ManagerForm));
            this.ItemsGroup = new System.Windows.Forms.GroupBox();
            this.ItemsDataGrid = new System.Windows.Forms.DataGridView();
            this.SubscribedColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.InstalledColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.IdColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.TitleColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.AuthorColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.SizeColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.DBID = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.SideGroup = new System.Windows.Forms.GroupBox();
            this.PageButton = new System.Windows.Forms.Button();
            this.FilesButton = new System.Windows.Forms.Button();
            this.DescriptionText = new System.Windows.Forms.TextBox();
            this.ActionButton = new System.Windows.Forms.Button();
            this.LoadingProgress = new System.Windows.Forms.ProgressBar();
            this.DescriptionLabel = new System.Windows.Forms.Label();
            this.ItemsGroup.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.ItemsDataGrid)).BeginInit();
            this.SideGroup.SuspendLayout();
            this.SuspendLayout();
            this.ItemsGroup.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.ItemsGroup.AutoSize = true;
            this.ItemsGroup.Controls.Add(this.ItemsDataGrid);
            this.ItemsGroup.Location = new System.Drawing.Point(8, 6);
            this.ItemsGroup.Margin = new System.Windows.Forms.Padding(2);
            this.ItemsGroup.Name = "ItemsGroup";
            this.ItemsGroup.Padding = new System.Windows.Forms.Padding(7, 6, 7, 6);
            this.ItemsGroup.Size = new System.Drawing.Size(459, 277);
            this.ItemsGroup.TabIndex = 0;
            this.ItemsGroup.TabStop = false;
            this.ItemsGroup.Text = "Items";

            this.ItemsDataGrid.AllowUserToAddRows = false;
            this.ItemsDataGrid.AllowUserToDeleteRows = false;
            this.ItemsDataGrid.AllowUserToOrderColumns = true;
            this.ItemsDataGrid.AlternatingRowsDefaultCellStyle.BackColor = System.Drawing.SystemColors.ControlLight;
            this.ItemsDataGrid.AutoSizeColumnsMode = System.Windows.Forms.DataGridViewAutoSizeColumnsMode.Fill;
            this.ItemsDataGrid.BackgroundColor = System.Drawing.SystemColors.Control;
            this.ItemsDataGrid.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.ItemsDataGrid.ColumnHeadersBorderStyle = System.Windows.Forms.DataGridViewHeaderBorderStyle.None;
            this.ItemsDataGrid.ColumnHeadersDefaultCellStyle.BackColor = System.Drawing.SystemColors.Control;
            this.ItemsDataGrid.ColumnHeadersDefaultCellStyle.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.ItemsDataGrid.ColumnHeadersDefaultCellStyle.ForeColor = System.Drawing.SystemColors.WindowText;
            this.ItemsDataGrid.ColumnHeadersDefaultCellStyle.SelectionBackColor = System.Drawing.SystemColors.Highlight;
            this.ItemsDataGrid.ColumnHeadersDefaultCellStyle.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
            this.ItemsDataGrid.ColumnHeadersDefaultCellStyle.WrapMode = System.Windows.Forms.DataGridViewTriState.True;
            this.ItemsDataGrid.ColumnHeadersHeight = 28;
            this.ItemsDataGrid.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.SubscribedColumn,
            this.InstalledColumn,
            this.IdColumn,
            this.TitleColumn,
            this.AuthorColumn,
            this.SizeColumn,
            this.DBID});
            this.ItemsDataGrid.DefaultCellStyle.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            this.ItemsDataGrid.DefaultCellStyle.BackColor = System.Drawing.SystemColors.Control;
            this.ItemsDataGrid.DefaultCellStyle.Font = new System.Drawing.Font("Microsoft Sans Serif", 8F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.ItemsDataGrid.DefaultCellStyle.ForeColor = System.Drawing.SystemColors.ControlText;
            this.ItemsDataGrid.DefaultCellStyle.SelectionBackColor = System.Drawing.SystemColors.GradientActiveCaption;
            this.ItemsDataGrid.DefaultCellStyle.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
            this.ItemsDataGrid.DefaultCellStyle.WrapMode = System.Windows.Forms.DataGridViewTriState.False;
            this.ItemsDataGrid.Dock = System.Windows.Forms.DockStyle.Fill;
            this.ItemsDataGrid.GridColor = System.Drawing.SystemColors.ScrollBar;
            this.ItemsDataGrid.Location = new System.Drawing.Point(7, 19);
            this.ItemsDataGrid.Margin = new System.Windows.Forms.Padding(2);
            this.ItemsDataGrid.MultiSelect = false;
            this.ItemsDataGrid.Name = "ItemsDataGrid";
            this.ItemsDataGrid.ReadOnly = true;
            this.ItemsDataGrid.RowHeadersBorderStyle = System.Windows.Forms.DataGridViewHeaderBorderStyle.Single;
            this.ItemsDataGrid.RowTemplate.Height = 28;
            this.ItemsDataGrid.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
            this.ItemsDataGrid.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            this.ItemsDataGrid.Size = new System.Drawing.Size(445, 252);
            this.ItemsDataGrid.TabIndex = 0;
            this.ItemsDataGrid.Sorted += m_ItemsDataGrid_Sorted;
            this.ItemsDataGrid.MouseHover += ItemsDataGrid_MouseHover;

            this.SubscribedColumn.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.AllCellsExceptHeader;
            this.SubscribedColumn.DefaultCellStyle.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleCenter;
            this.SubscribedColumn.FillWeight = 8F;
            this.SubscribedColumn.HeaderText = "S";
            this.SubscribedColumn.MinimumWidth = 15;
            this.SubscribedColumn.Name = "SubscribedColumn";
            this.SubscribedColumn.ReadOnly = true;
            this.SubscribedColumn.ToolTipText = "Subscribed";
            this.SubscribedColumn.Width = 15;

            this.InstalledColumn.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.AllCellsExceptHeader;
            this.InstalledColumn.DefaultCellStyle.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleCenter;
            this.InstalledColumn.FillWeight = 8F;
            this.InstalledColumn.HeaderText = "I";
            this.InstalledColumn.MinimumWidth = 15;
            this.InstalledColumn.Name = "InstalledColumn";
            this.InstalledColumn.ReadOnly = true;
            this.InstalledColumn.ToolTipText = "Installed";
            this.InstalledColumn.Width = 15;

            this.IdColumn.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.AllCellsExceptHeader;
            this.IdColumn.DefaultCellStyle.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleRight;
            this.IdColumn.HeaderText = "Item ID";
            this.IdColumn.Name = "IdColumn";
            this.IdColumn.ReadOnly = true;
            this.IdColumn.Width = 5;

            this.TitleColumn.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            this.TitleColumn.DefaultCellStyle.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            this.TitleColumn.DefaultCellStyle.WrapMode = System.Windows.Forms.DataGridViewTriState.True;
            this.TitleColumn.FillWeight = 234.1628F;
            this.TitleColumn.HeaderText = "Title";
            this.TitleColumn.Name = "TitleColumn";
            this.TitleColumn.ReadOnly = true;

            this.AuthorColumn.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.ColumnHeader;
            this.AuthorColumn.DefaultCellStyle.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleRight;
            this.AuthorColumn.HeaderText = "Author ID";
            this.AuthorColumn.Name = "AuthorColumn";
            this.AuthorColumn.ReadOnly = true;
            this.AuthorColumn.Visible = false;
            this.AuthorColumn.Width = 71;

            this.SizeColumn.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.AllCellsExceptHeader;
            this.SizeColumn.DefaultCellStyle.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleRight;
            this.SizeColumn.HeaderText = "Size";
            this.SizeColumn.Name = "SizeColumn";
            this.SizeColumn.ReadOnly = true;
            this.SizeColumn.Width = 5;

            this.DBID.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.AllCellsExceptHeader;
            this.DBID.HeaderText = "DBID";
            this.DBID.Name = "DBID";
            this.DBID.ReadOnly = true;
            this.DBID.ToolTipText = "Last downloaded";
            this.DBID.Width = 5;

            this.SideGroup.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.SideGroup.AutoSize = true;
            this.SideGroup.Controls.Add(this.PageButton);
            this.SideGroup.Controls.Add(this.FilesButton);
            this.SideGroup.Controls.Add(this.DescriptionText);
            this.SideGroup.Controls.Add(this.ActionButton);
            this.SideGroup.Location = new System.Drawing.Point(464, 6);
            this.SideGroup.Margin = new System.Windows.Forms.Padding(2);
            this.SideGroup.MinimumSize = new System.Drawing.Size(179, 277);
            this.SideGroup.Name = "SideGroup";
            this.SideGroup.Padding = new System.Windows.Forms.Padding(7, 6, 7, 6);
            this.SideGroup.Size = new System.Drawing.Size(179, 277);
            this.SideGroup.TabIndex = 1;
            this.SideGroup.TabStop = false;
            this.SideGroup.Text = "Description";

            this.PageButton.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.PageButton.Location = new System.Drawing.Point(7, 145);
            this.PageButton.Margin = new System.Windows.Forms.Padding(2);
            this.PageButton.Name = "PageButton";
            this.PageButton.Size = new System.Drawing.Size(165, 42);
            this.PageButton.TabIndex = 3;
            this.PageButton.Text = "View Page";
            this.PageButton.UseVisualStyleBackColor = true;
            this.PageButton.Click += PageButton_Click;

            this.FilesButton.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.FilesButton.Location = new System.Drawing.Point(7, 187);
            this.FilesButton.Margin = new System.Windows.Forms.Padding(2);
            this.FilesButton.Name = "FilesButton";
            this.FilesButton.Size = new System.Drawing.Size(165, 42);
            this.FilesButton.TabIndex = 2;
            this.FilesButton.Text = "View Files";
            this.FilesButton.UseVisualStyleBackColor = true;
            this.FilesButton.Click += FilesButton_Click;

            this.DescriptionText.Dock = System.Windows.Forms.DockStyle.Fill;
            this.DescriptionText.Location = new System.Drawing.Point(7, 19);
            this.DescriptionText.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.DescriptionText.Multiline = true;
            this.DescriptionText.Name = "DescriptionText";
            this.DescriptionText.ReadOnly = true;
            this.DescriptionText.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
            this.DescriptionText.Size = new System.Drawing.Size(165, 210);
            this.DescriptionText.TabIndex = 1;
            this.DescriptionText.Text = "Description is not available for this workshop item";
            this.DescriptionText.MouseHover += DescriptionText_MouseHover;

            this.ActionButton.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.ActionButton.Location = new System.Drawing.Point(7, 229);
            this.ActionButton.Margin = new System.Windows.Forms.Padding(2);
            this.ActionButton.Name = "ActionButton";
            this.ActionButton.Size = new System.Drawing.Size(165, 42);
            this.ActionButton.TabIndex = 0;
            this.ActionButton.Text = "INSTALL";
            this.ActionButton.UseVisualStyleBackColor = true;
            this.ActionButton.Click += ActionButton_Click;

            this.LoadingProgress.Dock = System.Windows.Forms.DockStyle.Top;
            this.LoadingProgress.Location = new System.Drawing.Point(7, 19);
            this.LoadingProgress.Margin = new System.Windows.Forms.Padding(2);
            this.LoadingProgress.Name = "LoadingProgress";
            this.LoadingProgress.Size = new System.Drawing.Size(165, 15);
            this.LoadingProgress.TabIndex = 1;

            this.DescriptionLabel.AutoSize = true;
            this.DescriptionLabel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.DescriptionLabel.Location = new System.Drawing.Point(7, 19);
            this.DescriptionLabel.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.DescriptionLabel.MaximumSize = new System.Drawing.Size(160, 0);
            this.DescriptionLabel.MinimumSize = new System.Drawing.Size(160, 0);
            this.DescriptionLabel.Name = "DescriptionLabel";
            this.DescriptionLabel.Size = new System.Drawing.Size(160, 26);
            this.DescriptionLabel.TabIndex = 1;
            this.DescriptionLabel.Text = "Description is not available for this workshop item";

            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            ClientSize = new System.Drawing.Size(652, 289);
            this.Controls.Add(this.SideGroup);
            this.Controls.Add(this.ItemsGroup);
            base.Icon = (Icon)resources.GetObject("$this.Icon");
            base.Margin = new System.Windows.Forms.Padding(2);
            base.MinimumSize = new System.Drawing.Size(668, 327);
            base.Name = "ManagerForm";
            base.Padding = new System.Windows.Forms.Padding(7, 6, 7, 6);
            SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
            StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            base.Text = "Street Legal Workshop Installer";
            this.ItemsGroup.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.ItemsDataGrid)).EndInit();
            this.SideGroup.ResumeLayout(false);
            this.SideGroup.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private void ItemsDataGrid_MouseHover(object sender, EventArgs e)
        {
            // Moving focus to the hovered grid lets mouse-wheel and key input reach it without a
            // click.
            if (!ItemsDataGrid.Focused)
            {
                ItemsDataGrid.Focus();
            }
        }

        private void DescriptionText_MouseHover(object sender, EventArgs e)
        {
            if (!DescriptionText.Focused)
            {
                DescriptionText.Focus();
                // Focusing a TextBox can highlight its text; DeselectAll clears that highlight.
                DescriptionText.DeselectAll();
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                try
                {
                    // The finally block makes sure base.Dispose runs even if disposing the
                    // components throws.
                    DisposeComponents();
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
