using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;

namespace ILVSLib.ilAppSettings
{
    /// <summary>The program's settings: Settings.xml in the settings folder (ApplicationData/evveLin).</summary>
    public class AppSettings
    {
        protected AppSettings() { }

        static Dictionary<string, string> m_Values;

        public static string Folder
        {
            get
            {
                string folder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "evveLin");
                // CreateDirectory does nothing when the folder exists, so every reader of Folder
                // gets a writable path.
                Directory.CreateDirectory(folder);
                return folder;
            }
        }

        static string FileName { get { return Path.Combine(Folder, "Settings.xml"); } }

        static Dictionary<string, string> Values
        {
            get
            {
                // The file is read once on first use; Reload clears the cache so the next access
                // reads it again.
                if (m_Values == null) m_Values = Read();
                return m_Values;
            }
        }

        static Dictionary<string, string> Read()
        {
            // Each child element becomes a key and its text the value. A missing file gives empty
            // settings, and duplicate element names make ToDictionary throw.
            return File.Exists(FileName)
                ? XElement.Load(FileName).Elements().ToDictionary(e => e.Name.LocalName, e => e.Value)
                : new Dictionary<string, string>();
        }

        public static string Get(string name, string defaultValue = "")
        {
            string v;
            return Values.TryGetValue(name, out v) ? v : defaultValue;
        }

        /// <summary>
        /// Set changes only memory; nothing reaches the file until Save. Null is stored as "".
        /// </summary>
        public static void Set(string name, string value) { Values[name] = value ?? ""; }

        public static string ConnectionString { get { return Get("ConnectionString"); } set { Set("ConnectionString", value); } }
        /// <summary>1 = server store, 2 = local store.</summary>
        public static int Datastore { get { return ilLIB.s2i(Get("Datastore", "2"), 2); } set { Set("Datastore", value.ToString()); } }
        public static string Lang { get { return Get("Lang", "en"); } set { Set("Lang", value); } }
        public static string RecentProjectFiles { get { return Get("RecentProjectFiles"); } set { Set("RecentProjectFiles", value); } }
        public static string Skin { get { return Get("Skin", "DevExpress Style"); } set { Set("Skin", value); } }

        /// <summary>Writes every value, or with keys only those, over what the file holds.</summary>
        public static void Save(params string[] keys)
        {
            // With keys, the file is read afresh and only those keys are overwritten, so values
            // saved meanwhile by other code or another instance are kept. Without keys, the
            // in-memory set replaces the whole file.
            Dictionary<string, string> values = keys.Length == 0 ? Values : Read();
            foreach (string key in keys) values[key] = Get(key);
            // Every key must be a valid XML element name, or the save throws.
            new XElement("Settings", values.Select(v => new XElement(v.Key, v.Value))).Save(FileName);
        }

        /// <summary>Forgets the values read, so the next use reads the file again.</summary>
        public static void Reload() { m_Values = null; }
    }
}
