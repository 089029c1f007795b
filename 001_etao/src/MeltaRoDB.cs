/*
 * Runs SQL text against SQL Server, reading the connection string from the SQLConnString
 * application setting on each call. GetData returns a filled, disconnected DataTable;
 * ExecuteReader opens a connection and returns a live reader that owns it.
 */
using System.Data;
using System.Data.SqlClient;

namespace etao
{
    /// <summary>
    /// 功能：SQLhelper对象
    /// </summary>
    public class MeltaRoDB
    {
        private string strconn = "Data Source=db.example;Initial Catalog=etp2011;User ID=dbuser;Password=<password>";

        public DataTable GetData(string sql)
        {
            SqlConnection conn = new SqlConnection();
            conn.ConnectionString = System.Configuration.ConfigurationSettings.AppSettings["SQLConnString"].ToString();
            SqlDataAdapter adapter = new SqlDataAdapter(sql, conn);
            DataTable table = new DataTable();
            // Fill opens the closed connection itself and closes it again once the rows are
            // loaded.
            adapter.Fill(table);
            return table;
        }
        public SqlDataReader ExecuteReader(string sql, CommandType type, SqlParameter paramter)
        {
            SqlConnection conn = new SqlConnection();
            conn.ConnectionString = System.Configuration.ConfigurationSettings.AppSettings["SQLConnString"].ToString();
            conn.Open();
            SqlCommand command = conn.CreateCommand();
            command.CommandText = sql;
            command.CommandType = type;
            if (paramter != null)
                command.Parameters.Add(paramter);
            // With CloseConnection, closing the returned reader also closes the connection, so
            // every caller must close the reader.
            SqlDataReader reader = command.ExecuteReader(CommandBehavior.CloseConnection);
            return reader;
        }

    }
}
