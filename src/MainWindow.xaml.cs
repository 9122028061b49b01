/*
 * Runs the main window of a timeline reader that can hold several accounts and show three views:
 * the home timeline, a search and one user's timeline. Thread-pool timers, one per view, call
 * getNewTweet, which fetches with a fetcher chosen by account kind and hands each batch to
 * displayTweet. displayTweet runs off the UI thread, so each change to a list item is marshalled
 * through the Dispatcher to handlers that find the item through the shared itemContentsControll.
 * Per-account TweetList objects remember which ids are shown, so repeats are skipped and removed
 * items are dropped. Context-menu handlers read selectedTweetId and selectedInstance, which row
 * selection and right-clicks set beforehand.
 */
using log4net;
using MicroTwit.Preferences;
using MicroTwit.Views;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.Globalization;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media.Imaging;
using WF = System.Windows.Forms;
using WM = System.Windows.Media;

namespace MicroTwit
{
    /// <summary>
    /// MainWindow.xaml の相互作用ロジック
    /// </summary>
    public partial class MainWindow : Window
    {
        /// <summary>
        /// One TweetList per configured account, in InstanceManager order, so the account index
        /// used everywhere else is also the position in this list; getNewTweet rebuilds it when the
        /// account count changes.
        /// </summary>
        private List<TweetList> tweetlist;
        /// <summary>
        /// One observable collection per TWEET_MODE value, created in enum order, so the mode's
        /// integer value indexes it: 0 Timeline, 1 Searching, 2 UserTimeline.
        /// </summary>
        private List<ObservableCollection<ItemContent>> ItemContentList;
        /// <summary>
        /// Static and shared by every call in this window; it is built over ItemContentList, and
        /// setMode is called with a mode index before inserts, lookups or removals.
        /// </summary>
        private static ItemContentsControll itemContentsControll;
        /// <summary>
        /// List boxes indexed by the same mode values as ItemContentList, so getCurrentListBox can
        /// pick one by casting TweetMode.
        /// </summary>
        private ListBox[] MainListBoxes;

        internal enum TWEET_MODE { Timeline, Searching, UserTimeline };

        /// <summary>
        /// The view the user is looking at now; only switchMode changes it after the constructor.
        /// </summary>
        private TWEET_MODE TweetMode;
        /// <summary>
        /// Search text or user id used by the Searching and UserTimeline fetches; set by the search
        /// box, by displayUserTimeline and by cxm_Opened when a screen name is selected.
        /// </summary>
        private String keyword;
        private int testcount = 0;

        internal WF.NotifyIcon notifyIcon;

        private MainWindowProcess mainWindowProcess;
        private TaskTrayControl taskTrayControl;
        private bool realExit;

        private delegate void ClearTimeline();

        /// <summary>
        /// Logger named after the declaring type, found through reflection at field initialization.
        /// </summary>
        private ILog log4net = LogManager.GetLogger
          (System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);

        /// <summary>
        /// Per-mode busy flag: the timer tick skips a fetch while the flag for that mode is true,
        /// so two Timeline fetches do not run together.
        /// </summary>
        private Dictionary<TWEET_MODE, bool> inProgress;
        /// <summary>
        /// One System.Threading.Timer per mode; its callback runs on a thread-pool thread and
        /// receives the mode as its state object.
        /// </summary>
        private Dictionary<TWEET_MODE, System.Threading.Timer> threadTimer;
        /// <summary>
        /// Current Timeline polling interval in minutes, as taken from the INTERVAL setting and
        /// possibly changed by the fuzzy step in threadTimer_Tick.
        /// </summary>
        private int timerSettedInterval;

        /// <summary>
        /// Milliseconds in one second: it sets the first tick one second after start and also turns
        /// minutes into milliseconds as interval * 1000 * 60.
        /// </summary>
        private const int FIRST_TIMER = 1000;

        /// <summary>
        /// Cached copy of the window width: displayTweet runs on a background thread and cannot
        /// read the Width dependency property there, so it reads this field instead.
        /// </summary>
        private double windowWidth;
        private string selectedText;
        /// <summary>
        /// Tweet id and account index of the row last clicked or right-clicked; the context-menu
        /// handlers look the item up again with these two values.
        /// </summary>
        private long selectedTweetId;
        private int selectedInstance;

        internal MainWindow()
        {
            // The named XAML elements used below exist only after InitializeComponent has run.
            this.InitializeComponent();

            TweetMode = TWEET_MODE.Timeline;

            // Restores the saved size and position only when remembering is enabled; otherwise the
            // XAML defaults stay.
            if (Properties.Settings.Default.WINDOW_SIZE_REMEMBER)
            {
                wndMain.Width = Properties.Settings.Default.WINDOW_SIZE_WIDTH;
                wndMain.Height = Properties.Settings.Default.WINDOW_SIZE_HEIGHT;
                wndMain.Top = Properties.Settings.Default.WINDOW_POSITION_TOP;
                wndMain.Left = Properties.Settings.Default.WINDOW_POSITION_LEFT;
            }
            // A true WINDOW_RESIZE_NO locks the size; otherwise the window gets a resize grip.
            wndMain.ResizeMode = (Properties.Settings.Default.WINDOW_RESIZE_NO) ? ResizeMode.NoResize : ResizeMode.CanResizeWithGrip;

            // Starting minimized means starting hidden and out of the taskbar, the same state that
            // wndMain_Closing leaves; a tray click shows the window again.
            if (Properties.Settings.Default.WINDOW_INIT_MINIMIZE)
            {
                this.ShowInTaskbar = false;
                this.Visibility = Visibility.Hidden;
            }

            // Pushes the search list down by the configured search box height so the box does not
            // cover the first rows.
            MainListSearch.Margin = new Thickness(0, Properties.Settings.Default.SEARCH_BOX_HEIGHT, 0, 0);

            // The tray control must exist before changeCulture, which calls
            // taskTrayControl.makeContextMenu.
            mainWindowProcess = new MainWindowProcess();
            taskTrayControl = new TaskTrayControl(this);
            taskTrayControl.initTaskTrayIcon();

            changeCulture(Properties.Settings.Default.LANGUAGE_DEFAULT);

            // Builds one collection per enum value; the three lines after it bind them by index,
            // so the enum order and the list box bindings must stay in step.
            ItemContentList = new List<ObservableCollection<ItemContent>>();
            foreach (TWEET_MODE m in Enum.GetValues(typeof(TWEET_MODE)))
            {
                ObservableCollection<ItemContent> ob = new ObservableCollection<ItemContent>();
                ItemContentList.Add(ob);
            }

            MainListbox.DataContext = ItemContentList[0];
            MainListSearch.DataContext = ItemContentList[1];
            MainListTimeline.DataContext = ItemContentList[2];

            // Array length follows the enum's member count, which is three, matching the three
            // assignments below.
            MainListBoxes = new ListBox[Enum.GetNames(typeof(TWEET_MODE)).Length];
            MainListBoxes[0] = MainListbox;
            MainListBoxes[1] = MainListSearch;
            MainListBoxes[2] = MainListTimeline;

            // Created after the collections are filled, since it receives the list that holds
            // them.
            itemContentsControll = new ItemContentsControll(ItemContentList);

            initTweetList();

            // Seeds the width cache before any background fetch can read it.
            windowWidth = this.Width;
            // The image interpolation mode, background and fonts are applied once from settings
            // here; the preferences code calls the same internal methods again later.
            updateAlgorithm();
            updateBackgroundColor();
            updateColorAndFont();

            // Timer起動
            InitTimer();
        }

        /// <summary>
        /// ツイートリストの初期化
        /// </summary>
        private void initTweetList()
        {
            // One TweetList per account the InstanceManager reports; the Instance values
            // themselves are not used, only their count.
            InstanceManager im = new InstanceManager();
            tweetlist = new List<TweetList>();
            foreach (InstanceManager.Instance i in im.instances)
            {
                TweetList list = new TweetList();
                tweetlist.Add(list);
            }
        }

        /// <summary>
        /// タスクトレイ格納を無効化
        /// </summary>
        /// <param name="mode"></param>
        internal void setRealExit(bool mode)
        {
            // With realExit set, wndMain_Closing no longer minimizes before hiding; the position
            // is saved at this point so it is stored even if the window never closes normally.
            realExit = mode;

            Properties.Settings.Default.WINDOW_POSITION_TOP = wndMain.Top;
            Properties.Settings.Default.WINDOW_POSITION_LEFT = wndMain.Left;
            Properties.Settings.Default.Save();
        }

        /// <summary>
        /// アイコンクリック時
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        internal void notifyIcon_MouseClick(object sender, WF.MouseEventArgs e)
        {
            //左クリックなら
            try
            {
                // A left click toggles the window; ShowInTaskbar is used as the "shown" flag
                // because showMainWindow sets it and wndMain_Closing clears it.
                if (e.Button == WF.MouseButtons.Left)
                {
                    //表示中なら非表示に
                    if (this.ShowInTaskbar)
                    {

                        hideMainWindow();
                    }
                    //非表示中なら表示
                    else
                    {
                        showMainWindow();
                    }
                }
                // Any click moves an online or caution icon back to online. Mention, offline and
                // noauth icons stay as they are.
                if (taskTrayControl.getStatus() == TaskTrayControl.IconStatus.online ||
                    taskTrayControl.getStatus() == TaskTrayControl.IconStatus.caution)
                {
                    taskTrayControl.setIcon(TaskTrayControl.IconStatus.online);
                }
            }
            catch (Exception ex)
            {
                log4net.Warn(ex.Message, ex);
            }
        }

        /// <summary>
        /// 設定クリック時
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void prefItem_Click(object sender, EventArgs e)
        {
            // Opening preferences from the tray first brings the main window forward.
            showMainWindow();
        }

        /// <summary>
        /// showMainWindow
        /// メインウィンドウを表示させる
        /// </summary>
        private void showMainWindow()
        {
            // Show, restore from minimized and Activate together bring back a window that
            // wndMain_Closing hid and minimized.
            Show();
            this.ShowInTaskbar = true;
            WindowState = WindowState.Normal;
            Activate();
        }

        /// <summary>
        /// hideMainWindow
        /// メインウィンドウを閉じる
        /// </summary>
        private void hideMainWindow()
        {
            // Close never closes the window: wndMain_Closing cancels it and hides the window
            // instead.
            wndMain.Close();
        }

        /// <summary>
        /// 言語の切り替えを行う
        /// </summary>
        /// <param name="cultureindex"></param>
        private void changeCulture(string cultureindex)
        {
            // A missing setting falls back to "1", which the next check maps to ja-JP.
            if (cultureindex == null)
            {
                cultureindex = "1";
            }

            // Only "0" selects en-US; any other value, including unexpected ones, selects ja-JP.
            if (cultureindex.Equals("0"))
            {
                CultureResources.ChangeCulture(CultureInfo.GetCultureInfo("en-US"));
            }
            else
            {
                CultureResources.ChangeCulture(CultureInfo.GetCultureInfo("ja-JP"));
            }

            // The tray menu is rebuilt so its captions come from the culture just set.
            taskTrayControl.makeContextMenu();
        }

