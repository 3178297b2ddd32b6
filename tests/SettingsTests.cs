/*
 * Tests the main page's settings: the flash and settings icons, the settings panel and how back
 * and the shutter close it, the viewfinder size for each resolution, icon rotation when the phone
 * turns, and whether choices survive a burst and a restart. Icon reads the file name of the image
 * brush behind a ListBoxItem, which is how each icon's state is observed.
 */
using System.Collections.Generic;
using System.IO;
using System.IO.IsolatedStorage;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Media.Imaging;
using PhoneHost;
using Xunit;

namespace renzokueng.Tests
{
    public class SettingsTests : PhoneTest
    {
        static string Icon(string name) =>
            Path.GetFileName(((BitmapImage)((ImageBrush)Find<ListBoxItem>(name).Background).ImageSource).UriSource.OriginalString);

        [Fact]
        public void FlashIconSelectsItsModeAndIsSaved()
        {
            Program.Start();

            Do("tap listBoxItem3");

            Assert.Equal(new[] { "flashauto2.png", "flashoff.png" }, new[] { Icon("listBoxItem2"), Icon("listBoxItem3") });
            Program.Close();
            // Read after Close, the flash choice is stored as the string 1.
            Assert.Equal("1", IsolatedStorageSettings.ApplicationSettings["FlashMode"]);
        }

        [Fact]
        public void SettingsPanelOpensOnTheIconAndClosesOnBackOrShutter()
        {
            Program.Start();
            var seen = new List<string>();
            // Recorded at press and at release, the icons show the swap to setuicon2 and back.
            Find<ListBoxItem>("listBoxItem1").MouseEnter += (sender, e) => seen.Add(Icon("listBoxItem1"));
            Find<ListBoxItem>("listBoxItem1").ManipulationCompleted += (sender, e) => seen.Add(Icon("listBoxItem1"));

            Do("tap listBoxItem1");
            Assert.Equal(new[] { "setuicon2.png", "setuicon.png" }, seen);
            Assert.Equal(new[] { Visibility.Visible, Visibility.Collapsed }, new[] { Find<Canvas>("canvas2").Visibility, Find<Canvas>("canvas3").Visibility });

            Do("back");
            Assert.IsType<MainPage>(Program.Page);
            Assert.Equal(new[] { Visibility.Collapsed, Visibility.Visible }, new[] { Find<Canvas>("canvas2").Visibility, Find<Canvas>("canvas3").Visibility });

            // With the panel open, the shutter only closes it, so no shot file appears and the
            // page stays.
            Do("tap listBoxItem1", "shutter");
            Assert.Equal(Visibility.Collapsed, Find<Canvas>("canvas2").Visibility);
            Assert.IsType<MainPage>(Program.Page);
            Assert.Empty(store.GetFileNames("TempJPEG*"));
        }

        [Fact]
        public void ResolutionFitsTheViewfinderToItsAspect()
        {
            Program.Start();
            var grid1 = Find<Grid>("grid1");

            Do("select listBox1 3");
            // For 1280x720 at index 3, the height stays 728 and the width is 728 × 720 / 1280 =
            // 409.5.
            Assert.Equal((409.5, 728.0), (grid1.Width, grid1.Height));

            Do("select listBox1 4");
            // For 640x480 the width of 480 limits, which gives a height of 480 × 640 / 480 = 640.
            Assert.Equal((480.0, 640.0), (grid1.Width, grid1.Height));
        }

        static void AssertChoicesKept()
        {
            Assert.IsType<MainPage>(Program.Page);
            Assert.Equal((4, 0), (Find<ListBox>("listBox1").SelectedIndex, Find<ListBox>("listBox2").SelectedIndex));
            Assert.Equal(0.5, Find<Slider>("slider1").Value);
            Assert.Equal("flashon.png", Icon("listBoxItem4"));
        }

        [Fact]
        public void ChoicesComeBackAfterABurstAndAtANewStart()
        {
            Program.Start();
            // Every choice is made before the shutter, so AssertChoicesKept can check it both
            // after the review page and after a restart.
            Do("select listBox1 4", "select listBox2 0", "slide slider1 0.5", "tap listBoxItem4", "shutter");
            Assert.IsType<Page1>(Program.Page);

            Do("back");
            AssertChoicesKept();

            Program.Close();
            Program.Start();
            AssertChoicesKept();
        }

        [Fact]
        public void TurningThePhoneRotatesTheIcons()
        {
            Program.Start();
            var animations = new[] { "listdouble1", "listdouble2", "listdouble3", "listdouble4", "rotedouble" };

            Do("turn LandscapeLeft");
            // Landscape moves canvas1 up by 160 and aims all five icon rotations at 90 degrees.
            Assert.Equal(new Thickness(0, -160, 0, 0), Find<Canvas>("canvas1").Margin);
            Assert.All(animations, name => Assert.Equal(90, Find<DoubleAnimation>(name).To));

            Do("turn Portrait");
            Assert.Equal(new Thickness(0, 0, 0, 0), Find<Canvas>("canvas1").Margin);
            Assert.All(animations, name => Assert.Equal(0, Find<DoubleAnimation>(name).To));
        }
    }
}
