/*
 * Reads the mod's settings from a key=value text file, creating that file with default values when
 * it does not exist. LoadFromFile drops blank and comment-only lines and splits each remaining
 * line through FromLine into a name and a value. It then reads each setting by property name,
 * falling back to the property's initial value when a name is missing. The ToLine overloads write
 * lines in the same format, with lowercase booleans and ';'-joined lists, so the written file
 * reads back to the values it came from.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace FemaleTroops
{
    public class Config
    {
        /// <summary>
        /// This is a relative path, so it resolves against the process's current directory.
        /// </summary>
        private const string CONFIG_FILE_NAME = "femaletroops.ini";

        public bool HideHelmet { get; set; } = true;
        public bool DoHeroes { get; set; }
        public bool DoCompanions { get; set; }
        public bool DoInfantry { get; set; } = true;
        public bool DoSoldiers { get; set; } = true;
        public bool DoArchers { get; set; } = true;
        public bool DoCavalry { get; set; } = true;
        public bool ToMale { get; set; }
        /// <summary>
        /// An empty TargetCultures leaves every culture eligible, and an empty TargetUnits adds no
        /// units by id.
        /// </summary>
        public string[] TargetCultures { get; set; } = new string[0];
        public string[] TargetUnits { get; set; } = new string[0];

        public static Config LoadFromFile()
        {
            if (!File.Exists(CONFIG_FILE_NAME))
            {
                return CreateDefaultConfigFile();
            }

            var c = new Config();

            // Blank and comment-only lines are skipped. Every other line must split into exactly one
            // name and one value, so a line with two '=' throws. A name repeated on two lines also
            // throws when the dictionary is built.
            var kvp = File.ReadAllLines(CONFIG_FILE_NAME).Where(l => l.Split('#')[0].Trim().Length > 0).Select(l => FromLine(l)).ToDictionary(l1 => l1.Item1, l2 => l2.Item2);
            // Each read passes the freshly constructed default, so a setting absent from the file
            // keeps its initial value. For example, a file lacking HideHelmet still yields true.
            c.HideHelmet = GetBoolean(kvp, nameof(HideHelmet), c.HideHelmet);
            c.DoHeroes = GetBoolean(kvp, nameof(DoHeroes), c.DoHeroes);
            c.DoCompanions = GetBoolean(kvp, nameof(DoCompanions), c.DoCompanions);
            c.DoInfantry = GetBoolean(kvp, nameof(DoInfantry), c.DoInfantry);
            c.DoSoldiers = GetBoolean(kvp, nameof(DoSoldiers), c.DoSoldiers);
            c.DoArchers = GetBoolean(kvp, nameof(DoArchers), c.DoArchers);
            c.DoCavalry = GetBoolean(kvp, nameof(DoCavalry), c.DoCavalry);
            c.ToMale = GetBoolean(kvp, nameof(ToMale), c.ToMale);
            c.TargetCultures = GetStringArray(kvp, nameof(TargetCultures), c.TargetCultures);
            c.TargetUnits = GetStringArray(kvp, nameof(TargetUnits), c.TargetUnits);

            return c;
        }

        private static bool GetBoolean(Dictionary<string, string> kvp, string name, bool defaultValue)
        {
            if (kvp.TryGetValue(name, out string str))
            {
                // Only the exact lowercase text "true" turns a flag on. "True" or "1" read as false.
                return str == "true";
            }

            return defaultValue;
        }

        /// <summary>
        /// Lowercases the whole value, splits it on ';' and trims each entry, so "Battania ;
        /// Khuzait" becomes ["battania", "khuzait"]. An empty value or a missing key returns the
        /// default, and a trailing ';' leaves an empty last entry.
        /// </summary>
        private static string[] GetStringArray(Dictionary<string, string> kvp, string name, string[] defaultValue)
        {
            if (kvp.TryGetValue(name, out string raw))
            {
                if(raw.Length > 0)
                {
                    return raw.ToLower().Split(';').Select(s => s.Trim()).ToArray();
                }
            }

            return defaultValue;
        }

        /// <summary>
        /// Replaces any file of that name with one documented line per written setting. It returns
        /// a Config holding the same defaults, so the first run behaves as if that file had been
        /// read.
        /// </summary>
        private static Config CreateDefaultConfigFile()
        {
            File.Delete(CONFIG_FILE_NAME);
            using (var f = File.CreateText(CONFIG_FILE_NAME))
            {
                var c = new Config();
                f.WriteLine(ToLine(nameof(DoHeroes), c.DoHeroes, "false = Will not change hero-type units. TargetUnits takes precedence over this setting if applicable."));
                f.WriteLine(ToLine(nameof(DoInfantry), c.DoInfantry, "false = Will not change infantry-type units, such as looters. TargetUnits takes precedence over this setting if applicable."));
                f.WriteLine(ToLine(nameof(DoSoldiers), c.DoSoldiers, "false = Will not change soldier-type units. TargetUnits takes precedence over this setting if applicable."));
                f.WriteLine(ToLine(nameof(DoArchers), c.DoArchers, "false = Will not change archer-type units. TargetUnits takes precedence over this setting if applicable."));
                f.WriteLine(ToLine(nameof(DoCavalry), c.DoCavalry, "false = Will not change cavalry-type units. TargetUnits takes precedence over this setting if applicable."));
                f.WriteLine(ToLine(nameof(HideHelmet), c.HideHelmet, "true = Will hide the helmet of units affected by the changes. false = wont."));
                f.WriteLine(ToLine(nameof(TargetCultures), c.TargetCultures, "List of culture IDs you want the changes to apply to. Leave blank for all, otherwise list them seperated by a semi-column, i.e battanian;khuzait"));
                f.WriteLine(ToLine(nameof(TargetUnits), c.TargetUnits, "List of unit IDs you want the changes to apply to. Leave blank for all, otherwise list them seperated by a semi-column, i.e imperial_recruit;imperial_archer"));
                f.WriteLine(ToLine(nameof(ToMale), c.ToMale, "false = Will change the units to female. true = Will change the units to male."));

                return c;
            }
        }

        private static string ToLine(string name, string[] values, string comment = null)
        {
            // Null and empty arrays both become an empty value, which GetStringArray reads back as
            // the default.
            var str = values == null ? "" : string.Join(";", values);
            return ToLine(name, str, comment);
        }

        private static string ToLine(string name, bool value, string comment = null)
        {
            // Writes lowercase text because GetBoolean accepts only "true".
            return ToLine(name, value ? "true" : "false", comment);
        }

        /// <summary>
        /// Produces "name=value # comment", so ("DoHeroes", "false", "x") gives "DoHeroes=false #
        /// x". When reading it back, FromLine strips everything from '#' onward.
        /// </summary>
        private static string ToLine(string name, string value, string comment = null)
        {
            if (comment != null)
            {
                return $"{name}={value} # {comment}";
            }

            return $"{name}={value}";
        }

        /// <summary>
        /// Drops a trailing '#' comment, then expects exactly one '=' and trims both parts, so
        /// "DoArchers = false # note" yields ("DoArchers", "false").
        /// </summary>
        private static (string, string) FromLine(string line)
        {
            if (line.Contains("#"))
            {
                line = line.Split('#')[0].Trim();
            }

            var s = line.Split('=');
            if (s.Length != 2)
            {
                throw new Exception($"Unexpected line in config: {line}");
            }

            var name = s[0].Trim();
            var value = s[1].Trim();

            return (name, value);
        }
    }
}
