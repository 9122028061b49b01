/*
 * Runs TweetGet and TweetPost against the file that TestData.WriteTwitter writes, covering the
 * home timeline, search, user pages, favorites, retweets, auth failures and PIN sign-in. The
 * constructor runs before each test and rewrites twitter.json and the account and count settings.
 * Favorites, retweets or a deleted file left by one test therefore start over in the next. Fetch
 * wraps one getTweet call and checks the status it returns.
 */
using System.Linq;
using System.Threading.Tasks;
using MicroTwit.Preferences;
using Xunit;
using MODE = MicroTwit.MainWindow.TWEET_MODE;
using STATUS = MicroTwit.TweetBase.TweetedStatus;

namespace MicroTwit.Tests
{
    public class TwitterTest
    {
        public TwitterTest()
        {
            TestData.WriteTwitter();
            TestData.UseAccount(AccountItems.INSTANCE_KIND.TWITTER, "tok", "sec");
            // Key and secret start empty. PinSignInGivesTheAccountsTokens replaces them and then
            // checks that a fetch still succeeds.
            Properties.Settings.Default.API_KEY = "";
            Properties.Settings.Default.API_SECRET = "";
            Properties.Settings.Default.TWEET_COUNT_GET = 20;
            Properties.Settings.Default.TWEET_COUNT_SEARCH = 20;
            Properties.Settings.Default.TWEET_COUNT_USER_INFO = 20;
            Properties.Settings.Default.IS_SHORT_URL_EXPAND = false;
        }

        /// <summary>
        /// Asserts the status getTweet returns: ONLINE unless the test expects NOAUTH or OFFLINE.
        /// The TweetGet is handed back for its results.
        /// </summary>
        static async Task<TweetGet> Fetch(MODE mode, string keyword = null, STATUS expected = STATUS.ONLINE)
        {
            var tweetGet = new TweetGet(0);
            Assert.Equal(expected, await tweetGet.getTweet(mode, keyword));
            return tweetGet;
        }

        [Fact]
        public async Task HomeTimelineIsNewestFirstWithRetweetsQuotesAndMedia()
        {
            var tg = await Fetch(MODE.Timeline);
            // The home timeline holds posts by user 1 and the account it follows, newest first.
            // Post 12 is by an unfollowed user and post 11 by the protected one, so both are left
            // out.
            Assert.Equal(new long[] { 15, 14, 13, 10 }, tg.getIdList().Select(c => c.Id));

            // Index 1 is post 14. The quoted post 12 is copied into quotedInformation, including
            // the photo from its extended_entities.
            var quote = tg.selectTweet(1);
            Assert.True(quote.quotedInformation.Quoted);
            Assert.Equal("dave says hello", quote.quotedInformation.Text);
            Assert.Equal("dave", quote.quotedInformation.ScreenName);
            Assert.Equal(new[] { "https://img.test/d1.jpg" }, quote.quotedInformation.MediaUrls);

            // A retweet shows the original's text and author, while userInformation keeps the
            // retweeter's name.
            var retweet = tg.selectTweet(2);
            Assert.True(retweet.Retweeted);
            Assert.Equal("dave says hello", retweet.Text);
            Assert.Equal("dave", retweet.ScreenName);
            Assert.Equal("Bob", retweet.userInformation.Name);

            var photo = tg.selectTweet(3);
            // The media link is removed from the text of post 10, and its media_url goes to
            // MediaUrls.
            Assert.Equal("hello world", photo.Text);
            Assert.Equal(new[] { "https://img.test/m1.jpg" }, photo.MediaUrls);
            // selectTweet past the last item returns null rather than throwing.
            Assert.Null(tg.selectTweet(4));
        }

        [Fact]
        public async Task SearchReturnsOnlyMatchingReadablePosts()
        {
            // Search ignores case and is not limited to followed users. Post 12 by an unfollowed
            // user is found. Post 11 by the protected user is not, and neither is 14, whose own
            // text lacks "hello".
            var tg = await Fetch(MODE.Searching, "HELLO");
            Assert.Equal(new long[] { 13, 12, 10 }, tg.getIdList().Select(c => c.Id));
        }

        [Fact]
        public async Task UserTimelineByScreenNameAndById()
        {
            // A keyword starting with @ selects a user by screen name. Otherwise the keyword is
            // read as a user id, and 4 is user 4, whose only post is 12.
            Assert.Equal(new long[] { 14, 13, 10 }, (await Fetch(MODE.UserTimeline, "@bob")).getIdList().Select(c => c.Id));
            Assert.Equal(new long[] { 12 }, (await Fetch(MODE.UserTimeline, "4")).getIdList().Select(c => c.Id));
        }

