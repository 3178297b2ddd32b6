/*
 * Lets the user page through a burst of JPEG shots kept in isolated storage and copy them to the
 * camera roll, either one at a time or all the remaining ones at once. The shot count comes from
 * the "maisuu" application setting. Position selectind maps to file "TempJPEG" + (maisuu -
 * selectind), so position 0 shows the highest-numbered file. The savephoto flags, one per
 * position, mark shots already copied; the previous and next buttons skip flagged positions, and
 * saving the last unflagged shot navigates back. While the save-all pass runs, nowsave makes every
 * button handler do nothing.
 */
using System;
using System.IO;
using System.IO.IsolatedStorage;
using Microsoft.Phone.Controls;
using Microsoft.Phone.Shell;
using Microsoft.Xna.Framework.Media;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Imaging;
using System.Windows.Navigation;
using System.Windows.Resources;

namespace renzokueng
{
    public partial class Page1 : PhoneApplicationPage
    {
        /// <summary>
        /// Highest file number: the burst holds maisuu + 1 shots, numbered 0 to maisuu. It stays 0
        /// when the setting is absent, which gives a single shot.
        /// </summary>
        byte maisuu;
        /// <summary>
        /// Current position, from 0 to maisuu. It starts at 0, which is file maisuu, and textBlock1
        /// shows it plus one.
        /// </summary>
        int selectind;
        /// <summary>
        /// One flag per position, set to true once that shot has been copied to the camera roll; it
        /// is null until the first navigation to this page.
        /// </summary>
        Boolean[] savephoto;
        /// <summary>
        /// Set when the save-all pass is queued and never cleared, since the page leaves
        /// afterwards; it blocks all four button handlers.
        /// </summary>
        Boolean nowsave=false;

        protected override void OnNavigatedTo(System.Windows.Navigation.NavigationEventArgs e)
        {

            // Coming back to this same page, as after another app was opened, keeps the shot
            // shown and which shots were saved.
            if (savephoto != null)
            {
                base.OnNavigatedTo(e);
                return;
            }



            if (IsolatedStorageSettings.ApplicationSettings.Contains("maisuu"))
            {
                // The setting is stored as a string, so it is parsed here; a non-numeric value or
                // one above 255 makes byte.Parse throw.
                maisuu = byte.Parse((String)IsolatedStorageSettings.ApplicationSettings["maisuu"]);

            }
            // Gives maisuu + 1 slots; for example, maisuu 4 gives positions 0 to 4.
            savephoto = new Boolean[maisuu+1];
            IsolatedStorageFile isolatedStorage = IsolatedStorageFile.GetUserStoreForApplication();

            WriteableBitmap bitmap = new WriteableBitmap(0, 0);
            // Position 0 maps to file maisuu, so this is the first shot displayed.
            using (IsolatedStorageFileStream fileStream = isolatedStorage.OpenFile("TempJPEG"+maisuu.ToString(),
                                                                            FileMode.Open,
                                                                            FileAccess.Read))
            {
                bitmap.SetSource(fileStream);
                image1.Source = bitmap;
            }

            for (int i = 1; i <= maisuu; i++)
            {
                savephoto[i] = false;
            }

         

            base.OnNavigatedTo(e);
        }
        public Page1()
        {
            InitializeComponent();


        }
        // 1 previous
        private void ApplicationBarIconButton_Click(object sender, EventArgs e)
        {
            if(!nowsave){
            int pre = selectind;
            while (true)
            {
                // Steps back with wraparound, skipping saved positions; for example, with maisuu
                // 3, stepping back from 0 lands on 3. If the loop comes round to the starting
                // position, every other shot is saved and the display is left unchanged.
                selectind--;
                if (selectind < 0)
                {
                    selectind = maisuu;
                }
                if (selectind == pre)
                {
                    break;
                }
                if (savephoto[selectind]) continue;

                IsolatedStorageFile isolatedStorage = IsolatedStorageFile.GetUserStoreForApplication();
                textBlock1.Text = (selectind + 1).ToString();
                WriteableBitmap bitmap = new WriteableBitmap(0, 0);
                // Positions run opposite to file numbers: with maisuu 3, position 1 reads
                // TempJPEG2.
                using (IsolatedStorageFileStream fileStream = isolatedStorage.OpenFile("TempJPEG" + (maisuu - selectind).ToString(),
                                                                          FileMode.Open,
                                                                          FileAccess.Read))
                {
                    bitmap.SetSource(fileStream);
                    image1.Source = bitmap;

                }
                break;

            }
            // Forces a collection so the previously decoded bitmap can be released.
            GC.Collect();
            }
        }
        private void ApplicationBarIconButton_Click_1(object sender, EventArgs e)
        {
            if(!nowsave){
            int pre = selectind;
            while (true)
            {
                // Mirrors the previous button: it steps forward, wraps past maisuu to 0, skips
                // saved shots and stops unchanged if no other shot is left.
                selectind++;
                if (selectind > maisuu)
                {
                    selectind = 0;
                }
                if (selectind == pre)
                {
                    break;
                }
                if (savephoto[selectind]) continue;

                IsolatedStorageFile isolatedStorage = IsolatedStorageFile.GetUserStoreForApplication();
                textBlock1.Text = (selectind + 1).ToString();
                WriteableBitmap bitmap = new WriteableBitmap(0, 0);
                using (IsolatedStorageFileStream fileStream = isolatedStorage.OpenFile("TempJPEG" + (maisuu - selectind).ToString(),
                                                                          FileMode.Open,
                                                                          FileAccess.Read))
                {
                    bitmap.SetSource(fileStream);
                    image1.Source = bitmap;

                }
                break;

            }
            GC.Collect();
            }
        }