        /// <summary>
        /// タイマー処理
        /// </summary>
        private void threadTimer_Tick(object param)
        {
            // The timer's state object is the mode boxed when the timer was created in InitTimer.
            TWEET_MODE mode = (TWEET_MODE)param;

            // A fetch still running for this mode causes this tick to be skipped; the Timeline
            // interval handling below still runs.
            if (!inProgress[mode])
            {
                switch (mode)
                {
                    // Search and user-timeline fetches run on the timer thread itself and only
                    // when a keyword is set; a blank keyword makes the tick do nothing.
                    case TWEET_MODE.Searching:
                    case TWEET_MODE.UserTimeline:
                        if (!String.IsNullOrWhiteSpace(keyword))
                        {
                            getNewTweet(mode, keyword);
                        }
                        break;
                    case TWEET_MODE.Timeline:
                        // The Timeline fetch is started as a separate task, so the timer callback
                        // returns at once and can reschedule below.
                        Task.Factory.StartNew(() =>
                        {
                            getNewTweet(mode);
                        });
                        break;
                    default:
                        break;
                }
            }
            // Only the Timeline timer repeats, so only it is rescheduled and reported in the tray
            // tooltip.
            if (mode == TWEET_MODE.Timeline)
            {
                // A fuzzy percentage above zero picks a fresh random interval on each tick so
                // polling does not run at a fixed rhythm.
                if (Properties.Settings.Default.INTERVAL_FUZZY > 0)
                {
                    Random random = new Random();
                    int cycle = Properties.Settings.Default.INTERVAL;
                    // Fuzz range in seconds: with INTERVAL 5 minutes and INTERVAL_FUZZY 20, fuzzy
                    // = 5 * 60 * 20 / 100 = 60.
                    int fuzzy = cycle * 60 * Properties.Settings.Default.INTERVAL_FUZZY / 100;
                    // random.Next(61) * 2 - 60 gives an even offset from -60 to +60 seconds, so
                    // the total is 240 to 360 seconds; integer division by 60 gives 4 to 6
                    // minutes, and Math.Max keeps at least 1.
                    timerSettedInterval = Math.Max(1, (cycle * 60 + random.Next(fuzzy + 1) * 2 - fuzzy) / 60);
                    // Both the due time and the period take the new interval, so the next tick
                    // comes one full interval from now: 5 minutes is 5 * 1000 * 60 = 300000 ms.
                    threadTimer[mode].Change(timerSettedInterval * FIRST_TIMER * 60, timerSettedInterval * FIRST_TIMER * 60);
                }
                // The tooltip belongs to the UI, so the update is marshalled onto the dispatcher
                // from this thread-pool thread; it receives the value in minutes.
                Dispatcher.Invoke(new UpdateTooltipNextRetrieve(updateTooltipNextRetrieve), timerSettedInterval);
            }
        }

        /// <summary>
        /// Timer起動
        /// </summary>
        private void InitTimer()
        {
            //タイマー起動
            timerSettedInterval = Properties.Settings.Default.INTERVAL;
            // Must run after the collections and tweet lists exist, because the first Timeline
            // tick fires one second after the timer is created.
            threadTimer = new Dictionary<TWEET_MODE, System.Threading.Timer>();
            inProgress = new Dictionary<TWEET_MODE, bool>();

            foreach (TWEET_MODE m in Enum.GetValues(typeof(TWEET_MODE)))
            {
                // Every mode starts not busy, so the first tick of each mode can fetch.
                inProgress[m] = false;
                System.Threading.Timer threadTimer;
                switch (m)
                {
                    case TWEET_MODE.Timeline: // ユーザー
                        // Timeline fires first after 1000 ms and then every INTERVAL minutes, for
                        // example 10 minutes gives a period of 600000 ms.
                        threadTimer = new System.Threading.Timer(
                        new System.Threading.TimerCallback(threadTimer_Tick), m,
                        FIRST_TIMER, timerSettedInterval * FIRST_TIMER * 60);
                        break;
                    case TWEET_MODE.Searching:
                    case TWEET_MODE.UserTimeline:
                        // Int32.MaxValue as both due time and period (about 24.8 days) keeps these
                        // timers idle until UpdateTimer starts them.
                        threadTimer = new System.Threading.Timer(
                        new System.Threading.TimerCallback(threadTimer_Tick), m,
                        Int32.MaxValue, Int32.MaxValue); // 実質停止
                        break;
                    default:
                        // The enum has exactly the three cases above, so this branch is never
                        // reached with the current values.
                        continue;
                }
                this.threadTimer.Add(m, threadTimer);
            }
            // The tooltip starts at 1, the same moment as the first Timeline fetch.
            updateTooltipNextRetrieve(1);
        }

        /// <summary>
        /// 設定した更新間隔を反映させる
        /// </summary>
        internal void UpdateTimer(TWEET_MODE mode, bool force)
        {
            // Needs InitTimer to have run: modes without a timer are ignored.
            if (threadTimer.ContainsKey(mode))
            {
                if (mode == TWEET_MODE.Timeline)
                {
                    int setting = Properties.Settings.Default.INTERVAL;
                    // The Timeline timer is changed only when the setting differs from the current
                    // interval or force is set, so a save with no change leaves the schedule
                    // alone.
                    if (setting != timerSettedInterval || force)
                    {
                        // A zero or negative setting falls back to 10 minutes, so the period can
                        // never be zero.
                        if (setting <= 0) setting = 10;

                        timerSettedInterval = setting;
                        if (threadTimer != null && threadTimer[mode] != null)
                        {
                            // A due time of 0 runs a fetch at once, then repeats every setting
                            // minutes.
                            threadTimer[mode].Change(0, setting * FIRST_TIMER * 60);
                            log4net.DebugFormat("new timer setted({1}): {0}sec", (setting * FIRST_TIMER * 60), mode.ToString());
                        }
                        else
                        {
                            log4net.Debug("timer is NULL!");
                        }
                    }
                }
                else
                {
                    if (threadTimer != null && threadTimer[mode] != null)
                    {
                        // Search and user-timeline timers fire once right away and then wait
                        // Int32.MaxValue ms; each new search or user view calls this again to
                        // fetch once more.
                        threadTimer[mode].Change(0, Int32.MaxValue);
                        log4net.DebugFormat("new timer setted({0}): inifinity", mode.ToString());
                    }
                    else
                    {
                        log4net.Debug("timer is NULL!");
                    }
                }
            }
        }

        /// <summary>
        /// Interpolation mode passed to every image scaling call; updateAlgorithm sets it from
        /// IMAGE_ALGO.
        /// </summary>
        private System.Drawing.Drawing2D.InterpolationMode algo;

        internal void updateAlgorithm()
        {
            // Values 0, 1 and 2 choose bicubic, bilinear or nearest neighbour; any other value
            // keeps the mode already set, which is the enum default before the first valid value.
            switch (Properties.Settings.Default.IMAGE_ALGO)
            {
                case 0:
                    algo = System.Drawing.Drawing2D.InterpolationMode.HighQualityBicubic;
                    break;
                case 1:
                    algo = System.Drawing.Drawing2D.InterpolationMode.HighQualityBilinear;
                    break;
                case 2:
                    algo = System.Drawing.Drawing2D.InterpolationMode.NearestNeighbor;
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// ツールチップ上で次取得までの時間を更新する
        /// </summary>
        private void updateTooltipNextRetrieve(int nextSec)
        {
            // Only forwards the value; the tray control formats the tooltip.
            taskTrayControl.setNextTime(nextSec);
        }

        /// <summary>
        /// ウィンドウが読み込まれた時の処理
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void wndMain_Loaded(object sender, RoutedEventArgs e)
        {
            // With CAPTION_HIDE set, the icon, application name and version in the custom caption
            // are hidden once the window has loaded.
            if (Properties.Settings.Default.CAPTION_HIDE)
            {
                //タイトル非表示
                icoWindowTitle.Visibility = Visibility.Hidden;
                txtCaptionTitleAppName.Visibility = Visibility.Hidden;
                txtCaptionTitleVersion.Visibility = Visibility.Hidden;
            }
        }

        /// <summary>
        /// ウインドウが閉じられるときの処理
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void wndMain_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // Every close is cancelled, so the window object lives on and can be shown again from
            // the tray.
            e.Cancel = true;

            // When realExit is set, the window is hidden as it is, without being minimized first.
            if (!realExit)
            {
                WindowState = WindowState.Minimized;
            }
            // Hidden and out of the taskbar; notifyIcon_MouseClick reads ShowInTaskbar false as
            // "window hidden".
            this.Visibility = Visibility.Hidden;
            ShowInTaskbar = false;
        }

        /// <summary>
        /// スクロールの挙動を変える
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ScrollViewer_PreviewMouseWheel(object sender, MouseWheelEventArgs e)
        {
            // Sender is the ScrollViewer the handler is attached to in XAML.
            ScrollViewer scrollViewer = (ScrollViewer)sender;
            // Scrolls by the raw wheel delta, so one notch of 120 moves the offset by 120 in the
            // direction of the wheel; marking it handled stops the default scroll from also
            // running.
            scrollViewer.ScrollToVerticalOffset(scrollViewer.VerticalOffset - e.Delta);
            e.Handled = true;
        }

        /// <summary>
        /// ウィンドウサイズが変わった時の処理
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void wndMain_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            // Keeps the width cache current for background image sizing, and saves the size on
            // every change so it survives a restart.
            windowWidth = this.Width;
            Properties.Settings.Default.WINDOW_SIZE_HEIGHT = this.Height;
            Properties.Settings.Default.WINDOW_SIZE_WIDTH = this.Width;
            Properties.Settings.Default.Save();
        }

        /// <summary>
        /// ウィンドウ上部ボタンの処理
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnCaptionClose_Click(object sender, RoutedEventArgs e)
        {
            hideMainWindow();
        }

        /// <summary>
        /// ウィンドウ上部ボタンの処理
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnCaptionTop_Click(object sender, RoutedEventArgs e)
        {
            // Scrolls the list of the current mode to its first row; an empty or missing list does
            // nothing.
            ListBox listbox = getCurrentListBox();
            if (listbox != null && listbox.Items.Count > 0)
            {
                listbox.ScrollIntoView(listbox.Items[0]);
            }
        }

        private ListBox getCurrentListBox()
        {
            // Assumes the TWEET_MODE value matches the array slot, as set up in the constructor.
            return MainListBoxes[(int)TweetMode];
        }

        /// <summary>
        /// ツイートの取得
        /// </summary>
        private async void getNewTweet(TWEET_MODE mode, String keyword = null)
        {

            // A change in the number of accounts since the last run is detected here, before any
            // fetch.
            InstanceManager im = new InstanceManager();
            if (tweetlist.Count != im.getCount())
            {
                initTweetList();
                // Rebuilding the lists forgets which ids were shown, so the Timeline collection is
                // cleared on the UI thread to match; the other views are left alone.
                Dispatcher.Invoke(new ClearTimeline(clearTimeLine));
            }

            switch(mode)
            {
                case TWEET_MODE.Timeline:
                    // Only Timeline marks itself busy, and the flag stays set across all accounts
                    // until the end of this method.
                    inProgress[mode] = true;
                    // Accounts are fetched one after another, each awaited, so their results are
                    // displayed in InstanceManager order.
                    foreach (InstanceManager.Instance ins in im.instances)
                    {
                        await getOneInstanceTweets(ins.index, mode);
                    }
                    break;
                case TWEET_MODE.Searching:
                case TWEET_MODE.UserTimeline:
                    // Search and user timeline fetch only the account of the last selected row.
                    await getOneInstanceTweets(selectedInstance, mode);
                    break;
                default:
                    break;
            }
            log4net.Debug("getNewTweet: [9] progress completed");
            // Cleared after all awaits finish; an exception thrown above would leave the flag set
            // and make later ticks skip this mode.
            inProgress[mode] = false;
        }

