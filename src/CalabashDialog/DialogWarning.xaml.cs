/*
 * Shows a confirmation box with a title and text, and reports through returnValue whether OK was
 * pressed. Only OKButton_Click sets OK; closing through Cancel or the close button leaves
 * returnValue at its default, Cancel. Setup matches the other dialogs: shared DialogBLL colors and
 * logo, a queued bring-to-front step, and a system menu emptied once the native window exists.
 */
using CalabashTools;
using System;
using System.Windows;
using System.Windows.Forms;

namespace CalabashDialog
{
    /// <summary>
    /// DialogWarning.xaml 的交互逻辑
    /// </summary>
    public partial class DialogWarning : Window
    {
        /// <summary>
        /// Read by the caller after ShowDialog returns; DialogUpdate checks it for OK to request a
        /// restart.
        /// </summary>
        public DialogReturn returnValue;
        public DialogWarning(string title, string content)
        {
            InitializeComponent();
            //标题
            TitleTextBlock.Text = title;
            //消息
            ContentTextBlock.Text = content;
            //设置主窗口显示的位置
            this.WindowStartupLocation = System.Windows.WindowStartupLocation.CenterScreen;
            //解决对话框不显示在最前台的情况
            this.SourceInitialized += DeleteAltMenuWindow_SourceInitialized;
            // Deferred through the dispatcher so Topmost and Activate apply after construction has
            // finished, not during it.
            this.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Normal, (System.Threading.ThreadStart)(() =>
            {
                this.Topmost = true;
                this.Activate();
            }));
            DialogWindow.BorderBrush = new System.Windows.Media.SolidColorBrush(DialogBLL.WindowBorderBrushColor);
            DialogWindow.Background = new System.Windows.Media.SolidColorBrush(DialogBLL.WindowBackgroundColor);
            LogoImage.Source = new System.Windows.Media.Imaging.BitmapImage(new Uri(DialogBLL.WindowLogoString, UriKind.Relative));
        }
        //拖动消息框
        private void Window_MouseLeftButtonDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            this.DragMove();
        }
        //关闭消息框
        private void x_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }
        //Cancel按钮退出
        private void CancelButton_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }
        //OK按钮退出
        private void OKButton_Click(object sender, RoutedEventArgs e)
        {
            // returnValue is assigned after Close, but inside the same handler. A caller's
            // ShowDialog on this thread cannot return until the handler finishes, so the caller
            // still reads OK.
            this.Close();
            this.returnValue = DialogReturn.OK;
        }
        //删除默认菜单
        private void DeleteAltMenuWindow_SourceInitialized(object sender, EventArgs e)
        {
            var handle = new System.Windows.Interop.WindowInteropHelper(this).Handle;
            var sysMenu = DialogBLL.GetSystemMenu(handle, false);//调用user32.dll中的API获取系统菜单
            var cnt = DialogBLL.GetMenuItemCount(sysMenu); //获取系统菜单上项的个数
            // Counts down because removal is by position; removing from the front would shift
            // later items and skip some.
            for (int i = cnt - 1; i >= 0; i--)
            {
                DialogBLL.RemoveMenu(sysMenu, i, DialogBLL.MF_DISABLED | DialogBLL.MF_BYPOSITION); //删除菜单
            }
        }

        /// <summary>
        /// Cancel is 0, so it is also the value of a returnValue that was never assigned.
        /// </summary>
        public enum DialogReturn
        {
            Cancel = 0,
            OK = 1
        }
    }
}
