/*
 * A folder picker. Setting CurrentPath shows the path as the title, in a smaller font, and lists
 * that folder's subfolders by name. Tapping an entry sets CurrentPath again, which refills the
 * list. The caller reads CurrentPath after the tick closes the dialog with OK.
 */
using System;
using System.IO;
using System.Windows.Forms;

namespace GpsCycleComputer.UtilForm
{
    /// <summary>
    /// Browses folders from CurrentPath: tapping ".." goes up, tapping a folder goes into it, and
    /// the tick chooses the folder shown.
    /// </summary>
    public class SelectDirectoryForm : DialogFormBase
    {
        private const string Up = "..";
        private readonly ListBox listBoxFolders;
        private string currentPath;

        public SelectDirectoryForm()
        {
            listBoxFolders = new ListBox() { Dock = DockStyle.Fill, Font = TextFont };
            listBoxFolders.Click += new EventHandler(listBoxFolders_Click);
            Contents.Controls.Add(listBoxFolders);
            Title.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Regular);
            FinishLayout();
        }

        public string CurrentPath
        {
            get { return currentPath; }
            set
            {
                currentPath = value;
                Title.Text = value;
                listBoxFolders.Items.Clear();
                // At a root GetParent gives null, so no ".." is offered there;
                // listBoxFolders_Click relies on this when it goes up.
                if (Directory.GetParent(value) != null)
                {
                    listBoxFolders.Items.Add(Up);
                }
                string[] folders = Directory.GetDirectories(value);
                // The full paths share the same parent prefix, so sorting them also puts the
                // folder names in order.
                Array.Sort(folders);
                foreach (string folder in folders)
                {
                    listBoxFolders.Items.Add(Path.GetFileName(folder));
                }
            }
        }

        void listBoxFolders_Click(object sender, EventArgs e)
        {
            if (listBoxFolders.SelectedIndex < 0)
            {
                return;
            }
            string chosen = listBoxFolders.SelectedItem.ToString();
            CurrentPath = chosen == Up ? Directory.GetParent(currentPath).FullName
                : Utils.PathBuilder.PathFromDirectoryAndName(currentPath, chosen);
        }
    }
}
