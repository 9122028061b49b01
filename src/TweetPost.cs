/*
 * Sends favorite, unfavorite, retweet and unretweet requests through CoreTweet. Each public method
 * maps to a MODE value and calls postTweet, which creates Tokens from the inherited credential
 * fields and calls the matching endpoint synchronously. The outcome is stored in the inherited
 * status field and also returned.
 */
using CoreTweet;
using System;

namespace MicroTwit {
    class TweetPost : TweetGet {
        /*
		 * ツイートの送信パターン一覧
		 */
        private enum MODE {
            FAVORITE,
            UNFAVORITE,
            RETWEET,
            UNRETWEET
        }

        public TweetPost(int instance) : base(instance) { }

        /**
         * ツイートをお気に入り登録します
         * @param tweetId 送信するツイートID
         * @return 処理結果
         */
        internal TweetedStatus favoriteTweet(long tweetId) {
            return postTweet(MODE.FAVORITE, tweetId);
        }

        /**
         * ツイートのお気に入りを解除します
         * @param tweetId 解除対象のツイートID
         * @return 処理結果
         */
        internal TweetedStatus unfavoriteTweet(long tweetId) {
            return postTweet(MODE.UNFAVORITE, tweetId);
        }

        /**
         * ツイートをリツイートします
         * @param tweetId リツイート対象のツイートID
         * @return 処理結果
         */
        internal TweetedStatus retweetTweet(long tweetId) {
            return postTweet(MODE.RETWEET, tweetId);
        }

        /**
         * ツイートのリツイートを解除します
         * @param tweetId 解除対象となるツイートID
         * @return 処理結果
         */
        internal TweetedStatus unretweetTweet(long tweetId) {
            return postTweet(MODE.UNRETWEET, tweetId);
        }

        /**
		 * ツイートを送信する
		 * @param mode 送信モード
         * @param tweetId 送信するツイートのIDを指定
		 * @return 処理結果
		 */
        private TweetedStatus postTweet(MODE mode, long tweetId) {
            // Reset before each request so a failure from an earlier call does not carry over into
            // a successful one.
            status = TweetedStatus.ONLINE;

            try {
                // New tokens are built for every request from the four inherited key fields.
                Tokens tokens = Tokens.Create(api_key, api_secret, access_token, access_token_secret);

                switch (mode) {
                case MODE.FAVORITE:
                    tokens.Favorites.Create(id => tweetId);
                    break;
                case MODE.RETWEET:
                    tokens.Statuses.Retweet(id => tweetId);
                    break;
                case MODE.UNFAVORITE:
                    tokens.Favorites.Destroy(id => tweetId);
                    break;
                case MODE.UNRETWEET:
                    tokens.Statuses.Unretweet(id => tweetId);
                    break;
                }
            } catch (CoreTweet.TwitterException te) {
                // Any error CoreTweet reports as a TwitterException maps to NOAUTH. This handler
                // must stay ahead of the general one, which C# would otherwise reject as
                // unreachable.
                status = TweetedStatus.NOAUTH;
                log4net.Warn(te.Message, te);
            } catch (Exception ex) {
                // Any other exception maps to OFFLINE, and the exception is logged as a warning.
                status = TweetedStatus.OFFLINE;
                log4net.Warn(ex.Message, ex);
            }

            return status;
        }
    }
}
