/*
 * Holds the display state of one timeline item as a WPF binding source, built from a TweetBase.
 * The constructor seeds colours, font sizes and layout from application settings. addItem then
 * copies the tweet's fields and computes the relative post time. The set*Image methods fill the
 * user icon and the first free slot of four attached-image slots as bitmaps become available.
 * Layout state is stored as strings that XAML can bind directly, such as Visibility names and
 * Thickness values, and bool wrappers convert to and from them. Setters raise PropertyChanged for
 * their own name and for computed properties that depend on them, so derived margins, icons and
 * count visibilities refresh too.
 */
using log4net;
using System;
using System.ComponentModel;
using System.IO;
using System.Reflection;
using System.Windows.Media.Imaging;

namespace MicroTwit
{
    internal class ItemContent : INotifyPropertyChanged
    {
        private MainWindow wndMain;

        /// <summary>
        /// Thickness strings in left, top, right, bottom order: BORDER_UNDER draws a 1-unit rule
        /// along the bottom, and BORDER_CHAIN draws a 2-unit edge on the right.
        /// </summary>
        private const string BORDER_NONE = "0 0 0 0";
        private const string BORDER_UNDER = "0 0 0 1";
        private const string BORDER_CHAIN = "0 0 2 0";

        /// <summary>
        /// Visibility names that WPF converts from strings; UI_HIDDEN holds the same text as
        /// UI_COLLAPPSED, so either one removes the element from layout.
        /// </summary>
        private const string UI_COLLAPPSED = "Collapsed";
        private const string UI_HIDDEN = "Collapsed";
        private const string UI_VISIBLE = "Visible";

        /// <summary>
        /// Margins selected by BORDER_CHAIN_MARGIN; only the bottom value differs: 0 for normal, 5
        /// for expanded and 9 for contracted.
        /// </summary>
        private const string BORDER_MARGIN_NORMAL = "0,0,3,0";
        private const string BORDER_MARGIN_EXPANDED = "0,0,3,5";
        private const string BORDER_MARGIN_CONTRACTED = "0,0,3,9";

        /// <summary>
        /// Selects which pair of icon files getIcon chooses between.
        /// </summary>
        private enum ICON_TYPE
        {
            RETWEET, FAVORITE
        };

        private String _Message;
        private BitmapImage _UserIcon;
        private String _TweetTime;
        /// <summary>
        /// Nullable backing values; the RetweetCount and FavoriteCount getters report null as 0.
        /// </summary>
        private int? _RetweetCount;
        private int? _FavoriteCount;
        private String _TweetBorder;
        private String _TweetChain;
        private String _ExpandVisibility;
        private String _ContractVisibility;
        private String _ListItemVisibility;
        private BitmapImage _AttachImage1;
        private BitmapImage _AttachImage2;
        private BitmapImage _AttachImage3;
        private BitmapImage _AttachImage4;
        private BitmapImage _QuotedAttachImage1;
        private BitmapImage _QuotedAttachImage2;
        private BitmapImage _QuotedAttachImage3;
        private BitmapImage _QuotedAttachImage4;
        private String _StackImageHead;
        private String _StackImageLine;
        /// <summary>
        /// Non-nullable backing flags; the bool? setters store null as false, so the getters never
        /// return null.
        /// </summary>
        private bool _IsRetweeted;
        private bool _IsFavorited;
        private bool _IsSensitive;
        private String _TextBgColor;
        private String _TextColor;
        private String _TweetFontSize;
        private String _UserIconSize;
        private String _UserNameFontSize;
        private String _ScreenNameFontSize;
        private String _TweetTimeFontSize;
        private String _RetweetFontSize;
        private String _RetweetIconSize;
        private String _RetweetedFontSize;
        private String _RetweetedIconSize;
        private String _FavoritedFontSize;
        private String _FavoritedIconSize;
        private BitmapImage _QuotedUserIcon;
        /// <summary>
        /// These auto-properties raise no PropertyChanged, so a binding only sees the value present
        /// when it evaluates.
        /// </summary>
        public int Instance { get; set; }
        public String UserName { get; set; }
        public String ScreenName { get; set; }
        public long? UserId { get; set; }
        public DateTimeOffset TweetTimeOrg { get; set; }
        public long TweetId { get; set; } // ID of this tweet

        public String UserIconUrl { get; set; }
        public String RetweetUserName { get; set; }
        public long? RetweetUserId { get; set; }
        /// <summary>
        /// Marks the item as a retweet: addItem copies the retweeting user only when this is true,
        /// and RetweetIconVisibility depends on it. IsRetweeted is separate and only picks the icon
        /// image.
        /// </summary>
        public bool Retweeted { get; set; }

