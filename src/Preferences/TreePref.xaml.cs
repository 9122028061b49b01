/*
 * Runs the preferences window. Selecting a node in the category tree hides every Grid whose name
 * starts with "set_" and shows the one panel for that node. Filter rules are edited in an
 * in-memory list that is turned into JSON in Settings.Default.FILTER_LIST when preferences are
 * saved. Twitter and Mastodon accounts appear as tabs, each list ending in a "+" placeholder tab.
 * Authorizing an account is two steps: a PIN button creates the TweetGet or TootGet and opens the
 * browser, then a later button completes authentication with the PIN typed into the selected tab.
 * Account changes are written to settings at once, while other settings are saved on OK or Cancel.
 */
using log4net;
using System;
using System.Collections;
using System.Collections.ObjectModel;
using System.IO;
using System.Windows;
using System.Windows.Media;
using System.Windows.Controls;
using MicroTwit.Properties;
using System.Reflection;
using System.Globalization;
using System.Diagnostics;
using CoreTweet;
using Mastonet;

namespace MicroTwit.Preferences
{
    /// <summary>
    /// TreePref.xaml の相互作用ロジック
    /// </summary>
    public partial class TreePref : Window
    {
        /// <summary>
        /// Bound to PrefAccountTabTwitter by initAccountsTabs and rebuilt there as the saved
        /// Twitter accounts plus a trailing "+" placeholder. The authorization handler reassigns it
        /// from the tab control's current ItemsSource.
        /// </summary>
        public ObservableCollection<AccountItems> TabItemsTwitter { get; set; } = new ObservableCollection<AccountItems>();
        public ObservableCollection<AccountItems> TabItemsMastodon { get; set; } = new ObservableCollection<AccountItems>();

        /// <summary>
        /// Instance name stored on Twitter accounts. makeDeletedTab matches accounts on instance
        /// name and screen name and ignores null names, so a Twitter account needs this value to be
        /// removable.
        /// </summary>
        private const string TWITTER_INSTANCE = "twitter";

        /// <summary>
        /// May be null. In that case a language change skips rebuilding the tray context menu.
        /// </summary>
        private TaskTrayControl taskTrayControl = null;
        /// <summary>
        /// Working copy of the filter rules. updateGrid builds grid rows in the same order, so
        /// grdFilter.SelectedIndex is used directly as an index into this list.
        /// </summary>
        private ObservableCollection<Filter> filterlist;

        /// <summary>
        /// Set by btnGetPin_Click, and each click replaces it. btnGetTwitterAuth_Click does nothing
        /// while it is null, so the PIN step must come first.
        /// </summary>
        private TweetGet tweetGet = null;
        /// <summary>
        /// Set by btnGetMastodonPin_ClickAsync. The Mastodon auth button does nothing while this is
        /// null.
        /// </summary>
        private TootGet tootGet = null;

        /// <summary>
        /// Name of the last selected tree node, or null if none was selected. OK and Cancel copy it
        /// into CURRENT_TREE_ITEM so Window_Loaded can restore it on the next opening.
        /// </summary>
        private string treeCurrent = null;
        private readonly ILog log4net = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        internal TreePref(TaskTrayControl taskTrayControl)
        {
            this.InitializeComponent();
            this.taskTrayControl = taskTrayControl;
            try
            {
                // The path is relative, so it is resolved against the process's current directory.
                // Any failure shows the exception message in the license box instead of the text.
                StreamReader sr = new StreamReader("LICENSE_and_NOTICE.TXT");
                this.LicenseTxt.Text = sr.ReadToEnd();
                sr.Close();
            }
            catch (Exception ex)
            {
                this.LicenseTxt.Text = ex.Message;
            }
            // Fills the rule-icon combo from CautionIcons; a rule stores the SelectedIndex of this
            // combo.
            this.makeIconComboboxContent();
            this.filterlist = new ObservableCollection<Filter>();
            // Parses the saved filter JSON into filterlist and fills the grid.
            this.loadFilterGrid(Settings.Default.FILTER_LIST);
            // All three colour combos share one list of brush names, which setColorCombo later
            // indexes into.
            this.makeColorComboboxContent();
        }

        /// <summary>
        /// Every category handler below follows the same pattern: hide all "set_" panels, then show
        /// the panel for the chosen node.
        /// </summary>
        private void PreferenceGroupViewFont1_Selected(object sender, RoutedEventArgs e)
        {
            this.hiddenAllGrid();
            this.set_Display_Tweet.Visibility = Visibility.Visible;
        }

