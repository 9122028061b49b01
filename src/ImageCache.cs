/*
 * Keeps downloaded images as files in a microtwit\cache folder under the system temp folder, with
 * one file per URL named from the URL's last two path segments. getImageFromUrl downloads and
 * stores an image only when its file is missing or older than CACHE_EXPIRE_SECONDS.
 * getImageFromFile loads a stored file into a frozen BitmapImage and returns null until a download
 * has written it. deleteExpiredCache removes stale files. Stored images are decoded to the
 * USER_ICON_SIZE width and re-encoded in the format named by the URL's extension, so a URL without
 * a png, jpg, jpeg or bmp extension is never stored.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Net;
using System.Windows.Media.Imaging;
using log4net;
using System.Reflection;
using System.IO;

namespace MicroTwit
{
    class ImageCache
    {
        /// <summary>
        /// NON marks a path with none of the handled extensions; makeEncoder then returns null and
        /// saveImageFromUrl writes nothing.
        /// </summary>
        private enum ImageType { JPG, PNG, BMP, NON, };

        /// <summary>
        /// Path.GetTempPath() ends with a separator and this ends with a backslash, so file names
        /// can be appended to the joined path directly.
        /// </summary>
        private const string PREF = @"microtwit\cache\";

        private ILog log4net = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        /// <summary>
        /// キャッシュフォルダの取得
        /// </summary>
        /// <returns>キャッシュフォルダのパス</returns>
        internal string getCachePath()
        {
            // The folder is created on first use. On failure the result is null, and
            // makeFilenameFromUrl's concatenation then yields just the bare file name.
            string cachePath = Path.GetTempPath() + PREF;
            if (!Directory.Exists(cachePath))
            {
                try
                {
                    Directory.CreateDirectory(cachePath);
                }
                catch (Exception e)
                {
                    log4net.Warn(e.Message);
                    cachePath = null;
                }
            }
            return cachePath;
        }

        /// <summary>
        /// ファイルからBitmapImageを作る
        /// </summary>
        /// <param name="url">画像URL</param>
        /// <returns>作成したイメージ。なければnull</returns>
        internal BitmapImage getImageFromFile(string url)
        {
            // When no cache name can be built, the URL itself comes back as fileName; File.Exists
            // then returns false for it, and the method returns null.
            string fileName = makeFilenameFromUrl(url);
            if (File.Exists(fileName))
            {
                BitmapImage bmp = new BitmapImage();
                using (FileStream fileStream = File.OpenRead(fileName))
                {
                    bmp.BeginInit();
                    // OnLoad reads every pixel during EndInit, so the using block can close the
                    // file right after. Freeze lets the image be used from any thread.
                    bmp.CacheOption = BitmapCacheOption.OnLoad;
                    bmp.StreamSource = fileStream;
                    bmp.EndInit();
                    bmp.Freeze();
                }

                return bmp;
            }
            return null;
        }

        ///<summary>
        /// URLを指定してイメージをWebから取得する
        ///</summary>
        /// <param name="url">画像URL</param>
        internal void getImageFromUrl(string url)
        {
            // isExpiredUrl is also true when no file exists yet, so a first request always
            // downloads.
            if (isUrl(url) && isExpiredUrl(url))
            {
                saveImageFromUrl(url);
            }
        }

        /// <summary>
        /// キャッシュの削除
        /// </summary>
        internal void deleteExpiredCache()
        {
            // Lists the same folder getCachePath builds, without creating it.
            string[] files = Directory.GetFiles(Path.GetTempPath() + PREF);
            foreach (string file in files)
            {
                if (isExpiredFile(file))
                {
                    File.Delete(file);
                }
            }
        }

        /// <summary>
        /// きちんとしたURLか
        /// </summary>
        /// <param name="url">url</param>
        /// <returns>きちんとしたURL:true それ以外:false</returns>
        private bool isUrl(string url)
        {
            return (url != null && url.Length > 4 && url.Substring(0,4).ToLower().Equals("http"));
        }

        /// <summary>
        /// 日数を超えているファイルか
        /// </summary>
        /// <param name="url">画像URL</param>
        /// <returns>日数を超えている:true それ以外:false</returns>
        private bool isExpiredUrl(string url)
        {
            string fileName = makeFilenameFromUrl(url);
            return (fileName != null && isExpiredFile(fileName));
        }

        /// <summary>
        /// 日数を超えているファイルか
        /// </summary>
        /// <param name="filename">ファイル名</param>
        /// <returns>日数を超えている:true それ以外:false</returns>
        private bool isExpiredFile(string filename)
        {
            bool isExpired;
            try
            {
                // For a missing file GetLastWriteTime returns a timestamp in 1601, so the age is
                // huge and the file counts as expired. For example, with CACHE_EXPIRE_SECONDS
                // 3600, a file written two hours ago is 7200 seconds old and expired. Any error
                // also counts as expired, which leads to a fresh download.
                DateTime lastWriteTime = File.GetLastWriteTime(filename);
                TimeSpan timeSpan = DateTime.Now - lastWriteTime;
                isExpired = (timeSpan.TotalSeconds > Properties.Settings.Default.CACHE_EXPIRE_SECONDS);
            }
            catch (Exception e)
            {
                isExpired = true;
                log4net.Warn(e.Message);
            }
            return isExpired;
        }

        /// <summary>
        /// Webからイメージを取得して、ファイルに保存する
        /// </summary>
        /// <param name="url">画像URL</param>
        private void saveImageFromUrl(string url)
        {
            Bitmap bitmap = null;

            try
            {
                using (WebClient wc = new WebClient())
                using (Stream st = wc.OpenRead(url))
                {
                    // System.Drawing decodes the download first, and a PNG copy in memory then
                    // feeds the WPF decoder, which can scale while decoding.
                    bitmap = new Bitmap(st);
                }

                using (MemoryStream stream = new MemoryStream())
                {
                    bitmap.Save(stream, ImageFormat.Png);
                    stream.Position = 0;

                    BitmapImage encoderBitmap = new BitmapImage();
                    encoderBitmap.BeginInit();
                    // With only DecodePixelWidth set, WPF scales the height in proportion. A
                    // setting that is not a number makes int.Parse throw; the catch logs it and
                    // nothing is saved.
                    encoderBitmap.DecodePixelWidth = int.Parse(Properties.Settings.Default.USER_ICON_SIZE); // 出力イメージのデフォルト幅を指定
                    encoderBitmap.StreamSource = stream;
                    encoderBitmap.CacheOption = BitmapCacheOption.OnLoad;
                    encoderBitmap.EndInit();

                    // The output format follows the URL's extension, not the bytes received; a
                    // null encoder drops the downloaded image.
                    BitmapEncoder encoder = makeEncoder(url);

                    if (encoder != null)
                    {
                        // FileMode.Create overwrites an older file, which resets the write time
                        // that isExpiredFile measures.
                        FileStream fileStream = new FileStream(makeFilenameFromUrl(url), FileMode.Create);
                        encoder.Frames.Add(BitmapFrame.Create(encoderBitmap));
                        encoder.Save(fileStream);
                        fileStream.Close();
                        fileStream.Dispose();
                    }
                }
            }
            catch (Exception e)
            {
                log4net.Warn(e.Message);
            }
            finally
            {
                // bitmap is still null when the download or decode failed before it was assigned.
                bitmap?.Dispose();
            }
        }

        private BitmapEncoder makeEncoder(string url)
        {
            BitmapEncoder encoder;
            switch (getImageType(url))
            {
                case ImageType.BMP:
                    encoder = new BmpBitmapEncoder();
                    break;
                case ImageType.JPG:
                    encoder = new JpegBitmapEncoder();
                    break;
                case ImageType.PNG:
                    encoder = new PngBitmapEncoder();
                    break;
                default:
                    encoder = null;
                    break;
            }
            return encoder;
        }
        private ImageType getImageType(string urlOrg)
        {
            // A relative or malformed URL throws here. LocalPath drops the query, so
            // ".../a.png?x=1" is still PNG.
            Uri uri = new Uri(urlOrg);
            string url = uri.LocalPath;
            ImageType type = ImageType.NON;
            // ".jpeg" needs five characters, so this length check keeps every Substring in range.
            if (url.Length >= 5)
            {
                if (url.Substring(url.Length - 4, 4).ToLower().Equals(".png"))
                {
                    type = ImageType.PNG;
                }
                else if (url.Substring(url.Length - 4, 4).ToLower().Equals(".jpg"))
                {
                    type = ImageType.JPG;
                }
                else if (url.Substring(url.Length - 5, 5).ToLower().Equals(".jpeg"))
                {
                    type = ImageType.JPG;
                }
                else if (url.Substring(url.Length - 4, 4).ToLower().Equals(".bmp"))
                {
                    type = ImageType.BMP;
                }
            }
            return type;
        }

        private string makeFilenameFromUrl(string url)
        {
            string fileName = null;
            string imageFilename = getImageFilename(url);
            if (imageFilename != null)
            {
                fileName = getCachePath() + imageFilename;
            }
            else
            {
                // The raw URL is kept as the name when no cache file name could be built.
                fileName = url;
            }
            return fileName;
        }

        private string getImageFilename(string url)
        {
            try
            {
                Uri uri = new Uri(url);
                string fileName = null;
                if (uri.Segments.Length >= 2)
                {
                    string userId = uri.Segments[uri.Segments.Length - 2];
                    string filePart = uri.Segments[uri.Segments.Length - 1];

                    fileName = string.Format("{0}_{1}", userId.Trim('/'), filePart);
                }
                return fileName;
            }
            catch (Exception e)
            {
                log4net.Warn(e.Message);
                return null;
            }
        }

    }
}
