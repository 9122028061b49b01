// STAND-IN: this is not the CoreTweet library and talks to no Twitter server. It has only the
// members that MicroTwit calls, written from those call sites, and it plays the service itself:
// the account, users and posts live in "twitter.json" in the working folder (format in the
// README). Reads, favourites and retweets work on that file and are written back to it.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Linq.Expressions;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Json;
using CoreTweet.Rest;

namespace CoreTweet
{
    [DataContract]
    public class User
    {
        [DataMember(Name = "id")] public long? Id { get; set; }
        [DataMember(Name = "screen_name")] public string ScreenName { get; set; }
        [DataMember(Name = "name")] public string Name { get; set; }
        [DataMember(Name = "profile_image_url")] public string ProfileImageUrl { get; set; }
        [DataMember(Name = "description")] public string Description { get; set; }
        [DataMember(Name = "followers_count")] public int FollowersCount { get; set; }
        [DataMember(Name = "friends_count")] public int FriendsCount { get; set; }
        [DataMember(Name = "url")] public string Url { get; set; }
        [DataMember(Name = "profile_banner_url")] public string ProfileBannerUrl { get; set; }
        [DataMember(Name = "statuses_count")] public int StatusesCount { get; set; }
        [DataMember(Name = "protected")] internal bool IsProtected { get; set; }
        [DataMember(Name = "following")] internal List<long> Following { get; set; }
    }

    [DataContract]
    public class UrlEntity
    {
        [DataMember(Name = "url")] public string Url { get; set; }
        [DataMember(Name = "expanded_url")] public string ExpandedUrl { get; set; }
    }

    [DataContract]
    public class MediaEntity
    {
        [DataMember(Name = "media_url")] public string MediaUrl { get; set; }
        [DataMember(Name = "url")] public string Url { get; set; }
        [DataMember(Name = "expanded_url")] public string ExpandedUrl { get; set; }
    }

    [DataContract]
    public class Entities
    {
        [DataMember(Name = "media")] public MediaEntity[] Media { get; set; }
        [DataMember(Name = "urls")] public UrlEntity[] Urls { get; set; }
    }

    /// <summary>
    /// A post as the file keeps it: the author, the retweeted and the quoted post are ids there,
    /// and are filled in as objects when the post is handed out.
    /// </summary>
    [DataContract]
    public class Status
    {
        [DataMember(Name = "id")] public long Id { get; set; }
        [DataMember(Name = "text")] public string Text { get; set; }
        public string FullText { get; set; }
        [DataMember(Name = "created_at")] internal string CreatedAtText { get; set; }
        public DateTimeOffset CreatedAt => DateTimeOffset.Parse(CreatedAtText, CultureInfo.InvariantCulture);
        [DataMember(Name = "user_id")] internal long UserId { get; set; }
        public User User { get; set; }
        [DataMember(Name = "retweeted_status_id")] internal long? RetweetedStatusId { get; set; }
        public Status RetweetedStatus { get; set; }
        [DataMember(Name = "quoted_status_id")] internal long? QuotedStatusId { get; set; }
        public Status QuotedStatus { get; set; }
        [DataMember(Name = "retweet_count")] public int? RetweetCount { get; set; }
        [DataMember(Name = "favorite_count")] public int? FavoriteCount { get; set; }
        [DataMember(Name = "in_reply_to_status_id")] public long? InReplyToStatusId { get; set; }
        [DataMember(Name = "retweeted")] public bool? IsRetweeted { get; set; }
        [DataMember(Name = "favorited")] public bool? IsFavorited { get; set; }
        [DataMember(Name = "entities")] public Entities Entities { get; set; }
        [DataMember(Name = "extended_entities")] public Entities ExtendedEntities { get; set; }
    }

    public class Error
    {
        public int Code { get; set; }
        public string Message { get; set; }
    }

    public class TwitterException : Exception
    {
        public Error[] Errors { get; }

        public TwitterException(int code, string message) : base(message)
        {
            Errors = new[] { new Error { Code = code, Message = message } };
        }
    }

