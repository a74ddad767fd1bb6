/*
 * Extends the MySQL profile provider with a column mode, in which each profile property is stored
 * in its own column of my_aspnet_Profiles with one row per user. Initialize picks the mode and
 * keeps the connection string and an Application object for column mode. The get and set overrides
 * defer to the base class in mysql mode. Otherwise they read the user's row or upsert it, and
 * CreateOrFetchUserId supplies the user id.
 */
using MySql.Data.MySqlClient;
using MySql.Web.General;
using MySql.Web.Properties;
using System;
using System.Collections.Specialized;
using System.Configuration;
using System.Configuration.Provider;
using System.Data;
using System.Text;
using System.Web.Hosting;
namespace Studio.Web.Profile
{
    /// <summary>
    /// mysql keeps the base provider's storage, and column maps each property to a table column.
    /// </summary>
    public enum MySQLProfileProviderMode
    {
        mysql = 0,
        column
    }
    public class MySQLProfileProvider6220 : MySql.Web.Profile.MySQLProfileProvider
    {
        private MySQLProfileProviderMode __mode;
        private string connectionString;
        private Application app;
        public override void Initialize(string name, NameValueCollection config)
        {
            if (config == null)
                throw new ArgumentNullException("config");
            // A missing or empty mode becomes mysql and is written back into config before the
            // base class sees it. Any other value must match an enum name exactly, or Enum.Parse
            // throws before base initialization.
            if (string.IsNullOrEmpty(config["mode"])) {
                // default to mysql mode when config element "mode" is missing
                config.Remove("mode");
                config.Add("mode", MySQLProfileProviderMode.mysql.ToString());
                this.__mode = MySQLProfileProviderMode.mysql;
            } else {
                this.__mode = (MySQLProfileProviderMode)Enum.Parse(typeof(MySQLProfileProviderMode), config["mode"].ToString());
            }
            if (name == null || name.Length == 0)
                name = "MySQLProfileProvider";
            if (string.IsNullOrEmpty(config["description"])) {
                config.Remove("description");
                config.Add("description", "MySQL Profile provider");
            }
            base.Initialize(name, config);


            try {
                string appName = string.Empty;
                if (string.IsNullOrEmpty(config["applicationName"]))
                    appName = HostingEnvironment.ApplicationVirtualPath;
                else
                    appName = config["applicationName"];
                this.connectionString = string.Empty;
                // Find the connection string
                ConnectionStringSettings settings = ConfigurationManager.ConnectionStrings[config["connectionStringName"]];
                // Without a usable connection string Initialize returns early, leaving
                // connectionString empty and app null. Column-mode reads and writes need both.
                if (settings != null)
                    this.connectionString = settings.ConnectionString.Trim();
                // abort initialization if connection string is not found.
                if (string.IsNullOrEmpty(this.connectionString))
                    return;

                app = new MySql.Web.General.Application(appName, Description);
            } catch (Exception ex) {
                throw new ProviderException(Resources.ErrorInitProfileProvider, ex);
            }
        }

