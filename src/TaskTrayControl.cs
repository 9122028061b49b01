/*
 * Runs the notification-area icon for the main window. It creates the window's NotifyIcon, picks
 * an icon image and tooltip from an IconStatus, and builds a three-item context menu for fetching,
 * settings and exit. The static form field is set by the constructor and read by every other
 * member, so the constructor must run before initTaskTrayIcon, setIcon or any menu handler touches
 * form.notifyIcon. The settings handler snapshots settings, shows the preferences dialog modally,
 * then compares old and new values and pushes only the changed groups back into the window.
 * Tooltips are cut to fit before they are set.
 */
using System;
using System.Reflection;
using System.Windows;
using System.Windows.Forms;
using System.Globalization;

namespace MicroTwit
{
   class TaskTrayControl
   {
		/// <summary>
		/// Static, so every instance works against the window passed to the most recent constructor
		/// call.
		/// </summary>
		private static MainWindow form;
		/// <summary>
		/// Written by setIcon and read by setNextTime, which refreshes the next-fetch tooltip only
		/// while this is online.
		/// </summary>
		private IconStatus status;
		/// <summary>
		/// Set by setNextTime; until then it holds DateTime's default value, which the online
		/// tooltip would show.
		/// </summary>
		private DateTime nextTime;
		/// <summary>
		/// Non-null only while the preferences dialog is open; settingItem_Click checks it so a
		/// second click does not open another dialog.
		/// </summary>
		private Preferences.TreePref prefDialog;

		/// <summary>
		/// Icon paths are relative, so System.Drawing.Icon resolves them against the process's
		/// current directory; offline and noauth share one file.
		/// </summary>
		private static class MakeIconName
		{
			public static String getOnline()
			{
				return @"icons\online.ico";
			}
			public static String getOffline()
			{
				return @"icons\offline.ico";
			}
			public static String getMention()
			{
				return @"icons\mention.ico";
			}
			public static String getCaution()
			{
				return @"icons\caution.ico";
			}
		}
		/// <summary>
		/// setIcon gives mention, online, caution and noauth their own branch, and offline falls
		/// through to the default branch.
		/// </summary>
		internal enum IconStatus
		{
			/// <summary>メンションアイコン</summary>
			mention = 0,
			/// <summary>CRCアイコン</summary>
			caution,
			/// <summary>オフラインアイコン</summary>
			offline,
			/// <summary>オンラインアイコン</summary>
			online,
			/// <summary>未認証アイコン</summary>
			noauth
		};

		log4net.ILog log4net = global::log4net.LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);

        /// <summary>
        /// Gives the window a new NotifyIcon with no image, no menu and not yet visible;
        /// initTaskTrayIcon completes the setup.
        /// </summary>
        internal TaskTrayControl(MainWindow mainWindow)
		{
			form = mainWindow;
			status = IconStatus.online;
			form.notifyIcon = new NotifyIcon();
        }

		/// <summary>
		/// Sets the online icon first so the tray entry has an image when it becomes visible, then
		/// builds the menu and routes clicks to the window's handler.
		/// </summary>
		internal void initTaskTrayIcon()
		{
			// 初期アイコンの設定
			setIcon(IconStatus.online);

			// NotifyIconの表示
			form.notifyIcon.Visible = true;
			makeContextMenu();

			// マウスクリック時のイベントハンドラの登録
			form.notifyIcon.MouseClick += new MouseEventHandler(form.notifyIcon_MouseClick);
			//NotifyIcon.MouseClick には、Windows Forms MouseEventArgsを受け取るMouseEventHandlerメソッドを使用します。
			//detail
			//https://msdn.microsoft.com/ja-jp/library/system.windows.forms.notifyicon.mouseclick(v=vs.110).aspx
		}

