// Stand-in for the maker's private OA library (OA.DB): the connection and reader classes the
// tree calls, handing on to MySqlConnector and MariaDB. The engine number is accepted and ignored.
using System;
using System.Collections.Generic;
using System.Globalization;
using MySqlConnector;

namespace OA.DB
{
    public class clsDataAccess
    {
    }

    public class DBAccess : IDisposable
    {
        MySqlConnection conn;
        MySqlTransaction trans;

        public DBAccess(int iDBEngine, string szConnectionString)
        {
            ConnectionString = szConnectionString;
            conn = new MySqlConnection(szConnectionString);
            conn.Open();
        }

        public string ConnectionString { get; private set; }

        public void BeignTransaction()
        {
            // SQL Server's default isolation: no gap locks held against other connections' inserts
            trans = conn.BeginTransaction(System.Data.IsolationLevel.ReadCommitted);
        }

        public int ExecCommand(string szSql)
        {
            return ExecCommand(szSql, null);
        }

        public int ExecCommand(string szSql, IDictionary<string, object> dicParams)
        {
            using (var cmd = new MySqlCommand(SqlDialect.Adapt(szSql), conn, trans))
            {
                AddParams(cmd, dicParams);
                return cmd.ExecuteNonQuery();
            }
        }

        internal static void AddParams(MySqlCommand cmd, IDictionary<string, object> dicParams)
        {
            if (dicParams != null)
                foreach (var p in dicParams) cmd.Parameters.AddWithValue(p.Key, p.Value);
        }

        public void CommitTranaction()
        {
            if (trans != null) trans.Commit();
            trans = null;
        }

        public void RollBackTransaction()
        {
            if (trans != null && trans.Connection != null) trans.Rollback();
            trans = null;
        }

        // Reads the counter into lCounter (value before the increment) and raises the stored value by iIncrement.
        public bool GetnUpdateCounter(string szTable, string szColumn, string szWhere, int iIncrement, ref long lCounter)
        {
            using (var cmd = new MySqlCommand("SELECT " + szColumn + " FROM " + szTable + " WHERE " + szWhere + " FOR UPDATE", conn, trans))
                lCounter = Convert.ToInt64(cmd.ExecuteScalar());
            using (var cmd = new MySqlCommand("UPDATE " + szTable + " SET " + szColumn + " = " + szColumn + " + @inc WHERE " + szWhere, conn, trans))
            {
                cmd.Parameters.AddWithValue("@inc", iIncrement);
                return cmd.ExecuteNonQuery() > 0;
            }
        }

        public void CleanUp()
        {
            Dispose();
        }

        public void Dispose()
        {
            if (conn == null) return;
            RollBackTransaction();
            conn.Dispose();
            conn = null;
        }
    }

    // Forward-only reader; all rows are read at construction so RecordsCount is known before Read().
    // Reads are dirty like SQL Server's with(nolock), so rows of an open DBAccess transaction are seen.
    public class DBReader : IDisposable
    {
        readonly List<object[]> rows = new List<object[]>();
        readonly string[] names;
        int pos = -1;

        public DBReader(int iDBEngine, string szConnectionString, bool bFlag, string szSql)
            : this(iDBEngine, szConnectionString, bFlag, szSql, 0, null) { }

        public DBReader(int iDBEngine, string szConnectionString, bool bFlag, string szSql, double dblCache)
            : this(iDBEngine, szConnectionString, bFlag, szSql, dblCache, null) { }

        public DBReader(int iDBEngine, string szConnectionString, bool bFlag, string szSql, double dblCache, IDictionary<string, object> dicParams)
        {
            using (var conn = new MySqlConnection(szConnectionString))
            {
                conn.Open();
                using (var iso = new MySqlCommand("SET SESSION TRANSACTION ISOLATION LEVEL READ UNCOMMITTED", conn))
                    iso.ExecuteNonQuery();
                using (var cmd = new MySqlCommand(SqlDialect.Adapt(szSql), conn))
                {
                    DBAccess.AddParams(cmd, dicParams);
                    using (var rdr = cmd.ExecuteReader())
                    {
                        // the first statement that answers rows (a batch may begin with writes)
                        while (rdr.FieldCount == 0 && rdr.NextResult()) { }
                    names = new string[rdr.FieldCount];
                    for (int i = 0; i < names.Length; i++) names[i] = rdr.GetName(i);
                    while (rdr.Read())
                    {
                        var row = new object[names.Length];
                        rdr.GetValues(row);
                        rows.Add(row);
                    }
                    }
                }
            }
        }

        public int RecordsCount { get { return rows.Count; } }
        public int FieldCount { get { return names.Length; } }

        public bool Read()
        {
            return ++pos < rows.Count;
        }

        public object this[int i] { get { return rows[pos][i]; } }
        public object GetValue(int i) { return rows[pos][i]; }
        public string GetName(int i) { return names[i]; }
        public bool IsDBNull(int i) { return rows[pos][i] == null || rows[pos][i] is DBNull; }

        public string GetString(int i)
        {
            object v = rows[pos][i];
            if (v == null || v is DBNull) return "";
            if (v is DateTime) return ((DateTime)v).ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture);
            return Convert.ToString(v, CultureInfo.InvariantCulture);
        }

        public string GetString(string szColumn)
        {
            return GetString(Array.FindIndex(names, n => string.Equals(n, szColumn, StringComparison.OrdinalIgnoreCase)));
        }

        public void Close() { }
        public void Dispose() { }
    }
}
