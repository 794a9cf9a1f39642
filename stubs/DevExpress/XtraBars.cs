// Stand-in for DevExpress WinForms (commercial, not served), written for evveLin:
// DevExpress.XtraBars - bar items and their links. An item is shown by one System.Windows.Forms
// ToolStripItem per link (a "view"); Caption, Hint, Enabled and Visibility changes go
// straight to every view. RibbonControl and RibbonStatusBar (XtraBarsRibbon.cs) make the views.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Windows.Forms;
using DevExpress.Utils;

namespace DevExpress.XtraBars
{
    public enum BarItemVisibility { Always, Never, OnlyInCustomizing, OnlyInRuntime }
    public enum BarItemPaintStyle { Standard, Caption, CaptionGlyph, CaptionInMenu }
    public enum BarItemLinkAlignment { Default, Left, Right }

    public delegate void ItemClickEventHandler(object sender, ItemClickEventArgs e);

    public class ItemClickEventArgs : EventArgs
    {
        public ItemClickEventArgs(BarItem item) { Item = item; }
        public BarItem Item { get; }
    }

    public class BarManagerCategory
    {
        /// <summary>The category of an item that was given none.</summary>
        public static readonly BarManagerCategory Unassigned = new BarManagerCategory("(Unassigned Items)");
        public BarManagerCategory(string name) { Name = name; }
        public string Name { get; set; }
        public override string ToString() => Name;
    }

    /// <summary>The items of a bar manager; an item added twice is kept once.</summary>
    public class BarItems : Collection<BarItem>
    {
        readonly BarManager manager;
        internal BarItems(BarManager manager) { this.manager = manager; }
        /// <summary>The item with this Name, or null.</summary>
        public BarItem this[string name] { get { foreach (var i in this) if (i.Name == name) return i; return null; } }
        protected override void InsertItem(int index, BarItem item)
        {
            if (item == null || Contains(item)) return;
            int max = -1;
            foreach (var i in this) max = Math.Max(max, i.Id);
            if (item.Id < 0) item.Id = max + 1;
            item.Manager = manager;
            base.InsertItem(index, item);
        }
    }

    public class Bars : Collection<Bar>
    {
        /// <summary>The bar with this Name, or null.</summary>
        public Bar this[string name] { get { foreach (var b in this) if (b.Name == name) return b; return null; } }
    }

    /// <summary>Owns the bar items of a form (a RibbonControl owns one: ribbon.Manager).</summary>
    public class BarManager : Component
    {
        public BarManager() { Items = new BarItems(this); }
        public BarItems Items { get; }
        public Bars Bars { get; } = new Bars();
    }

    /// <summary>A tool bar: only its name and links are kept (nothing draws a Bar).</summary>
    public class Bar
    {
        public string Name { get; set; }
        public BarManager Manager { get; set; }
        public BarItemLinkCollection ItemLinks { get; } = new BarItemLinkCollection();
        public BarItemLink AddItem(BarItem item) => ItemLinks.Add(item);
    }

    /// <summary>One appearance of an item in a group, sub menu, bar or status bar.</summary>
    public class BarItemLink
    {
        bool beginGroup;
        internal BarItemLink(BarItem item) { Item = item; }
        public BarItem Item { get; }
        internal BarItemLinkCollection Owner { get; set; }
        public bool BeginGroup { get => beginGroup; set { beginGroup = value; Owner?.Changed?.Invoke(); } }
        public string Caption => Item.Caption;
        internal bool Shown => Owner?.OwnerVisible?.Invoke() ?? true;
    }

    public class BarItemLinkCollection : ObservedCollection<BarItemLink>
    {
        /// <summary>Whether the owner (for example a ribbon page group) is visible.</summary>
        internal Func<bool> OwnerVisible;
        public BarItemLinkCollection()
        {
            Added = l => l.Owner = this;
            Removed = l => l.Owner = null;
        }
        public BarItemLink Add(BarItem item) { var link = new BarItemLink(item); Add(link); return link; }
        /// <summary>Inserts the item before the link (at the end when the link is not here).</summary>
        public BarItemLink Insert(BarItemLink before, BarItem item) { int i = IndexOf(before); var link = new BarItemLink(item); Insert(i < 0 ? Count : i, link); return link; }
    }

    /// <summary>Base of all bar items.</summary>
    public abstract class BarItem : Component
    {
        string caption, hint;
        bool enabled = true;
        BarItemVisibility visibility;
        BarManagerCategory category;
        readonly List<ToolStripItem> views = new List<ToolStripItem>();

        public string Name { get; set; }
        public int Id { get; set; } = -1;
        public object Tag { get; set; }
        public BarManager Manager { get; internal set; }
        public BarItemLinkAlignment Alignment { get; set; }
        public BarItemImageOptions ImageOptions { get; } = new BarItemImageOptions();
        public string Caption { get => caption; set { caption = value; UpdateViews(); } }
        public string Hint { get => hint; set { hint = value; UpdateViews(); } }
        public bool Enabled { get => enabled; set { enabled = value; UpdateViews(); } }
        public BarItemVisibility Visibility { get => visibility; set { visibility = value; UpdateViews(); } }
        public BarItemPaintStyle PaintStyle { get; set; }
        /// <summary>Never null: an item without a category is in BarManagerCategory.Unassigned.</summary>
        public BarManagerCategory Category { get => category ?? BarManagerCategory.Unassigned; set => category = value; }
        public event ItemClickEventHandler ItemClick;

