// Stand-in for the System.Data.OleDb types that DataLibrary calls: Jet/OLE DB does not run under
// Mono. They hand on to SQLite through Mono.Data.Sqlite, and bridge only the Jet dialect that
// DataLibrary's SQL uses: CCur, "x < ANY (subquery)", and integers read back as Jet's Long (Int32).
using System.Data.Common;
using System.IO;
using System.Text.RegularExpressions;
using Mono.Data.Sqlite;

namespace System.Data.OleDb
{
    public class OleDbConnection
    {
        internal readonly SqliteConnection Sqlite;
        readonly string file;

        static OleDbConnection()
        {
            SqliteFunction.RegisterFunction(typeof(CCur));
        }

        /// <summary>The connection string's Data Source names a database file beside the program.</summary>
        public OleDbConnection(string connectionString)
        {
            var builder = new DbConnectionStringBuilder { ConnectionString = connectionString };
            file = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, (string)builder["Data Source"]);
            Sqlite = new SqliteConnection("Data Source=" + file);
        }

        /// <summary>Creates a missing database from the .sql file of the same name.</summary>
        public void Open()
        {
            bool missing = !File.Exists(file);
            Sqlite.Open();
            if (missing) new SqliteCommand(File.ReadAllText(Path.ChangeExtension(file, ".sql")), Sqlite).ExecuteNonQuery();
            // Like Jet's relationships, the database's foreign keys are enforced.
            new SqliteCommand("PRAGMA foreign_keys = ON", Sqlite).ExecuteNonQuery();
        }

        public void Close() => Sqlite.Close();

        public OleDbTransaction BeginTransaction() => new OleDbTransaction(Sqlite.BeginTransaction());
    }

    public class OleDbTransaction
    {
        internal readonly SqliteTransaction Sqlite;

        internal OleDbTransaction(SqliteTransaction sqlite) => Sqlite = sqlite;

        public void Commit() => Sqlite.Commit();

        public void Rollback() => Sqlite.Rollback();
    }

    public class OleDbCommand
    {
        readonly SqliteCommand sqlite;
        OleDbTransaction transaction;

        public OleDbCommand(string commandText, OleDbConnection connection)
        {
            sqlite = new SqliteCommand(BridgeAny(commandText), connection.Sqlite);
            Parameters = new OleDbParameterCollection(sqlite.Parameters);
        }

        public OleDbParameterCollection Parameters { get; }

        public OleDbTransaction Transaction
        {
            get => transaction;
            set { transaction = value; sqlite.Transaction = value?.Sqlite; }
        }

        public int ExecuteNonQuery() => sqlite.ExecuteNonQuery();

        public OleDbDataReader ExecuteReader() => new OleDbDataReader(sqlite.ExecuteReader());

        /// <summary>
        /// Jet's "x &lt; ANY (subquery)" holds when x is below the subquery's largest value, which
        /// SQLite reads as "x &lt; (subquery ORDER BY 1 DESC LIMIT 1)".
        /// </summary>
        static string BridgeAny(string sql)
        {
            Match any = Regex.Match(sql, @"<\s*ANY\s*\(", RegexOptions.IgnoreCase);
            if (!any.Success) return sql;
            int start = any.Index + any.Length, end = start;
            for (int depth = 1; depth > 0; end++) depth += sql[end] == '(' ? 1 : sql[end] == ')' ? -1 : 0;
            return sql.Substring(0, any.Index) + "< (" + sql.Substring(start, end - 1 - start) + " ORDER BY 1 DESC LIMIT 1" + sql.Substring(end - 1);
        }
    }

    public class OleDbParameterCollection
    {
        readonly SqliteParameterCollection sqlite;

        internal OleDbParameterCollection(SqliteParameterCollection sqlite) => this.sqlite = sqlite;

        /// <summary>OLE DB binds by position, so the name is not handed on and "?" takes the next value.</summary>
        public void Add(string parameterName, object value) => sqlite.Add(new SqliteParameter { Value = value });

        public void AddWithValue(string parameterName, object value) => Add(parameterName, value);
    }

    public class OleDbDataReader : IDisposable
    {
        readonly SqliteDataReader sqlite;

        internal OleDbDataReader(SqliteDataReader sqlite) => this.sqlite = sqlite;

        public int FieldCount => sqlite.FieldCount;

        public string GetName(int ordinal) => sqlite.GetName(ordinal);

        public Type GetFieldType(int ordinal) => sqlite.GetFieldType(ordinal) == typeof(long) ? typeof(int) : sqlite.GetFieldType(ordinal);

        public bool Read() => sqlite.Read();

        public object this[int ordinal] => sqlite[ordinal] is long value ? (int)value : sqlite[ordinal];

        public object this[string name] => this[sqlite.GetOrdinal(name)];

        public void Dispose() => sqlite.Dispose();
    }

    [SqliteFunction(Name = "CCur", Arguments = 1, FuncType = FunctionType.Scalar)]
    class CCur : SqliteFunction
    {
        /// <summary>Jet's Currency keeps four decimals.</summary>
        public override object Invoke(object[] args) => Math.Round(Convert.ToDouble(args[0]), 4);
    }
}