    public class Tokens
    {
        public string ConsumerKey { get; set; }
        public string ConsumerSecret { get; set; }
        public string AccessToken { get; set; }
        public string AccessTokenSecret { get; set; }
        public string ScreenName { get; set; }

        public Statuses Statuses => new Statuses(this);
        public Search Search => new Search(this);
        public Users Users => new Users(this);
        public Favorites Favorites => new Favorites(this);

        public static Tokens Create(string consumerKey, string consumerSecret, string accessToken, string accessSecret)
        {
            return new Tokens { ConsumerKey = consumerKey, ConsumerSecret = consumerSecret, AccessToken = accessToken, AccessTokenSecret = accessSecret };
        }

        /// <summary>Reads the service's file and checks that these are the signed-in account's tokens, for its app.</summary>
        internal TwitterService Open()
        {
            var service = TwitterService.Load();
            // Only the consumer key is compared, and only once one has been stored; the consumer
            // secret is never checked, whereas the real service rejects requests signed with a
            // wrong secret.
            if (AccessToken != service.AccessToken || AccessTokenSecret != service.AccessTokenSecret
                || (service.ConsumerKey != null && ConsumerKey != service.ConsumerKey))
            {
                throw new TwitterException(89, "Invalid or expired token.");
            }
            return service;
        }
    }

    /// <summary>PIN sign-in: the authorize page is a local file that shows the PIN kept in twitter.json.</summary>
    public static class OAuth
    {
        public class OAuthSession
        {
            public string ConsumerKey { get; set; }
            public string ConsumerSecret { get; set; }
            public Uri AuthorizeUri { get; set; }
        }

        public static OAuthSession Authorize(string consumerKey, string consumerSecret)
        {
            // CoreTweet asks the service for a request token with the consumer key and secret and
            // fails on bad ones; this stub ignores both arguments and contacts no server.
            var service = TwitterService.Load();
            string page = Path.Combine(Path.GetTempPath(), "twitter_authorize.html");
            File.WriteAllText(page, "<html><body><p>PIN: <code>" + service.Pin + "</code></p></body></html>");
            return new OAuthSession { ConsumerKey = consumerKey, ConsumerSecret = consumerSecret, AuthorizeUri = new Uri(page) };
        }

        public static Tokens GetTokens(OAuthSession session, string pin)
        {
            var service = TwitterService.Load();
            if (pin == null || pin.Trim() != service.Pin)
            {
                throw new TwitterException(32, "Invalid PIN.");
            }
            service.ConsumerKey = session.ConsumerKey;
            service.Save();
            var tokens = Tokens.Create(session.ConsumerKey, session.ConsumerSecret, service.AccessToken, service.AccessTokenSecret);
            tokens.ScreenName = service.User(service.UserId).ScreenName;
            return tokens;
        }
    }

    /// <summary>The service's data, read from and written back to twitter.json.</summary>
    [DataContract]
    internal class TwitterService
    {
        const string DATA_FILE = "twitter.json";

        [DataMember(Name = "pin")] internal string Pin { get; set; }
        [DataMember(Name = "access_token")] internal string AccessToken { get; set; }
        [DataMember(Name = "access_token_secret")] internal string AccessTokenSecret { get; set; }
        /// <summary>The key of the app the tokens were last issued to; they serve no other app.</summary>
        [DataMember(Name = "consumer_key")] internal string ConsumerKey { get; set; }
        [DataMember(Name = "user_id")] internal long UserId { get; set; }
        [DataMember(Name = "users")] internal List<User> Users { get; set; }
        [DataMember(Name = "statuses")] internal List<Status> Statuses { get; set; }

        static readonly DataContractJsonSerializer serializer = new DataContractJsonSerializer(typeof(TwitterService));

        internal static TwitterService Load()
        {
            using (var stream = File.OpenRead(DATA_FILE))
            {
                return (TwitterService)serializer.ReadObject(stream);
            }
        }

        internal void Save()
        {
            using (var stream = File.Create(DATA_FILE))
            {
                serializer.WriteObject(stream, this);
            }
        }

        internal User User(long id)
        {
            return Users.FirstOrDefault(u => u.Id == id) ?? throw new TwitterException(50, "User not found.");
        }

