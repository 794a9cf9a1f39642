using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using DevExpress.Utils;
using DevExpress.XtraBars;
using ILVSLib.ilAppSettings;

namespace ILVSLib
{
    /// <summary>Base of the program's forms: common tool tips and the chosen skin.</summary>
    public class ilForm : Form
    {
        /// <summary>The back colour of each skin.</summary>
        static readonly Dictionary<string, Color> m_Skins = new Dictionary<string, Color>
        {
            { "DevExpress Style", SystemColors.Control },
            { "Office 2019 Dark Gray", Color.FromArgb(68, 68, 68) },
            { "Office 2019 Black", Color.FromArgb(38, 38, 38) },
            { "Office 2019 Colorful", Color.FromArgb(220, 230, 242) },
            { "Basic", Color.White },
        };
        static readonly List<ilForm> m_PreparedForms = new List<ilForm>();

        protected ToolTipController ttcCommon = new ToolTipController();

        public bool LayoutRestored { get; set; }

        /// <summary>Applies the saved skin to the form (and keeps it up to date).</summary>
        public virtual void PrepareControls(BarManager barManager = null, object layout = null, string rsrcFormName = null, bool main = false)
        {
            if (!m_PreparedForms.Contains(this))
            {
                m_PreparedForms.Add(this);
                FormClosed += (s, e) => m_PreparedForms.Remove(this);
            }
            ApplySkin(AppSettings.Skin);
        }

        void ApplySkin(string skin)
        {
            Color c;
            BackColor = m_Skins.TryGetValue(skin, out c) ? c : SystemColors.Control;
        }

        /// <summary>Saves the skin and applies it to every prepared form at once.</summary>
        public static void SetSkin(string skin)
        {
            AppSettings.Skin = skin;
            AppSettings.Save("Skin");
            foreach (ilForm f in m_PreparedForms.ToArray()) f.ApplySkin(skin);
        }
    }
}
