namespace GpsCycleComputer.OptionsForms
{
    partial class FilesOptionPanel
    {
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.linkLabelIO = new System.Windows.Forms.LinkLabel();
            this.linkLabelPhotos = new System.Windows.Forms.LinkLabel();
            this.linkLabelDeleteMaps = new System.Windows.Forms.LinkLabel();
            this.linkLabelMaps = new System.Windows.Forms.LinkLabel();
            this.SuspendLayout();
            // 
            // linkLabelIO
            // 
            this.linkLabelIO.Font = new System.Drawing.Font("Tahoma", 14F, System.Drawing.FontStyle.Underline);
            this.linkLabelIO.Location = new System.Drawing.Point(25, 24);
            this.linkLabelIO.Name = "linkLabelIO";
            this.linkLabelIO.Size = new System.Drawing.Size(195, 26);
            this.linkLabelIO.TabIndex = 0;
            this.linkLabelIO.Text = "Log Location...";
            this.linkLabelIO.Click += new System.EventHandler(this.linkLabelIO_Click);
            // 
            // linkLabelPhotos
            // 
            this.linkLabelPhotos.Font = new System.Drawing.Font("Tahoma", 14F, System.Drawing.FontStyle.Underline);
            this.linkLabelPhotos.Location = new System.Drawing.Point(25, 69);
            this.linkLabelPhotos.Name = "linkLabelPhotos";
            this.linkLabelPhotos.Size = new System.Drawing.Size(195, 26);
            this.linkLabelPhotos.TabIndex = 1;
            this.linkLabelPhotos.Text = "Photos Location...";
            this.linkLabelPhotos.Click += new System.EventHandler(this.linkLabelPhotos_Click);
            // 
            // linkLabelDeleteMaps
            // 
            this.linkLabelDeleteMaps.Font = new System.Drawing.Font("Tahoma", 14F, System.Drawing.FontStyle.Underline);
            this.linkLabelDeleteMaps.Location = new System.Drawing.Point(25, 159);
            this.linkLabelDeleteMaps.Name = "linkLabelDeleteMaps";
            this.linkLabelDeleteMaps.Size = new System.Drawing.Size(195, 57);
            this.linkLabelDeleteMaps.TabIndex = 2;
            this.linkLabelDeleteMaps.Text = "Delete All Cached Maps...";
            this.linkLabelDeleteMaps.Click += new System.EventHandler(this.linkLabelDeleteAllCachedMaps_Click);
            // 
            // linkLabelMaps
            // 
            this.linkLabelMaps.Font = new System.Drawing.Font("Tahoma", 14F, System.Drawing.FontStyle.Underline);
            this.linkLabelMaps.Location = new System.Drawing.Point(25, 114);
            this.linkLabelMaps.Name = "linkLabelMaps";
            this.linkLabelMaps.Size = new System.Drawing.Size(195, 26);
            this.linkLabelMaps.TabIndex = 1;
            this.linkLabelMaps.Text = "Maps Location...";
            this.linkLabelMaps.Click += new System.EventHandler(this.linkLabelMaps_Click);
            // 
            // FilesOptionPanel
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.Controls.Add(this.linkLabelDeleteMaps);
            this.Controls.Add(this.linkLabelMaps);
            this.Controls.Add(this.linkLabelPhotos);
            this.Controls.Add(this.linkLabelIO);
            this.Name = "FilesOptionPanel";
            this.Size = new System.Drawing.Size(240, 240);
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.LinkLabel linkLabelIO;
        private System.Windows.Forms.LinkLabel linkLabelPhotos;
        private System.Windows.Forms.LinkLabel linkLabelDeleteMaps;
        private System.Windows.Forms.LinkLabel linkLabelMaps;
    }
}
