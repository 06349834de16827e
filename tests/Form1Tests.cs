/*
 * Drives Form1 through its buttons in xUnit tests. Pages come from blank bitmaps written to a new
 * folder whose path is put in the SCAN_SOURCE environment variable. Each scan test shows a form,
 * clicks a button and pumps messages until the tab control's first page changes. It then checks
 * the tab count, titles and image sizes. The options test closes the modal dialog from a timer so
 * that the click can return.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Windows.Forms;
using Xunit;

namespace Test
{
    public class Form1Tests
    {
        /// <summary>
        /// Fills a new feeder folder with one blank page a size, in that file-name order, and names it
        /// in SCAN_SOURCE.
        /// </summary>
        private static void Feed(params Size[] pages)
        {
            string folder = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            Directory.CreateDirectory(folder);
            // Files are named page0.bmp, page1.bmp and so on, so ordinal sorting keeps index order
            // only below ten pages, since page10 sorts before page2.
            for (int i = 0; i < pages.Length; i++)
                using (Bitmap page = new Bitmap(pages[i].Width, pages[i].Height))
                    page.Save(Path.Combine(folder, "page" + i + ".bmp"), ImageFormat.Bmp);
            // The variable is process-wide, so each later Feed call redirects every later scan in
            // the process.
            Environment.SetEnvironmentVariable("SCAN_SOURCE", folder);
        }

        /// <summary>
        /// Clicks the form's named button, then pumps messages until the tab control changes or five
        /// seconds pass.
        /// </summary>
        private static TabControl Click(Form1 form, string button)
        {
            TabControl tabs = (TabControl)form.Controls["tabControl1"];
            // Completion is detected by the first tab page reference changing. In
            // AnEmptyFeederClearsTheTabs the second click goes from one page to null.
            TabPage first = tabs.TabCount > 0 ? tabs.TabPages[0] : null;
            ((Button)form.Controls[button]).PerformClick();
            // DoEvents lets queued callbacks run on this thread; without pumping, the tabs could
            // not change and the loop would simply time out after five seconds.
            for (DateTime end = DateTime.Now.AddSeconds(5); DateTime.Now < end && (tabs.TabCount > 0 ? tabs.TabPages[0] : null) == first; )
                Application.DoEvents();
            return tabs;
        }

        private static Size PageSize(TabControl tabs, int index)
        {
            // Expects the tab's first control to be a PictureBox holding the page.
            return ((PictureBox)tabs.TabPages[index].Controls[0]).Image.Size;
        }

        [Fact]
        public void ScanToImagesShowsOneTabAPageInFileNameOrder()
        {
            // Distinct sizes make order visible: 40x30 must land on Image 1.
            Feed(new Size(40, 30), new Size(20, 50));
            using (Form1 form = new Form1())
            {
                form.Show();
                TabControl tabs = Click(form, "btnScanToImagesAsync");
                Assert.Equal(2, tabs.TabCount);
                Assert.Equal("Image 1", tabs.TabPages[0].Text);
                Assert.Equal("Image 2", tabs.TabPages[1].Text);
                Assert.Equal(new Size(40, 30), PageSize(tabs, 0));
                Assert.Equal(new Size(20, 50), PageSize(tabs, 1));
            }
        }

        [Fact]
        public void ScanToFilesShowsTheSavedPngFiles()
        {
            Feed(new Size(40, 30), new Size(20, 50));
            using (Form1 form = new Form1())
            {
                form.Show();
                TabControl tabs = Click(form, "btnScanToFilesAsync");
                Assert.Equal(2, tabs.TabCount);
                foreach (TabPage page in tabs.TabPages)
                    Assert.True(page.Text.EndsWith(".png") && File.Exists(page.Text), page.Text);
                Assert.Equal(new Size(40, 30), PageSize(tabs, 0));
                Assert.Equal(new Size(20, 50), PageSize(tabs, 1));
            }
        }

        [Fact]
        public void AnEmptyFeederClearsTheTabs()
        {
            Feed(new Size(40, 30));
            using (Form1 form = new Form1())
            {
                form.Show();
                Assert.Equal(1, Click(form, "btnScanToImagesAsync").TabCount);
                // With no sizes, Feed creates an empty folder, so the next scan yields no pages.
                Feed();
                Assert.Equal(0, Click(form, "btnScanToImagesAsync").TabCount);
            }
        }

        [Fact]
        public void OptionsOpensAModalDialogThatReturnsWhenClosed()
        {
            bool closed = false;
            using (Form1 form = new Form1())
            using (Timer timer = new Timer())
            {
                form.Show();
                // ShowDialog blocks the click below inside a modal loop that still dispatches
                // these ticks, so the handler can find and close the dialog.
                timer.Tick += delegate
                {
                    foreach (Form open in Application.OpenForms)
                        if (open.Text == "Options" && open.Modal)
                        {
                            timer.Stop();
                            open.Close();
                            closed = true;
                            return;
                        }
                };
                timer.Start();
                ((Button)form.Controls["btnOptions"]).PerformClick();
            }
            // closed is set only if a modal Options window was found during the click.
            Assert.True(closed);
        }
    }
}
