// STAND-IN: this is not the Mastonet library and talks to no Mastodon server. It has only the
// members that MicroTwit calls, written from those call sites, and it plays the instance itself:
// an instance's account, users and statuses live in "<instance>.json" in the working folder
// (format in the README). Reads, favourites and boosts work on that file and are written back.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Json;
using System.Threading.Tasks;
using Mastonet.Entities;
using Mastonet.Enums;

namespace Mastonet.Enums
{
    [Flags]
    public enum Scope
    {
        Read = 1,
        Write = 2,
        Follow = 4,
    }
}

namespace Mastonet.Entities
{
    [DataContract]
    public class Account
    {
        [DataMember(Name = "id")] public long Id { get; set; }
        [DataMember(Name = "username")] public string UserName { get; set; }
        [DataMember(Name = "acct")] public string AccountName { get; set; }
        [DataMember(Name = "display_name")] public string DisplayName { get; set; }
        [DataMember(Name = "avatar")] public string AvatarUrl { get; set; }
        [DataMember(Name = "note")] public string Note { get; set; }
        [DataMember(Name = "followers_count")] public int FollowersCount { get; set; }
        [DataMember(Name = "url")] public string ProfileUrl { get; set; }
        [DataMember(Name = "header")] public string HeaderUrl { get; set; }
        [DataMember(Name = "statuses_count")] public int StatusesCount { get; set; }
        [DataMember(Name = "following")] internal List<long> Following { get; set; }
    }

    [DataContract]
    public class Attachment
    {
        [DataMember(Name = "remote_url")] public string RemoteUrl { get; set; }
        [DataMember(Name = "url")] public string Url { get; set; }
    }

    /// <summary>
    /// A status as the file keeps it: the author and the boosted status are ids there, and are
    /// filled in as objects when the status is handed out.
    /// </summary>
    [DataContract]
    public class Status
    {
        [DataMember(Name = "id")] public long Id { get; set; }
        [DataMember(Name = "account_id")] internal long AccountId { get; set; }
        public Account Account { get; set; }
        [DataMember(Name = "created_at")] internal string CreatedAtText { get; set; }
        public DateTime CreatedAt => DateTime.Parse(CreatedAtText, CultureInfo.InvariantCulture, DateTimeStyles.AdjustToUniversal);
        [DataMember(Name = "content")] public string Content { get; set; }
        [DataMember(Name = "media_attachments")] public List<Attachment> MediaAttachments { get; set; }
        [DataMember(Name = "reblog_id")] internal long? ReblogId { get; set; }
        public Status Reblog { get; set; }
        [DataMember(Name = "favourites_count")] public int FavouritesCount { get; set; }
        [DataMember(Name = "reblogs_count")] public int ReblogCount { get; set; }
        [DataMember(Name = "in_reply_to_id")] public long? InReplyToId { get; set; }
        [DataMember(Name = "reblogged")] public bool? Reblogged { get; set; }
        [DataMember(Name = "favourited")] public bool? Favourited { get; set; }
        [DataMember(Name = "sensitive")] public bool? Sensitive { get; set; }
    }

    public class AppRegistration
    {
        public string Instance { get; set; }
        public string ClientId { get; set; }
        public Scope Scope { get; set; }
    }

    public class Auth
    {
        public string AccessToken { get; set; }
        public string CreatedAt { get; set; }
        public string Scope { get; set; }
        public string TokenType { get; set; }
    }
}

namespace Mastonet
{
    public class ArrayOptions
    {
        public int? Limit { get; set; }
    }

    /// <summary>Code sign-in: the authorize page is a local file that shows the code kept in the instance's file.</summary>
    public class AuthenticationClient
    {
        public string Instance { get; }
        public AppRegistration AppRegistration { get; private set; }

        public AuthenticationClient(string instance)
        {
            Instance = instance;
        }

