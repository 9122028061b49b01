/*
 * Holds the shared fields and helpers for a tweet source: account credentials, the current tweet's
 * user and quoted-tweet details, media URLs, and a table of short URLs keyed by tweet id.
 * Subclasses supply getTweet, getCount and selectTweet, and getIdList walks selectTweet from 0 to
 * getCount()-1. Short URLs recorded by addShortUrlList can be re-expanded by createShortUrlList
 * when their target matches a domain from ExpandUrlList.xml. supressUrlInText then removes or
 * substitutes them in the text. Text properties keep the raw string and HTML-decode it on each
 * read.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Xml.Serialization;
using System.Windows;
using CoreTweet;

namespace MicroTwit
{

    abstract class TweetBase
    {
        /// <summary>
        /// Resolved against the current directory and read by xmlToList as a serialized
        /// List&lt;string&gt; of domains.
        /// </summary>
        private const string SHORT_URL_DOMAIN_LIST_FILE = "ExpandUrlList.xml";

        protected const string API_KEY = "YOUR_API_KEY";
        protected const string API_SECRET = "YOUR_API_SECRET";
        protected string api_key;
        protected string api_secret;
        protected string access_token;
        protected string access_token_secret;
        protected string pin_code;

        protected TweetedStatus status;
        internal int INSTANCE;
 
        protected log4net.ILog log4net = global::log4net.LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);     // ログオブジェクト

        /// <summary>
        /// Raw value as set; Text decodes HTML entities from it on every read, so "&amp;amp;" comes
        /// back as "&amp;".
        /// </summary>
        protected string _Text;


        /// <summary>
        /// ツイートを識別するためのプロパティ
        /// </summary>
        internal long Id { get; set; }

        /// <summary>
        /// このツイートから取得した文字列（ユーザID）を格納するプロパティ
        /// </summary>
        internal string ScreenName { get; set; }

        /// <summary>
        /// このツイートから取得した文字列（ユーザの名前）を格納するプロパティ
        /// </summary>
        internal string Name { get; set; }

        /// <summary>
        /// このツイートから取得した数字（ユーザID）を格納するプロパティ
        /// </summary>
        internal long? UserId { get; set; }

        /// <summary>
        /// このツイートから取得した日付を格納するプロパティ
        /// </summary>
        internal DateTimeOffset CreatedAt { get; set; }

        /// <summary>
        /// このツイートから取得した文字列（本文）を格納するプロパティ
        /// </summary>
        internal string Text
        {
            get
            {
                return System.Net.WebUtility.HtmlDecode(_Text);
            }

            set
            {
                _Text = value;
            }
        }


        /// <summary>
        /// このツイートから取得した生の文字列格納するプロパティ
        /// </summary>
        internal string TextOriginal { get; set; }


        /// <summary>
        /// このツイートから取得したURLを格納するプロパティ
        /// </summary>
        internal string ProfileImageUrl { get; set; }




        /// <summary>
        /// このツイートに添付されているURLを格納するプロパティ
        /// </summary>
        internal List<string> MediaUrls { get; set; }

        internal string NameOriginal { get; set; }

        internal int? RetweetCount { get; set; }

        internal int? FavoriteCount { get; set; }

        internal long? InReplyToStatusId { get; set; }

        internal bool? IsRetweeted { get; set; }

        internal bool? IsFavorited { get; set; }
     
        internal bool? IsSensitive { get; set; }

        internal bool Retweeted;

        internal UserInformation userInformation { get; set; }

        /// <summary>
        /// Profile data of a tweet's author; the counts stay 0 until filled.
        /// </summary>
        internal class UserInformation
        {

            public long? Id { get; set; }

            /// <summary>
            /// 表示名
            /// </summary>
            public string Name { get; set; }

            /// <summary>
            /// アカウント名
            /// </summary>
            public string ScreenName { get; set; }

            /// <summary>
            /// フォロワー
            /// </summary>
            public int FollowersCount { get; set; }

            /// <summary>
            /// フォロー
            /// </summary>
            public int FriendsCount { get; set; }

            public string ProfileImageUrl { get; set; }

            /// <summary>
            /// プロフィール
            /// </summary>
            public string Description { get; set; }


            /// <summary>
            /// URL
            /// </summary>
            public string Url { get; set; }


            public string ProfileBannerUrl { get; set; }

            /// <summary>
            /// 全ツイート数
            /// </summary>
            public int StatusesCount { get; set; }

        }
        internal QuotedInformation quotedInformation { get; set; }

        /// <summary>
        /// A quoted tweet's details. MediaUrls starts empty so addQuoteMediUrls can append without
        /// a null check, and Text decodes entities on read like the outer Text.
        /// </summary>
        internal class QuotedInformation
        {
            private string _Text;

            public bool Quoted { get; set; }

            public long? Id { get; set; }

            public string Name { get; set; }

            public string ScreenName { get; set; }

            public string ProfileImageUrl { get; set; }


            public long? UserId { get; set; }

            public DateTimeOffset CreatedAt { get; set; }

            public string Text
            {
                get
                {
                    return System.Net.WebUtility.HtmlDecode(_Text);
                }

                set
                {
                    _Text = value;
                }
            }

            public List<string> MediaUrls { get; set; }


            internal bool? IsSensitive { get; set; }

            public QuotedInformation()
            {
                MediaUrls = new List<string>();
            }

        }


        /// <summary>
        /// One short URL found in a tweet. id is the owning tweet, isMedia marks links that
        /// supressUrlInText strips, and expandurl is the target, which createShortUrlList may
        /// overwrite.
        /// </summary>
        protected class ShortUrlList
        {
            internal long id { get; set; }
            internal bool isMedia { get; set; }
            internal string shorturl { get; set; }
            internal string expandurl { get; set; }
        }
        protected ImageUrl imageUrl;
        protected List<ShortUrlList> shortUrlLists;





        /// <summary>
        /// コンストラクタ
        /// </summary>
        protected TweetBase(int instance)
        {
            // Every collection and nested object is created here, so subclasses and helpers can
            // use MediaUrls, userInformation, quotedInformation and shortUrlLists without null
            // checks.
            INSTANCE = instance;
            imageUrl = new ImageUrl();
            shortUrlLists = new List<ShortUrlList>();
            MediaUrls = new List<string>();
            userInformation = new UserInformation();
            quotedInformation = new QuotedInformation();
        }


        /// <summary>
        /// Implemented by subclasses; mode and an optional keyword select what to fetch, and the
        /// result is reported as a TweetedStatus.
        /// </summary>
        internal abstract System.Threading.Tasks.Task<TweetedStatus> getTweet(MainWindow.TWEET_MODE mode, string keyword = null);
        internal abstract TweetBase selectTweet(int index);

        internal abstract int getCount();

        /// <summary>
        /// 一覧からメモリ上にあるオブジェクトへの配列を生成して返す
        /// </summary>
        /// <returns></returns>
        internal List<TweetListContainer> getIdList()
        {
            // getCount is evaluated on each pass, and each selectTweet(i) result is wrapped in a
            // new container; a count of 0 yields an empty list.
            List<TweetListContainer> idList = new List<TweetListContainer>();
            for (int i = 0; i < getCount(); i++)
            {
                TweetListContainer resultTo = new TweetListContainer(selectTweet(i));
                idList.Add(resultTo);
            }
            return idList;
        }

        


        /// <summary>
        /// メンション判定
        /// </summary>
        /// <param name="tg">TweetBase</param>
        /// <returns>true : 指定された文字列が含まれている, false : 指定された文字列が含まれていない</returns>
        internal bool isMentionIncluded(TweetBase tg)
        {

			// Case-sensitive substring test on tg's decoded Text, not this instance's. With
			// TWEET_ID "abc", the text "hi @abc" gives true.
			return tg.Text.Contains("@" + Properties.Settings.Default.TWEET_ID);

        }


        /// <summary>
        /// Appends only URLs not already present, keeping first-seen order.
        /// </summary>
        protected void addMediUrls(string url)
        {
            if (MediaUrls.IndexOf(url) < 0)
            {
                MediaUrls.Add(url);
            }
        }
        protected void addQuoteMediUrls(string url)
        {
            if (quotedInformation.MediaUrls.IndexOf(url) < 0)
            {
                quotedInformation.MediaUrls.Add(url);
            }
        }
       



        protected virtual string supressUrlInText(long id, string text)
        {
            foreach (ShortUrlList sul in getShortUrlLists(id))
            {
                if (sul.isMedia)
                {
                    System.Text.RegularExpressions.Regex rep = new System.Text.RegularExpressions.Regex("[\u3000 \n]+" + sul.shorturl);
                    text = rep.Replace(text, "");
                    System.Text.RegularExpressions.Regex rep2 = new System.Text.RegularExpressions.Regex(sul.shorturl + "[\u3000 \n]*");
                    text = rep2.Replace(text, "");
                }
                else if (Properties.Settings.Default.IS_SHORT_URL_EXPAND)//一度展開している場合は画像分の再変換をしないように
                {
                    text = text.Replace(sul.shorturl, sul.expandurl);
                }
            }
            return text;
        }
        protected List<ShortUrlList> getShortUrlLists(long id)
        {
            // Matches in insertion order; an id with no entries gives an empty list.
            return shortUrlLists.FindAll(x => x.id == id);
        }

        /// <summary>
        /// Reloads the domain list on each call. Each of the tweet's entries whose expansion
        /// contains a listed domain is replaced with imageUrl.getOriginalUrl's result, and the
        /// method returns true if any entry was replaced. An unreadable list file means nothing
        /// changes and false is returned.
        /// </summary>
        internal bool createShortUrlList(long id)
        {
            bool isExpanded = false;
            List<string> urlList = xmlToList();
            foreach (ShortUrlList sul in shortUrlLists.FindAll(x => x.id == id))
            {
                if (urlList.Find(x => sul.expandurl.Contains(x)) != null)
                {
                    string org = sul.expandurl;
                    string exp = imageUrl.getOriginalUrl(org);
                    sul.expandurl = exp;
                    isExpanded = true;
                    log4net.DebugFormat("ShortUrl(reexpand): {0} -> {1}",org,exp);
                }
            }
            return isExpanded;
        }


        protected void addShortUrlList(long id, bool ismedia, string url, string res)
        {
            // A second entry with the same tweet id and short URL is ignored, so the first
            // expansion recorded is kept.
            if (shortUrlLists.Find(x => x.id == id && x.shorturl.Equals(url)) == null)
            {
                ShortUrlList sul = new ShortUrlList();
                sul.id = id;
                sul.isMedia = ismedia;
                sul.shorturl = url;
                sul.expandurl = res;
                shortUrlLists.Add(sul);
                log4net.DebugFormat("ShortUrl: {0} -> {1}", url, res);
            }
        }
        

        /// <summary>
        /// Any failure to open or parse the file is logged as a warning and yields an empty list
        /// instead of an exception.
        /// </summary>
        internal List<string> xmlToList()
        {
            List<string> resList = new List<string>();
            try
            {
                XmlSerializer serializer = new XmlSerializer(typeof(List<string>));
                using (StreamReader sr = new StreamReader(SHORT_URL_DOMAIN_LIST_FILE, new UTF8Encoding(false)))
                {
                    resList = (List<string>)serializer.Deserialize(sr);
                }
            }
            catch (Exception ex)
            {
                log4net.Warn(ex.Message);
            }
            return resList;
        }
        /// <summary>
        /// Writes two sample domains to xmltest.xml in the format xmlToList reads.
        /// </summary>
        internal void testListToXml()
        {
            List<string> strList = new List<string>();
            strList.Add("fb.me");
            strList.Add("instagram.com");

            XmlSerializer serializer = new XmlSerializer(typeof(List<string>));
            StreamWriter sw = new StreamWriter("xmltest.xml", false, new UTF8Encoding(false));
            serializer.Serialize(sw, strList);
            sw.Close();
        }

        /// <summary>
        /// The base version does nothing and returns false.
        /// </summary>
        internal virtual bool setTestCount(int p)
        {
            return false;
        }

        /// <summary>ツイートの登録結果コード</summary>
        internal enum TweetedStatus
        {
            /// <summary>オンライン</summary>
            ONLINE = 0,
            /// <summary>オフライン</summary>
            OFFLINE,
            /// <summary>未認証</summary>
            NOAUTH,

        }
    }
}
