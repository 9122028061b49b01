namespace MicroTwit.Properties {
    /// <summary>
    ///   Class used for strongly typed string resource and other resources.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "16.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    public class Resources {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal Resources() {
        }
        
        /// <summary>
        ///   Returns the cached ResourceManager instance used by this class.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Resources.ResourceManager ResourceManager {
            get {
                if ((resourceMan == null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("MicroTwit.Properties.Resources", typeof(Resources).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        /// <summary>
        ///   Overrides the current thread's CurrentUICulture property for all
        ///   resource lookups using this strongly typed resource class.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }
        
        public static string About {
            get {
                return ResourceManager.GetString("About", resourceCulture);
            }
        }
        
        public static string APP_NAME {
            get {
                return ResourceManager.GetString("APP_NAME", resourceCulture);
            }
        }
        
        public static string Append {
            get {
                return ResourceManager.GetString("Append", resourceCulture);
            }
        }
        
        public static string BalloonTipTitle {
            get {
                return ResourceManager.GetString("BalloonTipTitle", resourceCulture);
            }
        }
        
        public static string ButtonReceiveNow {
            get {
                return ResourceManager.GetString("ButtonReceiveNow", resourceCulture);
            }
        }
        
        public static string Cancel {
            get {
                return ResourceManager.GetString("Cancel", resourceCulture);
            }
        }
        
        public static string Confirmation {
            get {
                return ResourceManager.GetString("Confirmation", resourceCulture);
            }
        }
        
        public static string Delete {
            get {
                return ResourceManager.GetString("Delete", resourceCulture);
            }
        }
        
        public static string Error {
            get {
                return ResourceManager.GetString("Error", resourceCulture);
            }
        }
        
        public static string ErrorCantOpenBrowser {
            get {
                return ResourceManager.GetString("ErrorCantOpenBrowser", resourceCulture);
            }
        }
        
        public static string GetNew {
            get {
                return ResourceManager.GetString("GetNew", resourceCulture);
            }
        }
        
        public static string Help {
            get {
                return ResourceManager.GetString("Help", resourceCulture);
            }
        }
        
        public static string ItemImgArgoBC {
            get {
                return ResourceManager.GetString("ItemImgArgoBC", resourceCulture);
            }
        }
        
        public static string ItemImgArgoBL {
            get {
                return ResourceManager.GetString("ItemImgArgoBL", resourceCulture);
            }
        }
        
        public static string ItemImgArgoNN {
            get {
                return ResourceManager.GetString("ItemImgArgoNN", resourceCulture);
            }
        }
        
        public static string ItemWhatEqual {
            get {
                return ResourceManager.GetString("ItemWhatEqual", resourceCulture);
            }
        }
        
        public static string ItemWhatInclude {
            get {
                return ResourceManager.GetString("ItemWhatInclude", resourceCulture);
            }
        }
        
        public static string ItemWhereScreenName {
            get {
                return ResourceManager.GetString("ItemWhereScreenName", resourceCulture);
            }
        }
        
        public static string ItemWhereTweet {
            get {
                return ResourceManager.GetString("ItemWhereTweet", resourceCulture);
            }
        }
        
        public static string LabelAuthButton {
            get {
                return ResourceManager.GetString("LabelAuthButton", resourceCulture);
            }
        }
        
        public static string LabelAuthStartButton {
            get {
                return ResourceManager.GetString("LabelAuthStartButton", resourceCulture);
            }
        }
        
        public static string LabelCacheExpireSeconds {
            get {
                return ResourceManager.GetString("LabelCacheExpireSeconds", resourceCulture);
            }
        }
        
        public static string LabelCaptionCloseSize {
            get {
                return ResourceManager.GetString("LabelCaptionCloseSize", resourceCulture);
            }
        }
        
        public static string LabelCaptionHide {
            get {
                return ResourceManager.GetString("LabelCaptionHide", resourceCulture);
            }
        }
        
        public static string LabelCaptionIconSize {
            get {
                return ResourceManager.GetString("LabelCaptionIconSize", resourceCulture);
            }
        }
        
        public static string LabelCaptionImageHide {
            get {
                return ResourceManager.GetString("LabelCaptionImageHide", resourceCulture);
            }
        }
        
        public static string LabelCaptionImageRatio {
            get {
                return ResourceManager.GetString("LabelCaptionImageRatio", resourceCulture);
            }
        }
        
        public static string LabelCaptionImageShrinkArgo {
            get {
                return ResourceManager.GetString("LabelCaptionImageShrinkArgo", resourceCulture);
            }
        }
        
        public static string LabelCaptionTextColor {
            get {
                return ResourceManager.GetString("LabelCaptionTextColor", resourceCulture);
            }
        }
        
        public static string LabelCaptionTitleSize {
            get {
                return ResourceManager.GetString("LabelCaptionTitleSize", resourceCulture);
            }
        }
        
        public static string LabelCaptionUserIconHide {
            get {
                return ResourceManager.GetString("LabelCaptionUserIconHide", resourceCulture);
            }
        }
        
        public static string LabelCaptionWindowClickHide {
            get {
                return ResourceManager.GetString("LabelCaptionWindowClickHide", resourceCulture);
            }
        }
        
        public static string LabelCaptionWindowColor {
            get {
                return ResourceManager.GetString("LabelCaptionWindowColor", resourceCulture);
            }
        }
        
        public static string LabelCaptionWindowInit {
            get {
                return ResourceManager.GetString("LabelCaptionWindowInit", resourceCulture);
            }
        }
        
        public static string LabelDisplayMax {
            get {
                return ResourceManager.GetString("LabelDisplayMax", resourceCulture);
            }
        }
        
        public static string LabelDisplayMaxNotice {
            get {
                return ResourceManager.GetString("LabelDisplayMaxNotice", resourceCulture);
            }
        }
        
        public static string LabelFavoritedFontSize {
            get {
                return ResourceManager.GetString("LabelFavoritedFontSize", resourceCulture);
            }
        }
        
        public static string LabelFavoritedIconSize {
            get {
                return ResourceManager.GetString("LabelFavoritedIconSize", resourceCulture);
            }
        }
        
        public static string LabelGetCount {
            get {
                return ResourceManager.GetString("LabelGetCount", resourceCulture);
            }
        }
        
        public static string LabelGetCountMastodon {
            get {
                return ResourceManager.GetString("LabelGetCountMastodon", resourceCulture);
            }
        }
        
        public static string LabelImageTrimming {
            get {
                return ResourceManager.GetString("LabelImageTrimming", resourceCulture);
            }
        }
        
        public static string LabelInterval {
            get {
                return ResourceManager.GetString("LabelInterval", resourceCulture);
            }
        }
        
        public static string LabelIntervalFuzzy {
            get {
                return ResourceManager.GetString("LabelIntervalFuzzy", resourceCulture);
            }
        }
        
        public static string LabelLanguage {
            get {
                return ResourceManager.GetString("LabelLanguage", resourceCulture);
            }
        }
        
        public static string LabelMastodonId {
            get {
                return ResourceManager.GetString("LabelMastodonId", resourceCulture);
            }
        }
        
        public static string LabelMastodonInstance {
            get {
                return ResourceManager.GetString("LabelMastodonInstance", resourceCulture);
            }
        }
        
        public static string LabelNoticeNotice {
            get {
                return ResourceManager.GetString("LabelNoticeNotice", resourceCulture);
            }
        }
        
        public static string LabelPinDescription {
            get {
                return ResourceManager.GetString("LabelPinDescription", resourceCulture);
            }
        }
        
        public static string LabelReset {
            get {
                return ResourceManager.GetString("LabelReset", resourceCulture);
            }
        }
        
        public static string LabelResetAuth {
            get {
                return ResourceManager.GetString("LabelResetAuth", resourceCulture);
            }
        }
        
        public static string LabelResetSettings {
            get {
                return ResourceManager.GetString("LabelResetSettings", resourceCulture);
            }
        }
        
        public static string LabelResetSettingsAuth {
            get {
                return ResourceManager.GetString("LabelResetSettingsAuth", resourceCulture);
            }
        }
        
        public static string LabelReTweetedFontSize {
            get {
                return ResourceManager.GetString("LabelReTweetedFontSize", resourceCulture);
            }
        }
        
        public static string LabelReTweetedIconSize {
            get {
                return ResourceManager.GetString("LabelReTweetedIconSize", resourceCulture);
            }
        }
        
        public static string LabelReTweetFontSize {
            get {
                return ResourceManager.GetString("LabelReTweetFontSize", resourceCulture);
            }
        }
        
        public static string LabelReTweetIconSize {
            get {
                return ResourceManager.GetString("LabelReTweetIconSize", resourceCulture);
            }
        }
        
        public static string LabelSearchBarSize {
            get {
                return ResourceManager.GetString("LabelSearchBarSize", resourceCulture);
            }
        }
        
        public static string LabelSearchCount {
            get {
                return ResourceManager.GetString("LabelSearchCount", resourceCulture);
            }
        }
        
        public static string LabelTweetFontSize {
            get {
                return ResourceManager.GetString("LabelTweetFontSize", resourceCulture);
            }
        }
        
        public static string LabelTweetId {
            get {
                return ResourceManager.GetString("LabelTweetId", resourceCulture);
            }
        }
        
        public static string LabelTweetTimeFontSize {
            get {
                return ResourceManager.GetString("LabelTweetTimeFontSize", resourceCulture);
            }
        }
        
        public static string LabelUrlReplace {
            get {
                return ResourceManager.GetString("LabelUrlReplace", resourceCulture);
            }
        }
        
        public static string LabelUserIconSize {
            get {
                return ResourceManager.GetString("LabelUserIconSize", resourceCulture);
            }
        }
        
        public static string LabelUserInfoCount {
            get {
                return ResourceManager.GetString("LabelUserInfoCount", resourceCulture);
            }
        }
        
        public static string LabelUserInfoCountMastodon {
            get {
                return ResourceManager.GetString("LabelUserInfoCountMastodon", resourceCulture);
            }
        }
        
        public static string LabelUserInfoFontSize {
            get {
                return ResourceManager.GetString("LabelUserInfoFontSize", resourceCulture);
            }
        }
        
        public static string LabelUserInfoIconSize {
            get {
                return ResourceManager.GetString("LabelUserInfoIconSize", resourceCulture);
            }
        }
        
        public static string LabelUserNameFontSize {
            get {
                return ResourceManager.GetString("LabelUserNameFontSize", resourceCulture);
            }
        }
        
        public static string LabelUserScreenNameFontSize {
            get {
                return ResourceManager.GetString("LabelUserScreenNameFontSize", resourceCulture);
            }
        }
        
        public static string LabelWindowResizeNo {
            get {
                return ResourceManager.GetString("LabelWindowResizeNo", resourceCulture);
            }
        }
        
        public static string LabelWindowSizeRemember {
            get {
                return ResourceManager.GetString("LabelWindowSizeRemember", resourceCulture);
            }
        }
        
        public static string LanguageEnglish {
            get {
                return ResourceManager.GetString("LanguageEnglish", resourceCulture);
            }
        }
        
        public static string LanguageJapanese {
            get {
                return ResourceManager.GetString("LanguageJapanese", resourceCulture);
            }
        }
        
        public static string lblCancelBoost {
            get {
                return ResourceManager.GetString("lblCancelBoost", resourceCulture);
            }
        }
        
        public static string lblCancelFavorite {
            get {
                return ResourceManager.GetString("lblCancelFavorite", resourceCulture);
            }
        }
        
        public static string lblCancelRetweet {
            get {
                return ResourceManager.GetString("lblCancelRetweet", resourceCulture);
            }
        }
        
        public static string lblDoBoost {
            get {
                return ResourceManager.GetString("lblDoBoost", resourceCulture);
            }
        }
        
        public static string lblDoFavorite {
            get {
                return ResourceManager.GetString("lblDoFavorite", resourceCulture);
            }
        }
        
        public static string lblDoRetweet {
            get {
                return ResourceManager.GetString("lblDoRetweet", resourceCulture);
            }
        }
        
        public static string lblGridContextDown {
            get {
                return ResourceManager.GetString("lblGridContextDown", resourceCulture);
            }
        }
        
        public static string lblGridContextUp {
            get {
                return ResourceManager.GetString("lblGridContextUp", resourceCulture);
            }
        }
        
        public static string lblImageContextSmall {
            get {
                return ResourceManager.GetString("lblImageContextSmall", resourceCulture);
            }
        }
        
        public static string lblImageContextView {
            get {
                return ResourceManager.GetString("lblImageContextView", resourceCulture);
            }
        }
        
        public static string lblTweetContextCopy {
            get {
                return ResourceManager.GetString("lblTweetContextCopy", resourceCulture);
            }
        }
        
        public static string lblTweetContextLink {
            get {
                return ResourceManager.GetString("lblTweetContextLink", resourceCulture);
            }
        }
        
        public static string lblTweetContextSelect {
            get {
                return ResourceManager.GetString("lblTweetContextSelect", resourceCulture);
            }
        }
        
        public static string lblViewTimeLine {
            get {
                return ResourceManager.GetString("lblViewTimeLine", resourceCulture);
            }
        }
        
        public static string MenuExit {
            get {
                return ResourceManager.GetString("MenuExit", resourceCulture);
            }
        }
        
        public static string MenuLogin {
            get {
                return ResourceManager.GetString("MenuLogin", resourceCulture);
            }
        }
        
        public static string MenuLogout {
            get {
                return ResourceManager.GetString("MenuLogout", resourceCulture);
            }
        }
        
        public static string MenuMenu {
            get {
                return ResourceManager.GetString("MenuMenu", resourceCulture);
            }
        }
        
        public static string MenuSetting {
            get {
                return ResourceManager.GetString("MenuSetting", resourceCulture);
            }
        }
        
        public static string MenuTest {
            get {
                return ResourceManager.GetString("MenuTest", resourceCulture);
            }
        }
        
        public static string MessageDeleteAll {
            get {
                return ResourceManager.GetString("MessageDeleteAll", resourceCulture);
            }
        }
        
        public static string MessageDeleteAuth {
            get {
                return ResourceManager.GetString("MessageDeleteAuth", resourceCulture);
            }
        }
        
        public static string MessageDeleteAuthMastodon {
            get {
                return ResourceManager.GetString("MessageDeleteAuthMastodon", resourceCulture);
            }
        }
        
        public static string Minutes {
            get {
                return ResourceManager.GetString("Minutes", resourceCulture);
            }
        }
        
        public static string Open {
            get {
                return ResourceManager.GetString("Open", resourceCulture);
            }
        }
        
        public static string PreferenceGroupAbout {
            get {
                return ResourceManager.GetString("PreferenceGroupAbout", resourceCulture);
            }
        }
        
        public static string PreferenceGroupAccount {
            get {
                return ResourceManager.GetString("PreferenceGroupAccount", resourceCulture);
            }
        }
        
        public static string PreferenceGroupAuth {
            get {
                return ResourceManager.GetString("PreferenceGroupAuth", resourceCulture);
            }
        }
        
        public static string PreferenceGroupCommon {
            get {
                return ResourceManager.GetString("PreferenceGroupCommon", resourceCulture);
            }
        }
        
        public static string PreferenceGroupMastodon {
            get {
                return ResourceManager.GetString("PreferenceGroupMastodon", resourceCulture);
            }
        }
        
        public static string PreferenceGroupNotice {
            get {
                return ResourceManager.GetString("PreferenceGroupNotice", resourceCulture);
            }
        }
        
        public static string PreferenceGroupOther {
            get {
                return ResourceManager.GetString("PreferenceGroupOther", resourceCulture);
            }
        }
        
        public static string PreferenceGroupTime {
            get {
                return ResourceManager.GetString("PreferenceGroupTime", resourceCulture);
            }
        }
        
        public static string PreferenceGroupTwitter {
            get {
                return ResourceManager.GetString("PreferenceGroupTwitter", resourceCulture);
            }
        }
        
        public static string PreferenceGroupView {
            get {
                return ResourceManager.GetString("PreferenceGroupView", resourceCulture);
            }
        }
        
        public static string PreferenceGroupViewColor {
            get {
                return ResourceManager.GetString("PreferenceGroupViewColor", resourceCulture);
            }
        }
        
        public static string PreferenceGroupViewFont1 {
            get {
                return ResourceManager.GetString("PreferenceGroupViewFont1", resourceCulture);
            }
        }
        
        public static string PreferenceGroupViewFont2 {
            get {
                return ResourceManager.GetString("PreferenceGroupViewFont2", resourceCulture);
            }
        }
        
        public static string PreferenceGroupViewImage {
            get {
                return ResourceManager.GetString("PreferenceGroupViewImage", resourceCulture);
            }
        }
        
        public static string PreferenceGroupViewUser {
            get {
                return ResourceManager.GetString("PreferenceGroupViewUser", resourceCulture);
            }
        }
        
        public static string PreferenceGroupViewWindow1 {
            get {
                return ResourceManager.GetString("PreferenceGroupViewWindow1", resourceCulture);
            }
        }
        
        public static string PreferenceGroupViewWindow2 {
            get {
                return ResourceManager.GetString("PreferenceGroupViewWindow2", resourceCulture);
            }
        }
        
        public static string RetrieveInterval {
            get {
                return ResourceManager.GetString("RetrieveInterval", resourceCulture);
            }
        }
        
        public static string TextSearchDescription {
            get {
                return ResourceManager.GetString("TextSearchDescription", resourceCulture);
            }
        }
        
        public static string ToolTipCaution {
            get {
                return ResourceManager.GetString("ToolTipCaution", resourceCulture);
            }
        }
        
        public static string ToolTipMensioned {
            get {
                return ResourceManager.GetString("ToolTipMensioned", resourceCulture);
            }
        }
        
        public static string ToolTipNextTime {
            get {
                return ResourceManager.GetString("ToolTipNextTime", resourceCulture);
            }
        }
        
        public static string ToolTipNoAuth {
            get {
                return ResourceManager.GetString("ToolTipNoAuth", resourceCulture);
            }
        }
        
        public static string ToolTipOffline {
            get {
                return ResourceManager.GetString("ToolTipOffline", resourceCulture);
            }
        }
        
        public static string ToolTipOnline {
            get {
                return ResourceManager.GetString("ToolTipOnline", resourceCulture);
            }
        }
        
        public static string Update {
            get {
                return ResourceManager.GetString("Update", resourceCulture);
            }
        }
        
        public static string VERSION {
            get {
                return ResourceManager.GetString("VERSION", resourceCulture);
            }
        }
    }
}
