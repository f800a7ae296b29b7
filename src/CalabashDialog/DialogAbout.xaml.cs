/*
 * Builds a centered about window from a caller-supplied title, description, version and date, and
 * empties the window's system menu once its native handle exists. It also fills a group-join
 * button label from Contact fields, which are fetched on a background thread the first time. Link
 * buttons pass fixed addresses to Contact.OpenSiteByDefaultBrowser and open a DialogError if that
 * call throws. Border, background and logo come from DialogBLL's static fields, so those must be
 * set before the constructor runs.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;

using System.Threading;
using System.Timers;

using System.ComponentModel;

using CalabashTools;



namespace CalabashDialog
{
    /// <summary>
    /// Interaction logic for DialogAbout.xaml
    /// </summary>
    public partial class DialogAbout : Window
    {
        /**
        * 构造函数
        * aboutTitle: 标题
        * adv: 介绍
        * version: 程序版本
        * date: 发布日期
        * */
        public DialogAbout(string aboutTitle, string adv, string version, string date) // 关于
        {
            // InitializeComponent must run first, because every named element set below
            // (TitleTextBlock, AboutTitle, DialogWindow and others) is created by it.
            InitializeComponent();

            string title = Encrypt.TEXT("关于");

            // The shown title is aboutTitle with every occurrence of the Encrypt.TEXT("控制台")
            // result removed; a null aboutTitle throws here.
            String viewAboutTitle = aboutTitle.Replace(Encrypt.TEXT("控制台"), "");

            TitleTextBlock.Text = title;

            // 窗体显示位置
            WindowStartupLocation = System.Windows.WindowStartupLocation.CenterScreen;

            // The handler is attached rather than called now because the native window handle it
            // needs does not exist until SourceInitialized fires.
            SourceInitialized += new EventHandler(DeleteAltMenuWindow_SourceInitialized);
            this.AboutTitle.Text = viewAboutTitle;
            this.AboutAdv.Text = adv;
            this.AboutVersion.Text = Encrypt.TEXT("程序版本: ") + version;
            this.AboutUpdateDate.Text = Encrypt.TEXT("发布日期: ") + date;

            // Starts the lookup without waiting; the button text is filled in later, when the
            // worker completes.
            updateQQNumber();

            // 把窗体显示到最前
            this.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.SystemIdle,
                new ThreadStart(delegate
                {
                    // Queued at SystemIdle so it runs after the dispatcher has handled pending
                    // higher-priority work such as showing and laying out the window; Topmost
                    // stays true afterward.
                    this.Topmost = true;
                    this.Activate();
                }
            ));

            // 加载背景
            this.DialogWindow.BorderBrush = new SolidColorBrush(DialogBLL.WindowBorderBrushColor);
            // Read once at construction, so later changes to the DialogBLL fields do not reach a
            // window that is already open.
            this.DialogWindow.Background = new SolidColorBrush(DialogBLL.WindowBackgroundColor);
            LogoImage.Source = new BitmapImage(new Uri(DialogBLL.WindowLogoString, UriKind.Relative));
        }

        /// <summary>
        /// Fetches two values over HTTP only when Contact.qqNumber is still null or empty; because
        /// the Contact fields are static, later dialogs reuse the first result without a request.
        /// DoWork runs off the UI thread, while RunWorkerCompleted is raised back on the UI thread,
        /// which is why only the completed handler touches AboutQQButton.
        /// </summary>
        public void updateQQNumber()
        {
            BackgroundWorker backgroundWorkerUpdateModuleData = new BackgroundWorker();
            backgroundWorkerUpdateModuleData.DoWork += delegate(object e1, DoWorkEventArgs v1)
            {
                if (string.IsNullOrEmpty(Contact.qqNumber))
                {
                    // If either request throws, BackgroundWorker catches it and still raises
                    // RunWorkerCompleted, which then shows whatever Contact.qqNumber holds.
                    Contact.qqNumber = Contact.HttpGetConnectToServerForQQ("http://www.quavodex.example/qq.php?key=1");
                    Contact.qqLink = Contact.HttpGetConnectToServerForQQ("http://www.quavodex.example/qq.php?key=2");
                }
            };
            backgroundWorkerUpdateModuleData.RunWorkerCompleted += delegate(object e2, RunWorkerCompletedEventArgs v2)
            {
                // 设置QQ号显示
                AboutQQButton.Content = Encrypt.TEXT("加入助手及OBS使用交流QQ群 ") + Contact.qqNumber;
            };
            backgroundWorkerUpdateModuleData.RunWorkerAsync();
        }

        private void Window_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // DragMove lets the user move the window by pressing the left button on any area that
            // raises this event.
            this.DragMove();
        }

        #region 事件处理
        // 关闭按钮 美化
        private void x_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }
        /* 
         * 取消按钮
         **/
        private void CancelButton_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        /*
         * 确认按钮
         */ 
        private void OKButton_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        /*
         * 禁用最大化按钮 和 禁用关闭按钮
         * 
         */
        private void DeleteAltMenuWindow_SourceInitialized(object sender, EventArgs e)
        {
            // The handle is only valid from SourceInitialized on; GetSystemMenu with revert 0
            // returns the menu copy that can be modified.
            IntPtr hwnd = new System.Windows.Interop.WindowInteropHelper(this).Handle;
            // 菜单
            IntPtr menu = CalabashDialog.DialogBLL.GetSystemMenu(hwnd, 0);
            int count = CalabashDialog.DialogBLL.GetMenuItemCount(menu);
            // Items are removed by position, so counting down from the last index keeps the
            // remaining positions valid; counting up from 0 would shift items and skip every other
            // one. If GetMenuItemCount fails, it returns -1 and the loop does not run.
            for (int i = count - 1; i >= 0; i--)
            {
                CalabashDialog.DialogBLL.RemoveMenu(menu, i, CalabashDialog.DialogBLL.MF_DISABLED | CalabashDialog.DialogBLL.MF_BYPOSITION);
            }
        }

        // 点击 QQ群 按钮事件
        private void AboutQQButton_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Contact.qqLink is only set by the background lookup, so a click before the
                // lookup completes passes whatever value the field holds.
                String link = Contact.qqLink;
                Contact.OpenSiteByDefaultBrowser(link);
            }
            catch
            {
                // Code 902 puts 902 in the error window's title. Show is modeless, unlike the
                // ShowDialog calls in the other handlers, which block until the error window
                // closes.
                DialogError dlg = new DialogError(902, Encrypt.TEXT("打开QQ链接错误"));
                dlg.Show();
            }
        }

        // 点击 作者网站 按钮事件
        private void AboutAuthSiteButton_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // The handlers below follow the same pattern: a fixed address, and on any
                // exception a modal DialogError with code 905 (906 for the last button) whose text
                // repeats the address.
                String link = Encrypt.TEXT("http://www.quavodex.example");
                Contact.OpenSiteByDefaultBrowser(link);
            }
            catch
            {
                DialogError dlg = new DialogError(905, Encrypt.TEXT("用默认链接打开官方网站失败: http://www.quavodex.example"));
                dlg.ShowDialog();
            }
        }

        // 点击 作者邮箱 按钮事件
        private void AboutEmailButton_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                String link = Encrypt.TEXT("mailto:contact@quavodex.example");
                Contact.OpenSiteByDefaultBrowser(link);
            }
            catch
            {
                DialogError dlg = new DialogError(905, Encrypt.TEXT("用默认链接打开邮件失败: mailto:contact@quavodex.example"));
                dlg.ShowDialog();
            }
        }

        // 点击 作者微博 按钮事件
        private void AboutWeiboButton_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                String link = Encrypt.TEXT("http://weibo.com/quavodex");
                Contact.OpenSiteByDefaultBrowser(link);
            }
            catch
            {
                DialogError dlg = new DialogError(905, Encrypt.TEXT("用默认链接打开微博失败: http://weibo.com/quavodex"));
                dlg.ShowDialog();
            }
        }

        // 点击 作者微信 按钮事件
        private void MicroMsgButton_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                String link = Encrypt.TEXT("http://www.quavodex.example/weixin.html");
                Contact.OpenSiteByDefaultBrowser(link);
            }
            catch
            {
                DialogError dlg = new DialogError(905, Encrypt.TEXT("用默认链接打开微信公众号失败: http://www.quavodex.example/weixin.html"));
                dlg.ShowDialog();
            }
        }


        // 点击 官方网站 按钮事件
        private void DormelorSiteButton_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                String link = Encrypt.TEXT("http://www.dormelor.example");
                Contact.OpenSiteByDefaultBrowser(link);
            }
            catch
            {
                DialogError dlg = new DialogError(906, Encrypt.TEXT("用默认链接打开官方网站失败: http://www.dormelor.example"));
                dlg.ShowDialog();
            }
        }
        #endregion
    }
}
