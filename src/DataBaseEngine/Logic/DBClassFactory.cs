/*
 * Maps the DBType application setting to a RequireDB implementation: the Access class for
 * AccessDAO and the SQL Server class for both MSSQL and MSSQLDump.
 */
using System;
using System.Configuration;

namespace DataBaseEngine
{
    public enum DBTypes
    {
        AccessDAO = 2,
        MSSQL = 8,
        MSSQLDump = 9
    };

    public class DBClassFactory
    {
        public RequireDB CreateConnection()
        {
            // Enum.Parse accepts a name or a number, so "MSSQL" and "8" both give ConnectSQLDB; an
            // undefined number such as "5" still parses but falls to the default case.
            DBTypes result = (DBTypes)Enum.Parse(typeof(DBTypes), ConfigurationManager.AppSettings["DBType"]);
            switch (result)
            {
                case DBTypes.AccessDAO:
                    return new ConnectAccessDB();
                case DBTypes.MSSQL:
                case DBTypes.MSSQLDump:
                    return new ConnectSQLDB();
                default:
                    throw new ApplicationException("Set correct DBType value in Web.config file");
            }
        }
    }
}
