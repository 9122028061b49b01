/*
 * Fetches a list of statuses from Twitter through CoreTweet in one of three modes and keeps it in
 * a private field. Callers can then read how many there are and select one, whose fields are
 * copied onto the inherited properties. The constructor chooses the API key and secret from
 * settings or base constants and loads the account's tokens through InstanceManager. getTweet must
 * run before getCount and selectTweet; a failed fetch nulls the list, so they report zero or null.
 * makeAuthorizeUri stores an OAuth session that authenticationComplete then uses with the PIN, so
 * these two must be called in that order.
 */
using CoreTweet;
using MicroTwit.Preferences;
using log4net;
using System;
using System.Threading.Tasks;
using System.Linq;
using System.Collections.Generic;
using System.Linq.Expressions;
using MicroTwit.Properties;

namespace MicroTwit
{
    class TweetGet : TweetBase
    {
        /// <summary>
        /// Holds the last fetched sequence. It is set to null after a failed fetch or the code-0
        /// fallback. It is left unchanged when a search or user keyword is blank.
        /// </summary>
        private IEnumerable<Status> timeline;
        /// <summary>
        /// Set by makeAuthorizeUri and read by authenticationComplete. Without the first call,
        /// GetTokens receives no session, and the resulting exception is caught and logged there.
        /// </summary>
        private CoreTweet.OAuth.OAuthSession session;

        // constructor
        internal TweetGet(int instance) : base(instance)
        {
            // A non-empty settings value wins; a null or empty setting falls back to the base
            // class constant. The secret on the next line follows the same rule.
            api_key = string.IsNullOrEmpty(Settings.Default.API_KEY) ? API_KEY : Settings.Default.API_KEY;
            api_secret = string.IsNullOrEmpty(Settings.Default.API_SECRET) ? API_SECRET : Settings.Default.API_SECRET;
            InstanceManager instanceManager = new InstanceManager();
            AccountItems accountItem = instanceManager.getAccountItems(instance);
            // When no account exists for this instance, the tokens and PIN are left as they were.
            if (accountItem != null)
            {
                access_token = accountItem.access_token;
                access_token_secret = accountItem.access_token_secret;
                pin_code = accountItem.PinCode;
            }
        }