        /// <summary>Finds a user by "user_id", or by "screen_name" with or without a leading @.</summary>
        internal User User(Dictionary<string, object> parameters)
        {
            if (parameters.TryGetValue("user_id", out object id))
            {
                return User(Convert.ToInt64(id, CultureInfo.InvariantCulture));
            }
            string name = Convert.ToString(parameters["screen_name"], CultureInfo.InvariantCulture).TrimStart('@');
            return Users.FirstOrDefault(u => string.Equals(u.ScreenName, name, StringComparison.OrdinalIgnoreCase))
                ?? throw new TwitterException(50, "User not found.");
        }

        internal bool CanRead(User user)
        {
            return !user.IsProtected || user.Id == UserId || (User(UserId).Following ?? new List<long>()).Contains(user.Id.Value);
        }

        internal Status Find(long id)
        {
            return Statuses.FirstOrDefault(s => s.Id == id) ?? throw new TwitterException(144, "No status found with that ID.");
        }

        /// <summary>The post itself, or the original when id is a retweet.</summary>
        internal Status Original(long id)
        {
            var status = Find(id);
            return status.RetweetedStatusId.HasValue ? Find(status.RetweetedStatusId.Value) : status;
        }

        /// <summary>The original of the post named by the "id" parameter.</summary>
        internal Status Original(Expression<Func<string, object>>[] parameters)
        {
            return Original(Convert.ToInt64(Read(parameters)["id"], CultureInfo.InvariantCulture));
        }

        /// <summary>Fills in the author, the retweeted and the quoted post of a stored post.</summary>
        internal Status Link(Status status, bool extended)
        {
            status.User = User(status.UserId);
            // In extended mode this stub keeps Text and copies it into FullText, while the real
            // service sends full_text in place of text. Code that reads Text there gets null from
            // CoreTweet but the post text here.
            status.FullText = extended ? status.Text : null;
            status.RetweetedStatus = status.RetweetedStatusId.HasValue ? Link(Find(status.RetweetedStatusId.Value), extended) : null;
            status.QuotedStatus = status.QuotedStatusId.HasValue ? Link(Find(status.QuotedStatusId.Value), extended) : null;
            return status;
        }

        /// <summary>Newest first, at most count (default 20).</summary>
        internal List<Status> Page(IEnumerable<Status> statuses, Dictionary<string, object> parameters)
        {
            // The count is used as given, while the real timeline endpoints cap it at 200, so
            // larger values return more posts here than from the service.
            int count = parameters.TryGetValue("count", out object c) ? Convert.ToInt32(c, CultureInfo.InvariantCulture) : 20;
            bool extended = parameters.TryGetValue("tweet_mode", out object mode) && "extended".Equals(mode);
            return statuses.OrderByDescending(s => s.CreatedAt).Take(count).Select(s => Link(s, extended)).ToList();
        }

        internal static Dictionary<string, object> Read(Expression<Func<string, object>>[] parameters)
        {
            return parameters.ToDictionary(p => p.Parameters[0].Name, p => p.Compile()(null));
        }
    }
}

namespace CoreTweet.Rest
{
    public class Statuses
    {
        readonly Tokens tokens;
        internal Statuses(Tokens tokens) { this.tokens = tokens; }

        /// <summary>The signed-in user's posts and those of the users it follows.</summary>
        public List<Status> HomeTimeline(params Expression<Func<string, object>>[] parameters)
        {
            var service = tokens.Open();
            var me = service.User(service.UserId);
            var following = me.Following ?? new List<long>();
            return service.Page(service.Statuses.Where(s => s.UserId == me.Id || following.Contains(s.UserId)), TwitterService.Read(parameters));
        }

        /// <summary>A protected user's posts are refused with error code 0 unless it is followed.</summary>
        public List<Status> UserTimeline(params Expression<Func<string, object>>[] parameters)
        {
            var service = tokens.Open();
            var p = TwitterService.Read(parameters);
            var user = service.User(p);
            if (!service.CanRead(user))
            {
                throw new TwitterException(0, "Not authorized.");
            }
            return service.Page(service.Statuses.Where(s => s.UserId == user.Id), p);
        }

