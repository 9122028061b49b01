/*
 * Shows one web image in a window sized to its pixels: a click without movement closes it, a drag
 * moves it, and the wheel zooms it around the pointer. The press handler records the start point,
 * move marks a drag and shifts the window, and release closes only when no move happened.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Imaging;
using System.Net;
using System.IO;
using System.Drawing;
using System.Drawing.Imaging;
using Point = System.Windows.Point;

namespace MicroTwit {
    public partial class ImageView : Window {
        const double WIDTH_MIN = 140;
        string url;
        /// <summary>
        /// mousePressing and dragged together tell a click from a drag between button down and up.
        /// </summary>
        bool mousePressing = false;
        bool dragged = false;
        double mousePressedX, mousePressedY;

        internal ImageView(string url) {
            InitializeComponent();
            this.url = url;

            try {
                Bitmap b;
                using (WebClient wc = new WebClient())
                using (Stream st = wc.OpenRead(url)) {
                    // GDI+ decodes the download, and a PNG copy in memory then feeds WPF. OnLoad
                    // lets the stream close at the end of the using block.
                    b = new Bitmap(st);
                }
                Console.WriteLine("ImageSize：" + b.Width + "x" + b.Height);

                using(MemoryStream s = new MemoryStream()) {
                    b.Save(s, ImageFormat.Png);
                    s.Position = 0;

                    BitmapImage bmp = new BitmapImage();
                    bmp.BeginInit();
                    bmp.StreamSource = s;
                    bmp.CacheOption = BitmapCacheOption.OnLoad;
                    bmp.EndInit();
                    imgView.Source=bmp;

                    // The grid starts at the image's pixel size; the wheel handler scales it from
                    // there. On any failure the window stays open without a picture.
                    grdMain.Width = b.Width;
                    grdMain.Height = b.Height;

                    b.Dispose();
                }
            }catch(Exception e) {
                Console.WriteLine(e.Message);
            }
        }

        private void imgView_MouseLeftButtonDown(object sender, MouseButtonEventArgs  e) {
            mousePressing = true;
            dragged = false;
            Point p = e.GetPosition(this);
            mousePressedX = p.X;
            mousePressedY = p.Y;
        }

        private void imgView_MouseLeftButtonUp(object sender, MouseButtonEventArgs e) {
            mousePressing = false;
            if(dragged == false) {
                this.Close();
            }
        }

        private void imgView_MouseMove(object sender, MouseEventArgs e) {
            if(mousePressing == true) {
                dragged = true;
                Point p = e.GetPosition(this);
                // Positions are relative to the window, which moves with the pointer, so the press
                // point stays under the pointer.
                this.Left += p.X - mousePressedX;
                this.Top += p.Y - mousePressedY;
            }
        }

        private void imgView_MouseWheel(object sender, MouseWheelEventArgs e) {
            int d = e.Delta;
            double w = grdMain.Width;
            double h = grdMain.Height;
            // A wheel step shrinks by 0.9 or grows by 1.11, so a width of 400 becomes 360 or 444.
            double w2 = w * ((d < 0) ? 0.9 : 1.11);
            double h2 = h * ((d < 0) ? 0.9 : 1.11);

            // Growing has no limit, while shrinking stops once the new width would be 140 or less.
            if (d > 0 || WIDTH_MIN < w2) {
                Point p = e.GetPosition(this);
                // Each offset is scaled by its own side so the point under the pointer stays put
                // while the picture grows or shrinks.
                this.Top -= p.Y/h*(h2-h);
                this.Left -= p.X/w*(w2-w);
                grdMain.Width = w2;
                grdMain.Height = h2;
            }
            Console.WriteLine("resize: width={0}, height={1}", grdMain.Width, grdMain.Height);
        }
    }
}