		/// <summary>
		/// Sets the UI culture from LANGUAGE_DEFAULT before any resource text is read: "0" selects
		/// en-US and any other value ja-JP. Each call builds a new ContextMenuStrip and replaces
		/// the one already attached.
		/// </summary>
		internal void makeContextMenu()
		{
			if (Properties.Settings.Default.LANGUAGE_DEFAULT.Equals("0"))
			{
				CultureResources.ChangeCulture(CultureInfo.GetCultureInfo("en-US"));
			}
			else
			{
				CultureResources.ChangeCulture(CultureInfo.GetCultureInfo("ja-JP"));
			}
			// Items appear in the order they are added: fetch, settings, exit.
			var menu = new System.Windows.Forms.ContextMenuStrip();

			var getItem = new ToolStripMenuItem();
			getItem.Text = Properties.Resources.GetNew;
			// Image.FromFile throws if the file is missing, which stops the menu from being built
			// or attached.
			getItem.Image = System.Drawing.Image.FromFile(@"icons\ctxRetrieve.png"); //取得する
			menu.Items.Add(getItem);
			getItem.Click += new EventHandler(this.getItem_Click);

			var settingItem = new ToolStripMenuItem();
			settingItem.Text = Properties.Resources.MenuSetting;
			settingItem.Image = System.Drawing.Image.FromFile(@"icons\ctxSettings.png");
			menu.Items.Add(settingItem);
			settingItem.Click += new EventHandler(this.settingItem_Click);

			var exitItem = new ToolStripMenuItem();
			exitItem.Text = Properties.Resources.MenuExit;
			exitItem.Image = System.Drawing.Image.FromFile(@"icons\ctxExit.png");
			menu.Items.Add(exitItem);
			exitItem.Click += new EventHandler(this.exitItem_Click);

			// コンテキストメニューを関連付ける
			form.notifyIcon.ContextMenuStrip = menu;
		}

		/// <summary>
		/// Disposing the NotifyIcon removes it from the notification area.
		/// </summary>
		internal void closeTaskTrayIcon()
		{
			form.notifyIcon.Dispose();
		}
		/// <summary>
		/// 終了のイベントハンドラ
		/// </summary>
		private void exitItem_Click(Object sender, EventArgs e)
		{
			// The window is marked for a real exit before the application shuts down. Any
			// exception from disposing the icon or from Shutdown is swallowed.
			form.setRealExit(true);
			try
			{
				form.notifyIcon.Dispose();
				System.Windows.Application.Current.Shutdown();  //終了コマンド
			}
			catch
			{ }
		}
		/// <summary>
		/// Logs an empty message, then awaits authenticationComplete with an empty string on a new
		/// TootGet built with instance 0.
		/// </summary>
		private async void testItem_Click(Object sender, EventArgs e)
		{
			log4net.Info("");
			TootGet tg = new TootGet(0);
			await tg.authenticationComplete("");
		}

