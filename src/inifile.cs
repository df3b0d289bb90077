/*
 * Parses INI text line by line into a map from section name to key/value pairs, keeping track of
 * the current section as it goes.
 */
using System;
using System.Collections.Generic;


public class IniFile
{
    /// <summary>
    /// Parse ini content into a dictionary of sections.
    /// </summary>
    public static Dictionary<string, Dictionary<string, string>> ReadWholeIni(string content)
    {

        Dictionary<string, Dictionary<string, string>> configs = new Dictionary<string, Dictionary<string, string>>();

        string cur_section = string.Empty;
        // Splits on newline only; Trim then removes the carriage return of CRLF text, and blank
        // lines and lines starting with # are skipped.
        foreach (string line_raw in content.Split("\n".ToCharArray(), StringSplitOptions.RemoveEmptyEntries))
        {
            string line = line_raw.Trim();

            if (string.IsNullOrEmpty(line) || line.StartsWith("#")) continue;

            if (line.StartsWith("[") && line.EndsWith("]"))
            {
                // A repeated section header replaces the earlier dictionary for that section, so
                // its earlier keys are lost.
                cur_section = line.Substring(1, line.Length - 2);
                configs[cur_section] = new Dictionary<string, string>();
            }
            else
            {
                int idx = line.IndexOf("=");
                // Lines without '=' are ignored. Only the first '=' splits, so "a=b=c" gives key
                // "a" and value "b=c"; a repeated key overwrites the earlier value.
                if (idx < 0) continue;

                string key = line.Substring(0, idx);
                string val = line.Substring(idx + 1);

                // A key before any section header goes into the empty-string section, created
                // on first use.
                if (!configs.ContainsKey(cur_section)) configs[cur_section] = new Dictionary<string, string>();
                configs[cur_section][key.Trim()] = val.Trim();
            }
        }

        return configs;
    }
}
