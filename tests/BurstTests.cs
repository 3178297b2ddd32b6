/*
 * Drives whole bursts through the app and checks the files they leave in isolated storage. Most
 * tests start through StartForBurst, then decode TempJPEG0 to TempJPEG2 and compare each one's
 * size and quarter colours with one expected string. The test that changes the static camera
 * resolutions puts them back before asserting.
 */
using System.IO;
using System.Windows;
using System.Windows.Media.Imaging;
using Microsoft.Devices;
using PhoneHost;
using Xunit;

namespace renzokueng.Tests
{
    // Bursts of 3 at 640x480; the scene's quarters are red, green / blue, yellow.
    public class BurstTests : PhoneTest
    {
        void StartForBurst(params string[] gestures)
        {
            Program.Start();
            // Index 4 of listBox1 is 640x480 in the start-up list, and index 2 of listBox2 gives
            // the three shots that AssertBurst counts.
            Do("select listBox1 4", "select listBox2 2");
            Do(gestures);
        }

        // The size of shot n and the colours of its quarters, read left to right, top to bottom.
        string Shot(int n)
        {
            var shot = new WriteableBitmap(0, 0);
            using (var file = store.OpenFile("TempJPEG" + n, FileMode.Open))
            {
                shot.SetSource(file);
            }
            var quarters = "";
            foreach (var (x, y) in new[] { (1, 1), (3, 1), (1, 3), (3, 3) })
            {
                // Samples the centre of each quarter; for a 640x480 shot, (3, 1) reads row 120 and
                // column 480.
                var pixel = shot.Pixels[y * shot.PixelHeight / 4 * shot.PixelWidth + x * shot.PixelWidth / 4];
                // Takes the top bit of red, green and blue as 1, 2 and 4 and picks the letter at
                // their sum, so yellow 0xFFFFFF00 gives 1 + 2 = 3, Y.
                quarters += "KRGYBMCW"[((pixel >> 23) & 1) + ((pixel >> 14) & 2) + ((pixel >> 5) & 4)];
            }
            return shot.PixelWidth + "x" + shot.PixelHeight + " " + quarters;
        }

        void AssertBurst(string expected)
        {
            Assert.IsType<Page1>(Program.Page);
            Assert.Equal(new[] { expected, expected, expected }, new[] { Shot(2), Shot(1), Shot(0) });
            // A missing fourth file shows the burst stopped at three.
            Assert.False(store.FileExists("TempJPEG3"));
        }

        /// <summary>
        /// The Portrait string BRYG is the scene turned a quarter clockwise, and the LandscapeRight
        /// string YBGR is the scene turned half way round.
        /// </summary>
        [Theory]
        [InlineData("Portrait", "480x640 BRYG")]
        [InlineData("LandscapeLeft", "640x480 RGBY")]
        [InlineData("LandscapeRight", "640x480 YBGR")]
        public void ShutterSavesUprightShotsAtTheChosenResolution(string orientation, string expected)
        {
            StartForBurst("turn " + orientation, "shutter");

            AssertBurst(expected);
        }

        [Fact]
        public void TapOnTheViewfinderShootsTheSameBurst()
        {
            StartForBurst("tap grid1 240 320");

            AssertBurst("480x640 BRYG");
        }

        [Fact]
        public void HalfPressOnlyFocusesAndATapAfterItStillShoots()
        {
            StartForBurst("half");

            Assert.IsType<MainPage>(Program.Page);
            Assert.Empty(store.GetFileNames("TempJPEG*"));

            Do("tap grid1 240 320");
            AssertBurst("480x640 BRYG");
        }

        [Fact]
        public void HoldSavesPreviewFrames()
        {
            StartForBurst("hold grid1 240 320");

            AssertBurst("480x640 BRYG");
        }

        [Fact]
        public void HoldDoesNothingOnACameraWithNo4To3Resolution()
        {
            var resolutions = PhotoCamera.Resolutions;
            PhotoCamera.Resolutions = new[] { new Size(1280, 720) };
            try
            {
                Program.Start();
                Do("hold grid1 240 320");
            }
            finally
            {
                // Resolutions is static, so it is restored even if Start or the gesture throws.
                PhotoCamera.Resolutions = resolutions;
            }

            Assert.IsType<MainPage>(Program.Page);
            Assert.Empty(store.GetFileNames("TempJPEG*"));
        }

        [Fact]
        public void ACaptureThatFailsShowsItsMessageAndGoesBack()
        {
            Program.Start(run: false);

            Do("shutter");

            Assert.Contains("not been initialized", output.ToString());
            Assert.Null(Program.Page);
        }
    }
}
