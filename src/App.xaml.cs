using System.Windows;
using Microsoft.Phone.Controls;

namespace renzokueng
{
    public partial class App : Application
    {
        // アプリのフレーム
        public PhoneApplicationFrame RootFrame { get; private set; }

        public App()
        {
            InitializeComponent();

            // The phone sends this frame to the manifest's start page.
            RootFrame = new PhoneApplicationFrame();
            RootVisual = RootFrame;
        }
    }
}
