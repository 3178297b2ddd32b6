// Stand-in of the phone: starts the app on the manifest's start page, then reads gestures, one a
// line, from standard input, gives each to the app, runs its queued work and prints the page on screen.
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Xml.Linq;
using Microsoft.Devices;
using Microsoft.Phone.Controls;

namespace PhoneHost
{
    /// <summary>
    /// Each line is split on spaces into a gesture word, an element name and invariant-culture
    /// numbers, then raised on the page or its controls. Queued work and timers then run until none
    /// is left, and the page is printed. Reading stops at the end of input or when no page is
    /// shown, and the frame is then closed.
    /// </summary>
    public static class Program
    {
        public static PhoneApplicationFrame Frame { get; private set; }

        public static PhoneApplicationPage Page => Frame.Content as PhoneApplicationPage;

        static int Main(string[] args)
        {
            if (args.Length > 0)
            {
                PhotoCamera.Scene = args[0];
            }
            Start();
            Show();
            for (var line = Console.ReadLine(); line != null && Page != null; line = Console.ReadLine())
            {
                try
                {
                    Gesture(line);
                }
                catch (Exception ex)
                {
                    Console.WriteLine("error: " + ex.Message);
                }
                Show();
            }
            Close();
            Show();
            return 0;
        }

        // The phone creates App and sends its frame to the NavigationPage of WMAppManifest.xml.
        public static void Start(bool run = true)
        {
            Frame = new renzokueng.App().RootFrame;
            var manifest = XDocument.Load(Application.GetResourceStream(new Uri("/Properties/WMAppManifest.xml", UriKind.Relative)).Stream);
            var start = manifest.Descendants("DefaultTask").First().Attribute("NavigationPage").Value;
            Frame.Navigate(new Uri("/" + start, UriKind.Relative));
            if (run)
            {
                Run();
            }
        }

        public static void Run() => Deployment.Current.Dispatcher.Run();

        public static void Close() => Frame.Close();

        public static void Gesture(string line)
        {
            var words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
            Func<int, double> number = i => words.Length > i ? double.Parse(words[i], System.Globalization.CultureInfo.InvariantCulture) : 0;
            Func<object> named = () => Page.FindName(words[1]) ?? throw new ArgumentException("no element " + words[1]);
            switch (words.FirstOrDefault())
            {
                case "shutter":
                    CameraButtons.Press(true);
                    break;
                case "half":
                    CameraButtons.Press(false);
                    break;
                case "tap":
                case "hold":
                    ((UIElement)named()).Touch(new Point(number(2), number(3)), words[0] == "hold");
                    break;
                case "select":
                    ((ListBox)named()).SelectedIndex = (int)number(2);
                    break;
                case "slide":
                    ((Slider)named()).Value = number(2);
                    break;
                case "back":
                    Page.BackKey();
                    break;
                case "switch":
                    // The user goes to another app and comes back: the page is left and shown again.
                    var page = Page;
                    Frame.Show(null);
                    Frame.Show(page);
                    break;
                case "turn":
                    Page.Turn(Enum.Parse<PageOrientation>(words[1]));
                    break;
                case "button":
                    Page.ApplicationBar.Buttons.First(b => b.Text == line.Substring(7).Trim()).PerformClick();
                    break;
                default:
                    throw new ArgumentException("unknown gesture: " + line);
            }
            Run();
        }

        static void Show() => Console.WriteLine("on screen: " + (Page == null ? "nothing, the app is closed" : Page.GetType().Name));
    }
}