        /// <summary>
        /// Unlike Mastonet, whose CreateApp registers the app with the instance's server, this stub
        /// registers nothing and ignores appName and website. It only loads the instance file, so a
        /// missing file throws here, and it hands back a random ClientId.
        /// </summary>
        public Task<AppRegistration> CreateApp(string appName, Scope scope, string website = null)
        {
            MastodonInstance.Load(Instance);
            AppRegistration = new AppRegistration { Instance = Instance, ClientId = Guid.NewGuid().ToString("N"), Scope = scope };
            return Task.FromResult(AppRegistration);
        }

        /// <summary>
        /// Mastonet builds an https address of the instance's own authorize page. This stub instead
        /// writes a local page into the temp folder showing the file's code, and returns that
        /// page's file: URI.
        /// </summary>
        public string OAuthUrl()
        {
            var instance = MastodonInstance.Load(Instance);
            string page = Path.Combine(Path.GetTempPath(), Instance + "_authorize.html");
            File.WriteAllText(page, "<html><body><p>Code: <code>" + instance.Code + "</code></p></body></html>");
            return new Uri(page).AbsoluteUri;
        }

        /// <summary>
        /// Where Mastonet exchanges the code at the server, this stub compares it exactly with the
        /// file's code, with no trimming. On a match it answers with the file's access token and a
        /// fixed scope.
        /// </summary>
        public Task<Auth> ConnectWithCode(string code)
        {
            var instance = MastodonInstance.Load(Instance);
            if (code != instance.Code)
            {
                throw new InvalidOperationException("invalid_grant: the authorization code is not valid.");
            }
            return Task.FromResult(new Auth
            {
                AccessToken = instance.AccessToken,
                CreatedAt = DateTimeOffset.UtcNow.ToUnixTimeSeconds().ToString(CultureInfo.InvariantCulture),
                Scope = "read write follow",
                TokenType = "Bearer",
            });
        }
    }

    public class MastodonClient
    {
        readonly AppRegistration appRegistration;
        readonly Auth auth;

        public MastodonClient(AppRegistration appRegistration, Auth auth)
        {
            this.appRegistration = appRegistration;
            this.auth = auth;
        }

        /// <summary>Reads the instance's file and checks that the token is the signed-in account's.</summary>
        MastodonInstance Open()
        {
            var instance = MastodonInstance.Load(appRegistration.Instance);
            if (auth.AccessToken != instance.AccessToken)
            {
                throw new InvalidOperationException("401 Unauthorized: the access token is invalid.");
            }
            return instance;
        }

        /// <summary>The signed-in account's statuses and those of the accounts it follows.</summary>
        public Task<List<Status>> GetHomeTimeline(ArrayOptions options = null)
        {
            var instance = Open();
            var me = instance.Account(instance.AccountId);
            var following = me.Following ?? new List<long>();
            return Task.FromResult(instance.Page(instance.Statuses.Where(s => s.AccountId == me.Id || following.Contains(s.AccountId)), options));
        }

        public Task<List<Status>> GetAccountStatuses(long accountId, ArrayOptions options = null)
        {
            var instance = Open();
            instance.Account(accountId);
            return Task.FromResult(instance.Page(instance.Statuses.Where(s => s.AccountId == accountId), options));
        }

        public Task<Account> GetCurrentUser()
        {
            var instance = Open();
            return Task.FromResult(instance.Account(instance.AccountId));
        }

        public Task<Status> Favourite(long statusId)
        {
            return SetFavourited(statusId, true);
        }

        public Task<Status> Unfavourite(long statusId)
        {
            return SetFavourited(statusId, false);
        }

        Task<Status> SetFavourited(long statusId, bool favourited)
        {
            var instance = Open();
            var status = instance.Original(statusId);
            if ((status.Favourited == true) != favourited)
            {
                status.Favourited = favourited;
                status.FavouritesCount = Math.Max(0, status.FavouritesCount + (favourited ? 1 : -1));
                instance.Save();
            }
            return Task.FromResult(instance.Link(status));
        }

