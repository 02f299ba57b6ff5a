/*
 * Exercises the DataBaseEngine layer. DBClassFactory picks a connection class from the DBType app
 * setting, and a RequireDB connection reads fields, lists fields and values, and runs commands and
 * queries. Connect sets TableName, which may be a table name or a SELECT, and sets CurrentRow
 * before any read. The factory checks write a throwaway config file for each DBType and create the
 * connection inside Isolated.Run, so each check sees only that setting.
 */
using System;
using System.Data;
using System.IO;
using DataBaseEngine;
using Xunit;

namespace TemplateEngine.Tests
{
    // Runs against the SQL Server stand-in that the test command starts (App.config points at it).
    public class DataBaseTests
    {
        static RequireDB Connect(string table)
        {
            RequireDB db = new DBClassFactory().CreateConnection();
            db.TableName = table;
            // With CurrentRow 1 the reads below give Bob, the second of Alice, Bob and Carol, so
            // rows count from zero.
            db.CurrentRow = 1;
            return db;
        }

        static string CreateConnection(string[] arguments)
        {
            // An unusable DBType surfaces as ApplicationException. Its message is returned as the
            // result so it can be compared across the domain boundary.
            try { return new DBClassFactory().CreateConnection().GetType().Name; }
            catch (ApplicationException ex) { return ex.Message; }
        }

        static string CreateFor(string dbType)
        {
            string config = Path.GetTempFileName();
            File.WriteAllText(config, "<configuration><appSettings><add key=\"DBType\" value=\"" + dbType + "\"/></appSettings></configuration>");
            // The temporary config file is deleted even when the isolated call throws.
            try { return Isolated.Run(CreateConnection, config); }
            finally { File.Delete(config); }
        }

        [Fact]
        public void FactoryGoesByDBType()
        {
            Assert.Equal("ConnectAccessDB", CreateFor("2"));
            Assert.Equal("ConnectSQLDB", CreateFor("8"));
            Assert.Equal("ConnectSQLDB", CreateFor("MSSQLDump"));
            // A DBType of 5 maps to no connection class and yields the factory's error message.
            Assert.Equal("Set correct DBType value in Web.config file", CreateFor("5"));
        }

        [Fact]
        public void GetFieldReadsTheCurrentRow()
        {
            Assert.Equal("Bob", Connect("People").GetField("Name"));
            Assert.Equal("Bob", Connect("SELECT ID, Name FROM People").GetField("Name"));
            // A computed column comes back as Int64: Bob's age 27 doubled gives 54L.
            Assert.Equal(54L, Connect("SELECT Age, Age * 2 AS AgeTwice FROM People").GetField("AgeTwice"));
            Assert.Equal(false, Connect("People").GetField("Active"));
            // An empty TableName returns Unbound instead of throwing.
            Assert.Equal("Unbound", Connect("").GetField("Name"));
        }

        [Fact]
        public void ListsFieldsTablesAndQueries()
        {
            // Lists come back with a semicolon after every item, the last one included.
            Assert.Equal("ID;Name;Age;Active;Shift;City;Photo;", Connect("People").GetFieldList("People"));
            // A quoted SELECT and a bare table name give the same list of values from the first
            // column.
            Assert.Equal("Oslo;Paris;Rome;", Connect("People").GetTableOrQuery("SELECT `City` FROM `Cities`"));
            Assert.Equal("Oslo;Paris;Rome;", Connect("People").GetTableOrQuery("Cities"));
            // GetTable takes a comma-separated column list and returns a DataTable holding every
            // row, with Carol's age 45 at index 2.
            DataTable table = (DataTable)Connect("People").GetTable("Name,Age");
            Assert.Equal(3, table.Rows.Count);
            Assert.Equal(45L, table.Rows[2]["Age"]);
        }

        [Fact]
        public void RunsCommandsAndQueries()
        {
            RequireDB db = Connect("People");
            Assert.Equal(3L, db.RunSQLCommand("SELECT COUNT(*) FROM People"));
            Assert.IsType<byte[]>(db.RunSQLQuery("SELECT Photo FROM People").Tables[0].Rows[0][0]);
            // Query failures are wrapped in ApplicationException: the prefix comes first, and the
            // engine's own text is kept after it.
            ApplicationException error = Assert.Throws<ApplicationException>(() => db.RunSQLQuery("SELECT * FROM Nowhere"));
            Assert.StartsWith("Error in SQL query: ", error.Message);
            Assert.Contains("no such table: Nowhere", error.Message);
        }
    }
}
