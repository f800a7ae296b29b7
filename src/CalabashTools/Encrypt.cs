/*
 * Returns the string it is given unchanged, null included.
 */
using System;

namespace CalabashTools
{
    public class Encrypt
    {
        /*
         * 标记界面显示的文字
         * 原样返回
         */
        public static string TEXT(string text)
        {
            return text;
        }
    }
}
