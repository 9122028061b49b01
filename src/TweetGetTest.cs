/*
 * Serves canned timelines in place of a live fetch. Each getTweet call clears the private list,
 * fills it with a fixed set of sample tweets chosen by callCount, and advances callCount. It then
 * reports ONLINE. Callers read the list through getCount and selectTweet, which copies one stored
 * entry onto the inherited TweetBase properties and the shared user and quote fields, then returns
 * this object, so only the last selected entry is visible. add builds each entry with random
 * counts and profile data, while setUserInformation fills only the shared user fields.
 * setTestCount lets a caller jump to a chosen step of the sequence.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace MicroTwit {
    class TweetGetTest : TweetBase {
        /*
         * ツイート取得に関するクラス（TEST用）
         */
        private class Tweets {
            internal Int64 Id { get; set; }
            internal string ScreenName { get; set; }
            internal string Name { get; set; }
            internal string ProfileImageUrl { get; set; }
            internal string Text { get; set; }
            internal DateTimeOffset CreatedAt { get; set; }
            internal List<string> MediaUrls { get; set; }
            internal Boolean Retweeted { get; set; }
            internal string NameOriginal { get; set; }
            internal Int64? IdOriginal { get; set; }
            internal int? RetweetCount { get; set; }
            internal int? FavoriteCount { get; set; }
            internal Int64? InReplyStatusId { get; set; }
            internal Boolean? IsRetweeted { get; set; }
            internal Boolean? IsFavorited { get; set; }
            internal UserInformation User { get; set; }
            internal QuotedInformation Quote { get; set; }

            private Random rnd = new Random();

            /// <summary>
            /// Creates empty user and quote objects up front so add can assign their members
            /// directly without null checks.
            /// </summary>
            internal Tweets() {
                User = new UserInformation();
                Quote = new QuotedInformation();
            }
        }

        /// <summary>
        /// Holds only the entries from the latest getTweet call, in the order add was called, which
        /// is the index order selectTweet uses.
        /// </summary>
        private List<Tweets> timeline;

        internal TweetGetTest(int instance) : base(instance) {
            timeline = new List<Tweets>();
            rnd = new Random();
            userInformation = new UserInformation();
            quotedInformation = new QuotedInformation();
        }

        /// <summary>
        /// Picks the set the next getTweet call returns. Values 0 to 6 select their own case, and
        /// any other value falls to the default set, which resets it to 0.
        /// </summary>
        int callCount = 0;
        const int callCountMax = 7;

        Random rnd;

        bool test;

        /// <summary>
        /// mode is not read here, and keyword only matters in step 2. A fresh ImageUrl is assigned
        /// before anything else, and selectTweet later reads image paths through it.
        /// </summary>
        internal async override System.Threading.Tasks.Task<TweetedStatus> getTweet(MainWindow.TWEET_MODE mode, string keyword = null) {
            imageUrl = new ImageUrl();

            // Returns NOAUTH or OFFLINE with equal odds and leaves the previous list untouched.
            if (test) {
                return rnd.Next(2) == 0 ? TweetedStatus.NOAUTH : TweetedStatus.OFFLINE;
            }

            // Cleared first so getCount and selectTweet see only this call's set.
            timeline.Clear();

            // The steps run 0, 1, … 6, then 7, which hits default and resets to 0, so eight calls
            // in a row pass through every set once and the ninth repeats the first.
            switch (callCount) {
            case 0:
                // Entries are added newest first, stamped 0, -1, -3, -5 and -10 seconds from now.
                // This first one carries three image links in its text and is marked retweeted.
                add(20489615, "sampleuser", "さんぷる", "icons/usericon.png",
                    "欲しいツイッタークライアントが無いのなら作ってしまえばいいじゃないの。 http://goo.gl/k2B4if " +
                    "https://pbs.twimg.com/media/CgxuCaoU0AAp0Yd.jpg " +
                    "https://pbs.twimg.com/media/CgxuCarU4AE56TD.jpg " +
                    "https://pbs.twimg.com/media/CgxuCa7UcAAIdOs.jpg", DateTimeOffset.Now, true);
                // Passes no reply id but sets both isFavorited and isRetweeted to true.
                add(4, "sc0004", "なまえ0004", "icons/usericon.png",
                    "苗場の今！！　今日はいい雪かな？　" +
                    "湯沢～かぐら～苗場～三国のライブカメラ情報を配信　" + 
                    "http://www.livecam.example/", DateTimeOffset.Now.AddSeconds(-1), false,
                    null, true, true, null);
                // The only entry with a quoted tweet attached.
                add(3, "sc0003", "なまえ0003", "http://pbs.twimg.com/profile_images/665144602823778304/oWqmbYiQ_normal.png",
                    "メッセージ0003", DateTimeOffset.Now.AddSeconds(-3), false,
                    null, false, false, makeTestQuote(0));
                add(2, "sc0002", "なまえ0002", "icons/usericon.png",
                    "メッセージ(&gt;_&lt;)0002" +
                    " https://t.co/yff9e1AuCc" +
                    " https://pbs.twimg.com/media/CgxjghqUkAAAkHj.jpg" +
                    " https://pbs.twimg.com/media/CgxNdaSU4AEQWa6.jpg", 
                    DateTimeOffset.Now.AddSeconds(-5), false);
                add(1, "sc0001", "なまえ0001", "http://pbs.twimg.com/profile_images/2884336085/54c478f9efea3ea90765095f60c616a3_normal.png",
                    "メッセージ0001" +
                    " https://t.co/M4SIROtUxO https://www.instagram.com/p/234e_aMlKH/", DateTimeOffset.Now.AddSeconds(-10), true);
                callCount = 1;
                break;
            case 1:
                // Entry 6 replies to status 2, and entry 3 reappears from step 0 with a different
                // profile image.
                add(6, "sc0006", "なまえ0006", "icons/usericon.png",
                    "@nanashi @sampleuser メッセージ0006 https://t.co/M4SIROtUxO", DateTimeOffset.Now, true, 2);
                add(5, "sc0005", "なまえ0005", "icons/usericon.png",
                    "メッセージ0005", DateTimeOffset.Now.AddSeconds(-5), true);
                add(3, "sc0003", "なまえ0003", "icons/usericon.png",
                    "メッセージ0003", DateTimeOffset.Now.AddSeconds(-10), false);
                callCount = 2;
                break;
            case 2:
                string url = @"http://www.blog.example/skimemo/index.php?plugin=ref&page=skimemo%20-%20%C6%FC%B5%AD%2F2016-03-26%2F20160326%C0%D6%C1%D2%B2%B9%C0%F4%A1%C1%C4%B6%BD%C5%C0%E3&src=20160326_124411.jpg";

                // An exact, case-sensitive match on "@nanashi" fills only the shared user fields
                // and adds nothing, so getCount returns 0. Any other keyword, or none, turns the
                // same text into a single entry.
                if (keyword != null && keyword.Equals("@nanashi")) {
                    setUserInformation(12345678, "abcdefg", "いろはにほへと", "icons/usericon.png",
                        "おはようございます。ノルン水上　積雪:110cm、天気:晴れ、気温:1℃ " +
                        "スキー場に隠された106万円を探せ!本日キャリーオーバーで賞金2万円!" +
                        "バギーなどが楽しめる「雪遊び会場」は雪不足で休園となりますので予めご了承ください。" +
                        "スノーランド「そり乗場」は通常通りの営業致します。 " + url,
                        DateTimeOffset.Now, false);
                } else {
                    add(12345678, "abcdefg", "いろはにほへと", "icons/usericon.png",
                        "おはようございます。ノルン水上　積雪:110cm、天気:晴れ、気温:1℃ " +
                        "スキー場に隠された106万円を探せ!本日キャリーオーバーで賞金2万円!" +
                        "バギーなどが楽しめる「雪遊び会場」は雪不足で休園となりますので予めご了承ください。" +
                        "スノーランド「そり乗場」は通常通りの営業致します。 " + url,
                        DateTimeOffset.Now, false);
                }
                callCount = 3;
                break;
            // Steps 3 to 5 chain replies 12 → 11 → 10 → 6 and resend ids already returned by
            // earlier calls.
            case 3:
                add(12, "sc0012", "なまえ0012", "http://pbs.twimg.com/profile_images/999032166/1_normal.JPG",
                    "メッセージ0012", DateTimeOffset.Now, false, 11);
                add(11, "sc0011", "なまえ0011", "icons/usericon.png",
                    "メッセージ0011", DateTimeOffset.Now.AddSeconds(-1), true, 10);
                add(10, "sc0010", "なまえ0010", "icons/usericon.png",
                    "メッセージ0010", DateTimeOffset.Now.AddSeconds(-2), false, 6);
                callCount = 4;
                break;
            case 4:
                add(12, "sc0012", "なまえ0012", "http://pbs.twimg.com/profile_images/999032166/1_normal.JPG",
                    "メッセージ0012", DateTimeOffset.Now, false, 11);
                add(11, "sc0011", "なまえ0011", "icons/usericon.png",
                    "メッセージ0011", DateTimeOffset.Now.AddSeconds(-1), true, 10);
                add(6, "sc0006", "なまえ0006", "icons/usericon.png",
                    "@nanashi @sampleuser メッセージ0006", DateTimeOffset.Now, true, 2);
                callCount = 5;
                break;
            case 5:
                // Six entries, several repeated from earlier steps. They are not in time order:
                // entry 6 is stamped now although it follows entry 11, which is one second older.
                add(12, "sc0012", "なまえ0012", "http://pbs.twimg.com/profile_images/999032166/1_normal.JPG",
                    "メッセージ0012", DateTimeOffset.Now, false, 11);
                add(11, "sc0011", "なまえ0011", "icons/usericon.png",
                    "メッセージ0011", DateTimeOffset.Now.AddSeconds(-1), true, 10);
                add(6, "sc0006", "なまえ0006", "icons/usericon.png",
                    "@nanashi @sampleuser メッセージ0006", DateTimeOffset.Now, true, 2);
                add(5, "sc0005", "なまえ0005", "icons/usericon.png",
                    "メッセージ0005", DateTimeOffset.Now.AddSeconds(-5), true);
                add(3, "sc0003", "なまえ0003", "icons/usericon.png",
                    "メッセージ0003", DateTimeOffset.Now.AddSeconds(-10), false);
                add(1, "sc0001", "なまえ0001", 
                    "http://pbs.twimg.com/profile_images/2884336085/54c478f9efea3ea90765095f60c616a3_normal.png",
                    "メッセージ0001" +
                    " https://t.co/M4SIROtUxO https://www.instagram.com/p/234e_aMlKH/", DateTimeOffset.Now.AddSeconds(-10), true);
                callCount = 6;
                break;
            case 6:
                // Seven entries, 19 down to 13, one second apart from -3 to -9 seconds. Entry 13
                // replies to 11.
                add(19, "sc0019", "なまえ0019", "icons/usericon.png",
                    "メッセージ0019", DateTimeOffset.Now.AddSeconds(-3), false);
                add(18, "sc0018", "なまえ0018", "icons/usericon.png",
                    "メッセージ0018", DateTimeOffset.Now.AddSeconds(-4), false);
                add(17, "sc0017", "なまえ0017", "icons/usericon.png",
                    "メッセージ0017", DateTimeOffset.Now.AddSeconds(-5), false);
                add(16, "sc0016", "なまえ0016", "icons/usericon.png",
                    "メッセージ0016", DateTimeOffset.Now.AddSeconds(-6), false);
                add(15, "sc0015", "なまえ0015", "icons/usericon.png",
                    "メッセージ0015", DateTimeOffset.Now.AddSeconds(-7), false);
                add(14, "sc0014", "なまえ0014", "icons/usericon.png",
                    "メッセージ0014", DateTimeOffset.Now.AddSeconds(-8), false);
                add(13, "sc0013", "なまえ0013", "icons/usericon.png",
                    "メッセージ0013", DateTimeOffset.Now.AddSeconds(-9), false, 11);
                callCount = 7;
                break;
            // Reached at step 7 or any out-of-range value. It returns three entries and restarts
            // the cycle at 0.
            default:
                add(22, "sc0022", "なまえ0022", "icons/usericon.png",
                    "メッセージ0022", DateTimeOffset.Now.AddSeconds(+0), false);
                add(21, "sc0021", "なまえ0021", "icons/usericon.png",
                    "メッセージ0021", DateTimeOffset.Now.AddSeconds(-1), false);
                add(20, "sc0020", "なまえ0020", "icons/usericon.png",
                    "メッセージ0020", DateTimeOffset.Now.AddSeconds(-2), false);
                callCount = 0;
                break;
            }

            return TweetedStatus.ONLINE;
        }

        /// <summary>
        /// Builds a fixed quoted tweet dated two days back. The MediaUrls initializer adds to the
        /// list the new QuotedInformation already holds rather than assigning a new list.
        /// </summary>
        private QuotedInformation makeTestQuote(int no) {
            return new QuotedInformation() {
                Quoted = true,
                CreatedAt = DateTimeOffset.Now.AddDays(-2),
                Id = 4321,
                Name = @"くおーとさん",
                ProfileImageUrl = "icons/usericon.png",
                ScreenName = "quote0001",
                Text = "@testsan これがquote元のテキストになります。画像とか入れたい・・。 https://www.instagram.com/p/234e_aMlKH/ http://www.livecam.example/",
                UserId = 301,
                MediaUrls = { @"https://pbs.twimg.com/media/CgxjghqUkAAAkHj.jpg" }
            };
        }

        /// <summary>
        /// Builds a string of characters picked one at a time from the seven-character data string.
        /// </summary>
        string makeRandomMessage() {
            System.Text.StringBuilder tweet = new System.Text.StringBuilder();
            string data = "いろはにほへと";

            for (int i = 0; i < rnd.Next(140) + 1; i++) {
                tweet.Append(data.Substring(rnd.Next(data.Length), 1));
            }

            return tweet.ToString();
        }

        /// <summary>
        /// Sets the step the next getTweet call uses. It returns true only when num equals
        /// callCountMax (7), the step that plays the default set.
        /// </summary>
        internal override bool setTestCount(int num) {
            callCount = num;

            return (num == callCountMax);
        }

        /// <summary>
        /// Counts the entries from the latest getTweet call, which can be 0 after the keyword
        /// branch of step 2.
        /// </summary>
        internal override int getCount() {
            return timeline.Count();
        }

        /// <summary>
        /// An index at or past the end returns null. A negative index is not checked and makes
        /// ElementAt throw ArgumentOutOfRangeException.
        /// </summary>
        internal override TweetBase selectTweet(int index) {
            if (index < timeline.Count()) {
                Tweets t = timeline.ElementAt(index);
                Id = t.Id;
                ScreenName = t.ScreenName;
                Name = t.Name;
                NameOriginal = t.NameOriginal;
                UserId = t.User.Id;
                ProfileImageUrl = t.ProfileImageUrl;
                CreatedAt = t.CreatedAt;
                TextOriginal = t.Text;
                MediaUrls = t.MediaUrls;
                // Text is derived from the raw text keyed by Id, after TextOriginal and MediaUrls
                // keep the unaltered values.
                Text = supressUrlInText(Id, t.Text);
                Retweeted = t.Retweeted;
                FavoriteCount = t.FavoriteCount;
                RetweetCount = t.RetweetCount;
                InReplyToStatusId = t.InReplyStatusId;
                IsRetweeted = t.IsRetweeted;
                IsFavorited = t.IsFavorited;

                // Scans TextOriginal with the ImageUrl that getTweet assigned, and registers each
                // image path with the same string as both arguments.
                foreach (var path in imageUrl.getPaths(TextOriginal)) {
                    addShortUrlList(Id, false, path, path);
                }

                // User fields are copied member by member into the existing shared object.
                // quotedInformation, by contrast, is pointed at the stored Quote object itself.
                userInformation.Description = t.User.Description;
                userInformation.FollowersCount = t.User.FollowersCount;
                userInformation.FriendsCount = t.User.FriendsCount;
                userInformation.Url = t.User.Url;
                userInformation.Id = t.User.Id;
                userInformation.Name = t.User.Name;
                userInformation.ProfileBannerUrl = t.User.ProfileBannerUrl;
                userInformation.ProfileImageUrl = t.User.ProfileImageUrl;
                userInformation.ScreenName = t.User.ScreenName;
                userInformation.StatusesCount = t.User.StatusesCount;

                quotedInformation = t.Quote;

                return this;
            }

            return null;
        }

        /// <summary>
        /// Also overwrites the inherited UserId with id, and the entry's User.Id is taken from
        /// that, so each sample user's id equals its tweet id. Retweet and favorite counts come out
        /// as 0 or 1 at random.
        /// </summary>
        private void add(Int64 id, string screenname, string name, string url, string text, DateTimeOffset datetime, Boolean retweeted,
            Int64? inReplyToStatusId = null, Boolean? isFavorited = null, Boolean? isRetweeted = null, QuotedInformation qi = null) {
            log4net.DebugFormat("add: id={0}, text={1}", id, text);

            Tweets tw = new Tweets();
            tw.Id = id;
            tw.ScreenName = screenname;
            tw.Name = name;
            tw.ProfileImageUrl = url;
            UserId = id;
            tw.Text = text;
            tw.CreatedAt = datetime;
            ImageUrl iu = new ImageUrl();
            tw.MediaUrls = iu.getPaths(text);
            tw.Retweeted = retweeted;
            tw.NameOriginal = name;
            tw.IdOriginal = id;
            tw.RetweetCount = rnd.Next(2);
            tw.FavoriteCount = rnd.Next(2);
            tw.InReplyStatusId = inReplyToStatusId;
            tw.IsFavorited = isFavorited;
            tw.IsRetweeted = isRetweeted;
            tw.User.Id = UserId;
            tw.User.Name = name;
            tw.User.ProfileImageUrl = url;
            tw.User.ScreenName = screenname;
            tw.User.Description = "これはテスト用のユーザー説明分です。最大何文字か分からないのですが・・・何文字だろう? 調べてみなくちゃ。";
            tw.User.FollowersCount = rnd.Next(10000);
            tw.User.FriendsCount = rnd.Next(10000);
            tw.User.StatusesCount = rnd.Next(100000);
            tw.User.Url = @"http://www.blog.example/";

            // The banner is set on about half the entries and otherwise keeps the value
            // UserInformation starts with.
            if (rnd.Next(2) == 0) {
                tw.User.ProfileBannerUrl = @"http://www.blog.example/skimemo/index.php?plugin=ref&page=skimemo%20-%20%C6%FC%B5%AD%2F2016-02-22%2F20160221%B8%DE%CE%B5%A1%C1%B6%AF%C9%F7%A4%C8%A5%A2%A5%A4%A5%B9%A5%D0%A1%BC%A5%F3&src=IMG_3284.jpg";
            }

            // Ensures every stored entry has a non-null Quote, marked as not quoted when none was
            // given.
            if (qi == null) {
                qi = new QuotedInformation();
                qi.Quoted = false;
            }
            tw.Quote = qi;

            timeline.Add(tw);

            tw = null;
        }

        /// <summary>
        /// Writes only the shared userInformation fields and leaves the timeline alone. Both Url
        /// and ProfileImageUrl receive the url argument.
        /// </summary>
        private void setUserInformation(Int64 id, string screenname, string name, string url, string text, DateTimeOffset datetime, Boolean retweeted,
            Int64? inReplyToStatusId = null, Boolean? isFavorited = null, Boolean? isRetweeted = null) {
            userInformation.Description = "これは鍵アカ用のユーザー説明文です。";
            userInformation.FollowersCount = rnd.Next(10000);
            userInformation.FriendsCount = rnd.Next(10000);
            userInformation.Url = url;
            userInformation.Id = id;
            userInformation.Name = name;

            // When this draw fails, the banner keeps whatever value the shared object already
            // held, for example from an earlier selectTweet.
            if (rnd.Next(2) == 0) {
                userInformation.ProfileBannerUrl = @"http://www.blog.example/skimemo/index.php?plugin=ref&page=skimemo%20-%20%C6%FC%B5%AD%2F2016-02-22%2F20160221%B8%DE%CE%B5%A1%C1%B6%AF%C9%F7%A4%C8%A5%A2%A5%A4%A5%B9%A5%D0%A1%BC%A5%F3&src=IMG_3284.jpg";
            }

            userInformation.ProfileImageUrl = url;
            userInformation.ScreenName = screenname;
            userInformation.StatusesCount = rnd.Next(100000);
        }
    }
}
