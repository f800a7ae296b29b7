/*
 * Checks that FontSetting keeps its values through an IniFile stored in a temp file. A test fills
 * a setting under a key suffix, calls Save, then builds a fresh FontSetting from the same path and
 * compares. xUnit makes a new instance for each test, so each test gets its own GUID-named file,
 * which Dispose removes afterwards. Other tests check that two suffixes in one file stay apart and
 * pin the defaults read from a file that holds no keys.
 */
using System;
using System.Drawing;
using System.IO;
using CalabashFont;
using CalabashIni;
using Xunit;

namespace CalabashDialog.Tests
{
    public class FontSettingTests : IDisposable
    {
        private readonly string path = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".ini");

        public void Dispose()
        {
            // File.Delete does not throw when the file is absent, as in EmptyFileGivesTheDefaults,
            // which never writes it.
            File.Delete(path);
        }

        [Fact]
        public void SaveThenReadGivesBackEveryField()
        {
            IniFile ini = new IniFile(path);
            FontSetting saved = new FontSetting(ini, "_1");
            saved.wpfFont.fontFamily = "宋体";
            saved.wpfFont.fontSize = 37.5;
            saved.wpfFont.bold = true;
            saved.wpfFont.italic = true;
            saved.fontColor = new WpfColor { color = Color.FromArgb(255, 1, 2, 3) };
            // Alpha 128 here, against 255 on the other two colours, checks that alpha is stored
            // and not just RGB.
            saved.backgroundColor = new WpfColor { color = Color.FromArgb(128, 4, 5, 6) };
            saved.outlineColor = new WpfColor { color = Color.FromArgb(255, 7, 8, 9) };
            saved.textOpacity = 80;
            saved.vertical = true;
            saved.underline = true;
            saved.scrollSpeed = 4;
            saved.userScrollSpeed = 15;
            saved.isRandomColor = true;
            saved.randomColorStyle = 2;
            saved.randomColorFrequence = 1;
            saved.isBackgroundColor = true;
            saved.backgroundOpacity = 50;
            saved.useOutline = true;
            saved.outlineSize = 5;
            saved.outlineOpacity = 60;
            saved.useTextExtents = true;
            saved.extendWidth = 640;
            saved.extendHeight = 480;
            saved.wrap = true;
            saved.scrollMode = true;
            saved.align = 2;
            saved.Save(ini);

            // A separate IniFile on the same path reads the values back, so the check does not go
            // through the instance that wrote them.
            FontSetting read = new FontSetting(new IniFile(path), "_1");
            Assert.Equal("宋体", read.wpfFont.fontFamily);
            Assert.Equal(37.5, read.wpfFont.fontSize);
            Assert.True(read.wpfFont.bold && read.wpfFont.italic);
            // Colours are compared by ToArgb, because Color equality also compares name and
            // known-colour state, not only the value.
            Assert.Equal(saved.fontColor.color.ToArgb(), read.fontColor.color.ToArgb());
            Assert.Equal(saved.backgroundColor.color.ToArgb(), read.backgroundColor.color.ToArgb());
            Assert.Equal(saved.outlineColor.color.ToArgb(), read.outlineColor.color.ToArgb());
            // The expected array lines up with the actual one element by element: 80 is
            // textOpacity, 4 is scrollSpeed, and so on to align = 2.
            Assert.Equal(new[] { 80, 4, 15, 2, 1, 50, 5, 60, 640, 480, 2 },
                         new[] { read.textOpacity, read.scrollSpeed, read.userScrollSpeed, read.randomColorStyle, read.randomColorFrequence,
                                 read.backgroundOpacity, read.outlineSize, read.outlineOpacity, read.extendWidth, read.extendHeight, read.align });
            // Assert.True is passed as the per-item check, so each of the eight flags must read
            // back true.
            Assert.All(new[] { read.vertical, read.underline, read.isRandomColor, read.isBackgroundColor, read.useOutline,
                               read.useTextExtents, read.wrap, read.scrollMode }, Assert.True);
        }

        [Fact]
        public void AnotherSuffixKeepsItsOwnValues()
        {
            IniFile ini = new IniFile(path);
            FontSetting first = new FontSetting(ini, "_1");
            first.textOpacity = 30;
            first.Save(ini);
            FontSetting second = new FontSetting(ini, "_2");
            second.textOpacity = 70;
            second.Save(ini);

            // "_1" still reads 30 after "_2" saved 70, so each suffix has its own keys.
            Assert.Equal(30, new FontSetting(ini, "_1").textOpacity);
            Assert.Equal(70, new FontSetting(ini, "_2").textOpacity);
        }

        [Fact]
        public void EmptyFileGivesTheDefaults()
        {
            // Nothing is saved, so the file does not exist and every field comes from the
            // defaults.
            FontSetting setting = new FontSetting(new IniFile(path), "_1");

            // Only a non-empty font family is required; the exact default name is not pinned.
            Assert.False(string.IsNullOrEmpty(setting.wpfFont.fontFamily));
            Assert.Equal(40, setting.wpfFont.fontSize);
            Assert.NotNull(setting.fontColor);
            Assert.NotNull(setting.backgroundColor);
            Assert.NotNull(setting.outlineColor);
            Assert.Equal(100, setting.textOpacity);
            Assert.Equal(100, setting.backgroundOpacity);
            Assert.Equal(100, setting.outlineOpacity);
            Assert.Equal(2, setting.outlineSize);
        }
    }
}
