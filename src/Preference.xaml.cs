/*
 * Runs the preferences window: it shows the license text, edits an ordered list of message filter
 * rules, sets the window and text colors and the UI language, and starts PIN authorization. The
 * filter rules live in filterlist, loaded from and saved back to the FILTER_LIST setting as JSON
 * through FilterControl. Every edit changes filterlist first and then calls updateGrid, which
 * rebuilds the grid rows in the same order, so a grid row index is always the matching filterlist
 * index. The color combos and setColorCombo both walk the properties of Brushes, so a color's
 * position must match in both walks. OK saves everything, while Cancel reloads the stored settings
 * and saves them back.
 */
using System;
using System.Collections.ObjectModel;
using System.Drawing;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Globalization;
using System.Reflection;
using System.ComponentModel;
using log4net;

namespace MicroTwit
{
    /// <summary>
    /// Preference.xaml の相互作用ロジック
    /// </summary>
    public partial class Preference : Window
    {
        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="taskTrayControl">タスクトレイ制御</param>
        internal Preference(TaskTrayControl taskTrayControl)
        {
            // InitializeComponent must run first, because every step below uses controls created
            // from the XAML.
            InitializeComponent();
            // Kept so that a language change can rebuild the tray context menu; it may be null,
            // and cmbLanguage_SelectionChanged checks for that.
            this.taskTrayControl = taskTrayControl;
            try
            {
                // The relative path is resolved against the current working directory; if the file
                // cannot be opened or read, the catch shows the exception message in the license
                // box instead.
                StreamReader sr = new StreamReader("LICENSE_and_NOTICE.TXT");
                this.LicenseTxt.Text = sr.ReadToEnd();
                sr.Close();
            }
            catch(Exception ex)
            {
                // Any exception here is shown to the user and not rethrown, so the window still
                // opens without the license text.
                this.LicenseTxt.Text = ex.Message;
            }

            //アイコンコンボ作成
            makeIconComboboxContent();

            //フィルターをとりだし
            this.filterlist = new ObservableCollection<Filter>();
            // Replaces the empty collection made just above with the rules parsed from the stored
            // JSON, then fills the grid.
            this.loadFilterGrid(Properties.Settings.Default.FILTER_LIST);
            // The color combos are filled here, but no color is selected until Window_Loaded calls
            // setColorCombo.
            this.makeColorComboboxContent();
        }

        /// <summary>
        /// グリッド用フォーマットクラス
        /// </summary>
        private class FilterGrid
        {
            /// <summary>
            /// Where
            /// </summary>
            public string Where { get; set; }
            /// <summary>
            /// What
            /// </summary>
            public string What { get; set; }
            /// <summary>
            /// Description
            /// </summary>
            public string  Description { get; set; }
            /// <summary>
            /// アイコン
            /// </summary>
            public ImageSource Icon { get; set; }
            /// <summary>
            /// Backカラー
            /// </summary>
            public string Color { get; set; }
        }

        /// <summary>
        /// コンボボックス用アイコンフォーマットクラス
        /// </summary>
        private class IconCombo
        {
            /// <summary>
            /// アイコン
            /// </summary>
            public ImageSource Icon { get; set; }
        }

        /// <summary>
        /// コンボボックス用カラーフォーマットクラス
        /// </summary>
        private class ColorCombo
        {
            /// <summary>
            /// 色
            /// </summary>
            public string Color { get; set; }
        }

        /// <summary>
        /// OKボタン押したとき
        /// </summary>
        private void buttonOk_Click(object sender, RoutedEventArgs e)
        {
            // tabCurrent and tabViewCurrent are kept up to date by tabControl1_SelectionChanged,
            // and Window_Loaded reads them back to reopen the same tabs next time.
            Properties.Settings.Default.CURRENT_TAB = this.tabCurrent;
            Properties.Settings.Default.CURRENT_TAB_VIEW = this.tabViewCurrent;
            this.savePreferences();
            // tweetGet is set only by btnGetPin_Click, so the PIN in the box is handed over only
            // if the authorize page was opened during this session.
            if (tweetGet != null)
                tweetGet.authenticationComplete(this.txtAuthPin.Text);
            this.Close();
        }

