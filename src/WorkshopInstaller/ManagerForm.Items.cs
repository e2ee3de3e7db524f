/*
 * Drives the manager grid and its buttons from the native item cache through Program.m_pItemCache.
 * Rows and items are matched by the decimal item ID that SetRow writes as a string into cell 2.
 * Installing copies an item's downloaded files into the game folder and lists each copied path in
 * its manifest. Uninstalling deletes the listed files and the manifest. UpdateDB then sets every
 * installed flag from whether its manifest exists.
 */
using System;
using System.Collections;
using System.Diagnostics;
using System.IO;
using System.Text;
using System.Windows.Forms;

namespace WorkshopInstaller
{
    public partial class ManagerForm
    {
        public void SetRow(int i)
        {
            // Expects grid row i and cache item i to be in the same order; indexes are not checked
            // against either list.
            SetRow(ItemsDataGrid.Rows[i], Program.m_pItemCache.Items[i]);
        }

        private void SetRow(DataGridViewRow row, CWorkshopItem item)
        {
            // Subscribed and installed show as "X" or as an empty cell.
            row.Cells[0].Value = item.IsSubscribed() ? "X" : "";
            row.Cells[1].Value = item.IsInstalled() ? "X" : "";
            // This string is the key that FindRow compares against, so it must stay in the same
            // decimal format as FindItem's.
            row.Cells[2].Value = Convert.ToString((long)item.GetItemID(), 10);
            row.Cells[3].Value = item.GetTitle();
            row.Cells[4].Value = Convert.ToString((long)item.GetAuthorID(), 10);
            // Size and time go in as numbers, as Refresh last read them from Steam, not as text.
            row.Cells[5].Value = item.GetSize();
            row.Cells[6].Value = item.GetTimeUpdated();
        }

        public void UpdateItem(string strItemID)
        {
            DataGridViewRow row = FindRow(strItemID);
            CWorkshopItem item = FindItem(strItemID);
            // An ID with no row or no cached item leaves the grid unchanged.
            if (row != null && item != null)
            {
                SetRow(row, item);
            }
        }

        private DataGridViewRow FindRow(string strItemID)
        {
            foreach (DataGridViewRow row in ItemsDataGrid.Rows)
            {
                // Compares strings, so "123" matches an item whose ID is 123.
                if ((string)row.Cells[2].Value == strItemID)
                {
                    return row;
                }
            }
            return null;
        }

        private CWorkshopItem FindItem(string strItemID)
        {
            foreach (CWorkshopItem item in Program.m_pItemCache.Items)
            {
                if (Convert.ToString((long)item.GetItemID(), 10) == strItemID)
                {
                    return item;
                }
            }
            return null;
        }

        private CWorkshopItem GetSelectedItem()
        {
            if (ItemsDataGrid.SelectedRows.Count == 0)
            {
                return null;
            }
            // With several rows selected, only the first one is used.
            return FindItem((string)ItemsDataGrid.SelectedRows[0].Cells[2].Value);
        }

        /// <summary>
        /// Shows the selected item's description (the default text, kept in DescriptionLabel, when
        /// it has none) and what the action button will do to it.
        /// </summary>
        public void m_DataGridViewRowEnter(object sender, EventArgs e)
        {
            CWorkshopItem item = GetSelectedItem();
            if (item == null)
            {
                return;
            }
            string description = item.GetDescription();
            // An empty description falls back to the label's text.
            DescriptionText.Text = (description != "") ? description : DescriptionLabel.Text;
            ActionButton.Text = item.IsInstalled() ? "UNINSTALL" : "INSTALL";
        }

        /// <summary>
        /// Installs or uninstalls the selected item, then refills the grid with the item still
        /// selected.
        /// </summary>
        private unsafe void ActionButton_Click(object sender, EventArgs e)
        {
            CWorkshopItem item = GetSelectedItem();
            if (item == null)
            {
                return;
            }
            string manifest = Module1.GetUninstallPath(GameManagerApi.GetInstance(), item.GetItemID());
            if (item.IsInstalled())
            {
                // The manifest holds one path per line, relative to the current folder, as Install
                // wrote them. Files that are already gone are skipped.
                foreach (string file in File.ReadAllLines(manifest))
                {
                    if (File.Exists(file))
                    {
                        File.Delete(file);
                    }
                }
                File.Delete(manifest);
            }
            else
            {
                Install(item, manifest);
            }
            // Refresh turns the installed flag off once the manifest is deleted, and on once
            // Install has written it.
            Program.m_pItemCache.UpdateDB();
            FillDataGrid();
            // The refill loses the selection, so the item's row is found again by ID and selected
            // alone.
            DataGridViewRow row = FindRow(Convert.ToString((long)item.GetItemID(), 10));
            if (row != null)
            {
                ItemsDataGrid.ClearSelection();
                row.Selected = true;
            }
        }

        /// <summary>
        /// Copies the item's files to the same paths under the game folder (the current folder)
        /// and lists them in its manifest, once CheckConflicts has found no clash or the user has
        /// accepted it.
        /// </summary>
        private unsafe void Install(CWorkshopItem item, string manifest)
        {
            string folder = item.GetFolder();
            if (folder == null)
            {
                // ShowWarning reads a NUL-terminated byte string, hence the explicit terminator.
                fixed (byte* text = Encoding.ASCII.GetBytes("This workshop item has not been downloaded by Steam yet.\0"))
                {
                    Module1.ShowWarning(GameManagerApi.GetInstance(), (sbyte*)text);
                }
                return;
            }
            ArrayList files = new ArrayList();
            foreach (string path in Directory.GetFiles(folder, "*", SearchOption.AllDirectories))
            {
                // Makes each path relative to the download folder, e.g. folder /dl/42 and file
                // /dl/42/maps/a.bsp give maps/a.bsp.
                files.Add(path.Substring(folder.Length).TrimStart(Path.DirectorySeparatorChar));
            }
            // A refusal stops here, before any file or manifest is written.
            if (!Module1.CheckConflicts(GameManagerApi.GetInstance(), files))
            {
                return;
            }
            InstallForm.GetInstance().LoadForm();
            Directory.CreateDirectory(Path.GetDirectoryName(manifest));
            using (StreamWriter writer = new StreamWriter(manifest))
            {
                foreach (string file in files)
                {
                    // A file at the top level has an empty directory name, which
                    // Directory.CreateDirectory rejects.
                    if (Path.GetDirectoryName(file) != "")
                    {
                        Directory.CreateDirectory(Path.GetDirectoryName(file));
                    }
                    // Overwrites any game file at the same path. The path is listed only after its
                    // copy succeeds.
                    File.Copy(Path.Combine(folder, file), file, true);
                    writer.WriteLine(file);
                }
            }
            InstallForm.GetInstance().UnloadForm();
        }

        private void PageButton_Click(object sender, EventArgs e)
        {
            CWorkshopItem item = GetSelectedItem();
            if (item != null)
            {
                Process.Start("https://steamcommunity.com/sharedfiles/filedetails/?id=" + item.GetItemID());
            }
        }

        private void FilesButton_Click(object sender, EventArgs e)
        {
            CWorkshopItem item = GetSelectedItem();
            // A null folder means Steam has not downloaded the item, so there is nothing to open.
            if (item != null && item.GetFolder() != null)
            {
                Process.Start(item.GetFolder());
            }
        }
    }
}
