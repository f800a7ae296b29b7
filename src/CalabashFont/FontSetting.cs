/*
 * Holds one set of text-effect display settings and moves it between public fields and the "Font"
 * section of an IniFile. The constructor fills each field through typed read helpers, which fall
 * back to a default when a key is absent or cannot be parsed. Save writes every field back through
 * Write. Every key gets the instance's suffix appended, so several sets can sit side by side in
 * one section. Values are written as text in forms the matching read helper can parse back.
 */
using System;
using System.Globalization;
using CalabashIni;

namespace CalabashFont
{
    public class FontSetting
    {
        // 设置文件中的节
        private const string Section = "Font";

        // 键的后缀, 区分不同的文字来源
        private readonly string suffix;

        public WpfFont.WpfFontStyle wpfFont;
        public WpfColor fontColor;
        public WpfColor backgroundColor;
        public WpfColor outlineColor;
        public int textOpacity;
        public bool vertical;
        public bool underline;
        public int scrollSpeed;
        public int userScrollSpeed;
        public bool isRandomColor;
        public int randomColorStyle;
        public int randomColorFrequence;
        public bool isBackgroundColor;
        public int backgroundOpacity;
        public bool useOutline;
        public int outlineSize;
        public int outlineOpacity;
        public bool useTextExtents;
        public int extendWidth;
        public int extendHeight;
        public bool wrap;
        public bool scrollMode;
        public int align;

        /*
         * 从设置文件读取
         * 缺少的键用默认值
         */
        public FontSetting(IniFile ini, string suffix)
        {
            // This is assigned first because every Read and Write call appends it to the key. If
            // it were left unset, the reads below would look up keys with no suffix.
            this.suffix = suffix;
            wpfFont = new WpfFont.WpfFontStyle();
            // With suffix "_1" this looks up the key "fontFamily_1". An empty or missing value
            // yields the default given here.
            wpfFont.fontFamily = ReadString(ini, "fontFamily", "Microsoft YaHei");
            wpfFont.fontSize = ReadDouble(ini, "fontSize", 40);
            wpfFont.bold = ReadBool(ini, "bold", false);
            wpfFont.italic = ReadBool(ini, "italic", false);
            // Colours are stored as a single signed ARGB integer. A missing or non-numeric entry
            // leaves the System.Drawing colour given here.
            fontColor = ReadColor(ini, "fontColor", System.Drawing.Color.White);
            backgroundColor = ReadColor(ini, "backgroundColor", System.Drawing.Color.Black);
            outlineColor = ReadColor(ini, "outlineColor", System.Drawing.Color.Black);
            textOpacity = ReadInt(ini, "textOpacity", 100);
            vertical = ReadBool(ini, "vertical", false);
            underline = ReadBool(ini, "underline", false);
            scrollSpeed = ReadInt(ini, "scrollSpeed", 0);
            userScrollSpeed = ReadInt(ini, "userScrollSpeed", 0);
            isRandomColor = ReadBool(ini, "isRandomColor", false);
            randomColorStyle = ReadInt(ini, "randomColorStyle", 0);
            randomColorFrequence = ReadInt(ini, "randomColorFrequence", 0);
            isBackgroundColor = ReadBool(ini, "isBackgroundColor", false);
            backgroundOpacity = ReadInt(ini, "backgroundOpacity", 100);
            useOutline = ReadBool(ini, "useOutline", false);
            outlineSize = ReadInt(ini, "outlineSize", 2);
            outlineOpacity = ReadInt(ini, "outlineOpacity", 100);
            useTextExtents = ReadBool(ini, "useTextExtents", false);
            extendWidth = ReadInt(ini, "extendWidth", 0);
            extendHeight = ReadInt(ini, "extendHeight", 0);
            wrap = ReadBool(ini, "wrap", false);
            scrollMode = ReadBool(ini, "scrollMode", false);
            align = ReadInt(ini, "align", 0);
        }