        /// <summary>Raises ItemClick (sender = this item), as a click on one of its views would.</summary>
        public void PerformClick() { if (enabled) ItemClick?.Invoke(this, new ItemClickEventArgs(this)); }
        internal bool IsShown => visibility == BarItemVisibility.Always || visibility == BarItemVisibility.OnlyInRuntime;

        /// <summary>Makes the ToolStripItem that shows this item through a link.</summary>
        protected virtual ToolStripItem NewView(bool inMenu)
        {
            ToolStripItem v = inMenu ? new ToolStripMenuItem() : (ToolStripItem)new ToolStripButton();
            v.Click += (s, e) => PerformClick();
            return v;
        }
        internal ToolStripItem CreateView(BarItemLink link, bool inMenu)
        {
            ToolStripItem v = NewView(inMenu);
            v.Tag = link;
            views.Add(v);
            UpdateView(v);
            return v;
        }
        internal void UpdateViews() { foreach (var v in views) UpdateView(v); }
        void UpdateView(ToolStripItem v)
        {
            v.Text = caption;
            v.ToolTipText = string.IsNullOrEmpty(hint) ? caption : hint;
            v.Enabled = enabled;
            v.DisplayStyle = ToolStripItemDisplayStyle.Text;
            v.Available = IsShown && ((v.Tag as BarItemLink)?.Shown ?? true);
        }

        /// <summary>Fills a menu or strip with views of the links: BeginGroup puts a separator before.</summary>
        internal static void FillViews(ToolStripItemCollection target, IEnumerable<BarItemLink> links, bool inMenu)
        {
            ReleaseViews(target);
            target.Clear();
            AddViews(target, links, inMenu);
        }
        internal static void AddViews(ToolStripItemCollection target, IEnumerable<BarItemLink> links, bool inMenu)
        {
            foreach (var l in links)
            {
                if (l.BeginGroup && target.Count > 0) target.Add(new ToolStripSeparator());
                target.Add(l.Item.CreateView(l, inMenu));
            }
        }
        /// <summary>Forgets the views in a menu or strip, drop-downs included, so the items no longer update them.</summary>
        internal static void ReleaseViews(ToolStripItemCollection items)
        {
            foreach (ToolStripItem i in items)
            {
                if (i is ToolStripDropDownItem dd) ReleaseViews(dd.DropDownItems);
                if (i.Tag is BarItemLink l) l.Item.views.Remove(i);
            }
        }
        /// <summary>Hides separators at the start, at the end and next to another separator.</summary>
        internal static void TidySeparators(ToolStripItemCollection items)
        {
            ToolStripItem pending = null;
            bool any = false;
            foreach (ToolStripItem i in items)
            {
                if (i is ToolStripSeparator) { i.Available = false; if (any && pending == null) pending = i; }
                else if (i.Available) { if (pending != null) pending.Available = true; pending = null; any = true; }
            }
        }
    }

    public class BarItemImageOptions
    {
        public DefaultBoolean AllowGlyphSkinning { get; set; } = DefaultBoolean.Default;
    }

    /// <summary>A command: a menu item (or strip button) whose click raises ItemClick.</summary>
    public class BarButtonItem : BarItem
    {
        public BarButtonItem() { }
        /// <summary>Makes an item with this caption and adds it to manager.Items.</summary>
        public BarButtonItem(BarManager manager, string caption) { Caption = caption; manager?.Items.Add(this); }
    }

    /// <summary>Text shown in a status bar (a label in a menu).</summary>
    public class BarStaticItem : BarItem
    {
        protected override ToolStripItem NewView(bool inMenu) => inMenu ? new ToolStripLabel() : new ToolStripStatusLabel();
    }

    /// <summary>A drop-down: each time it opens it raises GetItemData, then shows its ItemLinks as they are then.</summary>
    public class BarSubItem : BarItem
    {
        public BarItemLinkCollection ItemLinks { get; } = new BarItemLinkCollection();
        public event EventHandler GetItemData;
        public BarItemLink AddItem(BarItem item) => ItemLinks.Add(item);
        public BarItemLink InsertItem(BarItemLink before, BarItem item) => ItemLinks.Insert(before, item);

        protected override ToolStripItem NewView(bool inMenu)
        {
            ToolStripDropDownItem v = inMenu ? new ToolStripMenuItem() : (ToolStripDropDownItem)new ToolStripDropDownButton();
            v.DropDownItems.Add(EmptyMark());
            v.DropDownOpening += (s, e) =>
            {
                GetItemData?.Invoke(this, EventArgs.Empty);
                FillViews(v.DropDownItems, ItemLinks, true);
                if (v.DropDownItems.Count == 0) v.DropDownItems.Add(EmptyMark());
                TidySeparators(v.DropDownItems);
            };
            return v;
        }
        static ToolStripItem EmptyMark() => new ToolStripMenuItem("(empty)") { Enabled = false };
    }
}
