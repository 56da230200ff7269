/*
 * Creates ADO.NET commands for the provider that DbProperties.Class selects: OLE DB when it is
 * OleDb, and SQL Server for any other value. Callers can then work only with DbCommand. It can
 * also render a command's text with its parameter values written in as quoted literals.
 */
#region Using

using System;
using System.Data.Common;
using System.Data.OleDb;
using System.Data.SqlClient;
using System.Text.RegularExpressions;

#endregion Using

namespace PdbDataAccess
{
    public class GenericDbCommand
    {
        #region Factory methods applied here

        public static DbCommand GetNewCommand()
        {
            if (DbProperties.Class == DbClass.OleDb)
            {
                return new OleDbCommand();
            }

            return new SqlCommand();
        }

        public static DbCommand GetNewCommand(string cmdText)
        {
            if (DbProperties.Class == DbClass.OleDb)
            {
                return new OleDbCommand(cmdText);
            }

            return new SqlCommand(cmdText);
        }

        /// <summary>
        /// The connection is cast to the provider's own type, so a connection from the other
        /// provider throws InvalidCastException. The same holds for the transaction in the next
        /// overload.
        /// </summary>
        public static DbCommand GetNewCommand(string cmdText, DbConnection connection)
        {
            if (DbProperties.Class == DbClass.OleDb)
            {
                return new OleDbCommand(cmdText, (OleDbConnection)connection);
            }

            return new SqlCommand(cmdText, (SqlConnection)connection);
        }

        public static DbCommand GetNewCommand(string commandString, DbConnection connection, DbTransaction transaction)
        {
            if (DbProperties.Class == DbClass.OleDb)
            {
                return new OleDbCommand(commandString, (OleDbConnection)connection, (OleDbTransaction)transaction);
            }

            return new SqlCommand(commandString, (SqlConnection)connection, (SqlTransaction)transaction);
        }

        /// <summary>
        /// Returns an array of nulls typed by provider. Because of array covariance, storing a
        /// command of the other provider in it throws ArrayTypeMismatchException.
        /// </summary>
        public static DbCommand[] GetNewCommandCollection(int size)
        {
            if (DbProperties.Class == DbClass.OleDb)
            {
                return new OleDbCommand[size];
            }
            else
            {
                return new SqlCommand[size];
            }
        }

        #endregion Factory methods applied here

        public static string GetCommandText(DbCommand command)
        {
            string commandText = command.CommandText;

            for (int i = 0; i < command.Parameters.Count; i++)
            {
                string name = Regex.Escape(command.Parameters[i].ParameterName) + @"(?!\w)";   // not the start of a longer name
                if (command.Parameters[i].Value != null && !(command.Parameters[i].Value is DBNull))
                {
                    string value = "'" + command.Parameters[i].Value.ToString().Replace("'", "''") + "'";
                    // A lambda replacement copies a '$' in the value as is, instead of reading it
                    // as a substitution pattern.
                    commandText = Regex.Replace(commandText, name, match => value);
                }
                else
                {
                    commandText = Regex.Replace(commandText, name, "NULL");
                }
            }

            return commandText;
        }
    }
}
