/*
 * Shows a font settings dialog that edits a caller-supplied FontSetting in place and writes it to
 * an IniFile on save. The constructor styles the window, and Window_Loaded then calls LoadSetting,
 * which pushes each setting value into its control as a one-off binding. The button, slider,
 * checkbox and text box handlers then update the preview and visibility, and some of them change
 * fontSetting directly. Font face and size and the three colours are written to fontSetting as
 * soon as they are edited. Every other control value is copied back only when SaveButton_Click
 * runs, which then calls fontSetting.Save(ini) and closes the window.
 */
namespace CalabashDialog
{
    using System;
    using System.Drawing;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Data;
    using System.Windows.Input;
    using System.Windows.Interop;
    using System.Windows.Media;
    using System.Windows.Media.Imaging;
    using System.Windows.Shapes;
    using CalabashFont;
    using CalabashIni;
    using CalabashTools;
    using Control = System.Windows.Forms.Control;
    using DialogResult = System.Windows.Forms.DialogResult;
    using FontDialog = System.Windows.Forms.FontDialog;
    using Panel = System.Windows.Controls.Panel;

    /// <summary>
    /// Interaction logic for DialogFont.xaml
    /// </summary>
    public partial class DialogFont : Window
    {
        //当前字体设置
        private readonly FontSetting fontSetting;

        //设置文件
        private readonly IniFile ini;

        /// <summary>
        /// The isObss flag only decides whether the text-extents controls are shown. Hidden keeps
        /// their layout space, so the rest of the window does not shift.
        /// </summary>
        public DialogFont(string suffix, FontSetting fontSetting, IniFile ini, bool isObss = false)
        {
            InitializeComponent();
            this.fontSetting = fontSetting;
            this.WindowStartupLocation = WindowStartupLocation.CenterScreen;
            this.ini = ini;
            DialogWindow.BorderBrush = new SolidColorBrush(DialogBLL.WindowBorderBrushColor);
            DialogWindow.Background = new SolidColorBrush(DialogBLL.WindowBackgroundColor);
            LogoImage.Source = new BitmapImage(new Uri(DialogBLL.WindowLogoString, UriKind.Relative));
            if (isObss)
            {
                TextExtentsStackPanel.Visibility = Visibility.Hidden;
            }
            else
            {
                TextExtentsStackPanel.Visibility = Visibility.Visible;
            }
        }

        /// <summary>
        /// Settings are loaded here rather than in the constructor, so the named controls exist and
        /// the bindings apply to a fully built window.
        /// </summary>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            LoadSetting();
        }