        private async Task<TweetBase.TweetedStatus> getOneInstanceTweets(int instance, TWEET_MODE mode)
        {
            // Starts as NOAUTH, so an account kind with no fetcher reports NOAUTH and nothing is
            // displayed.
            TweetBase.TweetedStatus status = TweetBase.TweetedStatus.NOAUTH;
            TweetBase tweetbase = null;
            InstanceManager im = new InstanceManager();

            // TWITTER accounts use TweetGet, or TweetGetTest when isDummyData is true; MASTODON
            // accounts use TootGet.
            switch(im.getKind(instance))
            {
                case AccountItems.INSTANCE_KIND.TWITTER:
                    if (isDummyData())
                    {
                        tweetbase = new TweetGetTest(instance);
                        // The test fetcher is given a running counter, which goes back to 0 when
                        // setTestCount returns true.
                        if((tweetbase.setTestCount(testcount++)))
                        {
                            testcount = 0;
                        }
                    }
                    else
                    {
                        tweetbase = new TweetGet(instance);
                    }
                    break;
                case AccountItems.INSTANCE_KIND.MASTODON:
                    tweetbase = new TootGet(instance);
                    break;
            }

            // Only a created fetcher is queried and displayed; its status is returned to the
            // caller either way.
            if (tweetbase != null)
            {
                // Reads the keyword field as it is at this moment, not the argument getNewTweet
                // was given.
                status = await tweetbase.getTweet(mode, keyword);
                displayTweet(tweetbase, mode, status, instance);
            }
            return status;
        }

        /// <summary>
        /// 取得したTweetを表示する
        /// </summary>
        /// <param name="tweetget"></param>
        /// <param name="mode"></param>
        /// <param name="tweetGetStatus"></param>
        internal void displayTweet(TweetBase tweetget, TWEET_MODE mode, TweetBase.TweetedStatus tweetGetStatus, int instance)
        {
            // Passes the mode's index, the same index that numbers the collections in
            // ItemContentList, before anything is inserted or looked up.
            itemContentsControll.setMode((int)mode);

            // キャッシュ
            ImageCache imgcache = new ImageCache();
            // Holds the indexes inside tweetget of the items added in this call; all later passes
            // (icons, short URLs, images, filters) work only on these.
            List<int> successlist = new List<int>();

            switch (tweetGetStatus)
            {
                case TweetBase.TweetedStatus.ONLINE:
                    log4net.Debug("getNewTweet: [0] get new tweet");
                    switch (mode)
                    {
                        case TWEET_MODE.Timeline:
                            // Walks the fetched items from the highest index down to 0.
                            for (int cnt = tweetget.getCount() - 1; 0 <= cnt; cnt--)
                            {
                                var tg = tweetget.selectTweet(cnt);
                                // Items whose id is already in this account's list are skipped, so
                                // overlapping fetches add nothing twice.
                                if (tweetlist[instance].isExistIdInList(tg.Id) == false)
                                {
                                    successlist.Add(cnt);
                                    // Each insert is marshalled synchronously, so the row exists
                                    // before the reply grouping and later passes look it up by id.
                                    Dispatcher.Invoke(new UpdateListItemDelegate(updateListItem), tg);
                                    tweetlist[instance].addAryList(tg);
                                    if (tg.InReplyToStatusId != null &&
                                        tweetlist[instance].isExistIdInList((long)tg.InReplyToStatusId) == true)
                                    {
                                        // A reply to a tweet in the list has its thread pulled
                                        // together next to the tweet it answers.
                                        Dispatcher.Invoke(new MoveTweetToPrev(moveTweetToPrev), tg.InReplyToStatusId, tg.Id, instance);
                                    }
                                }
                            }
                            // Ids that this account's list reports as deleted, given the ids of
                            // this fetch, are removed from the view.
                            foreach (long delid in tweetlist[instance].getDeletedTweetList(tweetget.getIdList()))
                            {
                                Dispatcher.Invoke(new DeleteListItemDelegate(deleteListItem), delid, instance);
                            }
                            // Above TWEET_DISPLAY_MAX items, the ids getOverMaxIdList returns for
                            // that limit are removed as well.
                            if (tweetlist[instance].Count() > Properties.Settings.Default.TWEET_DISPLAY_MAX)
                            {
                                foreach (long delid in tweetlist[instance].getOverMaxIdList(Properties.Settings.Default.TWEET_DISPLAY_MAX))
                                {
                                    Dispatcher.Invoke(new DeleteListItemDelegate(deleteListItem), delid, instance);
                                }
                            }

                            // BeginInvoke queues the relative time refresh without waiting, so it
                            // runs whenever the UI thread is free.
                            Dispatcher.BeginInvoke(new UpdateTimeStringsDelegate(updateTimeStrings));

                            // Only the first mention or filter match sets the tray icon; later
                            // matches only colour their text. For example, if a filter match comes
                            // before a mention in successlist, the icon stays at caution.
                            bool tasktrayChanged = false;
                            FilterControl filter = new FilterControl();
                            foreach (int cnt in successlist)
                            {
                                var tg = tweetget.selectTweet(cnt);
                                if (tg != null)
                                {
                                    // A mention is checked before the filter for the same item, so
                                    // an item that is both sets the mention icon.
                                    if (tasktrayChanged == false && tweetget.isMentionIncluded(tg) == true)
                                    {
                                        taskTrayControl.setIcon(TaskTrayControl.IconStatus.mention);
                                        tasktrayChanged = true;
                                    }

                                    // Every filter match gets its background colour, whether or
                                    // not the icon has already been set.
                                    if (filter.isMatchFilter(tg))
                                    {
                                        if (tasktrayChanged == false)
                                        {
                                            taskTrayControl.setIcon(TaskTrayControl.IconStatus.caution, filter.FoundIconNo);
                                            tasktrayChanged = true;
                                        }
                                        Dispatcher.Invoke(new UpdateTweettextBackground(updateTweettextBackground), tg.Id, instance, filter.getColorString(filter.FoundBackgroundNo));
                                    }
                                }
                            }
                            // With no mention and no filter match, the tray goes back to the
                            // online icon.
                            if (tasktrayChanged == false)
                            {
                                taskTrayControl.setIcon(TaskTrayControl.IconStatus.online);
                            }
                            break;
                        case TWEET_MODE.Searching:
                        case TWEET_MODE.UserTimeline:
                            // The user panel shows the first item's user with no lock icon; an
                            // empty result passes the fetcher itself with isLocked true, which
                            // shows the lock icon.
                            if (tweetget.getCount() > 0)
                            {
                                Dispatcher.Invoke(new UpdateUserInformation(updateUserInformationDelegate), tweetget.selectTweet(0), false);
                            }
                            else
                            {
                                Dispatcher.Invoke(new UpdateUserInformation(updateUserInformationDelegate), tweetget, true);
                            }
                            // Search and user results are not checked against or added to the
                            // tweet lists: every item is inserted, and each new search starts from
                            // a cleared collection.
                            for (int cnt = tweetget.getCount() - 1; 0 <= cnt; cnt--)
                            {
                                var tg = tweetget.selectTweet(cnt);
                                successlist.Add(cnt);
                                Dispatcher.Invoke(new UpdateListItemDelegate(updateListItem), tg);
                            }
                            break;
                        default:
                            break;
                    }

                    log4net.Debug("getNewTweet: [1] display user icon");

                    // Each pass below can be turned off by a setting and runs only over the items
                    // added in this call.
                    if (!Properties.Settings.Default.USER_ICON_HIDE)
                    {
                        // 画像のキャッシュ取得と表示
                        foreach (int cnt in successlist)
                        {
                            var tg = tweetget.selectTweet(cnt);
                            try
                            {
                                // The icon is first fetched through the cache by URL and then
                                // loaded from the cache file; an error for one item is logged and
                                // the loop goes on to the next.
                                imgcache.getImageFromUrl(tg.ProfileImageUrl);
                                System.Windows.Media.Imaging.BitmapImage tmpimg = imgcache.getImageFromFile(tg.ProfileImageUrl);

                                Dispatcher.Invoke(new UpdateUserIcon(updateUserIcon), tg.Id, instance, tmpimg, false);

                                if (tg.quotedInformation.Quoted && tg.quotedInformation.ProfileImageUrl != null)
                                {
                                    imgcache.getImageFromUrl(tg.quotedInformation.ProfileImageUrl);
                                    System.Windows.Media.Imaging.BitmapImage quotedImg = imgcache.getImageFromFile(tg.quotedInformation.ProfileImageUrl);
                                    Dispatcher.Invoke(new UpdateUserIcon(updateUserIcon), tg.Id, instance, quotedImg, true);
                                }
                            }
                            catch (Exception ex)
                            {
                                // Only the message is logged here, without the stack trace.
                                log4net.Warn(ex.Message);
                            }
                        }
                    }

                    log4net.Debug("getNewTweet: [2] expand short url");

                    // createShortUrlList returning true means the item's text changed, so it is
                    // selected again to read the expanded text before sending it to the row.
                    if (Properties.Settings.Default.IS_SHORT_URL_EXPAND)
                    {
                        // 短縮リンクの展開
                        foreach (int cnt in successlist)
                        {
                            var tg = tweetget.selectTweet(cnt);
                            if (tweetget.createShortUrlList(tg.Id))
                            {
                                tg = tweetget.selectTweet(cnt);
                                Dispatcher.Invoke(new UpdateTweetText(updateTweetText), tg.Id, instance, tg.Text);

                            }
                        }
                    }

                    log4net.Debug("getNewTweet: [3] display images");

                    if (!Properties.Settings.Default.IMAGE_HIDE)
                    {
                        // 画像のキャッシュ取得と表示
                        ImageUrl imgurl = new ImageUrl();
                        log4net.DebugFormat("window width: {0}", windowWidth);
                        // Images fit a share of the content width: a window 424 wide with
                        // IMAGE_RATIO 50 gives (424 - 24) * 50 / 100 = 200, and quoted images use
                        // 92 % of that, 184.
                        double width = (windowWidth - 24) * Properties.Settings.Default.IMAGE_RATIO / 100;
                        foreach (int cnt in successlist)
                        {
                            Dictionary<string, BitmapImage> images = new Dictionary<string, BitmapImage>();
                            Dictionary<string, BitmapImage> quotedImages = new Dictionary<string, BitmapImage>();
                            var tg = tweetget.selectTweet(cnt);
                            if (tg != null)
                            {
                                if (tg.MediaUrls != null && tg.MediaUrls.Count > 0)
                                {
                                    foreach (string mediaUrl in tg.MediaUrls)
                                    {
                                        // Attached media are keyed by URL; Dictionary.Add needs
                                        // each URL to appear only once within one item.
                                        BitmapImage img = imgurl.getImage(mediaUrl, width, algo, tg.IsSensitive);
                                        if (img != null)
                                        {
                                            images.Add(mediaUrl, img);
                                        }
                                    }
                                }
                                if (tg.quotedInformation.Quoted && tg.quotedInformation.MediaUrls != null &&
                                    tg.quotedInformation.MediaUrls.Count > 0)
                                {
                                    foreach (string mediaUrl in tg.quotedInformation.MediaUrls)
                                    {
                                        // Quoted media are stored without a null check, so a
                                        // failed load adds a null entry under its URL.
                                        BitmapImage img = imgurl.getImage(mediaUrl, width * 0.92, algo, tg.quotedInformation.IsSensitive);
                                        quotedImages.Add(mediaUrl, img);
                                    }
                                }

                                // This first pass is sent to the UI when the tweet or its quote has
                                // attached images.
                                if (images.Count > 0 || quotedImages.Count > 0)
                                {
                                    Dispatcher.Invoke(new UpdateTweetImages(updateTweetImages), tg.Id, instance, images, quotedImages);
                                }
                            }
                        }

                        log4net.Debug("getNewTweet: [4] display extend images");

                        foreach (int cnt in successlist)
                        {
                            Dictionary<string, BitmapImage> newImages = new Dictionary<string, BitmapImage>();
                            Dictionary<string, BitmapImage> newQuotedImages = new Dictionary<string, BitmapImage>();
                            var tg = tweetget.selectTweet(cnt);
                            if (tg != null)
                            {
                                // Second pass: links found in the item text are resolved into
                                // images; getExtImage may rewrite the URL through ref, and the
                                // rewritten URL becomes the key.
                                foreach (string path in imgurl.getPaths(tg.Text))
                                {
                                    string newImgUrl = path;
                                    try
                                    {
                                        log4net.DebugFormat("cnt={0}", cnt);
                                        // A failure for one link is logged and the other links are
                                        // still tried; the quoted-text loop below has no such
                                        // catch.
                                        BitmapImage img = imgurl.getExtImage(ref newImgUrl, width, algo, tg.IsSensitive);
                                        if (img != null)
                                        {
                                            newImages.Add(newImgUrl, img);
                                        }
                                    }
                                    catch (Exception ex)
                                    {
                                        log4net.Warn(ex.Message);
                                    }
                                }

                                if (tg.quotedInformation.Quoted)
                                {
                                    foreach (string path in imgurl.getPaths(tg.quotedInformation.Text))
                                    {
                                        string newImgUrl = path;
                                        BitmapImage img = imgurl.getExtImage(ref newImgUrl, width * 0.92, algo, tg.quotedInformation.IsSensitive);
                                        if (img != null)
                                        {
                                            newQuotedImages.Add(newImgUrl, img);
                                        }
                                    }
                                }

                                // Unlike the first pass, this is sent even when both dictionaries
                                // are empty.
                                Dispatcher.Invoke(new UpdateTweetImages(updateTweetImages), tg.Id, instance, newImages, newQuotedImages);
                            }
                        }
                    }

                    // Cache cleanup happens only after an ONLINE result, once all images for the
                    // batch are loaded.
                    log4net.Debug("getNewTweet: [5] delete image caches");

                    // キャッシュ削除
                    imgcache.deleteExpiredCache();
                    break;
                case TweetBase.TweetedStatus.OFFLINE:
                    // OFFLINE and NOAUTH change only the tray icon; the lists stay as they are.
                    taskTrayControl.setIcon(TaskTrayControl.IconStatus.offline);
                    break;
                case TweetBase.TweetedStatus.NOAUTH:
                    taskTrayControl.setIcon(TaskTrayControl.IconStatus.noauth);
                    break;
                default:
                    break;
            }
        }