		/// <summary>
		/// 設定のイベントハンドラ
		/// </summary>
		private void settingItem_Click(Object sender, EventArgs e)
		{
			// ShowDialog is modal, so the comparisons after it run only once the dialog has
			// closed.
			if (prefDialog == null) {
				// Snapshot of every setting whose change needs a window update; each value is
				// compared with the saved setting after the dialog closes.
				int oldInterval = Properties.Settings.Default.INTERVAL;
				int oldImageAlgo = Properties.Settings.Default.IMAGE_ALGO;
				string oldColorBG = Properties.Settings.Default.COLOR_WINDOW_BACK;
				string oldColor = Properties.Settings.Default.COLOR_TEXT;
				string oldTweetFontSize = Properties.Settings.Default.TWEET_FONT_SIZE;
				string oldUserIconSize = Properties.Settings.Default.USER_ICON_SIZE;
				string oldUserNameFontSize = Properties.Settings.Default.USER_NAME_FONT_SIZE;
				string oldScreenNameFontSize = Properties.Settings.Default.SCREENNAME_FONT_SIZE;
				string oldTweetTimeFontSize = Properties.Settings.Default.TWEET_TIME_FONT_SIZE;
				string oldRetweetUserFontSize = Properties.Settings.Default.RETWEET_USER_FONT_SIZE;
				string oldRetweetUserIconSize = Properties.Settings.Default.RETWEET_USER_ICON_SIZE;
				string oldRetweetedUserFontSize = Properties.Settings.Default.RETWEETED_USER_FONT_SIZE;
				string oldRetweetedUserIconSize = Properties.Settings.Default.RETWEETED_USER_ICON_SIZE;
				string oldFavoritedUserFontSize = Properties.Settings.Default.FAVORITED_USER_FONT_SIZE;
				string oldFavoritedUserIconSize = Properties.Settings.Default.FAVORITED_USER_ICON_SIZE;
				double oldSearchBoxFontSize = Properties.Settings.Default.SEARCH_BOX_FONT_SIZE;
				int oldUserInfoIconSize = Properties.Settings.Default.USER_INFO_ICON_SIZE;
				int oldUserInfoFontSize = Properties.Settings.Default.USER_INFO_FONT_SIZE;
				double oldImageRatio = Properties.Settings.Default.IMAGE_RATIO;
				prefDialog = new Preferences.TreePref(this);
				prefDialog.ShowDialog();
				// Cleared so the next click can open a new dialog.
				prefDialog = null;

				if (oldInterval != Properties.Settings.Default.INTERVAL)
				{
					// An interval change reschedules the timeline timer with false, whereas the
					// manual fetch item passes true.
					form.UpdateTimer(MainWindow.TWEET_MODE.Timeline, false);
				}
				if (oldImageAlgo != Properties.Settings.Default.IMAGE_ALGO)
				{
					form.updateAlgorithm();
				}
				// Runs on every close, even if the ratio did not change. Up to 25 gives both
				// orientations Horizontal, up to 50 gives head Vertical and line Horizontal, and
				// above 50 gives both Vertical; for example, 40 gives Vertical and Horizontal.
				if (Properties.Settings.Default.IMAGE_RATIO <= 25)
				{
					Properties.Settings.Default.StackImageHead = Orientation.Horizontal.ToString();
					Properties.Settings.Default.StackImageLine = Orientation.Horizontal.ToString();
				}
				else if (Properties.Settings.Default.IMAGE_RATIO <= 50)
				{
					Properties.Settings.Default.StackImageHead = Orientation.Vertical.ToString();
					Properties.Settings.Default.StackImageLine = Orientation.Horizontal.ToString();
				}
				else
				{
					Properties.Settings.Default.StackImageHead = Orientation.Vertical.ToString();
					Properties.Settings.Default.StackImageLine = Orientation.Vertical.ToString();
				}
				// Recomputed on every close as 2.2 times the font size, so 12 gives 26.4, and
				// saved together with the orientations above.
				Properties.Settings.Default.SEARCH_BOX_HEIGHT = Properties.Settings.Default.SEARCH_BOX_FONT_SIZE * 2.2;	//プロパティが更新された事を反映させる為
				Properties.Settings.Default.Save();
				// A change to the text colour, any tweet font or icon size, or the image ratio
				// triggers a single updateColorAndFont call.
				if (oldColor != Properties.Settings.Default.COLOR_TEXT ||
					oldTweetFontSize != Properties.Settings.Default.TWEET_FONT_SIZE ||
					oldUserIconSize != Properties.Settings.Default.USER_ICON_SIZE ||
					oldUserNameFontSize != Properties.Settings.Default.USER_NAME_FONT_SIZE ||
					oldScreenNameFontSize != Properties.Settings.Default.SCREENNAME_FONT_SIZE ||
					oldTweetTimeFontSize != Properties.Settings.Default.TWEET_TIME_FONT_SIZE||
					oldRetweetUserFontSize != Properties.Settings.Default.RETWEET_USER_FONT_SIZE ||
					oldRetweetUserIconSize != Properties.Settings.Default.RETWEET_USER_ICON_SIZE ||
					oldRetweetedUserFontSize != Properties.Settings.Default.RETWEETED_USER_FONT_SIZE ||
					oldRetweetedUserIconSize != Properties.Settings.Default.RETWEETED_USER_ICON_SIZE ||
					oldFavoritedUserFontSize != Properties.Settings.Default.FAVORITED_USER_FONT_SIZE ||
					oldFavoritedUserIconSize != Properties.Settings.Default.FAVORITED_USER_ICON_SIZE ||
					oldImageRatio != Properties.Settings.Default.IMAGE_RATIO)
				{
					form.updateColorAndFont();

				}
				if (oldColorBG != Properties.Settings.Default.COLOR_WINDOW_BACK)
				{
					form.updateBackgroundColor();
				}
				// The derived height sizes the search border, both search columns, the result
				// list's top margin and the back button, so they follow the font size.
				if (oldSearchBoxFontSize != Properties.Settings.Default.SEARCH_BOX_FONT_SIZE)
				{
					form.txtSearch.FontSize = Properties.Settings.Default.SEARCH_BOX_FONT_SIZE;
					form.bdrSearch.Height = Properties.Settings.Default.SEARCH_BOX_HEIGHT;
					form.colBackSearch.Width = new GridLength(Properties.Settings.Default.SEARCH_BOX_HEIGHT);
					form.colDoSearch.Width = new GridLength(Properties.Settings.Default.SEARCH_BOX_HEIGHT);
					form.MainListSearch.Margin = new Thickness(0, Properties.Settings.Default.SEARCH_BOX_HEIGHT, 0, 0);
					form.btnBackUserInfo.Width = Properties.Settings.Default.SEARCH_BOX_HEIGHT;
				}
				// The icon size drives the user-info picture and both side rectangles; the font
				// size drives the labels and the small images beside them.
				if (oldUserInfoFontSize != Properties.Settings.Default.USER_INFO_FONT_SIZE || oldUserInfoIconSize != Properties.Settings.Default.USER_INFO_ICON_SIZE)
				{
					form.imgUserInfoIcon.Width = Properties.Settings.Default.USER_INFO_ICON_SIZE;
					form.lblUserInfoDescription.FontSize = Properties.Settings.Default.USER_INFO_FONT_SIZE;
					form.lblUserInfoFollowers.FontSize = Properties.Settings.Default.USER_INFO_FONT_SIZE;
					form.lblUserInfoFriends.FontSize = Properties.Settings.Default.USER_INFO_FONT_SIZE;
					form.lblUserInfoName.FontSize = Properties.Settings.Default.USER_INFO_FONT_SIZE;
					form.lblUserInfoScreeName.FontSize = Properties.Settings.Default.USER_INFO_FONT_SIZE;
					form.lblUserInfoStatuses.FontSize = Properties.Settings.Default.USER_INFO_FONT_SIZE;
					form.txtUserInfoUrl.FontSize = Properties.Settings.Default.USER_INFO_FONT_SIZE;
					form.imgUserInfoFollowers.Width = Properties.Settings.Default.USER_INFO_FONT_SIZE;
					form.imgUserInfoFriends.Width = Properties.Settings.Default.USER_INFO_FONT_SIZE;
					form.imgUserInfoStatuses.Width = Properties.Settings.Default.USER_INFO_FONT_SIZE;
					form.imgUserInfoUrl.Width = Properties.Settings.Default.USER_INFO_FONT_SIZE;
					form.rctUserInfoIconL.Width = Properties.Settings.Default.USER_INFO_ICON_SIZE;
					form.rctUserInfoIconR.Width = Properties.Settings.Default.USER_INFO_ICON_SIZE;
				}
				// Caption sizes and the resize mode are applied on every close, whether or not
				// they changed.
				form.txtCaptionTitleAppName.FontSize = Properties.Settings.Default.CAPTION_TITLE_FONT_SIZE;
				form.txtCaptionTitleVersion.FontSize = Properties.Settings.Default.CAPTION_TITLE_FONT_SIZE;
				form.icoWindowTitle.Width = Properties.Settings.Default.CAPTION_IMAGE_SIZE;
				form.btnCaptionClose.FontSize = Properties.Settings.Default.CAPTION_CLOSE_SIZE;
				form.btnCaptionTop.FontSize = Properties.Settings.Default.CAPTION_CLOSE_SIZE;
				form.btnCaptionSearch.Width = Properties.Settings.Default.CAPTION_CLOSE_SIZE;
				form.ResizeMode = Properties.Settings.Default.WINDOW_RESIZE_NO ? ResizeMode.NoResize : ResizeMode.CanResize;
			}
		}

