/*
 * Builds MySQL statement text by joining the table name and the clause fragments the caller gives,
 * exactly as written, and runs commands and adapters against a connection named in the
 * configuration file. A common read path is GetCommand(Select(...)), then GetAdapter, then Fill. A
 * common write path is GetCommand(Insert/Update/Delete(...)), then ExecuteNonQuery.
 * ConnectionString must be set before GetConnection or GetCommand is called. All state is static
 * and shared across the process: the connection-string name and the two completion events.
 */
using System.Configuration;
using MySql.Data.MySqlClient;
using System.Data;
using System.Web;

using Studio.Text;

namespace Studio.Data.MySql
{
    public class DataManager
    {

        #region Delegates and Events
        /// <summary>
        /// Handlers get the adapter and the row count that Fill returned. They run only when Fill
        /// did not throw, and before the adapter is disposed.
        /// </summary>
        public delegate void FillEndHandler(MySqlDataAdapter adapter, int result);
        private static event FillEndHandler __OnFillEnd;
        public static event FillEndHandler FillEnd
        {
            add { __OnFillEnd += value; }
            remove { __OnFillEnd -= value; }
        }

        /// <summary>
        /// Handlers get the command and the affected-row count. They run only when execution
        /// succeeded, while the connection is still open and before the command is disposed.
        /// </summary>
        public delegate void ExecuteNonQueryEndHandler(MySqlCommand command, int result);
        private static event ExecuteNonQueryEndHandler __OnQueryEnd;
        public static event ExecuteNonQueryEndHandler ExecuteNonQueryEnd
        {
            add { __OnQueryEnd += value; }
            remove { __OnQueryEnd -= value; }
        }
        #endregion

        #region Public Static Properties
        /// <summary>
        /// Holds the name of an entry in ConfigurationManager.ConnectionStrings, not the connection
        /// text itself. GetConnection looks the real string up under this name.
        /// </summary>
        public static string ConnectionString { get; set; }
        #endregion

        #region Generate SQL Query
        /// <summary>
        /// Tworzy zapytanie select
        /// </summary>
        public static string Select(string tableName, string columns) {
            // Each shorter overload passes the next one an empty string for where, order and
            // group, and 0 for count and offset. The empty and 0 values make the full overload
            // leave those clauses out.
            return Select(tableName, columns, string.Empty);
        }

        public static string Select(string tableName, string columns, string where) { 
            return Select(tableName, columns, where, string.Empty);
        }

        public static string Select(string tableName, string columns, string where, string order) {
            return Select(tableName, columns, where, order, 0);
        }

        public static string Select(string tableName, string columns, string where, string order, uint count) {
            return Select(tableName, columns, where, order, count, 0);
        }

        public static string Select(string tableName, string columns, string where, string order, uint count, uint offset) {
            return Select(tableName, columns, where, order, count, offset, string.Empty);
        }

        /// <summary>
        /// Clauses are added in the order MySQL needs: WHERE, GROUP BY, ORDER BY, LIMIT. A null or
        /// empty fragment is left out. For example, Select("t", "a,b", "a&gt;1", "b", 10, 20) gives
        /// "SELECT a,b FROM t WHERE a&gt;1 ORDER BY b LIMIT 20,10".
        /// </summary>
        public static string Select(string tableName, string columns, string where, string order, uint count, uint offset, string group) {
            string returned = "SELECT " + columns + " FROM " + tableName;

            if (string.IsNullOrEmpty(where) == false)
                returned += " WHERE " + where;

            if (string.IsNullOrEmpty(group) == false)
                returned += " GROUP BY " + group;

            if (string.IsNullOrEmpty(order) == false)
                returned += " ORDER BY " + order;

            string limit = string.Empty;
            // MySQL's "offset,count" form is used only when both values are above 0. count 10 with
            // offset 0 gives "LIMIT 10". With count 0 there is no LIMIT at all, and any offset is
            // ignored.
            if (count > 0 && offset > 0)
                limit = offset.ToString() + "," + count.ToString();
            else if (count > 0)
                limit = count.ToString();

            if (string.IsNullOrEmpty(limit) == false)
                returned += " LIMIT " + limit;

            return returned;
        }

