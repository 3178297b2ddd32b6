// Stand-in of the phone's controls, pages, frame, navigation and application bar.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Navigation;
using System.Xml.Linq;
using Microsoft.Phone.Shell;

namespace System.Windows.Controls
{
    /// <summary>
    /// Pages come from the x:Class of the addressed XAML and change at once. The old page is told
    /// it is left before the new one is told it is shown.
    /// </summary>
    public class Control : FrameworkElement
    {
        public Brush Background { get; set; }
        public Brush Foreground { get; set; }
        public double FontSize { get; set; }
        public FontFamily FontFamily { get; set; }
        public HorizontalAlignment HorizontalContentAlignment { get; set; }
        public VerticalAlignment VerticalContentAlignment { get; set; }
    }

    public class ContentControl : Control
    {
        public object Content { get; set; }
    }

    public class ListBoxItem : ContentControl { }

    public class Panel : FrameworkElement
    {
        public Brush Background { get; set; }
        public List<UIElement> Children { get; } = new List<UIElement>();
    }

    public class Grid : Panel { }
    public class Canvas : Panel { }

    /// <summary>
    /// These arguments carry no added or removed items, unlike the platform's, which list them.
    /// </summary>
    public class SelectionChangedEventArgs : EventArgs { }

    public class ListBox : Control
    {
        int selectedIndex = -1;

        public ListBox()
        {
            // Clearing the items leaves nothing selected.
            Items.CollectionChanged += (sender, e) =>
            {
                if (e.Action == NotifyCollectionChangedAction.Reset)
                {
                    SelectedIndex = -1;
                }
            };
        }

        public ObservableCollection<object> Items { get; } = new ObservableCollection<object>();
        public event EventHandler<SelectionChangedEventArgs> SelectionChanged;

        public int SelectedIndex
        {
            get { return selectedIndex; }
            set
            {
                if (value != selectedIndex)
                {
                    selectedIndex = value;
                    SelectionChanged?.Invoke(this, new SelectionChangedEventArgs());
                }
            }
        }
    }

    public class RangeBase : Control
    {
        public double Minimum { get; set; }
        public double Maximum { get; set; }
        /// <summary>
        /// Value is neither kept between Minimum and Maximum nor reported through a ValueChanged
        /// event here, unlike the platform's RangeBase.
        /// </summary>
        public double Value { get; set; }
    }

    public class Slider : RangeBase { }

    public class ProgressBar : RangeBase
    {
        public bool IsIndeterminate { get; set; }
    }

    public class Image : FrameworkElement
    {
        public ImageSource Source { get; set; }
        public Stretch Stretch { get; set; }
    }

    public class TextBlock : FrameworkElement
    {
        public string Text { get; set; }
    }
}

namespace System.Windows.Navigation
{
    /// <summary>
    /// These arguments carry no Uri or content, unlike the platform's NavigationEventArgs.
    /// </summary>
    public class NavigationEventArgs : EventArgs { }

    public class NavigationService
    {
        readonly Microsoft.Phone.Controls.PhoneApplicationFrame frame;
        readonly Stack<Microsoft.Phone.Controls.PhoneApplicationPage> backStack = new Stack<Microsoft.Phone.Controls.PhoneApplicationPage>();

        internal NavigationService(Microsoft.Phone.Controls.PhoneApplicationFrame frame) { this.frame = frame; }

        // The page is the x:Class of the XAML that the address names.
        public bool Navigate(Uri source)
        {
            var xaml = XElement.Load(Application.GetResourceStream(source).Stream);
            var type = Application.Current.GetType().Assembly.GetType(xaml.Attribute(Xaml.X + "Class").Value);
            var page = (Microsoft.Phone.Controls.PhoneApplicationPage)Activator.CreateInstance(type);
            page.NavigationService = this;
            if (frame.Content is Microsoft.Phone.Controls.PhoneApplicationPage left)
            {
                backStack.Push(left);
            }
            // Navigation has finished before Navigate returns here, while on the platform it
            // completes later.
            frame.Show(page);
            return true;
        }

        // With nothing behind, going back closes the app.
        public void GoBack()
        {
            // The platform's GoBack throws InvalidOperationException here instead, since there is
            // nothing to go back to.
            if (backStack.Count == 0)
            {
                frame.Close();
                return;
            }
            frame.Show(backStack.Pop());
        }
    }
}

namespace Microsoft.Phone.Controls
{
    public enum PageOrientation { Portrait, LandscapeLeft, LandscapeRight }
    public enum SupportedPageOrientation { Portrait, Landscape, PortraitOrLandscape }

    public class OrientationChangedEventArgs : EventArgs
    {
        public OrientationChangedEventArgs(PageOrientation orientation) { Orientation = orientation; }
        public PageOrientation Orientation { get; }
    }

    public class PerformanceProgressBar : ProgressBar { }

    public class PhoneApplicationPage : ContentControl
    {
        public SupportedPageOrientation SupportedOrientations { get; set; }
        public PageOrientation Orientation { get; set; }
        public ApplicationBar ApplicationBar { get; set; }
        public NavigationService NavigationService { get; internal set; }
        public event EventHandler<CancelEventArgs> BackKeyPress;
        public event EventHandler<OrientationChangedEventArgs> OrientationChanged;

        protected internal virtual void OnNavigatedTo(NavigationEventArgs e) { }
        protected internal virtual void OnNavigatedFrom(NavigationEventArgs e) { }

        internal void Turn(PageOrientation orientation)
        {
            Orientation = orientation;
            OrientationChanged?.Invoke(this, new OrientationChangedEventArgs(orientation));
        }

        // Back key: the page may cancel it, else the frame goes back.
        internal void BackKey()
        {
            var e = new CancelEventArgs();
            BackKeyPress?.Invoke(this, e);
            if (!e.Cancel)
            {
                NavigationService.GoBack();
            }
        }
    }

    public class PhoneApplicationFrame : ContentControl
    {
        readonly NavigationService service;

        public PhoneApplicationFrame() { service = new NavigationService(this); }

        public bool Navigate(Uri source) => service.Navigate(source);

        // The page on screen is left before the next one, if any, is shown.
        internal void Show(PhoneApplicationPage page)
        {
            (Content as PhoneApplicationPage)?.OnNavigatedFrom(new NavigationEventArgs());
            Content = page;
            page?.OnNavigatedTo(new NavigationEventArgs());
        }

        // The app is left: the page on screen is told, as the phone does, and nothing queued runs after.
        internal void Close()
        {
            Show(null);
            Dispatcher.Clear();
        }
    }
}

namespace Microsoft.Phone.Shell
{
    public class ApplicationBar
    {
        public bool IsVisible { get; set; }
        public bool IsMenuEnabled { get; set; }
        public List<ApplicationBarIconButton> Buttons { get; } = new List<ApplicationBarIconButton>();
    }

    public class ApplicationBarIconButton
    {
        public Uri IconUri { get; set; }
        public string Text { get; set; }
        public event EventHandler Click;
        internal void PerformClick() => Click?.Invoke(this, EventArgs.Empty);
    }
}
