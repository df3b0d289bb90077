/*
 * Builds a static name-to-value table once, when the class is first used, from the "#define" lines
 * of the etc/game/alias resource, then serves lookups by name. Values become int or string
 * depending on their text, and names whose values match no form are left out.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace Logic
{
    /// <summary>
    /// 静态类。服务器数据定义的别名。静态数据初始化的时候，自动初始化alias。
    /// Create Date: 2013-1-19
    /// </summary>
    public class AliasM
    {
        private static Dictionary<string, object> _alias_table;

        static AliasM()
        {
            // Add throws ArgumentException on a repeated name, which surfaces as a
            // TypeInitializationException from this static constructor.
            _alias_table = new Dictionary<string, object>();
            string[] lines = Common.ReadResourceLines("etc/game/alias");
            string signature = "#define";
            int sig_length = signature.Length;
            foreach (string line in lines)
            {
                if (!line.StartsWith(signature))
                    continue;
                string trimline = line.Substring(sig_length).Trim();
                int idx = trimline.IndexOf(' ');
                // A line such as "#define MAX 0x1F" leaves "MAX 0x1F"; with no space there is no
                // value, so the line is skipped.
                if (idx < 1)
                    continue;
                string name = trimline.Substring(0, idx);
                string val = trimline.Substring(idx + 1).Trim();
                if (val.Length < 1)
                    continue;
                // The hex checks come first because "-0x10" would otherwise reach the '-' case and
                // fail decimal parsing; here it yields -16.
                if (val.StartsWith("0x"))
                {
                    // hex number
                    _alias_table.Add(name, Convert.ToInt32(val, 16));
                }
                else if (val.StartsWith("-0x"))
                {
                    // negative hex number
                    _alias_table.Add(name, -Convert.ToInt32(val.Substring(1), 16));
                }
                else
                {
                    switch (val[0])
                    {
                        // The first and last characters are dropped, so a value written as "abc"
                        // in quotes is stored as abc.
                        case '\"':
                            // quoted string
                            _alias_table.Add(name, val.Substring(1, val.Length - 2));
                            break;
                        case '0':
                        case '1':
                        case '2':
                        case '3':
                        case '4':
                        case '5':
                        case '6':
                        case '7':
                        case '8':
                        case '9':
                        case '-':
                            // integer number
                            _alias_table.Add(name, Convert.ToInt32(val, 10));
                            break;

                        default:
                            break;
                    }
                }
            }
        }

        public static bool ContainsAlias(string alias) { return _alias_table.ContainsKey(alias); }
        /// <summary>
        /// Get and the typed getters throw KeyNotFoundException for an unknown alias; GetInt and
        /// GetString also throw InvalidCastException when the stored type differs.
        /// </summary>
        public static object Get(string alias) { return _alias_table[alias]; }
        public static int GetInt(string alias) { return (int)_alias_table[alias]; }
        public static string GetString(string alias) { return (string)_alias_table[alias]; }
        public static IEnumerable<string> Keys
        {
            get { foreach (string key in _alias_table.Keys) yield return key; }
        }
    }
}
