using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using ILStandardLIB;

namespace ILVSLib.Datastores
{
    /// <summary>SQLNative: a SQL Server connection string, served here by MariaDB; SQLite: a local file.</summary>
    public enum ConnectionType { SQLNative, SQLite }

    public enum SQLServerAuthenticationMode
    {
        Windows = 0, eWindows = Windows, NTSqlServer = Windows,
        SQL_Server = 1, SqlServer = SQL_Server
    }

    /// <summary>What every store spec tells.</summary>
    public abstract class DatastoreSpecBase
    {
        public string ServerName { get; set; } = "";
        public string DBName { get; set; } = "";
        public abstract bool IsSingleUser { get; }
    }

    public static class Datastores
    {
        public static Datastore CreateDatastore(string conString, ConnectionType type)
        {
            Datastore ds = type == ConnectionType.SQLite ? (Datastore)new SQLiteDatastore() : new ServerDatastore();
            ds.SetConnectionString(conString);
            return ds;
        }
    }

    /// <summary>A database reached through ADO.NET: reads tables, runs statements, writes tables back.</summary>
    public abstract class Datastore
    {
        public string conString { get; private set; }

        public virtual void SetConnectionString(string conStr) { conString = conStr; }

        protected abstract DbProviderFactory Factory { get; }
        protected abstract string ProviderConnectionString { get; }
        /// <summary>The SQL as this database takes it.</summary>
        protected virtual string Prepare(string sql) { return sql; }

        public abstract bool DBExists(string dbName);
        /// <summary>The databases of the server for which sql returns a row.</summary>
        public abstract List<string> GetDatabases(string sql);
        public abstract void CreateDatabase(string dbName);

        public DbConnection OpenConnection()
        {
            DbConnection con = Factory.CreateConnection();
            con.ConnectionString = ProviderConnectionString;
            con.Open();
            return con;
        }

        DbCommand Command(DbConnection con, string sql, object[] args)
        {
            DbCommand cmd = con.CreateCommand();
            cmd.CommandText = Prepare(sql);
            for (int i = 0; i < args.Length; i++)
            {
                DbParameter p = cmd.CreateParameter();
                p.ParameterName = "@p" + i;
                p.Value = args[i] ?? DBNull.Value;
                cmd.Parameters.Add(p);
            }
            return cmd;
        }

        /// <summary>Loads the rows of sql (values as @p0, @p1, ...) into a table named tableName.</summary>
        public DataTable CreateAndLoadDatatable(string tableName, string sql, params object[] args)
        {
            DataTable dt = new DataTable(tableName);
            using (DbConnection con = OpenConnection())
            using (DbCommand cmd = Command(con, sql, args))
            using (DbDataAdapter da = Factory.CreateDataAdapter())
            {
                da.SelectCommand = cmd;
                da.Fill(dt);
            }
            return dt;
        }

        public int ExecuteNonQuery(string sql, params object[] args)
        {
            using (DbConnection con = OpenConnection())
            using (DbCommand cmd = Command(con, sql, args))
                return cmd.ExecuteNonQuery();
        }

        /// <summary>Runs a script of statements separated by ';' at line ends.</summary>
        public void ExecuteScript(string script)
        {
            using (DbConnection con = OpenConnection())
                foreach (string sql in Regex.Split(script, @";\s*\r?\n").Select(s => s.Trim()).Where(s => s != ""))
                    using (DbCommand cmd = Command(con, sql, new object[0]))
                        cmd.ExecuteNonQuery();
        }

        /// <summary>Writes the table's added, changed and deleted rows back to table (which needs a primary key); columns it lacks are left out.</summary>
        public void SaveDatatable(DataTable dt, string table)
        {
            using (DbConnection con = OpenConnection())
            using (DbDataAdapter da = Factory.CreateDataAdapter())
            using (DbCommandBuilder cb = Factory.CreateCommandBuilder())
            {
                da.SelectCommand = Command(con, "Select " + string.Join(", ", dt.Columns.Cast<DataColumn>().Select(c => c.ColumnName)) + " From " + table, new object[0]);
                cb.DataAdapter = da;
                da.InsertCommand = cb.GetInsertCommand();
                da.UpdateCommand = cb.GetUpdateCommand();
                da.DeleteCommand = cb.GetDeleteCommand();
                da.Update(dt);
            }
        }
    }

    /// <summary>A local single-user store: a SQLite file (Data Source=file).</summary>
    public class SQLiteDatastore : Datastore
    {
        protected override DbProviderFactory Factory { get { return Mono.Data.Sqlite.SqliteFactory.Instance; } }
        protected override string ProviderConnectionString { get { return "Data Source=" + FileName; } }
        public string FileName { get { return ilStandardLIB.ReadToken("Data Source", conString, ";"); } }

        /// <summary>SQLite has no N'...' literals: the N is dropped.</summary>
        protected override string Prepare(string sql) { return Regex.Replace(sql, @"(?<![\w'])N'", "'"); }

        public override bool DBExists(string dbName) { return File.Exists(FileName); }
        public override List<string> GetDatabases(string sql) { return new List<string> { FileName }; }
        public override void CreateDatabase(string dbName) { Mono.Data.Sqlite.SqliteConnection.CreateFile(FileName); }
    }
}
