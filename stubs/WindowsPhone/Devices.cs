// Stand-in of the phone's camera, shutter key, camera roll and application settings.
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Media.Imaging;
using SkiaSharp;

namespace Microsoft.Devices
{
    /// <summary>
    /// Camera work answers through the dispatcher's queue, so its events fire only when the host
    /// next runs that queue. Settings and the camera roll are kept in files.
    /// </summary>
    public enum FlashMode { On, Off, Auto }

    public class CameraOperationCompletedEventArgs : EventArgs
    {
        public CameraOperationCompletedEventArgs(bool succeeded) { Succeeded = succeeded; }
        public bool Succeeded { get; }
    }

    public class ContentReadyEventArgs : EventArgs
    {
        public ContentReadyEventArgs(Stream imageStream) { ImageStream = imageStream; }
        public Stream ImageStream { get; }
    }

    public static class CameraButtons
    {
        public static event EventHandler ShutterKeyHalfPressed;
        public static event EventHandler ShutterKeyPressed;

        internal static void Reset() => ShutterKeyHalfPressed = ShutterKeyPressed = null;
        internal static void Press(bool full) => (full ? ShutterKeyPressed : ShutterKeyHalfPressed)?.Invoke(null, EventArgs.Empty);
    }

    // The camera sees a scene: a picture file, which the host names.
    public class PhotoCamera : IDisposable
    {
        internal static string Scene = Path.Combine(AppContext.BaseDirectory, "scene.png");
        static readonly CameraOperationCompletedEventArgs done = new CameraOperationCompletedEventArgs(true);
        bool initialized;
        BitmapSource scene;

        public event EventHandler<CameraOperationCompletedEventArgs> Initialized;
        public event EventHandler<CameraOperationCompletedEventArgs> CaptureCompleted;
        public event EventHandler<CameraOperationCompletedEventArgs> AutoFocusCompleted;
        public event EventHandler<ContentReadyEventArgs> CaptureImageAvailable;

        /// <summary>
        /// This is a fixed angle here, while the platform reports the angle of the phone's camera
        /// sensor.
        /// </summary>
        public double Orientation => 90;

        // The resolutions this phone's camera lists; a test may give it another phone's.
        internal static Size[] Resolutions =
        {
            new Size(3264, 2448), new Size(2592, 1944), new Size(2048, 1536), new Size(1600, 1200),
            new Size(1280, 960), new Size(1280, 720), new Size(640, 480)
        };

        public IEnumerable<Size> AvailableResolutions => Resolutions;

        public Size Resolution { get; set; } = new Size(3264, 2448);
        public Size PreviewResolution => new Size(640, 640 * Resolution.Height / Resolution.Width);
        public FlashMode FlashMode { get; set; }

        // The camera answers later, from its own thread: here, through the dispatcher's queue.
        static void Later(Action action) => Deployment.Current.Dispatcher.BeginInvoke(action);

        internal void Start() => Later(() =>
        {
            initialized = true;
            Initialized?.Invoke(this, done);
        });

        public void CaptureImage()
        {
            if (!initialized)
            {
                throw new InvalidOperationException("The camera is not ready: it has not been initialized.");
            }
            var jpeg = new MemoryStream();
            using (var shot = See(Resolution))
            {
                shot.Encode(jpeg, SKEncodedImageFormat.Jpeg, 95);
            }
            jpeg.Position = 0;
            Later(() => CaptureImageAvailable?.Invoke(this, new ContentReadyEventArgs(jpeg)));
            Later(() => CaptureCompleted?.Invoke(this, done));
        }

        /// <summary>
        /// Succeeded is always true here.
        /// </summary>
        public void Focus() => Later(() => AutoFocusCompleted?.Invoke(this, done));

        /// <summary>
        /// The point is ignored here, while the platform focuses at the given point.
        /// </summary>
        public void FocusAtPoint(double x, double y) => Focus();

        public void GetPreviewBufferArgb32(int[] pixelData)
        {
            using (var shot = See(PreviewResolution))
            {
                Marshal.Copy(shot.GetPixels(), pixelData, 0, pixelData.Length);
            }
        }

        public void Dispose() => initialized = false;

        // The scene is read once a camera, not again for each shot or preview frame.
        SKBitmap See(Size size)
        {
            if (scene == null)
            {
                scene = new BitmapSource();
                using (var file = File.OpenRead(Scene))
                {
                    scene.SetSource(file);
                }
            }
            return scene.Scaled(size.Width, size.Height);
        }
    }
}

namespace Microsoft.Xna.Framework.Media
{
    // The camera roll is a folder: CAMERA_ROLL, else "Camera Roll" in the user's Pictures.
    public class MediaLibrary
    {
        /// <summary>
        /// The platform's method returns a Picture for the saved image, while this one returns
        /// nothing.
        /// </summary>
        public void SavePictureToCameraRoll(string name, Stream source)
        {
            var folder = Environment.GetEnvironmentVariable("CAMERA_ROLL")
                ?? Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.MyPictures, Environment.SpecialFolderOption.DoNotVerify), "Camera Roll");
            Directory.CreateDirectory(folder);
            var path = Path.Combine(folder, name);
            for (int n = 2; File.Exists(path); n++)
            {
                path = Path.Combine(folder, Path.GetFileNameWithoutExtension(name) + " (" + n + ")" + Path.GetExtension(name));
            }
            using (var target = File.Create(path))
            {
                source.CopyTo(target);
            }
        }
    }
}

namespace System.IO.IsolatedStorage
{
    // String values, one "key<TAB>value" line each, kept in a file of the app's isolated store.
    public class IsolatedStorageSettings
    {
        const string FileName = "ApplicationSettings";
        readonly Dictionary<string, object> values = new Dictionary<string, object>();

        internal IsolatedStorageSettings()
        {
            var store = IsolatedStorageFile.GetUserStoreForApplication();
            if (store.FileExists(FileName))
            {
                using (var reader = new StreamReader(store.OpenFile(FileName, FileMode.Open)))
                {
                    for (var line = reader.ReadLine(); line != null; line = reader.ReadLine())
                    {
                        var pair = line.Split('\t', 2);
                        values[pair[0]] = pair[1];
                    }
                }
            }
        }

        public static IsolatedStorageSettings ApplicationSettings { get; internal set; }

        public bool Contains(string key) => values.ContainsKey(key);

        public object this[string key]
        {
            get { return values[key]; }
            set
            {
                // Each set writes the file at once, and after a restart values come back as their
                // ToString text. The platform serializes typed values when Save is called.
                values[key] = value;
                using (var writer = new StreamWriter(IsolatedStorageFile.GetUserStoreForApplication().CreateFile(FileName)))
                {
                    foreach (var pair in values)
                    {
                        writer.WriteLine(pair.Key + "\t" + pair.Value);
                    }
                }
            }
        }
    }
}