        private void PreferenceGroupViewFont2_Selected(object sender, RoutedEventArgs e)
        {
            this.hiddenAllGrid();
            this.set_Display_Retweet.Visibility = Visibility.Visible;
        }

        private void PreferenceGroupViewUser_Selected(object sender, RoutedEventArgs e)
        {
            this.hiddenAllGrid();
            this.set_Display_User.Visibility = Visibility.Visible;
        }

        private void PreferenceGroupViewColor_Selected(object sender, RoutedEventArgs e)
        {
            this.hiddenAllGrid();
            this.set_Display_Color.Visibility = Visibility.Visible;
        }

        private void PreferenceGroupViewWindow1_Selected(object sender, RoutedEventArgs e)
        {
            this.hiddenAllGrid();
            this.set_Display_Window.Visibility = Visibility.Visible;
        }

        private void PreferenceGroupViewWindow2_Selected(object sender, RoutedEventArgs e)
        {
            this.hiddenAllGrid();
            this.set_Display_Title.Visibility = Visibility.Visible;
        }

        private void PreferenceGroupViewImage_Selected(object sender, RoutedEventArgs e)
        {
            this.hiddenAllGrid();
            this.set_Display_Image.Visibility = Visibility.Visible;
        }

        private void PreferenceGroupAccountTwitterCommon_Selected(object sender, RoutedEventArgs e)
        {
            this.hiddenAllGrid();
            this.set_Account_Twitter_Common.Visibility = Visibility.Visible;
        }

        private void PreferenceGroupAccountTwitterAccounts_Selected(object sender, RoutedEventArgs e)
        {
            this.hiddenAllGrid();
            this.set_Account_Twitter_Account.Visibility = Visibility.Visible;
        }

        private void PreferenceGroupAccountMastodonCommon_Selected(object sender, RoutedEventArgs e)
        {
            this.hiddenAllGrid();
            this.set_Account_Mastodon_Common.Visibility = Visibility.Visible;
        }

        private void PreferenceGroupAccountMastodonAccounts_Selected(object sender, RoutedEventArgs e)
        {
            this.hiddenAllGrid();
            this.set_Account_Mastodon_Account.Visibility = Visibility.Visible;
        }

        private void PreferenceGroupTime_Selected(object sender, RoutedEventArgs e)
        {
            this.hiddenAllGrid();
            this.set_Time.Visibility = Visibility.Visible;
        }

        private void PreferenceGroupNotice_Selected(object sender, RoutedEventArgs e)
        {
            this.hiddenAllGrid();
            this.set_Notice.Visibility = Visibility.Visible;
        }

        private void PreferenceGroupOther_Selected(object sender, RoutedEventArgs e)
        {
            this.hiddenAllGrid();
            this.set_Miscellaneous.Visibility = Visibility.Visible;
        }

        private void PreferenceGroupAbout_Selected(object sender, RoutedEventArgs e)
        {
            this.hiddenAllGrid();
            this.set_About.Visibility = Visibility.Visible;
        }

        private void PreferenceGroupTest_Selected(object sender, RoutedEventArgs e)
        {

        }

        /// <summary>
        /// Starts the hiding search from the window itself, so it reaches every panel in the visual
        /// tree.
        /// </summary>
        private void hiddenAllGrid()
        {
            this.hiddenChildGrid(this);
        }

        /// <summary>
        /// Depth-first walk over the visual tree. Only objects whose exact type is Grid are
        /// checked, so subclasses of Grid are skipped.
        /// </summary>
        private void hiddenChildGrid(DependencyObject tgt)
        {
            for (int i = 0; i < VisualTreeHelper.GetChildrenCount(tgt); i++)
            {
                DependencyObject child = VisualTreeHelper.GetChild(tgt, i);
                if (child.GetType().Equals(typeof(Grid)))
                {
                    Grid grid = (Grid)child;
                    // Names shorter than four characters are skipped so Substring(0, 4) cannot
                    // throw. For example "set_Time" is hidden, while "root" gives "root" and stays
                    // as it is.
                    if (grid.Name.Length > 3)
                    {
                        if (grid.Name.Substring(0, 4).Equals("set_"))
                        {
                            // Hidden keeps the panel's layout space, unlike Collapsed, so the
                            // stacked panels overlap in place.
                            grid.Visibility = Visibility.Hidden;
                        }
                    }
                }
                // The walk also descends into matched grids, so any nested "set_" grid inside a
                // panel is hidden as well.
                if (VisualTreeHelper.GetChildrenCount(child) > 0)
                {
                    this.hiddenChildGrid(child);
                }
            }
        }

