/*
 * Re-raises interactions inside this control as custom bubbling routed events registered on this
 * class: a right click on the text box, and the opening and clicking of its context menus and menu
 * items. An ancestor handles them through the CLR events below. Each private handler stores the
 * element that fired the original event in the public sender field and then calls RaiseEvent.
 * Subscribers run during that call, so they should read sender then, because the next interaction
 * overwrites it.
 */
using System.Windows;
using System.Windows.Input;
using System.Windows.Controls;

namespace MicroTwit.Views
{
    /// <summary>
    /// Quoted.xaml の相互作用ロジック
    /// </summary>
    public partial class Quoted : UserControl
    {
        /// <summary>
        /// Event names must be unique per owner type, or registration throws when the class is
        /// first used; the QRRE_ prefix keeps these apart from the MenuItem and ContextMenu events
        /// that UserInformation registers.
        /// </summary>
        public static readonly RoutedEvent evt_MouseRightOnText =
            EventManager.RegisterRoutedEvent("QRRE_MouseRightClickOnText", RoutingStrategy.Bubble, typeof(MouseButtonEventHandler), typeof(TextBox));

        public static readonly RoutedEvent evt_cxm_Opened = EventManager.RegisterRoutedEvent("QRRE_cxm_Opened", RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(ContextMenu));

        public static readonly RoutedEvent evt_cxmHyperLink_Click = EventManager.RegisterRoutedEvent("QRRE_cxmHyperLink_Click", RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(MenuItem));

        public static readonly RoutedEvent evt_ctxUserIcon_Click = EventManager.RegisterRoutedEvent("QRRE_ctxUserIcon_Click", RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(MenuItem));

        public static readonly RoutedEvent evt_MenuUserIcon_Click = EventManager.RegisterRoutedEvent("QRRE_MenuUserIcon_Click", RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(MenuItem));

        public static readonly RoutedEvent evt_ctxUserIcon_Opened = EventManager.RegisterRoutedEvent("QRRE_ctxUserIcon_Opened", RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(ContextMenu));

        public static readonly RoutedEvent evt_MenuItem_Click = EventManager.RegisterRoutedEvent("QRRE_MenuItem_Click", RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(MenuItem));

        /// <summary>
        /// Element behind the latest re-raised event; the raised args carry this control as their
        /// source, so handlers get the menu item or text box from here.
        /// </summary>
        public object sender;

        /// <summary>
        /// The accessors forward to AddHandler and RemoveHandler, so subscribing through the CLR
        /// event is the same as calling AddHandler with evt_MouseRightOnText on this control.
        /// </summary>
        public event MouseButtonEventHandler QRRE_MouseRightClickOnText
        {
            add
            {
                AddHandler(Quoted.evt_MouseRightOnText, value);
            }
            remove
            {
                RemoveHandler(Quoted.evt_MouseRightOnText, value);
            }
        }

        public event RoutedEventHandler QRRE_cxm_Opened
        {
            add
            {
                AddHandler(Quoted.evt_cxm_Opened, value);
            }
            remove
            {
                RemoveHandler(Quoted.evt_cxm_Opened, value);
            }
        }

        public event RoutedEventHandler QRRE_cxmHyperLink_Click
        {
            add
            {
                AddHandler(Quoted.evt_cxmHyperLink_Click, value);
            }
            remove
            {
                RemoveHandler(Quoted.evt_cxmHyperLink_Click, value);
            }
        }

        public event RoutedEventHandler QRRE_ctxUserIcon_Click
        {
            add
            {
                AddHandler(Quoted.evt_ctxUserIcon_Click, value);
            }
            remove
            {
                RemoveHandler(Quoted.evt_ctxUserIcon_Click, value);
            }
        }

        public event RoutedEventHandler QRRE_MenuUserIcon_Click
        {
            add
            {
                AddHandler(Quoted.evt_MenuUserIcon_Click, value);
            }
            remove
            {
                RemoveHandler(Quoted.evt_MenuUserIcon_Click, value);
            }
        }

        public event RoutedEventHandler QRRE_ctxUserIcon_Opened
        {
            add
            {
                AddHandler(Quoted.evt_ctxUserIcon_Opened, value);
            }
            remove
            {
                RemoveHandler(Quoted.evt_ctxUserIcon_Opened, value);
            }
        }

        public event RoutedEventHandler QRRE_MenuItem_Click
        {
            add
            {
                AddHandler(Quoted.evt_MenuItem_Click, value);
            }
            remove
            {
                RemoveHandler(Quoted.evt_MenuItem_Click, value);
            }
        }

        public Quoted()
        {
            InitializeComponent();
        }

        private void txtTweet_PreviewMouseRightButtonDown(object sender, MouseButtonEventArgs e)
        {
            // New args are needed because the incoming ones belong to the preview event. They copy
            // device, timestamp and button, and must be MouseButtonEventArgs to match the
            // MouseButtonEventHandler the event was registered with.
            MouseButtonEventArgs arg = new MouseButtonEventArgs(e.MouseDevice, e.Timestamp, e.ChangedButton);
            arg.RoutedEvent = Quoted.evt_MouseRightOnText;
            this.sender = sender;
            // The original e is left unhandled, so this handler does not stop the text box from
            // processing the right click.
            RaiseEvent(arg);
        }

        private void cxm_Opened(object sender, RoutedEventArgs e)
        {
            // The args name the event but no source, so RaiseEvent fills in this control as the
            // source.
            RoutedEventArgs arg = new RoutedEventArgs(Quoted.evt_cxm_Opened);
            this.sender = sender;
            RaiseEvent(arg);
        }

        private void cxmHyperLink_Click(object sender, RoutedEventArgs e)
        {
            RoutedEventArgs arg = new RoutedEventArgs(Quoted.evt_cxmHyperLink_Click);
            // Set before RaiseEvent; assigning it afterwards would leave subscribers reading the
            // element of the previous event.
            this.sender = sender;
            RaiseEvent(arg);
        }

        private void ctxUserIcon_Click(object sender, RoutedEventArgs e)
        {
            RoutedEventArgs arg = new RoutedEventArgs(Quoted.evt_ctxUserIcon_Click);
            this.sender = sender;
            RaiseEvent(arg);
        }

        private void MenuUserIcon_Click(object sender, RoutedEventArgs e)
        {
            RoutedEventArgs arg = new RoutedEventArgs(Quoted.evt_MenuUserIcon_Click);
            this.sender = sender;
            RaiseEvent(arg);
        }
        private void ctxUserIcon_Opened(object sender, RoutedEventArgs e)
        {
            RoutedEventArgs arg = new RoutedEventArgs(Quoted.evt_ctxUserIcon_Opened);
            this.sender = sender;
            RaiseEvent(arg);
        }

        private void MenuItem_Click(object sender, RoutedEventArgs e)
        {
            // Same pattern as the handlers above; what this menu item does is left entirely to
            // subscribers of QRRE_MenuItem_Click.
            RoutedEventArgs arg = new RoutedEventArgs(Quoted.evt_MenuItem_Click);
            this.sender = sender;
            RaiseEvent(arg);
        }
    }
}
