/*
 * Reads Mastodon timelines for one configured account and maps a chosen status onto the shared
 * TweetBase fields used for tweets. The constructor copies the account's stored OAuth token
 * fields. getTweet registers the app with the instance, builds a MastodonClient from those fields
 * and keeps the fetched statuses in timeline, which getCount and selectTweet then read.
 * makeAuthorizeUri and authenticationComplete form a two-step sign-in that must be called in that
 * order on the same object, because the second step uses the client the first one stores.
 */
using System;
using System.Linq;
using Mastonet;
using Mastonet.Entities;
using System.Collections.Generic;
using MicroTwit.Preferences;
using System.Threading.Tasks;
using Mastonet.Enums;

using log4net;
using HtmlAgilityPack;
using System.Text.RegularExpressions;

namespace MicroTwit
{
    class TootGet: TweetBase
    {
        const int TOOT_GET_MAX = 40;

        private const Scope SCOPE = Scope.Read | Scope.Write | Scope.Follow;

        /// <summary>
        /// Result of the last getTweet; null after a failed fetch, and left as it was when a mode
        /// fetches nothing.
        /// </summary>
        IEnumerable<Status> timeline;

        protected string created_At;
        protected string scope;
        protected string token_type;

        AuthenticationClient authClient;
        AppRegistration appRegistration;

        internal TootGet(int instance): base(instance)
        {

            // When no accounts are configured, getAccountItems returns null and the token fields
            // stay unset.
            InstanceManager im = new InstanceManager();
            AccountItems ai = im.getAccountItems(instance);
            if (ai != null)
            {
                access_token = ai.access_token;
                created_At = ai.created_At;
                scope = ai.scope;
                token_type = ai.token_type;
            }
        }

        internal override async Task<TweetedStatus> getTweet(MainWindow.TWEET_MODE mode, string keyword = null)
        {
            InstanceManager im = new InstanceManager();
            try
            {
                authClient = new AuthenticationClient(im.getName(INSTANCE));
                appRegistration = await authClient.CreateApp(Properties.Settings.Default.APPNAME, SCOPE, Properties.Settings.Default.APPURL);

                var auth = new Auth();
                auth.AccessToken = access_token;
                auth.CreatedAt = created_At;
                auth.Scope = scope;
                auth.TokenType = token_type;

                var client = new MastodonClient(appRegistration, auth);

                // Asks for the configured TOOT_COUNT_GET but never more than 40; for example, a
                // setting of 100 requests 40.
                int count = Math.Min(Properties.Settings.Default.TOOT_COUNT_GET, TOOT_GET_MAX);


                var options = new ArrayOptions();
                switch (mode)
                {
                    case MainWindow.TWEET_MODE.Timeline:
                        options.Limit = count;
                        timeline = await client.GetHomeTimeline(options);
                        log4net.Debug(timeline.ToString());
                        break;

                    case MainWindow.TWEET_MODE.UserTimeline:
                        log4net.DebugFormat("Get UserTimeline: user_id => {0}", keyword);
                        if (!string.IsNullOrWhiteSpace(keyword))
                        {
                            options.Limit = count;
                            // The user timeline is fetched only when keyword is a numeric account
                            // id; otherwise timeline is not replaced.
                            if (long.TryParse(keyword, out long id))
                            {
                                timeline = await client.GetAccountStatuses(id, options);
                            }
                        }
                        break;
                }
                status = TweetedStatus.ONLINE;
            }
            catch (Exception ex)
            {
                // Any exception from registration or fetching clears timeline and reports OFFLINE
                // instead of propagating.
                timeline = null;
                status = TweetedStatus.OFFLINE;
                log4net.Warn(ex.Message, ex);
            }
            return status;
        }

        internal override int getCount()
        {
            if (timeline != null)
            {
                return timeline.Count();
            }
            return 0;
        }

        /// <summary>
        /// First sign-in step: registers the app on the named instance, keeps the client and
        /// registration in fields, and returns the URL the user opens to get a code.
        /// </summary>
        internal async Task<string> makeAuthorizeUri(string instanceName)
        {
            authClient = new AuthenticationClient(instanceName);
            appRegistration = await authClient.CreateApp(Properties.Settings.Default.APPNAME, SCOPE, Properties.Settings.Default.APPURL);
            log4net.WarnFormat("clientid={0}", authClient.AppRegistration.ClientId);
            return authClient.OAuthUrl();
        }

