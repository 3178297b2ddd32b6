/*
 * Tests the review page shown after a burst: stepping between shots, saving one or all of them to
 * the folder named by CAMERA_ROLL, and keeping state across an app switch. After the shutter,
 * Burst rewrites the three shot files so that each has its own width, and Shown reads that width
 * back along with the label. Label 1 shows TempJPEG2 and label 3 shows TempJPEG0.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows.Controls;
using System.Windows.Media.Imaging;
using PhoneHost;
using Xunit;

namespace renzokueng.Tests
{
    // After a burst of 3, each shot file is made 1, 2 or 3 pixels wide (TempJPEG0 to TempJPEG2),
    // so that which file is shown, and which is saved, can be told apart.
    public class ReviewTests : PhoneTest
    {
        /// <summary>
        /// Each test gets a new folder, so the asserted names and counts start from nothing.
        /// </summary>
        readonly string roll = Path.Combine(Path.GetTempPath(), "camera-roll-" + Guid.NewGuid());
        /// <summary>
        /// The year, month and day without zero padding, used as the base of every saved file name.
        /// </summary>
        readonly string name = DateTime.Now.Year + "_" + DateTime.Now.Month + "_" + DateTime.Now.Day;

        void Burst()
        {
            Environment.SetEnvironmentVariable("CAMERA_ROLL", roll);
            Program.Start();
            Do("select listBox1 4", "select listBox2 2", "shutter");
            for (int n = 0; n <= 2; n++)
            {
                using (var file = store.CreateFile("TempJPEG" + n))
                {
                    new WriteableBitmap(n + 1, 1).SaveJpeg(file, n + 1, 1, 0, 90);
                }
            }
        }

        static string Shown => Find<TextBlock>("textBlock1").Text + ":" + ((WriteableBitmap)Find<Image>("image1").Source).PixelWidth;

        byte[] Shot(int n)
        {
            using (var file = store.OpenFile("TempJPEG" + n, FileMode.Open))
            using (var bytes = new MemoryStream())
            {
                file.CopyTo(bytes);
                return bytes.ToArray();
            }
        }

        void AssertBackOnMainPage()
        {
            Assert.Contains("All the photographs were saved.", output.ToString());
            Assert.IsType<MainPage>(Program.Page);
        }

        [Fact]
        public void PreviousAndNextStepThroughTheShotsWithWraparound()
        {
            Burst();
            // The width is 480 because this image was decoded from the real shot before Burst
            // rewrote the files.
            Assert.Equal("1:480", Shown);

            Do("button next");
            Assert.Equal("2:2", Shown);
            Do("button previous", "button previous");
            Assert.Equal("3:1", Shown);
        }

        [Fact]
        public void SaveStoresTheShotAndSkipsItUntilAllAreSaved()
        {
            Burst();

            Do("button save");
            Assert.Equal(Shot(2), File.ReadAllBytes(Path.Combine(roll, name + ".jpg")));
            Assert.Equal("2:2", Shown);

            // From 2, next goes to 3, then skips the saved 1 and lands on 2 again.
            Do("button next", "button next");
            Assert.Equal("2:2", Shown);
            Do("button previous");
            Assert.Equal("3:1", Shown);

            Do("button save", "button save");
            // A name already in the folder gets a counter, so the three saves give name.jpg, then
            // (2) and (3).
            Assert.Equal(new[] { name + " (2).jpg", name + " (3).jpg", name + ".jpg" }, Directory.GetFiles(roll).Select(Path.GetFileName).OrderBy(f => f));
            AssertBackOnMainPage();

            Do("shutter");
            Assert.IsType<Page1>(Program.Page);
        }

        [Fact]
        public void ComingBackFromAnotherAppKeepsTheShotShownAndWhatWasSaved()
        {
            Burst();

            Do("button save", "switch");
            Assert.Equal("2:2", Shown);

            Do("button save all");
            // There are three files, not four, because the shot saved before the switch is not
            // saved again.
            Assert.Equal(3, Directory.GetFiles(roll).Length);
            AssertBackOnMainPage();
        }

        [Fact]
        public void SaveAllStoresEachUnsavedShotOnce()
        {
            Burst();

            Do("button save", "button save all");

            // A byte[] has no ordering, so each file is turned into a Base64 string before the two
            // sets are sorted and compared.
            var saved = Directory.GetFiles(roll).Select(File.ReadAllBytes).Select(Convert.ToBase64String);
            var shots = new[] { Shot(0), Shot(1), Shot(2) }.Select(Convert.ToBase64String);
            Assert.Equal(shots.OrderBy(s => s), saved.OrderBy(s => s));
            AssertBackOnMainPage();
        }
    }
}
