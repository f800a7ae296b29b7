/*
 * Converts font descriptions between two forms. The WPF form kept in settings measures size in WPF
 * pixels; the System.Drawing form used by the Windows Forms font dialog measures it in points.
 * Sizes convert at 96 pixels per 72 points. GetWin32Font reads a dialog result into the
 * point-based form, which Convert2WpfFont then turns into the stored form; setTextBlockFont
 * applies a stored form to a TextBlock.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using FontDialog = System.Windows.Forms.FontDialog;

namespace CalabashFont
{
    public class WpfFont
    {
        /*
         * WPF 字体: 字体名, 大小(WPF 像素), 粗体, 斜体
         */
        public class WpfFontStyle
        {
            public string fontFamily;
            public double fontSize;
            public bool bold;
            public bool italic;
        }

        /*
         * Win32 字体: 字体, 大小(磅), 样式
         */
        public class Win32FontStyle
        {
            public System.Drawing.FontFamily Family;
            public float Size;
            public System.Drawing.FontStyle Style;
        }

        // 把字体应用到预览文字
        public static void setTextBlockFont(TextBlock textBlock, WpfFontStyle font)
        {
            textBlock.FontFamily = new System.Windows.Media.FontFamily(font.fontFamily);
            textBlock.FontSize = font.fontSize;
            textBlock.FontWeight = font.bold ? FontWeights.Bold : FontWeights.Normal;
            textBlock.FontStyle = font.italic ? FontStyles.Italic : FontStyles.Normal;
        }

        // WPF 字体转 Win32 字体, 未安装的字体 Family 为 null
        public static Win32FontStyle Convert2Win32Font(WpfFontStyle font)
        {
            Win32FontStyle win32Font = new Win32FontStyle();
            try
            {
                // The System.Drawing.FontFamily constructor throws ArgumentException for a name
                // that is not installed. That case becomes a null Family instead of an exception,
                // so callers have to check for it.
                win32Font.Family = new System.Drawing.FontFamily(font.fontFamily);
            }
            catch (ArgumentException)
            {
                win32Font.Family = null;
            }
            // Converts pixels to points at 72/96, so a stored size of 40 becomes 30 points.
            win32Font.Size = (float)(font.fontSize * 72 / 96);
            win32Font.Style = (font.bold ? System.Drawing.FontStyle.Bold : System.Drawing.FontStyle.Regular)
                              | (font.italic ? System.Drawing.FontStyle.Italic : System.Drawing.FontStyle.Regular);
            return win32Font;
        }

        // 读取字体对话框选中的字体
        public static Win32FontStyle GetWin32Font(FontDialog fontDialog)
        {
            Win32FontStyle win32Font = new Win32FontStyle();
            // SizeInPoints is used so the size is in points whatever unit the chosen font was
            // created with.
            win32Font.Family = fontDialog.Font.FontFamily;
            win32Font.Size = fontDialog.Font.SizeInPoints;
            win32Font.Style = fontDialog.Font.Style;
            return win32Font;
        }

        // Win32 字体转 WPF 字体
        public static WpfFontStyle Convert2WpfFont(Win32FontStyle win32Font)
        {
            WpfFontStyle font = new WpfFontStyle();
            font.fontFamily = win32Font.Family.Name;
            // Converts points back to pixels, the reverse of Convert2Win32Font: 30 points gives
            // 40.
            font.fontSize = win32Font.Size * 96 / 72;
            // Only the Bold and Italic flags carry over. Underline and Strikeout in the style are
            // dropped.
            font.bold = (win32Font.Style & System.Drawing.FontStyle.Bold) != 0;
            font.italic = (win32Font.Style & System.Drawing.FontStyle.Italic) != 0;
            return font;
        }
    }
}