		private void getItem_Click(Object sender, EventArgs e)
		{
			// The manual fetch calls UpdateTimer with true; the interval-change path passes false.
			form.UpdateTimer(MainWindow.TWEET_MODE.Timeline, true);
		}

		/// <summary>
		/// For states that need no index; idx is read only in the caution branch.
		/// </summary>
		internal void setIcon(IconStatus ics)
		{
			this.setIcon(ics, 0);
		}
				
		/// <summary>
		/// Records the state, disposes the current image, then loads the new one and rewrites the
		/// tooltip. Any exception, such as a missing icon file, is logged as a warning and not
		/// rethrown, and status keeps the new value.
		/// </summary>
		internal void setIcon(IconStatus ics, int idx)
		{
			status = ics;
			if (form.notifyIcon.Icon != null) { form.notifyIcon.Icon.Dispose(); }
			try
			{
				string appName = Properties.Settings.Default.APPNAME;
				switch (status) {
					case IconStatus.mention:
						form.notifyIcon.Icon = new System.Drawing.Icon(MakeIconName.getMention());
						makeToolTip(appName + System.Environment.NewLine + Properties.Resources.ToolTipMensioned);
						break;
					case IconStatus.online:
						form.notifyIcon.Icon = new System.Drawing.Icon(MakeIconName.getOnline());
						// The online tooltip shows the next fetch time held in nextTime.
						makeToolTip(appName + System.Environment.NewLine + getTooltipMessageNextTime());
						break;
					case IconStatus.caution:
						CautionIcons ci = new CautionIcons();
						// For caution, idx chooses which generated icon CautionIcons builds.
						form.notifyIcon.Icon = ci.makeDrawingIcon(idx);
						ci = null;
						makeToolTip(appName + System.Environment.NewLine + Properties.Resources.ToolTipCaution);
						break;
					case IconStatus.noauth:
						form.notifyIcon.Icon = new System.Drawing.Icon(MakeIconName.getOffline());
						makeToolTip(appName + System.Environment.NewLine + Properties.Resources.ToolTipNoAuth);
						break;
					default:
						form.notifyIcon.Icon = new System.Drawing.Icon(MakeIconName.getOffline());
						makeToolTip(appName + System.Environment.NewLine + Properties.Resources.ToolTipOffline);
						break;
				}
			}
			catch (Exception e)
			{
				log4net.Warn(e.Message);
			}
		}

