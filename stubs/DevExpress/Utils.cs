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
        readonly AppearanceObject owner;
        bool useFont, useForeColor, useBackColor, useTextOptions;
        internal AppearanceOptions(AppearanceObject owner) { this.owner = owner; }
        public bool UseFont { get => useFont; set { useFont = value; owner.Notify(); } }
        public bool UseForeColor { get => useForeColor; set { useForeColor = value; owner.Notify(); } }
        public bool UseBackColor { get => useBackColor; set { useBackColor = value; owner.Notify(); } }
        public bool UseTextOptions { get => useTextOptions; set { useTextOptions = value; owner.Notify(); } }
    }

    public class TextOptions
    {
        readonly AppearanceObject owner;
        WordWrap wordWrap;
        internal TextOptions(AppearanceObject owner) { this.owner = owner; }
        public WordWrap WordWrap { get => wordWrap; set { wordWrap = value; owner.Notify(); } }
    }

    /// <summary>Font and colours of a control or part; setting one also sets its Use flag.</summary>
    public class AppearanceObject
    {
        Font font;
        Color foreColor, backColor;
        internal Func<Font> DefaultFont;
        internal event Action Changed;

        public AppearanceObject() { Options = new AppearanceOptions(this); TextOptions = new TextOptions(this); }
        public AppearanceOptions Options { get; }
        public TextOptions TextOptions { get; }
        public Font Font
        {
            get => font ?? DefaultFont?.Invoke() ?? Control.DefaultFont;
            set { font = value; Options.UseFont = value != null; }
        }
        public Color ForeColor { get => foreColor; set { foreColor = value; Options.UseForeColor = !value.IsEmpty; } }
        public Color BackColor { get => backColor; set { backColor = value; Options.UseBackColor = !value.IsEmpty; } }
        internal void Notify() => Changed?.Invoke();
    }

    /// <summary>Tool tips of a form's controls.</summary>
    public class ToolTipController : Component
    {
        readonly ToolTip tip = new ToolTip();
        public ToolTipController() { }
        public ToolTipController(IContainer container) { container?.Add(this); }
        public AppearanceObject Appearance { get; } = new AppearanceObject();
        public void SetToolTip(Control control, string text) => tip.SetToolTip(control, text);
        public string GetToolTip(Control control) => tip.GetToolTip(control);
        protected override void Dispose(bool disposing) { if (disposing) tip.Dispose(); base.Dispose(disposing); }
    }

    /// <summary>A collection that tells its owner about every change (not a DevExpress type).</summary>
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
        protected override void RemoveItem(int index)
        {
            T item = this[index];
            base.RemoveItem(index);
            Removed?.Invoke(item);
            Changed?.Invoke();
        }
        protected override void SetItem(int index, T item)
        {
            Removed?.Invoke(this[index]);
            base.SetItem(index, item);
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
