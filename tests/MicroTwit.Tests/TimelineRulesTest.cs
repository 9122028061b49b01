/*
 * Checks the timeline rules that work on stored posts: which ids count as deleted or over the
 * limit, where a newer or older post is placed among shown items, thread lookup, highlight
 * filters, mentions, and URL and screen-name lookup by text position. Posts are built by Post,
 * whose creation time equals its id in Unix seconds, so id order and time order agree. One test
 * serves redirects from a local HttpListener to check short-link expansion. The last test reads
 * the data files shipped with the program.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading.Tasks;
using MicroTwit.Preferences;
using Xunit;

namespace MicroTwit.Tests
{
    public class TimelineRulesTest
    {
        /// <summary>
        /// Builds a minimal post whose CreatedAt is its id in Unix seconds, so id 3 is three
        /// seconds after the epoch. This makes ordering by time and ordering by id the same in
        /// every test here.
        /// </summary>
        static TweetBase Post(long id, long? inReplyTo = null, string screenName = "bob", string text = "")
        {
            var tg = new TweetGet(0) { Id = id, InReplyToStatusId = inReplyTo, ScreenName = screenName, Text = text };
            tg.CreatedAt = DateTimeOffset.FromUnixTimeSeconds(id);
            return tg;
        }

        /// <summary>
        /// Adds the posts to a new TweetList in the order given. The tests pass them oldest first.
        /// </summary>
        static TweetList Stored(params TweetBase[] posts)
        {
            var list = new TweetList();
            foreach (var post in posts) list.addAryList(post);
            return list;
        }

        [Fact]
        public void DeletedPostsAreOnlyThoseNewerThanTheFetchsOldest()
        {
            var list = Stored(Post(1), Post(2), Post(3), Post(4), Post(5));
            var fetched = new List<TweetListContainer> { new TweetListContainer(Post(5)), new TweetListContainer(Post(3)) };
            // The fetch holds 5 and 3, so its oldest post is 3. Of the stored posts newer than 3,
            // only 4 is missing from the fetch and counts as deleted. Posts 1 and 2 lie older than
            // the fetch reaches and are kept. An empty fetch reports nothing.
            Assert.Equal(new long[] { 4 }, list.getDeletedTweetList(fetched));
            Assert.Empty(list.getDeletedTweetList(new List<TweetListContainer>()));
        }

        [Fact]
        public void OverMaxDropsTheOldestButKeepsAThreadWithAKeptMember()
        {
            // 3 replies to 1, so 1 stays while 3 is kept; 2 is a thread of one and goes.
            var list = Stored(Post(1), Post(2), Post(3, 1), Post(4), Post(5));
            // With five stored posts and a limit of 3, the two oldest, 1 and 2, are over the
            // limit. Post 1 is spared because its reply 3 is still kept, so only 2 is returned.
            Assert.Equal(new long[] { 2 }, list.getOverMaxIdList(3));
            // With a limit of 2, post 3 is over the limit as well. The thread of 1 and 3 then has
            // no kept member, so 1, 2 and 3 all go.
            Assert.Equal(new long[] { 1, 2, 3 }, list.getOverMaxIdList(2));
            // A limit equal to the stored count drops nothing.
            Assert.Empty(list.getOverMaxIdList(5));
            // A reply whose parent is no longer stored is a thread of one.
            Assert.Equal(new long[] { 2 }, Stored(Post(2, 1), Post(3), Post(4)).getOverMaxIdList(2));
        }

        [Fact]
        public void NewPostGoesBeforeTheFirstOlderShownOne()
        {
            // ItemContent needs WPF to be constructed; only its time is read here.
            var type = typeof(ItemContentsControll).Assembly.GetType("MicroTwit.ItemContent");
            // Because ItemContent is reached only by its name, the shown collection is built by
            // reflection. It holds times 5, 3 and 1, newest first.
            var shown = (System.Collections.IList)Activator.CreateInstance(typeof(ObservableCollection<>).MakeGenericType(type));
            foreach (long time in new long[] { 5, 3, 1 })
            {
                // Skipping the constructor leaves every field at its default except TweetTimeOrg,
                // which is set next.
                var item = System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(type);
                type.GetProperty("TweetTimeOrg").SetValue(item, DateTimeOffset.FromUnixTimeSeconds(time));
                shown.Add(item);
            }
            // Wraps the one shown collection in a list, which is passed to ItemContentsControll's
            // non-public constructor.
            var lists = (System.Collections.IList)Activator.CreateInstance(typeof(List<>).MakeGenericType(shown.GetType()));
            lists.Add(shown);
            var control = (ItemContentsControll)Activator.CreateInstance(typeof(ItemContentsControll),
                System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance, null, new object[] { lists }, null);
            control.setMode(0);
            // With shown times 5, 3 and 1, time 6 is newer than all of them and goes at 0. Time 2
            // goes just before 1, at 2. Time 0 is older than all of them and goes at the end, 3,
            // which equals the count.
            Assert.Equal(0, control.getSuitablePosition(DateTimeOffset.FromUnixTimeSeconds(6)));
            Assert.Equal(2, control.getSuitablePosition(DateTimeOffset.FromUnixTimeSeconds(2)));
            Assert.Equal(3, control.getSuitablePosition(DateTimeOffset.FromUnixTimeSeconds(0)));
        }

        [Fact]
        public void RelatedPostsAreTheRootAndAllItsReplies()
        {
            var list = Stored(Post(1), Post(2, 1), Post(3), Post(4, 2), Post(5, 1));
            // From 4, the lookup climbs through 2 to the root 1. The result is that root plus
            // every post replying to it directly or through another reply (2, 4 and 5), newest
            // first. Post 3 has no parent and no replies, so it stands alone.
            Assert.Equal(new long[] { 5, 4, 2, 1 }, list.getAllRelatedTweet(4));
            Assert.Equal(new long[] { 3 }, list.getAllRelatedTweet(3));
        }

        [Fact]
        public void FirstMatchingHighlightRuleGivesIconAndBackground()
        {
            var fc = new FilterControl();
            // The rules are stored as JSON in FILTER_LIST, and isMatchFilter is expected to read
            // them from there in list order.
            Properties.Settings.Default.FILTER_LIST = fc.filterToJson(new ObservableCollection<Filter>
            {
                new Filter { what = (int)FilterControl.WHAT.EQUAL, where = (int)FilterControl.WHERE.SCREENNAME, content = "bob", icon = 1, background = 5 },
                new Filter { what = (int)FilterControl.WHAT.INCLUDE, where = (int)FilterControl.WHERE.TWEET, content = "sale", icon = 2, background = 7 },
            });

            // Both rules match, and the first one in the list wins, giving icon 1 and background
            // 5.
            Assert.True(fc.isMatchFilter(Post(1, null, "bob", "big sale")));
            Assert.Equal((1, 5), (fc.FoundIconNo, fc.FoundBackgroundNo));
            // "bobby" is not EQUAL to "bob", so the second rule, INCLUDE on the text, gives icon 2
            // and background 7.
            Assert.True(fc.isMatchFilter(Post(1, null, "bobby", "big sale")));
            Assert.Equal((2, 7), (fc.FoundIconNo, fc.FoundBackgroundNo));
            // The text test is case-sensitive, so "big Sale" does not include "sale". Nothing
            // matches, and both found numbers are reset to NO_MATCH.
            Assert.False(fc.isMatchFilter(Post(1, null, "bobby", "big Sale")));
            Assert.Equal((FilterControl.NO_MATCH, FilterControl.NO_MATCH), (fc.FoundIconNo, fc.FoundBackgroundNo));
        }

        [Fact]
        public void MentionIsTheUsersScreenNameInTheText()
        {
            // TWEET_ID holds the user's screen name. "@you, me too" contains "me" but not "@me",
            // so it is not counted as a mention.
            Properties.Settings.Default.TWEET_ID = "me";
            var tg = Post(1);
            Assert.True(tg.isMentionIncluded(Post(2, null, "bob", "thanks @me!")));
            Assert.False(tg.isMentionIncluded(Post(3, null, "bob", "thanks @you, me too")));
        }

        [Fact]
        public void UrlAndScreenNameUnderAPosition()
        {
            // The text separates its parts with a space, a newline, an ideographic space (U+3000)
            // and a comma, so each URL and name must end at the right place.
            const string text = "see https://a.test/x?q=1 and\nhttp://b.test/y\u3000@carol, @bob";
            var imageUrl = new ImageUrl();
            // getPaths returns the URLs in text order, each ending at whitespace, including the
            // newline.
            Assert.Equal(new[] { "https://a.test/x?q=1", "http://b.test/y" }, imageUrl.getPaths(text));
            // Any position inside a URL returns the whole URL, while position 1 lies in the word
            // "see" and gives null.
            Assert.Equal("https://a.test/x?q=1", imageUrl.getExistUrlInPosision(text.IndexOf("a.test")));
            Assert.Equal("http://b.test/y", imageUrl.getExistUrlInPosision(text.IndexOf("/y")));
            Assert.Null(imageUrl.getExistUrlInPosision(1));

            var names = new ScreenNameSelector();
            // Called for its effect: the position lookups below depend on the names found here.
            names.getScreenNames(text);
            // The last character is the final letter of "@bob", so that name is returned.
            Assert.Equal("@bob", names.getExistSnInPosision(text.Length - 1));
            Assert.Null(names.getExistSnInPosision(text.IndexOf("@carol")));
            Assert.Null(names.getExistSnInPosision(0));
        }

        [Fact]
        public async Task ShortLinksAreExpandedToTheEndAndMediaLinksRemoved()
        {
            int port;
            // Binding port 0 lets the OS pick a free port. Its number is read and the socket is
            // released, so HttpListener can take the port through an explicit prefix.
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            string root = $"http://localhost:{port}/";
            using var listener = new HttpListener();
            listener.Prefixes.Add(root);
            listener.Start();
            // Answers three requests and then stops. /s returns a 301 to /hop, /hop returns a 301
            // to /end, and any other path gets an empty response, so one short link takes two
            // hops.
            _ = Task.Run(async () =>
            {
                for (int i = 0; i < 3; i++)
                {
                    var context = await listener.GetContextAsync();
                    string next = context.Request.Url.AbsolutePath == "/s" ? "hop" : context.Request.Url.AbsolutePath == "/hop" ? "end" : null;
                    if (next != null)
                    {
                        context.Response.StatusCode = 301;
                        context.Response.RedirectLocation = root + next;
                    }
                    context.Response.Close();
                }
            });

            // Saves the shipped ExpandUrlList.xml, then replaces it with a list naming only
            // localhost, so only the local link is followed. The finally block writes the shipped
            // file back even when an assertion fails.
            string shippedList = File.ReadAllText("ExpandUrlList.xml");
            File.WriteAllText("ExpandUrlList.xml", "<ArrayOfString><string>localhost</string></ArrayOfString>");
            File.WriteAllText("twitter.json", $$"""
            { "pin": "1", "access_token": "tok", "access_token_secret": "sec", "user_id": 1,
              "users": [ { "id": 1, "screen_name": "me", "name": "Me" } ],
              "statuses": [ { "id": 9, "user_id": 1, "created_at": "2026-12-13T09:00:00+00:00", "text": "read https://t.co/a and https://t.co/b pic https://t.co/p",
                "entities": { "urls": [ { "url": "https://t.co/a", "expanded_url": "{{root}}s" }, { "url": "https://t.co/b", "expanded_url": "https://other.test/b" } ],
                              "media": [ { "media_url": "https://img.test/p.jpg", "url": "https://t.co/p", "expanded_url": "https://img.test/p" } ] } } ] }
            """);
            TestData.UseAccount(AccountItems.INSTANCE_KIND.TWITTER, "tok", "sec");
            Properties.Settings.Default.TWEET_COUNT_GET = 20;
            Properties.Settings.Default.IS_SHORT_URL_EXPAND = true;

            try
            {
                var tweetGet = new TweetGet(0);
                await tweetGet.getTweet(MainWindow.TWEET_MODE.Timeline);
                // After getTweet, each t.co link is replaced by its expanded_url, and the media
                // link is removed together with the space before it. The local link has not yet
                // been followed.
                Assert.Equal($"read {root}s and https://other.test/b pic", tweetGet.selectTweet(0).Text);
                // createShortUrlList(9) follows the listed domain's redirects to the end, so
                // "{root}s" becomes "{root}end" while the other URL stays as it is.
                Assert.True(tweetGet.createShortUrlList(9));
                Assert.Equal($"read {root}end and https://other.test/b pic", tweetGet.selectTweet(0).Text);
            }
            finally
            {
                File.WriteAllText("ExpandUrlList.xml", shippedList);
            }
        }

        [Fact]
        public void ShippedDataFilesAreReadAsTheProgramExpects()
        {
            // Climbs five folders above the test binaries to a src folder, where the icon files
            // are looked up.
            string src = Path.Combine(AppContext.BaseDirectory, "..", "..", "..", "..", "..", "src");
            var icons = new CautionIcons().xmlToList();
            // Icon ids must equal their positions, 0 to Count − 1.
            Assert.Equal(Enumerable.Range(0, icons.Count), icons.Select(i => i.id));
            // The listed filenames use backslashes, which are turned into forward slashes before
            // the file is checked.
            Assert.All(icons, i => Assert.True(File.Exists(Path.Combine(src, i.filename.Replace('\\', '/')))));

            var sites = new ImageUrl().xmlToList();
            // Exactly one site rule is shipped. Its rule strings start with the keys tag and url,
            // each ended by the first colon.
            Assert.Equal("instagram.com", Assert.Single(sites).domain);
            Assert.Equal(new[] { "tag", "url" }, sites[0].rule.Select(r => r.Substring(0, r.IndexOf(':'))));

            // TweetGet.xmlToList reads the shipped short-link domain list.
            Assert.Contains("bit.ly", new TweetGet(0).xmlToList());
        }
    }
}
