/*
 * Maps the ribbon's BarMngrItem values to the Name of items on the static BarManager, searching
 * without regard to case. It uses an explicit name where the table gives one, and otherwise the
 * member name. Visibility, enabled state and sub-item data handlers are set and read through that
 * lookup. When the manager is unset or no item matches, the setters do nothing and the getters
 * return false. BarButton creates buttons in a manager with resource captions and Ids. ButtonLink
 * then places already existing items by Id on a bar or under a sub item, so the buttons must be
 * added before their links.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DevExpress.XtraBars;

namespace exnLib
{
    /// <summary>The ribbon's items as the rules name them; aliases share a value.</summary>
    public enum BarMngrItem
    {
        /// <summary>
        /// An alias has the same value as its target, so File_Exit also resolves to "bbiExit"
        /// through the table entry for Exit.
        /// </summary>
        Exit, File_Exit = Exit,
        NewProject, bbiNewProject = NewProject,
        OpenProject, bbiOpenProject = OpenProject,
        /// <summary>
        /// Values continue from the last one: Exit and File_Exit are 0, NewProject and
        /// bbiNewProject are 1, OpenProject and bbiOpenProject are 2, and DeleteProject is 3.
        /// </summary>
        DeleteProject, ImportProject, ExportProject, EditProjectInfo, DBLogin, EditUsers, About, SelectLanguage,
        UsersHelp, UsersManual, ModuleSpecificTests, TablesSpecs2d, RebarsTablesSpecs, ModuleSelect, AppStyleSelect,
        Add2dTablesSpecs, AddRebarTableSpecs, BarCurrentModule,
        /// <summary>
        /// Items from here on have no table entry, so they are looked up by member name;
        /// HydrostaticCurves matches an item named "hydrostaticcurves" as well.
        /// </summary>
        HydrostaticCurves, Stability, Others, CreateDownloadUserLogin, EditWPs, ImportUpdateWPs, ViewIfc, DataImport,
        ColaBatchDataImport, BatchDataImport, GraphicalReports, ExportReport2dmeTitleBlock, DoBiq, ExportReport2dmeAll,
        BaseOnActualUnits, BaseOnGenerics, CliprTogDataVis, Report2dmeSepNW, Report2dmeSave, Report2dmeSaveAs,
        Report2dmeExcelFinalDocs, Report2dmeSepNW2, Report2dmeExcelTemplate, ExportReportComparisonMuM, AceExternalImport,
        ShowPrimaryModule, ShowSecondaryModule, AmpSettingDIN,
        bbiGetProjectsServer, bbiViewsUpdateFromResultsServer, bbiViewsSaveChangesToResultsServer, bbiMAATest,
        bbiProject_WorkPackages_MeasurementsEntryForm, bbiViewsRefreshAssociatedResults, bbiViewsAssociateToViewPodItemResults,
        bbiInitWPs, bbiMeasurementsExportCIF,
    }

    /// <summary>The categories of the ribbon's items: AppGeneral always, APInput with a signed-in user, Project with an open project.</summary>
    public enum BarMngrCateg { AppGeneral, APInput, Project, savPluginsIFCMeasurements }

    /// <summary>Finds the main window's bar items by their BarMngrItem and applies the rules to them.</summary>
    public static class BarMngr
    {
        /// <summary>The Name of the item of each BarMngrItem, where it differs from the member's name.</summary>
        static readonly Dictionary<BarMngrItem, string> m_ItemNames = new Dictionary<BarMngrItem, string>
        {
            { BarMngrItem.Exit, "bbiExit" }, { BarMngrItem.NewProject, "bbiNewProject" }, { BarMngrItem.OpenProject, "bbiOpenProject" },
            { BarMngrItem.DeleteProject, "bbiDeleteX__Project" }, { BarMngrItem.ImportProject, "bbiImport__Project" },
            { BarMngrItem.ExportProject, "bbiExport__Project" }, { BarMngrItem.EditProjectInfo, "bbiEdit__ProjectInfo" },
            { BarMngrItem.DBLogin, "bbiSpecifyDB" }, { BarMngrItem.EditUsers, "bbiUsers" }, { BarMngrItem.About, "bbiAbout" },
            { BarMngrItem.SelectLanguage, "bbiSelectLanguage" }, { BarMngrItem.UsersHelp, "bbiHelp" }, { BarMngrItem.UsersManual, "bbiManual" },
            { BarMngrItem.ModuleSpecificTests, "bbiTest" }, { BarMngrItem.TablesSpecs2d, "bbiMsrmnt2dTablesSpec" },
            { BarMngrItem.RebarsTablesSpecs, "bbiRebarTablesSpec" }, { BarMngrItem.ModuleSelect, "bbiModule__Select" },
            { BarMngrItem.AppStyleSelect, "bbiAppearance" }, { BarMngrItem.Add2dTablesSpecs, "bbiAddMsrmnt2dTableSpec" },
            { BarMngrItem.AddRebarTableSpecs, "bbiAddRebarTableSpec" },
        };

        /// <summary>
        /// Must be set before any lookup; while it is null, Find returns null for every item.
        /// </summary>
        public static BarManager BarManager { get; set; }

        public static string ItemName(BarMngrItem item)
        {
            string name;
            // DeleteProject gives "bbiDeleteX__Project" from the table, and Stability, which has
            // no entry, gives "Stability".
            return m_ItemNames.TryGetValue(item, out name) ? name : item.ToString();
        }

        static BarItem Find(BarMngrItem item)
        {
            // Scans every item on each call and returns the first one whose name matches.
            return BarManager == null ? null : BarManager.Items.Cast<BarItem>().FirstOrDefault(i => string.Compare(i.Name, ItemName(item), true) == 0);
        }

        public static bool IsBarItem(BarItem barItem, BarMngrItem item)
        {
            // Checks only the given item without any search, and a null item gives false.
            return barItem != null && string.Compare(barItem.Name, ItemName(item), true) == 0;
        }

        public static void SetBarItemVisibility(BarMngrItem item, bool visible)
        {
            BarItem bi = Find(item);
            // Hiding sets Never, and a missing item is skipped without error.
            if (bi != null) bi.Visibility = visible ? BarItemVisibility.Always : BarItemVisibility.Never;
        }

        public static bool IsVisible(BarMngrItem item)
        {
            BarItem bi = Find(item);
            // Only Always counts as visible, so any other visibility value, or a missing item,
            // gives false.
            return bi != null && bi.Visibility == BarItemVisibility.Always;
        }

        public static void SetBarItemEnabled(BarMngrItem item, bool enabled)
        {
            BarItem bi = Find(item);
            if (bi != null) bi.Enabled = enabled;
        }

        public static bool IsEnabled(BarMngrItem item)
        {
            BarItem bi = Find(item);
            // A missing item reads as disabled.
            return bi != null && bi.Enabled;
        }

        public static void SetBarItemGetData(BarMngrItem item, EventHandler handler)
        {
            // Only sub items take the handler, and each call adds it again, so calling twice makes
            // it run twice.
            BarSubItem bi = Find(item) as BarSubItem;
            if (bi != null) bi.GetItemData += handler;
        }

        /// <summary>Adds to the sub item one button per "Tag=...;Caption=..." entry, each calling handler.</summary>
        public static void FillDropDown(BarSubItem subItem, List<string> items, ItemClickEventHandler handler)
        {
            foreach (string s in items)
            {
                // The entry "Tag=A1;Caption=First" makes a button captioned "First" whose Tag is
                // "A1".
                BarButtonItem bi = new BarButtonItem(subItem.Manager, ILStandardLIB.ilStandardLIB.ReadToken("Caption", s, ";"));
                bi.Tag = ILStandardLIB.ilStandardLIB.ReadToken("Tag", s, ";");
                bi.Category = subItem.Category;
                bi.ItemClick += handler;
                // New buttons are appended after any already in the sub item, which is not cleared
                // first.
                subItem.AddItem(bi);
            }
        }
    }

    /// <summary>A button that the operations add to the bar manager.</summary>
    public class BarButton
    {
        public int Id { get; set; }
        public string Name { get; set; }
        public string Category { get; set; }

        public static void AddToBarManager(BarManager bm, BarButton[] buttons, ItemClickEventHandler handler)
        {
            foreach (BarButton b in buttons)
            {
                // Creating the item with bm puts it into that manager's Items, where ButtonLink
                // finds it by Id and BarMngr finds it by Name; the caption is the resource named
                // by Name.
                BarButtonItem bi = new BarButtonItem(bm, ILStandardLIB.ilStandardLIB.RsrcMngr.GetStrRsrc(b.Name));
                bi.Id = b.Id;
                bi.Name = b.Name;
                bi.Category = new BarManagerCategory(b.Category);
                bi.ItemClick += handler;
            }
        }
    }

    /// <summary>A link to the button with Id, placed on a bar or under a sub item.</summary>
    public class ButtonLink
    {
        public ButtonLink(int id, bool beginGroup) { Id = id; BeginGroup = beginGroup; }
        public int Id { get; private set; }
        public bool BeginGroup { get; private set; }

        public static void AddToBar(Bar bar, List<ButtonLink> links, BarSubItem subItem)
        {
            foreach (ButtonLink l in links)
            {
                // Uses the sub item's manager when one is given, else the bar's; First throws if
                // no item has the Id, so the buttons must be added first.
                BarItem bi = (subItem != null ? subItem.Manager : bar.Manager).Items.Cast<BarItem>().First(i => i.Id == l.Id);
                // With a sub item given, the link goes under it and the bar is not used.
                BarItemLink link = subItem != null ? subItem.AddItem(bi) : bar.AddItem(bi);
                link.BeginGroup = l.BeginGroup;
            }
        }
    }
}
