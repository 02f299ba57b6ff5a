/*
 * Runs queries and scalar commands against SQL Server through SqlClient, as the RequireDB branch
 * that DBClassFactory picks for both MSSQL and MSSQLDump. The constructor assembles the connection
 * string once from the application settings. Each method then creates its own connection, runs one
 * statement and releases the connection, so calls share only that string. Errors from any step
 * surface as an ApplicationException that carries the original message text.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data;
using System.Data.SqlClient;
using System.Configuration;

namespace DataBaseEngine
{
    /// <summary>
    /// Read the SQL-data
    /// </summary>
    public class ConnectSQLDB : RequireDB
    {
        /// <summary>
        /// Starts as null. Appending to null with += gives just the appended text, so whichever
        /// part is added first begins the string.
        /// </summary>
        private string connectionString;

        /// <summary>
        /// Class Constructor produce sets the necessary connection data
        /// </summary>
        public ConnectSQLDB()
        {
            // Need to set up properties in connection string
            if (!String.IsNullOrEmpty(ConfigurationManager.AppSettings["datasource"]))
            {
                connectionString += "Data Source=" + ConfigurationManager.AppSettings["datasource"] + ";";
            }
            if (!String.IsNullOrEmpty(ConfigurationManager.AppSettings["catalog"]))
            {
                connectionString += "Initial Catalog=" + ConfigurationManager.AppSettings["catalog"] + ";";
            }
            // SQL authentication is used only when both the user and password settings are set.
            // Otherwise Trusted_Connection = True selects Windows authentication, and a user or
            // password set on its own is ignored.
            if ((!String.IsNullOrEmpty(ConfigurationManager.AppSettings["user"])) &&
                (!String.IsNullOrEmpty(ConfigurationManager.AppSettings["password"])))
            {
                connectionString += "User ID=" + ConfigurationManager.AppSettings["user"] + ";";
                connectionString += "Password=" + ConfigurationManager.AppSettings["password"] + ";";
                // This is always the last part and has no trailing semicolon, which is why every
                // earlier part ends with one.
                connectionString += "Trusted_Connection = False";
            }
            else
            {
                connectionString += "Trusted_Connection = True";
            }
        }

        /// <summary>
        /// Trims the result the same way as the Access version: TableName is run as the select
        /// text, and columns not named in the comma list are dropped from the first table.
        /// </summary>
        public override DataSet RunSQLAndGetFields(string fields)
        {
            using (SqlConnection cnn = new SqlConnection(connectionString))
            using (SqlDataAdapter adapter = new SqlDataAdapter(this.TableName, cnn))
                {
                    DataSet data = new DataSet();
                    try
                    {
                        // Fill opens and closes the connection itself, so no explicit Open is
                        // needed; a single SELECT gives one table at Tables[0].
                        adapter.Fill(data);

                        if (!String.IsNullOrEmpty(fields))
                        {
                            // We should return the only those fields which
                            // are control binding fields but they hasn't Alias field
                            DataTable copy = data.Tables[0].Clone();
                            // For example, fields "Id,Name" against the columns Id, Name and Price
                            // removes only Price. The clone supplies the names so that the real
                            // table's Columns can change during the loop.
                            foreach (DataColumn column in copy.Columns)
                            {
                                if (!fields.Split(',').Contains(column.ColumnName))
                                {
                                    data.Tables[0].Columns.Remove(column.ColumnName);
                                }
                            }
                        }

                        return data;
                    }
                    catch (Exception ex)
                    {
                        // The message names SQL rather than Access, so errors from the two classes
                        // can be told apart; the original exception object is not attached.
                        throw new ApplicationException("Error in SQL query: " + ex.Message +
                            "\n Data: " + ex.Data);
                    }
                    finally
                    {
                        cnn.Close();
                    }
                }
        }

        public override DataSet RunSQLQuery(string sql)
        {
            using (SqlConnection cnn = new SqlConnection(connectionString))
            {
                DataSet data = new DataSet();
                using (SqlDataAdapter adapter = new SqlDataAdapter(sql, cnn))
                {                    
                    try
                    {
                        // Any statement text is accepted. Each result set of a batch becomes its
                        // own table, named Table, Table1 and so on.
                        adapter.Fill(data);
                        return data;
                    }
                    catch (Exception ex)
                    {
                        throw new ApplicationException("Error in SQL query: " + ex.Message +
                            "\n Data: " + ex.Data);
                    }
                    finally
                    {
                        cnn.Close();
                    }
                }
            }
        }

        public override object RunSQLCommand(string sql)
        {
            using (SqlConnection cnn = new SqlConnection(connectionString))
            using (SqlCommand command = new SqlCommand(sql, cnn))
                {                    
                    try
                    {
                        command.Connection.Open();
                        // Returns the first column of the first row, or null if no rows come back;
                        // a SQL NULL in that cell comes back as DBNull.Value.
                        return command.ExecuteScalar();
                    }
                    catch (Exception ex)
                    {
                        throw new ApplicationException("Error in SQL query: " + ex.Message +
                            "\n Data: " + ex.Data);
                    }
                    finally
                    {
                        // Closing here before the using block disposes the connection is harmless,
                        // because closing a closed connection does nothing.
                        cnn.Close();
                    }
                }
        }
    }
}
