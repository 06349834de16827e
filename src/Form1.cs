/*
 * Starts scanner acquisition through Bytescout.Scan and shows each result as a zoomed picture on
 * its own tab. Each scan button creates a new Scan object, chooses in-memory images or PNG files,
 * hooks scan_TransferFinished and starts an asynchronous acquisition tied to the form's window
 * handle. When the transfer finishes, FillTabsWithImages disposes the previous tabs and pictures
 * and rebuilds the tab control from the returned list.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Bytescout.Scan;

namespace Test
{
    public class Form1 : Form
    {
        private System.ComponentModel.IContainer components;
        private TabControl tabControl1;
        private Button btnScanToImagesAsync;
        private Button btnScanToFilesAsync;
        private Button btnOptions;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        private void InitializeComponent()
        {
            this.tabControl1 = new System.Windows.Forms.TabControl();
            this.btnScanToImagesAsync = new System.Windows.Forms.Button();
            this.btnScanToFilesAsync = new System.Windows.Forms.Button();
            this.btnOptions = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // tabControl1
            // 
            this.tabControl1.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.tabControl1.Location = new System.Drawing.Point(12, 62);
            this.tabControl1.Name = "tabControl1";
            this.tabControl1.SelectedIndex = 0;
            this.tabControl1.Size = new System.Drawing.Size(575, 418);
            this.tabControl1.TabIndex = 1;
            // 
            // btnScanToImagesAsync
            // 
            this.btnScanToImagesAsync.Location = new System.Drawing.Point(12, 12);
            this.btnScanToImagesAsync.Name = "btnScanToImagesAsync";
            this.btnScanToImagesAsync.Size = new System.Drawing.Size(134, 31);
            this.btnScanToImagesAsync.TabIndex = 2;
            this.btnScanToImagesAsync.Text = "Scan to images Async";
            this.btnScanToImagesAsync.UseVisualStyleBackColor = true;
            this.btnScanToImagesAsync.Click += new System.EventHandler(this.btnScanToImagesAsync_Click);
            // 
            // btnScanToFilesAsync
            // 
            this.btnScanToFilesAsync.Location = new System.Drawing.Point(152, 12);
            this.btnScanToFilesAsync.Name = "btnScanToFilesAsync";
            this.btnScanToFilesAsync.Size = new System.Drawing.Size(134, 31);
            this.btnScanToFilesAsync.TabIndex = 3;
            this.btnScanToFilesAsync.Text = "Scan to Files Async";
            this.btnScanToFilesAsync.UseVisualStyleBackColor = true;
            this.btnScanToFilesAsync.Click += new System.EventHandler(this.btnScanToFilesAsync_Click);
            // 
            // btnOptions
            // 
            this.btnOptions.Location = new System.Drawing.Point(453, 12);
            this.btnOptions.Name = "btnOptions";
            this.btnOptions.Size = new System.Drawing.Size(134, 31);
            this.btnOptions.TabIndex = 5;
            this.btnOptions.Text = "Show Options dialog...";
            this.btnOptions.UseVisualStyleBackColor = true;
            this.btnOptions.Click += new System.EventHandler(this.btnOptions_Click);
            // 
            // Form1
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(599, 492);
            this.Controls.Add(this.btnOptions);
            this.Controls.Add(this.btnScanToFilesAsync);
            this.Controls.Add(this.btnScanToImagesAsync);
            this.Controls.Add(this.tabControl1);
            this.Name = "Form1";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Form1";
            this.ResumeLayout(false);

        }

        #endregion

        public Form1()
        {
            InitializeComponent();
        }

        private void btnScanToImages_Click(object sender, EventArgs e)
        {
        }

        private void btnScanToImagesAsync_Click(object sender, EventArgs e)
        {
            Bytescout.Scan.Scan scan = new Bytescout.Scan.Scan();
            scan.SaveTo = SaveTo.Images;
            // Both scan buttons share this handler, which hands the delivered list straight to
            // FillTabsWithImages.
            scan.TransferFinished += scan_TransferFinished;
            scan.AcquireImagesAsync(Handle);
        }

        private void scan_TransferFinished(Bytescout.Scan.Scan sender, ArrayList scannedImages)
        {
            FillTabsWithImages(scannedImages);
        }

        /// <summary>
        /// Entries that are Image objects are shown directly; any other entry is cast to string and
        /// loaded as a file path, so an entry that is neither throws InvalidCastException.
        /// </summary>
        private void FillTabsWithImages(ArrayList images)
        {
            // The old pages and their pictures are released, so files loaded from disk are let go.
            for (int i = tabControl1.TabPages.Count - 1; i >= 0; i--)
            {
                ((PictureBox)tabControl1.TabPages[i].Controls[0]).Image.Dispose();
                tabControl1.TabPages[i].Dispose();
            }
            // Clear empties whatever the dispose loop left, so the rebuild below starts from an
            // empty control.
            tabControl1.TabPages.Clear();

            for (int i = 0; i < images.Count; i++)
            {
                TabPage tabPage = new TabPage();

                PictureBox pictureBox = new PictureBox();
                pictureBox.Dock = DockStyle.Fill;
                pictureBox.SizeMode = PictureBoxSizeMode.Zoom;

                if (images[i] is Image)
                {
                    // For example, the entry at index 0 becomes the tab "Image 1".
                    tabPage.Text = "Image " + (i + 1);
                    pictureBox.Image = (Image)images[i];
                }
                else
                {
                    tabPage.Text = (string)images[i];
                    // The file stays open until this image is disposed at the start of the next
                    // fill.
                    pictureBox.Image = Image.FromFile((string)images[i]);
                }

                tabPage.Controls.Add(pictureBox);
                tabControl1.TabPages.Add(tabPage);
            }
        }

        private void btnScanToFilesAsync_Click(object sender, EventArgs e)
        {
            Bytescout.Scan.Scan scan = new Bytescout.Scan.Scan();
            scan.SaveTo = SaveTo.Files;
            // With files requested, FillTabsWithImages takes the non-Image entries as paths and
            // loads them from disk.
            scan.OutputFormat = OutputFormat.PNG;
            scan.TransferFinished += scan_TransferFinished;
            scan.AcquireImagesAsync(Handle);
        }
        
        private void btnOptions_Click(object sender, EventArgs e)
        {
            // The dialog is shown for a new Scan instance that is not kept afterwards.
            Bytescout.Scan.Scan.ShowOptionsDialog(new Bytescout.Scan.Scan());
        }
    }
}
