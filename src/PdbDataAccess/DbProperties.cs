/*
 * Keeps one static, process-wide choice of database kind; unset, it reads OleDb.
 */
namespace PdbDataAccess
{
    public enum DbClass
    {
        OleDb,
        Sql
    }

    public static class DbProperties
    {
        #region Properties

        public static DbClass Class { get; set; }

        #endregion Properties
    }
}