        private void ApplicationBarIconButton_Click_2(object sender, EventArgs e)
        {            
            if(!nowsave){
            DateTime clicktime = DateTime.Now;
            // The shot is marked before the copy so that the search below treats it as done.
            savephoto[selectind] = true;
            int first = selectind;
            IsolatedStorageFile isolatedStorage = IsolatedStorageFile.GetUserStoreForApplication();
             IsolatedStorageFileStream fileStream = isolatedStorage.OpenFile("TempJPEG" + (maisuu - selectind).ToString(),FileMode.Open,FileAccess.Read);
            MediaLibrary mediaLibrary = new MediaLibrary();
            // The name is year_month_day.jpg from the click time, with no zero padding, so every
            // shot saved on the same day gets the same name.
            mediaLibrary.SavePictureToCameraRoll(clicktime.Year.ToString() + "_" + clicktime.Month.ToString() + "_" + clicktime.Day.ToString() + ".jpg", fileStream);
            fileStream.Close();
            // Looks for the next unsaved position after this one; reaching the starting position
            // again means every shot is saved, so the page goes back.
            do
            {
                selectind++;
                if(selectind>maisuu){
                    selectind=0;
                }
                if(selectind==first){
                    MessageBox.Show("All the photographs were saved. \nIt returns to a front page.");
                    this.NavigationService.GoBack();
                    GC.Collect();
                    return;
                }
                
            } while (savephoto[selectind]);

                textBlock1.Text = (selectind + 1).ToString();
                WriteableBitmap bitmap = new WriteableBitmap(0, 0);
                using (IsolatedStorageFileStream fileStream2 = isolatedStorage.OpenFile("TempJPEG" + (maisuu - selectind).ToString(),
                                                                          FileMode.Open,
                                                                          FileAccess.Read))
                {
                     bitmap.SetSource(fileStream2);
                     image1.Source = bitmap;

                }
                
            
            GC.Collect();
            }
        }

        private void ApplicationBarIconButton_Click_3(object sender, EventArgs e)
        {
            if(!nowsave){
            // The progress bar is shown and nowsave is set before the work is queued, so the
            // indicator can appear and further clicks are ignored while the copies run.
            performanceProgressBar1.Visibility = Visibility.Visible;
            nowsave=true;
            // BeginInvoke runs the copying later on the UI thread rather than inside this click
            // handler.
            Dispatcher.BeginInvoke(() =>
            {
                DateTime clicktime = DateTime.Now;
                IsolatedStorageFile isolatedStorage = IsolatedStorageFile.GetUserStoreForApplication();
                
                IsolatedStorageFileStream fileStream;
                MediaLibrary mediaLibrary = new MediaLibrary();
                for (int i = 0; i <= maisuu; i++)
                {
                    // Shots already copied one at a time are skipped, so none is added twice.
                    if (savephoto[i]) continue;
                    fileStream = isolatedStorage.OpenFile("TempJPEG" + (maisuu - i).ToString(), FileMode.Open, FileAccess.Read);
                    mediaLibrary.SavePictureToCameraRoll(clicktime.Year.ToString() + "_" + clicktime.Month.ToString() + "_" + clicktime.Day.ToString() + ".jpg", fileStream);
                    fileStream.Close();
                }
                // The page is left after this pass, so nowsave is never reset.
                MessageBox.Show("All the photographs were saved. \nIt returns to a front page.");
                this.NavigationService.GoBack();
            });
            }
        }
    }
}
