using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using MySqlConnector;
using ILStandardLIB;

namespace ILVSLib.Datastores
{
    /// <summary>
    /// The SQL Server store, served here by MariaDB through MySqlConnector. The connection string stays
    /// SQL Server's (Data Source, Initial Catalog, User ID, Password); Trusted_Connection=True (Windows
    /// authentication) is MariaDB's socket login as the current OS user.
    /// </summary>
    public class ServerDatastore : Datastore
    {
        /// <summary>
        /// This socket is used only when Trusted_Connection=True, so the server must listen on this
        /// path.
        /// </summary>
        public const string SocketPath = "/run/mysqld/mysqld.sock";

        protected override DbProviderFactory Factory { get { return MySqlConnectorFactory.Instance; } }

        /// <summary>
        /// Empty when the connection string has no Initial Catalog.
        /// </summary>
        string DBName { get { return ilStandardLIB.ReadToken("Initial Catalog", conString, ";"); } }

        string ServerConnectionString(string database)
        {
            // A null database connects with no default schema, which is what Query(null, ...)
            // needs to read information_schema or create a database. The 5-second timeout makes an
            // unreachable server fail quickly. AllowUserVariables lets SQL use @variables that are
            // not bound parameters.
            MySqlConnectionStringBuilder b = new MySqlConnectionStringBuilder { Database = database ?? "", ConnectionTimeout = 5, AllowUserVariables = true };
            // The comparison ignores case, so "true" also selects the socket login.
            if (string.Compare(ilStandardLIB.ReadToken("Trusted_Connection", conString, ";"), "True", true) == 0)
            {
                b.Server = SocketPath;
                b.ConnectionProtocol = MySqlConnectionProtocol.UnixSocket;
                // No password is sent: the server must map this OS user to an account by socket
                // authentication.
                b.UserID = Environment.UserName;
            }
            else
            {
                b.Server = ilStandardLIB.ReadToken("Data Source", conString, ";");
                b.UserID = ilStandardLIB.ReadToken("User ID", conString, ";");
                b.Password = ilStandardLIB.ReadToken("Password", conString, ";");
            }
            return b.ConnectionString;
        }

        protected override string ProviderConnectionString { get { return ServerConnectionString(DBName); } }

        DataTable Query(string database, string sql, params object[] args)
        {
            DataTable dt = new DataTable();
            using (MySqlConnection con = new MySqlConnection(ServerConnectionString(database)))
            using (MySqlCommand cmd = new MySqlCommand(sql, con))
            {
                // Arguments bind by position to @p0, @p1 and so on, the naming the rest of the
                // program's SQL uses.
                for (int i = 0; i < args.Length; i++) cmd.Parameters.AddWithValue("@p" + i, args[i]);
                con.Open();
                using (MySqlDataReader r = cmd.ExecuteReader()) dt.Load(r);
            }
            return dt;
        }

        /// <summary>False also when the server cannot be reached or refuses the login.</summary>
        public override bool DBExists(string dbName)
        {
            // A null or empty name is false without asking the server.
            if (string.IsNullOrEmpty(dbName)) return false;
            try
            {
                return Query(null, "Select SCHEMA_NAME From information_schema.SCHEMATA Where SCHEMA_NAME = @p0", dbName).Rows.Count > 0;
            }
            catch (MySqlException) { return false; }
        }

        public override List<string> GetDatabases(string sql)
        {
            List<string> names = new List<string>();
            // One connection per database: each is probed with sql and listed only when that query
            // returns at least one row.
            foreach (DataRow db in Query(null, "Select SCHEMA_NAME From information_schema.SCHEMATA Order By SCHEMA_NAME").Rows)
            {
                string name = db[0].ToString();
                try
                {
                    if (Query(name, sql).Rows.Count > 0) names.Add(name);
                }
                catch (MySqlException) { } // not a database of this program, or not readable by this login
            }
            return names;
        }

        public override void CreateDatabase(string dbName)
        {
            // Backticks inside the name are doubled so it stays a single quoted identifier.
            Query(null, "Create Database `" + dbName.Replace("`", "``") + "`");
        }
    }
}