        /// <summary>
        /// Szybkie generowanie kwerendy dla wszystkich kolumn danych spełniających parametry
        /// </summary>
        public static string Query(string tableName) {
            return Query(tableName, string.Empty);
        }

        public static string Query(string tableName, string where) {
            return Query(tableName, where, string.Empty);
        }

        public static string Query(string tableName, string where, string order) {
            return Query(tableName, where, order, 0);
        }

        public static string Query(string tableName, string where, string order, uint count) {
            return Query(tableName, where, order, count, 0);
        }

        public static string Query(string tableName, string where, string order, uint count, uint offset) {
            return Query(tableName, where, order, count, offset, string.Empty);
        }

        public static string Query(string tableName, string where, string order, uint count, uint offset, string group) {
            // Same as Select with every column ("*").
            return Select(tableName, "*", where, order, count, offset, group);
        }

        /// <summary>
        /// Tworzy zapytanie insert
        /// </summary>
        /// <param name="tableName">Nazwa tabeli</param>
        /// <param name="columnNames">Nazwa kolumn</param>
        /// <param name="columnValues">Wartości do zapisu</param>
        public static string Insert(string tableName, string columnNames, string columnValues) {
            string returned = "INSERT INTO " + tableName;

            // The column list and the VALUES list are added only when both are non-empty.
            // Otherwise the result is just "INSERT INTO table".
            if (string.IsNullOrEmpty(columnNames) == false &&  string.IsNullOrEmpty(columnValues) == false) {
                returned += " (" + columnNames + ")";
                returned += " VALUES (" + columnValues + ")";
            }

            return returned;
        }

        /// <summary>
        /// Tworzy zapytanie update
        /// </summary>
        public static string Update(string tableName, string values) {
            return Update(tableName, values, string.Empty);
        }

        public static string Update(string tableName, string values, string where)
        {
            // values is the SET list as written, for example "a=1, b='x'". With no where, the
            // statement applies to every row of the table.
            string returned = "UPDATE " + tableName + " SET " + values;

            if (string.IsNullOrEmpty(where) == false)
                returned += " WHERE " + where;

            return returned;
        }

        /// <summary>
        /// Tworzy zapytanie delete
        /// </summary>
        /// <param name="tableName">Nazwa tabeli</param>
        /// <param name="where">Warunek usuwania</param>
        public static string Delete(string tableName, string where) {
            // With an empty or null where, the statement deletes every row of the table.
            string returned = "DELETE FROM " + tableName;

            if (string.IsNullOrEmpty(where) == false)
                returned += " WHERE " + where;

            return returned;
        }
        #endregion

        #region Methods

        public static int ExecuteNonQuery(MySqlCommand command) {
            // By default the command is disposed afterwards, and its connection is opened here and
            // closed here.
            return ExecuteNonQuery(command, true, true);
        }

        public static int ExecuteNonQuery(MySqlCommand command, bool disposeComand)
        {
            return ExecuteNonQuery(command, disposeComand, true);
        }

        /// <summary>
        /// With openConnection false the connection must already be open, for example from
        /// GetCommand(sql, true, ...), and the caller must close it. Any commit or rollback of its
        /// transaction is also up to the caller. The result is the count that
        /// MySqlCommand.ExecuteNonQuery reports, and errors are passed on to the caller.
        /// </summary>
        public static int ExecuteNonQuery(MySqlCommand command, bool disposeComand, bool openConnection) 
        {
            int returned = -1;

            if (openConnection == true)
                command.Connection.Open();

            try {
                returned = command.ExecuteNonQuery();

                // Wywołanie eventu
                if (StringManipulation.IsSet(__OnQueryEnd))
                    __OnQueryEnd(command, returned);
            }
            finally {
                // Closes the connection even when execution or a handler threw, but only if this
                // method opened it.
                if (openConnection == true)
                    command.Connection.Close();

                // Once disposed the command cannot be used again. Pass false to keep using it
                // after this call.
                if (disposeComand == true){
                      command.Dispose();
                      command = null;
                }
            }

            return returned;
        }


