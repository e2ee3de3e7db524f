/*
 * Drives ManagerForm through its named controls against three items whose files overlap. Items
 * 1001 and 1002 both ship data/shared.cfg, and 1001 and 1003 both ship data/rally.paint. Each file
 * holds "id:path", so a copy shows which item it came from. xUnit builds a new instance per test,
 * so every test gets fresh folders, and Open must run before any control lookup. Relative paths
 * such as data/shared.cfg and workshop_uninstall resolve against the game folder, because Workshop
 * made it the current folder.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Xunit;

namespace WorkshopInstaller.Tests
{
    public unsafe class ManagerTests : IDisposable
    {
        private readonly Workshop workshop;
        private ManagerForm form;

        public ManagerTests()
        {
            workshop = new Workshop()
                .Item(1001, "Rally Paint", "New paint.", "data/shared.cfg", "data/rally.paint")
                .Item(1002, "Classic Colours", "", "data/shared.cfg", "data/classic.paint")
                .Item(1003, "Bonus Paint", "More paint.", "data/rally.paint");
        }

        private void Open()
        {
            workshop.Load();
            form = new ManagerForm();
            form.Show();
            form.InitializeForm();
        }

        private T Control<T>(string name) where T : Control
        {
            // Searches child controls recursively and throws if no control has the name.
            return (T)form.Controls.Find(name, true)[0];
        }

        private DataGridViewRow Row(string id)
        {
            // Cell 2 holds the item ID as a string, so rows are matched by ID rather than by
            // position.
            return Control<DataGridView>("ItemsDataGrid").Rows.Cast<DataGridViewRow>().First(r => (string)r.Cells[2].Value == id);
        }

        private void Select(string id)
        {
            Control<DataGridView>("ItemsDataGrid").ClearSelection();
            Row(id).Selected = true;
        }

        /// <summary>
        /// Selects the item and clicks the action button; a conflict dialog gets the answer.
        /// Returns the dialog's text, or null when none was shown.
        /// </summary>
        private string Click(string id, DialogResult answer = DialogResult.OK)
        {
            Select(id);
            string shown = null;
            // The WinForms timer ticks on the UI thread, which keeps pumping messages while a
            // modal DialogForm is open. Setting DialogResult then closes that dialog and lets
            // PerformClick return. Ticks that find no open dialog do nothing, so shown stays null.
            using (Timer timer = new Timer { Interval = 100 })
            {
                timer.Tick += (sender, e) =>
                {
                    foreach (DialogForm dialog in Application.OpenForms.OfType<DialogForm>().ToArray())
                    {
                        shown = dialog.TextMain.Text;
                        dialog.DialogResult = answer;
                    }
                };
                timer.Start();
                Control<Button>("ActionButton").PerformClick();
            }
            return shown;
        }

        public void Dispose()
        {
            form?.Dispose();
        }

        [Fact]
        public void BrowseShowsEveryItemSortedByTitle()
        {
            Open();
            DataGridView grid = Control<DataGridView>("ItemsDataGrid");

            Assert.Equal(new[] { "Bonus Paint", "Classic Colours", "Rally Paint" }, grid.Rows.Cast<DataGridViewRow>().Select(r => (string)r.Cells[3].Value));
            // Author 6001 is the ID plus 5000, as written by Workshop.Item. The size 41 is the
            // byte count of the item's two files: 20 for "1001:data/shared.cfg" plus 21 for
            // "1001:data/rally.paint". Cell 1 stays empty while the item is not installed.
            Assert.Equal(new object[] { "X", "", "1001", "Rally Paint", "6001", 41ul }, Row("1001").Cells.Cast<DataGridViewCell>().Take(6).Select(c => c.Value));
            Select("1001");
            Assert.Equal("New paint.", Control<TextBox>("DescriptionText").Text);
            Assert.Equal("INSTALL", Control<Button>("ActionButton").Text);
            Select("1002");
            Assert.Equal("Description is not available for this workshop item", Control<TextBox>("DescriptionText").Text);
        }

        [Fact]
        public void InstallCopiesTheFilesAndWritesTheManifest()
        {
            Open();
            Assert.Null(Click("1001"));

            Assert.Equal("1001:data/shared.cfg", File.ReadAllText(Path.Combine(workshop.GameDir, "data/shared.cfg")));
            Assert.Equal("1001:data/rally.paint", File.ReadAllText(Path.Combine(workshop.GameDir, "data/rally.paint")));
            // The manifest lists the copied paths relative to the game folder, one per line. They
            // are sorted here because their order is not checked.
            Assert.Equal(new[] { "data/rally.paint", "data/shared.cfg" }, File.ReadAllLines("workshop_uninstall/1001").OrderBy(l => l));
            Assert.Equal("X", Row("1001").Cells[1].Value);
            Assert.Equal("UNINSTALL", Control<Button>("ActionButton").Text);
        }

        [Fact]
        public void UninstallDeletesTheFilesAndTheManifest()
        {
            Open();
            Click("1001");
            Click("1001");

            Assert.False(File.Exists(Path.Combine(workshop.GameDir, "data/shared.cfg")));
            Assert.False(File.Exists(Path.Combine(workshop.GameDir, "data/rally.paint")));
            Assert.False(File.Exists("workshop_uninstall/1001"));
            Assert.Equal("", Row("1001").Cells[1].Value);
            Assert.Equal("INSTALL", Control<Button>("ActionButton").Text);
        }

        [Fact]
        public void AClashAsksAndOnlyOkInstalls()
        {
            Open();
            Click("1001");

            // Item 1002 clashes with 1001 over data/shared.cfg. Answering Cancel must leave no
            // manifest for 1002 and copy none of its files.
            string text = Click("1002", DialogResult.Cancel);
            Assert.Equal("data/shared.cfg\r\nFile already added/replaced by\r\n1001 Rally Paint\r\n\r\n", text);
            Assert.False(File.Exists("workshop_uninstall/1002"));
            Assert.False(File.Exists("data/classic.paint"));
            // Opening with FileShare.None throws if the installer still holds the 1001 manifest
            // open.
            using (File.Open("workshop_uninstall/1001", FileMode.Open, FileAccess.ReadWrite, FileShare.None)) { }

            // Answering OK installs 1002, replacing shared.cfg with its own copy.
            Assert.NotNull(Click("1002", DialogResult.OK));
            Assert.Equal("1002:data/shared.cfg", File.ReadAllText("data/shared.cfg"));
            Assert.True(File.Exists("data/classic.paint"));
            Assert.Equal("X", Row("1002").Cells[1].Value);
        }

        [Fact]
        public void AnInstalledItemWithoutAManifestIsSkipped()
        {
            Open();
            Click("1001");
            File.Delete("workshop_uninstall/1001");

            // With 1001's manifest gone, installing 1003 over the same data/rally.paint must raise
            // no dialog and overwrite the file.
            Assert.Null(Click("1003"));
            Assert.Equal("1003:data/rally.paint", File.ReadAllText("data/rally.paint"));
        }
    }
}
