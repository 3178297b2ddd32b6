// Stand-in of the phone's Silverlight runtime: System.Windows and the namespaces beside it that src/ imports.
using System.Collections.Generic;
using System.IO;
using System.IO.IsolatedStorage;
using System.Linq;
using System.Reflection;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Resources;
using System.Windows.Threading;
using Microsoft.Devices;

namespace System.Windows
{
    /// <summary>
    /// BeginInvoke and timers only record work on one dispatcher, which runs it when the host calls
    /// Run. Nothing runs on a thread of its own.
    /// </summary>
    public enum Visibility { Visible, Collapsed }
    public enum HorizontalAlignment { Left, Center, Right, Stretch }
    public enum VerticalAlignment { Top, Center, Bottom, Stretch }

    public struct Size
    {
        public Size(double width, double height) { Width = width; Height = height; }
        public double Width { get; set; }
        public double Height { get; set; }
        public override string ToString() => Width + "x" + Height;
    }

    public struct Point
    {
        public Point(double x, double y) { X = x; Y = y; }
        public double X { get; set; }
        public double Y { get; set; }
    }

    public struct Thickness
    {
        public Thickness(double left, double top, double right, double bottom) { Left = left; Top = top; Right = right; Bottom = bottom; }
        public double Left, Top, Right, Bottom;
    }

    public class Application
    {
        public Application()
        {
            // A new App is a new start of the app on the phone: nothing queued, no listeners,
            // settings read again from the isolated store.
            Current = this;
            Deployment.Current.Dispatcher = new Dispatcher();
            CameraButtons.Reset();
            IsolatedStorageSettings.ApplicationSettings = new IsolatedStorageSettings();
        }

        public static Application Current { get; private set; }
        public UIElement RootVisual { get; set; }

        // "/assembly;component/path" names a resource of that assembly, "/path" one of the app.
        public static StreamResourceInfo GetResourceStream(Uri uriResource)
        {
            var path = uriResource.OriginalString.TrimStart('/');
            var assembly = Current.GetType().Assembly;
            var split = path.IndexOf(";component/");
            if (split >= 0)
            {
                assembly = Assembly.Load(path.Substring(0, split));
                path = path.Substring(split + 11);
            }
            var stream = assembly.GetManifestResourceStream(path);
            return stream == null ? null : new StreamResourceInfo { Stream = stream };
        }

        public static void LoadComponent(object component, Uri resourceLocator)
        {
            var info = GetResourceStream(resourceLocator) ?? throw new FileNotFoundException(resourceLocator.OriginalString);
            Xaml.Load(component, info.Stream);
        }
    }

    public class Deployment
    {
        public static Deployment Current { get; } = new Deployment();
        public Dispatcher Dispatcher { get; internal set; } = new Dispatcher();
    }

    public static class MessageBox
    {
        /// <summary>
        /// The text goes to standard output and nothing waits for an answer. The platform's
        /// MessageBox shows a dialog, blocks and returns a MessageBoxResult.
        /// </summary>
        public static void Show(string messageBoxText) => Console.WriteLine(messageBoxText);
    }

    public class UIElement
    {
        public Dispatcher Dispatcher => Deployment.Current.Dispatcher;
        public Visibility Visibility { get; set; }
        public Transform RenderTransform { get; set; }
        public event EventHandler<GestureEventArgs> Tap;
        public event EventHandler<GestureEventArgs> Hold;
        public event EventHandler<MouseEventArgs> MouseEnter;
        public event EventHandler<ManipulationCompletedEventArgs> ManipulationCompleted;

        // What a finger gives, in order: touch, release, then the gesture.
        internal void Touch(Point position, bool hold)
        {
            MouseEnter?.Invoke(this, new MouseEventArgs());
            ManipulationCompleted?.Invoke(this, new ManipulationCompletedEventArgs());
            (hold ? Hold : Tap)?.Invoke(this, new GestureEventArgs(position));
        }
    }

    public class FrameworkElement : UIElement
    {
        internal Dictionary<string, object> names = new Dictionary<string, object>();
        public string Name { get; set; }
        public double Width { get; set; } = double.NaN;
        public double Height { get; set; } = double.NaN;
        public Thickness Margin { get; set; }
        public HorizontalAlignment HorizontalAlignment { get; set; }
        public VerticalAlignment VerticalAlignment { get; set; }
        public Dictionary<object, object> Resources { get; } = new Dictionary<object, object>();
        public object FindName(string name) => names.GetValueOrDefault(name);
    }
}

namespace System.Windows.Threading
{
    public class Dispatcher
    {
        readonly Queue<Action> queue = new Queue<Action>();
        internal readonly List<DispatcherTimer> timers = new List<DispatcherTimer>();

        /// <summary>
        /// The action only joins the queue, and it runs on the next Run, after everything queued
        /// before it.
        /// </summary>
        public void BeginInvoke(Action a) => queue.Enqueue(a);

        internal void Clear()
        {
            queue.Clear();
            timers.Clear();
        }

        // The phone's UI thread: runs queued work, then each timer as it falls due, until nothing is left.
        internal void Run()
        {
            while (true)
            {
                if (queue.Count > 0)
                {
                    queue.Dequeue()();
                    continue;
                }
                var timer = timers.OrderBy(t => t.due).FirstOrDefault();
                if (timer == null)
                {
                    return;
                }
                var wait = timer.due - DateTime.Now;
                if (wait > TimeSpan.Zero)
                {
                    System.Threading.Thread.Sleep(wait);
                }
                timer.due = DateTime.Now + timer.Interval;
                timer.OnTick();
            }
        }
    }

    public class DispatcherTimer
    {
        internal DateTime due;
        public TimeSpan Interval { get; set; }
        public event EventHandler Tick;

        public void Start()
        {
            due = DateTime.Now + Interval;
            if (!Deployment.Current.Dispatcher.timers.Contains(this))
            {
                Deployment.Current.Dispatcher.timers.Add(this);
            }
        }

        public void Stop() => Deployment.Current.Dispatcher.timers.Remove(this);
        internal void OnTick() => Tick?.Invoke(this, EventArgs.Empty);
    }
}

namespace System.Windows.Resources
{
    public class StreamResourceInfo
    {
        public Stream Stream { get; set; }
    }
}

namespace System.Windows.Input
{
    public class GestureEventArgs : EventArgs
    {
        readonly Point position;
        /// <summary>
        /// relativeTo is ignored here, while the platform converts the position into that element's
        /// coordinates.
        /// </summary>
        public GestureEventArgs(Point position) { this.position = position; }
        // The host gives the position relative to the element touched.
        public Point GetPosition(UIElement relativeTo) => position;
    }

    public class MouseEventArgs : EventArgs { }
    public class ManipulationCompletedEventArgs : EventArgs { }
}

namespace System.Windows.Ink
{
    // Imported by src/ and nothing of it used: the namespace only has to exist.
    internal class Stroke { }
}
