using System.Data;
using System.Data.SqlClient;

namespace GearsLibrary
{
    /// <summary>
    /// Runs SQL text on SQL Server for the GInventory operations.
    /// </summary>
    public static class Gears
    {
        /// <summary>
        /// Opens a connection on the given connection string, runs the SQL text as it is and
        /// returns the rows it answers as a table.
        /// </summary>
        public static DataTable RetriveData2(string _sql, string _connection)
        {
            DataTable dtTable = new DataTable();
            using (SqlConnection sqlConnection = new SqlConnection(_connection))
            using (SqlDataAdapter sqlAdapter = new SqlDataAdapter(_sql, sqlConnection))
            {
                sqlConnection.Open();
                sqlAdapter.Fill(dtTable);
            }
            return dtTable;
        }
    }
}
