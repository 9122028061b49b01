/*
 * Turns clicks and context-menu openings on the icons of this control into custom bubbling routed
 * events owned by this class and exposed as CLR events, so a parent view can react to each with
 * one handler. Every private handler stores the element that fired it in the sender field and then
 * raises the matching event. The control also defines a TweetMode dependency property whose change
 * callback copies the new value into a static field shared by all instances. The
 * ContextMenuOpening handler only logs that value before re-raising.
 */
using System.Windows;
using System.Windows.Controls;

namespace MicroTwit.Views
{
    /// <summary>
    /// UserInformation.xaml の相互作用ロジック
    /// </summary>
    public partial class UserInformation : UserControl
    {
        // カスタムの Routed イベントを定義する
        internal static readonly RoutedEvent evt_MenuUserIcon_Click =
            EventManager.RegisterRoutedEvent("EventMenuUserIcon_Click", RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(MenuItem));

        /// <summary>
        /// Registration names carry an Event prefix and differ from the QRRE_ names in Quoted. This
        /// matters because several events share the MenuItem or ContextMenu owner type, and a
        /// repeated name for one owner makes registration throw.
        /// </summary>
        internal static readonly RoutedEvent evt_MenuRetweetIcon_Click =
            EventManager.RegisterRoutedEvent("EventMenuRetweetIcon_Click", RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(MenuItem));

        internal static readonly RoutedEvent evt_MenuFavoriteIcon_Click =
            EventManager.RegisterRoutedEvent("EventMenuFavoriteIcon_Click", RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(MenuItem));

        internal static readonly RoutedEvent evt_ctxRetweetIcon_Opened =
            EventManager.RegisterRoutedEvent("EventRetweetIcon_Opened", RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(ContextMenu));

        internal static readonly RoutedEvent evt_ctxFavoriteIcon_Opened =
            EventManager.RegisterRoutedEvent("EventFavoriteIcon_Opened", RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(ContextMenu));

        internal static readonly RoutedEvent evt_ctxUserIcon_Opened =
            EventManager.RegisterRoutedEvent("EventUserIcon_Opened", RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(ContextMenu));

        internal static readonly RoutedEvent evt_ctxRetweetUserIcon_Opened =
            EventManager.RegisterRoutedEvent("EventRetweetUserIcon_Opened", RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(ContextMenu));

        internal static readonly RoutedEvent evt_MenuRetweetUserIcon_Click =
            EventManager.RegisterRoutedEvent("EventMenuRetweetUserIcon_Click", RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(MenuItem));

        /// <summary>
        /// Registered with RoutedEventHandler, not ContextMenuEventHandler, so subscribers get
        /// plain RoutedEventArgs and have no way to cancel the menu through this event.
        /// </summary>
        internal static readonly RoutedEvent evt_ctxContextMenuOpening =
            EventManager.RegisterRoutedEvent("EventContextMenuOpening", RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(ContextMenu));

        /// <summary>
        /// The default is null, and OnTweetModeChanged runs only when the effective value changes,
        /// so setting the same string twice fires it once.
        /// </summary>
        internal static readonly DependencyProperty
            TweetModeProperty = DependencyProperty.Register(
                "TweetMode", typeof(string), typeof(UserInformation),
                new PropertyMetadata(null, OnTweetModeChanged));
        /// <summary>
        /// XAML and bindings set the value through TweetModeProperty without calling this wrapper,
        /// so nothing beyond SetValue and GetValue belongs in it.
        /// </summary>
        internal string TweetMode
        {
            set { SetValue(TweetModeProperty, value); }
            get { return (string)GetValue(TweetModeProperty); }
        }

        // clr event
        public event RoutedEventHandler EventMenuUserIcon_Click
        {
            // Subscribing adds the handler on this control through AddHandler, so it receives each
            // such event this control raises.
            add { this.AddHandler(UserInformation.evt_MenuUserIcon_Click, value); }
            remove { this.RemoveHandler(UserInformation.evt_MenuUserIcon_Click, value); }
        }

        public event RoutedEventHandler EventMenuRetweetIcon_Click
        {
            add { this.AddHandler(UserInformation.evt_MenuRetweetIcon_Click, value); }
            remove { this.RemoveHandler(UserInformation.evt_MenuRetweetIcon_Click, value); }
        }

        public event RoutedEventHandler EventMenuFavoriteIcon_Click
        {
            add { this.AddHandler(UserInformation.evt_MenuFavoriteIcon_Click, value); }
            remove { this.RemoveHandler(UserInformation.evt_MenuFavoriteIcon_Click, value); }
        }

        public event RoutedEventHandler EventRetweetIcon_Opened
        {
            add { this.AddHandler(UserInformation.evt_ctxRetweetIcon_Opened, value); }
            remove { this.RemoveHandler(UserInformation.evt_ctxRetweetIcon_Opened, value); }
        }
        public event RoutedEventHandler EventFavoriteIcon_Opened
        {
            add { this.AddHandler(UserInformation.evt_ctxFavoriteIcon_Opened, value); }
            remove { this.RemoveHandler(UserInformation.evt_ctxFavoriteIcon_Opened, value); }
        }

