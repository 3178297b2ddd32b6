/*
 * Tests the first start: MainPage opens listing five resolutions, and the burst choice and slider
 * value set before Close come back at the next Start.
 */
using System.Linq;
using System.Windows.Controls;
using PhoneHost;
using Xunit;

namespace renzokueng.Tests
{
    public class StartTests : PhoneTest
    {
        [Fact]
        public void StartsOnMainPageWithTheResolutionsThatFit()
        {
            Program.Start();

            Assert.IsType<MainPage>(Program.Page);
            var listed = Find<ListBox>("listBox1").Items.Cast<ListBoxItem>().Select(i => i.Content);
            Assert.Equal(new object[] { "2048x1536", "1600x1200", "1280x960", "1280x720", "640x480" }, listed);
        }

        [Fact]
        public void ANewStartRestoresTheSavedSettings()
        {
            Program.Start();
            Do("select listBox2 2", "slide slider1 0.5");
            Program.Close();

            Program.Start();

            Assert.Equal(2, Find<ListBox>("listBox2").SelectedIndex);
            Assert.Equal(0.5, Find<Slider>("slider1").Value);
        }
    }
}