        /// <summary>
        /// Rebuilds both tab lists from the ACCOUNTS JSON. Items of any other instance kind are
        /// dropped.
        /// </summary>
        private void initAccountsTabs()
        {
            this.TabItemsTwitter.Clear();
            this.TabItemsMastodon.Clear();
            ObservableCollection<AccountItems> list = new AccountItemsControl().jsonToAccountItems(Settings.Default.ACCOUNTS);
            foreach (AccountItems item in list)
            {
                switch (item.InstanceKind)
                {
                    case AccountItems.INSTANCE_KIND.TWITTER:
                        this.TabItemsTwitter.Add(item);
                        break;
                    case AccountItems.INSTANCE_KIND.MASTODON:
                        this.TabItemsMastodon.Add(item);
                        break;
                }
            }
            // Placeholder tabs have null InstanceName and ScreenName. saveAccountsPreference skips
            // such items, so a placeholder is not saved unless the user has typed a name into it.
            this.TabItemsTwitter.Add(new AccountItems { InstanceKind = AccountItems.INSTANCE_KIND.TWITTER, Header = "+" });
            this.TabItemsMastodon.Add(new AccountItems { InstanceKind = AccountItems.INSTANCE_KIND.MASTODON, Header = "+" });

            this.PrefAccountTabTwitter.ItemsSource = this.TabItemsTwitter;
            this.PrefAccountTabMastodon.ItemsSource = this.TabItemsMastodon;
        }

        /// <summary>
        /// Stores the current tree node, persists all settings including filters, and closes the
        /// window.
        /// </summary>
        private void buttonOk_Click(object sender, RoutedEventArgs e)
        {
            Settings.Default.CURRENT_TREE_ITEM = treeCurrent;
            this.savePreferences();
            this.Close();
        }

        /// <summary>
        /// Reload throws away in-memory setting changes, such as colours written by the combo
        /// handlers, and the filter list is restored from the reloaded JSON. The tree node is
        /// assigned after the reload so that it survives, and the save then persists only that.
        /// </summary>
        private void buttonCancel_Click(object sender, RoutedEventArgs e)
        {
            Settings.Default.Reload();
            this.loadFilterGrid(Settings.Default.FILTER_LIST);
            Settings.Default.CURRENT_TREE_ITEM = treeCurrent;
            this.savePreferences();
        }

