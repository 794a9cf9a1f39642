/*
 * Holds the mediator interfaces of the measurement, drawing, WBS and export modules, most of which
 * only pass the mediator and project to MediatorIntfc. Three of them override IntfcExec and answer
 * one ProjMdtrActions code each, returning null for any other. The measurement calculation reads
 * the project's ProjDFPs parameters and the chosen Measurements rows from the project's datastore.
 * It writes each name's value into the formula text, evaluates the result with DataTable.Compute
 * and stores it back in Quantity. The export runs Msrmnts2dAnalysisV2 to total each WBS item's
 * quantities and writes those totals as CSV lines.
 */
using System;
using System.Data;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using exnLib;
using exnMediatorLib;
using HostServices;
using ILVSLib;
using ILVSLib.Datastores;
using R = ILStandardLIB.ilStandardLIB;

namespace exnMsrmntsBase
{
    public class MsrmntsBaseIntfc : MediatorIntfc
    {
        public MsrmntsBaseIntfc(IProjectMediator mediator, IProjectDomainExt proj) : base(mediator, proj) { }

        /// <summary>
        /// Computes the measurements of the mode's kind (Rebars: rebar rows, else the others; all of them on IsRecalc,
        /// else those without a quantity): the formula with the project's parameters put in for their names.
        /// </summary>
        public override object IntfcExec(ProjMdtrActions actionId, object prms)
        {
            // Only the calculate action is handled here; any other action code returns null.
            if (actionId != ProjMdtrActions.MdtrActsCalcMsrmnts) return null;
            CalcMsrmntsPrms p = prms as CalcMsrmntsPrms;
            Datastore ds = m_Proj.Services.ProjectsHostServices.Datastore;
            string gid = m_Proj.ProjGID.ToString();
            // Parameters with blank names are dropped, and the rest are sorted longest name first,
            // so a longer name is replaced before a shorter name inside it: with names "W" and
            // "W-2", "W-2*3" becomes the value of W-2 times 3, not W's value followed by "-2".
            DataRow[] dfps = ds.CreateAndLoadDatatable("ProjDFPs", "Select Name, Value From ProjDFPs Where ProjGID = @p0", gid)
                .Rows.Cast<DataRow>().Where(d => d["Name"].ToString().Trim() != "").OrderByDescending(d => d["Name"].ToString().Length).ToArray();
            // The mode picks the rows by IsRebar, and IsRecalc drops the null-Quantity filter so
            // every row is recomputed; Rebars without IsRecalc gives "IsRebar = 1 And Quantity Is
            // Null".
            DataTable rows = ds.CreateAndLoadDatatable("Measurements", "Select MsrmntGID, Description, Formula From Measurements Where ProjGID = @p0 And IsRebar "
                + (p.CalcMode == MsrmntsCalcMode.Rebars ? "= 1" : "<> 1") + (p.IsRecalc ? "" : " And Quantity Is Null"), gid);
            int n = 0;
            foreach (DataRow r in rows.Rows)
            {
                string f = r["Formula"].ToString();
                // Each name is replaced only as a whole word by its value in parentheses,
                // formatted with the invariant culture so the decimal point is '.'; with L = -1.5,
                // "A-L" becomes "A-(-1.5)", and the parentheses keep the sign and the precedence.
                foreach (DataRow d in dfps)
                    f = Regex.Replace(f, @"\b" + Regex.Escape(d["Name"].ToString()) + @"\b", "(" + Convert.ToString(d["Value"], CultureInfo.InvariantCulture) + ")");
                object q = null;
                // The counter n grows only when the expression evaluates and converts to a double;
                // on failure q stays null, and the log shows the description and the unsubstituted
                // formula.
                try { q = Convert.ToDouble(new DataTable().Compute(f, null)); n++; }
                catch (Exception) { m_Proj.ProjUI.Log(string.Format(R.RsrcMngr.GetStrRsrc("MsrmntNotComputed"), r["Description"], r["Formula"])); }
                // The update also runs after a failure, writing q as it stands for that row.
                ds.ExecuteNonQuery("Update Measurements Set Quantity = @p0 Where MsrmntGID = @p1", q, r["MsrmntGID"]);
            }
            m_Proj.ProjUI.RefreshAll();
            m_Proj.ProjUI.Log(string.Format(R.RsrcMngr.GetStrRsrc("MsrmntsComputed"), n));
            // The result is true even when some formulas failed; the log line gives how many
            // succeeded.
            return true;
        }
    }
}

namespace exnMsrmntsBaseUI
{
    public class MsrmntsBaseUIIntfc : MediatorIntfc
    {
        public MsrmntsBaseUIIntfc(IProjectMediator mediator, IProjectDomainExt proj) : base(mediator, proj) { }
    }
}

namespace exnMsrmnts2d
{
    public class Msrmnts2dIntfc : MediatorIntfc
    {
        public Msrmnts2dIntfc(IProjectMediator mediator, IProjectDomainExt proj) : base(mediator, proj) { }
    }

    public static class Msrmnt2d
    {
        /// <summary>The library's Params table.</summary>
        public static DataTable GetInstanceResParams()
        {
            // Reads from the library's datastore, not the project's, and returns every column.
            return exnServices.ExnAppServices.Lib.LibDatastore.CreateAndLoadDatatable("LibParams", "Select * From LibParams");
        }
    }

