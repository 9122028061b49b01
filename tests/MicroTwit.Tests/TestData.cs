/*
 * Writes the account setting and the JSON service files that the other tests fetch from and post
 * to. UseAccount serializes one AccountItems into the ACCOUNTS setting, and WriteTwitter or
 * WriteMastodon writes the matching data file into the working folder. A test calls both before it
 * builds a TweetGet or TweetPost. Each call overwrites the earlier file or setting, so the last
 * call wins.
 */
using System.Collections.ObjectModel;
using System.IO;
using MicroTwit.Preferences;

namespace MicroTwit.Tests
{
    /// <summary>Accounts and service data files, written to the working folder as the program reads them.</summary>
    static class TestData
    {
        /// <summary>
        /// Instance name given to every non-Twitter account. WriteMastodon also builds its file
        /// name from it, so the account and its data file stay matched only while both use this
        /// constant.
        /// </summary>
        internal const string MASTODON_INSTANCE = "mstdn.test";

        /// <summary>
        /// Replaces the ACCOUNTS setting with a one-element list holding this account. Passing a
        /// secret that differs from the one in twitter.json is how TwitterTest gets NOAUTH, and
        /// secret stays null when none is given.
        /// </summary>
        internal static void UseAccount(AccountItems.INSTANCE_KIND kind, string token, string secret = null)
        {
            // The instance name follows the kind: TWITTER gets "twitter", and any other kind gets
            // MASTODON_INSTANCE.
            var account = new AccountItems
            {
                InstanceKind = kind,
                InstanceName = kind == AccountItems.INSTANCE_KIND.TWITTER ? "twitter" : MASTODON_INSTANCE,
                ScreenName = "me",
                access_token = token,
                access_token_secret = secret,
                token_type = "Bearer",
            };
            // Goes through AccountItemsControl.accountItemsToJson rather than hand-written JSON,
            // so the setting holds whatever format that method produces.
            Properties.Settings.Default.ACCOUNTS = new AccountItemsControl().accountItemsToJson(new ObservableCollection<AccountItems> { account });
        }

        /// <summary>
        /// "me" (1) follows bob (2); carol (3) is protected; dave (4) is quoted and retweeted by bob, with a photo.
        /// Home timeline, newest first: 15 (me), 14 (bob quotes 12), 13 (bob retweets 12), 10 (bob, with a photo).
        /// </summary>
        internal static void WriteTwitter()
        {
            // Statuses point at each other by id. 13 retweets 12 through retweeted_status_id, and
            // 14 quotes 12 through quoted_status_id. Post 10 carries its photo under
            // entities.media, while 12 uses extended_entities, so both media layouts are read.
            // User 1 follows only user 2, and user 3 has protected set, which the tests expect to
            // keep 11 out of search and user timelines.
            File.WriteAllText("twitter.json", """
            {
              "pin": "1234567", "access_token": "tok", "access_token_secret": "sec", "user_id": 1,
              "users": [
                { "id": 1, "screen_name": "me", "name": "Me", "statuses_count": 1, "following": [2] },
                { "id": 2, "screen_name": "bob", "name": "Bob", "statuses_count": 3 },
                { "id": 3, "screen_name": "carol", "name": "Carol", "description": "private", "followers_count": 7, "statuses_count": 1, "protected": true },
                { "id": 4, "screen_name": "dave", "name": "Dave", "profile_image_url": "https://img.test/dave.png", "statuses_count": 1 }
              ],
              "statuses": [
                { "id": 10, "user_id": 2, "created_at": "2026-12-13T09:00:00+00:00", "text": "hello world https://t.co/m1", "favorite_count": 2, "retweet_count": 0,
                  "entities": { "media": [ { "media_url": "https://img.test/m1.jpg", "url": "https://t.co/m1", "expanded_url": "https://twitter.test/bob/status/10/photo/1" } ] } },
                { "id": 11, "user_id": 3, "created_at": "2026-12-13T09:10:00+00:00", "text": "secret hello" },
                { "id": 12, "user_id": 4, "created_at": "2026-12-13T09:20:00+00:00", "text": "dave says hello", "retweet_count": 1,
                  "extended_entities": { "media": [ { "media_url": "https://img.test/d1.jpg", "url": "https://t.co/d1" } ] } },
                { "id": 13, "user_id": 2, "created_at": "2026-12-13T09:30:00+00:00", "text": "RT @dave: dave says hello", "retweeted_status_id": 12 },
                { "id": 14, "user_id": 2, "created_at": "2026-12-13T09:40:00+00:00", "text": "look at this", "quoted_status_id": 12 },
                { "id": 15, "user_id": 1, "created_at": "2026-12-13T09:50:00+00:00", "text": "my words" }
              ]
            }
            """);
        }

        /// <summary>
        /// "me" (1) follows bob@remote.test (2). Status 1..45 by bob, one minute apart; 46 is my boost of 2;
        /// 47 by eve, whose id is past 32 bits.
        /// </summary>
        internal static void WriteMastodon()
        {
            // Collects the 45 posts of account 2 as JSON fragments, which are joined with commas
            // into the statuses array below.
            var statuses = new System.Collections.Generic.List<string>();
            for (int i = 1; i <= 45; i++)
            {
                // The minute comes from i formatted as two digits: i = 5 gives 09:05 and i = 45
                // gives 09:45. A higher id is therefore always a later post. Only i = 2 has
                // reblogged set to true, which matches the boost in post 46.
                statuses.Add($$"""{ "id": {{i}}, "account_id": 2, "created_at": "2026-12-13T09:{{i:00}}:00Z", "content": "<p>toot {{i}}</p>", "favourites_count": 1, "reblogs_count": 1, "reblogged": {{(i == 2 ? "true" : "false")}}, "media_attachments": [] }""");
            }
            // Post 46 by account 1 boosts post 2 through reblog_id and has empty content of its
            // own.
            statuses.Add("""{ "id": 46, "account_id": 1, "created_at": "2026-12-13T10:00:00Z", "content": "", "reblog_id": 2 }""");
            // Post 47's time is earlier than every other post in the file, so the oldest post is
            // also the one with the largest id.
            statuses.Add("""{ "id": 47, "account_id": 109000000000000003, "created_at": "2026-12-13T08:00:00Z", "content": "<p>eve</p>" }""");
            // The file name is MASTODON_INSTANCE plus ".json", the same name UseAccount puts in
            // InstanceName for non-Twitter kinds.
            File.WriteAllText(MASTODON_INSTANCE + ".json", $$"""
            {
              "code": "code42", "access_token": "mtok", "account_id": 1,
              "accounts": [
                { "id": 1, "username": "me", "acct": "me", "display_name": "Me", "note": "", "statuses_count": 1, "following": [2] },
                { "id": 2, "username": "bob", "acct": "bob@remote.test", "display_name": "Bob", "note": "<p>hi</p>", "statuses_count": 45 },
                { "id": 109000000000000003, "username": "eve", "acct": "eve", "display_name": "Eve", "note": "", "statuses_count": 1 }
              ],
              "statuses": [ {{string.Join(",\n", statuses)}} ]
            }
            """);
        }
    }
}