        /// <summary>
        /// Computed from Retweeted, which raises no change notification, so this is read once per
        /// binding evaluation.
        /// </summary>
        public String RetweetIconVisibility
        {
            get
            {
                return (this.Retweeted == false) ? UI_COLLAPPSED : UI_VISIBLE;
            }
        }

        public String RetweetedCountVisibility
        {
            get
            {
                // RetweetCount never returns null, so this only tests for a count above zero.
                return (this.RetweetCount > 0) ? UI_VISIBLE : UI_COLLAPPSED;
            }
        }

        public String FavoritedCountVisibility
        {
            get
            {
                // Refreshed through the FavoriteCount setter's extra notification; the getter maps
                // null to 0, so a missing count hides the number.
                return (this.FavoriteCount > 0) ? UI_VISIBLE : UI_COLLAPPSED;
            }
        }

        /// <summary>
        /// Exposed as bool? so nullable source values can be assigned directly. The setter notifies
        /// RetweetedIcon rather than IsRetweeted, because the image is what the view shows.
        /// </summary>
        public bool? IsRetweeted
        {
            get { return this._IsRetweeted; }
            set { this._IsRetweeted = value ?? false; OnPropertyChanged("RetweetedIcon"); }
        }

        public bool? IsFavorited
        {
            get { return this._IsFavorited; }
            set { this._IsFavorited = value ?? false; OnPropertyChanged("FavoritedIcon"); }
        }

        public bool? IsSensitive
        {
            get { return this._IsSensitive; }
            // Unlike the other two flags, this setter raises no notification.
            set { this._IsSensitive = value ?? false; }
        }
        public String ToolTip
        {
            get
            {
                // Two-line tooltip: the display name, then the screen name.
                return $"{UserName}\n{ScreenName}";
            }
        }
        public String ImageUrl1 { get; set; }
        public String ImageUrl2 { get; set; }
        public String ImageUrl3 { get; set; }
        public String ImageUrl4 { get; set; }

        public String ToolTipTime
        {
            get
            {
                // Converts the stored offset to local time and formats it with the current
                // culture's default pattern.
                return TweetTimeOrg.ToLocalTime().ToString();
            }
        }
        public long? InReplyToStatusId { get; set; }

        public bool IsDrawBorder
        {
            // Any TweetBorder other than all zeros counts as drawn, including strings assigned
            // directly; setting true always selects the bottom rule.
            get { return this.TweetBorder != BORDER_NONE; }
            set { this.TweetBorder = value ? BORDER_UNDER : BORDER_NONE; }
        }

        public bool IsDrawChain
        {
            // Same scheme as IsDrawBorder, but true selects the 2-unit right edge.
            get { return this.TweetChain != BORDER_NONE; }
            set { this.TweetChain = value ? BORDER_CHAIN : BORDER_NONE; }
        }

        public bool IsExpanded
        {
            // IsExpanded and IsContracted are independent and can both be true;
            // BORDER_CHAIN_MARGIN then gives precedence to expanded.
            get { return this.ExpandVisibility == UI_VISIBLE; }
            set { this.ExpandVisibility = value ? UI_VISIBLE : UI_COLLAPPSED; }
        }

        public bool IsContracted
        {
            get { return this.ContractVisibility == UI_VISIBLE; }
            set { this.ContractVisibility = value ? UI_VISIBLE : UI_COLLAPPSED; }
        }

        public bool IsListItemVisible
        {
            get { return this.ListItemVisibility == UI_VISIBLE; }
            set { this.ListItemVisibility = value ? UI_VISIBLE : UI_COLLAPPSED; }
        }

        /// <summary>
        /// The quoted-tweet fields are filled by addItem only when the source reports a quote;
        /// otherwise they keep their earlier values, which are null on a new item.
        /// </summary>
        public bool Quoted { get; set; }
        public String QuotedText { get; set; }
        public long? QuotedUserId { get; set; }
        public String QuotedUserName { get; set; }
        public String QuotedScreenName { get; set; }
        public String QuotedVisibility
        {
            get
            {
                return (this.Quoted == false) ? UI_COLLAPPSED : UI_VISIBLE;
            }
        }
        public String QuotedImageUrl1 { get; set; }
        public String QuotedImageUrl2 { get; set; }
        public String QuotedImageUrl3 { get; set; }
        public String QuotedImageUrl4 { get; set; }
        public String QuotedToolTip
        {
            get
            {
                return $"{QuotedUserName}\n{QuotedScreenName}";
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// Logger named after this class; used by getIcon for the chosen file name and for load
        /// failures.
        /// </summary>
        private ILog log4net = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        protected void OnPropertyChanged(String name)
        {
            // Skips raising the event when no handler is attached.
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(name));
            }
        }

