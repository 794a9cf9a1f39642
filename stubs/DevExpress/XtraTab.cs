// Stand-in for DevExpress WinForms (commercial, not served), written for evveLin:
// DevExpress.XtraTab - a TabControl whose headers are drawn with each page's
// Appearance.Header.Font (so a page can show a bold header).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using DevExpress.Utils;

namespace DevExpress.XtraTab
{
    public class PageAppearance
    {
        internal PageAppearance(XtraTabPage page)
        {
            Header.DefaultFont = () => page.Parent?.Font;
            Header.Changed += () => page.Parent?.Invalidate();
        }
        /// <summary>Header.Font is the tab control's font until set.</summary>
        public AppearanceObject Header { get; } = new AppearanceObject();
    }

    public class XtraTabPage : TabPage
    {
        public XtraTabPage(string text) { Text = text; Appearance = new PageAppearance(this); UseVisualStyleBackColor = true; }
        public PageAppearance Appearance { get; }
    }

    public class TabPageChangedEventArgs : EventArgs
    {
        public TabPageChangedEventArgs(XtraTabPage prevPage, XtraTabPage page) { PrevPage = prevPage; Page = page; }
        public XtraTabPage PrevPage { get; }
        public XtraTabPage Page { get; }
    }
    public delegate void TabPageChangedEventHandler(object sender, TabPageChangedEventArgs e);

    /// <summary>The pages of an XtraTabControl (the control's own TabPages, typed).</summary>
    public class XtraTabPageCollection : IEnumerable<XtraTabPage>
    {
        readonly TabControl.TabPageCollection pages;
        internal XtraTabPageCollection(TabControl.TabPageCollection pages) { this.pages = pages; }
        public int Count => pages.Count;
        public XtraTabPage this[int index] => (XtraTabPage)pages[index];
        public void Add(XtraTabPage page) => pages.Add(page);
        public void Clear() => pages.Clear();
        public IEnumerator<XtraTabPage> GetEnumerator() => pages.OfType<XtraTabPage>().GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    /// <summary>
    /// Unlike DevExpress, whose XtraTabControl is not a WinForms TabControl, this one derives from
    /// TabControl, so inherited TabControl members that code reaches here may not exist on the real
    /// control.
    /// </summary>
    public class XtraTabControl : TabControl
    {
        XtraTabPage lastPage;
        public XtraTabControl()
        {
            TabPages = new XtraTabPageCollection(base.TabPages);
            DrawMode = TabDrawMode.OwnerDrawFixed;
            Padding = new Point(12, 4);
        }
        public new XtraTabPageCollection TabPages { get; }
        public XtraTabPage SelectedTabPage { get => SelectedTab as XtraTabPage; set => SelectedTab = value; }
        public int SelectedTabPageIndex { get => SelectedIndex; set => SelectedIndex = value; }
        public event TabPageChangedEventHandler SelectedPageChanged;

        protected override void OnSelectedIndexChanged(EventArgs e)
        {
            base.OnSelectedIndexChanged(e);
            XtraTabPage prev = lastPage;
            lastPage = SelectedTabPage;
            if (prev != lastPage) SelectedPageChanged?.Invoke(this, new TabPageChangedEventArgs(prev, lastPage));
        }
        protected override void OnDrawItem(DrawItemEventArgs e)
        {
            if (e.Index < 0 || e.Index >= base.TabPages.Count) return;
            TabPage page = base.TabPages[e.Index];
            Font font = (page as XtraTabPage)?.Appearance.Header.Font ?? Font;
            TextRenderer.DrawText(e.Graphics, page.Text, font, e.Bounds, ForeColor,
                TextFormatFlags.HorizontalCenter | TextFormatFlags.VerticalCenter | TextFormatFlags.SingleLine | TextFormatFlags.NoPrefix);
            base.OnDrawItem(e);
        }
    }
}
