/*
 * Shows an error window whose title carries an optional numeric code. The body starts with a help
 * line containing Contact.qqNumber, then the caller's text and, when given, an exception's message
 * and stack trace. One close button remains, the system menu is emptied once the handle exists,
 * and the copy button puts the whole body on the clipboard. The static ShowDialog overloads create
 * and show the window modeless and return at once.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;

using System.Threading;
using System.Timers;

 
using CalabashTools;

namespace CalabashDialog
{
    /// <summary>
    /// DialogError.xaml 的交互逻辑
    /// </summary>
    public partial class DialogError : Window
    {
        // 创建错误窗体
        public DialogError(int code, string content, Exception e1 = null)
        {
            InitializeComponent();

            // Example: code 902 gives the Encrypt.TEXT("错误") result followed by 902; a code of 0
            // or below gives that text alone.
            if (code > 0)
            {
                TitleTextBlock.Text = Encrypt.TEXT("错误") + code;
            }
            else
            {
                TitleTextBlock.Text = Encrypt.TEXT("错误");
            }

            if (e1 == null)
            {
                // Contact.qqNumber may not be fetched yet; string concatenation turns a null into
                // empty text, so the help line then ends without a number.
                ContentTextBlock.Text = Encrypt.TEXT("如需帮助, 请加群") + Contact.qqNumber + System.Environment.NewLine + content + System.Environment.NewLine;
            }
            else
            {
                ContentTextBlock.Text = Encrypt.TEXT("如需帮助, 请加群") + Contact.qqNumber + System.Environment.NewLine + content + System.Environment.NewLine + e1.Message + System.Environment.NewLine + e1.StackTrace;
            }

            // 窗体显示位置
            WindowStartupLocation = System.Windows.WindowStartupLocation.CenterScreen;

            SourceInitialized += new EventHandler(DeleteAltMenuWindow_SourceInitialized);

            // Hiding OKButton and relabeling CancelButton leaves a single button, and it closes
            // the window.
            OKButton.Visibility = Visibility.Collapsed;
            CancelButton.Content = Encrypt.TEXT("关闭");

            // 把窗体显示到最前
            this.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.SystemIdle,
                new ThreadStart(delegate
                {
                    this.Topmost = true;
                    this.Activate();
                }
            ));

            // 加载背景
            this.DialogWindow.BorderBrush = new SolidColorBrush(DialogBLL.WindowBorderBrushColor);
            this.DialogWindow.Background = new SolidColorBrush(DialogBLL.WindowBackgroundColor);
            LogoImage.Source = new BitmapImage(new Uri(DialogBLL.WindowLogoString, UriKind.Relative));
        }

        // code 错误代码
        // s 错误显示描述
        // 创建错误窗体
        public static void ShowDialog(int code, string s)
        {
            DialogError dialogError = new DialogError(code, s);
            // Show returns at once; these overloads share a name with Window.ShowDialog but do not
            // block.
            dialogError.Show();
        }

        // code 错误代码
        // e 错误Exception
        // 创建错误窗体
        public static void ShowDialog(int code, Exception e)
        {
            // The exception is folded into the content string and e1 stays null, so the message
            // and stack trace appear once, after the help line.
            DialogError dialogError = new DialogError(code, e.Message + System.Environment.NewLine + e.StackTrace);
            dialogError.Show();
        }

        private void Window_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            this.DragMove();
        }

        #region 事件处理
        // 关闭按钮 美化
        private void x_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }
        private void CancelButton_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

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
            IntPtr hwnd = new System.Windows.Interop.WindowInteropHelper(this).Handle;
            // 菜单
            IntPtr menu = CalabashDialog.DialogBLL.GetSystemMenu(hwnd, 0);
            int count = CalabashDialog.DialogBLL.GetMenuItemCount(menu);
            // Same reverse-order removal as in DialogAbout: deleting by position from the end
            // leaves lower positions unchanged.
            for (int i = count - 1; i >= 0; i--)
            {
                CalabashDialog.DialogBLL.RemoveMenu(menu, i, CalabashDialog.DialogBLL.MF_DISABLED | CalabashDialog.DialogBLL.MF_BYPOSITION);
            }
        }

        private void CopyButton_Click(object sender, RoutedEventArgs e)
        {
            Clipboard.Clear();
            // Copies the full body, including the help line and any stack trace; Clear runs first
            // so no formats from earlier clipboard content remain.
            Clipboard.SetData(DataFormats.Text, ContentTextBlock.Text);

            DialogTip dialogTip = new DialogTip(Encrypt.TEXT("复制到剪贴板"), Encrypt.TEXT("复制到剪贴板成功"));
            // Sets the tip's OK button label after construction, so this line must follow the
            // DialogTip constructor.
            dialogTip.OKButton.Content = "关闭";
            dialogTip.Show();
        }
        #endregion
    }
}