        #region ConstructorInformation
        //-------------------------------------------------------------------
        internal ItemContent(MainWindow wndMain)
        {
            this.wndMain = wndMain;

            // Initialize attached images.
            this.AttachImage1 = null;
            // Assigning through the properties raises PropertyChanged, but no handler can be
            // attached yet while the constructor runs.
            this.AttachImage2 = null;
            this.AttachImage3 = null;
            this.AttachImage4 = null;

            // Initialize quoted attached images.
            this.QuotedAttachImage1 = null;
            this.QuotedAttachImage2 = null;
            this.QuotedAttachImage3 = null;
            this.QuotedAttachImage4 = null;

            // Set Text stacked images.
            this.StackImageHead = Properties.Settings.Default.StackImageHead;
            this.StackImageLine = Properties.Settings.Default.StackImageLine;

            // Item color.
            this.TextBgColor = Properties.Settings.Default.COLOR_WINDOW_BACK;

            // Item font information.
            this.TextColor = Properties.Settings.Default.COLOR_TEXT;
            // Sizes stay as the setting strings and are handed to the bindings unconverted.
            this.TweetFontSize = Properties.Settings.Default.TWEET_FONT_SIZE;
            this.UserIconSize = Properties.Settings.Default.USER_ICON_SIZE;
            this.UserNameFontSize = Properties.Settings.Default.USER_NAME_FONT_SIZE;
            this.ScreenNameFontSize = Properties.Settings.Default.SCREENNAME_FONT_SIZE;
            this.TweetTimeFontSize = Properties.Settings.Default.TWEET_TIME_FONT_SIZE;
            this.RetweetFontSize = Properties.Settings.Default.RETWEET_USER_FONT_SIZE;
            this.RetweetIconSize = Properties.Settings.Default.RETWEET_USER_ICON_SIZE;
            this.RetweetedFontSize = Properties.Settings.Default.RETWEETED_USER_FONT_SIZE;
            this.RetweetedIconSize = Properties.Settings.Default.RETWEETED_USER_ICON_SIZE;
            this.FavoritedFontSize = Properties.Settings.Default.FAVORITED_USER_FONT_SIZE;
            this.FavoritedIconSize = Properties.Settings.Default.FAVORITED_USER_ICON_SIZE;

            // Item style
            this.TweetBorder = BORDER_UNDER;
            this.TweetChain = BORDER_NONE;
            this.IsContracted = false;
            this.IsExpanded = false;
            this.ListItemVisibility = UI_VISIBLE;
            this.Quoted = false;
        }

        /*
         * Settings Attached Image's BitmapImage
         */
        internal void setAttachImage(String url, BitmapImage image)
        {
            // A null image is ignored, so a failed load leaves the slot free for the next one.
            if (image == null)
            {
                return;
            }

            // Fills the first empty slot and stores the URL under the same index. For example,
            // with slots 1 and 2 taken, the next call fills slot 3. A fifth image is dropped. If a
            // slot is later set back to null, that slot is filled next.
            if (this.AttachImage1 == null)
            {
                this.AttachImage1 = image;
                this.ImageUrl1 = url;
            }
            else if (this.AttachImage2 == null)
            {
                this.AttachImage2 = image;
                this.ImageUrl2 = url;
            }
            else if (this.AttachImage3 == null)
            {
                this.AttachImage3 = image;
                this.ImageUrl3 = url;
            }
            else if (this.AttachImage4 == null)
            {
                this.AttachImage4 = image;
                this.ImageUrl4 = url;
            }
        }
        internal void setQuotedAttachImage(String url, BitmapImage image)
        {
            // Same first-free-slot scheme as setAttachImage, applied to the quoted tweet's four
            // slots.
            if (image == null)
            {
                return;
            }

            if (this.QuotedAttachImage1 == null)
            {
                this.QuotedAttachImage1 = image;
                this.QuotedImageUrl1 = url;
            }
            else if (this.QuotedAttachImage2 == null)
            {
                this.QuotedAttachImage2 = image;
                this.QuotedImageUrl2 = url;
            }
            else if (this.QuotedAttachImage3 == null)
            {
                this.QuotedAttachImage3 = image;
                this.QuotedImageUrl3 = url;
            }
            else if (this.QuotedAttachImage4 == null)
            {
                this.QuotedAttachImage4 = image;
                this.QuotedImageUrl4 = url;
            }
        }

