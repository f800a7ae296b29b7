/*
 * Holds the dialogs' shared appearance, as static colors and a logo path that each dialog
 * constructor reads. It also holds the user32 imports and flag values the dialogs use to empty a
 * window's system menu.
 */
using System;
using System.Windows;
using System.Runtime.InteropServices;
using System.Windows.Media;

using System.Net.Sockets;
using System.Timers;


using CalabashDialog;
using CalabashTools;

using System.Runtime.Serialization.Json;
using System.IO.Compression;

namespace CalabashDialog
{
    public class DialogBLL
    {
        /*
        * 全局变量
        * 窗体边框、背景颜色与图标
        */
        public static Color WindowBorderBrushColor = Color.FromArgb(255, 46, 157, 205);
        /// <summary>
        /// Both colors are the same opaque value: alpha 255, red 46, green 157, blue 205.
        /// </summary>
        public static Color WindowBackgroundColor = Color.FromArgb(255, 46, 157, 205);
        public static string WindowLogoString = Encrypt.TEXT("Logo/logo_bgm_16.ico.png");

        /** 
         * 禁用最大化按钮 和 禁用关闭按钮
         * */
        public const int MF_BYPOSITION = 0x400;                     //对应用户区的逻辑常量
        /// <summary>
        /// Used together as MF_DISABLED | MF_BYPOSITION = 0x402 for RemoveMenu; MF_BYPOSITION makes
        /// the second argument a zero-based item position rather than a command id.
        /// </summary>
        public const int MF_DISABLED = 0x2;

        [System.Runtime.InteropServices.DllImport("user32.dll")]
        public static extern IntPtr GetSystemMenu(IntPtr hwnd, int revert);

        [System.Runtime.InteropServices.DllImport("user32.dll")]
        public static extern IntPtr GetSystemMenu(IntPtr hwnd, bool revert);

        [System.Runtime.InteropServices.DllImport("user32.dll")]
        public static extern int RemoveMenu(IntPtr hmenu, int npos, int wflags);//第二个参数是位置、第三个参数用

        /// <summary>
        /// Returns -1 on failure, which callers' countdown loops treat as no items.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("user32.dll")]
        public static extern int GetMenuItemCount(IntPtr hmenu);
    }
}
