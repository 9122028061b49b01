/*
 * Drives TootGet and TootPost for the Mastodon account at index 0 against the instance file,
 * covering fetch limits, text and media, favourite and boost round trips, offline results and code
 * sign-in. xUnit runs the constructor before every test, so each test starts from a freshly
 * written file and the same settings. A boost or a deleted file in one test therefore never
 * reaches the next.
 */
using System.Linq;
using System.Threading.Tasks;
using MicroTwit.Preferences;
using Xunit;
using MODE = MicroTwit.MainWindow.TWEET_MODE;
using STATUS = MicroTwit.TweetBase.TweetedStatus;

namespace MicroTwit.Tests
{
    public class MastodonTest
    {
        public MastodonTest()
        {
            TestData.WriteMastodon();
            TestData.UseAccount(AccountItems.INSTANCE_KIND.MASTODON, "mtok");
            Properties.Settings.Default.APPNAME = "MicroTwit";
            Properties.Settings.Default.APPURL = "https://microtwit.example/";
            Properties.Settings.Default.TOOT_COUNT_GET = 100;
            Properties.Settings.Default.IS_SHORT_URL_EXPAND = false;
        }

        static async Task<TootGet> Fetch(MODE mode, string keyword = null, STATUS expected = STATUS.ONLINE)
        {
            var tootGet = new TootGet(0);
            Assert.Equal(expected, await tootGet.getTweet(mode, keyword));
            return tootGet;
        }

        [Fact]
        public async Task HomeTimelineIsCappedAt40AndTheCountSetting()
        {
            var ids = (await Fetch(MODE.Timeline)).getIdList().Select(c => c.Id).ToList();
            // The boost (46) is the newest; selectTweet gives the boosted status's id.
            Assert.Equal(new long[] { 2, 45, 44 }, ids.Take(3));
            // TOOT_COUNT_GET asks for 100, but 40 come back, the most the instance's Page hands
            // out; at 3 below, Math.Min(3, 40) gives 3.
            Assert.Equal(40, ids.Count);

            Properties.Settings.Default.TOOT_COUNT_GET = 3;
            Assert.Equal(3, (await Fetch(MODE.Timeline)).getCount());
        }

        [Fact]
        public async Task SelectTweetTurnsHtmlIntoTextAndTakesABoostsContent()
        {
            // The boost's own content is empty, so the text, acct and user id here all belong to
            // the boosted status.
            var boost = (await Fetch(MODE.Timeline)).selectTweet(0);
            Assert.True(boost.Retweeted);
            Assert.Equal("toot 2", boost.Text);
            Assert.Equal("bob@remote.test", boost.ScreenName);
            Assert.Equal(2, boost.UserId);

            // One status in HTML: both <br> and <br /> become line breaks and the paragraph tags
            // are dropped. The first media entry gives its remote_url and the second its url, and
            // sensitive carries over to IsSensitive.
            System.IO.File.WriteAllText(TestData.MASTODON_INSTANCE + ".json", """
            { "code": "c", "access_token": "mtok", "account_id": 1,
              "accounts": [ { "id": 1, "username": "me", "acct": "me", "display_name": "Me", "note": "" } ],
              "statuses": [ { "id": 7, "account_id": 1, "created_at": "2026-12-13T09:00:00Z", "content": "<p>line one<br>line two<br />line three</p>", "sensitive": true,
                              "media_attachments": [ { "remote_url": "https://files.test/a.png" }, { "url": "https://mstdn.test/b.png" } ] } ] }
            """);
            var toot = (await Fetch(MODE.Timeline)).selectTweet(0);
            Assert.Equal(string.Join(System.Environment.NewLine, "line one", "line two", "line three"), toot.Text);
            // Media kept on the account's own server has no remote address.
            Assert.Equal(new[] { "https://files.test/a.png", "https://mstdn.test/b.png" }, toot.MediaUrls);
            Assert.True(toot.IsSensitive);
            Assert.False(toot.Retweeted);
        }

