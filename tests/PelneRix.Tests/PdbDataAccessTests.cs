/*
 * Checks the provider-neutral data access factories with the SQL Server class selected. Each
 * factory should return the SqlClient type, DbType values should map to the matching SqlDbType,
 * and GetCommandText should put the parameter values into the command text.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using PdbDataAccess;
using Xunit;

namespace PelneRix.Tests
{
    // Only DbClass.Sql: Mono has no OleDb, and an OleDb object's finalizer would end the test process.
    public class PdbDataAccessTests
    {
        public PdbDataAccessTests()
        {
            // xUnit builds a new instance for each test, so this static setting is in place before
            // every test runs.
            DbProperties.Class = DbClass.Sql;
        }

        [Fact]
        public void EachFactoryGivesTheSqlServerType()
        {
            Assert.IsType<SqlConnection>(GenericDbConnection.GetNewConnection());
            Assert.IsType<SqlCommand>(GenericDbCommand.GetNewCommand("SELECT 1"));
            Assert.IsType<SqlCommand[]>(GenericDbCommand.GetNewCommandCollection(2));
            Assert.IsType<SqlDataAdapter>(GenericDbDataAdapter.GetNewAdapter());
            Assert.IsType<SqlParameter>(GenericDbParameter.GetNewParameter("@a", 1));
            Assert.Equal(SqlDbType.NVarChar, ((SqlParameter)GenericDbParameter.GetNewParameter("@s", DbType.String)).SqlDbType);
            // The third argument is a size, and the expected type is still Float.
            Assert.Equal(SqlDbType.Float, ((SqlParameter)GenericDbParameter.GetNewParameter("@d", DbType.Double, 8)).SqlDbType);
            Assert.Equal(SqlDbType.BigInt, ((SqlParameter)GenericDbParameter.GetNewParameter("@l", DbType.Int64)).SqlDbType);
            Assert.Equal(SqlDbType.Bit, ((SqlParameter)GenericDbParameter.GetNewParameter("@b", DbType.Boolean)).SqlDbType);
        }

        [Fact]
        public void GetCommandTextQuotesValuesAndWritesNullForNone()
        {
            var command = GenericDbCommand.GetNewCommand("UPDATE Tests SET Result = @Result, Note = @Note, Tester = @Tester WHERE Id = @Id");
            command.Parameters.Add(GenericDbParameter.GetNewParameter("@Result", "Pass"));
            command.Parameters.Add(GenericDbParameter.GetNewParameter("@Note", null));
            command.Parameters.Add(GenericDbParameter.GetNewParameter("@Tester", DBNull.Value));
            command.Parameters.Add(GenericDbParameter.GetNewParameter("@Id", 7));

            // Each @name is replaced by its value in single quotes, even the number 7, which gives
            // '7'. Both a C# null and DBNull.Value come out as the bare word NULL.
            Assert.Equal("UPDATE Tests SET Result = 'Pass', Note = NULL, Tester = NULL WHERE Id = '7'", GenericDbCommand.GetCommandText(command));
        }
    }
}
