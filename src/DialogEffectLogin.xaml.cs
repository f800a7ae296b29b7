/*
 * Code-behind for the main window, which launches the plugin's other dialogs: about, feedback,
 * font settings and update. At construction it takes its colours and logo from DialogBLL. Each
 * button handler builds its dialog and shows it. The font button loads a FontSetting from font.ini
 * beside the executable. The update button acts on the choice the update dialog reports, either
 * restarting the program or opening the update address.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;

using CalabashFont;
using CalabashIni;
using CalabashTools;

namespace CalabashDialog
{
    /// <summary>
    /// DialogEffectLogin.xaml 的交互逻辑
    /// 主窗口: 打开各个对话框
    /// </summary>
    public partial class DialogEffectLogin : Window
    {
        // 插件标题
        private static readonly string PluginTitle = Encrypt.TEXT("葫芦特效插件控制台");

        // 更新包地址
        private static readonly string UpdateUrl = Encrypt.TEXT("http://www.quavodex.example/CalabashDialog.zip");

        // 字体设置的键后缀
        private const string FontSuffix = "_1";

        public DialogEffectLogin()
        {
            InitializeComponent();
            TitleTextBlock.Text = PluginTitle;

            // 加载背景
            this.DialogWindow.BorderBrush = new SolidColorBrush(DialogBLL.WindowBorderBrushColor);
            this.DialogWindow.Background = new SolidColorBrush(DialogBLL.WindowBackgroundColor);
            LogoImage.Source = new BitmapImage(new Uri(DialogBLL.WindowLogoString, UriKind.Relative));
        }

        private void Window_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // DragMove must be called while the left mouse button is pressed, as it is in this
            // handler; otherwise it throws InvalidOperationException.
            this.DragMove();
        }

        // 关闭按钮
        private void x_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        // 关于
        private void AboutButton_Click(object sender, RoutedEventArgs e)
        {
            // The version comes from the executing assembly's metadata, so it follows the build's
            // assembly version.
            string version = Assembly.GetExecutingAssembly().GetName().Version.ToString();
            DialogAbout dialogAbout = new DialogAbout(PluginTitle, Encrypt.TEXT("OBS 文字特效插件: 字体、颜色、轮廓与滚动字幕"), version, Encrypt.TEXT("2026-12-10"));
            dialogAbout.ShowDialog();
        }

        // 意见反馈, 服务器的回复用提示框显示
        private void FeedbackButton_Click(object sender, RoutedEventArgs e)
        {
            // The delegate receives the reply text and shows it with Show, not ShowDialog, so the
            // tip window does not block.
            DialogFeedback dialogFeedback = new DialogFeedback(delegate(string data)
            {
                DialogTip dialogTip = new DialogTip(Encrypt.TEXT("意见反馈"), data);
                dialogTip.Show();
            });
            dialogFeedback.ShowDialog();
        }

        // 字体设置, 保存在程序目录
        private void FontButton_Click(object sender, RoutedEventArgs e)
        {
            // A new IniFile is made on each click, and FontSetting reads the file at that moment,
            // so the dialog starts from what is currently on disk.
            IniFile ini = new IniFile(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "font.ini"));
            // The suffix goes both to FontSetting, which builds keys such as "fontSize_1" from it,
            // and to the dialog along with the same IniFile.
            DialogFont dialogFont = new DialogFont(FontSuffix, new FontSetting(ini, FontSuffix), ini);
            dialogFont.ShowDialog();
        }

        // 检查更新
        private void UpdateButton_Click(object sender, RoutedEventArgs e)
        {
            DialogUpdate dialogUpdate = new DialogUpdate(Encrypt.TEXT("检查更新"), Encrypt.TEXT("是否下载并安装最新版本?"), UpdateUrl);
            dialogUpdate.ShowDialog();
            // ShowDialog blocks until the update dialog closes, so returnValue is read only after
            // the user has chosen.
            if (dialogUpdate.returnValue == DialogUpdate.DialogReturn.autoRestart)
            {
                // 重启程序
                Process.Start(Assembly.GetExecutingAssembly().Location);
                Application.Current.Shutdown();
            }
            else if (dialogUpdate.returnValue == DialogUpdate.DialogReturn.userDownload)
            {
                try
                {
                    Contact.OpenSiteByDefaultBrowser(UpdateUrl);
                }
                catch
                {
                    DialogError dlg = new DialogError(1106, Encrypt.TEXT("用默认链接打开更新地址失败: ") + UpdateUrl);
                    dlg.ShowDialog();
                }
            }
        }
    }
}
