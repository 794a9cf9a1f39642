using System;
using System.Data;
using System.IO;
using ampIntfc;
using ILStandardLIB;
using ILVSLib.Datastores;
using ILVSLib.ilAppSettings;

namespace HostServices
{
    /// <summary>Single (= Local): a single-user file; General (= Server = eAdvanced): a server database.</summary>
    public enum ApplicationMode
    {
        /// <summary>
        /// Invalid is the zero value, so an unset mode reads as Invalid. The aliases share their
        /// values, so Single, Local, General, Server and eAdvanced compare equal to their partners.
        /// </summary>
        Invalid = 0,
        Single = 1, Local = Single,
        General = 2, Server = General, eAdvanced = General
    }

    /// <summary>Where a store is: a local file, or a database on a server with its login.</summary>
    public class DatastoreSpec : DatastoreSpecBase
    {
        public ApplicationMode AppMode { get; set; } = ApplicationMode.Single;
        public string ServerUserId { get; set; } = "";
        public string ServerPassword { get; set; } = "";
        public SQLServerAuthenticationMode SQLServerAuthentication { get; set; } = SQLServerAuthenticationMode.SQL_Server;
        public string Filename { get; set; } = "";

        /// <summary>
        /// Only General counts as multi-user. Invalid is treated like a local file.
        /// </summary>
        public override bool IsSingleUser { get { return AppMode != ApplicationMode.General; } }

        /// <summary>The local file: Filename, else Projects.db in the settings folder.</summary>
        public string GetMainFilename()
        {
            // An empty Filename falls back to Projects.db in the settings folder, and reading
            // Folder creates that folder.
            return string.IsNullOrEmpty(Filename) ? Path.Combine(AppSettings.Folder, "Projects.db") : Filename;
        }

        public string ConnectionString
        {
            get
            {
                // A local store's string carries only the file, so the server name, login and
                // authentication mode are ignored in this mode.
                if (IsSingleUser) return "Data Source=" + GetMainFilename();
                // Windows authentication leaves out User ID and Password. ServerDatastore reads
                // Trusted_Connection=True and then logs in over the socket as the OS user.
                if (SQLServerAuthentication == SQLServerAuthenticationMode.Windows)
                    return string.Format("Data Source={0};Initial Catalog={1};Trusted_Connection=True", ServerName, DBName);
                return string.Format("Data Source={0};Initial Catalog={1};User ID={2};Password={3}", ServerName, DBName, ServerUserId, ServerPassword);
            }
        }

        public Datastore CreateDatastore()
        {
            // The connection type follows IsSingleUser, the same test ConnectionString uses, so
            // the provider and the string's format always agree.
            return Datastores.CreateDatastore(ConnectionString, IsSingleUser ? ConnectionType.SQLite : ConnectionType.SQLNative);
        }

        public bool IsSame(DatastoreSpec other)
        {
            // Two specs match when they would open the same store. Properties that never reach the
            // connection string, such as the login in single-user mode, do not count.
            return other != null && AppMode == other.AppMode && ConnectionString == other.ConnectionString;
        }
    }

    public class ExnDataStores
    {
        public DatastoreSpec Proj { get; set; }
        public DatastoreSpec Lib { get; set; }
    }

    /// <summary>The services of a set of stores.</summary>
    public class Services
    {
        public Services(ExnDataStores dataStores)
        {
            DataStores = dataStores;
            // The order matters: the application-management services share the projects services'
            // Datastore, so that Datastore must exist first.
            ProjectsHostServices = new ProjectsHostServices(dataStores.Proj);
            AppMngmntHostServices = new AppMngmntHostServices(ProjectsHostServices.Datastore);
        }
        public ExnDataStores DataStores { get; private set; }
        public ProjectsHostServices ProjectsHostServices { get; private set; }
        public AppMngmntHostServices AppMngmntHostServices { get; private set; }
    }

    /// <summary>Creates a projects store: its tables, the administrator and its status row.</summary>
    public abstract class ProjectsService
    {
        protected ProjectsService(DatastoreSpec spec) { dsSpec = spec; }
        public DatastoreSpec dsSpec { get; private set; }

        public virtual void InitializeProjectsDatabase(Datastore dstr)
        {
            // Schema.sql is an embedded resource found by its namespace-qualified name, so
            // renaming or moving it breaks this lookup. A missing resource gives a null stream and
            // the StreamReader throws.
            using (Stream s = typeof(ProjectsService).Assembly.GetManifestResourceStream("HostServices.Schema.sql"))
            using (StreamReader r = new StreamReader(s))
                dstr.ExecuteScript(r.ReadToEnd());
            // The tables must exist before these inserts, so the script runs first. The status row
            // records the mode as its number, 1 or 2.
            dstr.ExecuteNonQuery("Insert Into alcDBStatus (DBApp) Values (@p0)", (int)dsSpec.AppMode);
            // The administrator starts with an empty password and no modules.
            dstr.ExecuteNonQuery("Insert Into alcAMUsers (UserGID, UserId, Name, Password, Modules) Values (@p0, @p1, @p2, @p3, @p4)",
                ilStandardLIB.AdminGID, "admin", "Administrator", "", "");
        }
    }

    public class ProjectsHostServices : ProjectsService
    {
        public ProjectsHostServices(DatastoreSpec spec) : base(spec) { Datastore = spec.CreateDatastore(); }

        public Datastore Datastore { get; private set; }

        /// <summary>True when the store answers.</summary>
        public bool ConnectionIsValid()
        {
            try
            {
                // This opens a connection and closes it at once. Any exception counts as "not
                // valid", not only connection errors.
                using (Datastore.OpenConnection()) return true;
            }
            catch (Exception) { return false; }
        }

        public DataTable DataOp(ampDataOpParams prms)
        {
            switch (prms.OpCode)
            {
                case ampDataOpCode.GetAMP2WBSRel:
                    return Datastore.CreateAndLoadDatatable("AMP2WBSRel", "Select * From AMP2WBSRel Where AMPId = @p0", prms.AMPId);
            }
            // Codes without a case give null, not an empty table.
            return null;
        }
    }

    public class AppMngmntHostServices
    {
        readonly Datastore m_Datastore;
        public AppMngmntHostServices(Datastore ds) { m_Datastore = ds; }

        public DataTable LoadUsers(string tableName, string sql) { return m_Datastore.CreateAndLoadDatatable(tableName, sql); }
        public void UpdateUser(string sql) { m_Datastore.ExecuteNonQuery(sql); }
    }
}

namespace bririzoServerHost
{
    /// <summary>Creates a server projects database and its tables.</summary>
    public class bririzoServerProjectsHostServices : HostServices.ProjectsService
    {
        public bririzoServerProjectsHostServices(HostServices.DatastoreSpec spec) : base(spec) { }

        public override void InitializeProjectsDatabase(Datastore dstr)
        {
            // The database must exist before the base method runs its script in it. Its name is
            // the Initial Catalog token of the connection string.
            dstr.CreateDatabase(ilStandardLIB.ReadToken("Initial Catalog", dstr.conString, ";"));
            base.InitializeProjectsDatabase(dstr);
        }
    }
}

namespace ampIntfc
{
    public enum ampDataOpCode { GetAMP2WBSRel }

    public class ampDataOpParams
    {
        public ampDataOpCode OpCode { get; set; }
        public int AMPId { get; set; }
    }
}
