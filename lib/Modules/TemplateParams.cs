using System;
using System.Data;
using DevExpress.XtraGrid;
using exnLib;
using HostServices;

namespace exnMsrmntsBase
{
    /// <summary>The parameters of measurement drawings, kept in a store as name/value pairs.</summary>
    public class TemplateParams
    {
        /// <summary>The rows of TemplateParams (Name, Value).</summary>
        public DataTable Table { get; private set; }

        /// <summary>Reads the parameters of the open project, or with none open the application's (ProjGID empty).</summary>
        public static TemplateParams GetParams(Services services)
        {
            IProjectDomainExt proj = MainOps.MainFrmOperations == null ? null : MainOps.MainFrmOperations.Proj;
            string projGid = proj == null ? "" : proj.ProjGID.ToString();
            DataTable t = services.ProjectsHostServices.Datastore.CreateAndLoadDatatable("TemplateParams",
                "Select * From TemplateParams Where Coalesce(ProjGID, '') = @p0", projGid);
            t.Columns["ParamGID"].ColumnMapping = t.Columns["ProjGID"].ColumnMapping = MappingType.Hidden;
            t.TableNewRow += (s, e) =>
            {
                e.Row["ParamGID"] = Guid.NewGuid().ToString();
                e.Row["ProjGID"] = projGid;
            };
            return new TemplateParams { Table = t };
        }

        public void SaveParams(Services services)
        {
            services.ProjectsHostServices.Datastore.SaveDatatable(Table, "TemplateParams");
            Table.AcceptChanges();
        }
    }

    /// <summary>Edits the parameters in a grid of name/value rows.</summary>
    public class MeasurementDrngParamsFrm : exnLibrary.LibDlg
    {
        public MeasurementDrngParamsFrm(Guid operationId, TemplateParams prms, bool readOnly) : this(new GridControl { Name = "grid", DataSource = prms.Table, ReadOnly = readOnly }, readOnly) { }

        MeasurementDrngParamsFrm(GridControl grid, bool readOnly) : base("bbiMeasurementDrngParams", grid, true, readOnly ? null : grid) { }
    }
}