        [Fact]
        public async Task ProtectedUserGivesProfileAndNoPosts()
        {
            // A protected account yields its profile, including a follower count of 7, but no
            // posts.
            var tg = await Fetch(MODE.UserTimeline, "@carol");
            Assert.Equal(0, tg.getCount());
            Assert.Equal("carol", tg.userInformation.ScreenName);
            Assert.Equal(7, tg.userInformation.FollowersCount);
        }

        [Fact]
        public async Task FavoriteAndUnfavoriteShowInTheNextFetch()
        {
            // Favoriting post 10 sets IsFavorited and raises its count from 2 to 3. Index 3 of the
            // home timeline is post 10.
            Assert.Equal(STATUS.ONLINE, new TweetPost(0).favoriteTweet(10));
            var tg = (await Fetch(MODE.Timeline)).selectTweet(3);
            Assert.True(tg.IsFavorited);
            Assert.Equal(3, tg.FavoriteCount);

            Assert.Equal(STATUS.ONLINE, new TweetPost(0).unfavoriteTweet(10));
            tg = (await Fetch(MODE.Timeline)).selectTweet(3);
            Assert.False(tg.IsFavorited);
            Assert.Equal(2, tg.FavoriteCount);
            // A second unfavorite of the same post is expected to return NOAUTH.
            Assert.Equal(STATUS.NOAUTH, new TweetPost(0).unfavoriteTweet(10));
        }

        [Fact]
        public async Task RetweetWrapsTheOriginalAndUnretweetRemovesIt()
        {
            // Retweeting bob's retweet of dave's post retweets dave's post.
            Assert.Equal(STATUS.ONLINE, new TweetPost(0).retweetTweet(13));
            var tg = await Fetch(MODE.Timeline);
            Assert.Equal(5, tg.getCount());
            var mine = tg.selectTweet(0);
            Assert.Equal(16, mine.Id);
            Assert.True(mine.Retweeted);
            Assert.Equal("dave says hello", mine.Text);
            Assert.True(mine.IsRetweeted);
            Assert.Equal(2, mine.RetweetCount);

            // Unretweet takes the original's id, 12. It removes post 16 and brings the count back
            // to 1.
            Assert.Equal(STATUS.ONLINE, new TweetPost(0).unretweetTweet(12));
            tg = await Fetch(MODE.Timeline);
            Assert.Equal(new long[] { 15, 14, 13, 10 }, tg.getIdList().Select(c => c.Id));
            Assert.False(tg.selectTweet(2).IsRetweeted);
            Assert.Equal(1, tg.selectTweet(2).RetweetCount);
        }

        [Fact]
        public async Task WrongTokenIsNoAuthAndMissingFileIsOffline()
        {
            // A secret that differs from the file's makes a fetch return NOAUTH with no posts, and
            // makes posting return NOAUTH too.
            TestData.UseAccount(AccountItems.INSTANCE_KIND.TWITTER, "tok", "other");
            Assert.Equal(0, (await Fetch(MODE.Timeline, null, STATUS.NOAUTH)).getCount());
            Assert.Equal(STATUS.NOAUTH, new TweetPost(0).favoriteTweet(10));

            // Without twitter.json, fetching and posting report OFFLINE even with the right
            // tokens.
            System.IO.File.Delete("twitter.json");
            TestData.UseAccount(AccountItems.INSTANCE_KIND.TWITTER, "tok", "sec");
            await Fetch(MODE.Timeline, null, STATUS.OFFLINE);
            Assert.Equal(STATUS.OFFLINE, new TweetPost(0).retweetTweet(10));
        }

        [Fact]
        public async Task PinSignInGivesTheAccountsTokens()
        {
            Properties.Settings.Default.API_KEY = "own key";
            Properties.Settings.Default.API_SECRET = "own secret";
            var tweetGet = new TweetGet(0);
            // The authorize URI is expected to be a file URI.
            Assert.True(tweetGet.makeAuthorizeUri().IsFile);
            // The PIN stored in twitter.json returns that file's token pair and screen name, and
            // any other PIN leaves them null.
            var account = tweetGet.authenticationComplete("1234567");
            Assert.Equal("tok", account.access_token);
            Assert.Equal("sec", account.access_token_secret);
            Assert.Equal("me", account.ScreenName);

            var wrong = tweetGet.authenticationComplete("7654321");
            Assert.Null(wrong.access_token);
            Assert.Null(wrong.ScreenName);

            // The tokens are issued for the key in settings, which the fetch then uses.
            await Fetch(MODE.Timeline);
        }
    }
}
