using System;
using System.Drawing;
using System.IO;
using System.Resources;

namespace ILStandardLIB
{
    /// <summary>The program's English string table (Strings.resx) and its images (Images/ beside the program).</summary>
    public class RsrcMngr
    {
        readonly ResourceManager m_Strings = new ResourceManager("ILStandardLIB.Strings", typeof(RsrcMngr).Assembly);

        /// <summary>The string of key; the key itself when the table lacks it.</summary>
        public string GetStrRsrc(string key)
        {
            return AdjustResourceString(m_Strings.GetString(key) ?? key);
        }

        /// <summary>A form's string: "form.key" when the table has it, else key.</summary>
        public string rsrcGet(string formName, string key)
        {
            return m_Strings.GetString(formName + "." + key) != null ? GetStrRsrc(formName + "." + key) : GetStrRsrc(key);
        }

        public string rsrcGetMessage(string key)
        {
            return GetStrRsrc(key);
        }

        /// <summary>Puts the application's title in for "{APP}".</summary>
        public string AdjustResourceString(string text)
        {
            return text.Replace("{APP}", m_Strings.GetString("APP") ?? "evveLin");
        }

        /// <summary>An icon (Images/name.ico) or picture (Images/name.png); null where there is none.</summary>
        public object GetObject(string name)
        {
            string path = Path.Combine(ilStandardLIB.ExecutingAssemblyFolder, "Images", name);
            if (File.Exists(path + ".ico")) return new Icon(path + ".ico");
            if (File.Exists(path + ".png")) return new Bitmap(path + ".png");
            return null;
        }
    }
}
