// Stand-in for the scanning library that src/Form1.cs uses, and for the scanner behind it: neither can
// be had here. Written from Form1's calls alone. The scanner's feeder is the folder that the environment
// variable SCAN_SOURCE names: each file in it is one page, taken in ordinal file-name order.
using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Threading;
using System.Windows.Forms;

namespace Bytescout.Scan
{
    public enum SaveTo { Images, Files }

    public enum OutputFormat { PNG }

    public delegate void TransferFinishedEventHandler(Scan sender, ArrayList scannedImages);

    public class Scan
    {
        public SaveTo SaveTo { get; set; }
        public OutputFormat OutputFormat { get; set; }
        public event TransferFinishedEventHandler TransferFinished;

        /// <summary>
        /// Returns at once; the pages are read on a background thread, then TransferFinished is raised
        /// once on the UI thread of the window whose handle is given.
        /// </summary>
        public void AcquireImagesAsync(IntPtr windowHandle)
        {
            Control window = Control.FromHandle(windowHandle);
            ThreadPool.QueueUserWorkItem(delegate
            {
                ArrayList scannedImages = ReadPages();
                window.BeginInvoke((MethodInvoker)delegate
                {
                    if (TransferFinished != null)
                        TransferFinished(this, scannedImages);
                });
            });
        }

        /// <summary>
        /// One Image a page (SaveTo.Images), or the path of one new file a page, saved in a folder made
        /// new for this acquisition (SaveTo.Files). No SCAN_SOURCE, or an empty folder: no pages.
        /// </summary>
        private ArrayList ReadPages()
        {
            ArrayList scannedImages = new ArrayList();
            string source = Environment.GetEnvironmentVariable("SCAN_SOURCE");
            if (string.IsNullOrEmpty(source))
                return scannedImages;

            string[] files = Directory.GetFiles(source);
            Array.Sort(files, StringComparer.Ordinal);
            string folder = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            if (SaveTo == SaveTo.Files)
                Directory.CreateDirectory(folder);
            for (int i = 0; i < files.Length; i++)
            {
                // A copy, so that the page file is not held open afterwards.
                Bitmap page;
                using (Image image = Image.FromFile(files[i]))
                    page = new Bitmap(image);

                if (SaveTo == SaveTo.Images)
                {
                    scannedImages.Add(page);
                    continue;
                }
                string path = Path.Combine(folder, "page" + (i + 1) + "." + OutputFormat.ToString().ToLowerInvariant());
                page.Save(path, ImageFormat.Png);
                page.Dispose();
                scannedImages.Add(path);
            }
            return scannedImages;
        }

        /// <summary>
        /// A modal dialog in which the instance's settings can be seen and changed.
        /// </summary>
        public static void ShowOptionsDialog(Scan scanInstance)
        {
            using (Form dialog = new Form())
            {
                PropertyGrid grid = new PropertyGrid();
                grid.Dock = DockStyle.Fill;
                grid.SelectedObject = scanInstance;
                dialog.Text = "Options";
                dialog.Controls.Add(grid);
                dialog.ShowDialog();
            }
        }
    }
}