        /// <summary>
        /// キャンセルボタン押したとき
        /// </summary>
        private void buttonCancel_Click(object sender, RoutedEventArgs e)
        {
            // Reload drops every unsaved in-memory setting, such as colors picked in the combos or
            // tokens cleared by btnResetAuth_Click, and restores the last saved values.
            Properties.Settings.Default.Reload();
            // Rebuilds filterlist from the reloaded JSON so that savePreferences below writes back
            // the stored rules instead of the edited ones.
            this.loadFilterGrid(Properties.Settings.Default.FILTER_LIST);
            Properties.Settings.Default.CURRENT_TAB = this.tabCurrent;
            Properties.Settings.Default.CURRENT_TAB_VIEW = this.tabViewCurrent;
            this.savePreferences();
        }

        /// <summary>
        /// リンククリック
        /// </summary>
        private void Hyperlink_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                System.Diagnostics.Process.Start(HyperLink.NavigateUri.ToString());
            }catch(Exception ex)
            {
                // A failure to start the link is only logged as a warning; the window stays
                // usable.
                log4net.Warn(ex.Message);
            }
        }

        /// <summary>
        /// PIN取得用の認証ページを開く
        /// </summary>
        private void btnGetPin_Click(object sender, RoutedEventArgs e)
        {
            oldPinCode = Properties.Settings.Default.PIN_CODE;
            // Each press makes a new TweetGet; the authorize URI it builds is opened in the
            // default browser, and the user then types the PIN shown there into txtAuthPin.
            tweetGet = new TweetGet(0);
            System.Diagnostics.Process.Start(tweetGet.makeAuthorizeUri().ToString());
        }

        /// <summary>
        /// インターバル変更した時に時間の振れ幅を表示
        /// </summary>
        private void txtIntervalFuzzy_TextChanged(object sender, TextChangedEventArgs e)
        {
            // Also called with null arguments from Window_Loaded and cmbLanguage_SelectionChanged,
            // since it reads only the text boxes, never its arguments.
            int interval;
            int intervalFuzzy;
            //表示
            if (this.txtInterval != null && this.txtIntervalFuzzy != null && this.lblIntervalFuzzyResult != null &&
                int.TryParse(this.txtInterval.Text, out interval) && int.TryParse(this.txtIntervalFuzzy.Text, out intervalFuzzy))
            {
                // Integer arithmetic: interval 10 and fuzz 30 give 10*30/100 = 3, so the range is
                // 7-13; interval 1 and fuzz 150 give 1*150/100 = 1, so low is Max(1, 0) = 1 and
                // high is 2. The low end never drops below 1.
                int low = Math.Max(1, interval - interval * intervalFuzzy / 100);
                int high = interval + interval * intervalFuzzy / 100;
                this.lblIntervalFuzzyResult.Content = string.Format("{0}: {1}-{2}{3}",
                    Properties.Resources.RetrieveInterval, low, high, Properties.Resources.Minutes);
            }
        }

        /// <summary>
        /// リセットボタン押したとき
        /// </summary>
        private void btnReset_Click(object sender, RoutedEventArgs e)
        {
            // The settings wipe runs only if the user answers Yes.
            MessageBoxResult result = MessageBox.Show(
                Properties.Resources.MessageDeleteAll,
                Properties.Resources.Confirmation, 
                MessageBoxButton.YesNo, MessageBoxImage.Warning);
            if (result == MessageBoxResult.Yes)
            {
                //フィルター
                string filter = Properties.Settings.Default.FILTER_LIST;
                //ツイートID
                string tid = Properties.Settings.Default.TWEET_ID;
                //アクセストークン
                string at = Properties.Settings.Default.ACCESS_TOKEN;
                //アクセストークンシークレット
                string ats = Properties.Settings.Default.ACCESS_TOKEN_SECRET;
                //pin code
                string pc = Properties.Settings.Default.PIN_CODE;
                // Reset returns every setting to its default, so the filters, tweet ID, tokens and
                // PIN saved just above are written back before Save, and only those survive the
                // reset.
                Properties.Settings.Default.Reset();
                Properties.Settings.Default.FILTER_LIST = filter;
                Properties.Settings.Default.TWEET_ID = tid;
                Properties.Settings.Default.ACCESS_TOKEN = at;
                Properties.Settings.Default.ACCESS_TOKEN_SECRET = ats;
                Properties.Settings.Default.PIN_CODE = pc;
                Properties.Settings.Default.Save();
                // Reselects the combos to match the restored default colors; the selection
                // handlers then write the same color names back into the settings.
                this.setColorCombo(this.cmbWindowColor,Properties.Settings.Default.COLOR_WINDOW_BACK);
                this.setColorCombo(this.cmbTextColor,Properties.Settings.Default.COLOR_TEXT);
            }
        }

        /// <summary>
        /// 認証解除を押した
        /// </summary>
        private void btnResetAuth_Click(object sender, RoutedEventArgs e)
        {
            MessageBoxResult result = MessageBox.Show(
                Properties.Resources.MessageDeleteAuth, 
                Properties.Resources.Confirmation, 
                MessageBoxButton.YesNo, MessageBoxImage.Warning);
            if (result == MessageBoxResult.Yes)
            {
                // Cleared only in memory; they are saved when OK calls savePreferences, and a
                // Cancel before that restores them through Reload.
                Properties.Settings.Default.ACCESS_TOKEN = null;
                Properties.Settings.Default.ACCESS_TOKEN_SECRET = null;
                Properties.Settings.Default.TWEET_ID = null;
            }
        }

        /// <summary>
        /// UIの言語選択が変化した時
        /// </summary>
        private void cmbLanguage_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Index 0 picks English and any other index picks Japanese.
            if (cmbLanguage.SelectedIndex == 0)
                CultureResources.ChangeCulture(CultureInfo.GetCultureInfo("en-US"));
            else
                CultureResources.ChangeCulture(CultureInfo.GetCultureInfo("ja-JP"));
            // The tray menu is rebuilt so its labels follow the new culture.
            if(taskTrayControl != null)
                this.taskTrayControl.makeContextMenu();
            // Rebuilds the interval label so its text comes from the resources again after the
            // culture switch.
            this.txtIntervalFuzzy_TextChanged(null, null);
        }

        /// <summary>
        /// フィルター設定地
        /// </summary>
        /// <param name="jsonstring">フィルタjsonデータ</param>
        private void loadFilterGrid(string jsonstring)
        {
            // Replaces filterlist with a new collection, so a reference to the old list held
            // elsewhere does not see later edits.
            FilterControl filter = new FilterControl();
            this.filterlist = filter.jsonToFilter(jsonstring);
            updateGrid();
        }

        /// <summary>
        /// JSON 出力
        /// </summary>
        /// <returns>フィルターやアイコンや背景つきのもじれつ</returns>
        private string filterToJson()
        {
            FilterControl filter = new FilterControl();
            return filter.filterToJson(filterlist);
        }

        /// <summary>
        /// 追加きたきた
        /// </summary>
        private void btnRuleAppend_Click(object sender, RoutedEventArgs e)
        {
            Filter f = new Filter();
            // A rule is added only when both What and Where are chosen and the content is not
            // blank; icon and background are taken as they are, which is -1 when nothing is
            // chosen.
            if(this.cmbRuleWhat.SelectedIndex >=0 && this.cmbRuleWhere.SelectedIndex >= 0 && !string.IsNullOrWhiteSpace(this.txtRuleContent.Text))
            {
                f.what = this.cmbRuleWhat.SelectedIndex;
                f.where = this.cmbRuleWhere.SelectedIndex;
                f.content = this.txtRuleContent.Text;
                f.icon = this.cmbRuleIcon.SelectedIndex;
                f.background = this.cmbRuleBackColor.SelectedIndex;
                // New rules go at the end, which is also their position in the grid after
                // updateGrid.
                filterlist.Add(f);
                updateGrid();
            }
        }

        /// <summary>
        /// 削除ボタンおされた
        /// </summary>
        private void btnRuleDelete_Click(object sender, RoutedEventArgs e)
        {
            // SelectedIndex is -1 when no row is selected, and then nothing is removed.
            int index = this.grdFilter.SelectedIndex;
            if(index>=0)
                this.filterlist.RemoveAt(index);
            updateGrid();
        }

        /// <summary>
        /// 更新ボタンおされた
        /// </summary>
        private void btnRuleUpdate_Click(object sender, RoutedEventArgs e)
        {
            // Unlike append, no field is checked here, so an unselected combo stores -1 in the
            // rule.
            Filter f = new Filter();
            f.what = this.cmbRuleWhat.SelectedIndex;
            f.where = this.cmbRuleWhere.SelectedIndex;
            f.content = this.txtRuleContent.Text;
            f.icon = this.cmbRuleIcon.SelectedIndex;
            f.background = this.cmbRuleBackColor.SelectedIndex;
            int index = this.grdFilter.SelectedIndex;
            if (index>=0)
                this.filterlist[index] = f;
            updateGrid();
        }

        /// <summary>
        /// グリッド選択変わった
        /// </summary>
        private void grdFilter_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            int index = this.grdFilter.SelectedIndex;
            if (index >= 0)
            {
                // Works because the grid rows are built from filterlist in the same order, so a
                // row index is also the rule's index.
                this.cmbRuleWhat.SelectedIndex = this.filterlist[index].what;
                this.cmbRuleWhere.SelectedIndex = this.filterlist[index].where;
                this.txtRuleContent.Text = this.filterlist[index].content;
                this.cmbRuleIcon.SelectedIndex = this.filterlist[index].icon;
                this.cmbRuleBackColor.SelectedIndex = this.filterlist[index].background;
            }
        }

        /// <summary>
        /// 上ボタンおされた
        /// </summary>
        private void ctxMenuUp_Click(object sender, RoutedEventArgs e)
        {
            if (this.grdFilter.SelectedIndex > 0)
            {
                // Moves the rule one place up; the check above blocks row 0 and no selection.
                this.filterlist.Move(this.grdFilter.SelectedIndex, this.grdFilter.SelectedIndex - 1);
                updateGrid();
            }
        }

        /// <summary>
        /// 下ボタンおされた
        /// </summary>
        private void ctxMenuDown_Click(object sender, RoutedEventArgs e)
        {
            // Items.Count equals the number of rules, since the grid is rebuilt from filterlist,
            // so the last row cannot move down.
            if (this.grdFilter.SelectedIndex >= 0 && this.grdFilter.SelectedIndex < this.grdFilter.Items.Count - 1)
            {
                this.filterlist.Move(this.grdFilter.SelectedIndex, this.grdFilter.SelectedIndex + 1);
                updateGrid();
            }
        }

        /// <summary>
        /// 開いた
        /// </summary>
        private void ctxGridFilter_Opened(object sender, RoutedEventArgs e)
        {
            // With no selection (-1) Up stays enabled, but the click handler's own check then does
            // nothing.
            this.ctxMenuUp.IsEnabled = !(this.grdFilter.SelectedIndex == 0);
            // With no selection (-1) Down is enabled whenever the list has rules; its click
            // handler rejects -1 as well.
            this.ctxMenuDown.IsEnabled = (this.grdFilter.SelectedIndex < this.grdFilter.Items.Count - 1);
        }

        /// <summary>
        /// グリッド更新
        /// </summary>
        private void updateGrid()
        {
            // Replaces the whole ItemsSource with fresh rows instead of editing rows in place,
            // turning each rule's stored indexes into the display strings, icon image and color
            // name.
            ObservableCollection<FilterGrid> glist = new ObservableCollection<FilterGrid>();
            FilterControl filter = new FilterControl();
            CautionIcons icons = new CautionIcons();
            foreach (Filter f in filterlist)
            {
                glist.Add(new FilterGrid
                {
                    Where = filter.getWhereString(f.where),
                    What = filter.getWhatString(f.what),
                    Description = f.content,
                    Icon = icons.makeImageSource(f.icon),
                    Color = filter.getColorString(f.background)
                });
            }
            this.grdFilter.ItemsSource = glist;
        }

        /// <summary>
        /// アイコンコンボ初期化
        /// </summary>
        private void makeIconComboboxContent()
        {
            ObservableCollection<IconCombo> iccollection = new ObservableCollection<IconCombo>();
            CautionIcons icons = new CautionIcons();
            // The position of an icon in this combo is what btnRuleAppend_Click stores as a rule's
            // icon, and updateGrid passes that stored value back to makeImageSource.
            foreach (CautionIconList icon in icons.xmlToList())
            {
                IconCombo ic = new IconCombo();
                ic.Icon = icons.makeImageSource(icon.id);
                iccollection.Add(ic);
            }
            this.cmbRuleIcon.ItemsSource = iccollection;
        }

        /// <summary>
        /// 色コンボ初期化
        /// </summary>
        private void makeColorComboboxContent()
        {
            ObservableCollection<ColorCombo> cocollection = new ObservableCollection<ColorCombo>();
            // One entry per Brushes property, in reflection order; a combo's selected index is
            // what rules store as background, and FilterControl.getColorString turns it back into
            // a name.
            foreach (PropertyInfo info in typeof(System.Windows.Media.Brushes).GetProperties())
            {
                ColorCombo c = new ColorCombo();
                c.Color = info.Name;
                cocollection.Add(c);
            }
            // All three combos share one collection object as their item source.
            this.cmbWindowColor.ItemsSource = cocollection;
            this.cmbTextColor.ItemsSource = cocollection;
            this.cmbRuleBackColor.ItemsSource = cocollection;

        }

        /// <summary>
        /// 色選択
        /// </summary>
        /// <param name="cmb">選択するコンボ</param>
        /// <param name="value">色名</param>
        private void setColorCombo(ComboBox cmb,string value)
        {
            // Counts properties in the same reflection order used to fill the combos, so the
            // counter matches the combo index.
            int i = 0;
            foreach (PropertyInfo info in typeof(System.Windows.Media.Brushes).GetProperties())
            {
                // Names are compared exactly and case-sensitively; if nothing matches, the combo
                // keeps its current selection.
                if (info.Name.Equals(value))
                {
                    cmb.SelectedIndex = i;
                    break;
                }
                i++;
            }
        }

        /// <summary>
        /// 重要!!!
        /// プロパティ設定セーブ！
        /// </summary>
        private void savePreferences()
        {
            // Serializes the current filter rules, and Save then writes every setting held in
            // memory, including colors and tabs set elsewhere.
            Properties.Settings.Default.FILTER_LIST = this.filterToJson();
            Properties.Settings.Default.Save();
        }

        /// <summary>
        /// 起動時によばれるやつ
        /// </summary>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            //インターバルふれは！
            this.txtIntervalFuzzy_TextChanged(null, null);

            //今の場所選択ちゅー
            ((TabItem)this.tabControlMain.Items[Properties.Settings.Default.CURRENT_TAB]).IsSelected = true;
            ((TabItem)this.tabControlView.Items[Properties.Settings.Default.CURRENT_TAB_VIEW]).IsSelected = true;

            //色変える
            this.setColorCombo(this.cmbWindowColor, Properties.Settings.Default.COLOR_WINDOW_BACK);
            // Selecting the saved colors fires the combo selection handlers, which write the same
            // names back to the settings.
            this.setColorCombo(this.cmbTextColor, Properties.Settings.Default.COLOR_TEXT);
        }

        /// <summary>
        /// メインタブを切り替えた
        /// </summary>
        private void tabControl1_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // SelectionChanged events from combos inside the tabs bubble up to this handler too,
            // so only events whose source is exactly a TabControl are handled.
            if (e.Source.GetType().Equals(typeof(TabControl)))
            {
                TabControl tab = (TabControl)e.Source;
                TabItem selectedItem = (TabItem)((TabControl)e.Source).SelectedItem;
                // Both tab controls share this handler, and the control's name decides which saved
                // index is updated.
                if (tab.Name.Equals("tabControlMain"))
                {
                    this.tabCurrent = ((TabControl)e.Source).SelectedIndex;
                    log4net.DebugFormat("tabSelected_MAIN:{0}", selectedItem.Name);
                }
                if (tab.Name.Equals("tabControlView"))
                {
                    this.tabViewCurrent = ((TabControl)e.Source).SelectedIndex;
                    log4net.DebugFormat("tabSelected_VIEW:{0}", selectedItem.Name);
                }
            }
            else
                log4net.Debug("tabControl1_SelectionChanged: combobox");
        }

        /// <summary>
        /// ウィンドウカラー
        /// </summary>
        private void cmbWindowColor_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // The chosen color name is written to the settings at once but only saved by
            // savePreferences; Cancel's Reload discards it.
            ColorCombo def = (ColorCombo)((ComboBox)e.Source).SelectedItem;
            Properties.Settings.Default.COLOR_WINDOW_BACK = def.Color;
        }

        /// <summary>
        /// テキストカラー
        /// </summary>
        private void cmbTextColor_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ColorCombo def = (ColorCombo)((ComboBox)e.Source).SelectedItem;
            Properties.Settings.Default.COLOR_TEXT = def.Color;
        }

        /// <summary>
        /// Used only to rebuild the tray context menu after a language change.
        /// </summary>
        private TaskTrayControl taskTrayControl;
        /// <summary>
        /// The field is named log4net, which hides the namespace inside this class, so the global::
        /// qualifier is needed to reach LogManager.
        /// </summary>
        private log4net.ILog log4net = global::log4net.LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);   //ロガー初期化
        /// <summary>
        /// The only copy of the filter rules; the grid shows a rebuilt view of it.
        /// </summary>
        private ObservableCollection<Filter> filterlist;
        /// <summary>
        /// Null until btnGetPin_Click runs; buttonOk_Click uses it to finish authorization with the
        /// entered PIN.
        /// </summary>
        private TweetGet tweetGet;
        private string oldPinCode;
        /// <summary>
        /// Index of the selected main tab, written to CURRENT_TAB when the window is closed with OK
        /// or Cancel.
        /// </summary>
        private int tabCurrent;
        private int tabViewCurrent;

        internal enum IMAGE_ALGO
        {
            Bicubic = 0,
            Bilinear = 1,
            NearestNeighbor = 2,
        }

    }
}