        /// <summary>
        /// <para>读取设置</para>
        /// </summary>
        public void LoadSetting()
        {
            // Each binding uses the value read at this moment as its Source, so later edits do not
            // flow back into fontSetting. SaveButton_Click reads the controls back by hand. If any
            // step throws, the error is logged and the controls after it keep their XAML defaults.
            try
            {
                WpfFont.setTextBlockFont(FontPreviewTextBlock, fontSetting.wpfFont);

                FontColorRectangle.SetBinding(Shape.FillProperty, new Binding(".") {Source = WpfColor.Convert2SolidColorBrush(fontSetting.fontColor.color)});
                BackgroundColorRectangle.SetBinding(Shape.FillProperty,
                                                    new Binding(".") {Source = WpfColor.Convert2SolidColorBrush(fontSetting.backgroundColor.color)});
                OuterColorRectangle.SetBinding(Shape.FillProperty, new Binding(".") {Source = WpfColor.Convert2SolidColorBrush(fontSetting.outlineColor.color)});
                // A stored size of zero or less is shown as 40. For example, fontSize 0 puts "40"
                // in the box, while the preview font keeps its own size.
                SizeTextBox.SetBinding(TextBox.TextProperty, new Binding(".") {Source = fontSetting.wpfFont.fontSize > 0 ? fontSetting.wpfFont.fontSize : 40});
                TextOpacitySlider.SetBinding(Slider.ValueProperty, new Binding(".") {Source = fontSetting.textOpacity});
                TextOpacityTextBlock.SetBinding(TextBlock.TextProperty, new Binding(".") {Source = fontSetting.textOpacity.ToString()});
                VerticalCheckBox.SetBinding(CheckBox.IsCheckedProperty, new Binding(".") {Source = fontSetting.vertical});
                UnderlineCheckBox.SetBinding(CheckBox.IsCheckedProperty, new Binding(".") {Source = fontSetting.underline});

                ScrollSpeedComboBox.SetBinding(ComboBox.SelectedIndexProperty, new Binding(".") {Source = fontSetting.scrollSpeed});
                UserScrollSpeedTextBox.SetBinding(TextBox.TextProperty, new Binding(".") {Source = fontSetting.userScrollSpeed});
                // This must run after ScrollSpeedComboBox is bound, because the panel's visibility
                // is worked out from its SelectedIndex.
                SetUserScrollSpeedTextBoxVisibility();

                RandomColorCheckBox.SetBinding(CheckBox.IsCheckedProperty, new Binding(".") {Source = fontSetting.isRandomColor});
                RandomColorComboBox.SetBinding(ComboBox.SelectedIndexProperty, new Binding(".") {Source = fontSetting.randomColorStyle});
                RandomFrequenceComboBox.SetBinding(ComboBox.SelectedIndexProperty, new Binding(".") {Source = fontSetting.randomColorFrequence});
                BackgroundCheckBox.SetBinding(CheckBox.IsCheckedProperty, new Binding(".") {Source = fontSetting.isBackgroundColor});
                BackgroundOpacitySlider.SetBinding(Slider.ValueProperty, new Binding(".") {Source = fontSetting.backgroundOpacity});
                BackgroundOpacityTextBlock.SetBinding(TextBlock.TextProperty, new Binding(".") {Source = fontSetting.backgroundOpacity.ToString()});

                OuterCheckBox.SetBinding(CheckBox.IsCheckedProperty, new Binding(".") {Source = fontSetting.useOutline});
                OutlineSizeSlider.SetBinding(Slider.ValueProperty, new Binding(".") {Source = fontSetting.outlineSize});
                OutlineSizeTextBlock.SetBinding(TextBlock.TextProperty, new Binding(".") {Source = fontSetting.outlineSize.ToString()});
                OutlineOpacitySlider.SetBinding(Slider.ValueProperty, new Binding(".") {Source = fontSetting.outlineOpacity});
                OutlineOpacityTextBlock.SetBinding(TextBlock.TextProperty, new Binding(".") {Source = fontSetting.outlineOpacity.ToString()});

                UseTextExtentsCheckBox.SetBinding(CheckBox.IsCheckedProperty, new Binding(".") {Source = fontSetting.useTextExtents});
                ExtendSizeWidthTextBox.SetBinding(TextBox.TextProperty, new Binding(".") {Source = fontSetting.extendWidth.ToString()});
                ExtendSizeHeightTextBox.SetBinding(TextBox.TextProperty, new Binding(".") {Source = fontSetting.extendHeight.ToString()});

                WrapCheckBox.SetBinding(CheckBox.IsCheckedProperty, new Binding(".") {Source = fontSetting.wrap});
                ScrollModeCheckBox.SetBinding(CheckBox.IsCheckedProperty, new Binding(".") {Source = fontSetting.scrollMode});
                AlignComboBox.SetBinding(ComboBox.SelectedIndexProperty, new Binding(".") {Source = fontSetting.align});

                // The wrap-dependent controls are shown or hidden from the checkbox's bound state.
                // This matches WrapCheckBox_Click, so they start consistent with the saved wrap
                // flag.
                ScrollModeCheckBox.Visibility = WrapCheckBox.IsChecked.Value ? Visibility.Visible : Visibility.Hidden;
                AlignComboBox.Visibility = WrapCheckBox.IsChecked.Value ? Visibility.Visible : Visibility.Hidden;
                AlignTextBlock.Visibility = WrapCheckBox.IsChecked.Value ? Visibility.Visible : Visibility.Hidden;
            }
            catch (Exception exc)
            {
                Log.Write(exc, Log.LogType.Error);
            }
        }

        /// <summary>
        /// Shows the custom-speed panel only when the speed combo box is at index 4. Index 2, for
        /// example, gives Collapsed, which frees the panel's layout space. Nothing happens while
        /// UserScrollSpeedTextBox is still null.
        /// </summary>
        private void SetUserScrollSpeedTextBoxVisibility()
        {
            if (UserScrollSpeedTextBox != null)
            {
                UserScrollSpeedWrapPanel.SetBinding(VisibilityProperty,
                                                    new Binding(".")
                                                        {
                                                            Source = (ScrollSpeedComboBox.SelectedIndex == 4
                                                                      ? Visibility.Visible
                                                                      : Visibility.Collapsed)
                                                        });
            }
        }

