/*
 * Holds the application settings as a static map of string keys and values, loaded from global.ini
 * in the executable's folder when the class is first used and written back by Save. Each typed
 * property parses or formats its own key on every access, so a getter throws when its key was
 * never set or holds text that does not parse. Favorites are stored as numbered keys. Changes stay
 * in memory until Save is called.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.IO;
using System.Windows.Forms;
using System.Globalization;

namespace ThrottleExplorer.Util
{
    public class GlobalSettings
    {
        /// <summary>
        /// Fixes the decimal separator to a dot so the float settings read and write the same text
        /// whatever the device culture.
        /// </summary>
        public static NumberFormatInfo _NumberFormatInfo = new NumberFormatInfo();
        public static string lpath = null;
        private static Dictionary<string, string> values = new Dictionary<string, string>();

        private static string GSENSOR = "GSensor";
        private static string HAPTIC = "Haptic";
        private static string FRICTION = "Friction";
        private static string ACCELERATION = "Acceleration";
        private static string GSENSORSENS = "GSensorSensibility";
        private static string MEMPOLICY = "MemoryPolicy";
        private static string VIBRATELED = "VibrateLed";
        private static string DEBUGENABLED = "DebugEnabled";
        private static string SKINPATH = "SkinPath";
        private static string HIDEWHENSCROLLING = "HideOptionsWhenScrolling";
        private static string SHOWDETAILS = "ShowDetails";
        private static string FAVORITESPREFIX = "Favorites.";
        private static string TRANSPARENTBARS = "TransparentBars";

        /// <summary>
        /// Set once in the static constructor; chooses between the VGA and qVGA skin folders.
        /// </summary>
        private static bool VGA = false;

        public static bool HideOptionsWhenScrolling
        {
            get
            {
                return Boolean.Parse(GlobalSettings.values[HIDEWHENSCROLLING]);
            }
            set
            {
                GlobalSettings.values[HIDEWHENSCROLLING] = value.ToString();
            }
        }

        public static bool HapticFeedback
        {
            get
            {
                // Keys given no default in the static constructor, such as this one, throw
                // KeyNotFoundException on read until global.ini supplies them.
                return Boolean.Parse(GlobalSettings.values[HAPTIC]);
            }
            set
            {
                GlobalSettings.values[HAPTIC] = value.ToString();
            }
        }

        public static bool GSensor
        {
            get
            {
                return Boolean.Parse(GlobalSettings.values[GSENSOR]);
            }
            set
            {
                GlobalSettings.values[GSENSOR] = value.ToString();
            }
        }

        public static float Friction
        {
            get
            {
                // Parsed with the dot-separator format, so "0.95" reads as 0.95 even where the
                // culture uses a comma.
                return float.Parse(GlobalSettings.values[FRICTION],_NumberFormatInfo);
            }
            set
            {
                GlobalSettings.values[FRICTION] = value.ToString(_NumberFormatInfo);
            }
        }

        public static float Acceleration
        {
            get
            {
                return float.Parse(GlobalSettings.values[ACCELERATION],_NumberFormatInfo);
            }
            set
            {
                GlobalSettings.values[ACCELERATION] = value.ToString(_NumberFormatInfo);
            }
        }

        public static int VibrateLed
        {
            get
            {
                return int.Parse(GlobalSettings.values[VIBRATELED]);
            }
            set
            {
                GlobalSettings.values[VIBRATELED] = value.ToString();
            }
        }

        public static int GSensorSensibility
        {
            get
            {
                return int.Parse(GlobalSettings.values[GSENSORSENS]);
            }
            set
            {
                GlobalSettings.values[GSENSORSENS] = value.ToString();
            }
        }

        public static int MemoryPolicy
        {
            get
            {
                return int.Parse(GlobalSettings.values[MEMPOLICY]);
            }
            set
            {
                GlobalSettings.values[MEMPOLICY] = value.ToString();
            }
        }

        public static bool DebugEnabled
        {
            get
            {
                return Boolean.Parse(GlobalSettings.values[DEBUGENABLED]);
            }
            set
            {
                GlobalSettings.values[DEBUGENABLED] = value.ToString();
            }
        }

        public static string SkinPath
        {
            get
            {
                // Builds the skin folder from the stored name: with the default name on a VGA
                // screen this gives the executable folder plus \Skins\Default\VGA. The setter
                // stores only the name, so reading back does not return what was set.
                return lpath + "\\Skins\\" + values[SKINPATH] + "\\" + (VGA ? "VGA" : "qVGA");
            }

            set
            {
                GlobalSettings.values[SKINPATH] = value;
            }
        }

        public static bool ShowDetails
        {
            get
            {
                return Boolean.Parse(GlobalSettings.values[SHOWDETAILS]);
            }
            set
            {
                GlobalSettings.values[SHOWDETAILS] = value.ToString();
            }
        }

        public static List<string> Favorites
        {
            get
            {
                // Reads Favorites.0, Favorites.1 and onward until the first missing index, so a
                // gap hides every later entry. The list is built fresh on each read; changing it
                // alters nothing until it is assigned back.
                List<string> ret = new List<string>();
                int t = 0;
                while (GlobalSettings.values.ContainsKey(FAVORITESPREFIX + t))
                {
                    ret.Add(GlobalSettings.values[FAVORITESPREFIX + (t++)]);
                }
                return ret;
            }
            set
            {
                // Removes the old numbered run before writing the new one from index 0, so a
                // shorter list leaves no stale entries behind.
                int t = 0;
                while (GlobalSettings.values.ContainsKey(FAVORITESPREFIX + t))
                {
                    GlobalSettings.values.Remove(FAVORITESPREFIX + (t++));
                    
                }
                t = 0;
                foreach (string s in value)
                {
                    GlobalSettings.values[FAVORITESPREFIX + (t++)] = s;
                }
            }
        }

        public static bool TransparentBars
        {
            get
            {
                return Boolean.Parse(GlobalSettings.values[TRANSPARENTBARS]);
            }
            set
            {
                GlobalSettings.values[TRANSPARENTBARS] = value.ToString();
            }
        }


        static GlobalSettings()
        {
            // A screen whose longer side exceeds 400 pixels counts as VGA, e.g. 480x640 does and
            // 240x320 does not.
            VGA = (Math.Max(Screen.PrimaryScreen.Bounds.Width, Screen.PrimaryScreen.Bounds.Height) > 400);
            _NumberFormatInfo.NumberDecimalSeparator = ".";
            lpath = Path.GetDirectoryName(System.Reflection.Assembly.GetExecutingAssembly().Location);
            // Defaults are set before the file is read, so values in global.ini override them and
            // keys absent from it keep these.
            SkinPath = "Default";
            HideOptionsWhenScrolling = false;
            ShowDetails = true;
            TransparentBars = true;
            string path = lpath + "\\global.ini";
            if (File.Exists(path))
            {
                StreamReader sr = new StreamReader(path, Encoding.Unicode);

                while (!sr.EndOfStream)
                {
                    // Each line is split at '='; a line with any other number of parts, such as a
                    // value containing '=', is skipped. A later line overrides an earlier one for
                    // the same key.
                    string[] split = sr.ReadLine().Split('=');
					if (split.Length == 2)
						values[split[0]] = split[1];
                }
                sr.Close();
            }
            else
            {
                // With no file yet, one is written holding just the defaults above.
                Save();
            }
        }

        public static void Save()
        {
            string path = lpath + "\\global.ini";
            // Rewrites the whole file in UTF-16, the encoding the loader reads, one key=value line
            // per entry.
            StreamWriter sw = new StreamWriter(path, false, Encoding.Unicode);
            foreach (string s in values.Keys)
            {
                sw.WriteLine(s + "=" + values[s]);
            }
            sw.Close();
        }
    }
}
