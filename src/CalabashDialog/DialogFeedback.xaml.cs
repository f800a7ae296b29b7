/*
 * Collects content, nickname and mail and checks that each is non-blank. It then sends them as
 * query parameters in one HTTP GET on a background thread and hands the response text to the
 * callback given at construction. Placeholder tips follow each box's text as it changes, and the
 * window stays open after sending.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

using System.Timers;

using System.ComponentModel;

using CalabashTools;

namespace CalabashDialog
{
    /// <summary>
    /// DialogFeedback.xaml 的交互逻辑
    /// </summary>
    public partial class DialogFeedback : Window
    {
        // 创建反馈回调方法
        public delegate void FeedbackRespone(string data);
        // 创建反馈方法
        private FeedbackRespone _fbr = null;

        /*
         * 构造函数
         * */
        public DialogFeedback(FeedbackRespone fbr)
        {
            // 初始化窗体
            InitializeComponent();

            // 赋值
            this._fbr = fbr;
        }

        /*
        * 发送按钮
        * 校验输入并发送反馈
        */
        private void SendFeedbackButton_Click(object sender, RoutedEventArgs e)
        {
            // Captured by both worker delegates: DoWork writes the response and RunWorkerCompleted
            // reads it, so if the request throws, the callback receives the empty string.
            string data = "";
            // All three warning labels are hidden first, so after the checks below only the first
            // empty field's label shows; the checks run content, then nickname, then mail, and
            // stop at the first failure.
            NicknameLabelTextBlock.Visibility = Visibility.Hidden;
            ContentLabelTextBlock.Visibility = Visibility.Hidden;
            MailLabelTextBlock.Visibility = Visibility.Hidden;

            // 浏览器的解析插件类库名
            string pluginSimpleName = Encrypt.TEXT("effectpro");
            // 浏览器插件显示标签
            string pluginDescription = Encrypt.TEXT("特效插件");

            // Trim makes input of only whitespace count as empty.
            string content = this.ContentTextBox.Text.Trim();
            if (string.IsNullOrEmpty(content))
            {
                ContentLabelTextBlock.Visibility = Visibility.Visible;
                return;
            }

            string nickname = this.NicknameTextBox.Text.Trim();
            if (string.IsNullOrEmpty(nickname))
            {
                NicknameLabelTextBlock.Visibility = Visibility.Visible;
                return;
            }

            string mail = MailTextBox.Text.Trim();
            if (string.IsNullOrEmpty(mail))
            {
                MailLabelTextBlock.Visibility = Visibility.Visible;
                return;
            }

            BackgroundWorker backgroundWorkerUpdateModuleData = new BackgroundWorker();
            backgroundWorkerUpdateModuleData.DoWork += delegate(object e1, DoWorkEventArgs v1)
            {
                String url = Encrypt.TEXT("http://service.quavodex.example:7001/recv_tip.php");
                // User text is escaped with Uri.EscapeDataString, while pluginSimpleName goes in
                // unescaped. The order is a=plugin, b=mail, c=nickname, d=content, so content "a
                // b" becomes d=a%20b.
                data = Network.HttpGetConnectToServer(String.Format(Encrypt.TEXT("{0}?a={1}&b={2}&c={3}&d={4}"), url, pluginSimpleName, Uri.EscapeDataString(mail), Uri.EscapeDataString(nickname), Uri.EscapeDataString(content)));
            };
            // Raised on the UI thread, so the callback can update controls; with a null callback
            // the response is dropped.
            backgroundWorkerUpdateModuleData.RunWorkerCompleted += delegate(object e1, RunWorkerCompletedEventArgs v1)
            {
                // 反馈结果显示
                if (this._fbr != null)
                {
                    this._fbr(data);
                }
            };
            // Each click starts its own worker, so repeated clicks send repeated requests.
            backgroundWorkerUpdateModuleData.RunWorkerAsync();
        }

        /*
        * 取消按钮
        * */
        private void CloseButton_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        private void Window_MouseLeftButtonDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            try { 
                // DragMove throws when the left button is no longer pressed; the empty catch
                // ignores that.
                this.DragMove();
            } catch { }
        }

        // 邮箱事件处理
        private void MailTextBox_TextChanged(object sender, TextChangedEventArgs e)
        {
            // Tests the untrimmed text, so a box holding only spaces hides its tip, while sending
            // still treats it as empty.
            this.MailTipTextBlock.Visibility = string.IsNullOrEmpty(this.MailTextBox.Text) ? Visibility.Visible : Visibility.Hidden;
        }

        // 昵称事件处理
        private void NicknameTextBox_TextChanged(object sender, TextChangedEventArgs e)
        {
            this.NicknameTipTextBlock.Visibility = string.IsNullOrEmpty(this.NicknameTextBox.Text) ? Visibility.Visible : Visibility.Hidden;
        }

        // 内容事件处理
        private void ContentTextBox_TextChanged(object sender, TextChangedEventArgs e)
        {
            this.ContentTipTextBlock.Visibility = string.IsNullOrEmpty(this.ContentTextBox.Text) ? Visibility.Visible : Visibility.Hidden;
        }
    }
}
