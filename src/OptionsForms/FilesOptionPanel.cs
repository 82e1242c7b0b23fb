/*
 * Provides the file-location page of the options dialog. Three links each open a directory picker
 * seeded with the current path from the shared AllOptions.Instance.FileLocations, and write the
 * chosen path back only when the picker returns OK. A fourth link asks for confirmation before
 * clearing every cached map through MapUtils. The panel plugs into the options form through
 * IOptionPanel: it exposes itself as the control, holds a reference to its parent form and
 * recolors its children on request.
 */
using System;
using System.Windows.Forms;
using Microsoft.WindowsCE.Forms;
using System.Drawing;
using GpsCycleComputer.Language;
using GpsCycleComputer.UtilForm;

namespace GpsCycleComputer.OptionsForms
{
    public partial class FilesOptionPanel : UserControl, IOptionPanel
    {
        public FilesOptionPanel()
        {
            InitializeComponent();
            // The designer texts are fixed English, and these localized strings replace them.
            // InitializeComponent must run first, because until then the link labels do not exist.
            linkLabelIO.Text = LocalText.Get("LogLocation");
            linkLabelMaps.Text = LocalText.Get("MapsLocation");
            linkLabelDeleteMaps.Text = LocalText.Get("DeleteAllCachedMaps");
            linkLabelPhotos.Text = LocalText.Get("PhotosLocation");
        }

        private void linkLabelIO_Click(object sender, EventArgs e)
        {
            SelectDirectoryForm sdf = new SelectDirectoryForm();
            // Because the picker starts from the stored path, cancelling leaves the setting
            // untouched, and accepting without browsing writes the same path back.
            sdf.CurrentPath = Options.AllOptions.Instance.FileLocations.IoFilesDirectory;
            DialogResult dr = GpsCycleComputer.Utils.FormTools.ShowDialogChild(this, sdf);
            if (dr == DialogResult.OK)
            {
                Options.AllOptions.Instance.FileLocations.IoFilesDirectory = sdf.CurrentPath;
            }
        }

        private void linkLabelMaps_Click(object sender, EventArgs e)
        {
            SelectDirectoryForm sdf = new SelectDirectoryForm();
            sdf.CurrentPath = Options.AllOptions.Instance.FileLocations.MapsFilesDirectory;
            DialogResult dr = GpsCycleComputer.Utils.FormTools.ShowDialogChild(this, sdf);
            if (dr == DialogResult.OK)
            {
                Options.AllOptions.Instance.FileLocations.MapsFilesDirectory = sdf.CurrentPath;
            }
        }

        private void linkLabelPhotos_Click(object sender, EventArgs e)
        {
            SelectDirectoryForm sdf = new SelectDirectoryForm();
            sdf.CurrentPath = Options.AllOptions.Instance.FileLocations.PhotosFilesDirectory;
            DialogResult dr = GpsCycleComputer.Utils.FormTools.ShowDialogChild(this, sdf);
            if (dr == DialogResult.OK)
            {
                Options.AllOptions.Instance.FileLocations.PhotosFilesDirectory = sdf.CurrentPath;
            }
        }

        private void linkLabelDeleteAllCachedMaps_Click(object sender, EventArgs e)
        {
            YesNoForm ynf = new YesNoForm();
            ynf.MessageText = LocalText.Get("DeleteAllCachedMapsQ");
            DialogResult dr = GpsCycleComputer.Utils.FormTools.ShowDialogChild(this, ynf);
            // Only Yes proceeds; any other result from the confirmation form leaves the cache
            // alone.
            if (dr == DialogResult.Yes)
            {
                // The clear runs synchronously on the UI thread, so the wait cursor is the only
                // feedback until it returns.
                Cursor.Current = Cursors.WaitCursor;
                Utils.MapUtils.ClearAllCachedMaps();
                Cursor.Current = Cursors.Default;
            }
        }
        
        #region IOptionPanel Members

        public Control Control
        {
            // Returns the panel itself, so the host places this same instance on screen.
            get { return this; }
        }

        MainOptionsForm optionsParent;
        public MainOptionsForm OptionsParent
        {
            set { optionsParent = value; }
            get { return optionsParent; }
        }

        public void ApplyColors(Color foColor, Color bkColor)
        {
            PanelUtils.ColorAll(this, foColor, bkColor);
        }

        #endregion
    }
}
