/*
 * Runs queries and scalar commands against an Access database over OLE DB, as the Access branch of
 * RequireDB that DBClassFactory picks. The constructor builds one connection string from the
 * application settings. Each method then opens its own connection with that string, runs one
 * statement and releases the connection, so only the string is shared between calls. Any failure
 * reaches the caller as an ApplicationException carrying the original message text.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data;
using System.Data.OleDb;
using System.Configuration;

namespace DataBaseEngine
{
    /// <summary>
    /// Read Access data
    /// </summary>
    public class ConnectAccessDB : RequireDB
    {
        private string connectionString;
        
        /// <summary>
        /// Class Constructor produce sets the necessary connection data
        /// </summary>
        public ConnectAccessDB()
        {
            connectionString = "Provider=Microsoft.Jet.OLEDB.4.0;";
            // Credentials are added only when both the user and password settings are non-empty;
            // if just one of them is set, neither is written.
            if ((!String.IsNullOrEmpty(ConfigurationManager.AppSettings["user"])) &&
                (!String.IsNullOrEmpty(ConfigurationManager.AppSettings["password"])))
            {
                connectionString += "User ID=" + ConfigurationManager.AppSettings["user"] + ";";
                connectionString += "Password=" + ConfigurationManager.AppSettings["password"] + ";";
            }

            if (!String.IsNullOrEmpty(ConfigurationManager.AppSettings["catalog"]))
            {
                connectionString += "Data Source=" + ConfigurationManager.AppSettings["catalog"] + ";";
            }
            connectionString += "Persist Security Info=True";
        }

        /// <summary>
        /// Runs the inherited TableName as the select text, which RequireDB.GetField and GetTable
        /// pass here when TableName contains SELECT, then trims the result to the requested
        /// columns.
        /// </summary>
        public override DataSet RunSQLAndGetFields(string fields)
        {
            using (OleDbConnection cnn = new OleDbConnection(connectionString))                
            using (OleDbDataAdapter adapter = new OleDbDataAdapter(this.TableName, cnn))
                {                    
                    DataSet data = new DataSet();
                    try
                    {
                        cnn.Open();
                        // The filled table is named First and is the only table, so Tables[0]
                        // below refers to it.
                        adapter.Fill(data, "First");

                        if (!String.IsNullOrEmpty(fields))
                        {
                            // We should return the only those fields which
                            // are control binding fields but they hasn't Alias field
                            DataTable copy = data.Tables[0].Clone();
                            // The loop reads the clone's columns so that columns can be removed
                            // from the real table without changing the collection being looped
                            // over. Names must match whole and with the same case: with fields
                            // "Name,Age" and columns Id, Name, Age, only Id is removed, but "Name,
                            // Age" also removes Age, because the split piece is " Age".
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
                        // Only the message of the original exception is carried into the
                        // ApplicationException; the original exception is not attached as an inner
                        // exception.
                        throw new ApplicationException("Error in Access query: " + ex.Message +
                            "\n Data: " + ex.Data);
                    }
                    finally
                    {
                        // Both this Close and the Dispose from the using block release the
                        // connection; closing a connection that is already closed does nothing.
                        cnn.Close();
                    }
                }
        }

        public override DataSet RunSQLQuery(string sql)
        {
            using (OleDbConnection cnn = new OleDbConnection(connectionString))
            {
                DataSet data = new DataSet();
                using (OleDbDataAdapter adapter = new OleDbDataAdapter(sql, cnn))
                {
                    try
                    {
                        // Fill opens the closed connection itself and closes it when done, so no
                        // Open call is needed; the result table gets the default name Table.
                        adapter.Fill(data);
                        return data;
                    }
                    catch (Exception ex)
                    {
                        throw new ApplicationException("Error in Access query: " + ex.Message +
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
            using (OleDbConnection cnn = new OleDbConnection(connectionString))
            using (OleDbCommand command = new OleDbCommand(sql, cnn))
            {
                try
                {
                    command.Connection.Open();
                    // ExecuteScalar returns the first column of the first row, or null when the
                    // statement returns no rows, as an UPDATE does.
                    return command.ExecuteScalar();
                }
                catch (Exception ex)
                {
                    throw new ApplicationException("Error in Access query: " + ex.Message +
                        "\n Data: " + ex.Data);
                }
                finally
                {
                    cnn.Close();
                }
            }
        }
    }
}