        #region Titlebar

        /// <summary>
        /// <para>窗口拖动</para>
        /// </summary>
        private void Window_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // DragMove throws if the left button is no longer pressed. That exception is swallowed
            // so a click on the title area can never raise an error.
            try
            {
                DragMove();
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// <para>点击关闭按钮</para>
        /// </summary>
        private void x_Click(object sender, RoutedEventArgs e)
        {
            Close();
            ExitSystem();
        }

        /// <summary>
        /// <para>退出</para>
        /// </summary>
        private void ExitSystem()
        {
        }

        #endregion

        #region 按钮事件

        /// <summary>
        /// <para>编辑字体</para>
        /// </summary>
        private void FontEditButton_Click(object sender, RoutedEventArgs e)
        {
            // ShowEffects is off, so the dialog returns only face, size and style. Underline and
            // colour stay under this window's own controls.
            try
            {
                var fontDialog = new FontDialog {ShowEffects = false};
                if (fontSetting.wpfFont != null)
                {
                    // int.TryParse leaves 0 on failure, so only a positive typed size replaces the
                    // stored size before the dialog is seeded.
                    int size = 0;
                    int.TryParse(SizeTextBox.Text, out size);
                    if (size > 0)
                    {
                        fontSetting.wpfFont.fontSize = size;
                    }
                    var win32Font = WpfFont.Convert2Win32Font(fontSetting.wpfFont);
                    // If the current font cannot be built as a GDI+ Font, the error is ignored and
                    // the dialog opens with its default font.
                    try
                    {
                        if (win32Font.Family != null)
                        {
                            fontDialog.Font = new Font(win32Font.Family, win32Font.Size, win32Font.Style);
                        }
                    }
                    catch (Exception)
                    {
                    }
                }
                // Cancelling leaves fontSetting and the preview unchanged. On OK, the chosen font
                // is converted back to the WPF form and replaces wpfFont immediately, before Save
                // is pressed.
                if (fontDialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                {
                    WpfFont.Win32FontStyle win32FontStyle = WpfFont.GetWin32Font(fontDialog);
                    fontSetting.wpfFont = WpfFont.Convert2WpfFont(win32FontStyle);
                    WpfFont.setTextBlockFont(FontPreviewTextBlock, fontSetting.wpfFont);
                    if (fontSetting.wpfFont.fontSize > 0)
                    {
                        // Math.Round rounds half to even, so 12.5 shows as "12" and 13.5 shows as
                        // "14".
                        SizeTextBox.Text = Math.Round(fontSetting.wpfFont.fontSize).ToString();
                    }
                }
            }
            catch (Exception exc)
            {
                Log.Write(exc, Log.LogType.Error);
            }
        }

        /// <summary>
        /// <para>字体颜色</para>
        /// </summary>
        private void FontColorButton_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // The colour helper gets the current colour and the rectangle that shows it. A
                // null result leaves the stored colour unchanged.
                var color = WpfColor.generateColorDialog(fontSetting.fontColor, FontColorRectangle);
                if (color != null)
                {
                    fontSetting.fontColor = color;
                }
            }
            catch (Exception exc)
            {
                Log.Write(exc, Log.LogType.Error);
            }
        }

        /// <summary>
        /// Clicking the swatch has the same effect as clicking the button. The event arguments are
        /// not used by the handler.
        /// </summary>
        private void FontColorRectangle_MouseDown(object sender, MouseButtonEventArgs e)
        {
            FontColorButton_Click(sender, e);
        }