        [Fact]
        public async Task UserTimelineByNumericId()
        {
            Properties.Settings.Default.TOOT_COUNT_GET = 5;
            Assert.Equal(new long[] { 45, 44, 43, 42, 41 }, (await Fetch(MODE.UserTimeline, "2")).getIdList().Select(c => c.Id));
            Assert.Equal(new long[] { 2 }, (await Fetch(MODE.UserTimeline, "1")).getIdList().Select(c => c.Id));
            // 109000000000000003 is past int.MaxValue (2147483647), so the keyword has to be
            // parsed as a long to reach that account.
            Assert.Equal(new long[] { 47 }, (await Fetch(MODE.UserTimeline, "109000000000000003")).getIdList().Select(c => c.Id));
        }

        [Fact]
        public async Task FavouriteAndBoostShowInTheNextFetchAndUndoReverts()
        {
            // Both counts on status 45 start at 1, as the undo below shows, and favouriting and
            // boosting each add one, giving 2. The boost is a new status and the newest, so it
            // sits at index 0 and reports the boosted id 45.
            Assert.Equal(STATUS.ONLINE, await new TootPost(0).favoriteTweet(45));
            Assert.Equal(STATUS.ONLINE, await new TootPost(0).retweetTweet(45));
            var tg = await Fetch(MODE.Timeline);
            var boost = tg.selectTweet(0);
            Assert.Equal(45, boost.Id);
            Assert.True(boost.Retweeted);
            Assert.True(boost.IsFavorited);
            Assert.True(boost.IsRetweeted);
            Assert.Equal(2, boost.FavoriteCount);
            Assert.Equal(2, boost.RetweetCount);

            Assert.Equal(STATUS.ONLINE, await new TootPost(0).unfavoriteTweet(45));
            Assert.Equal(STATUS.ONLINE, await new TootPost(0).unretweetTweet(45));
            // Undoing removes the boost, so 45 is back at index 1 behind the older boost of status
            // 2, with both counts back to 1.
            var original = (await Fetch(MODE.Timeline)).selectTweet(1);
            Assert.Equal(45, original.Id);
            Assert.False(original.Retweeted);
            Assert.False(original.IsFavorited);
            Assert.False(original.IsRetweeted);
            Assert.Equal(1, original.FavoriteCount);
            Assert.Equal(1, original.RetweetCount);
        }

        [Fact]
        public async Task WrongTokenOrMissingInstanceFileIsOffline()
        {
            // A token other than the file's makes every stub call throw 401, which TootGet and
            // TootPost report as OFFLINE with nothing fetched.
            TestData.UseAccount(AccountItems.INSTANCE_KIND.MASTODON, "stolen");
            Assert.Equal(0, (await Fetch(MODE.Timeline, null, STATUS.OFFLINE)).getCount());
            Assert.Equal(STATUS.OFFLINE, await new TootPost(0).favoriteTweet(45));

            System.IO.File.Delete(TestData.MASTODON_INSTANCE + ".json");
            TestData.UseAccount(AccountItems.INSTANCE_KIND.MASTODON, "mtok");
            await Fetch(MODE.Timeline, null, STATUS.OFFLINE);
            Assert.Equal(STATUS.OFFLINE, await new TootPost(0).retweetTweet(45));
        }

        [Fact]
        public async Task CodeSignInGivesTheAccountsToken()
        {
            var tootGet = new TootGet(0);
            Assert.StartsWith("file:", await tootGet.makeAuthorizeUri(TestData.MASTODON_INSTANCE));
            // The padded code still signs in, so it is trimmed before the stub's exact comparison;
            // name and token type come from the file's account and the stub's Auth.
            var account = await tootGet.authenticationComplete(" code42 ");
            Assert.Equal("mtok", account.access_token);
            Assert.Equal("me", account.ScreenName);
            Assert.Equal("Bearer", account.token_type);

            // A wrong code makes the stub throw invalid_grant, yet authenticationComplete still
            // returns an account, with token and name left null.
            var wrong = await tootGet.authenticationComplete("code43");
            Assert.Null(wrong.access_token);
            Assert.Null(wrong.ScreenName);
        }
    }
}