        public override SettingsPropertyValueCollection GetPropertyValues(SettingsContext context, SettingsPropertyCollection collection)
        {
            if (this.__mode == MySQLProfileProviderMode.mysql) {
                return base.GetPropertyValues(context, collection);
            }
            SettingsPropertyValueCollection svc = new SettingsPropertyValueCollection();
            if (collection.Count < 1) {
                return svc;
            }
            string username = (string)context["UserName"];
            foreach (SettingsProperty prop in collection) {
                // Primitives and strings are marked for string serialization, and every other type
                // for XML.
                if (prop.PropertyType.IsPrimitive || prop.PropertyType == typeof(string))
                    prop.SerializeAs = SettingsSerializeAs.String;
                else
                    prop.SerializeAs = SettingsSerializeAs.Xml;
                // Every requested property first gets a value holding its default. Properties
                // without a stored column, and requests with no user name, therefore still come
                // back with defaults.
                svc.Add(new SettingsPropertyValue(prop));
            }
            if (string.IsNullOrEmpty(username))
                return svc;
            try {
                using (MySqlConnection connection = new MySqlConnection(this.connectionString)) {
                    connection.Open();

                    // SELECT * returns profile columns joined with user columns, and only the
                    // first row is read. A column name matching no requested property gives a null
                    // lookup and is skipped.
                    MySqlCommand command = new MySqlCommand(@"SELECT * FROM my_aspnet_Profiles p
                    JOIN my_aspnet_Users u ON u.id = p.userId
                    WHERE u.applicationId = @appId AND u.name = @name", connection);
                    command.Parameters.AddWithValue("@appId", this.app.FetchId(connection));
                    command.Parameters.AddWithValue("@name", username);
                    MySqlDataAdapter adapter = new MySqlDataAdapter(command);
                    DataTable dt = new DataTable();
                    adapter.Fill(dt);
                    if (dt.Rows.Count > 0) {
                        DataRow row = dt.Rows[0];
                        foreach (DataColumn column in dt.Columns) {
                            string name = column.ColumnName;
                            if (name == "userId")
                                continue;
                            // Column names store dots as underscores, so column Address_City fills
                            // property Address.City.
                            string propName = name.Replace("_", ".");
                            SettingsPropertyValue val = svc[propName];
                            // A column that was never saved keeps the property's default.
                            if (val != null && row[name] != DBNull.Value) {
                                // The raw database value becomes both the live and the serialized
                                // value, with no deserialization applied.
                                val.PropertyValue = row[name];
                                val.SerializedValue = row[name];
                            }
                        }
                    }
                }
            } catch (Exception ex) {
                throw new ProviderException(Resources.UnableToRetrieveProfileData, ex);
            }
            return svc;
        }

        public override void SetPropertyValues(SettingsContext context, SettingsPropertyValueCollection collection)
        {
            if (this.__mode == MySQLProfileProviderMode.mysql) {
                base.SetPropertyValues(context, collection);
                return;
            }
            // In column mode nothing is written without a user name or with an empty collection.
            bool authenticated = (bool)context["IsAuthenticated"];
            string username = (string)context["UserName"];
            if (string.IsNullOrEmpty(username))
                return;
            if (collection.Count < 1)
                return;
            int count = 0;
            StringBuilder colNames = new StringBuilder();
            StringBuilder paramNames = new StringBuilder();
            StringBuilder onDuplicateSetOptions = new StringBuilder();
            MySqlCommand command = new MySqlCommand();
            command.Parameters.Clear();
            colNames.Append("userId");
            paramNames.Append("@userId");
            foreach (SettingsPropertyValue value in collection) {
                // Properties still at an untouched default are left out of the write. So are
                // properties not marked AllowAnonymous when the user is unauthenticated.
                if (value.UsingDefaultValue == true && value.IsDirty == false)
                    continue;
                if (value.Property.Attributes["AllowAnonymous"].Equals(false) && !authenticated)
                    continue;
                // userId is skipped because it is already the first column and parameter of the
                // insert.
                if (value.Name == "userId") continue;
                object val = value.SerializedValue;
                // Only values serialized to a string are written, and other serialized forms are
                // passed over. count numbers the written columns, giving parameters @p1, @p2 and
                // so on.
                if (val is string) {
                    count++;
                    string name = value.Name.Replace(".", "_");
                    // Backticks inside the name are doubled so the identifier stays quoted.
                    string column = "`" + name.Replace("`", "``") + "`";
                    string paramName = "@p" + count;
                    if (count > 1) {
                        onDuplicateSetOptions.Append(", ");
                    }
                    onDuplicateSetOptions.Append(column + "=VALUES(" + column + ")");
                    colNames.Append(", ");
                    colNames.Append(column);
                    paramNames.Append(", ");
                    paramNames.Append(paramName);
                    command.Parameters.AddWithValue(paramName, val);
                }
            }
            if (count < 1) return;
            // For properties Theme and Address.City this builds INSERT INTO my_aspnet_Profiles
            // (userId, `Theme`, `Address_City`) VALUES (@userId, @p1, @p2) ON DUPLICATE KEY UPDATE
            // `Theme`=VALUES(`Theme`), `Address_City`=VALUES(`Address_City`).
            StringBuilder query = new StringBuilder();
            query.Append("INSERT INTO my_aspnet_Profiles ");
            query.Append("(");
            query.Append(colNames.ToString());
            query.Append(")");
            query.Append(" VALUES ");
            query.Append("(");
            query.Append(paramNames.ToString());
            query.Append(")");
            query.Append(" ON DUPLICATE KEY UPDATE ");
            query.Append(onDuplicateSetOptions.ToString());

            string sql = query.ToString();
            MySqlTransaction transaction = null;
            using (MySqlConnection connection = new MySqlConnection(this.connectionString)) {
                try {
                    connection.Open();
                    transaction = connection.BeginTransaction();
                    // @userId is added only after this, since the user id is known only once the
                    // connection is open and the transaction has begun.
                    int userId = CreateOrFetchUserId(connection, username, this.app.EnsureId(connection), authenticated);
                    command.CommandText = sql;
                    command.Connection = connection;
                    command.Parameters.AddWithValue("@userId", userId);
                    count = command.ExecuteNonQuery();
                    // Zero affected rows counts as a failure, which rolls the transaction back and
                    // surfaces as a ProviderException.
                    if (count == 0) {
                        throw new Exception(Resources.ProfileUpdateFailed);
                    }
                    transaction.Commit();
                } catch (Exception ex) {
                    if (transaction != null)
                        transaction.Rollback();
                    throw new ProviderException(Resources.ProfileUpdateFailed, ex);
                }
            }
        }

        /// <summary>
        /// Returns the id of the named user in the given application, inserting the user first if
        /// absent.
        /// </summary>
        internal static int CreateOrFetchUserId(MySqlConnection connection, string username, int applicationId, bool authenticated)
        {
            MySqlCommand command = new MySqlCommand(@"SELECT id FROM my_aspnet_Users
                WHERE applicationId = @appId AND name = @name", connection);
            command.Parameters.AddWithValue("@appId", applicationId);
            command.Parameters.AddWithValue("@name", username);

            object id = command.ExecuteScalar();
            // ExecuteScalar yields null when no row matches. A found id is unboxed directly, so
            // the column must hold an int.
            if (id != null)
                return (int)id;

            // He ain't there, so we create him
            command.CommandText = @"INSERT INTO my_aspnet_Users VALUES 
                (NULL, @appId, @name, @isAnon, Now())";
            // The INSERT lists no columns, so its values follow the table's column order: NULL for
            // the generated id, application id, name, the anonymous flag (the inverse of
            // authenticated) and the current time.
            command.Parameters.AddWithValue("@isAnon", !authenticated);
            int count = command.ExecuteNonQuery();
            if (count != 1)
                throw new ProviderException(Resources.UnableToCreateUser);

            // now we go fetch him
            command.CommandText = "SELECT LAST_INSERT_ID()";
            // LAST_INSERT_ID is per connection, so it returns the id made by the insert above.
            // Convert.ToInt32 narrows whatever numeric type comes back.
            return Convert.ToInt32(command.ExecuteScalar());
        }
    }
}