    public class Msrmnts2dAnalysisV2
    {
        readonly IProjectDomainExt m_Proj;

        public Msrmnts2dAnalysisV2(IProjectDomainExt proj) { m_Proj = proj; }

        /// <summary>The project's WBS items with the total quantity of their measurements (WBSGID, Code, Description, Quantity).</summary>
        public DataTable Items { get; private set; }

        /// <summary>
        /// withRebars false leaves rebar rows out of each item's total.
        /// </summary>
        public void AnalyseWBSItems(bool withRebars)
        {
            // The subquery sums each item's quantities, and Coalesce gives 0.0 for an item with no
            // matching measurements; with quantities 2.0, null and 3.0 the total is 5.0, since Sum
            // skips nulls.
            Items = m_Proj.Services.ProjectsHostServices.Datastore.CreateAndLoadDatatable("WBS", "Select w.WBSGID, w.Code, w.Description, "
                + "(Select Coalesce(Sum(m.Quantity), 0.0) From Measurements m Where m.WBSGID = w.WBSGID" + (withRebars ? "" : " And m.IsRebar <> 1")
                + ") As Quantity From WBS w Where w.ProjGID = @p0 Order By w.Code", m_Proj.ProjGID.ToString());
        }
    }
}

namespace exnMsrmnts2dUI
{
    public class Msrmnts2dUIIntf : MediatorIntfc
    {
        public Msrmnts2dUIIntf(IProjectMediator mediator, IProjectDomainExt proj) : base(mediator, proj) { }
    }
}

namespace exnMsrmntsRebars
{
    public class MsrmntsRebarsIntfc : MediatorIntfc
    {
        public MsrmntsRebarsIntfc(IProjectMediator mediator, IProjectDomainExt proj) : base(mediator, proj) { }
    }
}

namespace exnMsrmntsRebarsUI
{
    public class MsrmntsRebarsUIIntfc : MediatorIntfc
    {
        public MsrmntsRebarsUIIntfc(IProjectMediator mediator, IProjectDomainExt proj) : base(mediator, proj) { }
    }
}

namespace exnMsrmntsIfc
{
    public class MsrmntsIfcIntfc : MediatorIntfc
    {
        public MsrmntsIfcIntfc(IProjectMediator mediator, IProjectDomainExt proj) : base(mediator, proj) { }
    }
}

namespace exnMsrmntsIfcUI
{
    public class MsrmntsIfcUIIntfc : MediatorIntfc
    {
        public MsrmntsIfcUIIntfc(IProjectMediator mediator, IProjectDomainExt proj) : base(mediator, proj) { }
    }
}

namespace exnDrawings
{
    public class DrawingsIntfc : MediatorIntfc
    {
        public DrawingsIntfc(IProjectMediator mediator, IProjectDomainExt proj) : base(mediator, proj) { }

        /// <summary>Shows the page of the project's drawings.</summary>
        public override object IntfcExec(ProjMdtrActions actionId, object prms)
        {
            if (actionId != ProjMdtrActions.MdtrActsShowDrawings) return null;
            // Expects ProjUI to be an exnProjectUI.ProjectUI and returns whatever ShowTable
            // returns.
            return (m_Proj.ProjUI as exnProjectUI.ProjectUI).ShowTable("Drawings");
        }
    }
}

namespace exnWBS
{
    public class WBSIntfc : MediatorIntfc
    {
        public WBSIntfc(IProjectMediator mediator, IProjectDomainExt proj) : base(mediator, proj) { }
    }
}

namespace exnExport
{
    public class ProjExportPrms { }

    public class ProjExportsIntfc : MediatorIntfc
    {
        public ProjExportsIntfc(IProjectMediator mediator, IProjectDomainExt proj) : base(mediator, proj) { }

        /// <summary>Writes the WBS items with their totals to a CSV file the user chooses.</summary>
        public override object IntfcExec(ProjMdtrActions actionId, object prms)
        {
            if (actionId != ProjMdtrActions.MdtrActsExportWBS) return null;
            string file = ilLIB.GetFileToSave("CSV (*.csv)|*.csv");
            // An empty file name returns false and writes nothing.
            if (file == "") return false;
            exnMsrmnts2d.Msrmnts2dAnalysisV2 a = new exnMsrmnts2d.Msrmnts2dAnalysisV2(m_Proj);
            a.AnalyseWBSItems(true);
            // Writes a header line and then one line per item in Code order, rebars included;
            // Quantity uses the invariant culture so its decimal point cannot be mistaken for the
            // comma separator, giving lines such as "\"A1\",\"Wall\",12.5".
            File.WriteAllLines(file, new[] { "Code,Description,Quantity" }.Concat(a.Items.Rows.Cast<DataRow>().Select(r =>
                Q(r["Code"]) + "," + Q(r["Description"]) + "," + Convert.ToDouble(r["Quantity"]).ToString(CultureInfo.InvariantCulture))));
            return true;
        }

        /// <summary>
        /// Wraps the text in quotes and doubles any quote inside it, so Say "hi" becomes "Say
        /// ""hi""", which keeps commas and quotes inside one CSV field.
        /// </summary>
        static string Q(object text) { return "\"" + text.ToString().Replace("\"", "\"\"") + "\""; }
    }
}