        private void clearTimeLine()
        {
            // Clears only the Timeline collection, the one whose ids getNewTweet forgets when it
            // rebuilds the tweet lists.
            ItemContentList[0].Clear();
        }

        /// <summary>
        /// リストに新規取得分のツイートを足す
        /// </summary>
        internal void updateListItem(TweetBase tg)
        {
            log4net.DebugFormat("id={0}, instance={1}", tg.Id, tg.INSTANCE);

            // Each row wraps one item and gets the window as its owner.
            ItemContent ic = new ItemContent(wndMain);
            ic.addItem(tg);

            // リストの挿入位置を決める
            int pos = itemContentsControll.getSuitablePosition(tg.CreatedAt);
            // The position comes from the item's creation time as judged by getSuitablePosition,
            // so rows are placed by time and not in arrival order.
            itemContentsControll.insertItemContent(ic, pos);

            ic = null;
        }

        private delegate void RefreshListBox();

        private delegate void UpdateListItemDelegate(TweetBase tg);

        private delegate void DeleteListItemDelegate(long tweetid, int instance);

        private delegate void UpdateTooltipNextRetrieve(int nextSec);

        private void deleteListItem(long tweetid, int instance)
        {
            log4net.DebugFormat("id={0}, instance={1}", tweetid, instance);
            // The delete runs only when getLock succeeds; when it does not, the id stays shown and
            // in the list, and a later fetch can report it again.
            if (itemContentsControll.getLock())
            {
                try
                {
                    // A negative index means the id is not in the current collection, and nothing
                    // is changed.
                    int delIndex = itemContentsControll.getTargetIndex(tweetid, instance);
                    long? inReplyTo = null;
                    long recalcId = 0;
                    if (delIndex >= 0)
                    {
                        // At index 0 there is no row above, so the reply link is not passed on and
                        // children end up with no parent.
                        if (delIndex > 0)
                        // リプライ先のツイートを探してリプライ構造を付け替える
                        {
                            TweetListContainer tlc = tweetlist[instance].getContainer(tweetid);
                            if (tlc != null)
                            {
                                // When the deleted item was itself a reply, the row just above
                                // takes over its border, chain and visibility, and that row's id
                                // becomes the new parent of the deleted item's children.
                                if (tlc.InReplyStatusId != null)
                                {
                                    ItemContent currentContent = itemContentsControll.getItem(delIndex - 1);
                                    ItemContent targetContent = itemContentsControll.getItem(delIndex);
                                    currentContent.IsDrawBorder = targetContent.IsDrawBorder;
                                    currentContent.IsDrawChain = targetContent.IsDrawChain;
                                    currentContent.IsListItemVisible = targetContent.IsListItemVisible;
                                    inReplyTo = currentContent.TweetId;
                                }
                            }
                        }

                        // Children of the deleted id are relinked to inReplyTo, which stays null
                        // when the deleted item was no reply, and the last child seen is kept to
                        // refresh the thread later.
                        foreach (long childid in tweetlist[instance].findChildren(tweetid, false))
                        {
                            tweetlist[instance].getContainer(childid).InReplyStatusId = inReplyTo;
                            recalcId = childid;
                        }
                        // The row is removed before the tweet list entry, and both before the
                        // thread is refreshed, so the refresh sees the new structure.
                        itemContentsControll.removeItemContent(delIndex);
                        tweetlist[instance].removeAryList(tweetid);
                        // The thread's expander is refreshed from the new parent if there is one,
                        // or else from a former child; with neither, nothing is refreshed.
                        if (inReplyTo != null)
                        {
                            setExpanderOnParent((long)inReplyTo, instance);
                        }
                        else if (recalcId > 0)
                        {
                            setExpanderOnParent(recalcId, instance);
                        }

                        log4net.DebugFormat("id={0}: DELETED.", tweetid);
                    }
                    else {
                        log4net.DebugFormat("id={0}: NOT delete.", tweetid);
                    }
                }
                finally
                {
                    itemContentsControll.releaseLock();
                }
            }
        }

        /// <summary>
        /// 時間表示の更新
        /// </summary>
        private void updateTimeStrings()
        {
            log4net.Info("");

            // Recomputes each shown time from the stored original time, so relative times move
            // forward; only the items itemContentsControll returns for its current mode are
            // updated.
            foreach (ItemContent ic in itemContentsControll.getItemContents())
            {
                ic.setTweetTime(ic.TweetTimeOrg);
            }
        }

        private delegate void UpdateTimeStringsDelegate();

        private delegate void UpdateUserIcon(long tweetid, int instance, BitmapImage image, bool isQuoted);

        private void updateUserIcon(long tweetid, int instance, BitmapImage image, bool isQuoted)
        {
            log4net.Info("");
            ImageCache imgcache = new ImageCache();
            // Rows can be gone by the time these marshalled updates run, so each handler below
            // does nothing when the lookup returns null.
            ItemContent targetContent = itemContentsControll.getItemContentByTweetId(tweetid, instance);
            if (targetContent != null)
            {
                if (isQuoted)
                {
                    targetContent.setQuotedUserIconImage(image);
                }
                else
                {
                    targetContent.setUserIconImage(image);
                }
            }
        }

        private delegate void UpdateTweetImages(long tweetid, int instance, Dictionary<string, BitmapImage> images, Dictionary<string, BitmapImage> quotedImages);

        /// <summary>
        /// ツイート画像を展開
        /// </summary>
        /// <param name="tweetid"></param>
        /// <param name="instance"></param>
        /// <param name="images"></param>
        /// <param name="quotedImages"></param>
        private void updateTweetImages(long tweetid, int instance, Dictionary<string, BitmapImage> images, Dictionary<string, BitmapImage> quotedImages)
        {
            log4net.Info("");
            ItemContent targetContent = itemContentsControll.getItemContentByTweetId(tweetid, instance);
            if (targetContent != null)
            {
                // images must not be null; quotedImages is checked for null below.
                foreach (String img in images.Keys)
                {
                    targetContent.setAttachImage(img, images[img]);
                }
                if (quotedImages != null)
                {
                    foreach (String img in quotedImages.Keys)
                    {
                        targetContent.setQuotedAttachImage(img, quotedImages[img]);
                    }
                }
            }
        }

        private delegate void UpdateTweetText(long tweetid, int instance, String text);

        private void updateTweetText(long tweetid, int instance, String text)
        {
            log4net.Info("");
            ItemContent targetContent = itemContentsControll.getItemContentByTweetId(tweetid, instance);
            if (targetContent != null)
            {
                targetContent.Message = text;
            }
        }

        private delegate void UpdateTweettextBackground(long tweetid, int instance, string bgcolor);

        private void updateTweettextBackground(long tweetid, int instance, string bgcolor)
        {
            log4net.Info("");
            ItemContent targetContent = itemContentsControll.getItemContentByTweetId(tweetid, instance);
            if (targetContent != null)
            {
                targetContent.TextBgColor = bgcolor;
            }
        }

        private void updateTweetBorder(long tweetid, int instance, bool flag)
        {
            log4net.Info("");
            ItemContent targetContent = itemContentsControll.getItemContentByTweetId(tweetid, instance);
            if (targetContent != null)
            {
                // Border and chain are always set to opposite values: false draws the chain that
                // joins a reply to its thread.
                targetContent.IsDrawBorder = flag;
                targetContent.IsDrawChain = !flag;
            }
        }

