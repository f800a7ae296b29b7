/*
 * Wraps a System.Drawing colour for the WPF dialogs. It converts that colour to a WPF
 * SolidColorBrush and lets the user pick a new one with the Windows Forms colour dialog, showing
 * the result in a Rectangle.
 */
using System;
using System.Windows.Media;
using System.Windows.Shapes;
using ColorDialog = System.Windows.Forms.ColorDialog;
using DialogResult = System.Windows.Forms.DialogResult;

namespace CalabashFont
{
    public class WpfColor
    {
        // WinForms 颜色
        public System.Drawing.Color color;

        // 颜色转画刷
        public static SolidColorBrush Convert2SolidColorBrush(System.Drawing.Color color)
        {
            // All four channels are copied, alpha included, so a translucent colour keeps its
            // opacity in the brush.
            return new SolidColorBrush(Color.FromArgb(color.A, color.R, color.G, color.B));
        }

        /*
         * 打开颜色对话框
         * 确定: 填充矩形并返回新颜色; 取消: 返回 null
         */
        public static WpfColor generateColorDialog(WpfColor current, Rectangle rectangle)
        {
            ColorDialog colorDialog = new ColorDialog();
            colorDialog.Color = current.color;
            // current is dereferenced to seed the dialog, so it must not be null. On any result
            // other than OK, the rectangle is left unchanged.
            if (colorDialog.ShowDialog() != DialogResult.OK)
            {
                return null;
            }
            rectangle.Fill = Convert2SolidColorBrush(colorDialog.Color);
            return new WpfColor { color = colorDialog.Color };
        }
    }
}
