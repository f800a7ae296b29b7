/*
 * Tests IniReadValue and IniWriteValue against a GUID-named temp file that is deleted after each
 * test. They check that one key name in two sections stays separate, that writing keeps the rest
 * of the file in place, and that a missing file, section or key reads as an empty string.
 */
using System;
using System.IO;
using CalabashIni;
using Xunit;

namespace CalabashDialog.Tests
{
    public class IniFileTests : IDisposable
    {
        private readonly string path = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".ini");

        public void Dispose()
        {
            File.Delete(path);
        }

        [Fact]
        public void ValuesInTwoSectionsReadBack()
        {
            IniFile ini = new IniFile(path);
            ini.IniWriteValue("Font", "fontFamily", "微软雅黑");
            ini.IniWriteValue("Other", "fontFamily", "Arial");
            ini.IniWriteValue("Font", "fontSize", "40");

            Assert.Equal("微软雅黑", ini.IniReadValue("Font", "fontFamily"));
            Assert.Equal("40", ini.IniReadValue("Font", "fontSize"));
            Assert.Equal("Arial", ini.IniReadValue("Other", "fontFamily"));
        }

        [Fact]
        public void WritingAKeyAgainKeepsTheOthers()
        {
            // Expected result: a is replaced in place, and the new key c goes after b, before the
            // blank line that ends [Font]; the comment and [Other] are unchanged.
            File.WriteAllLines(path, new[] { "; 注释", "[Font]", "a=1", "b=2", "", "[Other]", "a=3" });
            IniFile ini = new IniFile(path);
            ini.IniWriteValue("Font", "a", "9");
            ini.IniWriteValue("Font", "c", "4");

            Assert.Equal(new[] { "; 注释", "[Font]", "a=9", "b=2", "c=4", "", "[Other]", "a=3" }, File.ReadAllLines(path));
        }

        [Fact]
        public void MissingFileSectionOrKeyReadsEmpty()
        {
            IniFile ini = new IniFile(path);
            // The file does not exist yet here.
            Assert.Equal("", ini.IniReadValue("Font", "a"));
            ini.IniWriteValue("Font", "a", "1");
            // The file now exists, but section Other does not.
            Assert.Equal("", ini.IniReadValue("Other", "a"));
            Assert.Equal("", ini.IniReadValue("Font", "b"));
        }
    }
}
