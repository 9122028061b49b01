/*
 * Turns the image's context-menu opening and menu-item clicks into two bubbling routed events of
 * this control, so one handler on an ancestor can serve every image. The element behind each event
 * goes into the public sender field just before the event is raised. Listeners must read that
 * field inside their handler, since the next event overwrites it.
 */
using System.Windows;
using System.Windows.Controls;

namespace MicroTwit.Views
{
    /// <summary>
    /// AttachedImage.xaml の相互作用ロジック
    /// </summary>
    public partial class AttachedImage : UserControl
    {
        /// <summary>
        /// These names are what XAML ancestors attach handlers to, and registering a name twice for
        /// the same owner type throws.
        /// </summary>
        public static readonly RoutedEvent evt_ContextMenuOpening =
            EventManager.RegisterRoutedEvent("AIRE_ContextMenuOpening", RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(AttachedImage));

        public static readonly RoutedEvent evt_MenuItem_Click =
            EventManager.RegisterRoutedEvent("AIRE_MenuItem_Click", RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(AttachedImage));

        /// <summary>
        /// Holds the sender of the most recent re-raised event, as in Quoted and UserInformation.
        /// </summary>
        public object sender;

        public event RoutedEventHandler AIRE_ContextMenuOpening
        {
            add { AddHandler(AttachedImage.evt_ContextMenuOpening, value); }
            remove { RemoveHandler(AttachedImage.evt_ContextMenuOpening, value); }
        }

        public event RoutedEventHandler AIRE_MenuItem_Click
        {
            add { AddHandler(AttachedImage.evt_MenuItem_Click, value); }
            remove { RemoveHandler(AttachedImage.evt_MenuItem_Click, value); }
        }

        public AttachedImage()
        {
            InitializeComponent();
        }

        private void ctxImageMenu_Opening(object sender, ContextMenuEventArgs e)
        {
            RoutedEventArgs arg = new RoutedEventArgs(AttachedImage.evt_ContextMenuOpening);
            // This is set before RaiseEvent because bubbling handlers run synchronously inside
            // that call and read the field there.
            this.sender = sender;
            RaiseEvent(arg);
        }

        /// <summary>
        /// All eight menu items share this handler; listeners tell them apart by this.sender's Name.
        /// </summary>
        private void MenuItem_Click(object sender, RoutedEventArgs e)
        {
            RoutedEventArgs arg = new RoutedEventArgs(AttachedImage.evt_MenuItem_Click);
            this.sender = sender;
            RaiseEvent(arg);
        }
    }
}