        /// <summary>
        /// Second step: trades the user's code, trimmed of surrounding spaces, for a token and
        /// looks up the user's name. On failure the exception is logged and the returned object
        /// keeps only the fields set before it.
        /// </summary>
        internal async Task<AccountItems>authenticationComplete(string pincode)
        {
            AccountItems accountItems = new AccountItems();
            try
            {
                log4net.WarnFormat("clientid={0}", authClient.AppRegistration.ClientId);
                var auth = await authClient.ConnectWithCode(pincode.Trim());
                accountItems.access_token = auth.AccessToken;
                accountItems.created_At = auth.CreatedAt;
                accountItems.scope = auth.Scope;
                accountItems.token_type = auth.TokenType;

                var user = await new MastodonClient(appRegistration, auth).GetCurrentUser();
                accountItems.ScreenName = user.UserName;
            }
            catch (Exception ex)
            {
                log4net.Warn(ex.Message);
            }
            return accountItems;
        }

        /// <summary>
        /// Needs a prior getTweet that filled timeline; an index at or past its count gives null.
        /// For a boost, the text, author, counts and flags come from the boosted status, while
        /// CreatedAt and setUserInformation use the outer status and its boosting account;
        /// Retweeted records that it was a boost.
        /// </summary>
        internal override TweetBase selectTweet(int index)
        {
            if (index < timeline.Count())
            {
                var oStatus = timeline.ElementAt(index);
                var status = oStatus.Reblog ?? oStatus;
                Id = status.Id;
                ScreenName = status.Account.AccountName;
                Name = status.Account.DisplayName;
                UserId = status.Account.Id;
                ProfileImageUrl = status.Account.AvatarUrl;
                CreatedAt = oStatus.CreatedAt;
                TextOriginal = ContentToText(status.Content);
                MediaUrls = AttachToString(status.MediaAttachments);
                Retweeted = (oStatus.Reblog != null);
                FavoriteCount = status.FavouritesCount;
                RetweetCount = status.ReblogCount;
                InReplyToStatusId = status.InReplyToId;
                IsRetweeted = status.Reblogged;
                IsFavorited = status.Favourited;
                IsSensitive = status.Sensitive;

                // Each path found in the text is registered with a flag telling whether it
                // contains this status's host/media/ prefix.
                foreach (var path in imageUrl.getPaths(TextOriginal))
                {
                    addShortUrlList(Id, (path.IndexOf(makeMediaUrlSpecification(status)) >= 0), path, path);
                }
                Text = supressUrlInText(Id, TextOriginal);
                setUserInformation(oStatus.Account);
                return this;
            }
            return null;
        }

        /// <summary>
        /// Replaces br tags such as &lt;br&gt;, &lt;br/&gt; and &lt;br /&gt; with line breaks
        /// before parsing; InnerText keeps only text and would otherwise join the lines.
        /// </summary>
        private string ContentToText(string content)
        {
            var doc = new HtmlDocument() { OptionWriteEmptyNodes = true };
            doc.LoadHtml(Regex.Replace(content, "<br ?/?>", Environment.NewLine));
            return doc.DocumentNode.InnerText;
        }

        private void setUserInformation(Account userResponse)
        {
            if (userResponse != null)
            {
                userInformation.Description = ContentToText(userResponse.Note);
                userInformation.FollowersCount = userResponse.FollowersCount;
                userInformation.Url = userResponse.ProfileUrl;
                userInformation.Id = userResponse.Id;
                userInformation.Name = userResponse.DisplayName;
                userInformation.ProfileBannerUrl = userResponse.HeaderUrl;
                userInformation.ProfileImageUrl = userResponse.AvatarUrl;
                userInformation.ScreenName = userResponse.AccountName;
                userInformation.StatusesCount = userResponse.StatusesCount;
            }
        }

        private List<string>AttachToString(IEnumerable<Attachment>mediaAttachments)
        {
            var temp = new List<string>();
            for (int lp = 0; lp < mediaAttachments.Count(); lp++)
            {
                // Media on the account's own server has no remote address, only its own.
                temp.Add(mediaAttachments.ElementAt(lp).RemoteUrl ?? mediaAttachments.ElementAt(lp).Url);
            }

            return temp;
        }

        private string makeMediaUrlSpecification(Status status)
        {
            // A local account's name has no server part; its server is the account's instance.
            return string.Format("{0}/media/", status.Account.AccountName.Contains("@") ? status.Account.AccountName.Replace(status.Account.UserName + "@", "") : new InstanceManager().getName(INSTANCE));
        }
    }
}