        internal void setUserIconImage(BitmapImage image)
        {
            // Null leaves the current icon in place instead of clearing it.
            if (image == null)
            {
                return;
            }
            this.UserIcon = image;
        }

        internal void setQuotedUserIconImage(BitmapImage image)
        {
            if (image == null)
            {
                return;
            }
            this.QuotedUserIcon = image;
        }

        /*
         * Get Retweeted/Favorited icon
         * 
         * Param     : ICON_TYPE type -> Retweet or Favorited
         *             bool flag      -> True / False 
         * Return    : BitmapImage Object
         * Exception : 
         */
        private BitmapImage getIcon(ICON_TYPE type, bool flag)
        {
            // Chooses the filled variant of the icon when flag is true and the plain variant when
            // it is false. RetweetedIcon and FavoritedIcon call this on every read, so each read
            // builds a new BitmapImage.
            String filename = null;

            switch (type)
            {
                case ICON_TYPE.RETWEET:
                    filename = (flag) ? @"\icons\retweeted.png" : @"\icons\retweet.png";
                    break;
                case ICON_TYPE.FAVORITE:
                    filename = (flag) ? @"\icons\favorited.png" : @"\icons\favorite.png";
                    break;
            }

            log4net.DebugFormat("getIcon: filename={0}", filename);

            if (filename != null)
            {
                try
                {
                    // The path is built from the process's current working directory, not the
                    // executable's folder, so the icons resolve only when the process runs from
                    // the directory that contains icons.
                    BitmapImage ret_img = new BitmapImage(new Uri(
                        Directory.GetCurrentDirectory() + filename));

                    return ret_img;
                }
                catch (Exception ex)
                {
                    // A load failure is logged as a warning and yields null, so the bound image
                    // shows nothing instead of throwing into the binding.
                    log4net.Warn(ex.Message);
                    return null;
                }
            }

            // Reached only if type is neither of the two enum values.
            return null;
        }

        /*
         * Settlement of the posting date-and-time
         */
        internal void setTweetTime(DateTimeOffset offset)
        {
            // DateTime.Now is converted to a DateTimeOffset with the local offset before
            // subtracting, so the span is absolute elapsed time. The text is a snapshot and
            // changes only when this method is called again.
            TimeSpan ts = DateTime.Now - offset;
            this.TweetTime = timspanToString(ts);
        }
        /// <summary>
        /// Reports only the largest unit that is above zero, truncated. For example, 1 day 5 hours
        /// gives "1d", 2 hours 59 minutes gives "2h", and 45 seconds gives "45s". A span with no
        /// positive day, hour or minute part falls through to the seconds branch.
        /// </summary>
        private String timspanToString(TimeSpan ts)
        {
            String ret = "";
            if (ts.Days > 0)
            {
                ret = String.Format("{0}d", ts.Days);
            }
            else if (ts.Hours > 0)
            {
                ret = String.Format("{0}h", ts.Hours);
            }
            else if (ts.Minutes > 0)
            {
                ret = String.Format("{0}m", ts.Minutes);
            }
            else
            {
                ret = String.Format("{0}s", ts.Seconds);
            }

            return ret;
        }

        /*
         * Set item values from a tweet
         */
        internal void addItem(TweetBase tg)
        {
            // Copies tweet data over the constructor defaults. The count setters also refresh
            // their visibility properties, and setTweetTime fixes the relative time as of this
            // call.
            this.Instance = tg.INSTANCE;
            this.TweetId = tg.Id;
            this.ScreenName = tg.ScreenName;
            this.UserName = tg.Name;
            this.UserId = tg.UserId;
            this.TweetTimeOrg = tg.CreatedAt;
            setTweetTime(tg.CreatedAt);
            this.Message = tg.Text;
            this.UserIconUrl = tg.ProfileImageUrl;
            this.Retweeted = tg.Retweeted;
            this.RetweetCount = tg.RetweetCount;
            this.FavoriteCount = tg.FavoriteCount;

            // For a non-retweet, RetweetUserName and RetweetUserId are left unchanged rather than
            // cleared.
            if (this.Retweeted == true)
            {
                this.RetweetUserName = tg.userInformation.Name;
                this.RetweetUserId = tg.userInformation.Id;
            }

            this.InReplyToStatusId = tg.InReplyToStatusId;
            // Null flags from the source become false here, and the setters refresh the retweet
            // and favorite icons.
            this.IsRetweeted = tg.IsRetweeted;
            this.IsFavorited = tg.IsFavorited;
            this.IsSensitive = tg.IsSensitive;

            // Quoted is always copied; the quoted user and text are copied only when it is true.
            this.Quoted = tg.quotedInformation.Quoted;
            if (this.Quoted == true)
            {
                this.QuotedUserId = tg.quotedInformation.UserId;
                this.QuotedText = tg.quotedInformation.Text;
                this.QuotedScreenName = tg.quotedInformation.ScreenName;
                this.QuotedUserName = tg.quotedInformation.Name;
            }
        }
        //-------------------------------------------------------------------
        #endregion

