/*
 * Reads and writes single key/value pairs in an INI-style text file, with no caching. Every call
 * loads all lines from disk, finds the section header, then finds the key inside that section. A
 * write saves the whole file back as UTF-8. Section and key names match case-insensitively, with
 * surrounding spaces ignored. A missing file reads as empty and is created on the first write.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace CalabashIni
{
    public class IniFile
    {
        // 设置文件路径
        private readonly string path;

        public IniFile(string path)
        {
            this.path = path;
        }

        /*
         * 读取键值
         * 文件、节或键不存在时返回 ""
         */
        public string IniReadValue(string section, string key)
        {
            List<string> lines = ReadLines();
            int index = FindKey(lines, section, key);
            if (index < 0)
            {
                return "";
            }
            string line = lines[index];
            // The value is everything after the first '=', trimmed, so "size = a=b" yields "a=b".
            return line.Substring(line.IndexOf('=') + 1).Trim();
        }

        /*
         * 写入键值
         * 缺少的节和键会新建, 其它行保持不变
         */
        public void IniWriteValue(string section, string key, string value)
        {
            List<string> lines = ReadLines();
            int index = FindKey(lines, section, key);
            if (index >= 0)
            {
                // The line is rebuilt as key=value with the caller's spelling of the key, which
                // drops any original spacing around '='.
                lines[index] = key + "=" + value;
            }
            else
            {
                int start = FindSection(lines, section);
                if (start < 0)
                {
                    // When the section does not exist, a new header and the key are appended at
                    // the end of the file.
                    lines.Add("[" + section + "]");
                    lines.Add(key + "=" + value);
                }
                else
                {
                    // 插在本节最后一个非空行之后
                    int end = start + 1;
                    // Example: for lines [Font], a=1, blank, [Other], this loop stops at [Other]
                    // with end 3. The next loop backs over the blank line to end 2, and the key is
                    // inserted right after a=1.
                    while (end < lines.Count && !IsSection(lines[end]))
                    {
                        end++;
                    }
                    while (end > start + 1 && lines[end - 1].Trim().Length == 0)
                    {
                        end--;
                    }
                    lines.Insert(end, key + "=" + value);
                }
            }
            // WriteAllLines with Encoding.UTF8 writes a byte-order mark and creates the file if it
            // did not exist.
            File.WriteAllLines(path, lines, Encoding.UTF8);
        }

        private List<string> ReadLines()
        {
            if (!File.Exists(path))
            {
                return new List<string>();
            }
            return new List<string>(File.ReadAllLines(path, Encoding.UTF8));
        }

        private static bool IsSection(string line)
        {
            string text = line.Trim();
            return text.StartsWith("[") && text.EndsWith("]");
        }

        private static int FindSection(List<string> lines, string section)
        {
            for (int i = 0; i < lines.Count; i++)
            {
                // Brackets and inner spaces are stripped before comparing, so "[ font ]" matches
                // the section "Font". The first matching header wins.
                if (IsSection(lines[i]) && string.Equals(lines[i].Trim().Trim('[', ']').Trim(), section, StringComparison.OrdinalIgnoreCase))
                {
                    return i;
                }
            }
            return -1;
        }

        private static int FindKey(List<string> lines, string section, string key)
        {
            int start = FindSection(lines, section);
            if (start < 0)
            {
                return -1;
            }
            // The scan stops at the next header, so a key with the same name in a later section is
            // not found. The first match within the section wins.
            for (int i = start + 1; i < lines.Count && !IsSection(lines[i]); i++)
            {
                int equal = lines[i].IndexOf('=');
                // equal > 0 skips lines that have no '=' or that begin with one, so blank lines
                // and bare text are ignored.
                if (equal > 0 && string.Equals(lines[i].Substring(0, equal).Trim(), key, StringComparison.OrdinalIgnoreCase))
                {
                    return i;
                }
            }
            return -1;
        }
    }
}