        public event RoutedEventHandler EventUserIcon_Opened
        {
            add { this.AddHandler(UserInformation.evt_ctxUserIcon_Opened, value); }
            remove { this.RemoveHandler(UserInformation.evt_ctxUserIcon_Opened, value); }
        }

        public event RoutedEventHandler EventRetweetUserIcon_Opened
        {
            add { this.AddHandler(UserInformation.evt_ctxRetweetUserIcon_Opened, value); }
            remove { this.RemoveHandler(UserInformation.evt_ctxRetweetUserIcon_Opened, value); }
        }

        public event RoutedEventHandler EventMenuRetweetUserIcon_Click
        {
            add { this.AddHandler(UserInformation.evt_MenuRetweetUserIcon_Click, value); }
            remove { this.RemoveHandler(UserInformation.evt_MenuRetweetUserIcon_Click, value); }
        }

        public event RoutedEventHandler EventContextMenuOpening
        {
            add { this.AddHandler(UserInformation.evt_ctxContextMenuOpening, value); }
            remove { this.RemoveHandler(UserInformation.evt_ctxContextMenuOpening, value); }
        }

        public UserInformation()
        {
            InitializeComponent();
            // Logs the Uid to console output on every construction.
            System.Console.WriteLine(string.Format("UserInformation:Name={0}", this.Uid));
        }

        /// <summary>
        /// Element behind the latest re-raised event, set just before RaiseEvent. The raised args
        /// carry this control as their source, so this field is the only way subscribers reach the
        /// menu item or context menu that was used.
        /// </summary>
        internal object sender;

        /// <summary>
        /// Static, so one value is shared by every UserInformation: it holds the TweetMode most
        /// recently changed on any instance, not necessarily this one's.
        /// </summary>
        static string mode;

        /// <summary>
        /// This only copies the new value into the shared static field.
        /// </summary>
        private static void OnTweetModeChanged(DependencyObject obj, DependencyPropertyChangedEventArgs args)
        {
            mode = (string)args.NewValue;
        }

        private void MenuUserIcon_Click(object sender, RoutedEventArgs e)
        {
            // Fresh args carrying only the event; RaiseEvent supplies this control as the source,
            // and the original e stays unhandled.
            RoutedEventArgs arg = new RoutedEventArgs(UserInformation.evt_MenuUserIcon_Click);
            this.sender = sender;
            RaiseEvent(arg);
        }

        private void MenuRetweetIcon_Click(object sender, RoutedEventArgs e)
        {
            RoutedEventArgs arg = new RoutedEventArgs(UserInformation.evt_MenuRetweetIcon_Click);
            this.sender = sender;
            RaiseEvent(arg);
        }

        private void MenuFavoriteIcon_Click(object sender, RoutedEventArgs e)
        {
            RoutedEventArgs arg = new RoutedEventArgs(UserInformation.evt_MenuFavoriteIcon_Click);
            this.sender = sender;
            RaiseEvent(arg);
        }

        private void ctxRetweetIcon_Opened(object sender, RoutedEventArgs e)
        {
            RoutedEventArgs arg = new RoutedEventArgs(UserInformation.evt_ctxRetweetIcon_Opened);
            this.sender = sender;
            RaiseEvent(arg);
        }

        private void ctxFavoriteIcon_Opened(object sender, RoutedEventArgs e)
        {
            RoutedEventArgs arg = new RoutedEventArgs(UserInformation.evt_ctxFavoriteIcon_Opened);
            this.sender = sender;
            RaiseEvent(arg);
        }
        private void ctxUserIcon_Opened(object sender, RoutedEventArgs e)
        {
            RoutedEventArgs arg = new RoutedEventArgs(UserInformation.evt_ctxUserIcon_Opened);
            this.sender = sender;
            RaiseEvent(arg);
        }

        private void ctxRetweetUserIcon_Opened(object sender, RoutedEventArgs e)
        {
            RoutedEventArgs arg = new RoutedEventArgs(UserInformation.evt_ctxRetweetUserIcon_Opened);
            this.sender = sender;
            RaiseEvent(arg);
        }

        /// <summary>
        /// Subscribers run synchronously inside RaiseEvent, so the sender field still refers to
        /// this menu item while they run.
        /// </summary>
        private void MenuRetweetUserIcon_Click(object sender, RoutedEventArgs e)
        {
            RoutedEventArgs arg = new RoutedEventArgs(UserInformation.evt_MenuRetweetUserIcon_Click);
            this.sender = sender;
            RaiseEvent(arg);
        }

        /// <summary>
        /// Handles ContextMenuOpening with ContextMenuEventArgs, yet re-raises plain
        /// RoutedEventArgs to match the registration. Because e is not marked handled here, this
        /// handler does not stop the opening.
        /// </summary>
        private void ctxContextMenuOpening(object sender, ContextMenuEventArgs e)
        {
            // mode is the shared static value, so with several instances it may show another
            // instance's TweetMode.
            System.Console.WriteLine(string.Format("ctxContextMenuOpening: mode={0}", mode));
            RoutedEventArgs arg = new RoutedEventArgs(UserInformation.evt_ctxContextMenuOpening);
            this.sender = sender;
            RaiseEvent(arg);

        }
    }
}
