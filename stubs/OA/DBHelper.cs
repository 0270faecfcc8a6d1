// Stand-in for the maker's private OA library (OA.DB.DBHelper): a provider-based connection helper;
// only the ODBC provider the tree names (Impala, reached over ODBC) and the members it calls.
using System.Data;
using System.Data.Common;
using System.Data.Odbc;

namespace OA.DB
{
    public enum OADBDataProvider
    {
        IMPALA_ODBC
    }

    public class DBHelper
    {
        public DBHelper(OADBDataProvider provider)
        {
            Connection = new OdbcConnection();
            Command = Connection.CreateCommand();
        }

        public string ConnectionString
        {
            get { return Connection.ConnectionString; }
            set { Connection.ConnectionString = value; }
        }

        public DbConnection Connection { get; private set; }
        public DbCommand Command { get; private set; }
        DbTransaction trans;

        public void Open() { Connection.Open(); }

        public void BeginTransaction()
        {
            trans = Connection.BeginTransaction();
            Command.Transaction = trans;
        }

        public int ExecuteNonQuery(CommandType type, string text)
        {
            Command.CommandType = type;
            Command.CommandText = text;
            if (Command.Transaction == null) Command.Transaction = trans;
            return Command.ExecuteNonQuery();
        }

        public void CommitTransaction() { trans.Commit(); }
        public void RollbackTransaction() { trans.Rollback(); }
        public void Close() { Connection.Close(); }
    }
}
