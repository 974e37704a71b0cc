/*
 * Reads the heal amount from a HOK.config file in the module folder into a static field that the
 * kill patch reads on each kill, keeping 8 when the file is missing or no line parses.
 */
using System;
using System.Globalization;
using System.IO;
using System.Reflection;
using TaleWorlds.Core;

namespace HealthOnKillFix
{
    class HealOnKillConfiguration
    {
        /// <summary>
        /// Stays 8 unless a heal= line parses; when several lines parse, the last one wins.
        /// </summary>
        public static float healAmount = 8f;
        public static void loadHealthAmount()
        {
            string dllPath = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
            // Walks up two levels from the DLL's folder to reach the module folder.
            string moduleDir = Directory.GetParent(Directory.GetParent(dllPath).ToString()).ToString();

            if (File.Exists(moduleDir + "\\HOK.config"))
            {
                foreach (var line in File.ReadLines(moduleDir + "\\HOK.config"))
                {
                    if (!line.StartsWith("heal="))
                    {
                        InformationManager.DisplayMessage(new InformationMessage("Configuration file is broken. Using default."));
                        continue;
                    }
                    // The prefix check guarantees a second piece; for heal=1=2 only 1 is taken.
                    string heal = line.Split('=')[1];
                    try
                    {
                        healAmount = float.Parse(heal, CultureInfo.InvariantCulture);
                    } catch (Exception)
                    {
                        InformationManager.DisplayMessage(new InformationMessage("Configuration file is broken. Using default."));
                    }
                }
            } else
            {
                InformationManager.DisplayMessage(new InformationMessage("Configuration file is missing. Using default."));
            }
        }
    }
}