        private void updateTweetExpander(long tweetid, int instance, int status)
        {
            log4net.Info("");
            ItemContent targetContent = itemContentsControll.getItemContentByTweetId(tweetid, instance);
            if (targetContent != null)
            {
                // Status 1 expands and 2 contracts; any other value clears both, and the two flags
                // are never both true.
                switch (status)
                {
                    case 1:
                        targetContent.IsExpanded = true;
                        targetContent.IsContracted = false;
                        break;
                    case 2:
                        targetContent.IsContracted = true;
                        targetContent.IsExpanded = false;
                        break;
                    default:
                        targetContent.IsExpanded = false;
                        targetContent.IsContracted = false;
                        break;
                }
            }
        }

        private delegate void UpdateRetweetStatus(long tweetid, int instance, bool result);

        private delegate void UpdateFavoriteStatus(long tweetid, int instance, bool result);

        /// <summary>
        /// リツイートの状態を反映する
        /// </summary>
        /// <param name="tweetid"></param>
        /// <param name="instance"></param>
        /// <param name="result"></param>
        private void updateRetweetStatus(long tweetid, int instance, bool result)
        {
            log4net.Info("");
            ItemContent targetContent = itemContentsControll.getItemContentByTweetId(tweetid, instance);
            if (targetContent != null)
            {
                targetContent.IsRetweeted = result;
                // The count moves by one in the direction of the result: 3 becomes 4 after a
                // retweet, and 2 after an undo.
                targetContent.RetweetCount = targetContent.RetweetCount+(result ? 1:-1);
            }
        }

        /// <summary>
        /// お気に入りの状態を反映する
        /// </summary>
        /// <param name="tweetid"></param>
        /// <param name="instance"></param>
        /// <param name="result"></param>
        private void updateFavoriteStatus(long tweetid, int instance, bool result)
        {
            log4net.Info("");
            ItemContent targetContent = itemContentsControll.getItemContentByTweetId(tweetid, instance);
            if (targetContent != null)
            {
                targetContent.IsFavorited = result;
                targetContent.FavoriteCount = targetContent.FavoriteCount + (result ? 1 : -1);
            }
        }

        private void refreshListBox()
        {
        }

        internal void updateColorAndFont()
        {
            // COLOR_TEXT is parsed with BrushConverter, so it must be a name or hex form the
            // converter accepts; any other string throws here.
            System.Windows.Media.Brush brush = (System.Windows.Media.Brush)new System.Windows.Media.BrushConverter()
                    .ConvertFromString(Properties.Settings.Default.COLOR_TEXT);
            lblUserInfoDescription.Foreground = brush;
            lblUserInfoFollowers.Foreground = brush;
            lblUserInfoFriends.Foreground = brush;
            lblUserInfoName.Foreground = brush;
            lblUserInfoScreeName.Foreground = brush;
            lblUserInfoStatuses.Foreground = brush;

            // Updates every existing row in all three views, so a settings change shows at once
            // without a refetch.
            foreach(var obc in ItemContentList){
                foreach (ItemContent ic in obc)
                {
                    ic.TextColor = Properties.Settings.Default.COLOR_TEXT;
                    ic.TweetFontSize = Properties.Settings.Default.TWEET_FONT_SIZE;
                    ic.UserIconSize= Properties.Settings.Default.USER_ICON_SIZE;
                    ic.UserNameFontSize = Properties.Settings.Default.USER_NAME_FONT_SIZE;
                    ic.ScreenNameFontSize = Properties.Settings.Default.SCREENNAME_FONT_SIZE;
                    ic.TweetTimeFontSize = Properties.Settings.Default.TWEET_TIME_FONT_SIZE;
                    ic.RetweetFontSize = Properties.Settings.Default.RETWEET_USER_FONT_SIZE;
                    ic.RetweetIconSize = Properties.Settings.Default.RETWEET_USER_ICON_SIZE;
                    ic.RetweetedFontSize = Properties.Settings.Default.RETWEETED_USER_FONT_SIZE;
                    ic.RetweetedIconSize = Properties.Settings.Default.RETWEETED_USER_ICON_SIZE;
                    ic.FavoritedFontSize = Properties.Settings.Default.FAVORITED_USER_FONT_SIZE;
                    ic.FavoritedIconSize = Properties.Settings.Default.FAVORITED_USER_ICON_SIZE;
                    ic.StackImageHead = Properties.Settings.Default.StackImageHead;
                    ic.StackImageLine = Properties.Settings.Default.StackImageLine;
                }
            }
        }

        internal void updateBackgroundColor()
        {
            System.Windows.Media.Brush brush = (System.Windows.Media.Brush)new System.Windows.Media.BrushConverter()
                    .ConvertFromString(Properties.Settings.Default.COLOR_WINDOW_BACK);

            wndMain.Background = brush;
            bdrSearch.Background = brush;
            txtSearch.Background = brush;
            bdrUserInformation.Background = brush;
            rctUserInfoIconL.Fill = brush;
            rctUserInfoIconR.Fill = brush;
            lblUserInfoDescription.Background = brush;
            foreach (ListBox listbox in MainListBoxes)
            {
                // Each list box gets its own brush parsed from the same colour string.
                listbox.Background = (System.Windows.Media.Brush)new System.Windows.Media.BrushConverter()
                    .ConvertFromString(Properties.Settings.Default.COLOR_WINDOW_BACK);
            }

            foreach (ObservableCollection<ItemContent> oic in ItemContentList)
            {
                foreach (ItemContent ic in oic)
                {
                    ic.TextBgColor = Properties.Settings.Default.COLOR_WINDOW_BACK;
                }
            }
        }

        /// <summary>
        /// 反応先のツイートの直上にツイートを移動する
        /// </summary>
        /// <param name="targetid">反応先ツイートのid</param>
        /// <param name="tweetid">反応元ツイートのid</param>
        private void moveTweetToPrev(long targetid, long tweetid, int instance)
        {
            log4net.DebugFormat("moveTweetToPrev:target={0}, tweet={1}", targetid, tweetid);
            // Both the replied-to item and the new reply must be shown in the current collection;
            // otherwise nothing moves.
            int targetIndex = itemContentsControll.getTargetIndex(targetid, instance);
            int tweetIndex = itemContentsControll.getTargetIndex(tweetid, instance);
            if (targetIndex >= 0 && tweetIndex >= 0)
            {
                // Every id in the thread of the target, as getAllRelatedTweet reports it, is moved
                // next to the new reply, which stays where it is.
                List<long> relatedids = tweetlist[instance].getAllRelatedTweet(targetid);

                foreach (long relatedOne in relatedids)
                {
                    if (relatedOne != tweetid)
                    {
                        int relatedIndex = itemContentsControll.getTargetIndex(relatedOne, instance);
                        // The check keeps index 0, the top row, from being moved.
                        if (relatedIndex > 0)
                        {
                            // Each moved row then draws the chain instead of the border, marking
                            // it as part of the thread.
                            itemContentsControll.moveContent(relatedIndex, tweetIndex);
                            updateTweetBorder(relatedOne, instance, false);
                        }
                    }
                }
                // Expand or contract state is refreshed once after the moves.
                setExpanderOnParent(tweetid, instance);
            }
        }
        private void setExpanderOnParent(long id, int instance)
        {
            // Needs getAllRelatedTweet to return at least one id; the last id is taken as the
            // thread's parent.
            List<long> relatedids = tweetlist[instance].getAllRelatedTweet(id);
            long parentId = relatedids[relatedids.Count - 1];
            if (itemContentsControll.getTargetIndex(parentId, instance) >= 0)
            {
                // A thread of more than two items gets an expander, set to expanded unless the
                // user has contracted it; two or fewer clear both flags. For example, [C, B, A]
                // makes A the parent with an expander.
                ItemContent parentContent = itemContentsControll.getItemContentByIndex(itemContentsControll.getTargetIndex(parentId, instance));
                // Expanderの設定
                if (relatedids.Count > 2)
                {
                    if (parentContent.IsContracted != true)
                    {
                        updateTweetExpander(parentId, instance, 1);
                    }
                }
                else
                {
                    updateTweetExpander(parentId, instance, 0);
                }

                // The parent's current state is then applied to the visibility of every row in the
                // thread.
                if (parentContent.IsExpanded == true)
                {
                    expandThread(parentId, instance);
                }
                else if (parentContent.IsContracted == true)
                {
                    contractThread(parentId, instance);
                }
            }
        }

        private delegate void MoveTweetToPrev(long targetid, long tweetid, int instance);

        private delegate void UpdateUserInformation(TweetBase tg, bool isLocked);

        private void updateUserInformationDelegate(TweetBase tg, bool isLocked)
        {
            log4net.Info("");
            ImageUrl urlconv = new ImageUrl();
            // With a banner, the user block moves up 12 units to overlap it; without one, the
            // margin is reset to zero.
            if (tg.userInformation.ProfileBannerUrl != null)
            {
                imgUserInfoBanner.Source = urlconv.getImage(tg.userInformation.ProfileBannerUrl, this.Width, algo, null);
                // The banner is scaled to the live window width; this handler runs on the UI
                // thread, where Width can be read.
                stcUserInfo.Margin = new System.Windows.Thickness(0, -12, 0, 0);
            }
            else
            {
                stcUserInfo.Margin = new System.Windows.Thickness(0, 0, 0, 0);
            }
            // The user icon is scaled to 32.
            imgUserInfoIcon.Source = urlconv.getImage(tg.userInformation.ProfileImageUrl, 32, algo, null);
            lblUserInfoDescription.Text = tg.userInformation.Description;
            // N0 adds group separators and no decimals, so 12345 shows as "12,345" under both
            // en-US and ja-JP.
            lblUserInfoFollowers.Content = String.Format("{0:N0}", tg.userInformation.FollowersCount);
            lblUserInfoFriends.Content = String.Format("{0:N0}", tg.userInformation.FriendsCount);
            lblUserInfoName.Content = tg.userInformation.Name;
            lblUserInfoScreeName.Content = tg.userInformation.ScreenName;
            lblUserInfoStatuses.Content = String.Format("{0:N0}", tg.userInformation.StatusesCount);
            // The link row is shown only when the profile URL is recognised as a URL, so empty or
            // malformed values hide it.
            if (urlconv.IsUrl(tg.userInformation.Url))
            {
                hypUserInfoUrl.Text = tg.userInformation.Url;
                stkUserInfoUrl.Visibility = Visibility.Visible;
            }
            else
            {
                stkUserInfoUrl.Visibility = Visibility.Hidden;
            }
            // isLocked false collapses the lock image, so it takes no space.
            if (!isLocked)
            {
                imgUserInfoLock.Visibility = Visibility.Collapsed;
            }
            else
            {
                imgUserInfoLock.Visibility = Visibility.Visible;
            }

        }

