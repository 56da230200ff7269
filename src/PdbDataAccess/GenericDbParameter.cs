/*
 * Creates provider-specific parameters behind the DbParameter base type, choosing OLE DB or SQL
 * Server from DbProperties.Class like the other factories. Overloads that take a DbType first
 * convert it through GetOleDbType or GetSqlDbType. These map six common types directly and pass
 * every other type to the provider's own conversion. Callers can therefore describe types once, in
 * provider-neutral form.
 */
#region Using

using System;
using System.Data;
using System.Data.Common;
using System.Data.OleDb;
using System.Data.SqlClient;

#endregion Using

namespace PdbDataAccess
{
    public class GenericDbParameter
    {
        #region Factory Methods

        public static DbParameter GetNewParameter()
        {
            if (DbProperties.Class == DbClass.OleDb)
            {
                return new OleDbParameter();
            }

            return new SqlParameter();
        }

        /// <summary>
        /// With only a name and a value, the provider infers the parameter type from the value's
        /// runtime type.
        /// </summary>
        public static DbParameter GetNewParameter(string name, object Value)
        {
            if (DbProperties.Class == DbClass.OleDb)
            {
                return new OleDbParameter(name, Value);
            }

            return new SqlParameter(name, Value);
        }

        public static DbParameter GetNewParameter(string name, DbType dbType)
        {
            if (DbProperties.Class == DbClass.OleDb)
            {
                // The converted provider type, not the DbType, goes to the constructor, so the
                // explicit mapping below decides how the parameter is bound.
                return new OleDbParameter(name, GetOleDbType(dbType));
            }

            return new SqlParameter(name, GetSqlDbType(dbType));
        }

        /// <summary>
        /// Size sets the maximum length for variable-length types, such as characters for strings
        /// or bytes for binary data.
        /// </summary>
        public static DbParameter GetNewParameter(string name, DbType dbType, int size)
        {
            if (DbProperties.Class == DbClass.OleDb)
            {
                return new OleDbParameter(name, GetOleDbType(dbType), size);
            }

            return new SqlParameter(name, GetSqlDbType(dbType), size);
        }

        public static DbParameter GetNewParameter(string name, DbType dbType, int size, string srcColumn)
        {
            if (DbProperties.Class == DbClass.OleDb)
            {
                return new OleDbParameter(name, GetOleDbType(dbType), size, srcColumn);
            }

            return new SqlParameter(name, GetSqlDbType(dbType), size, srcColumn);
        }

        /// <summary>
        /// Every argument is forwarded unchanged except the type, which goes through the mapping.
        /// </summary>
        public static DbParameter GetNewParameter(string parameterName, DbType dbType, int size, ParameterDirection direction, bool isNullable, byte precision, byte scale, string srcColumn, DataRowVersion srcVersion, object value)
        {
            if (DbProperties.Class == DbClass.OleDb)
            {
                return new OleDbParameter(parameterName,
                                          GetOleDbType(dbType),
                                          size,
                                          direction,
                                          isNullable,
                                          precision,
                                          scale,
                                          srcColumn,
                                          srcVersion,
                                          value);
            }

            return new SqlParameter(parameterName,
                                    GetSqlDbType(dbType),
                                    size,
                                    direction,
                                    isNullable,
                                    precision,
                                    scale,
                                    srcColumn,
                                    srcVersion,
                                    value);
        }

        /// <summary>
        /// The three xmlSchemaCollection arguments reach only the SQL Server parameter. The OLE DB
        /// constructor has no such fields, so that branch drops them. Here sourceColumnNullMapping
        /// takes the place of the previous overload's isNullable.
        /// </summary>
        public static DbParameter GetNewParameter(string parameterName, DbType dbType, int size, ParameterDirection direction, byte precision, byte scale, string sourceColumn, DataRowVersion sourceVersion, bool sourceColumnNullMapping, object value, string xmlSchemaCollectionDatabase, string xmlSchemaCollectionOwningSchema, string xmlSchemaCollectionName)
        {
            if (DbProperties.Class == DbClass.OleDb)
            {
                return new OleDbParameter(parameterName,
                                          GetOleDbType(dbType),
                                          size,
                                          direction,
                                          precision,
                                          scale,
                                          sourceColumn,
                                          sourceVersion,
                                          sourceColumnNullMapping,
                                          value);
            }

            return new SqlParameter(parameterName,
                                    GetSqlDbType(dbType),
                                    size,
                                    direction,
                                    precision,
                                    scale,
                                    sourceColumn,
                                    sourceVersion,
                                    sourceColumnNullMapping,
                                    value,
                                    xmlSchemaCollectionDatabase,
                                    xmlSchemaCollectionOwningSchema,
                                    xmlSchemaCollectionName);
        }

        #endregion Factory Methods

        #region Private Methods

        /// <summary>
        /// Strings become VarChar here but NVarChar for SQL Server, so OLE DB string parameters are
        /// bound as non-Unicode text.
        /// </summary>
        private static OleDbType GetOleDbType(DbType dbType)
        {
            if (dbType == DbType.Int32)
            {
                return OleDbType.Integer;
            }

            else if (dbType == DbType.String)
            {
                return OleDbType.VarChar;
            }
            else if (dbType == DbType.DateTime)
            {
                return OleDbType.Date;
            }
            else if (dbType == DbType.Byte)
            {
                return OleDbType.UnsignedTinyInt;
            }
            else if (dbType == DbType.Binary)
            {
                return OleDbType.Binary;
            }
            else if (dbType == DbType.Double)
            {
                return OleDbType.Double;
            }
            else
            {
                // Any other DbType goes to a throwaway parameter, whose DbType setter performs the
                // provider's standard conversion, and the resulting OleDbType is read back. For
                // example, DbType.Boolean comes back as OleDbType.Boolean.
                return new OleDbParameter { DbType = dbType }.OleDbType;
            }
        }

        /// <summary>
        /// Double maps to Float because SQL Server's float is the 8-byte type matching a .NET
        /// double. Byte maps to TinyInt, which holds 0 to 255 like a byte.
        /// </summary>
        private static SqlDbType GetSqlDbType(DbType dbType)
        {
            if (dbType == DbType.Int32)
            {
                return SqlDbType.Int;
            }
            else if (dbType == DbType.String)
            {
                return SqlDbType.NVarChar;
            }
            else if (dbType == DbType.DateTime)
            {
                return SqlDbType.DateTime;
            }
            else if (dbType == DbType.Byte)
            {
                return SqlDbType.TinyInt;
            }
            else if (dbType == DbType.Binary)
            {
                return SqlDbType.VarBinary;
            }
            else if (dbType == DbType.Double)
            {
                return SqlDbType.Float;
            }
            else
            {
                // Other types use SqlParameter's own DbType conversion; for example, DbType.Int64
                // yields SqlDbType.BigInt.
                return new SqlParameter { DbType = dbType }.SqlDbType;
            }
        }

        #endregion Private Methods
    }
}
