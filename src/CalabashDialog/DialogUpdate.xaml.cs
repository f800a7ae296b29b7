/*
 * Runs a self-update from a dialog. Pressing OK downloads a zip from the given url into the temp
 * folder and extracts it to a second temp folder. It then copies the files next to the running
 * assembly, first renaming any file it would replace. All of this runs on the UI thread; progress
 * labels change through queued dispatcher calls and DoEvents, and refreshWindowHeight resizes the
 * window to fit them. The outcome is left in returnValue for the caller to read: Cancel,
 * userDownload, Updated or autoRestart, depending on which button closed the window and whether
 * the update finished.
 */
using CalabashTools;
using Ionic.Zip;
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Forms;
using System.Windows.Media.Imaging;
using System.Windows.Threading;

namespace CalabashDialog
{
    /// <summary>
    /// DialogUpdate.xaml 的交互逻辑
    /// </summary>
    public partial class DialogUpdate : Window
    {
        /// <summary>
        /// Holds the outcome read by the caller. It starts as Cancel (0), the enum default, until a
        /// handler assigns it.
        /// </summary>
        public DialogReturn returnValue;
        private string url = "";
        public DialogUpdate(string title, string content, string url)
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
            this.Topmost = true;
            // Both progress labels start collapsed, so they add no height until an update begins.
            this.UpdateProgressTextBlock.Visibility = System.Windows.Visibility.Collapsed;
            this.UnZipProgressTextBlock.Visibility = System.Windows.Visibility.Collapsed;
            this.url = url;
            this.refreshWindowHeight();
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
            this.returnValue = DialogReturn.Cancel;
            this.Close();
        }
        //Cancel按钮退出
        private void CancelButton_Click(object sender, RoutedEventArgs e)
        {
            // The Cancel button only carries this label after the catch block in OKButton_Click
            // sets it. So userDownload means the automatic update threw and the user chose to
            // download by hand.
            if (CancelButton.Content.ToString() == Encrypt.TEXT("手动下载"))
            {
                this.returnValue = DialogReturn.userDownload;
            }
            else
            {
                this.returnValue = DialogReturn.Cancel;
            }
            this.Close();
        }
        //OK按钮退出
        private void OKButton_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // A second OK press after a finished update turns into a restart request instead
                // of another download.
                if (this.returnValue == DialogReturn.Updated)
                {
                    this.returnValue = DialogReturn.autoRestart;
                    this.Close();
                    return;
                }
                ////禁用按钮
                OKButton.Content = Encrypt.TEXT("正在更新");
                OKButton.IsEnabled = false;
                CancelButton.IsEnabled = false;
                CloseButton.IsEnabled = false;
                UpdateProgressTextBlock.Text = Encrypt.TEXT("正在下载更新文件...");
                UpdateProgressTextBlock.Visibility = Visibility.Visible;
                //下载
                string thisPath = System.Reflection.Assembly.GetExecutingAssembly().Location;
                // basePath is the running assembly's folder with a trailing backslash; for
                // example, C:\App\Main.exe gives C:\App\. New GUIDs give each attempt its own temp
                // zip file and extraction folder, so a retry never reuses an earlier download.
                string basePath = thisPath.Substring(0, thisPath.LastIndexOf(Encrypt.TEXT("\\"))) + Encrypt.TEXT("\\"); //本地程序
                string zipPath = System.IO.Path.GetTempPath() + Guid.NewGuid(); //临时zip目录
                string unZipPath = System.IO.Path.GetTempPath() + Guid.NewGuid() + Encrypt.TEXT("-un") + Encrypt.TEXT("\\"); //临时解压目录

                // downloadFile blocks until the whole file is written, writing progress into
                // UpdateProgressTextBlock. On failure it shows its own error dialog and returns
                // false.
                bool downloadSuccess = downloadFile(url, zipPath, UpdateProgressTextBlock);

