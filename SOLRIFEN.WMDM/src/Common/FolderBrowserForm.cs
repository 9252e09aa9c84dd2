/*
 * Shows one folder at a time in a list below a path label and lets the user walk up and down the
 * tree. openSelected reads the chosen entry and either moves currentPath and refills the list
 * through fill, or ends the dialog through choose, which sets SelectedPath and DialogResult OK.
 * Folder entries carry a trailing separator and the parent entry is "..", which is how
 * openSelected tells the three kinds apart. Cancel, Escape or closing the form leaves SelectedPath
 * at its start value, however far the user has walked.
 */
using System;
using System.IO;
using System.Windows.Forms;

namespace SOLRIFEN.WMDM.Common
{
    /// <summary>
    /// Chooses a folder, or a file when ShowFiles is set, by walking the folders from a start path.
    /// Enter or a double click opens a folder or takes a file; Select takes the folder shown.
    /// </summary>
    public class FolderBrowserForm : EnvironmentAwareForm
    {
        private Label lblPath = new Label();
        private ListBox lbEntries = new ListBox();
        private string currentPath;

        public bool ShowFiles { get; set; }

        public string SelectedPath { get; set; }

        public FolderBrowserForm(string startPath)
        {
            // A start path that does not exist falls back to the process's current folder; the
            // full path keeps Directory.GetParent working when walking up from a relative start
            // path.
            currentPath = Directory.Exists(startPath) ? Path.GetFullPath(startPath) : Directory.GetCurrentDirectory();
            SelectedPath = currentPath;
            Text = "Browse";
            lblPath.Dock = DockStyle.Top;
            lbEntries.Dock = DockStyle.Fill;
            lbEntries.DoubleClick += delegate { openSelected(); };
            lbEntries.KeyDown += lbEntries_KeyDown;
            Controls.Add(lbEntries);
            Controls.Add(lblPath);
            Menu = new MainMenu();
            MenuItem miCancel = new MenuItem();
            miCancel.Text = "Cancel";
            miCancel.Click += delegate { DialogResult = DialogResult.Cancel; };
            MenuItem miSelect = new MenuItem();
            miSelect.Text = "Select";
            miSelect.Click += delegate { choose(currentPath); };
            Menu.MenuItems.Add(miCancel);
            Menu.MenuItems.Add(miSelect);
            // The list is filled on Load rather than here, so a ShowFiles value set after
            // construction still takes effect.
            Load += delegate { fill(); };
        }

        private void lbEntries_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Enter)
                openSelected();
            else if (e.KeyCode == Keys.Escape)
                DialogResult = DialogResult.Cancel;
        }

        private void fill()
        {
            lblPath.Text = currentPath;
            lbEntries.Items.Clear();
            // At a root, GetParent gives null, so no ".." entry is offered there.
            if (null != Directory.GetParent(currentPath))
                lbEntries.Items.Add("..");
            foreach (string dir in Directory.GetDirectories(currentPath))
                lbEntries.Items.Add(Path.GetFileName(dir) + Path.DirectorySeparatorChar);
            if (ShowFiles)
            {
                foreach (string file in Directory.GetFiles(currentPath))
                    lbEntries.Items.Add(Path.GetFileName(file));
            }
            if (lbEntries.Items.Count > 0)
                lbEntries.SelectedIndex = 0;
        }

        private void openSelected()
        {
            if (null == lbEntries.SelectedItem)
                return;
            string entry = lbEntries.SelectedItem.ToString();
            if (entry == "..")
            {
                currentPath = Directory.GetParent(currentPath).FullName;
                fill();
            }
            else if (entry.EndsWith(Path.DirectorySeparatorChar.ToString()))
            {
                // The trailing separator that fill added is trimmed before the name is combined
                // with the current path.
                currentPath = Path.Combine(currentPath, entry.TrimEnd(Path.DirectorySeparatorChar));
                fill();
            }
            else
            {
                choose(Path.Combine(currentPath, entry));
            }
        }

        private void choose(string path)
        {
            SelectedPath = path;
            DialogResult = DialogResult.OK;
        }
    }
}