        /// <summary>
        /// get tweet data.
        /// </summary>
        /// <returns>
        /// TweetedStatus class.
        /// </returns>
        internal async override Task<TweetedStatus> getTweet(MainWindow.TWEET_MODE mode, string keyword = null)
        {
            // clear short urls.
            shortUrlLists.Clear();

            try
            {
                // Tokens are rebuilt from the four credential fields on every call, so changed
                // settings or account values take effect on the next fetch.
                var tokens = Tokens.Create(api_key, api_secret, access_token, access_token_secret);
                switch (mode)
                {
                    case MainWindow.TWEET_MODE.Timeline:
                        log4net.DebugFormat("Get Timeline: count => {0}", Settings.Default.TWEET_COUNT_GET);
                        // The extended tweet mode asks for full text, which selectTweet reads
                        // through FullText before falling back to Text.
                        this.timeline = tokens.Statuses.HomeTimeline(count => Settings.Default.TWEET_COUNT_GET, tweet_mode => "extended");
                        break;
                    case MainWindow.TWEET_MODE.Searching:
                        log4net.DebugFormat("Get Searching: keyword => {0}", keyword);
                        // For a blank keyword no request is made. The previous timeline stays and
                        // the status still ends as ONLINE.
                        if (!String.IsNullOrWhiteSpace(keyword))
                        {
                            this.timeline = tokens.Search.Tweets(count => Settings.Default.TWEET_COUNT_SEARCH, q => keyword);
                        }
                        break;
                    case MainWindow.TWEET_MODE.UserTimeline:
                        log4net.DebugFormat("Get UserTimeline: user_id => {0}", keyword);
                        if (!String.IsNullOrWhiteSpace(keyword))
                        {
                            try
                            {
                                // The keyword is already known to be non-blank, so it has at least
                                // one character here. "@abc" is sent whole, including the "@", as
                                // a screen name; "12345" is sent as a user id.
                                if (keyword.Substring(0, 1).Equals("@"))
                                {
                                    this.timeline = tokens.Statuses.UserTimeline(count => Settings.Default.TWEET_COUNT_USER_INFO,
                                        screen_name => keyword);

                                }
                                else
                                {
                                    this.timeline = tokens.Statuses.UserTimeline(count => Settings.Default.TWEET_COUNT_USER_INFO,
                                        user_id => keyword);
                                }
                            }
                            catch (TwitterException ex)
                            {
                                // Code 0 is treated as a lookup the timeline call could not serve;
                                // the profile is then fetched with the keyword as a screen name,
                                // and no posts are shown.
                                if (ex.Errors[0].Code == 0)
                                {
                                    this.timeline = null;
                                    // The break leaves the switch, so the debug loop is skipped
                                    // and the status becomes ONLINE with only the user information
                                    // filled.
                                    setUserInformation(tokens.Users.Show(screen_name => keyword));
                                    break;
                                }
                                // Errors with any other code go to the outer handler and end as
                                // NOAUTH.
                                throw;
                            }
                        }
                        break;
                }

                // debug
                if (this.timeline != null)
                {
                    foreach (Status t in this.timeline)
                    {
                        log4net.DebugFormat("time={0}, user={1}, text={2}", t.CreatedAt, t.User.ScreenName, t.Text);
                        Console.WriteLine("time={0}, user={1}, text={2}", t.CreatedAt, t.User.ScreenName, t.Text);
                    }
                }
                status = TweetedStatus.ONLINE;
            }
            catch (CoreTweet.TwitterException ex)
            {
                // Every TwitterException, not just authorization failures, maps to NOAUTH. Any
                // other exception maps to OFFLINE. Both clear the timeline, so getCount returns 0.
                timeline = null;
                status = TweetedStatus.NOAUTH;
                log4net.Warn(ex.Message, ex);
            }
            catch (Exception ex)
            {
                timeline = null;
                status = TweetedStatus.OFFLINE;
                log4net.Warn(ex.Message, ex);
            }

            // The same value stays in the status field for later reads through getStatus.
            return status;
        }

        internal TweetedStatus getStatus()
        {
            return status;
        }

        internal virtual Uri makeAuthorizeUri()
        {
            session = CoreTweet.OAuth.Authorize(api_key, api_secret);
            return session.AuthorizeUri;
        }

        internal AccountItems authenticationComplete(string pincode)
        {
            // On failure this default account is returned with no tokens or screen name filled, so
            // callers have to check those fields.
            AccountItems account = new AccountItems();
            try
            {
                Tokens tokens = CoreTweet.OAuth.GetTokens(session, pincode);
                account.access_token = tokens.AccessToken;
                account.access_token_secret = tokens.AccessTokenSecret;
                account.ScreenName = tokens.ScreenName;
            }
            catch (Exception ex)
            {
                log4net.Warn(ex.Message);
            }

            return account;
        }

        internal override Int32 getCount()
        {
            Int32 count = 0;
            if (timeline != null)
            {
                // Count() walks the whole sequence on each call.
                count = timeline.Count();
            }
            return count;
        }

        // add the url on tweet into list
        private void addUrls(Entities entities)
        {
            if (entities != null)
            {
                if (entities.Media != null)
                {
                    foreach (MediaEntity me in entities.Media)
                    {
                        addMediUrls(me.MediaUrl);
                        // Media links are recorded with true and plain URL entities with false,
                        // both keyed by the Id of the current selection, which supressUrlInText
                        // later uses.
                        addShortUrlList(Id, true, me.Url, me.ExpandedUrl);
                    }
                }
                if (entities.Urls != null)
                {
                    foreach (UrlEntity ue in entities.Urls)
                    {
                        addShortUrlList(Id, false, ue.Url, ue.ExpandedUrl);
                    }
                }
            }
        }

        // add the url on quoted tweet into list
        private void addQuotedUrls(Entities entities)
        {
            if (entities != null)
            {
                if (entities.Media != null)
                {
                    foreach (MediaEntity me in entities.Media)
                    {
                        addQuoteMediUrls(me.MediaUrl);
                    }
                }
            }
        }

