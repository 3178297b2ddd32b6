/*
 * Runs a burst-shooting camera page. A shutter press, a tap or a hold on the viewfinder starts a
 * run of maisuu + 1 shots, and each shot is rotated to the page angle and saved as a JPEG in
 * isolated storage before the app goes on to Page1.xaml. A tap or full press uses
 * cam.CaptureImage: CaptureCompleted chains the next capture and CaptureImageAvailable saves each
 * photo. A hold instead lets readTimer copy frames from the preview buffer. The handlers share
 * capmaisuu, whose zero value marks the page idle, and hozonmaisu, which ends the run at zero;
 * flash, resolution, shot count and speed are loaded on the first visit and saved on leaving.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Navigation;
using System.Windows.Threading;
using Microsoft.Phone.Controls;
using Microsoft.Devices;
using System.Threading;
using System.Windows.Media.Imaging;
using System.IO.IsolatedStorage;
using System.ComponentModel;

namespace renzokueng
{
    public partial class MainPage : PhoneApplicationPage
    {
        // カメラ
        PhotoCamera cam;
        // 撮影枚数
        int maisuu = 9;
        // 撮影した枚数
        int capmaisuu ;
        // 解像度の初期値
        int kaizoudo;
        // フラッシュモードのアイコン
        string[] iconpath = { "flashauto", "flashoff", "flashon" };
        /// <summary>
        /// Index into iconpath and into canvas3.Children for the chosen flash mode: 0 is auto, 1 is
        /// off and 2 is on, matching the switch statements that set cam.FlashMode.
        /// </summary>
        int sentakuicon;
        // 設定画面か制御用フラグ
        Boolean backbutton;
        // 画像の修正用角度
        double caprote;
        // 解像度リスト
        IEnumerable<Size> resList;
        // ページ表示の際の角度
        int nowrote;
        // スライダーのバリュー
        double speed = 1;
        // キャプチャースピード
        int capspeed = 100 ;
        // ページ起動が初めてなら
        Boolean openpage ;
        // フォーカス後の撮影制御用
        Boolean hanosi ;
        // 保存する枚数
        int hozonmaisu ;

        // プレビューバッファ　連写用
        Boolean previewshoot;
        // プレビュー用タイマー
        DispatcherTimer readTimer = new DispatcherTimer();
        /// <summary>
        /// Preview buffer size in pixels. grid1_Hold reads it after the 4:3 resolution is set, and
        /// readTimer_Tick uses it to size both the pixel array and the bitmap.
        /// </summary>
        int prewidth;
        int preheight;
        /// <summary>
        /// Index in resList of the first 4:3 resolution, found in camera_Initialized. While it is
        /// -1, tap and hold start nothing.
        /// </summary>
        int preint = -1;


        public MainPage()
        {
            InitializeComponent();
        }


        protected override void OnNavigatedTo(NavigationEventArgs e)
        {
            // Each visit starts in normal capture mode with no shots pending, so a hold run from
            // an earlier visit does not carry over.
            previewshoot = false;
            capmaisuu = 0;
            // A new camera is made on every visit because OnNavigatedFrom disposes the old one.
            // The camera handlers pass their UI work to the dispatcher with BeginInvoke.
            cam = new Microsoft.Devices.PhotoCamera();
            cam.Initialized += camera_Initialized;
            cam.CaptureCompleted += camera_CaptureCompleted;
            cam.AutoFocusCompleted += camera_AutoFocusCompleted;
            cam.CaptureImageAvailable += camera_CaptureImageAvailable;
            CameraButtons.ShutterKeyHalfPressed += OnButtonHalfPress;
            CameraButtons.ShutterKeyPressed += OnButtonFullPress;
            readTimer.Tick += readTimer_Tick;
            Viewfinderbrush.SetSource(cam);

            // Stored settings are read only on the first visit in this page instance. Later
            // visits, such as coming back from Page1.xaml, keep the values already held in the
            // fields. Each value is stored as a string and parsed back here.
            if(openpage == false)
            {
                openpage = true;
                if (IsolatedStorageSettings.ApplicationSettings.Contains("FlashMode"))
                {
                    sentakuicon = int.Parse(IsolatedStorageSettings.ApplicationSettings["FlashMode"] as string);
                }
                if (IsolatedStorageSettings.ApplicationSettings.Contains("kaizoudo"))
                {
                    kaizoudo = int.Parse(IsolatedStorageSettings.ApplicationSettings["kaizoudo"] as string);
                }
                if (IsolatedStorageSettings.ApplicationSettings.Contains("maisuu"))
                {
                    maisuu = int.Parse(IsolatedStorageSettings.ApplicationSettings["maisuu"] as string);
                }
                if (IsolatedStorageSettings.ApplicationSettings.Contains("speed"))
                {
                    speed = double.Parse(IsolatedStorageSettings.ApplicationSettings["speed"] as string);
                }

                // The selected flash icon gets the image without the "2" suffix, while
                // listBoxItem2_Tap gives a deselected icon the "2" version.
                ImageBrush mybrush = new ImageBrush();
                mybrush.ImageSource = new BitmapImage(new Uri("/renzokueng;component/Images/" + iconpath[sentakuicon] + ".png", UriKind.RelativeOrAbsolute));
                ListBoxItem mylist = (ListBoxItem)canvas3.Children[sentakuicon];
                mylist.Background = mybrush;
            }
            
            base.OnNavigatedTo(e);


        }

        protected override void OnNavigatedFrom(NavigationEventArgs e)
        {
            if (cam != null)
            {
                // Handlers are removed before the camera is released, and OnNavigatedTo attaches
                // them again to the next camera.
                cam.Initialized -= camera_Initialized;
                cam.CaptureCompleted -= camera_CaptureCompleted;
                cam.AutoFocusCompleted -= camera_AutoFocusCompleted;
                cam.CaptureImageAvailable -= camera_CaptureImageAvailable;
                cam.Dispose();
                cam = null;
            }


            // camera_Initialized adds one item per resolution on each visit, so the list is
            // emptied here to avoid duplicate entries when the page is shown again.
            listBox1.Items.Clear();
            CameraButtons.ShutterKeyHalfPressed -= OnButtonHalfPress;
            CameraButtons.ShutterKeyPressed -= OnButtonFullPress;
            readTimer.Tick -= readTimer_Tick;
            IsolatedStorageSettings.ApplicationSettings["FlashMode"] = sentakuicon.ToString();
            IsolatedStorageSettings.ApplicationSettings["kaizoudo"] = kaizoudo.ToString();
            IsolatedStorageSettings.ApplicationSettings["maisuu"] = maisuu.ToString();
            // speed takes the slider value, so any change the user made is kept for the next visit
            // and saved for the next start.
            speed = slider1.Value;
            IsolatedStorageSettings.ApplicationSettings["speed"] = slider1.Value.ToString();
        }

        void camera_Initialized(object sender, Microsoft.Devices.CameraOperationCompletedEventArgs e)
        {
            // On failure nothing below runs: the resolution list stays empty and the flash mode is
            // not applied.
            if (!e.Succeeded)
            {
         
                return;
            }

            // ブラシの向きをデバイスの向きにあわせる。
            Deployment.Current.Dispatcher.BeginInvoke(() =>
            {
                // CenterX and CenterY of 0.5 are relative to the brush, so the viewfinder turns
                // about its middle by the camera's orientation angle.
                Viewfinderbrush.RelativeTransform =
         new CompositeTransform()
         {
             CenterX = 0.5,
             CenterY = 0.5,
             Rotation = cam.Orientation
         };


                // Only resolutions up to 2048 wide and under 2048 high are kept and listed, so
                // listBox1 indexes and resList indexes map one to one.
                resList = cam.AvailableResolutions.Where(r => r.Width <= 2048 && r.Height < 2048).ToList();


                int resCount = resList.Count();

                for (int i = 0; i < resCount; ++i)
                {
                    ListBoxItem li = new ListBoxItem();
                    li.FontSize = 36;
                    li.FontFamily = new System.Windows.Media.FontFamily("Times New Roman");
                    li.Foreground = new SolidColorBrush(Colors.White);
                    li.Content = resList.ElementAt(i).ToString();
                    // preint is set once, for the first resolution whose sides are 4:3. For
                    // 640x480, 640*3 = 1920 and 480*4 = 1920, so it matches; 1280x720 gives 3840
                    // against 2880 and does not. Because preint is never reset, later visits keep
                    // the first index found.
                    if (preint == -1)
                    {
                        if (resList.ElementAt(i).Width * 3 == resList.ElementAt(i).Height * 4)
                        {
                            preint = i;
                        }
                    }
                    li.HorizontalContentAlignment = System.Windows.HorizontalAlignment.Center;
                    li.VerticalContentAlignment = System.Windows.VerticalAlignment.Center;
                    li.Height = 60;


                    listBox1.Items.Add(li);
                }

                // Setting SelectedIndex raises listBox1_SelectionChanged, which applies the stored
                // resolution to the camera and sizes grid1. This needs resList to be filled first.
                listBox1.SelectedIndex = kaizoudo;
                // The listBox2 index is the stored shot setting, and a run takes that index plus
                // one shots.
                listBox2.SelectedIndex = maisuu;
                slider1.Value = speed ;
                switch (sentakuicon)
                {
                    case 0:
                        cam.FlashMode = FlashMode.Auto;
                        break;
                    case 1:
                        cam.FlashMode = FlashMode.Off;
                        break;
                    case 2:
                        cam.FlashMode = FlashMode.On;
                        break;
                }




            });



        }

        /// <summary>
        /// Called once per photo of a tap or shutter-press run. The work runs on the UI thread
        /// because WriteableBitmap and Image are UI objects.
        /// </summary>
        void camera_CaptureImageAvailable(object sender, Microsoft.Devices.ContentReadyEventArgs e)
        {
            Deployment.Current.Dispatcher.BeginInvoke(() =>
            {
                try
                {
                    // hozonmaisu counts down from maisuu + 1. With maisuu 9 the photos are saved
                    // as TempJPEG9 down to TempJPEG0, and the last one leads to navigation.
                    hozonmaisu-- ;
                    {
                             var bmp = new WriteableBitmap(0, 0);

                             int width;
                             int height;
                             
                             bmp.SetSource(e.ImageStream);

                             // 画像クラスを作りそこへbmpを設定する。
                             Image img = new Image();

                             width = bmp.PixelWidth;
                             height = bmp.PixelHeight;

                            img.Width = width;
                            img.Height = height;


  
                            // 撮影した画像を修正するオブジェクトの生成
                            TransformGroup imgTransform = new TransformGroup();
                            RotateTransform imgRotate = new RotateTransform();
                            imgRotate.CenterX = 0;
                            imgRotate.CenterY = 0;
                            // Rotating about the top-left corner moves the picture out of view, so
                            // the translation shifts it back. At 90 degrees a point (x, y) goes to
                            // (-y, x), filling x from -height to 0, so X = height brings it back
                            // to 0..height. At 180 degrees both coordinates flip and both are
                            // shifted. Other angles get no shift.
                            imgRotate.Angle = caprote;
                             // 移動用のオブジェクト
                            TranslateTransform imgTranslate = new TranslateTransform();



                            if (caprote == 90)
                            {
                                imgTranslate.X = height;
                            }
                            else if (caprote == 180)
                            {
                                imgTranslate.X = width;
                                imgTranslate.Y = height;
                            }

                            // 配列に移動や回転の処理を格納
                            imgTransform.Children.Add(imgRotate);
                            imgTransform.Children.Add(imgTranslate);

                            // imgにsourceとしてbitmapを設定し、imgTransformを適用して描画する。
                            img.Source = bmp;

                            // Draws img through the rotation and shift into a new bitmap, which is
                            // then encoded to the file.
                            var res_wb2 = new WriteableBitmap(img, imgTransform);
                            var saveFileName = "TempJPEG" + hozonmaisu.ToString();
                            IsolatedStorageFile isoStore = IsolatedStorageFile.GetUserStoreForApplication();
                            // An older file with the same name is removed so that CreateFile
                            // starts a fresh one.
                            if (isoStore.FileExists(saveFileName))
                            {
                                isoStore.DeleteFile(saveFileName);
                            }
                            IsolatedStorageFileStream isoStream = isoStore.CreateFile(saveFileName);
                            // Saved at quality 100 with orientation 0, since the rotation is
                            // already drawn into the pixels.
                            res_wb2.SaveJpeg(isoStream, res_wb2.PixelWidth, res_wb2.PixelHeight, 0, 100);
                            isoStream.Close();



                            // The run ends once every photo is saved, not when the last capture
                            // completes, so Page1.xaml opens only after the final file is written.
                            if (hozonmaisu == 0)
                            {
                                NavigationService.Navigate(new Uri("/Page1.xaml", UriKind.Relative));
                            }

                        bmp = null;
                        res_wb2 = null;
                        img = null;

                        GC.Collect();
                        GC.Collect();
                        GC.Collect();


                    }

                   }
                catch (Exception ex)
                {
                    // Any failure while decoding or saving shows the message and leaves the page.
                    // The finally block closes the camera's image stream in every case.
                    MessageBox.Show(ex.Message);
                    NavigationService.GoBack();
                }
                finally
                {
                    e.ImageStream.Close();
                }
            });


        }

        /// <summary>
        /// Each tick saves one preview frame for a hold run, with no shutter capture.
        /// camera_AutoFocusCompleted starts the timer, and grid1_Hold sets its interval.
        /// </summary>
        void readTimer_Tick(object sender, EventArgs e)
        {
            hozonmaisu-- ;
            progressBar1.Value++;
            // The preview buffer is ARGB32, one int per pixel, so it copies straight into the
            // bitmap's Pixels array of the same prewidth * preheight length.
            int pixLength = preheight * prewidth;
            int [] previewPixels = new int[pixLength];
            WriteableBitmap bmp  = new WriteableBitmap(prewidth, preheight);
            cam.GetPreviewBufferArgb32(previewPixels);
            previewPixels.CopyTo(bmp.Pixels, 0);

            // 画像クラスを作りそこへbmpを設定する。
            Image img = new Image();


            img.Width = prewidth;
            img.Height = preheight;



            // 撮影した画像を修正するオブジェクトの生成
            TransformGroup imgTransform = new TransformGroup();
            RotateTransform imgRotate = new RotateTransform();
            imgRotate.CenterX = 0;
            imgRotate.CenterY = 0;
            imgRotate.Angle = caprote;


            // 移動用のオブジェクト
            TranslateTransform imgTranslate = new TranslateTransform();



            // Same turn and shift as in camera_CaptureImageAvailable, using the preview size
            // instead of the photo size.
            if (caprote == 90)
            {
                imgTranslate.X = preheight;
            }
            else if (caprote == 180)
            {
                imgTranslate.X = prewidth;
                imgTranslate.Y = preheight;
            }

            // 配列に移動や回転の処理を格納
            imgTransform.Children.Add(imgRotate);
            imgTransform.Children.Add(imgTranslate);

            // imgにsourceとしてbitmapを設定し、imgTransformを適用して描画する。
            img.Source = bmp;

            var res_wb2 = new WriteableBitmap(img, imgTransform);
            var saveFileName = "TempJPEG" + hozonmaisu.ToString();
            IsolatedStorageFile isoStore = IsolatedStorageFile.GetUserStoreForApplication();
            if (isoStore.FileExists(saveFileName))
            {
                isoStore.DeleteFile(saveFileName);
            }
            IsolatedStorageFileStream isoStream = isoStore.CreateFile(saveFileName);
            res_wb2.SaveJpeg(isoStream, res_wb2.PixelWidth, res_wb2.PixelHeight, 0, 100);
            isoStream.Close();



            // Stopping the timer here ends the hold run. The progress bar is hidden here because
            // CaptureCompleted, which hides it in a normal run, does not take part.
            if (hozonmaisu == 0)
            {
                progressBar1.Visibility = Visibility.Collapsed;
                readTimer.Stop();
                NavigationService.Navigate(new Uri("/Page1.xaml", UriKind.Relative));
            }


            bmp = null;
            res_wb2 = null;
            img= null ;


            GC.Collect();
            GC.Collect();
            GC.Collect();

        }

        /// <summary>
        /// Chains the shots of a tap or shutter-press run: each completed capture counts down
        /// capmaisuu and starts the next one.
        /// </summary>
        void camera_CaptureCompleted(object sender, Microsoft.Devices.CameraOperationCompletedEventArgs e)
        {
            // UIスレッドに対してイベントを発生させる
            Deployment.Current.Dispatcher.BeginInvoke(() =>
            {
                capmaisuu-- ;

                // With maisuu 9, capmaisuu starts at 10. After the first capture it is 9 and the
                // bar shows 1; after the last it is 0 and the bar shows 10, its maximum.
                progressBar1.Value = maisuu + 1 - capmaisuu ;

                if (capmaisuu > 0)
                {
                    try
                    {
                        // Waits capspeed milliseconds on the dispatcher before the next capture.
                        // The slider sets this gap: a value of 0.8 gives 200 ms.
                        Thread.Sleep(capspeed);
                        cam.CaptureImage();

                    }
                    catch (Exception ex)
                    {
                        MessageBox.Show(ex.Message);
                        NavigationService.GoBack();
                    }
                }
                else
                {
                    progressBar1.Visibility = Visibility.Collapsed;
                }

            });

        }
  




        /// <summary>
        /// Decides what a finished focus leads to: nothing after a half press, timer shots after a
        /// hold, or the first capture after a tap.
        /// </summary>
        void camera_AutoFocusCompleted(object sender, Microsoft.Devices.CameraOperationCompletedEventArgs e)
        {
            // hanosi is set by OnButtonHalfPress, so the focus from a half press is consumed here
            // once without starting shots.
            if (hanosi)
            {
                hanosi = false;
                return;
            }

            // capmaisuu is above zero here when grid1_Tap or grid1_Hold set up a run before
            // calling FocusAtPoint.
            if (capmaisuu > 0)
            {
   
                if(previewshoot)
                {
                    Deployment.Current.Dispatcher.BeginInvoke(() =>
                    {
                        readTimer.Start();
                    });
                    return;
                }



                Deployment.Current.Dispatcher.BeginInvoke(() =>
                    {

                        try
                        {

                            cam.CaptureImage();
                        }
                        catch (Exception ex)
                        {
                            MessageBox.Show(ex.Message);
                            NavigationService.GoBack();
                        }


                    });
                
            }
        }

        // 設定画面表示中なら戻るボタンで設定画面を閉じる
        private void PhoneApplicationPage_BackKeyPress(object sender, CancelEventArgs e)
        {
            // While the settings panel is open, Back closes it with myStoryboard2 instead of
            // leaving the page.
            if (backbutton == true)
            {
                e.Cancel = true;
                backbutton = false;
                myStoryboard2.Begin();
                return;
            }
            e.Cancel = false;
        }

        //カメラ半押し用
        private void OnButtonHalfPress(object sender, EventArgs e)
        {
            // Focuses only when idle. hanosi tells camera_AutoFocusCompleted not to shoot after
            // this focus.
            if(capmaisuu == 0 )
            {
                hanosi = true;
                cam.Focus();

            }
        }

        //カメラボタン用
        private void OnButtonFullPress(object sender, EventArgs e)
        {
            if (capmaisuu == 0)
            {
                // A full press while settings are open closes them and shows the flash icons again
                // instead of shooting.
                if (backbutton == true)
                {
                    backbutton = false;
                    myStoryboard2.Begin();
                    canvas3.Visibility = Visibility.Visible;
                    canvas2.Visibility = Visibility.Collapsed;
                }
                else
                {
                    try
                    {
                        // Starts a run without focusing, taking maisuu + 1 shots: index 4 in
                        // listBox2 means 5 shots. caprote is the camera angle minus the page
                        // angle, so a camera angle of 90 on an upright page turns each photo 90
                        // degrees.
                        hozonmaisu = capmaisuu = maisuu + 1 ;
                        caprote = cam.Orientation - nowrote;
                        // A slider1.Value of 1 gives no wait between shots, and 0 gives 1000 ms.
                        capspeed = (int)(1000 * (1 - slider1.Value));
                        progressBar1.Maximum = capmaisuu;
                        progressBar1.Value = 0;
                        progressBar1.Visibility = Visibility.Visible;
                        cam.CaptureImage();


 
                    }
                    catch (Exception ex)
                    {
                        // The error message and the return to the previous page are queued on the
                        // dispatcher and run after this handler returns.
                        Dispatcher.BeginInvoke(() =>
                            {
                                MessageBox.Show(ex.Message);
                                NavigationService.GoBack();
                            });
                    }

                }
            }
        }

        private void grid1_Tap(object sender, System.Windows.Input.GestureEventArgs e)
        {
            if (capmaisuu == 0)
            {
                if (backbutton == true)
                {
                    backbutton = false;
                    myStoryboard2.Begin();
                }
                else
                {
                    // A tap starts a run only when a 4:3 resolution exists, the same guard that
                    // grid1_Hold uses.
                    if (preint != -1)
                    {
                        hozonmaisu = capmaisuu = maisuu + 1;
                        caprote = cam.Orientation - nowrote;
                        capspeed = (int)(1000 * (1 - slider1.Value));
                        progressBar1.Maximum = capmaisuu;
                        progressBar1.Value = 0;
                        progressBar1.Visibility = Visibility.Visible;

                        // FocusAtPoint takes coordinates from 0 to 1, so the tap position is
                        // divided by the grid size. A tap at (240, 364) on a 480 by 728 grid
                        // focuses at (0.5, 0.5). The first capture follows in
                        // camera_AutoFocusCompleted.
                        cam.FocusAtPoint(e.GetPosition(grid1).X / grid1.Width, e.GetPosition(grid1).Y / grid1.Height);
                    
                    }
                }
               
            }
        }

        private void grid1_Hold(object sender, System.Windows.Input.GestureEventArgs e)
        {
            if (capmaisuu == 0)
            {
                if (backbutton)
                {
                    backbutton = false;
                    myStoryboard2.Begin();
                }
                else if (preint != -1)
                {
                    // Marks the run as preview-based, so camera_AutoFocusCompleted starts
                    // readTimer rather than calling CaptureImage.
                    previewshoot = true;
                    // Preview shooting uses the first 4:3 resolution found in camera_Initialized.
                    // Without one preint stays -1 and a hold, like a tap, takes nothing.
                    cam.Resolution = resList.ElementAt(preint);

                    hozonmaisu = capmaisuu = maisuu + 1;
                    caprote = cam.Orientation - nowrote;
                    // The extra 10 ms keeps the interval above zero: a slider value of 1 gives 10
                    // ms and 0.5 gives 510 ms.
                    capspeed = (int)(1000 * (1 - slider1.Value) + 10);
                    readTimer.Interval = TimeSpan.FromMilliseconds(capspeed);
                    progressBar1.Maximum = capmaisuu;
                    progressBar1.Value = 0;
                    progressBar1.Visibility = Visibility.Visible;

                    cam.FocusAtPoint(e.GetPosition(grid1).X / grid1.Width, e.GetPosition(grid1).Y / grid1.Height);
                    // The preview size is read after the resolution change, so readTimer_Tick
                    // sizes its buffer for the 4:3 preview.
                    prewidth = (int)cam.PreviewResolution.Width;
                    preheight = (int)cam.PreviewResolution.Height;
                }

            }
        }


    





        /// <summary>
        /// Applies the chosen resolution and resizes grid1 to the preview's shape within 480 by
        /// 728.
        /// </summary>
        private void listBox1_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if(cam != null)
            {
                kaizoudo = listBox1.SelectedIndex;
                cam.Resolution = resList.ElementAt(kaizoudo);

                 // m is the preview's width over height, and the long side is laid along the
                 // grid's height. A 640x480 preview gives m = 1.333, and 640 fits, so the grid is
                 // 480 by 640. A 16:9 preview gives 853, which is over 728, so the grid is 409.5
                 // by 728.
                 double m = cam.PreviewResolution.Width / cam.PreviewResolution.Height;

                if (m * 480 > 728)
                {
                    grid1.Width = 728 / m;
                    grid1.Height = 728;
                }
                else
                {
                    grid1.Height = 480 * m;
                    grid1.Width = 480;
                }
            }
        }

        private void listBox2_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {

            // Stores the index; the number of shots in a run is this plus one.
            maisuu = listBox2.SelectedIndex;

        }

        /// <summary>
        /// Finishes the panel switch once the animation this handler is attached to completes: the
        /// flash icons are shown and the settings panel is hidden.
        /// </summary>
        private void DoubleAnimation_Completed(object sender, EventArgs e)
        {
            canvas3.Visibility = Visibility.Visible;
            canvas2.Visibility = Visibility.Collapsed;
        }

        private void PhoneApplicationPage_OrientationChanged(object sender, OrientationChangedEventArgs e)
        {

            Storyboard s = new Storyboard();
            // Animates the controls from the old angle in nowrote to the new one. The new angle is
            // kept in nowrote, which the shot handlers subtract from cam.Orientation.
            listdouble1.From = listdouble2.From = listdouble3.From = listdouble4.From = rotedouble.From = nowrote;

            // canvas2 is hidden during the turn unless the settings panel is open.
            if(backbutton == false)
            {
                canvas2.Visibility = Visibility.Collapsed;
            }

            if (e.Orientation == PageOrientation.LandscapeLeft)
            {
                canvas1.Margin = new Thickness(0, -160, 0, 0);
                // rotatetrans0 turns the opposite way to the animation targets: -90 against 90 for
                // LandscapeLeft.
                rotatetrans0.Angle = -90;
                listdouble1.To = listdouble2.To = listdouble3.To = listdouble4.To = rotedouble.To = 90;
                nowrote = 90;
            }
            else if (e.Orientation == PageOrientation.LandscapeRight)
            {
                canvas1.Margin = new Thickness(0, -160, 0, 0);
                rotatetrans0.Angle = 90;
                listdouble1.To = listdouble2.To = listdouble3.To = listdouble4.To = rotedouble.To = -90;
                nowrote = -90;
            }
            else
            {

                // Every other orientation, including the portrait ones, is treated as angle 0.
                canvas1.Margin = new Thickness(0, 0, 0, 0);
                rotatetrans0.Angle = 0;
                listdouble1.To = listdouble2.To = listdouble3.To = listdouble4.To = rotedouble.To = 0;
                nowrote = 0;
            }

            rotetion1.Begin();
        }

        private void listBoxItem1_Tap(object sender, System.Windows.Input.GestureEventArgs e)
        {
            // Opens the settings panel when idle. backbutton then makes Back, a tap or a shutter
            // press close it.
            if (capmaisuu == 0)
            {
                canvas3.Visibility = Visibility.Collapsed;
                canvas2.Visibility = Visibility.Visible;
                backbutton = true;
                myStoryboard.Begin();
            }
        }

        private void listBoxItem1_MouseEnter(object sender, System.Windows.Input.MouseEventArgs e)
        {
            if (capmaisuu == 0)
            {
                // Shows the pressed image while touched; listBoxItem1_ManipulationCompleted
                // restores the normal one.
                ImageBrush myimg = new ImageBrush();
                myimg.ImageSource = new BitmapImage(new Uri("/renzokueng;component/Images/setuicon2.png", UriKind.RelativeOrAbsolute));
                listBoxItem1.Background = myimg;
            }
        }

        private void listBoxItem1_ManipulationCompleted(object sender, System.Windows.Input.ManipulationCompletedEventArgs e)
        {
            if (capmaisuu == 0)
            {
                ImageBrush myimg = new ImageBrush();
                myimg.ImageSource = new BitmapImage(new Uri("/renzokueng;component/Images/setuicon.png", UriKind.RelativeOrAbsolute));
                listBoxItem1.Background = myimg;
            }
        }

        private void listBoxItem2_Tap(object sender, System.Windows.Input.GestureEventArgs e)
        {
            if (capmaisuu == 0)
            {
                // The previous icon gets the "2" image and the tapped one gets the plain image.
                // sentakuicon becomes the tapped item's position in canvas3.Children, so those
                // first three children must follow iconpath's order.
                ImageBrush mybrush = new ImageBrush();
                mybrush.ImageSource = new BitmapImage(new Uri("/renzokueng;component/Images/" + iconpath[sentakuicon] + "2.png", UriKind.RelativeOrAbsolute));
                ListBoxItem mylist = (ListBoxItem)canvas3.Children[sentakuicon];
                mylist.Background = mybrush;

                ListBoxItem myicon = (ListBoxItem)sender;

                sentakuicon = canvas3.Children.IndexOf(myicon);

                ImageBrush mybrush2 = new ImageBrush();
                mybrush2.ImageSource = new BitmapImage(new Uri("/renzokueng;component/Images/" + iconpath[sentakuicon] + ".png", UriKind.RelativeOrAbsolute));
                myicon.Background = mybrush2;

                switch (sentakuicon)
                {
                    case 0:
                        cam.FlashMode = FlashMode.Auto;
                        break;
                    case 1:
                        cam.FlashMode = FlashMode.Off;
                        break;
                    case 2:
                        cam.FlashMode = FlashMode.On;
                        break;
                }
            }

        }




        



    }
}
