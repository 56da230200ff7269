/*
 * Creates connections for the provider chosen by DbProperties.Class: OLE DB when it is OleDb, SQL
 * Server otherwise. It also supplies a default connection string for each provider. The setting is
 * read on every call, so changing it affects only later calls.
 */
#region Using

using System.Data.Common;
using System.Data.OleDb;
using System.Data.SqlClient;

#endregion Using

namespace PdbDataAccess
{
    public class GenericDbConnection
    {
        #region Factory methods applied here

        public static DbConnection GetNewConnection()
        {
            if (DbProperties.Class == DbClass.OleDb)
            {
                return new OleDbConnection();
            }

            return new SqlConnection();
        }

        public static DbConnection GetNewConnection(string ConnectionString)
        {
            if (DbProperties.Class == DbClass.OleDb)
            {
                return new OleDbConnection(ConnectionString);
            }

            return new SqlConnection(ConnectionString);
        }

        /// <summary>
        /// Neither returned string names a data source.
        /// </summary>
        public static string GetDefaultConnectionString()
        {
            if (DbProperties.Class == DbClass.OleDb)
            {
                return "Provider=Microsoft.Jet.OLEDB.4.0;Persist Security Info=False;Jet OLEDB:Database Password=YOUR_PASSWORD;";
            }
            else
            {
                return "Persist Security Info=True;User ID=powerdb;Password=YOUR_PASSWORD";
            }
        }

        #endregion Factory methods applied here
    }
}