        /// <summary>A boost is a new status of the signed-in account whose Reblog is the original.</summary>
        public Task<Status> Reblog(long statusId)
        {
            var instance = Open();
            var original = instance.Original(statusId);
            var boost = instance.OwnBoost(original);
            if (boost == null)
            {
                boost = new Status
                {
                    Id = instance.Statuses.Max(s => s.Id) + 1,
                    AccountId = instance.AccountId,
                    CreatedAtText = DateTime.UtcNow.ToString("o", CultureInfo.InvariantCulture),
                    Content = "",
                    MediaAttachments = new List<Attachment>(),
                    ReblogId = original.Id,
                };
                original.Reblogged = true;
                original.ReblogCount++;
                instance.Account(instance.AccountId).StatusesCount++;
                instance.Statuses.Add(boost);
                instance.Save();
            }
            return Task.FromResult(instance.Link(boost));
        }

        public Task<Status> Unreblog(long statusId)
        {
            var instance = Open();
            var original = instance.Original(statusId);
            var boost = instance.OwnBoost(original);
            if (boost != null)
            {
                instance.Statuses.Remove(boost);
                original.Reblogged = false;
                original.ReblogCount = Math.Max(0, original.ReblogCount - 1);
                instance.Account(instance.AccountId).StatusesCount--;
                instance.Save();
            }
            return Task.FromResult(instance.Link(original));
        }
    }

    /// <summary>One instance's data, read from and written back to "&lt;instance&gt;.json".</summary>
    [DataContract]
    internal class MastodonInstance
    {
        const int DEFAULT_LIMIT = 20;
        const int MAX_LIMIT = 40;

        string file;

        [DataMember(Name = "code")] internal string Code { get; set; }
        [DataMember(Name = "access_token")] internal string AccessToken { get; set; }
        [DataMember(Name = "account_id")] internal long AccountId { get; set; }
        [DataMember(Name = "accounts")] internal List<Account> Accounts { get; set; }
        [DataMember(Name = "statuses")] internal List<Status> Statuses { get; set; }

        static readonly DataContractJsonSerializer serializer = new DataContractJsonSerializer(typeof(MastodonInstance));

        internal static MastodonInstance Load(string instanceName)
        {
            string file = instanceName + ".json";
            using (var stream = File.OpenRead(file))
            {
                var instance = (MastodonInstance)serializer.ReadObject(stream);
                instance.file = file;
                return instance;
            }
        }

        internal void Save()
        {
            using (var stream = File.Create(file))
            {
                serializer.WriteObject(stream, this);
            }
        }

        internal Account Account(long id)
        {
            return Accounts.FirstOrDefault(a => a.Id == id) ?? throw new InvalidOperationException("404 Record not found: account " + id);
        }

        /// <summary>The status itself, or the boosted one when id is a boost.</summary>
        internal Status Original(long id)
        {
            var status = Statuses.FirstOrDefault(s => s.Id == id) ?? throw new InvalidOperationException("404 Record not found: status " + id);
            return status.ReblogId.HasValue ? Original(status.ReblogId.Value) : status;
        }

        /// <summary>The signed-in account's boost of original, or null.</summary>
        internal Status OwnBoost(Status original)
        {
            return Statuses.FirstOrDefault(s => s.AccountId == AccountId && s.ReblogId == original.Id);
        }

        internal Status Link(Status status)
        {
            status.Account = Account(status.AccountId);
            status.MediaAttachments = status.MediaAttachments ?? new List<Attachment>();
            status.Reblog = status.ReblogId.HasValue ? Link(Original(status.ReblogId.Value)) : null;
            return status;
        }

        /// <summary>Newest first, at most Limit (default 20, never more than 40).</summary>
        internal List<Status> Page(IEnumerable<Status> statuses, ArrayOptions options)
        {
            int limit = Math.Min(options?.Limit ?? DEFAULT_LIMIT, MAX_LIMIT);
            return statuses.OrderByDescending(s => s.CreatedAt).Take(limit).Select(Link).ToList();
        }
    }
}