                // On failure the buttons are re-enabled and OK is relabeled, so pressing it again
                // repeats the whole attempt with fresh temp paths. returnValue is left unchanged.
                if (!downloadSuccess)
                {
                    UpdateProgressTextBlock.Text = Encrypt.TEXT("下载失败, 请稍候再试");
                    OKButton.Content = Encrypt.TEXT("重新更新");
                    CancelButton.Content = Encrypt.TEXT("取消");
                    OKButton.IsEnabled = true;
                    CancelButton.IsEnabled = true;
                    CloseButton.IsEnabled = true;
                    return;
                }
                else
                {
                    UnZipProgressTextBlock.Text = Encrypt.TEXT("解压文件...");
                    UnZipProgressTextBlock.Visibility = Visibility.Visible;
                    ////解压
                    UnZip(zipPath, unZipPath);
                    ////复制文件
                    List<FileInfo> allUpdateFile = getFileList(unZipPath);
                    // The update root defaults to the extraction folder but moves to the folder of
                    // the first Main.exe in the list. That way an archive that wraps its files in
                    // a top folder still maps onto basePath. The list holds each folder's files
                    // before its subfolders' files, so a Main.exe higher up is found first.
                    string UpdateFileHead = unZipPath;
                    foreach (FileInfo fileinfo in allUpdateFile)
                    {
                        if (fileinfo.Name == Encrypt.TEXT("Main.exe"))
                        {
                            UpdateFileHead = fileinfo.FullName.Substring(0, fileinfo.FullName.LastIndexOf(Encrypt.TEXT("\\"))) + Encrypt.TEXT("\\");
                            break;
                        }
                    }
                    foreach (FileInfo newFile in allUpdateFile)
                    {
                        //只复制 Main.exe 所在目录下的文件, 目标不出程序目录
                        if (!newFile.FullName.StartsWith(UpdateFileHead, StringComparison.Ordinal))
                        {
                            continue;
                        }
                        // This label update is only queued, and the copy loop keeps the UI thread
                        // busy. So the queued updates cannot run until the thread is free, and the
                        // file names do not appear one by one during the loop.
                        this.Dispatcher.BeginInvoke(DispatcherPriority.Normal, (ThreadStart)(() =>
                        {
                            UnZipProgressTextBlock.Text = Encrypt.TEXT("解压文件...") + newFile.Name;
                            refreshWindowHeight();
                        }));
                        // For example, with root C:\Temp\x-un\app\ and file
                        // C:\Temp\x-un\app\lib\a.dll, baseFileName is lib\a.dll, the target is
                        // basePath plus lib\a.dll, and newDir is basePath plus lib, which is
                        // created if missing.
                        string baseFileName = newFile.FullName.Replace(UpdateFileHead, "");
                        string newFilePath = newFile.FullName.Replace(UpdateFileHead, basePath);
                        string newDir = (basePath + baseFileName).Substring(0, (basePath + baseFileName).LastIndexOf("\\"));
                        if (!Directory.Exists(newDir))
                        {
                            Directory.CreateDirectory(newDir);
                        }
                        // An existing target is moved aside because File.Copy without the
                        // overwrite flag throws when the target exists. The backup name is the
                        // target plus the current second stamp plus .old. Further .old suffixes
                        // are added until the name is unused, e.g. a.dll<stamp>.old, then
                        // a.dll<stamp>.old.old.
                        string oldFilePath = newFilePath + DateTimeBLL.CurrentSecondStamp() + Encrypt.TEXT(".old");
                        if (System.IO.File.Exists(newFilePath))
                        {
                            while (System.IO.File.Exists(oldFilePath))
                            {
                                oldFilePath = oldFilePath + Encrypt.TEXT(".old");
                            }
                            System.IO.File.Move(newFilePath, oldFilePath);
                        }     
                        System.IO.File.Copy(newFile.FullName, newFilePath);
                    }
                    this.Dispatcher.BeginInvoke(DispatcherPriority.Normal, (ThreadStart)(() =>
                    {
                        UnZipProgressTextBlock.Text = Encrypt.TEXT("自动更新") + Encrypt.TEXT("\r\n") + Encrypt.TEXT("更新完毕");
                        refreshWindowHeight();
                    }));
                    // These button states are set just before the window closes. The success
                    // message and the restart choice are handed to a separate DialogWarning.
                    OKButton.Content = Encrypt.TEXT("立即重启");
                    CancelButton.Content = Encrypt.TEXT("关闭");
                    OKButton.IsEnabled = true;
                    CancelButton.IsEnabled = true;
                    CloseButton.IsEnabled = true;
                    OKButton.Visibility = Visibility.Collapsed;
                    returnValue = DialogReturn.Updated;
                    // The window closes before the warning is shown modally. returnValue stays
                    // Updated unless the user presses OK in the warning, which raises it to
                    // autoRestart.
                    this.Close();
                    DialogWarning newDialog = new DialogWarning(Encrypt.TEXT("自动更新"), Encrypt.TEXT("自动更新完毕, 下次启动程序后生效"));
                    newDialog.OKButton.Content = Encrypt.TEXT("立即重启");
                    newDialog.CancelButton.Content = Encrypt.TEXT("关闭");
                    newDialog.ShowDialog();
                    if (newDialog.returnValue == DialogWarning.DialogReturn.OK)
                    {
                        returnValue = DialogReturn.autoRestart;
                    }
                }
            }
            catch (Exception e3)
            {
                // Any exception from extraction or copying ends up here. A non-modal error dialog
                // is shown, and Cancel is relabeled into the manual-download button that
                // CancelButton_Click maps to userDownload. OK is hidden, so no retry is offered.
                DialogError error = new DialogError(1104, "更新失败, 请手动更新", e3);
                error.Show();
                CancelButton.Content = Encrypt.TEXT("手动下载");
                OKButton.IsEnabled = true;
                CancelButton.IsEnabled = true;
                CloseButton.IsEnabled = true;
                OKButton.Visibility = Visibility.Collapsed;
            }
        }
        /// <summary>
        /// Returns every file under basicPath, at any depth, as one flat list. GetAllDirList
        /// appends a folder's own files first, then recurses into each subfolder in turn.
        /// </summary>
        public List<FileInfo> getFileList(string basicPath)
        {
            List<FileInfo> result = new List<FileInfo>();
            GetAllDirList(result, basicPath);
            return result;
        }
        public void GetAllDirList(List<FileInfo> result, string strBaseDir)
        {
            DirectoryInfo theFolder = new DirectoryInfo(strBaseDir);
            FileInfo[] Files = theFolder.GetFiles();
            foreach (FileInfo file in Files)
            {
                result.Add(file);
            }
            DirectoryInfo[] Folders = theFolder.GetDirectories();
            foreach (DirectoryInfo newFolder in Folders)
            {
                GetAllDirList(result, newFolder.FullName);
            }
        }
        /// <summary>
        /// 功能：解压zip格式的文件。
        /// </summary>
        /// <param name="fileToUnZip">压缩包文件名叫什么</param>
        /// <param name="zipedFolder">解压目标存放为文件夹名</param>
        /// <param name="password">解压密码</param>
        /// <returns>解压结果</returns>
        public static bool UnZip(string fileToUnZip, string zipedFolder, string password)
        {
            // Entry names are decoded as GB2312, and every entry is extracted into zipedFolder.
            bool result = true;

            try
            {
                var options = new ReadOptions
                {
                    StatusMessageWriter = System.Console.Out
                };
                //字符编码
                options.Encoding = Encoding.GetEncoding("gb2312");
                using (var zip = Ionic.Zip.ZipFile.Read(fileToUnZip, options))
                {
                    zip.ExtractAll(zipedFolder);
                }
            }
            catch (System.Exception ex)
            {
                Console.Error.WriteLine("exception: " + ex);
            }
            return result;
        }

        /// <summary>
        /// 解压缩一个 zip 文件
        /// </summary>
        /// <param name="fileToUnZip">要解压的zip包文件名</param>
        /// <param name="zipedFolder">解压后存放的文件夹名</param>
        /// <returns>解压结果</returns>
        public static bool UnZip(string fileToUnZip, string zipedFolder)
        {
            // Delegates to the three-argument overload with a null password.
            return UnZip(fileToUnZip, zipedFolder, null);
        }
        private void refreshWindowHeight()
        {
            // The height is a fixed 120 plus the rendered heights of the three text blocks; e.g.
            // 40, 20 and 0 for a collapsed label give 180. ActualHeight reflects the last layout
            // pass, so a label changed just before this call may still count at its old height.
            this.Height = 120 + ContentTextBlock.ActualHeight + UpdateProgressTextBlock.ActualHeight + UnZipProgressTextBlock.ActualHeight;
        }
        /// <summary>
        /// 带进度条下载文件(原文链接，本地路径)
        /// </summary>
        /// <param name="URL">原文链接</param>
        /// <param name="filename">本地路径</param>
        public bool downloadFile(string URL, string filename, System.Windows.Controls.TextBlock textBlock)
        {
            try
            {
                float percent = 0;
                // The request and the read loop run synchronously on the calling UI thread.
                // DoEvents inside the loop lets pending window messages be handled between chunks.
                System.Net.HttpWebRequest Myrq = (System.Net.HttpWebRequest)System.Net.HttpWebRequest.Create(URL);
                System.Net.HttpWebResponse myrp = (System.Net.HttpWebResponse)Myrq.GetResponse();
                long totalBytes = myrp.ContentLength;
                System.IO.Stream st = myrp.GetResponseStream();
                System.IO.Stream so = new System.IO.FileStream(filename, System.IO.FileMode.Create);
                long totalDownloadedByte = 0;
                // Data is read in 1024-byte chunks. percent is the truncated share of
                // ContentLength; for example, 3072 of 10000 bytes gives 30.72, which becomes 30.
                byte[] by = new byte[1024];
                int osize = st.Read(by, 0, by.Length);
                while (osize > 0)
                {
                    totalDownloadedByte = osize + totalDownloadedByte;
                    System.Windows.Forms.Application.DoEvents();
                    so.Write(by, 0, osize);
                    osize = st.Read(by, 0, by.Length);
                    percent = (int)(((float)totalDownloadedByte / (float)totalBytes) * 100);
                    // The queued lambda captures the percent variable itself, so it shows whatever
                    // value percent holds when the lambda runs, not its value when it was queued.
                    this.Dispatcher.BeginInvoke(DispatcherPriority.Normal, (ThreadStart)(() =>
                    {
                        textBlock.Text = Encrypt.TEXT("正在下载更新文件...") + percent.ToString() + Encrypt.TEXT("%");
                        refreshWindowHeight();
                    }));
                }
                so.Close();
                st.Close();
                return true;
            }
            catch (Exception e5)
            {
                // Errors are reported in their own non-modal dialog and turned into false, so
                // OKButton_Click only has to check the return value.
                DialogError error = new DialogError(1105, Encrypt.TEXT("下载更新文件失败"), e5);
                error.Show();
                return false;
            }
        }
        //删除默认菜单
        private void DeleteAltMenuWindow_SourceInitialized(object sender, EventArgs e)
        {
            var handle = new System.Windows.Interop.WindowInteropHelper(this).Handle;
            var sysMenu = DialogBLL.GetSystemMenu(handle, false);//调用user32.dll中的API获取系统菜单
            var cnt = DialogBLL.GetMenuItemCount(sysMenu); //获取系统菜单上项的个数
            // Counts down because removal is by position and each removal shifts later items
            // forward.
            for (int i = cnt - 1; i >= 0; i--)
            {
                DialogBLL.RemoveMenu(sysMenu, i, DialogBLL.MF_DISABLED | DialogBLL.MF_BYPOSITION); //删除菜单
            }
        }

        /// <summary>
        /// After the first layout the height includes the text. The window is then raised by half
        /// of its height beyond 100; for example, a height of 180 moves it up 40.
        /// </summary>
        private void MainWindow_Loaded(object sender, RoutedEventArgs e)
        {
            refreshWindowHeight();
            Top -= (Height - 100) / 2;
        }
        /// <summary>
        /// In this class only Cancel, userDownload, Updated and autoRestart are assigned to
        /// returnValue.
        /// </summary>
        public enum DialogReturn
        {
            Cancel = 0,
            OK = 1,
            Updated = 11,
            userDownload = 12,
            autoRestart = 21,
            userRestart = 22,
        }
    }
}
