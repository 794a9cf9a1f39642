/*
 * Covers three parts of the mum exchange: the server list read from the settings folder, the
 * import of a WBS XML file into the project's WBS table, and the export of an analysis' item
 * totals to an XML file. Import and export each ask for their file first and stop when the dialog
 * returns an empty string. The temporary folder helper is separate and touches no project data.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using exnLib;
using ILVSLib;
using ILVSLib.Datastores;
using ILVSLib.ilAppSettings;

namespace mum
{
    public static class mumUtils
    {
        /// <summary>Deletes the mum temporary folder.</summary>
        public static void DeleteTempPath()
        {
            string path = Path.Combine(Path.GetTempPath(), "evveLin.mum");
            // The delete is recursive, so the whole folder goes with everything in it.
            if (Directory.Exists(path)) Directory.Delete(path, true);
        }
    }

    public class mumServer
    {
        public string ServerName { get; set; }
        public string Authentication { get; set; }
        public string User { get; set; }
        public string Password { get; set; }
    }

    /// <summary>The servers of mumServers.xml in the settings folder: &lt;Servers&gt;&lt;Server Name Authentication User Password/&gt;&lt;/Servers&gt;.</summary>
    public static class mumServers
    {
        public static IEnumerable<mumServer> MumServers
        {
            get
            {
                // The property reads the file again on every access, so edits to the file show up
                // without a restart.
                string file = Path.Combine(AppSettings.Folder, "mumServers.xml");
                if (!File.Exists(file)) return new mumServer[0];
                // A missing attribute gives a null string on that server.
                return XElement.Load(file).Elements("Server").Select(e => new mumServer { ServerName = (string)e.Attribute("Name"),
                    Authentication = (string)e.Attribute("Authentication"), User = (string)e.Attribute("User"), Password = (string)e.Attribute("Password") }).ToList();
            }
        }

        /// <summary>
        /// First throws InvalidOperationException when no server has this name. If the name appears
        /// more than once, the earliest entry in the file wins.
        /// </summary>
        public static mumServer GetServer(string name) { return MumServers.First(s => s.ServerName == name); }
    }

    /// <summary>Reads a WBS file (&lt;WBS&gt;&lt;Item Code Description/&gt;&lt;/WBS&gt;) into the project's WBS.</summary>
    public class mumImportWBS
    {
        readonly IProjectDomainExt m_Proj;
        public mumImportWBS(IProjectDomainExt proj) { m_Proj = proj; }

        /// <summary>Adds the items the project lacks (by Code); an update also takes changed descriptions. The changes made; -1 when cancelled.</summary>
        public int Execute(bool isImport)
        {
            string file = ilLIB.GetFileToOpen("XML (*.xml)|*.xml");
            if (file == "") return -1;
            Datastore ds = m_Proj.Services.ProjectsHostServices.Datastore;
            // Only this project's rows are loaded, so codes are matched within the project.
            DataTable wbs = ds.CreateAndLoadDatatable("WBS", "Select * From WBS Where ProjGID = @p0", m_Proj.ProjGID.ToString());
            int changes = 0;
            foreach (XElement e in XElement.Load(file).Elements("Item"))
            {
                string code = (string)e.Attribute("Code"), descr = (string)e.Attribute("Description");
                // An earlier item of the same file may already have added this row, so a repeated
                // code doesn't add a second row.
                DataRow row = wbs.Rows.Cast<DataRow>().FirstOrDefault(r => r["Code"].ToString() == code);
                // The new row's values follow the table's column order: a new GID, the project
                // GID, the code, then the description.
                if (row == null)
                    wbs.Rows.Add(Guid.NewGuid().ToString(), m_Proj.ProjGID.ToString(), code, descr);
                else if (!isImport && row["Description"].ToString() != descr)
                    row["Description"] = descr;
                else continue;
                // Only added rows and changed descriptions reach this line. For example, a file
                // with one new code, one unchanged code and one changed description gives 1 on
                // import and 2 on update.
                changes++;
            }
            // All changes are saved in one call after the loop.
            ds.SaveDatatable(wbs, "WBS");
            return changes;
        }
    }

    /// <summary>Writes the analysis' totals to a chosen file: &lt;Tendering&gt;&lt;Item Code Description Quantity/&gt;&lt;/Tendering&gt;.</summary>
    public class mumExport
    {
        public mumExport(IProjectDomainExt proj) { }

        public void Execute(exnMsrmnts2d.Msrmnts2dAnalysisV2 analysis)
        {
            string file = ilLIB.GetFileToSave("XML (*.xml)|*.xml");
            if (file == "") return;
            // One Item is written per row of analysis.Items, in row order. Code, Description and
            // Quantity are taken from the columns of those names.
            new XElement("Tendering", analysis.Items.Rows.Cast<DataRow>().Select(r => new XElement("Item", new XAttribute("Code", r["Code"]),
                new XAttribute("Description", r["Description"]), new XAttribute("Quantity", r["Quantity"])))).Save(file);
        }
    }
}
