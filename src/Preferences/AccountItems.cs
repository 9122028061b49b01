/*
 * Holds one account's stored settings: a display header, the service kind, token fields, screen
 * name, PIN code and instance name. Only Header, ScreenName and PinCode raise PropertyChanged when
 * set, so UI bound to them refreshes; the remaining properties are plain auto-properties.
 */
using System.ComponentModel;

namespace MicroTwit.Preferences
{
    public class AccountItems : INotifyPropertyChanged
    {
        public enum INSTANCE_KIND
        {
            TWITTER,
            MASTODON,
            NONE
        }
        private string _header;
        public string Header
        {
            get { return _header; }
            set
            {
                // The event fires on every set, even when the new value equals the old one.
                _header = value;
                OnPropertyChanged("Header");
            }
        }
        /// <summary>
        /// Changes to this and to the token, scope and instance properties below raise no
        /// PropertyChanged, so bindings on them do not update after their first read.
        /// </summary>
        public INSTANCE_KIND InstanceKind { get; set; }
        public string access_token { get; set; }
        public string access_token_secret { get; set; }
        public string created_At { get; set; }
        public string scope { get; set; }
        public string token_type { get; set; }
        private string _screenname = null;
        public string ScreenName
        {
            get { return _screenname; }
            set
            {
                _screenname = value;
                OnPropertyChanged("ScreenName");
            }
        }
        private string _pincode = null;
        public string PinCode
        {
            get { return _pincode; }
            set
            {
                _pincode = value;
                OnPropertyChanged("PinCode");
            }
        }
        public string InstanceName { get; set; } = null;

        public event PropertyChangedEventHandler PropertyChanged;

        void OnPropertyChanged(string propertyName)
        {
            // PropertyChanged イベントを呼び出す
            // イベントハンドラが登録されていなければ null
            if (null != PropertyChanged)
            {
                // 呼び出し
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }
    }
}