        private void Hyperlink_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Opens the link's URI through the shell. A failure is only logged.
                Process.Start(this.HyperLink.NavigateUri.ToString());
            }
            catch (Exception ex)
            {
                this.log4net.Warn(ex.Message, ex);
            }
        }

        /// <summary>
        /// Shows the fuzzy retrieval range. It is also called with null arguments from
        /// Window_Loaded and after a language change. The null checks cover calls made while the
        /// named controls are still being created.
        /// </summary>
        private void txtIntervalFuzzy_TextChanged(object sender, TextChangedEventArgs e)
        {
            int intervalDefine;
            int fuzzyPercent;

            if (this.txtInterval != null && this.txtIntervalFuzzy != null && this.lblIntervalFuzzyResult != null &&
                int.TryParse(this.txtInterval.Text, out intervalDefine) && int.TryParse(this.txtIntervalFuzzy.Text, out fuzzyPercent))
            {
                // Uses integer arithmetic with a lower bound of 1. For example, interval 10 with
                // 20% gives 10*20/100 = 2, so the range is 8-12. Interval 3 with 10% gives 0, so
                // it is 3-3. Interval 2 with 100% gives max(1, 0), so it is 1-4.
                int intervalMin = Math.Max(1, intervalDefine - intervalDefine * fuzzyPercent / 100);
                int intervalMax = intervalDefine + intervalDefine * fuzzyPercent / 100;
                this.lblIntervalFuzzyResult.Content = string.Format("{0}: {1}-{2}{3}", MicroTwit.Properties.Resources.RetrieveInterval, intervalMin, intervalMax, MicroTwit.Properties.Resources.Minutes);
            }
        }

        private void btnReset_Click(object sender, RoutedEventArgs e)
        {
            var r = MessageBox.Show(MicroTwit.Properties.Resources.MessageDeleteAll, MicroTwit.Properties.Resources.Confirmation, MessageBoxButton.YesNo, MessageBoxImage.Warning);
            if (r == MessageBoxResult.Yes)
            {
                // FILTER_LIST and ACCOUNTS are kept aside so the reset restores every other
                // setting to its default but keeps the user's filters and accounts.
                string filterListTemp = Settings.Default.FILTER_LIST;
                string accountListTemp = Settings.Default.ACCOUNTS;
                Settings.Default.Reset();
                Settings.Default.FILTER_LIST = filterListTemp;
                Settings.Default.ACCOUNTS = accountListTemp;
                Settings.Default.Save();

                // The colour combos are re-selected so they show the defaults that were just
                // restored.
                this.setColorCombo(cmbWindowColor, Settings.Default.COLOR_WINDOW_BACK);
                this.setColorCombo(cmbTextColor, Settings.Default.COLOR_TEXT);
            }
        }

        private void cmbLanguage_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Index 0 selects English; any other index selects Japanese.
            if (this.cmbLanguage.SelectedIndex == 0)
            {
                CultureResources.ChangeCulture(CultureInfo.GetCultureInfo("en-US"));
            }
            else
            {
                CultureResources.ChangeCulture(CultureInfo.GetCultureInfo("ja-JP"));
            }
            if (this.taskTrayControl != null)
            {
                // The tray menu text is rebuilt so it uses the new culture's resources.
                this.taskTrayControl.makeContextMenu();
            }
            // Re-renders the interval label so its resource strings follow the new language.
            this.txtIntervalFuzzy_TextChanged(null, null);

        }

        /// <summary>
        /// Replaces filterlist completely with the parsed JSON and redraws the grid.
        /// </summary>
        private void loadFilterGrid(string jsonstring)
        {
            FilterControl fc = new FilterControl();
            this.filterlist = fc.jsonToFilter(jsonstring);
            this.updateGrid();
        }


        private string filterToJson()
        {
            FilterControl fc = new FilterControl();
            return fc.filterToJson(this.filterlist);
        }
        private void btnRuleAppend_Click(object sender, RoutedEventArgs e)
        {
            Filter item = new Filter();
            // A rule is appended only when both "what" and "where" are chosen and the content is
            // not blank. Icon and background are stored as their SelectedIndex, which is -1 when
            // nothing is chosen.
            if (this.cmbRuleWhat.SelectedIndex >= 0 &&
                this.cmbRuleWhere.SelectedIndex >= 0 &&
                !string.IsNullOrWhiteSpace(this.txtRuleContent.Text))
            {
                item.what = this.cmbRuleWhat.SelectedIndex;
                item.where = this.cmbRuleWhere.SelectedIndex;
                item.content = this.txtRuleContent.Text;
                item.icon = this.cmbRuleIcon.SelectedIndex;
                item.background = this.cmbRuleBackColor.SelectedIndex;
                this.filterlist.Add(item);
                this.updateGrid();
            }
        }

        private void btnRuleDelete_Click(object sender, RoutedEventArgs e)
        {
            // The grid index matches the filterlist index because updateGrid keeps list order.
            int selected = this.grdFilter.SelectedIndex;
            if (selected >= 0)
            {
                this.filterlist.RemoveAt(selected);
            }
            this.updateGrid();
        }

        /// <summary>
        /// Builds a new Filter from the current editor values and replaces the selected rule with
        /// it. Unlike append, none of the fields are checked here.
        /// </summary>
        private void btnRuleUpdate_Click(object sender, RoutedEventArgs e)
        {
            Filter item = new Filter();
            item.what = this.cmbRuleWhat.SelectedIndex;
            item.where = this.cmbRuleWhere.SelectedIndex;
            item.content = this.txtRuleContent.Text;
            item.icon = this.cmbRuleIcon.SelectedIndex;
            item.background = this.cmbRuleBackColor.SelectedIndex;
            int selected = this.grdFilter.SelectedIndex;
            if (selected >= 0)
            {
                this.filterlist[selected] = item;
            }
            this.updateGrid();
        }

        /// <summary>
        /// Copies the selected rule back into the editors so it can be changed and then written
        /// back with Update.
        /// </summary>
        private void grdFilter_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            int selected = this.grdFilter.SelectedIndex;
            if (selected >= 0)
            {
                this.cmbRuleWhat.SelectedIndex = this.filterlist[selected].what;
                this.cmbRuleWhere.SelectedIndex = this.filterlist[selected].where;
                this.txtRuleContent.Text = this.filterlist[selected].content;
                this.cmbRuleIcon.SelectedIndex = this.filterlist[selected].icon;
                this.cmbRuleBackColor.SelectedIndex = this.filterlist[selected].background;
            }
        }

        private void ctxGridFilter_Opened(object sender, RoutedEventArgs e)
        {
            // Up is enabled unless the first row is selected. Down is enabled unless the last row
            // is selected.
            this.ctxMenuUp.IsEnabled = (this.grdFilter.SelectedIndex != 0);
            this.ctxMenuDown.IsEnabled = (this.grdFilter.SelectedIndex < this.grdFilter.Items.Count - 1);
        }

        /// <summary>
        /// Swaps the selected rule with the one above it in filterlist, then rebuilds the grid from
        /// that list.
        /// </summary>
        private void ctxMenuUp_Click(object sender, RoutedEventArgs e)
        {
            if (this.grdFilter.SelectedIndex > 0)
            {
                this.filterlist.Move(this.grdFilter.SelectedIndex, this.grdFilter.SelectedIndex - 1);
                this.updateGrid();
            }
        }

        /// <summary>
        /// The check against Items.Count - 1 keeps the last rule from being moved past the end.
        /// </summary>
        private void ctxMenuDown_Click(object sender, RoutedEventArgs e)
        {
            if (this.grdFilter.SelectedIndex >= 0 && this.grdFilter.SelectedIndex < this.grdFilter.Items.Count - 1)
            {
                this.filterlist.Move(this.grdFilter.SelectedIndex, this.grdFilter.SelectedIndex + 1);
                this.updateGrid();
            }
        }


        /// <summary>
        /// Creates a new row collection each time. Rows only display text from FilterControl and
        /// icon images, so editing a row does not touch filterlist.
        /// </summary>
        private void updateGrid()
        {
            ObservableCollection<FilterGrid> list = new ObservableCollection<FilterGrid>();
            FilterControl fc = new FilterControl();
            CautionIcons ci = new CautionIcons();
            foreach (Filter item in this.filterlist)
            {
                list.Add(new FilterGrid
                {
                    Where = fc.getWhereString(item.where),
                    What = fc.getWhatString(item.what),
                    Description = item.content,
                    Icon = ci.makeImageSource(item.icon),
                    Color = fc.getColorString(item.background)
                }
                );
            }
            this.grdFilter.ItemsSource = list;
        }

        /// <summary>
        /// Combo position follows the order of xmlToList. The rule stores that position, and
        /// updateGrid passes it to makeImageSource as the icon value.
        /// </summary>
        private void makeIconComboboxContent()
        {
            ObservableCollection<IconCombo> list = new ObservableCollection<IconCombo>();
            CautionIcons ic = new CautionIcons();
            foreach (CautionIconList item in ic.xmlToList())
            {
                IconCombo i = new IconCombo();
                i.Icon = ic.makeImageSource(item.id);
                list.Add(i);
            }
            this.cmbRuleIcon.ItemsSource = list;
        }

        /// <summary>
        /// Lists the name of every public static property of Brushes through reflection. One shared
        /// list backs the window, text and rule-background combos, so their indexes agree.
        /// </summary>
        private void makeColorComboboxContent()
        {
            ObservableCollection<ColorCombo> list = new ObservableCollection<ColorCombo>();
            PropertyInfo[] colors = typeof(Brushes).GetProperties();
            foreach (var item in colors)
            {
                ColorCombo c = new ColorCombo();
                c.Color = item.Name;
                list.Add(c);
            }
            this.cmbWindowColor.ItemsSource = list;
            this.cmbTextColor.ItemsSource = list;
            this.cmbRuleBackColor.ItemsSource = list;
        }

        /// <summary>
        /// Maps a brush name to its combo index by walking the same reflected property list,
        /// counting positions. A name that is not found leaves the selection unchanged.
        /// </summary>
        private void setColorCombo(ComboBox cmb, string value)
        {
            int counter = 0;
            PropertyInfo[] colors = typeof(Brushes).GetProperties();
            foreach (var item in colors)
            {
                if (item.Name.Equals(value))
                {
                    cmb.SelectedIndex = counter;
                    return;
                }
                counter++;
            }
        }

        /// <summary>
        /// Negative window positions are clamped to 0 before saving; for example, a top of -8 is
        /// stored as 0.
        /// </summary>
        private void savePreferences()
        {
            Settings.Default.FILTER_LIST = this.filterToJson();
            Settings.Default.WINDOW_POSITION_TOP = Math.Max(Settings.Default.WINDOW_POSITION_TOP, 0);
            Settings.Default.WINDOW_POSITION_LEFT = Math.Max(Settings.Default.WINDOW_POSITION_LEFT, 0);
            Settings.Default.Save();
        }
        
        /// <summary>
        /// Runs after the visual tree exists, which the tree-node and panel searches need.
        /// Selecting the saved node fires SelectedItemChanged and its Selected handler, so
        /// treeCurrent and the visible panel are both restored. Setting the colour combos fires
        /// their handlers, which write the same names back into Settings.
        /// </summary>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            this.txtIntervalFuzzy_TextChanged(null, null);
            this.setSelectedTreeViewItem(Settings.Default.CURRENT_TREE_ITEM);
            this.setColorCombo(cmbWindowColor, Settings.Default.COLOR_WINDOW_BACK);
            this.setColorCombo(cmbTextColor, Settings.Default.COLOR_TEXT);
            this.initAccountsTabs();
        }

        private void treeViewRoot_SelectedItemChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            // Searches below the TreeView for the selected item and records its Name.
            TreeViewItem tvi = this.getSelectedTreeViewItem(sender);
            if (tvi != null)
            {
                this.treeCurrent = tvi.Name;
            }
        }

        /// <summary>
        /// Writes the name into Settings.Default in memory only. It is persisted by a later Save,
        /// and Cancel's Reload discards it.
        /// </summary>
        private void cmbWindowColor_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ColorCombo item = (ColorCombo)((ComboBox)e.Source).SelectedItem;
            Settings.Default.COLOR_WINDOW_BACK = item.Color;
        }

        private void cmbTextColor_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ColorCombo item = (ColorCombo)((ComboBox)e.Source).SelectedItem;
            Settings.Default.COLOR_TEXT = item.Color;
        }

        /// <summary>
        /// Selects the tree node with the given name. If no node matches, nothing is selected.
        /// </summary>
        private void setSelectedTreeViewItem(string name)
        {
            TreeViewItem tvi = this.getSelectedTreeView(this, name);
            if (tvi != null)
            {
                tvi.IsSelected = true;
            }
        }

        private TreeViewItem getSelectedTreeViewItem(object sender)
        {
            return this.getSelectedTreeView((DependencyObject)sender, null);
        }

        /// <summary>
        /// Depth-first search that stops at the first TreeViewItem matching the request. With a
        /// null name it matches the item with IsSelected set; otherwise it matches the item whose
        /// Name equals the given name.
        /// </summary>
        private TreeViewItem getSelectedTreeView(DependencyObject tgt, string name)
        {
            TreeViewItem tvi = null;
            for (int i = 0; i < VisualTreeHelper.GetChildrenCount(tgt); i++)
            {
                DependencyObject child = VisualTreeHelper.GetChild(tgt, i);
                if (child.GetType().Equals(typeof(TreeViewItem)))
                {
                    tvi = (TreeViewItem)child;
                    if ((name == null && tvi.IsSelected) || ( name != null && name.Equals(tvi.Name)))
                    {
                        break;
                    }
                }
                if (VisualTreeHelper.GetChildrenCount(child) > 0)
                {
                    tvi = this.getSelectedTreeView(child, name);
                    if (tvi != null)
                    {
                        break;
                    }
                }
            }
            return tvi;
        }

        private void btnGetPin_Click(object sender, RoutedEventArgs e)
        {
            // A new TweetGet replaces any earlier one. The authorize page opens in the browser,
            // and the PIN it shows is entered into the selected tab's PinCode.
            this.tweetGet = new TweetGet(0);
            Process.Start(this.tweetGet.makeAuthorizeUri().ToString());
        }

        private void btnGetTwitterAuth_Click(object sender, RoutedEventArgs e)
        {
            AccountItems item = (AccountItems)this.PrefAccountTabTwitter.SelectedItem;
            if (this.tweetGet != null)
            {
                // Completes authentication with the PIN from the selected tab and copies the
                // returned credentials into that same item.
                AccountItems account = this.tweetGet.authenticationComplete(item.PinCode);
                // Read before Header is overwritten below, because afterwards the placeholder test
                // would no longer work.
                bool wasPlaceholder = "+".Equals(item.Header);
                item.InstanceName = TWITTER_INSTANCE;
                item.ScreenName = account.ScreenName;
                item.access_token = account.access_token;
                item.access_token_secret = account.access_token_secret;
                item.InstanceKind = AccountItems.INSTANCE_KIND.TWITTER;
                // The header becomes "@" followed by the screen name, so the tab no longer shows
                // "+".
                item.Header = string.Format("@{0}", item.ScreenName);
                // Accounts are persisted at once, independent of OK or Cancel.
                this.saveAccountsPreference();

                // The bound collection is read back because makeDeletedTab may have bound a new
                // collection that this field does not reference.
                this.TabItemsTwitter = (ObservableCollection<AccountItems>)this.PrefAccountTabTwitter.ItemsSource;
                // When the former placeholder is now an account, a fresh "+" tab is appended to
                // keep one available.
                if (wasPlaceholder)
                {
                    this.TabItemsTwitter.Add(new AccountItems { InstanceKind = AccountItems.INSTANCE_KIND.TWITTER, Header = "+" });
                }
                this.PrefAccountTabTwitter.ItemsSource = this.TabItemsTwitter;
            }
        }

        private void btnResetAuth_Click(object sender, RoutedEventArgs e)
        {
            // Asks for confirmation, then rebinds the tab to a list without the selected account
            // and saves. If the "+" tab is selected, its names are null, makeDeletedTab returns
            // null, and nothing changes.
            var r = MessageBox.Show(MicroTwit.Properties.Resources.MessageDeleteAuth, MicroTwit.Properties.Resources.Confirmation, MessageBoxButton.YesNo, MessageBoxImage.Warning);
            if (r == MessageBoxResult.Yes)
            {
                AccountItems item = (AccountItems)this.PrefAccountTabTwitter.SelectedItem;
                ObservableCollection<AccountItems> list = this.makeDeletedTab(item.InstanceKind, item.InstanceName, item.ScreenName);
                if (list != null)
                {
                    this.PrefAccountTabTwitter.ItemsSource = list;
                    this.saveAccountsPreference();
                }
            }
        }

        private async void btnGetMastodonPin_ClickAsync(object sender, RoutedEventArgs e)
        {
            // The instance to authorize against is the InstanceName typed on the selected tab.
            AccountItems item = (AccountItems)this.PrefAccountTabMastodon.SelectedItem;
            this.tootGet = new TootGet(0);

            try
            {
                // Awaits the authorize URI from the instance and opens it. Any failure is logged
                // and reported in a message box.
                Process.Start( await this.tootGet.makeAuthorizeUri(item.InstanceName));
            }
            catch (Exception ex)
            {
                this.log4net.Warn(ex.Message, ex);
                MessageBox.Show(MicroTwit.Properties.Resources.ErrorCantOpenBrowser, MicroTwit.Properties.Resources.Error, MessageBoxButton.OK, MessageBoxImage.Error);
            }
        }

        /// <summary>
        /// Completes Mastodon authorization once a TootGet exists and a tab is selected.
        /// </summary>
        private async void btnGetMastodonAuth_ClickAsync(object sender, RoutedEventArgs e)
        {
            AccountItems item = (AccountItems)this.PrefAccountTabMastodon.SelectedItem;
            if (this.tootGet != null && item != null)
            {
                // The PIN is trimmed, so spaces around a pasted code are removed.
                item.PinCode = item.PinCode.Trim();
                AccountItems account = await this.tootGet.authenticationComplete(item.PinCode);
                bool wasPlaceholder = "+".Equals(item.Header);
                item.ScreenName = account.ScreenName;
                item.access_token = account.access_token;
                item.created_At = account.created_At;
                item.scope = account.scope;
                item.token_type = account.token_type;
                item.InstanceKind = AccountItems.INSTANCE_KIND.MASTODON;
                // The header is "screenname@instance", built from the name returned by the server
                // and the instance name as typed.
                item.Header = string.Format("{0}@{1}", item.ScreenName, item.InstanceName);
                this.saveAccountsPreference();

                this.TabItemsMastodon = (ObservableCollection<AccountItems>)this.PrefAccountTabMastodon.ItemsSource;
                // As in the Twitter flow, a new "+" tab is appended when the placeholder has
                // become an account.
                if (wasPlaceholder)
                {
                    this.TabItemsMastodon.Add(new AccountItems { InstanceKind = AccountItems.INSTANCE_KIND.MASTODON, Header = "+" });
                }
                this.PrefAccountTabMastodon.ItemsSource = this.TabItemsMastodon;
            }
        }

        private void btnResetAuthMastodon_Click(object sender, RoutedEventArgs e)
        {
            var r = MessageBox.Show(MicroTwit.Properties.Resources.MessageDeleteAuthMastodon, MicroTwit.Properties.Resources.Confirmation, MessageBoxButton.YesNo, MessageBoxImage.Warning);
            if (r == MessageBoxResult.Yes)
            {
                AccountItems item = (AccountItems)this.PrefAccountTabMastodon.SelectedItem;
                ObservableCollection<AccountItems> list = this.makeDeletedTab(item.InstanceKind, item.InstanceName, item.ScreenName);
                if (list != null)
                {
                    this.PrefAccountTabMastodon.ItemsSource = list;
                    this.saveAccountsPreference();
                }
            }
        }

        /// <summary>
        /// Copies the items of the tab for the given kind, leaving out those whose instance name
        /// and screen name both match. Returns null when a name is null, when the kind is neither
        /// Twitter nor Mastodon, or when nothing remains.
        /// </summary>
        private ObservableCollection<AccountItems> makeDeletedTab(AccountItems.INSTANCE_KIND instanceKind, string instanceName, string screenName)
        {
            ObservableCollection<AccountItems> list = new ObservableCollection<AccountItems>();
            ItemCollection items = null;
            switch (instanceKind)
            {
                case AccountItems.INSTANCE_KIND.TWITTER:
                    items = this.PrefAccountTabTwitter.Items;
                    break;
                case AccountItems.INSTANCE_KIND.MASTODON:
                    items = this.PrefAccountTabMastodon.Items;
                    break;
            }
            if (items != null && instanceName != null && screenName != null)
            {
                foreach (AccountItems item in items)
                {
                    // Placeholders have null names, so Equals is false for them and they are kept
                    // in the list.
                    if (!(instanceName.Equals(item.InstanceName) && screenName.Equals(item.ScreenName)))
                    {
                        list.Add(item);
                    }
                }
            }
            return list.Count != 0 ? list : null;
        }

        /// <summary>
        /// Merges both tabs into one list and writes it to ACCOUNTS. Items whose instance name and
        /// screen name are both null, such as untouched "+" tabs, are skipped.
        /// </summary>
        private void saveAccountsPreference()
        {
            ObservableCollection<AccountItems> list = new ObservableCollection<AccountItems>();
            foreach (AccountItems item in this.PrefAccountTabTwitter.Items)
            {
                if (item.InstanceName != null || item.ScreenName != null)
                {
                    list.Add(item);
                }
            }
            foreach (AccountItems item in this.PrefAccountTabMastodon.Items)
            {
                if (item.InstanceName != null || item.ScreenName != null)
                {
                    list.Add(item);
                }
            }
            AccountItemsControl aic = new AccountItemsControl();
            Settings.Default.ACCOUNTS = aic.accountItemsToJson(list);
            // Saving here means account changes survive a later Cancel.
            Settings.Default.Save();
        }

        /// <summary>
        /// Bicubic is 0; Bilinear and NearestNeighbor follow as 1 and 2.
        /// </summary>
        internal enum IMAGE_ALGO
        {
            Bicubic = 0,
            Bilinear,
            NearestNeighbor
        }

        /// <summary>
        /// Display-only row for one filter rule, built by updateGrid from FilterControl strings and
        /// a CautionIcons image.
        /// </summary>
        private class FilterGrid
        {
            public string Where { get; set; }
            public string What { get; set; }
            public string Description { get; set; }
            public ImageSource Icon { get; set; }
            public string Color { get; set; }
        }

        /// <summary>
        /// Item for the rule-icon combo, holding only the image to show.
        /// </summary>
        private class IconCombo
        {
            public ImageSource Icon { get; set; }
        }

        /// <summary>
        /// Holds the name of a Brushes property. That name is what the colour handlers store in
        /// settings.
        /// </summary>
        private class ColorCombo
        {
            public string Color { get; set; }
        }

    }
}