		internal IconStatus getStatus()
		{
			return status;
		}
				
		/// <summary>
		///　次回タイムライン取得予定時間
		/// </summary>
		internal void setNextTime(int nextmin)
		{
			// Now plus nextmin minutes; for example, 5 at 10:00:00 gives 10:05:00. In any other
			// state the tooltip keeps its message until setIcon(online) shows this time.
			nextTime = System.DateTime.Now.AddMinutes(nextmin);
			if (status == IconStatus.online)
			{
				makeToolTip(Properties.Settings.Default.APPNAME + System.Environment.NewLine + getTooltipMessageNextTime());
				log4net.DebugFormat("setNextTime({2}min):now={0}, next={1}", System.DateTime.Now.ToLongTimeString(), nextTime.ToLongTimeString(), nextmin);
			}
		}

		/// <summary>
		///　次回タイムライン取得予定時間
		/// </summary>
		private String getTooltipMessageNextTime()
		{
			// The time uses the current culture's long time pattern.
			return String.Format("{0} {1}", Properties.Resources.ToolTipNextTime, nextTime.ToLongTimeString());
		}

		/// <summary>
		///　TaskTrayにメッセージを表示する
		/// </summary>
		internal void DisplayNewMailBaloon(string message)
		{
			// The message is shown as given, without the length cut that makeToolTip applies.
			form.notifyIcon.BalloonTipTitle = Properties.Resources.BalloonTipTitle;
			form.notifyIcon.BalloonTipText = message;
			form.notifyIcon.BalloonTipIcon = ToolTipIcon.Info;
			// バルーンチップを表示し、10秒間表示させる
			form.notifyIcon.ShowBalloonTip(10000);
		}

		/// <summary>
		///　TaskTrayにポップアップメッセージを表示する
		/// </summary>
		internal void makeToolTip(string message)
		{
			// A message longer than 63 characters keeps its first 62 and gains '…', so 70
			// characters become 62 plus the ellipsis. Any exception, such as a null message, is
			// logged instead of thrown.
			int messageMax = 63;
			//TaskTrayのポップアップメッセージは63文字までしか設定できないので、省略記号を含めて63文字に制限する
			try{
				string tempString = message.Length>messageMax?message.Remove(messageMax - 1)+ '…':message;

				form.notifyIcon.Text = tempString;
			}
			catch(Exception ex)
			{
				log4net.Warn("Faild to set notify message:"+ex.Message);
			}
		}

   }
}
