// The stand-ins' record store: a MariaDB database (STUBS) on this machine.
using System.Collections.Generic;
using System.Configuration;
using MySqlConnector;

namespace Stubs
{
    public static class Store
    {
        static MySqlConnection Open()
        {
            var conn = new MySqlConnection(ConfigurationManager.AppSettings["StubsConnectionString"]);
            conn.Open();
            return conn;
        }

        // sql with @name parameters
        public static int Exec(string sql, IDictionary<string, object> args)
        {
            using (var conn = Open())
            using (var cmd = new MySqlCommand(sql, conn))
            {
                foreach (var a in args) cmd.Parameters.AddWithValue(a.Key, a.Value);
                return cmd.ExecuteNonQuery();
            }
        }

        public static List<Dictionary<string, string>> Rows(string sql, IDictionary<string, object> args)
        {
            var rows = new List<Dictionary<string, string>>();
            using (var conn = Open())
            using (var cmd = new MySqlCommand(sql, conn))
            {
                foreach (var a in args) cmd.Parameters.AddWithValue(a.Key, a.Value);
                using (var rdr = cmd.ExecuteReader())
                    while (rdr.Read())
                    {
                        var row = new Dictionary<string, string>();
                        for (int i = 0; i < rdr.FieldCount; i++)
                            row[rdr.GetName(i)] = rdr.IsDBNull(i) ? "" : System.Convert.ToString(rdr.GetValue(i), System.Globalization.CultureInfo.InvariantCulture);
                        rows.Add(row);
                    }
            }
            return rows;
        }
    }
}
