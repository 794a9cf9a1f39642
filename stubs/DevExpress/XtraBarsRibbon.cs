// Stand-in for DevExpress WinForms (commercial, not served), written for evveLin:
// DevExpress.XtraBars.Ribbon - the ribbon is shown as a menu strip: each visible page is a
// top-level menu, each group a run of menu items set off by separators; the status bar is a
// StatusStrip showing its links (a BarStaticItem shows its Caption).
using System;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;
using DevExpress.Utils;

namespace DevExpress.XtraBars.Ribbon
{
    public class RibbonPageCollection : ObservedCollection<RibbonPage>
    {
        /// <summary>The page with this Name, or null.</summary>
        public RibbonPage this[string name] => this.FirstOrDefault(p => p.Name == name);
    }
    public class RibbonPageGroupCollection : ObservedCollection<RibbonPageGroup> { }

    /// <summary>A top-level menu of the ribbon; Visible false hides it.</summary>
    public class RibbonPage : Component
    {
        string text;
        bool visible = true;
        internal ToolStripMenuItem View;
        internal RibbonControl Ribbon;
        public RibbonPage(string text)
        {
            Text = text;
            Groups.Added = g => g.Page = this;
            Groups.Changed = () => Ribbon?.Rebuild();
        }
        public string Name { get; set; }
        public string Text { get => text; set { text = value; if (View != null) View.Text = value; } }
        public bool Visible { get => visible; set { visible = value; if (View != null) View.Available = value; } }
        public RibbonPageGroupCollection Groups { get; } = new RibbonPageGroupCollection();
    }

    /// <summary>A run of items in its page's menu; Visible false hides the whole run.</summary>
    public class RibbonPageGroup : Component
    {
        bool visible = true;
        internal RibbonPage Page;
        public RibbonPageGroup(string text)
        {
            Text = text;
            ItemLinks.OwnerVisible = () => visible;
            ItemLinks.Changed = () => Page?.Ribbon?.Rebuild();
        }
        public string Name { get; set; }
        public string Text { get; set; }
        public bool Visible { get => visible; set { visible = value; foreach (var l in ItemLinks) l.Item.UpdateViews(); } }
        public BarItemLinkCollection ItemLinks { get; } = new BarItemLinkCollection();
    }

    /// <summary>Kept for the designer code; never shown.</summary>
    public class RibbonExpandCollapseItem : BarButtonItem { }

    /// <summary>Kept for the designer code; never shown.</summary>
    public class RibbonSearchEditItem : BarItem
    {
        public int EditWidth { get; set; }
    }

    /// <summary>
    /// The ribbon, drawn as a MenuStrip docked at the top of its parent. It owns a BarManager
    /// (Manager), whose Items are the ribbon's Items. Changes to Pages, page Groups and group
    /// ItemLinks rebuild the menu: at once when the control has a handle and is not inside
    /// BeginInit/EndInit, else when the handle is made or at EndInit.
    /// </summary>
    public class RibbonControl : Control, ISupportInitialize
    {
        readonly MenuStrip menu = new MenuStrip { Dock = DockStyle.Fill };
        int initCount;
        bool dirty;

        public RibbonControl()
        {
            Manager = new BarManager();
            Pages.Added = p => p.Ribbon = this;
            Pages.Changed = Rebuild;
            Controls.Add(menu);
            Dock = DockStyle.Top;
        }
        public BarManager Manager { get; }
        public BarItems Items => Manager.Items;
        public RibbonPageCollection Pages { get; } = new RibbonPageCollection();
        public RibbonExpandCollapseItem ExpandCollapseItem { get; } = new RibbonExpandCollapseItem();
        public RibbonSearchEditItem SearchEditItem { get; } = new RibbonSearchEditItem();

        public void BeginInit() => initCount++;
        public void EndInit() { if (initCount > 0 && --initCount == 0) Rebuild(); }

        /// <summary>Remakes the menu; before the control has a handle it is only marked, and made when the handle is.</summary>
        internal void Rebuild()
        {
            dirty = true;
            if (initCount > 0 || !IsHandleCreated) return;
            dirty = false;
            menu.SuspendLayout();
            foreach (ToolStripItem top in menu.Items) BarItem.ReleaseViews(((ToolStripDropDownItem)top).DropDownItems);
            menu.Items.Clear();
            foreach (RibbonPage page in Pages)
            {
                var view = new ToolStripMenuItem(page.Text) { Available = page.Visible };
                page.View = view;
                foreach (RibbonPageGroup group in page.Groups)
                {
                    if (view.DropDownItems.Count > 0) view.DropDownItems.Add(new ToolStripSeparator());
                    BarItem.AddViews(view.DropDownItems, group.ItemLinks, true);
                }
                view.DropDownOpening += (s, e) => BarItem.TidySeparators(view.DropDownItems);
                menu.Items.Add(view);
            }
            menu.ResumeLayout(true);
            Height = 0; // SetBoundsCore keeps the menu's own height
        }

        protected override void SetBoundsCore(int x, int y, int width, int height, BoundsSpecified specified)
            => base.SetBoundsCore(x, y, width, Math.Max(menu.PreferredSize.Height, 24), specified);

        protected override void OnHandleCreated(EventArgs e)
        {
            base.OnHandleCreated(e);
            if (dirty) Rebuild();
        }
    }

    /// <summary>A StatusStrip (docked at the bottom) that shows its ItemLinks.</summary>
    public class RibbonStatusBar : StatusStrip
    {
        public RibbonStatusBar() { ItemLinks.Changed = () => BarItem.FillViews(Items, ItemLinks, false); }
        public BarItemLinkCollection ItemLinks { get; } = new BarItemLinkCollection();
        public RibbonControl Ribbon { get; set; }
    }
}