        /*
         * 保存到设置文件
         */
        public void Save(IniFile ini)
        {
            Write(ini, "fontFamily", wpfFont.fontFamily);
            // Invariant culture matches ReadDouble, so 40.5 is written as "40.5" and not as a
            // locale form like "40,5" that would fail to parse back.
            Write(ini, "fontSize", wpfFont.fontSize.ToString(CultureInfo.InvariantCulture));
            // bool.ToString gives "True" or "False", which bool.TryParse in ReadBool accepts
            // regardless of case.
            Write(ini, "bold", wpfFont.bold);
            Write(ini, "italic", wpfFont.italic);
            // ToArgb is negative for opaque colours (white gives -1). The int.TryParse in
            // ReadColor accepts the sign, so the value reads back as the same colour.
            Write(ini, "fontColor", fontColor.color.ToArgb());
            Write(ini, "backgroundColor", backgroundColor.color.ToArgb());
            Write(ini, "outlineColor", outlineColor.color.ToArgb());
            Write(ini, "textOpacity", textOpacity);
            Write(ini, "vertical", vertical);
            Write(ini, "underline", underline);
            Write(ini, "scrollSpeed", scrollSpeed);
            Write(ini, "userScrollSpeed", userScrollSpeed);
            Write(ini, "isRandomColor", isRandomColor);
            Write(ini, "randomColorStyle", randomColorStyle);
            Write(ini, "randomColorFrequence", randomColorFrequence);
            Write(ini, "isBackgroundColor", isBackgroundColor);
            Write(ini, "backgroundOpacity", backgroundOpacity);
            Write(ini, "useOutline", useOutline);
            Write(ini, "outlineSize", outlineSize);
            Write(ini, "outlineOpacity", outlineOpacity);
            Write(ini, "useTextExtents", useTextExtents);
            Write(ini, "extendWidth", extendWidth);
            Write(ini, "extendHeight", extendHeight);
            Write(ini, "wrap", wrap);
            Write(ini, "scrollMode", scrollMode);
            Write(ini, "align", align);
        }

        private void Write(IniFile ini, string key, object value)
        {
            // Each write goes to the "Font" section under the key plus the suffix. IniWriteValue
            // rereads and rewrites the whole file on every call, so Save touches the disk once per
            // field.
            ini.IniWriteValue(Section, key + suffix, value.ToString());
        }

        private string Read(IniFile ini, string key)
        {
            return ini.IniReadValue(Section, key + suffix);
        }

        private string ReadString(IniFile ini, string key, string defaultValue)
        {
            string value = Read(ini, key);
            // IniReadValue returns "" for an absent key, so an empty value counts as missing. An
            // entry present but left blank also falls back to the default.
            return value == "" ? defaultValue : value;
        }

        private int ReadInt(IniFile ini, string key, int defaultValue)
        {
            int value;
            // A missing key and any text that is not an integer, such as "abc" or "1.5", both
            // yield the default instead of throwing.
            return int.TryParse(Read(ini, key), out value) ? value : defaultValue;
        }

        private double ReadDouble(IniFile ini, string key, double defaultValue)
        {
            double value;
            // Parsing with invariant culture and the Float style accepts the "40.5" form that Save
            // writes.
            return double.TryParse(Read(ini, key), NumberStyles.Float, CultureInfo.InvariantCulture, out value) ? value : defaultValue;
        }

        private bool ReadBool(IniFile ini, string key, bool defaultValue)
        {
            bool value;
            return bool.TryParse(Read(ini, key), out value) ? value : defaultValue;
        }

        private WpfColor ReadColor(IniFile ini, string key, System.Drawing.Color defaultValue)
        {
            int argb;
            bool found = int.TryParse(Read(ini, key), out argb);
            // A new WpfColor is built in both cases, so callers always get a non-null object.
            return new WpfColor { color = found ? System.Drawing.Color.FromArgb(argb) : defaultValue };
        }
    }
}