        /// <summary>A retweet is a new post of the signed-in user that wraps the original.</summary>
        public Status Retweet(params Expression<Func<string, object>>[] parameters)
        {
            var service = tokens.Open();
            // No protection check is made, so a protected user's post can be retweeted here, which
            // the real service refuses.
            var original = service.Original(parameters);
            if (original.IsRetweeted == true)
            {
                throw new TwitterException(327, "You have already retweeted this Tweet.");
            }
            var me = service.User(service.UserId);
            var retweet = new Status
            {
                Id = service.Statuses.Max(s => s.Id) + 1,
                Text = "RT @" + service.User(original.UserId).ScreenName + ": " + original.Text,
                CreatedAtText = DateTimeOffset.UtcNow.ToString("o", CultureInfo.InvariantCulture),
                UserId = service.UserId,
                RetweetedStatusId = original.Id,
                QuotedStatusId = original.QuotedStatusId,
                Entities = original.Entities,
                ExtendedEntities = original.ExtendedEntities,
            };
            original.IsRetweeted = true;
            original.RetweetCount = (original.RetweetCount ?? 0) + 1;
            me.StatusesCount++;
            service.Statuses.Add(retweet);
            service.Save();
            return service.Link(retweet, false);
        }

        public Status Unretweet(params Expression<Func<string, object>>[] parameters)
        {
            var service = tokens.Open();
            var original = service.Original(parameters);
            var retweet = service.Statuses.FirstOrDefault(s => s.UserId == service.UserId && s.RetweetedStatusId == original.Id)
                ?? throw new TwitterException(144, "No status found with that ID.");
            service.Statuses.Remove(retweet);
            original.IsRetweeted = false;
            original.RetweetCount = Math.Max(0, (original.RetweetCount ?? 0) - 1);
            service.User(service.UserId).StatusesCount--;
            service.Save();
            return service.Link(original, false);
        }
    }

    public class Search
    {
        readonly Tokens tokens;
        internal Search(Tokens tokens) { this.tokens = tokens; }

        /// <summary>Readable posts whose text holds q, ignoring case; at most count (default 15).</summary>
        public List<Status> Tweets(params Expression<Func<string, object>>[] parameters)
        {
            var service = tokens.Open();
            var p = TwitterService.Read(parameters);
            // Real CoreTweet returns a SearchResult whose Statuses hold the posts, and the service
            // reads q as a query with operators; this stub returns the list directly and matches q
            // as a plain substring.
            string q = Convert.ToString(p["q"], CultureInfo.InvariantCulture);
            if (!p.ContainsKey("count")) p["count"] = 15;
            return service.Page(service.Statuses.Where(s => s.Text.IndexOf(q, StringComparison.OrdinalIgnoreCase) >= 0
                && service.CanRead(service.User(s.UserId))), p);
        }
    }

    public class Users
    {
        readonly Tokens tokens;
        internal Users(Tokens tokens) { this.tokens = tokens; }

        public User Show(params Expression<Func<string, object>>[] parameters)
        {
            var service = tokens.Open();
            return service.User(TwitterService.Read(parameters));
        }
    }

    public class Favorites
    {
        readonly Tokens tokens;
        internal Favorites(Tokens tokens) { this.tokens = tokens; }

        public Status Create(params Expression<Func<string, object>>[] parameters)
        {
            return SetFavorited(parameters, true);
        }

        public Status Destroy(params Expression<Func<string, object>>[] parameters)
        {
            return SetFavorited(parameters, false);
        }

        Status SetFavorited(Expression<Func<string, object>>[] parameters, bool favorited)
        {
            var service = tokens.Open();
            var original = service.Original(parameters);
            if ((original.IsFavorited == true) == favorited)
            {
                throw favorited ? new TwitterException(139, "You have already favorited this status.")
                                : new TwitterException(144, "No status found with that ID.");
            }
            original.IsFavorited = favorited;
            original.FavoriteCount = Math.Max(0, (original.FavoriteCount ?? 0) + (favorited ? 1 : -1));
            service.Save();
            return service.Link(original, false);
        }
    }
}
