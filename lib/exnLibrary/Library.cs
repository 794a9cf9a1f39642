using System;
using System.Collections.Generic;
using System.Data;
using exnLib;
using HostServices;
using ILVSLib.Datastores;

namespace exnLibrary
{
    public abstract class LibTableAction
    {
        public void PerformAction() { throw new NotImplementedException(); }
    }
    public class LibParamsAction : LibTableAction { }
    public class LibCustomMeasurementsAction : LibTableAction { }
    public class LibUnitAliasesAction : LibTableAction { }
    public class LibShapesAction : LibTableAction { }
    public class LibRebarSizesAction : LibTableAction { }
    public class LibRebarDataAction : LibTableAction { }

    public class LibMsrmnts2dTableSpecAction { public void PerformAction(object dsId) { throw new NotImplementedException(); } }
    public class LibRebarsTableSpecAction { public void PerformAction(object dsId) { throw new NotImplementedException(); } }

    public class LibItem { public bool Selected { get; set; } }
    public class LibItems
    {
        public LibItems(DataSet items, bool selected) { throw new NotImplementedException(); }
        public List<LibItem> Items { get; private set; }
    }
    public class SelLibItemsFrm : ILVSLib.ilForm
    {
        public SelLibItemsFrm(List<LibItem> items) { throw new NotImplementedException(); }
    }
    public class LibDataClear { public void Clear(Datastore ds, List<LibItem> items) { throw new NotImplementedException(); } }
    public class LibDataExport { public DataSet Export(DatastoreSpec ds, List<LibItem> items) { throw new NotImplementedException(); } }
    public class LibDataImport { public void Import(DatastoreSpec ds, List<LibItem> items, DataSet data) { throw new NotImplementedException(); } }
}