        private void clearUserInformation()
        {
            // Empties the user panel before a new user timeline is fetched, so the previous user's
            // data is not shown meanwhile.
            imgUserInfoBanner.Source = null;
            imgUserInfoIcon.Source = null;
            lblUserInfoDescription.Text = null;
            lblUserInfoFollowers.Content = null;
            lblUserInfoFriends.Content = null;
            lblUserInfoName.Content = null;
            lblUserInfoScreeName.Content = null;
            lblUserInfoStatuses.Content = null;
            hypUserInfoUrl.Text = null;
            stkUserInfoUrl.Visibility = Visibility.Visible;
        }


        private void MainListbox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            log4net.Info("");
            // Sender is whichever of the three list boxes raised the event.
            ListBox listbox = (ListBox)sender;
            if (listbox.SelectedItem != null)
            {
                ItemContent item = (ItemContent)listbox.SelectedItem;
                // Stores the row's id and account for the context-menu handlers, which run later
                // without a selected item.
                selectedTweetId = item.TweetId;
                selectedInstance = item.Instance;
                // Clearing the selection lets the same row be clicked again; it raises this event
                // once more with a null SelectedItem, which the check above ignores.
                listbox.SelectedItem = null;
                log4net.DebugFormat("MainListbox_SelectionChanged: selected={0}, instance={1}", selectedTweetId, selectedInstance);
                // imgExpand_MouseLeftButtonDown sets the flag before the selection changes, so a
                // click on the expander toggles the thread instead of counting as a row click.
                if (isImgExpandClicked)
                {
                    isImgExpandClicked = false;
                    if (item.IsExpanded)
                    {
                        contractThread(selectedTweetId, selectedInstance);
                    }
                    else
                    {
                        expandThread(selectedTweetId, selectedInstance);
                    }
                }
                else
                {
                    // ウィンドウを隠す設定の場合は左クリックでウィンドウを隠す
                    bool isLeftClick = System.Windows.Forms.Control.MouseButtons.Equals(WF.MouseButtons.Left);
                    // The current mouse state is read from Windows Forms; only a left click hides
                    // the window, and only when HIDE_WITH_CLICK is set.
                    if (Properties.Settings.Default.HIDE_WITH_CLICK && isLeftClick)
                    {
                        hideMainWindow();
                    }
                }
            }
        }

        /// <summary>
        /// Position of the last right-click inside a text box, used to find the character under the
        /// pointer.
        /// </summary>
        private Point mousePoint;
        /// <summary>
        /// Set by the expander's mouse-down and consumed by the next selection change.
        /// </summary>
        private bool isImgExpandClicked;

