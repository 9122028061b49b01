/*
 * Finds URLs in text and turns image links into display-ready pictures. getPaths takes http(s)
 * tokens from text and records their offsets for getExistUrlInPosision. getOriginalUrl follows
 * redirects one hop at a time. getExtImage looks up the host in the entries read from
 * ImageFromWeb.xml and runs that entry's rules on the fetched page to replace a page address with
 * an image address. It then hands off to getImage, which downloads, may swap in the NSFW
 * placeholder, scales or crops to 4:3, and returns a frozen PNG-based BitmapImage. Failures are
 * logged, and the method returns null or its input unchanged.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.IO;
using System.Text.RegularExpressions;
using System.Net;
using System.Drawing;
using System.Windows.Media.Imaging;
using System.Windows.Media;
using System.Drawing.Imaging;
using HtmlAgilityPack;
using System.Windows;
using System.Reflection;
using System.Drawing.Drawing2D;
using System.Xml.Serialization;
using System.Net.Cache;

namespace MicroTwit
{
    class ImageUrl
    {
        /// <summary>
        /// The path is relative to the working directory and is read again on every xmlToList call.
        /// </summary>
        private const string WEB_LIST_FILE = "ImageFromWeb.xml";
        /// <summary>
        /// Sent as the User-Agent by getImage and getHTML; getOriginalUrl sends its own value.
        /// </summary>
        private const string UA = "Mozilla/5.0 (X11; Linux x86_64) AppleWebKit/537.16 (KHTML, like Gecko) Chrome/24.0.1304.0 Safari/537.16";

        /// <summary>
        /// Anchored at both ends, so a whole token must be http or https followed only by the
        /// listed characters. A token with a double quote or angle bracket anywhere fails as a
        /// whole.
        /// </summary>
        private const string REG_URL_EXP = "^https?://[-_.!~*'()a-zA-Z0-9;/?:@&=+$,%#]+$";

        private const string NSFW = @"icons\NSFW.png";

        /// <summary>
        /// Filled by getPaths and read by getExistUrlInPosision. It stays null until getPaths first
        /// runs on non-null text, and each such run replaces it.
        /// </summary>
        private List<MatchUrls> matchUrls;

        private log4net.ILog log4net = global::log4net.LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        /// <summary>
        /// start and end are inclusive character offsets into the text last passed to getPaths.
        /// </summary>
        private class MatchUrls
        {
            public int start { get; set; }
            public int end { get; set; }
            public string url { get; set; }
        }

        /// <summary>
        /// width is the output width in pixels. The result is null when the download, decode or
        /// drawing throws, and a missing NSFW placeholder also ends there.
        /// </summary>
        internal BitmapImage getImage(String url, double width, System.Drawing.Drawing2D.InterpolationMode algo, bool? isSensitive)
        {
            try
            {
                Bitmap origBitmap = null;
                using (WebClient wc = new WebClient())
                {
                    wc.Headers.Add("User-Agent", UA);
                    using (Stream st = wc.OpenRead(url))
                    {
                        origBitmap = new Bitmap(st);
                    }
                }

                // A post marked sensitive shows the NSFW placeholder instead of its picture.
                if (isSensitive == true)
                {
                    origBitmap.Dispose();
                    origBitmap = getNSFWImage();
                }
	
                double height;
                // With trimming, the output is always 4:3, so a width of 200 gives a height of
                // 150. Otherwise the source ratio is kept, so an 800x600 source at width 200 also
                // gives 150.
                if (Properties.Settings.Default.IMAGE_TRIMMING == true)
                {
                    height = width * (3.0 / 4.0);
                }
                else
                {
                    height = (width / origBitmap.Width) * origBitmap.Height;
                }
                Bitmap cutBitmap = new Bitmap((int)width, (int)height);
                Graphics g = Graphics.FromImage(cutBitmap);
                g.InterpolationMode = algo;

                if (Properties.Settings.Default.IMAGE_TRIMMING == true)
                {
                    Rectangle sourceRect;
                    // Crops the centre 4:3 part of the source. For 800x400, 400 < 600, so the
                    // source rectangle is 533 wide starting at x 133. For 600x800, it is 450 high
                    // starting at y 175.
                    if ((origBitmap.Height) < origBitmap.Width * 3 / 4)
                    {
                        int originalSizeWidth = origBitmap.Height * 4 / 3;
                        sourceRect = new Rectangle((origBitmap.Width - originalSizeWidth) / 2, 0, originalSizeWidth, origBitmap.Height);
                    }
                    else
                    {
                        int originalSizeheight = origBitmap.Width * 3 / 4;
                        sourceRect = new Rectangle(0, (origBitmap.Height - originalSizeheight) / 2, origBitmap.Width, originalSizeheight);
                    }
                    Rectangle destRect = new Rectangle(0, 0, (int)width, (int)height);
                    g.DrawImage(origBitmap, destRect, sourceRect, GraphicsUnit.Pixel);
                }
                else
                {
                    // Without trimming, the whole source is stretched into the output, whose
                    // height was set to keep the ratio.
                    g.DrawImage(origBitmap, 0, 0, (float)width, (float)height);
                }

                origBitmap.Dispose();
                g.Dispose();

                using (MemoryStream stream = new MemoryStream())
                {
                    // The PNG round trip in memory lets WPF decode pixels drawn by GDI+. OnLoad
                    // and Freeze let the image outlive the stream and be used on any thread.
                    cutBitmap.Save(stream, ImageFormat.Png);
                    cutBitmap.Dispose();
                    stream.Position = 0;

                    BitmapImage encoderBitmap = new BitmapImage();
                    encoderBitmap.BeginInit();
                    encoderBitmap.StreamSource = stream;
                    encoderBitmap.CacheOption = BitmapCacheOption.OnLoad;
                    encoderBitmap.EndInit();
                    encoderBitmap.Freeze();
                    return encoderBitmap;
                }
            }
            catch (Exception e)
            {
                log4net.Warn(e.Message, e);
                return null;
            }
        }

        /// <summary>
        /// 拡張機能を使用して元のイメージのURLを取得する
        /// </summary>
        /// <param name="url"></param>
        /// <param name="width"></param>
        /// <param name="algo"></param>
        /// <returns></returns>
        internal BitmapImage getExtImage(ref string url, double width, InterpolationMode algo, bool? isSensitive)
	    {
            // Holds scheme, host and port; used as the prefix for a "url" rule result that is not
            // absolute, i.e. an address relative to the site root.
            string domain = getDomainInUrl(url);
            int width1=0, height1=0;
            // The XML file is read again on every call; a missing or unreadable file gives an
            // empty list, and then no rules run.
            List<ImageFromWeb> ifmList = xmlToList();

            ImageFromWeb ifm = getIfmByDomain(ifmList, url);

            if (ifm != null)
            {
                try
                {
                    // The page is read as text in the entry's encoding, and every later rule works
                    // on this string.
                    string html = getHTML(url, ifm.encode);

                    HtmlNodeCollection nodes = null;

                    /*
                     * tag  ... HTMLタグ指定(XPath使用)
                     * url  ... url指定(<img src="2222">や<meta content="3.com">に相応)
                     * width ... width指定
                     * height ... height指定
                     * search ... 検索指定
                     * replace ... 置き変え指定 
                     */
                    foreach (string param in ifm.rule)
	                {
		                // The split is at the first colon, so the body may itself hold colons,
		                // such as absolute URLs or XPath axes. A rule with no colon, or one
		                // starting with a colon, is skipped.
		                int split = param.IndexOf(":");
                        if (split > 0)
                        {
                            string parameter = param.Substring(0, split); //前半部分はキーワード
			                // HTML entities in the body, such as &quot;, become plain characters
			                // before use.
			                string body = WebUtility.HtmlDecode(param.Substring(split + 1));   //後半部分は制御部分
                            switch (parameter)
                            {
                                case "tag":
                                    HtmlDocument document = new HtmlDocument();
                                    document.LoadHtml(html);
                                    // Later rules read these nodes, so a tag rule must come before
                                    // url, width and height. SelectNodes returns null when nothing
                                    // matches, and those rules then get null.
                                    nodes = document.DocumentNode.SelectNodes(body);
                                    break;
                                case "url":
                                    url = WebUtility.HtmlDecode(searchBodyInNode(nodes, body));
                                    if (!IsUrl(url))
                                    {
                                        url = string.Format("{0}{1}", domain, url);
                                    }
                                    log4net.DebugFormat("newurl: {0}",url);
                                    Console.WriteLine("newurl: {0}", url);
                                    break;
                                case "width":
                                    // TryParse leaves the value 0 when the text is null or not a
                                    // number.
                                    int.TryParse(searchBodyInNode(nodes, body), out width1);
                                    break;
                                case "height":
                                    int.TryParse(searchBodyInNode(nodes, body), out height1);
                                    break;
		                        case "search":
			                        // The page is cut to start at the first occurrence, so later
			                        // tag rules parse only the rest. A match at index 0, or none
			                        // at all, leaves it unchanged.
			                        if (html.IndexOf(body) > 0)
			                        {
				                        html = html.Substring(html.IndexOf(body));
			                        }
			                        break;
		                        case "replace":
			                        // The first character is the separator, e.g. "|a|b|" gives
			                        // "", "a", "b", "", so words[1] is replaced by words[2].
			                        string[] words = body.Split(body[0]);
			                        // Every occurrence is replaced, and only in the in-memory page
			                        // text seen by later rules.
			                        html = html.Replace(words[1],words[2]);
			                        break;
                                default:
                                    break;
                            }
                        }
	                }
                }
                catch (Exception e)
                {
                    // An exception stops the remaining rules, but url keeps any value already
                    // written through ref.
                    log4net.Warn(e.Message);
                }
            }
            // Runs for every call. The url is unchanged when no entry matched or no url rule ran,
            // so the caller's url is the one drawn.
            return getImage(url, width, algo, isSensitive);
	    }

        /// <summary>
        /// 指定したタグ内から文字列を検索する
        /// </summary>
        /// <param name="nodes"></param>
        /// <param name="body"></param>
        /// <returns></returns>
        private string searchBodyInNode(HtmlNodeCollection nodes, string body)
        {
            string result = null;
            if (nodes != null)
            {
                // Only the first node is used. If that node lacks the attribute, the null value
                // throws, which ends getExtImage's rule loop.
                foreach (var item in nodes.Select(x => new { value = x.Attributes[body].Value.Trim() }))
                {
                    result = item.value;
                    break;
                }
            }
            return result;
        }

        /// <summary>
        /// listの中から一致するドメインをもつイメージを返す
        /// </summary>
        /// <param name="ifmList">拡張機能リスト</param>
        /// <param name="url">画像のURL</param>
        /// <returns></returns>
        private ImageFromWeb getIfmByDomain(List<ImageFromWeb> ifmList, string url)
        {
            // This placeholder's domain stays null, which tells the caller that nothing matched.
            ImageFromWeb ifw = new ImageFromWeb();
            try
            {
                Uri uri = new Uri(url);
                string domain = uri.Host;
                foreach (ImageFromWeb tmp in ifmList)
                {
                    // An entry matches when its domain text appears anywhere in the host, so
                    // "example.com" matches "img.example.com". The first entry in file order wins.
                    if (domain.IndexOf(tmp.domain) >= 0)
                    {
                        ifw = tmp;
                        break;
                    }
                }
            }
            catch (Exception e)
            {
                log4net.Warn(e.Message);
            }
            if (ifw.domain == null)
            {
                return null;
            }
            return ifw;
        }

        /// <summary>
        /// Webページを指定してHTMLを取得する
        /// </summary>
        /// <param name="url">web page URL</param>
        /// <param name="enc">encoding</param>
        /// <returns></returns>
        private string getHTML(string url, string enc)
        {
            string html = null;

            try
            {
                var req = (HttpWebRequest)WebRequest.Create(url);
                req.Method = "GET";
                req.UserAgent = UA;
                using (var res = (HttpWebResponse)req.GetResponse())
                {
                    Stream st = res.GetResponseStream();
                    // enc comes from the entry's encode field; an unknown name makes GetEncoding
                    // throw, and the method returns null.
                    StreamReader sr = new StreamReader(st, System.Text.Encoding.GetEncoding(enc));
                    html = sr.ReadToEnd();
                    sr.Close();
                    st.Close();
                    res.Close();
                }
            }
            catch (Exception e)
            {
                log4net.Warn(e.Message);
            }
            return html;
        }

        /// <summary>
        /// NSFWイメージを取得する
        /// </summary>
        /// <returns></returns>
        private System.Drawing.Bitmap getNSFWImage()
        {
            // The path is relative to the working directory; null comes back when the file is
            // missing.
            return getImageFile(NSFW);
        }

        /// <summary>
        /// 指定したファイルのimageを取得
        /// </summary>
        /// <param name="path">Path</param>
        /// <returns></returns>
        static private System.Drawing.Bitmap getImageFile(string path)
        {
            if(File.Exists(path))
            {
                FileStream fileStream = File.OpenRead(path);
                System.Drawing.Bitmap image = new System.Drawing.Bitmap(fileStream);
                fileStream.Close();
                fileStream.Dispose();
                return image;
            }
            return null;
        }

        internal List<string> getPaths(string text)
        {
            List<string> list = new List<string>();
            if (text != null)
            {
                matchUrls = new List<MatchUrls>();
                // ASCII space, newline and the ideographic space each split tokens and each count
                // as one character in the offsets.
                string[] lines = text.Split(new char[] { ' ', '\n', '　' }); //Twitter的には半角or全角スペースと\nが改行なのか
                int tokenStart = 0;

                foreach (string v in lines)
                {
                    // Each token starts one separator after the end of the one before it.
                    int start = tokenStart;
                    tokenStart += v.Length + 1;
                    if (!string.IsNullOrWhiteSpace(v))
                    {
                        Match m = Regex.Match(v, REG_URL_EXP);

                        if (m.Success)
                        {
                            // Duplicate URLs are kept, each with its own offsets.
                            list.Add(m.Value);

                            MatchUrls matchUrl = new MatchUrls();
                            matchUrl.start = start;
                            matchUrl.end = matchUrl.start + m.Value.Length - 1;
                            matchUrl.url = m.Value;

                            matchUrls.Add(matchUrl);
                        }
                    }
                }
            }
            else
            {
                log4net.Warn("text is null");
            }
            return list;
        }

        /// <summary>
        /// 元のURLを取得する
        /// </summary>
        /// <param name="url"></param>
        /// <returns></returns>
        internal string getOriginalUrl(string url)
        {
            // Create sits outside the try, so a malformed url throws to the caller rather than
            // being logged.
            HttpWebRequest req = (HttpWebRequest)WebRequest.Create(url);
            HttpWebResponse res = null;
            try
            {
                req.UserAgent = "MicroTwit";
                // With automatic redirects off, a 3xx response comes back with its Location
                // header, and each hop is followed by the recursive call below.
                req.AllowAutoRedirect = false; // 必要！
                req.Method = "GET";
                res = (HttpWebResponse)req.GetResponse();
                req = null;
                foreach (string name in res.Headers.AllKeys)
                {
                    if (name.Equals("Location"))
                    {
                        log4net.DebugFormat("{0}: {1}", name, res.Headers[name]);
                    }
                }
                bool exist = isExistLocation(res.Headers);
                // Location is read before Close, because the response is no longer used
                // afterwards.
                string newUrl = res.Headers["Location"];
                // 閉じるの忘れない。
                res.Close();
                res = null;
                if (exist)
                {
                    // A chain a→b→c ends at c. A hop whose own request fails returns its own
                    // input, so the result is the last address reached.
                    url = getOriginalUrl(newUrl);
                }
            }
            catch (Exception e)
            {
                log4net.Warn(e.Message);
            }
            return url;
        }

        static private bool isExistLocation(WebHeaderCollection collection)
        {
            // Array.IndexOf compares the header names case-sensitively with "Location".
            return (0 <= Array.IndexOf<string>(collection.AllKeys, "Location"));
        }
        /// <summary>
        /// Uses the offsets from the last getPaths call: with a URL spanning 4..15, a pos of 10
        /// returns it. The result is null when pos is outside every span or getPaths has not run.
        /// </summary>
        internal string getExistUrlInPosision(int pos)
        {
            string url = null;
            if (matchUrls != null)
            {
                foreach (MatchUrls matchUrl in matchUrls)
                {
                    if (matchUrl.start <= pos && pos <= matchUrl.end)
                    {
                        url = matchUrl.url;
                        break;
                    }
                }
            }
            return url;
        }

        //type1 input が空白・nullではない場合実行される
        internal bool IsUrl(string input)
        {
            if(string.IsNullOrEmpty(input))
            {
                return false;
            }

            return Regex.IsMatch(input.Trim(), REG_URL_EXP);
        }

        private string getDomainInUrl(string url)
        {
            string domain = null;
            try
            {
                Uri uri = new Uri(url);
                domain = uri.GetLeftPart(UriPartial.Authority);
            }
            catch (Exception e)
            {
                log4net.Warn(e.Message);
            }
            return domain;
        }

        /// <summary>
        /// ImageFromWebクラスのリストを取得
        /// </summary>
        /// <returns></returns>
        internal List<ImageFromWeb> xmlToList()
        {
            // An empty list is the result when the file is missing or malformed.
            List<ImageFromWeb> ifwList = new List<ImageFromWeb>();
            try
            {
                XmlSerializer serializer = new XmlSerializer(typeof(List<ImageFromWeb>));
                using (var reader = new StreamReader(WEB_LIST_FILE, new UTF8Encoding(false)))
                {
                    ifwList  = (List<ImageFromWeb>)serializer.Deserialize(reader);
                }
            }
            catch (Exception e)
            {
                log4net.Warn(e.Message);
            }
            return ifwList;
        }

        /// <summary>
        /// ImageFromWebクラスのリストをテストしてファイルに出力
        /// </summary>
        internal void testListToXml()
        {
            // Writes two sample entries to xmltest.xml in the working directory, showing the
            // layout xmlToList expects.
            List<ImageFromWeb> ifwList = new List<ImageFromWeb>();
            ImageFromWeb iFromWeb = new ImageFromWeb();
            iFromWeb.domain = "facebook.com";
            iFromWeb.rule = new List<string>();
            iFromWeb.rule.Add("rule_f1=\"abc\"");
            iFromWeb.rule.Add("rule_f2");
            ifwList.Add(iFromWeb);

            ImageFromWeb iFromWeb1 = new ImageFromWeb();
            iFromWeb1.domain = "instagram.com";
            iFromWeb1.rule = new List<string>();
            iFromWeb1.rule.Add("rule_i1");
            iFromWeb1.rule.Add("rule_i2");
            ifwList.Add(iFromWeb1);

            XmlSerializer serializer = new XmlSerializer(typeof(List<ImageFromWeb>));
            StreamWriter writer = new StreamWriter("xmltest.xml", false, new System.Text.UTF8Encoding(false));
            serializer.Serialize(writer, ifwList);
            writer.Close();
        }
    }
}