        #region Properties Members
        //-------------------------------------------------------------------
        public String Message
        {
            get { return _Message; }
            set { _Message = value; OnPropertyChanged("Message"); }
        }

        public String TweetBorder
        {
            get { return _TweetBorder; }
            set { _TweetBorder = value; OnPropertyChanged("TweetBorder"); }
        }

        public String TweetChain
        {
            get { return _TweetChain; }
            set { _TweetChain = value; OnPropertyChanged("TweetChain"); }
        }

        public String ExpandVisibility
        {
            get { return _ExpandVisibility; }
            set
            {
                _ExpandVisibility = value;
                OnPropertyChanged("ExpandVisibility");
                // BORDER_CHAIN_MARGIN is derived from this value, so it must be re-announced or
                // the margin would not update.
                OnPropertyChanged("BORDER_CHAIN_MARGIN");
            }
        }

        public String ContractVisibility
        {
            get { return _ContractVisibility; }
            set
            {
                _ContractVisibility = value;
                OnPropertyChanged("ContractVisibility");
                // Same dependency as ExpandVisibility, so the margin also updates on contract
                // changes.
                OnPropertyChanged("BORDER_CHAIN_MARGIN");
            }
        }

        public String ListItemVisibility
        {
            get { return _ListItemVisibility; }
            set { _ListItemVisibility = value; OnPropertyChanged("ListItemVisibility"); }
        }

        /// <summary>
        /// Checked in order expanded, contracted, normal. For example, with both flags true the
        /// result is "0,0,3,5". Uses comma-separated Thickness text.
        /// </summary>
        public String BORDER_CHAIN_MARGIN
        {
            get
            {
                if (this.IsExpanded == true)
                {
                    return BORDER_MARGIN_EXPANDED;
                }
                else if (this.IsContracted == true)
                {
                    return BORDER_MARGIN_CONTRACTED;
                }
                else
                {
                    return BORDER_MARGIN_NORMAL;
                }
            }
        }

        public BitmapImage UserIcon
        {
            get { return _UserIcon; }
            set { _UserIcon = value; OnPropertyChanged("UserIcon"); }
        }

        public String TweetTime
        {
            get { return _TweetTime; }
            set { _TweetTime = value; OnPropertyChanged("TweetTime"); }
        }

        public BitmapImage AttachImage1
        {
            get { return _AttachImage1; }
            set { _AttachImage1 = value; OnPropertyChanged("AttachImage1"); }
        }

        public BitmapImage AttachImage2
        {
            get { return _AttachImage2; }
            set { _AttachImage2 = value; OnPropertyChanged("AttachImage2"); }
        }

        public BitmapImage AttachImage3
        {
            get { return _AttachImage3; }
            set { _AttachImage3 = value; OnPropertyChanged("AttachImage3"); }
        }

        public BitmapImage AttachImage4
        {
            get { return _AttachImage4; }
            set { _AttachImage4 = value; OnPropertyChanged("AttachImage4"); }
        }

        public String StackImageHead
        {
            get { return _StackImageHead; }
            set { _StackImageHead = value; OnPropertyChanged("StackImageHead"); }
        }

        public String StackImageLine
        {
            get { return _StackImageLine; }
            set { _StackImageLine = value; OnPropertyChanged("StackImageLine"); }
        }

        public BitmapImage RetweetedIcon
        {
            // The cast cannot fail because the IsRetweeted getter never returns null. The value
            // refreshes when the IsRetweeted setter raises "RetweetedIcon".
            get { return getIcon(ICON_TYPE.RETWEET, (bool)this.IsRetweeted); }
        }