        private void imgExpand_MouseLeftButtonDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            log4net.Debug("imgExpand_MouseLeftButtonDown");
            isImgExpandClicked = true;
        }

        private void expandThread(long tweetid, int instance)
        {
            // Makes the parent show expanded and every item in the thread visible; it needs the
            // parent to be in the current collection.
            List<long> relatedids = tweetlist[instance].getAllRelatedTweet(tweetid);
            long parentid = relatedids[relatedids.Count - 1];
            ItemContent icParent = itemContentsControll.getItemContentByIndex(
                itemContentsControll.getTargetIndex(parentid, instance));
            icParent.IsExpanded = true;
            icParent.IsContracted = false;

            foreach (ItemContent icontent in itemContentsControll.getItemContents())
            {
                if (relatedids.IndexOf(icontent.TweetId) >= 0)
                {
                    icontent.IsListItemVisible = true;
                }
            }
        }

        private void contractThread(long tweetid, int instance)
        {
            // The first id is taken as the root and the last as the parent; only these two stay
            // visible. For [D, C, B, A], C and B are hidden while D and A stay.
            List<long> relatedids = tweetlist[instance].getAllRelatedTweet(tweetid);
            long parentid = relatedids[relatedids.Count - 1];
            long rootid = relatedids[0];
            ItemContent icParent = itemContentsControll.getItemContentByIndex(
                itemContentsControll.getTargetIndex(parentid, instance));
            icParent.IsExpanded = false;
            icParent.IsContracted = true;

            foreach (ItemContent icontent in itemContentsControll.getItemContents())
            {
                if (relatedids.IndexOf(icontent.TweetId) >= 0)
                {
                    if (icontent.TweetId != parentid && icontent.TweetId != rootid)
                    {
                        icontent.IsListItemVisible = false;
                    }
                    else
                    {
                        icontent.IsListItemVisible = true;
                    }
                }
            }
        }

        private void cxmItemCopy_Click(object sender, RoutedEventArgs e)
        {
        }

        private void cxmItemSelectAll_Click(object sender, RoutedEventArgs e)
        {
        }

        private void cxmHyperLink_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Opens the URL stored by cxm_Opened with the shell's default handler; a failure
                // is only logged.
                Process.Start(selectedText);
            }
            catch (Exception ex)
            {
                log4net.Warn(ex.Message, ex);
            }
        }

        private void cxm_Opened(object sender, RoutedEventArgs e)
        {
            log4net.Debug("cxm_Opened");
            bool flg = false;

            ContextMenu menu = (ContextMenu)sender;
            // The menu is attached to a tweet text box, and its selection decides which items
            // appear.
            TextBox txtbox = (TextBox)menu.PlacementTarget;

            // Each item is looked up by name; a missing item is skipped without error.
            MenuItem mnuitem = getTargetMenuItem("ctxOpenUrl", menu.Items);
            if (mnuitem != null)
            {
                ImageUrl urlconv = new ImageUrl();
                // The URL item is shown only for a selected URL, and that URL is stored for
                // cxm_Opened's companion click handler.
                if (urlconv.IsUrl(txtbox.SelectedText))
                {
                    selectedText = txtbox.SelectedText;
                    mnuitem.Visibility = Visibility.Visible;
                    flg = true;
                }
                else
                {
                    mnuitem.Visibility = Visibility.Collapsed;
                }
            }

            // If the selection is also a screen name, this check runs second and overwrites
            // selectedText.
            mnuitem = getTargetMenuItem("ctxOpenUserInfo", menu.Items);
            if (mnuitem != null)
            {
                ScreenNameSelector scrname = new ScreenNameSelector();
                if (scrname.IsScreenName(txtbox.SelectedText))
                {
                    selectedText = txtbox.SelectedText;
                    mnuitem.Visibility = Visibility.Visible;
                    mnuitem.Header = String.Format(Properties.Resources.lblViewTimeLine, selectedText);
                    // The keyword is set while the menu opens, before any click, so the screen
                    // name becomes the user id source for the next user-timeline or search fetch.
                    keyword = selectedText;
                    flg = true;
                }
                else
                {
                    mnuitem.Visibility = Visibility.Collapsed;
                }
            }

            // The first separator in the menu is shown only when at least one of the two items
            // above is visible.
            Separator separator = getTargetSeparator(null, menu.Items);
            if (separator != null)
            {
                if (flg.Equals(true))
                {
                    separator.Visibility = Visibility.Visible;
                }
                else
                {
                    separator.Visibility = Visibility.Collapsed;
                }
            }
        }

        private MenuItem getTargetMenuItem(string name, ItemCollection items)
        {
            MenuItem menu = null;
            for (int i = 0; i < items.Count; i++)
            {
                // The exact type is compared, so subclasses of MenuItem are not matched.
                if (items[i].GetType().Equals(typeof(MenuItem)))
                {
                    MenuItem cxmMenu = (MenuItem)items[i];
                    // A null name matches nothing and the method returns null.
                    if (name != null)
                    {
                        if (cxmMenu.Name.Equals(name))
                        {
                            menu = cxmMenu;
                            break;
                        }
                    }
                }
            }
            if (menu == null)
            {
                log4net.DebugFormat("not found :  {0}", name);
            }
            else
            {
                log4net.DebugFormat("found : {0}", name);
            }
            return menu;
        }
        private Separator getTargetSeparator(string name, ItemCollection items)
        {
            Separator menu = null;
            for (int i = 0; i < items.Count; i++)
            {
                if (items[i].GetType().Equals(typeof(Separator)))
                {
                    Separator separator = (Separator)items[i];
                    // A null name returns the first Separator; otherwise the name must match
                    // exactly.
                    if (name == null)
                    {
                        menu = separator;
                        break;
                    }
                    if (separator.Name.Equals(name))
                    {
                        menu = separator;
                        break;
                    }
                }
            }
            if (menu == null)
            {
                log4net.DebugFormat("not found :  {0}", name);
            }
            else
            {
                log4net.DebugFormat("found : {0}", name);
            }
            return menu;
        }

        private void txtTweet_PreviewMouseRightButtonDown(object sender, MouseButtonEventArgs e)
        {
            TextBox txtBox = (TextBox)sender;
            // The TextBox takes the mouse-down, so the row is not selected: the clicked post is
            // taken from the text box's item instead.
            ItemContent item = (ItemContent)txtBox.DataContext;
            selectedTweetId = item.TweetId;
            selectedInstance = item.Instance;
            // The point is relative to the text box, as GetCharacterIndexFromPoint needs it.
            mousePoint = new Point(
                e.GetPosition(txtBox).X,
                e.GetPosition(txtBox).Y
            );
            // Auto-selection runs only when nothing is selected, so a selection made by the user
            // is kept for the menu.
            if (String.IsNullOrEmpty(txtBox.SelectedText))
            {
                // With snapToText true, a point past the text still maps to the nearest character.
                int idx = txtBox.GetCharacterIndexFromPoint(mousePoint, true);
                ImageUrl urlconv = new ImageUrl();
                // getPaths is called to load the text's URLs into urlconv before
                // getExistUrlInPosision looks up the clicked position.
                urlconv.getPaths(txtBox.Text);
                string urlname = urlconv.getExistUrlInPosision(idx);
                if (urlname != null)
                {
                    // The selection starts at the first occurrence of the string, so if the same
                    // URL appears twice, right-clicking the second one selects the first.
                    txtBox.Select(txtBox.Text.IndexOf(urlname), urlname.Length);
                }
                else
                {
                    // Only when no URL lies under the pointer are screen names tried, the same
                    // way.
                    ScreenNameSelector scresel = new ScreenNameSelector();
                    scresel.getScreenNames(txtBox.Text);
                    string screenname = scresel.getExistSnInPosision(idx);
                    if (screenname != null)
                    {
                        txtBox.Select(txtBox.Text.IndexOf(screenname), screenname.Length);
                    }
                }
            }
        }

        private void ImageContextMenu_Opening(object sender, RoutedEventArgs e)
        {
            InstanceManager im = new InstanceManager();
            // For accounts other than MASTODON, all four small-image entries are hidden, leaving
            // only the large-view entries.
            if (im.getKind(selectedInstance) != AccountItems.INSTANCE_KIND.MASTODON)
            {

                AttachedImage menu = (AttachedImage)sender;
                menu.ctxImageMenu1s.Visibility = Visibility.Collapsed;
                menu.ctxImageMenu2s.Visibility = Visibility.Collapsed;
                menu.ctxImageMenu3s.Visibility = Visibility.Collapsed;
                menu.ctxImageMenu4s.Visibility = Visibility.Collapsed;
            }
        }

        /// <summary>
        /// 添付画像のコンテキストメニュー処理
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void MenuItem_Click(object sender, RoutedEventArgs e)
        {

            clickLargeImageMenuItem(sender, e, false);
        }

        private void clickLargeImageMenuItem(object sender, RoutedEventArgs e, Boolean isQuoted)
        {
            MenuItem mnuitem;
            // The control raising the event keeps the clicked MenuItem in its sender field; quoted
            // and attached images use different control types.
            if (isQuoted)
            {
                mnuitem = (MenuItem)((Quoted)sender).sender;
            }
            else
            {
                mnuitem = (MenuItem)((AttachedImage)sender).sender;
            }

            // Item names map to image slot 1 to 4, with suffix l for the large view and s for the
            // small reload; an unknown name falls back to slot 1, large.
            int index = 1;
            bool isSmall = false;
            switch (mnuitem.Name)
            {
                case "ctxImageMenu4l":
                    index = 4;
                    isSmall = false;
                    break;
                case "ctxImageMenu3l":
                    index = 3;
                    isSmall = false;
                    break;
                case "ctxImageMenu2l":
                    index = 2;
                    isSmall = false;
                    break;
                case "ctxImageMenu1l":
                    index = 1;
                    isSmall = false;
                    break;
                case "ctxImageMenu4s":
                    index = 4;
                    isSmall = true;
                    break;
                case "ctxImageMenu3s":
                    index = 3;
                    isSmall = true;
                    break;
                case "ctxImageMenu2s":
                    index = 2;
                    isSmall = true;
                    break;
                case "ctxImageMenu1s":
                    index = 1;
                    isSmall = true;
                    break;
                default:
                    break;
            }

            openLargeImage(index, isQuoted, isSmall);
        }

        /// <summary>
        /// 添付画像の拡大表示
        /// </summary>
        /// <param name="index"></param>
        private void openLargeImage(int index, Boolean isQuoted, Boolean isSmall)
        {
            string url = null;
            // The target row is found again from the stored selection, since this runs from a menu
            // outside the list.
            ItemContent targetContent = itemContentsControll.getItemContentByIndex(
            itemContentsControll.getTargetIndex(selectedTweetId, selectedInstance));

            switch (index)
            {
                case 1:
                    url = isQuoted ? targetContent.QuotedImageUrl1 : targetContent.ImageUrl1;
                    break;
                case 2:
                    url = isQuoted ? targetContent.QuotedImageUrl2 : targetContent.ImageUrl2;
                    break;
                case 3:
                    url = isQuoted ? targetContent.QuotedImageUrl3 : targetContent.ImageUrl3;
                    break;
                case 4:
                    url = isQuoted ? targetContent.QuotedImageUrl4 : targetContent.ImageUrl4;
                    break;
                default:
                    break;
            }

            // Small reloads the image at list width into the matching AttachImage slot; large
            // opens the full URL in a modal ImageView.
            if (isSmall)
            {
                ImageUrl urlconv = new ImageUrl();
                // Same width rule as displayTweet: (windowWidth - 24) * IMAGE_RATIO / 100.
                double width = (windowWidth - 24) * Properties.Settings.Default.IMAGE_RATIO / 100;
                var img = urlconv.getImage(url, width, algo, null);
                switch (index)
                {
                    case 1:
                        targetContent.AttachImage1 = img;
                        break;
                    case 2:
                        targetContent.AttachImage2 = img;
                        break;
                    case 3:
                        targetContent.AttachImage3 = img;
                        break;
                    case 4:
                        targetContent.AttachImage4 = img;
                        break;
                    default:
                        break;
                }
            }
            else
            {
                // A slot without a URL opens no viewer.
                if (!String.IsNullOrWhiteSpace(url))
                {
                    ImageView imgview = new ImageView(url);
                    imgview.ShowDialog();
                }
            }
        }

        private void quotedMouseRightClickOnText(object sender, MouseButtonEventArgs e)
        {
            // Quoted and user-information controls pass their inner sender on, so the shared
            // handlers receive the TextBox or ContextMenu they expect.
            Object parent = ((Quoted)sender).sender;
            txtTweet_PreviewMouseRightButtonDown(parent, e);
        }

        private void quoted_cxm_Opened(object sender, RoutedEventArgs e)
        {
            Object parent = ((Quoted)sender).sender;
            cxm_Opened(parent, e);
        }

        private void quoted_ctxUserIcon_Opened(object sender, RoutedEventArgs e)
        {
            Object parent = ((Quoted)sender).sender;
            setUserIconContextHeader(parent, e, false, true);
        }

        private void quoted_MenuUserIcon_Click(object sender, RoutedEventArgs e)
        {
            log4net.Debug("quoted_MenuUserIcon_Click");
            displayUserTimeline(false, true);
        }

        private void quoted_MenuItem_Click(object sender, RoutedEventArgs e)
        {
            clickLargeImageMenuItem(sender, e, true);
        }

        /// <summary>
        /// リツイートメニューの展開時
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void userinfo_RetweetIcon_Opened(object sender, RoutedEventArgs e)
        {
            Object parent = ((UserInformation)sender).sender;
            ctxRetweetIcon_Opened(parent, e);
        }

        /// <summary>
        /// お気に入りメニューの展開時
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void userinfo_FavoriteIcon_Opened(object sender, RoutedEventArgs e)
        {
            Object parent = ((UserInformation)sender).sender;
            ctxFavoriteIcon_Opened(parent, e);
        }

        /// <summary>
        /// ユーザーメニューの展開時
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void userinfo_UserIcon_Opened(object sender, RoutedEventArgs e)
        {
            Object parent = ((UserInformation)sender).sender;
            ctxUserIcon_Opened(parent, e);
        }

        private void userinfo_RetweetUserIcon_Opened(object sender, RoutedEventArgs e)
        {
            Object parent = ((UserInformation)sender).sender;
            ctxRetweetUserIcon_Opened(parent, e);
        }

        private void userinfo_ContextMenuOpening(object sender, RoutedEventArgs e)
        {
            // Marking the event handled suppresses the user-info context menu while the user
            // timeline is shown.
            if(TweetMode == TWEET_MODE.UserTimeline)
            {
                e.Handled = true;
            }
        }

        /// <summary>
        /// 検索ボックス表示ボタンクリック時
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnSearch_Click(object sender, RoutedEventArgs e)
        {
            log4net.Debug("btnSearch_Click");
            // The search button toggles: in search mode it returns to the timeline, and from any
            // other mode it opens the search view.
            switch (TweetMode)
            {
                case TWEET_MODE.Searching:
                    // 検索モードを解除する
                    switchMode(TWEET_MODE.Timeline);
                    break;
                case TWEET_MODE.Timeline:
                case TWEET_MODE.UserTimeline:
                    // 検索モードに変更する
                    switchMode(TWEET_MODE.Searching);
                    break;
                default:
                    break;
            }
        }

        private void switchMode(TWEET_MODE mode){
            switch (mode)
            {
                case TWEET_MODE.Searching:
                    TweetMode = TWEET_MODE.Searching;
                    // An empty search box gets the placeholder text in gray; txtSearch_GotFocus
                    // and btnGoSearch_Click both compare against that text.
                    if (String.IsNullOrEmpty(txtSearch.Text))
                    {
                        txtSearch.Text = Properties.Resources.TextSearchDescription;
                        txtSearch.Foreground = System.Windows.Media.Brushes.Gray;
                    }
                    bdrSearch.Visibility = Visibility.Visible;
                    btnBackUserInfo.Visibility = Visibility.Hidden;
                    // Tab indexes match the TWEET_MODE values: 0 timeline, 1 search, 2 user
                    // timeline.
                    tabListView.SelectedIndex = 1;
                    break;
                case TWEET_MODE.Timeline:
                    TweetMode = TWEET_MODE.Timeline;
                    bdrSearch.Visibility = Visibility.Hidden;
                    btnBackUserInfo.Visibility = Visibility.Hidden;
                    tabListView.SelectedIndex = 0;
                    break;
                case TWEET_MODE.UserTimeline:
                    TweetMode = TWEET_MODE.UserTimeline;
                    bdrSearch.Visibility = Visibility.Hidden;
                    btnBackUserInfo.Visibility = Visibility.Visible;
                    tabListView.SelectedIndex = 2;
                    break;
                default:
                    break;

            }
            // Later lookups and inserts in itemContentsControll use the index of the mode just
            // chosen.
            itemContentsControll.setMode((int)mode);
        }

        /// <summary>
        /// 検索開始
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnGoSearch_Click(object sender, RoutedEventArgs e)
        {
            log4net.Debug("btnGoSearch_Click");

            // The keyword is taken even if no search starts, so a later Searching tick uses it.
            keyword = txtSearch.Text;

            // No search starts while one is marked busy, when the text is blank, or when the box
            // still shows the placeholder.
            if (!this.inProgress[TWEET_MODE.Searching] &&
                !String.IsNullOrWhiteSpace(keyword) &&
                !keyword.Equals(Properties.Resources.TextSearchDescription))
            {
                // The old results are cleared, then the search timer is forced to fire once right
                // away.
                ItemContentList[1].Clear();
                // タイマー設定変更
                UpdateTimer(TWEET_MODE.Searching, true);

                log4net.DebugFormat("Search Start: keyword={0}", txtSearch.Text);
            }
        }

        /// <summary>
        /// 検索ボックスを閉じるボタン
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnBackSearch_Click(object sender, RoutedEventArgs e)
        {
            log4net.Debug("btnBackSearch_Click");
            switchMode(TWEET_MODE.Timeline);
        }

        private void txtSearch_GotFocus(object sender, RoutedEventArgs e)
        {
            log4net.Debug("txtSearch_GotFocus");
            if (txtSearch.Text.Equals(Properties.Resources.TextSearchDescription))
            {
                txtSearch.Text = "";
                txtSearch.Foreground = System.Windows.Media.Brushes.Black;
            }
        }

        /// <summary>
        /// 検索ボックス キー押下時の処理
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void txtSearch_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                // Enter runs the search button's handler; it ignores its arguments, so nulls are
                // passed.
                btnGoSearch_Click(null, null);
            }
        }

        /// <summary>
        /// ユーザーメニューの展開時
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ctxUserIcon_Opened(object sender, RoutedEventArgs e)
        {
            setUserIconContextHeader(sender, e, false, false);
        }

        private void ctxRetweetUserIcon_Opened(object sender, RoutedEventArgs e)
        {
            setUserIconContextHeader(sender, e, true, false);
        }

        private void setUserIconContextHeader(object sender, RoutedEventArgs e, Boolean isRetweet, Boolean isQuoted)
        {
            // The header is filled only when the selected row is found in the current collection;
            // otherwise the menu keeps its previous header.
            ItemContent targetContent = itemContentsControll.getItemContentByIndex(
            itemContentsControll.getTargetIndex(selectedTweetId, selectedInstance));

            if (targetContent != null)
            {
                // Retweet takes priority over quoted; when neither is set, the author's name is
                // used.
                string userName = isRetweet ? targetContent.RetweetUserName
                    : isQuoted ? targetContent.QuotedUserName : targetContent.UserName;
                ((MenuItem)((ContextMenu)sender).Items[0]).Header = string.Format(Properties.Resources.lblViewTimeLine, userName);
            }
            System.Console.WriteLine("setUserIconContextHeader: ic={0}, id={1}, ins={2}", (targetContent == null ? "null" : ""), selectedTweetId, selectedInstance);
        }

        /// <summary>
        /// UserIconのコンテキストメニュー
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void MenuRetweetUserIcon_Click(object sender, RoutedEventArgs e)
        {
            log4net.Debug("MenuRetweetUserIcon_Click");
            displayUserTimeline(true, false);
        }

        /// <summary>
        /// UserIconのコンテキストメニュー
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void MenuUserIcon_Click(object sender, RoutedEventArgs e)
        {
            log4net.Debug("MenuUserIcon_Click");
            displayUserTimeline(false, false);
        }

        private void ctxUserIcon_Click(object sender, RoutedEventArgs e)
        {
            log4net.Debug("ctxUserIcon_Click");
            changeModeToUserTimeline();
        }

        private void displayUserTimeline(Boolean isRetweet, Boolean isQuoted)
        {
            // Lookup happens in the collection of the mode the click came from, before switchMode
            // changes it.
            itemContentsControll.setMode((int)TweetMode);
            ItemContent targetContent = itemContentsControll.getItemContentByTweetId(selectedTweetId, selectedInstance);
            InstanceManager im = new InstanceManager();
            // Both account kinds turn the chosen user id into the keyword the same way; an unknown
            // kind leaves the previous keyword.
            switch(im.getKind(selectedInstance))
            {
                case AccountItems.INSTANCE_KIND.TWITTER:
                    keyword = isRetweet ? targetContent.RetweetUserId.ToString() :
                    isQuoted ? targetContent.QuotedUserId.ToString() : targetContent.UserId.ToString();
                    break;
                case AccountItems.INSTANCE_KIND.MASTODON:
                    keyword = isRetweet ? targetContent.RetweetUserId.ToString() :
                    isQuoted ? targetContent.QuotedUserId.ToString() : targetContent.UserId.ToString();
                    break;
            }               
            // Switching mode forces the user-timeline timer to fire, and that tick fetches with
            // this keyword for selectedInstance.
            changeModeToUserTimeline();
        }

        private void changeModeToUserTimeline()
        {
            // Clears the old user timeline and profile panel first, so only the new user's items
            // appear.
            ItemContentList[2].Clear();
            clearUserInformation();
            // 検索モードに変更する
            switchMode(TWEET_MODE.UserTimeline);

            // タイマー設定変更
            UpdateTimer(TWEET_MODE.UserTimeline, true);
        }

        /// <summary>
        /// ユーザー情報のURLをクリックしたときにブラウザを開く
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void hypUserInfoUrl_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // The profile URL is opened with the shell's default handler; a failure is only
                // logged.
                Process.Start(hypUserInfoUrl.Text);
            }
            catch (Exception ex)
            {
                log4net.Warn(ex.Message, ex);
            }
        }

        /// <summary>
        /// リツイートメニューの展開時
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ctxRetweetIcon_Opened(object sender, RoutedEventArgs e)
        {
            // The row is looked up from the stored selection; IsRetweeted is nullable, and .Value
            // needs it to hold a value.
            bool isDone = itemContentsControll.getItemContentByIndex(
                itemContentsControll.getTargetIndex(selectedTweetId, selectedInstance)).IsRetweeted.Value;
            InstanceManager im = new InstanceManager();
            MenuItem mnuitem = (MenuItem)((ContextMenu)sender).Items[0];
            switch (im.getKind(selectedInstance))
            {
                case AccountItems.INSTANCE_KIND.TWITTER:
                    mnuitem.Header = (isDone ? Properties.Resources.lblCancelRetweet : Properties.Resources.lblDoRetweet);
                    mnuitem.Icon = getIcon( isDone ? ICON_TYPE.CTX_RETWEET_CANCEL : ICON_TYPE.CTX_RETWEET);
                    break;
                // MASTODON accounts use the boost wording; both kinds use the same icons.
                case AccountItems.INSTANCE_KIND.MASTODON: 
                    mnuitem.Header = (isDone ? Properties.Resources.lblCancelBoost : Properties.Resources.lblDoBoost);
                    mnuitem.Icon = getIcon(isDone ? ICON_TYPE.CTX_RETWEET_CANCEL : ICON_TYPE.CTX_RETWEET);
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// お気に入りメニューの展開時
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ctxFavoriteIcon_Opened(object sender, RoutedEventArgs e)
        {
            bool isDone = itemContentsControll.getItemContentByIndex(
                itemContentsControll.getTargetIndex(selectedTweetId,selectedInstance)).IsFavorited.Value;
            InstanceManager im = new InstanceManager();
            MenuItem mnuitem = (MenuItem)((ContextMenu)sender).Items[0];
            switch (im.getKind(selectedInstance))
            {
                case AccountItems.INSTANCE_KIND.TWITTER:
                    mnuitem.Header = (isDone ? Properties.Resources.lblCancelFavorite : Properties.Resources.lblDoFavorite);
                    mnuitem.Icon = getIcon(isDone ? ICON_TYPE.CTX_FAVORITE_CANCEL : ICON_TYPE.CTX_FAVORITE);
                    break;
                case AccountItems.INSTANCE_KIND.MASTODON:
                    mnuitem.Header = (isDone ? Properties.Resources.lblCancelFavorite : Properties.Resources.lblDoFavorite);
                    mnuitem.Icon = getIcon(isDone ? ICON_TYPE.CTX_FAVORITE_CANCEL : ICON_TYPE.CTX_FAVORITE);
                    break;
                default:
                    break;

            }
        }

        /// <summary>
        /// リツイートメニューのクリック時
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void MenuRetweetIcon_Click(object sender, RoutedEventArgs e)
        {
            log4net.Debug("MenuRetweetIcon_Click");
            // The row must be found: a missing row makes the property reads below fail.
            ItemContent item = itemContentsControll.getItemContentByIndex(
                itemContentsControll.getTargetIndex(selectedTweetId,selectedInstance));
            InstanceManager im = new InstanceManager();

            // The current state, id and account are captured on the UI thread before the background
            // task starts.
            bool isDone = item.IsRetweeted.Value;
            long tweetId = item.TweetId;
            int instance = selectedInstance;

            TweetBase.TweetedStatus status = TweetBase.TweetedStatus.NOAUTH;

            // The async lambda's task is started and never awaited, so the click handler returns
            // at once and errors inside it are not seen here.
            System.Threading.Tasks.Task.Factory.StartNew(async () =>
            {
                // TWITTER calls run synchronously in the task; MASTODON calls are awaited.
                switch (im.getKind(instance))
                {
                    case AccountItems.INSTANCE_KIND.TWITTER:
                        TweetPost post = new TweetPost(instance);
                        if (isDone)
                        {
                            status = post.unretweetTweet(tweetId);
                        }
                        else
                        {
                            status = post.retweetTweet(tweetId);
                        }
                        break;
                    case AccountItems.INSTANCE_KIND.MASTODON:
                        TootPost toot = new TootPost(instance);
                        if (isDone)
                        {
                            status = await toot.unretweetTweet(tweetId);
                        }
                        else
                        {
                            status = await toot.retweetTweet(tweetId);
                        }
                        break;
                    default:
                        break;
                }
                // The row changes only after ONLINE, flipping to the opposite of the captured
                // state; any other status leaves it as it was, with no message.
                if (status.Equals(TweetBase.TweetedStatus.ONLINE))
                {
                    Dispatcher.Invoke(new UpdateRetweetStatus(updateRetweetStatus), tweetId, instance, !isDone);
                }
            });
        }

        /// <summary>
        /// お気に入りメニューのクリック時
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void MenuFavoriteIcon_Click(object sender, RoutedEventArgs e)
        {
            log4net.Debug("MenuFavoriteIcon_Click");
            ItemContent item = itemContentsControll.getItemContentByIndex(
                itemContentsControll.getTargetIndex(selectedTweetId, selectedInstance));
            InstanceManager im = new InstanceManager();

            // Same flow as the retweet click: state, id and account are captured on the UI thread
            // before the task starts.
            bool isDone = item.IsFavorited.Value;
            long tweetId = item.TweetId;
            int instance = selectedInstance;

            TweetBase.TweetedStatus status = TweetBase.TweetedStatus.NOAUTH;

            // The task is started and not awaited; the row updates only on an ONLINE result.
            System.Threading.Tasks.Task.Factory.StartNew(async () =>
            {
                switch (im.getKind(instance))
                {
                    case AccountItems.INSTANCE_KIND.TWITTER:
                        TweetPost post = new TweetPost(instance);
                        if (isDone)
                        {
                            status = post.unfavoriteTweet(tweetId);
                        }
                        else
                        {
                            status = post.favoriteTweet(tweetId);
                        }
                        break;
                    case AccountItems.INSTANCE_KIND.MASTODON:
                        TootPost toot = new TootPost(instance);
                        if (isDone)
                        {
                            status = await toot.unfavoriteTweet(tweetId);
                        }
                        else
                        {
                            status = await toot.favoriteTweet(tweetId);
                        }
                        break;
                    default:
                        break;
                }
                if (status.Equals(TweetBase.TweetedStatus.ONLINE))
                {
                    Dispatcher.Invoke(new UpdateFavoriteStatus(updateFavoriteStatus), tweetId, instance, !isDone);
                }
            });
        }

        /// <summary>
        /// Selects which context-menu icon getIcon loads.
        /// </summary>
        private enum ICON_TYPE
        {
            CTX_RETWEET = 0,
            CTX_RETWEET_CANCEL,
            CTX_FAVORITE,
            CTX_FAVORITE_CANCEL
        }

        /// <summary>
        /// 画像シートから各アイコンを取得する
        /// </summary>
        /// <param name="type"></param>
        /// <returns></returns>
        private System.Windows.Controls.Image getIcon(ICON_TYPE type)
        {
            // Each type maps to a PNG under an icons folder; the path is joined to the process's
            // current directory, not the executable's folder.
            string iconfile = null;

            switch (type)
            {
                case ICON_TYPE.CTX_FAVORITE:
                    iconfile = "\\icons\\ctxFavorite.png";
                    break;
                case ICON_TYPE.CTX_FAVORITE_CANCEL:
                    iconfile = "\\icons\\ctxFavoriteCancel.png";
                    break;
                case ICON_TYPE.CTX_RETWEET:
                    iconfile = "\\icons\\ctxRetweet.png";
                    break;
                case ICON_TYPE.CTX_RETWEET_CANCEL:
                    iconfile = "\\icons\\ctxRetweetCancel.png";
                    break;
                default:
                    break;
            }
            log4net.DebugFormat("getIcon: filename={0}", iconfile);

            System.Windows.Controls.Image img;
            if (iconfile != null)
            {
                try
                {
                    img = new System.Windows.Controls.Image();
                    // The BitmapImage is built from an absolute file URI made from that directory.
                    img.Source = new System.Windows.Media.Imaging.BitmapImage(new Uri(System.IO.Directory.GetCurrentDirectory() + iconfile));
                }
                catch (Exception e)
                {
                    log4net.Warn(e.Message);
                    // A load failure is logged and gives a null icon, so the menu item shows no
                    // image.
                    img = null;
                }
            }
            else
            {
                return null;
            }


            return img;
        }

        private bool isDummyData()
        {
            return false;
        }
    }
}
