// Stand-in for DevExpress WinForms (commercial, not served), written for evveLin:
// DevExpress.Utils - appearances, tool tips and a small collection that reports its changes.
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace DevExpress.Utils
{
    public enum DefaultBoolean { True, False, Default }
    public enum WordWrap { Default, Wrap, NoWrap }

    public class AppearanceOptions
    {
        public bool UseFont { get; set; }
        public bool UseTextOptions { get; set; }
    }

    public class TextOptions
    {
        public WordWrap WordWrap { get; set; }
    }

    /// <summary>Font of a control or part; setting it also sets its Use flag.</summary>
    public class AppearanceObject
    {
        Font font;
        internal Func<Font> DefaultFont;
        internal event Action Changed;

        public AppearanceOptions Options { get; } = new AppearanceOptions();
        public TextOptions TextOptions { get; } = new TextOptions();
        public Font Font
        {
            get => font ?? DefaultFont?.Invoke() ?? Control.DefaultFont;
            set { font = value; Options.UseFont = value != null; Changed?.Invoke(); }
        }
    }

    /// <summary>Tool tips of a form's controls: only their appearance is kept (no caller sets a tip).</summary>
    public class ToolTipController : Component
    {
        public AppearanceObject Appearance { get; } = new AppearanceObject();
    }

    /// <summary>A collection that tells its owner about items added and about clearing (not a DevExpress type).</summary>
    public class ObservedCollection<T> : Collection<T>
    {
        internal Action<T> Added, Removed;
        internal Action Changed;
        public void AddRange(T[] items) { foreach (T i in items) Add(i); }
        protected override void InsertItem(int index, T item)
        {
            base.InsertItem(index, item);
            Added?.Invoke(item);
            Changed?.Invoke();
        }
        protected override void ClearItems()
        {
            var old = new T[Count];
            CopyTo(old, 0);
            base.ClearItems();
            if (Removed != null) foreach (T i in old) Removed(i);
            Changed?.Invoke();
        }
    }
}