        public BitmapImage FavoritedIcon
        {
            // Same pattern as RetweetedIcon, driven by IsFavorited.
            get { return getIcon(ICON_TYPE.FAVORITE, (bool)this.IsFavorited); }
        }

        public BitmapImage QuotedAttachImage1
        {
            get { return _QuotedAttachImage1; }
            set { _QuotedAttachImage1 = value; OnPropertyChanged("QuotedAttachImage1"); }
        }

        public BitmapImage QuotedAttachImage2
        {
            get { return _QuotedAttachImage2; }
            set { _QuotedAttachImage2 = value; OnPropertyChanged("QuotedAttachImage2"); }
        }

        public BitmapImage QuotedAttachImage3
        {
            get { return _QuotedAttachImage3; }
            set { _QuotedAttachImage3 = value; OnPropertyChanged("QuotedAttachImage3"); }
        }

        public BitmapImage QuotedAttachImage4
        {
            get { return _QuotedAttachImage4; }
            set { _QuotedAttachImage4 = value; OnPropertyChanged("QuotedAttachImage4"); }
        }

        public BitmapImage QuotedUserIcon
        {
            get { return _QuotedUserIcon; }
            set { _QuotedUserIcon = value; OnPropertyChanged("QuotedUserIcon"); }
        }

        public String TextBgColor
        {
            get { return _TextBgColor; }
            set { _TextBgColor = value; OnPropertyChanged("TextBgColor"); }
        }

        public String TextColor
        {
            get { return _TextColor; }
            set { _TextColor = value; OnPropertyChanged("TextColor"); }
        }

        public String TweetFontSize
        {
            get { return _TweetFontSize; }
            set { _TweetFontSize = value; OnPropertyChanged("TweetFontSize"); }
        }

        public String UserIconSize
        {
            get { return _UserIconSize; }
            set { _UserIconSize = value; OnPropertyChanged("UserIconSize"); }
        }

        public String UserNameFontSize
        {
            get { return _UserNameFontSize; }
            set { _UserNameFontSize = value; OnPropertyChanged("UserNameFontSize"); }
        }

        public String ScreenNameFontSize
        {
            get { return _ScreenNameFontSize; }
            set { _ScreenNameFontSize = value; OnPropertyChanged("ScreenNameFontSize"); }
        }

        public String TweetTimeFontSize
        {
            get { return _TweetTimeFontSize; }
            set { _TweetTimeFontSize = value; OnPropertyChanged("TweetTimeFontSize"); }
        }

        public String RetweetFontSize
        {
            get { return _RetweetFontSize; }
            set { _RetweetFontSize = value; OnPropertyChanged("RetweetFontSize"); }
        }

        public String RetweetIconSize
        {
            get { return _RetweetIconSize; }
            set { _RetweetIconSize = value; OnPropertyChanged("RetweetIconSize"); }
        }

        public String RetweetedFontSize
        {
            get { return _RetweetedFontSize; }
            set { _RetweetedFontSize = value; OnPropertyChanged("RetweetedFontSize"); }
        }

        public String RetweetedIconSize
        {
            get { return _RetweetedIconSize; }
            set { _RetweetedIconSize = value; OnPropertyChanged("RetweetedIconSize"); }
        }

        public String FavoritedFontSize
        {
            get { return _FavoritedFontSize; }
            set { _FavoritedFontSize = value; OnPropertyChanged("FavoritedFontSize"); }
        }

        public String FavoritedIconSize
        {
            get { return _FavoritedIconSize; }
            set { _FavoritedIconSize = value; OnPropertyChanged("FavoritedIconSize"); }
        }

        public int? RetweetCount
        {
            get
            {
                // Null is reported as 0; the setter still stores null as given.
                if (!this._RetweetCount.HasValue)
                {
                    return 0;
                }

                return _RetweetCount;
            }
            // Also notifies RetweetedCountVisibility, which is derived from this count.
            set { _RetweetCount = value; OnPropertyChanged("RetweetCount"); OnPropertyChanged("RetweetedCountVisibility"); }
        }

        public int? FavoriteCount
        {
            get
            {
                if (!this._FavoriteCount.HasValue)
                {
                    return 0;
                }

                return _FavoriteCount;
            }
            // Also notifies FavoritedCountVisibility, which is derived from this count.
            set { _FavoriteCount = value; OnPropertyChanged("FavoriteCount"); OnPropertyChanged("FavoritedCountVisibility"); }
        }
        //-------------------------------------------------------------------
        #endregion
    }
}
