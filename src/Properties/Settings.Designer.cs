namespace MicroTwit.Properties {
    
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.VisualStudio.Editors.SettingsDesigner.SettingsSingleFileGenerator", "16.0.0.0")]
    internal sealed partial class Settings : global::System.Configuration.ApplicationSettingsBase {
        
        private static Settings defaultInstance = ((Settings)(global::System.Configuration.ApplicationSettingsBase.Synchronized(new Settings())));
        
        public static Settings Default {
            get {
                return defaultInstance;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string ACCESS_TOKEN {
            get {
                return ((string)(this["ACCESS_TOKEN"]));
            }
            set {
                this["ACCESS_TOKEN"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string ACCESS_TOKEN_SECRET {
            get {
                return ((string)(this["ACCESS_TOKEN_SECRET"]));
            }
            set {
                this["ACCESS_TOKEN_SECRET"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("[]")]
        public string ACCOUNTS {
            get {
                return ((string)(this["ACCOUNTS"]));
            }
            set {
                this["ACCOUNTS"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string API_KEY {
            get {
                return ((string)(this["API_KEY"]));
            }
            set {
                this["API_KEY"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string API_SECRET {
            get {
                return ((string)(this["API_SECRET"]));
            }
            set {
                this["API_SECRET"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("MicroTwit")]
        public string APPNAME {
            get {
                return ((string)(this["APPNAME"]));
            }
            set {
                this["APPNAME"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("https://microtwit.example/")]
        public string APPURL {
            get {
                return ((string)(this["APPURL"]));
            }
            set {
                this["APPURL"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("86400")]
        public int CACHE_EXPIRE_SECONDS {
            get {
                return ((int)(this["CACHE_EXPIRE_SECONDS"]));
            }
            set {
                this["CACHE_EXPIRE_SECONDS"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("16")]
        public double CAPTION_CLOSE_SIZE {
            get {
                return ((double)(this["CAPTION_CLOSE_SIZE"]));
            }
            set {
                this["CAPTION_CLOSE_SIZE"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool CAPTION_HIDE {
            get {
                return ((bool)(this["CAPTION_HIDE"]));
            }
            set {
                this["CAPTION_HIDE"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("16")]
        public double CAPTION_IMAGE_SIZE {
            get {
                return ((double)(this["CAPTION_IMAGE_SIZE"]));
            }
            set {
                this["CAPTION_IMAGE_SIZE"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("12")]
        public double CAPTION_TITLE_FONT_SIZE {
            get {
                return ((double)(this["CAPTION_TITLE_FONT_SIZE"]));
            }
            set {
                this["CAPTION_TITLE_FONT_SIZE"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("Black")]
        public string COLOR_TEXT {
            get {
                return ((string)(this["COLOR_TEXT"]));
            }
            set {
                this["COLOR_TEXT"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("White")]
        public string COLOR_WINDOW_BACK {
            get {
                return ((string)(this["COLOR_WINDOW_BACK"]));
            }
            set {
                this["COLOR_WINDOW_BACK"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("0")]
        public int CURRENT_TAB {
            get {
                return ((int)(this["CURRENT_TAB"]));
            }
            set {
                this["CURRENT_TAB"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("0")]
        public int CURRENT_TAB_VIEW {
            get {
                return ((int)(this["CURRENT_TAB_VIEW"]));
            }
            set {
                this["CURRENT_TAB_VIEW"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("tviFont1")]
        public string CURRENT_TREE_ITEM {
            get {
                return ((string)(this["CURRENT_TREE_ITEM"]));
            }
            set {
                this["CURRENT_TREE_ITEM"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("10")]
        public string FAVORITED_USER_FONT_SIZE {
            get {
                return ((string)(this["FAVORITED_USER_FONT_SIZE"]));
            }
            set {
                this["FAVORITED_USER_FONT_SIZE"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("12")]
        public string FAVORITED_USER_ICON_SIZE {
            get {
                return ((string)(this["FAVORITED_USER_ICON_SIZE"]));
            }
            set {
                this["FAVORITED_USER_ICON_SIZE"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("[]")]
        public string FILTER_LIST {
            get {
                return ((string)(this["FILTER_LIST"]));
            }
            set {
                this["FILTER_LIST"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool HIDE_WITH_CLICK {
            get {
                return ((bool)(this["HIDE_WITH_CLICK"]));
            }
            set {
                this["HIDE_WITH_CLICK"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("0")]
        public int IMAGE_ALGO {
            get {
                return ((int)(this["IMAGE_ALGO"]));
            }
            set {
                this["IMAGE_ALGO"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool IMAGE_HIDE {
            get {
                return ((bool)(this["IMAGE_HIDE"]));
            }
            set {
                this["IMAGE_HIDE"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("100")]
        public double IMAGE_RATIO {
            get {
                return ((double)(this["IMAGE_RATIO"]));
            }
            set {
                this["IMAGE_RATIO"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool IMAGE_TRIMMING {
            get {
                return ((bool)(this["IMAGE_TRIMMING"]));
            }
            set {
                this["IMAGE_TRIMMING"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("10")]
        public int INTERVAL {
            get {
                return ((int)(this["INTERVAL"]));
            }
            set {
                this["INTERVAL"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("0")]
        public int INTERVAL_FUZZY {
            get {
                return ((int)(this["INTERVAL_FUZZY"]));
            }
            set {
                this["INTERVAL_FUZZY"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("True")]
        public bool IS_SHORT_URL_EXPAND {
            get {
                return ((bool)(this["IS_SHORT_URL_EXPAND"]));
            }
            set {
                this["IS_SHORT_URL_EXPAND"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("0")]
        public string LANGUAGE_DEFAULT {
            get {
                return ((string)(this["LANGUAGE_DEFAULT"]));
            }
            set {
                this["LANGUAGE_DEFAULT"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string PIN_CODE {
            get {
                return ((string)(this["PIN_CODE"]));
            }
            set {
                this["PIN_CODE"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("10")]
        public string RETWEETED_USER_FONT_SIZE {
            get {
                return ((string)(this["RETWEETED_USER_FONT_SIZE"]));
            }
            set {
                this["RETWEETED_USER_FONT_SIZE"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("12")]
        public string RETWEETED_USER_ICON_SIZE {
            get {
                return ((string)(this["RETWEETED_USER_ICON_SIZE"]));
            }
            set {
                this["RETWEETED_USER_ICON_SIZE"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("10")]
        public string RETWEET_USER_FONT_SIZE {
            get {
                return ((string)(this["RETWEET_USER_FONT_SIZE"]));
            }
            set {
                this["RETWEET_USER_FONT_SIZE"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("12")]
        public string RETWEET_USER_ICON_SIZE {
            get {
                return ((string)(this["RETWEET_USER_ICON_SIZE"]));
            }
            set {
                this["RETWEET_USER_ICON_SIZE"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("10")]
        public string SCREENNAME_FONT_SIZE {
            get {
                return ((string)(this["SCREENNAME_FONT_SIZE"]));
            }
            set {
                this["SCREENNAME_FONT_SIZE"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("12")]
        public double SEARCH_BOX_FONT_SIZE {
            get {
                return ((double)(this["SEARCH_BOX_FONT_SIZE"]));
            }
            set {
                this["SEARCH_BOX_FONT_SIZE"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("26.4")]
        public double SEARCH_BOX_HEIGHT {
            get {
                return ((double)(this["SEARCH_BOX_HEIGHT"]));
            }
            set {
                this["SEARCH_BOX_HEIGHT"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("Vertical")]
        public string StackImageHead {
            get {
                return ((string)(this["StackImageHead"]));
            }
            set {
                this["StackImageHead"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("Vertical")]
        public string StackImageLine {
            get {
                return ((string)(this["StackImageLine"]));
            }
            set {
                this["StackImageLine"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("20")]
        public int TOOT_COUNT_GET {
            get {
                return ((int)(this["TOOT_COUNT_GET"]));
            }
            set {
                this["TOOT_COUNT_GET"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("40")]
        public int TOOT_DISPLAY_MAX {
            get {
                return ((int)(this["TOOT_DISPLAY_MAX"]));
            }
            set {
                this["TOOT_DISPLAY_MAX"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("20")]
        public int TWEET_COUNT_GET {
            get {
                return ((int)(this["TWEET_COUNT_GET"]));
            }
            set {
                this["TWEET_COUNT_GET"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("20")]
        public int TWEET_COUNT_SEARCH {
            get {
                return ((int)(this["TWEET_COUNT_SEARCH"]));
            }
            set {
                this["TWEET_COUNT_SEARCH"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("20")]
        public int TWEET_COUNT_USER_INFO {
            get {
                return ((int)(this["TWEET_COUNT_USER_INFO"]));
            }
            set {
                this["TWEET_COUNT_USER_INFO"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("100")]
        public int TWEET_DISPLAY_MAX {
            get {
                return ((int)(this["TWEET_DISPLAY_MAX"]));
            }
            set {
                this["TWEET_DISPLAY_MAX"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("12")]
        public string TWEET_FONT_SIZE {
            get {
                return ((string)(this["TWEET_FONT_SIZE"]));
            }
            set {
                this["TWEET_FONT_SIZE"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string TWEET_ID {
            get {
                return ((string)(this["TWEET_ID"]));
            }
            set {
                this["TWEET_ID"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("10")]
        public string TWEET_TIME_FONT_SIZE {
            get {
                return ((string)(this["TWEET_TIME_FONT_SIZE"]));
            }
            set {
                this["TWEET_TIME_FONT_SIZE"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool USER_ICON_HIDE {
            get {
                return ((bool)(this["USER_ICON_HIDE"]));
            }
            set {
                this["USER_ICON_HIDE"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("32")]
        public string USER_ICON_SIZE {
            get {
                return ((string)(this["USER_ICON_SIZE"]));
            }
            set {
                this["USER_ICON_SIZE"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("12")]
        public int USER_INFO_FONT_SIZE {
            get {
                return ((int)(this["USER_INFO_FONT_SIZE"]));
            }
            set {
                this["USER_INFO_FONT_SIZE"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("32")]
        public int USER_INFO_ICON_SIZE {
            get {
                return ((int)(this["USER_INFO_ICON_SIZE"]));
            }
            set {
                this["USER_INFO_ICON_SIZE"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("12")]
        public string USER_NAME_FONT_SIZE {
            get {
                return ((string)(this["USER_NAME_FONT_SIZE"]));
            }
            set {
                this["USER_NAME_FONT_SIZE"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool WINDOW_INIT_MINIMIZE {
            get {
                return ((bool)(this["WINDOW_INIT_MINIMIZE"]));
            }
            set {
                this["WINDOW_INIT_MINIMIZE"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("100")]
        public double WINDOW_POSITION_LEFT {
            get {
                return ((double)(this["WINDOW_POSITION_LEFT"]));
            }
            set {
                this["WINDOW_POSITION_LEFT"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("100")]
        public double WINDOW_POSITION_TOP {
            get {
                return ((double)(this["WINDOW_POSITION_TOP"]));
            }
            set {
                this["WINDOW_POSITION_TOP"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool WINDOW_RESIZE_NO {
            get {
                return ((bool)(this["WINDOW_RESIZE_NO"]));
            }
            set {
                this["WINDOW_RESIZE_NO"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("600")]
        public double WINDOW_SIZE_HEIGHT {
            get {
                return ((double)(this["WINDOW_SIZE_HEIGHT"]));
            }
            set {
                this["WINDOW_SIZE_HEIGHT"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("True")]
        public bool WINDOW_SIZE_REMEMBER {
            get {
                return ((bool)(this["WINDOW_SIZE_REMEMBER"]));
            }
            set {
                this["WINDOW_SIZE_REMEMBER"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("320")]
        public double WINDOW_SIZE_WIDTH {
            get {
                return ((double)(this["WINDOW_SIZE_WIDTH"]));
            }
            set {
                this["WINDOW_SIZE_WIDTH"] = value;
            }
        }
    }
}