        /// <summary>
        /// <para>背景颜色</para>
        /// </summary>
        private void BackgroundColorButton_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                var color = WpfColor.generateColorDialog(fontSetting.backgroundColor, BackgroundColorRectangle);
                if (color != null)
                {
                    fontSetting.backgroundColor = color;
                }
            }
            catch (Exception exc)
            {
                Log.Write(exc, Log.LogType.Error);
            }
        }

        private void BackgroundColorRectangle_MouseDown(object sender, MouseButtonEventArgs e)
        {
            // Passing nulls works because BackgroundColorButton_Click never reads sender or e.
            BackgroundColorButton_Click(null, null);
        }

        /// <summary>
        /// <para>轮廓颜色</para>
        /// </summary>
        private void OuterColorButton_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                var color = WpfColor.generateColorDialog(fontSetting.outlineColor, OuterColorRectangle);
                if (color != null)
                {
                    fontSetting.outlineColor = color;
                }
            }
            catch (Exception exc)
            {
                Log.Write(exc, Log.LogType.Error);
            }
        }

        private void OuterColorRectangle_MouseDown(object sender, MouseButtonEventArgs e)
        {
            OuterColorButton_Click(sender, e);
        }

        /// <summary>
        /// <para>确定</para>
        /// </summary>
        private void ApplyButton_Click(object sender, RoutedEventArgs e)
        {
        }

        /// <summary>
        /// <para>保存设置</para>
        /// </summary>
        private void SaveButton_Click(object sender, RoutedEventArgs e)
        {
            // TryParse writes 0 on failure, so the -1 start value is always overwritten. Empty or
            // non-numeric text, or a value of 0 or less, keeps the existing font size.
            int size = -1;
            int.TryParse(SizeTextBox.Text.Trim(), out size);
            if (size > 0)
            {
                fontSetting.wpfFont.fontSize = size;
            }

            // Slider values are truncated to int, so 37.8 is stored as 37.
            fontSetting.textOpacity = (int) TextOpacitySlider.Value;
            fontSetting.vertical = VerticalCheckBox.IsChecked.Value;
            fontSetting.underline = UnderlineCheckBox.IsChecked.Value;
            fontSetting.scrollSpeed = ScrollSpeedComboBox.SelectedIndex;
            // A blank or non-numeric entry parses to 0, which passes the check and is stored as 0.
            // Only an explicit negative number such as -5 keeps the previous custom speed.
            string text = UserScrollSpeedTextBox.Text.Trim();
            int userScrollSpeed = -1;
            int.TryParse(text, out userScrollSpeed);
            if (userScrollSpeed >= 0)
            {
                fontSetting.userScrollSpeed = userScrollSpeed;
            }

            fontSetting.isRandomColor = RandomColorCheckBox.IsChecked.Value;
            fontSetting.randomColorStyle = RandomColorComboBox.SelectedIndex;
            fontSetting.randomColorFrequence = RandomFrequenceComboBox.SelectedIndex;
            fontSetting.isBackgroundColor = BackgroundCheckBox.IsChecked.Value;
            fontSetting.backgroundOpacity = (int) BackgroundOpacitySlider.Value;
            fontSetting.useOutline = OuterCheckBox.IsChecked.Value;
            fontSetting.outlineSize = (int) OutlineSizeSlider.Value;
            fontSetting.outlineOpacity = (int) OutlineOpacitySlider.Value;
            fontSetting.useTextExtents = UseTextExtentsCheckBox.IsChecked.Value;
            // Width and height are checked separately and need to be positive. For example, "0" or
            // "abc" keeps that dimension's old value while the other can still change.
            int extendWidth = -1;
            int extendHeight = -1;
            int.TryParse(ExtendSizeWidthTextBox.Text.Trim(), out extendWidth);
            int.TryParse(ExtendSizeHeightTextBox.Text.Trim(), out extendHeight);
            if (extendWidth > 0)
            {
                fontSetting.extendWidth = extendWidth;
            }
            if (extendHeight > 0)
            {
                fontSetting.extendHeight = extendHeight;
            }

            fontSetting.wrap = WrapCheckBox.IsChecked.Value;
            fontSetting.scrollMode = ScrollModeCheckBox.IsChecked.Value;
            fontSetting.align = AlignComboBox.SelectedIndex;
            // Save runs only after every field has been copied from the controls, so the file gets
            // the complete edited state. Closing without this button writes nothing to the ini,
            // even though font and colour changes are already made in fontSetting.
            fontSetting.Save(ini);
            Close();
        }

        #endregion

        #region 滑块改变

        /// <summary>
        /// <para>文字透明度滑块改变</para>
        /// </summary>
        private void TextOpacitySlider_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            try
            {
                // The text block is rebound to the raw double, so it may show decimals while the
                // saved value is truncated. Errors, such as the text block not existing yet, are
                // logged instead of thrown.
                TextOpacityTextBlock.SetBinding(TextBlock.TextProperty, new Binding(".") {Source = TextOpacitySlider.Value});
            }
            catch (Exception exc)
            {
                Log.Write(exc, Log.LogType.Error);
            }
        }

        /// <summary>
        /// <para>背景透明度滑块改变</para>
        /// </summary>
        private void BackgroundOpacitySlider_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            try
            {
                // This mirrors the text opacity handler for the background opacity slider.
                BackgroundOpacityTextBlock.SetBinding(TextBlock.TextProperty, new Binding(".") {Source = BackgroundOpacitySlider.Value});
            }
            catch (Exception exc)
            {
                Log.Write(exc, Log.LogType.Error);
            }
        }

        /// <summary>
        /// <para>轮廓透明度滑块改变</para>
        /// </summary>
        private void OutlineOpacitySlider_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            try
            {
                // This mirrors the text opacity handler for the outline opacity slider.
                OutlineOpacityTextBlock.SetBinding(TextBlock.TextProperty, new Binding(".") {Source = OutlineOpacitySlider.Value});
            }
            catch (Exception exc)
            {
                Log.Write(exc, Log.LogType.Error);
            }
        }

        /// <summary>
        /// <para>轮廓宽度滑块改变</para>
        /// </summary>
        private void OutlineSizeSlider_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            try
            {
                // This mirrors the other slider handlers, showing the untruncated outline width.
                OutlineSizeTextBlock.SetBinding(TextBlock.TextProperty, new Binding(".") {Source = OutlineSizeSlider.Value});
            }
            catch (Exception exc)
            {
                Log.Write(exc, Log.LogType.Error);
            }
        }

        #endregion

        /// <summary>
        /// Re-evaluates the custom-speed panel each time the selection changes, so choosing index 4
        /// reveals it.
        /// </summary>
        private void ScrollSpeedComboBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            SetUserScrollSpeedTextBoxVisibility();
        }

        /// <summary>
        /// Checks the size as soon as the box loses focus. An empty value, a non-number, or a value
        /// of 0 or less shows error 1201 and puts focus back in the box.
        /// </summary>
        private void SizeTextBox_LostFocus(object sender, RoutedEventArgs e)
        {
            if (string.IsNullOrEmpty(SizeTextBox.Text))
            {
                var dialogError = new DialogError(1201, Encrypt.TEXT("请输入正确的字体大小"), null);
                dialogError.ShowDialog();
                SizeTextBox.Focus();
                return;
            }
            int size = 0;
            int.TryParse(SizeTextBox.Text, out size);
            if (size <= 0)
            {
                var dialogError = new DialogError(1201, Encrypt.TEXT("请输入正确的字体大小"), null);
                dialogError.ShowDialog();
                SizeTextBox.Focus();
                return;
            }
            // A valid size goes straight into fontSetting and the preview. When no WPF font exists
            // yet, a new style is created with only this size set.
            if (fontSetting != null && fontSetting.wpfFont != null)
            {
                fontSetting.wpfFont.fontSize = size;
                WpfFont.setTextBlockFont(FontPreviewTextBlock, fontSetting.wpfFont);
            }
            else
            {
                fontSetting.wpfFont = new WpfFont.WpfFontStyle();
                fontSetting.wpfFont.fontSize = size;
                WpfFont.setTextBlockFont(FontPreviewTextBlock, fontSetting.wpfFont);
            }
        }

        /// <summary>
        /// Uses the same rule as LoadSetting, so toggling wrap shows or hides the scroll-mode and
        /// alignment controls together.
        /// </summary>
        private void WrapCheckBox_Click(object sender, RoutedEventArgs e)
        {
            ScrollModeCheckBox.Visibility = WrapCheckBox.IsChecked.Value ? Visibility.Visible : Visibility.Hidden;
            AlignComboBox.Visibility = WrapCheckBox.IsChecked.Value ? Visibility.Visible : Visibility.Hidden;
            AlignTextBlock.Visibility = WrapCheckBox.IsChecked.Value ? Visibility.Visible : Visibility.Hidden;
        }
    }
}
