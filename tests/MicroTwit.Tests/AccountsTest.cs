/*
 * Saves a Twitter and a Mastodon account as JSON in the ACCOUNTS setting, then checks that a new
 * InstanceManager hands each back by its index, and that JSON cut short leaves it with no
 * accounts. Tests in this assembly run one at a time, since they share static settings and files.
 */
using System.Collections.ObjectModel;
using MicroTwit;
using MicroTwit.Preferences;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace MicroTwit.Tests
{
    public class AccountsTest
    {
        [Fact]
        public void SavedAccountsAreHandedOutByIndex()
        {
            var control = new AccountItemsControl();
            var list = new ObservableCollection<AccountItems>
            {
                new AccountItems { InstanceKind = AccountItems.INSTANCE_KIND.TWITTER, InstanceName = "twitter", ScreenName = "alice", access_token = "t1", access_token_secret = "s1" },
                new AccountItems { InstanceKind = AccountItems.INSTANCE_KIND.MASTODON, InstanceName = "mstdn.test", ScreenName = "bob", access_token = "t2", token_type = "Bearer" },
            };
            Properties.Settings.Default.ACCOUNTS = control.accountItemsToJson(list);

            var im = new InstanceManager();
            Assert.Equal(2, im.getCount());
            Assert.Equal(AccountItems.INSTANCE_KIND.TWITTER, im.getKind(0));
            Assert.Equal("twitter", im.getName(0));
            Assert.Equal("s1", im.getAccountItems(0).access_token_secret);
            Assert.Equal(AccountItems.INSTANCE_KIND.MASTODON, im.getKind(1));
            Assert.Equal("mstdn.test", im.getName(1));
            Assert.Equal("t2", im.getAccountItems(1).access_token);

            // With cut-off JSON the manager reads zero accounts without throwing, and index 0 then
            // gives the kind NONE.
            Properties.Settings.Default.ACCOUNTS = "[{\"InstanceKind\":";
            Assert.Equal(0, new InstanceManager().getCount());
            Assert.Equal(AccountItems.INSTANCE_KIND.NONE, new InstanceManager().getKind(0));
        }
    }
}
