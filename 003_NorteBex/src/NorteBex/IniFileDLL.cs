using System;
using System.IO;

namespace NorteBex
{
    /// <summary>
    /// Reads an ini file in managed code. Section and key names are matched without case; a
    /// missing file, section or key gives "".
    /// </summary>
    public class IniFileDLL
    {
        private readonly string Pad;

        public IniFileDLL(string IniPad)
        {
            Pad = IniPad;
        }

        public string Read(string Key, string Section)
        {
            if (!File.Exists(Pad)) return "";
            string huidig = "";
            foreach (string ruwe in File.ReadAllLines(Pad))
            {
                string regel = ruwe.Trim();
                if (regel.StartsWith("[") && regel.EndsWith("]"))
                {
                    huidig = regel.Substring(1, regel.Length - 2).Trim();
                    continue;
                }
                int is_teken = regel.IndexOf('=');
                if (is_teken > 0 && string.Equals(huidig, Section, StringComparison.OrdinalIgnoreCase) &&
                    string.Equals(regel.Substring(0, is_teken).Trim(), Key, StringComparison.OrdinalIgnoreCase))
                {
                    return regel.Substring(is_teken + 1).Trim();
                }
            }
            return "";
        }
    }
}
