using System;
using System.Collections.Generic;
using System.Linq;
using System.Data;
using System.Web;

namespace DataBaseEngine
{
    /// <summary>
    /// Base class for the Access and SQL Server readers. TableName holds either a table name or a
    /// full SELECT, and the helpers pick a query path by testing for the uppercase text "SELECT".
    /// </summary>
    public abstract class RequireDB
    {
        /// <summary>
        /// Table name for connection to DataBase. It could be 
        /// as SQL-statement either the Table name
        /// </summary>
        private string tableName;
        public string TableName
        {
            get { return tableName; }
            set { tableName = value; }
        }

        /// <summary>
        /// Current row position. At moment is 0
        /// </summary>
        private int currentRow;
        public int CurrentRow
        {
            get { return currentRow; }
            set { currentRow = value; }
        }

        /// <summary>
        /// Implement DataBase query
        /// </summary>
        /// <param name="fields">List of necessary fields. Can be empty</param>
        /// <returns>Query result</returns>
        public abstract DataSet RunSQLAndGetFields(string fields);

        /// <summary>
        /// Implement DataBase query
        /// </summary>
        /// <param name="sql">Some SQL-statement string</param>
        /// <returns>Query result</returns>
        public abstract DataSet RunSQLQuery(string sql);

        /// <summary>
        /// Implement DataBase SQL with command
        /// </summary>
        /// <param name="sql">Some SQL-command</param>
        /// <returns>Query result</returns>
        public abstract object RunSQLCommand(string sql);

        /// <summary>
        /// It returns the query data by using table name
        /// and current record number
        /// </summary>
        /// <param name="field_name">Name of field that need to return</param>
        /// <returns>Return field value</returns>
        public object GetField(string field_name)
        {
            // You need to set table name in property TableName
            if (String.IsNullOrEmpty(TableName)) return "Unbound";

            DataSet data = null;
            // The test is case-sensitive: "select a from t" takes the else branch and becomes
            // "SELECT f FROM select a from t".
            if (TableName.Contains("SELECT"))
            {
                // The SELECT stored in TableName is run whole and then trimmed to the requested
                // columns.
                data = RunSQLAndGetFields(field_name);
            }
            else
            {
                data = RunSQLQuery("SELECT " + field_name + " FROM " + TableName);
            }

            // Query result data
            object result = null;
            // Returns null when there are no rows. CurrentRow must be below Rows.Count, or the
            // indexer throws. Only column 0 is read.
            if (data.Tables[0].Rows.Count > 0)
            {
                DataRow row = data.Tables[0].Rows[CurrentRow];
                result = row[0];
            }

            return result;
        }

        /// <summary>
        /// Returns the column captions, each followed by ';', for example "Id;Name;". Returns
        /// "Unbound" when sql has no SELECT and TableName is empty.
        /// </summary>
        public string GetFieldList(string sql)
        {
            if (!sql.Contains("SELECT"))
            {
                if (String.IsNullOrEmpty(TableName)) return "Unbound";
                sql = "SELECT * FROM " + TableName;
            }
            DataSet data = RunSQLQuery(sql);

            int count = data.Tables[0].Columns.Count;

            string result = "";

            for (int i = 0; i < count; i++)
            {
                result += data.Tables[0].Columns[i].Caption + ";";
            }

            return result;
        }

        /// <summary>
        /// Returns the last column of each row, each followed by ';'. For example, rows (1,"A") and
        /// (2,"B") give "A;B;". Backticks are stripped only from full statements.
        /// </summary>
        public string GetTableOrQuery(string tableorquery)
        {
            if (!tableorquery.Contains("SELECT"))
            {
                tableorquery = "SELECT * FROM " + tableorquery;
            }
            else
            {
                tableorquery = tableorquery.Replace("`", "");
            }

            DataSet data = RunSQLQuery(tableorquery);

            int count = data.Tables[0].Rows.Count;

            string result = "";

            for (int i = 0; i < count; i++)
            {
                DataRow row = data.Tables[0].Rows[i];
                result += row[data.Tables[0].Columns.Count - 1].ToString() + ";";
            }

            return result;
        }

        /// <summary>
        /// Returns a DataTable, or the string "Unbound" when TableName is empty, hence the object
        /// return type.
        /// </summary>
        public object GetTable(string fields)
        {
            // You need to set table name in property TableName
            if (String.IsNullOrEmpty(TableName)) return "Unbound";

            DataSet data = null;
            if (TableName.Contains("SELECT"))
            {
                data = RunSQLAndGetFields(fields);
            }
            else
            {
                data = RunSQLQuery("SELECT " + fields + " FROM " + TableName);
            }

            // Query result data
            return data.Tables[0];
        }

    }
}