        /// <summary>
        /// These overloads dispose the adapter after filling it.
        /// </summary>
        public static int Fill(MySqlDataAdapter adapter, DataTable datatable) {
            return Fill(adapter, datatable, true);
        }

        public static int Fill(MySqlDataAdapter adapter, DataSet dataset) {
            return Fill(adapter, dataset, true);
        }

        /// <summary>
        /// DbDataAdapter.Fill opens the select command's connection if it is closed and closes it
        /// again afterwards, so no explicit Open is needed here. The result is the number of rows
        /// added to the table.
        /// </summary>
        public static int Fill(MySqlDataAdapter adapter, DataTable datatable, bool disposeAdapter)
        {
            int returned = -1;

            try {
                returned = adapter.Fill(datatable);

                // Wywołanie eventu
                if (StringManipulation.IsSet(__OnFillEnd))
                    __OnFillEnd(adapter, returned);
            }
            finally {
                // destroy adapter
                if (disposeAdapter == true)
                {
                    // Runs even when Fill or an event handler threw, so the adapter is released
                    // either way.
                    adapter.Dispose();
                    adapter = null;
                }
            }

            return returned;
        }

        /// <summary>
        /// Same steps as the DataTable overload, but fills a DataSet. The count comes from
        /// Fill(DataSet).
        /// </summary>
        public static int Fill(MySqlDataAdapter adapter, DataSet dataset, bool disposeAdapter) {
            int returned = -1;

            try {
                returned = adapter.Fill(dataset);

                // Wywołanie eventu
                if (StringManipulation.IsSet(__OnFillEnd))
                    __OnFillEnd(adapter, returned);
            }
            finally {
                // destroy adapter
                if (disposeAdapter == true){
                    adapter.Dispose();
                    adapter = null;
                }
            }

            return returned;
        }

        #endregion

        #region Get objects
        /// <summary>
        /// The command becomes only the SelectCommand. No insert, update or delete commands are set
        /// on the adapter.
        /// </summary>
        public static MySqlDataAdapter GetAdapter(MySqlCommand selectCommand) {
            MySqlDataAdapter returned = new MySqlDataAdapter();
            returned.SelectCommand = selectCommand;

            return returned;
        }

        public static MySqlCommand GetCommand(string sql) {
            // Leaves the connection closed. That suits ExecuteNonQuery's default, which opens the
            // connection itself, and Fill, which does too.
            return GetCommand(sql, false, false);
        }

        /// <summary>
        /// startTransaction takes effect only when openConnection is true, because a transaction
        /// needs an open connection. The ReadCommitted transaction is left in command.Transaction
        /// for the caller to commit or roll back.
        /// </summary>
        public static MySqlCommand GetCommand(string sql, bool openConnection, bool startTransaction) {
            MySqlCommand returned = new MySqlCommand();
            returned.CommandText = sql;
            returned.Connection = GetConnection();

            if (openConnection == true) {
                returned.Connection.Open();

                // Transaction
                if (startTransaction)
                    returned.Transaction = returned.Connection.BeginTransaction(System.Data.IsolationLevel.ReadCommitted);
            }

            return returned;
        }

        public static MySqlConnection GetConnection() {
            // The indexer returns null when no entry has that name, so reading .ConnectionString
            // then throws a NullReferenceException. Each call returns a new connection that has
            // not been opened.
            string connection = ConfigurationManager.ConnectionStrings[DataManager.ConnectionString].ConnectionString;
            MySqlConnection returned = new MySqlConnection(connection);
            return returned;
        }
        #endregion

    }
}
