/*
 * Creates data adapters for the provider chosen by DbProperties.Class: OLE DB for OleDb, SQL
 * Server for any other value. It matches the command and connection factories, so an adapter, its
 * select command and its connection all belong to one provider.
 */
#region Using

using System.Data.Common;
using System.Data.OleDb;
using System.Data.SqlClient;

#endregion Using

namespace PdbDataAccess
{
    public class GenericDbDataAdapter
    {
        #region Factory methods applied here

        public static DbDataAdapter GetNewAdapter()
        {
            if (DbProperties.Class == DbClass.OleDb)
            {
                return new OleDbDataAdapter();
            }

            return new SqlDataAdapter();
        }

        /// <summary>
        /// The select command is cast to the provider type. A command built while the other
        /// provider was selected throws InvalidCastException, so build it with GenericDbCommand
        /// under the same setting.
        /// </summary>
        public static DbDataAdapter GetNewAdapter(DbCommand selectCommand)
        {
            if (DbProperties.Class == DbClass.OleDb)
            {
                return new OleDbDataAdapter((OleDbCommand)selectCommand);
            }

            return new SqlDataAdapter((SqlCommand)selectCommand);
        }

        public static DbDataAdapter GetNewAdapter(string selectCommandText, DbConnection selectConnection)
        {
            if (DbProperties.Class == DbClass.OleDb)
            {
                return new OleDbDataAdapter(selectCommandText, (OleDbConnection)selectConnection);
            }

            return new SqlDataAdapter(selectCommandText, (SqlConnection)selectConnection);
        }

        /// <summary>
        /// Here the adapter receives only strings and builds its own command and connection from
        /// them.
        /// </summary>
        public static DbDataAdapter GetNewAdapter(string selectCommandText, string selectConnectionString)
        {
            if (DbProperties.Class == DbClass.OleDb)
            {
                return new OleDbDataAdapter(selectCommandText, selectConnectionString);
            }

            return new SqlDataAdapter(selectCommandText, selectConnectionString);
        }

        #endregion Factory methods applied here
    }
}
