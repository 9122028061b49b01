/*
 * Adds favourite and boost actions, and their reversals, to the Mastodon reader for one account.
 * Each public method passes a mode to postTweet. postTweet registers the app on the account's
 * instance, rebuilds the client from the token fields copied by the TootGet constructor and sends
 * one request. It reports ONLINE on success, or OFFLINE after logging any exception.
 */
using System;
using Mastonet;
using Mastonet.Entities;
using MicroTwit.Preferences;
using System.Threading.Tasks;
using Mastonet.Enums;

using log4net;
using System.Windows;

namespace MicroTwit
{
    class TootPost: TootGet
    {
        /// <summary>
        /// Selects which of the four client calls postTweet makes.
        /// </summary>
        private enum MODE
        {
            FAVORITE,
            UNFAVORITE,
            BOOST,
            UNBOOST,
        }

        public TootPost(int instance): base(instance)
        {
        }

        internal async Task<TweetedStatus> favoriteTweet(long tweetId)
        {
            return await postTweet(MODE.FAVORITE, tweetId);
        }

        internal async Task<TweetedStatus> unfavoriteTweet(long tweetId)
        {
            return await postTweet(MODE.UNFAVORITE, tweetId);
        }

        internal async Task<TweetedStatus> retweetTweet(long tweetId)
        {
            return await postTweet(MODE.BOOST, tweetId);
        }

        internal async Task<TweetedStatus> unretweetTweet(long tweetId)
        {
            return await postTweet(MODE.UNBOOST, tweetId);
        }

        private async Task<TweetedStatus> postTweet(MODE mode, long tweetId)
        {
            // Status starts as ONLINE and is changed only by the catch block, so it always
            // describes this call alone.
            status = TweetedStatus.ONLINE;
            try
            {
                InstanceManager im = new InstanceManager();
                var authClient = new AuthenticationClient(im.getName(INSTANCE));
                // Registers under the fixed name MicroTwit with the same read, write and follow
                // scope as TootGet, without an app URL.
                var appRegistration = await authClient.CreateApp("MicroTwit", Scope.Read | Scope.Write | Scope.Follow);

                var auth = new Auth();
                auth.AccessToken = access_token;
                auth.CreatedAt = created_At;
                auth.Scope = scope;
                auth.TokenType = token_type;

                var client = new MastodonClient(appRegistration, auth);

                switch (mode)
                {
                    case MODE.FAVORITE:
                        await client.Favourite(tweetId);
                        break;

                    case MODE.BOOST:
                        await client.Reblog(tweetId);
                        break;

                    case MODE.UNFAVORITE:
                        await client.Unfavourite(tweetId);
                        break;

                    case MODE.UNBOOST:
                        await client.Unreblog(tweetId);
                        break;

                    default:
                        break;

                }
            }
            catch (Exception ex)
            {
                status = TweetedStatus.OFFLINE;
                log4net.Warn(ex.Message, ex);
            }
            return status;
        }
    }
}