        // return selected tweet data
        internal override TweetBase selectTweet(Int32 index)
        {
            Status status;
            // An index at or past the end, or a missing timeline, returns null instead of
            // throwing.
            if (this.timeline != null && index < timeline.Count())
            {
                Status statusRetweeted = this.timeline.ElementAt(index);

                // For a retweet, the wrapper supplies Id, Retweeted, NameOriginal and the user
                // information. The inner original supplies author, text, counts and entities. If A
                // retweets B, ScreenName is B's and NameOriginal is A's name.
                if (statusRetweeted.RetweetedStatus == null)
                {
                    status = statusRetweeted;
                }
                else
                {
                    status = statusRetweeted.RetweetedStatus;
                }

                // Id comes from the wrapper, so it matches the timeline entry even for retweets.
                Id = statusRetweeted.Id;

                Retweeted = statusRetweeted.RetweetedStatus != null;
                ScreenName = status.User.ScreenName;
                Name = status.User.Name;
                NameOriginal = statusRetweeted.User.Name;
                UserId = status.User.Id;
                ProfileImageUrl = status.User.ProfileImageUrl;
                CreatedAt = status.CreatedAt;
                TextOriginal = status.FullText == null ? status.Text : status.FullText;
                RetweetCount = status.RetweetCount;
                FavoriteCount = status.FavoriteCount;
                InReplyToStatusId = status.InReplyToStatusId;
                IsRetweeted = status.IsRetweeted;
                IsFavorited = status.IsFavorited;

                // The same instance is reused for every selection, so earlier media must be
                // cleared. URLs are then gathered from both Entities and ExtendedEntities.
                MediaUrls.Clear();
                addUrls(status.Entities);
                addUrls(status.ExtendedEntities);

                // This runs only after both addUrls calls, because it relies on the short URL
                // entries just recorded for Id.
                Text = supressUrlInText(Id, TextOriginal);

                // The profile shown is the wrapper's user, the retweeter in the case of a retweet.
                setUserInformation(statusRetweeted.User);

                // The check reads the wrapper's quoted status, while the media lines below read
                // status.QuotedStatus, which for a retweet is the original's.
                if (statusRetweeted.QuotedStatus != null)
                {
                    quotedInformation.Quoted = true;
                    setQuotedInformation(statusRetweeted.QuotedStatus);

                    // The quoted media list is cleared for the same reason as MediaUrls, because
                    // this instance is reused.
                    quotedInformation.MediaUrls.Clear();
                    addQuotedUrls(status.QuotedStatus.Entities);
                    addQuotedUrls(status.QuotedStatus.ExtendedEntities);
                }
                else
                {
                    quotedInformation.Quoted = false;
                }

                // don't select this class, return this class.
                return this;
            }

            return null;
        }

        /// <summary>
        /// Called from selectTweet and from the code-0 fallback in getTweet. It overwrites every
        /// listed field of the shared userInformation.
        /// </summary>
        protected void setUserInformation(User userResponse)
        {
            userInformation.Description = userResponse.Description;
            userInformation.FollowersCount = userResponse.FollowersCount;
            userInformation.FriendsCount = userResponse.FriendsCount;
            userInformation.Url = userResponse.Url;
            userInformation.Id = userResponse.Id;
            userInformation.Name = userResponse.Name;
            userInformation.ProfileBannerUrl = userResponse.ProfileBannerUrl;
            userInformation.ProfileImageUrl = userResponse.ProfileImageUrl;
            userInformation.ScreenName = userResponse.ScreenName;
            userInformation.StatusesCount = userResponse.StatusesCount;
            return;
        }

        private void setQuotedInformation(Status quotedStatus)
        {
            quotedInformation.CreatedAt = quotedStatus.CreatedAt;
            quotedInformation.Id = quotedStatus.Id;
            quotedInformation.Name = quotedStatus.User.Name;
            quotedInformation.ProfileImageUrl = quotedStatus.User.ProfileImageUrl;
            quotedInformation.ScreenName = quotedStatus.User.ScreenName;
            // Full text is preferred when present, the same rule that is used for TextOriginal.
            quotedInformation.Text = quotedStatus.FullText == null ? quotedStatus.Text : quotedStatus.FullText;
            quotedInformation.UserId = quotedStatus.User.Id;

            return;
        }
    }
}
