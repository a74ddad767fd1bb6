using System;
using System.Data;
using System.Configuration;
using System.Configuration.Provider;
using System.Collections.Specialized;
using System.Data.SqlClient;
using System.Web;
using System.Web.Configuration;
using System.Web.Hosting;
using System.Web.Security;
using System.Web.Profile;
using System.Web.Util;
using System.Text;
using MySql.Data.MySqlClient;
using MySql.Web.Properties;
using MySql.Web.General;

using Studio.Web.Profile;


namespace Studio.Web.Profile
{
  public class MySQLProfileProvider : MySql.Web.Profile.MySQLProfileProvider
  {
    private MySQLProfileProviderMode __mode;
    private string connectionString;
    private Application app;


    public override void Initialize(string name, NameValueCollection config)
    {
      // verify that we were passed config
      if (config == null)
        throw new ArgumentNullException("config");

      if (String.IsNullOrEmpty(config["mode"]))
      {
        config.Remove("mode");
        config.Add("mode", MySQLProfileProviderMode.mysql.ToString());
        __mode = MySQLProfileProviderMode.mysql;
      } else {
        // Enum.Parse is case-sensitive and throws for an unknown mode. That happens before the
        // try, so it is not wrapped in a ProviderException.
        __mode = (MySQLProfileProviderMode) Enum.Parse(MySQLProfileProviderMode.column.GetType(), config["mode"].ToString());
      }

      // Assign the provider a default name if it doesn't have one
      if (name == null || name.Length == 0)
        name = "MySQLProfileProvider";

      if (String.IsNullOrEmpty(config["description"]))
      {
        config.Remove("description");
        config.Add("description", "MySQL Profile provider");
      }

      base.Initialize(name, config);

      try
      {
        string appName = string.Empty;
        if (string.IsNullOrEmpty(config["applicationName"]))
          appName = HostingEnvironment.ApplicationVirtualPath;
        else
          appName = config["applicationName"];

        connectionString = String.Empty;
        ConnectionStringSettings connObj = ConfigurationManager.ConnectionStrings[config["connectionStringName"]];
        if (connObj != null)
          connectionString = connObj.ConnectionString.Trim();

        // An empty or missing connection string ends initialization without creating an
        // Application.
        if (String.IsNullOrEmpty(connectionString)) return;

        app = new Application(appName, Description);
      }
      catch (Exception ex)
      {
        throw new ProviderException(Resources.ErrorInitProfileProvider, ex);
      }
    }

    /// <summary>
    /// Return SettingPropertyValue for each property listed in the properties
    /// settings section.  When in column mode, all user profile data is stored in
    /// my_aspnet_Profiles table.  This method returns the subtable of data for this user.
    /// Netobjects are returned as xml.
    /// </summary>
    /// <param name="context"></param>
    /// <param name="collection"></param>
    /// <returns></returns>
    public override SettingsPropertyValueCollection GetPropertyValues(SettingsContext context,
        SettingsPropertyCollection collection)
    {
      if (__mode == MySQLProfileProviderMode.mysql) return base.GetPropertyValues(context, collection);

      SettingsPropertyValueCollection svc = new SettingsPropertyValueCollection();

      // no properties, nothing to do
      if (collection.Count < 1) return svc;

      // Loop through the settings and set serialization direction and add
      // to our settingspropertyvaluecollection.
      string username = (string)context["UserName"];
      foreach (SettingsProperty prop in collection)
      {
        // need to mark which ones are reference types so they are returned as XML
        if (prop.PropertyType.IsPrimitive || prop.PropertyType == typeof(string))
          prop.SerializeAs = SettingsSerializeAs.String;
        else
          prop.SerializeAs = SettingsSerializeAs.Xml;

        svc.Add(new SettingsPropertyValue(prop));
      }

      // anonymous users will have no username at this time
      if (String.IsNullOrEmpty(username)) return svc;

      try
      {
        // read our data from the database
        using (MySqlConnection conn = new MySqlConnection(connectionString))
        {
          conn.Open();
          MySqlCommand cmd = new MySqlCommand(
              @"SELECT * FROM my_aspnet_Profiles p
                    JOIN my_aspnet_Users u ON u.id = p.userId
                    WHERE u.applicationId = @appId AND u.name = @name", conn);
          cmd.Parameters.AddWithValue("@appId", app.FetchId(conn));
          cmd.Parameters.AddWithValue("@name", username);
          MySqlDataAdapter da = new MySqlDataAdapter(cmd);
          DataTable data = new DataTable();
          da.Fill(data);

          // copy our column data to our settings values
          if (data.Rows.Count > 0)
          {
            // Only the first matching row is used.
            DataRow row = data.Rows[0];
            foreach (DataColumn dc in data.Columns)
            {
              string key = dc.ColumnName;
              // skip the user id column
              if (key == "userId")
                continue;
              string key2 = key.Replace("_", ".");
              SettingsPropertyValue svp = svc[key2];
              // SELECT * also returns the user table's columns. Any column without a matching
              // property is ignored.
              if (svp == null) continue;
              // A column that was never saved keeps the property's default.
              if (row[key] == DBNull.Value) continue;
              svp.PropertyValue = row[key];
              svp.SerializedValue = row[key];
            }
          }
          return svc;
        }
      }
      catch (Exception ex)
      {
        throw new ProviderException(Resources.UnableToRetrieveProfileData, ex);
      }
    }


    /// <summary>
    /// If in mysql mode, then just call the base method
    /// Otherwise save our profile data in the column subtables
    /// </summary>
    /// <param name="context"></param>
    /// <param name="collection"></param>
    public override void SetPropertyValues(SettingsContext context, SettingsPropertyValueCollection collection)
    {
      if (__mode == MySQLProfileProviderMode.mysql)
      {
        base.SetPropertyValues(context, collection);
        return;
      }

      bool authenticated = (bool)context["IsAuthenticated"];
      string username = (string)context["UserName"];

      if (String.IsNullOrEmpty(username)) return;
      if (collection.Count < 1) return;

      int settingCount = 0;
      int totalCount = collection.Count;

      StringBuilder sbFieldNames = new StringBuilder();
      StringBuilder sbFieldParams = new StringBuilder();
      StringBuilder sbFieldValues = new StringBuilder();

      MySqlCommand cmd = new MySqlCommand();
      cmd.Parameters.Clear();

      // the first column is userid
      sbFieldNames.Append("userId");
      sbFieldParams.Append("@userId");

      foreach (SettingsPropertyValue p in collection)
      {
        // Defaults that were never changed are not stored.
        if (p.UsingDefaultValue && !p.IsDirty) continue;
        // Anonymous users cannot write properties that do not allow anonymous access.
        if (p.Property.Attributes["AllowAnonymous"].Equals(false) && !authenticated) continue;
        if (p.Name == "userId") continue; // ignore this property

        object pValue = p.SerializedValue;
        // Only values that serialized to a string are written. Null and binary serialized values
        // are skipped.
        if (!(pValue is string)) continue;

        settingCount++;
        // Dots in property names become underscores in column names, and GetPropertyValues maps
        // them back. For example, "Address.City" is stored in column Address_City.
        string fName = p.Name.Replace(".", "_");

        // settingCount counts only the settings kept so far, so the comma goes before every item
        // except the first. The names and params lists already start with userId, so they always
        // take a comma.
        if (settingCount > 1) sbFieldValues.Append(", ");
        // For example, with one setting named Theme the query becomes "INSERT INTO
        // my_aspnet_Profiles (userId, Theme) VALUES (@userId, @Theme) ON DUPLICATE KEY UPDATE
        // Theme=VALUES(Theme)".
        sbFieldValues.Append(fName + "=VALUES(" + fName + ")");

        sbFieldNames.Append(", ");
        sbFieldNames.Append(fName);

        sbFieldParams.Append(", ");
        sbFieldParams.Append("@" + fName);

        cmd.Parameters.AddWithValue("@" + fName, pValue);
      }

      // no settings to save
      if (settingCount < 1) return;

      // now build our query
      StringBuilder sql = new StringBuilder();
      sql.Append("INSERT INTO my_aspnet_Profiles ");
      sql.Append("(");
      sql.Append(sbFieldNames.ToString());
      sql.Append(")");
      sql.Append(" VALUES ");
      sql.Append("(");
      sql.Append(sbFieldParams.ToString());
      sql.Append(")");
      sql.Append(" ON DUPLICATE KEY UPDATE ");
      sql.Append(sbFieldValues.ToString());
      string query = sql.ToString();

      // now execute the query
      MySqlTransaction myTrans = null;
      using (MySqlConnection conn = new MySqlConnection(connectionString))
      {
        try
        {
          conn.Open();
          myTrans = conn.BeginTransaction();
          // This runs after BeginTransaction on the same connection, so a rollback below also
          // undoes a user row inserted by this call.
          int userId = CreateOrFetchUserId(conn, username, app.EnsureId(conn), authenticated);

          cmd.CommandText = query;
          cmd.Connection = conn;
          // The user id is only known once the connection is open, so this parameter is added
          // after the loop.
          cmd.Parameters.AddWithValue("@userId", userId);
          settingCount = cmd.ExecuteNonQuery();
          // Throwing here lands in the catch, which rolls back the transaction and wraps the
          // error.
          if (settingCount == 0) throw new Exception(Resources.ProfileUpdateFailed);

          myTrans.Commit();
        }
        catch (Exception ex)
        {
          if (myTrans != null) myTrans.Rollback();
          throw new ProviderException(Resources.ProfileUpdateFailed, ex);
        }
      }
    }

    //
    // Fetch or insert a user record and return user Id
    //
    internal static int CreateOrFetchUserId(MySqlConnection connection, string username, int applicationId, bool authenticated)
    {
      { // check if we already have user
        MySqlCommand cmd = new MySqlCommand(@"SELECT id FROM my_aspnet_Users
                WHERE applicationId = @appId AND name = @name", connection);
        cmd.Parameters.AddWithValue("@appId", applicationId);
        cmd.Parameters.AddWithValue("@name", username);
        object obj = cmd.ExecuteScalar();
        if (obj != null) return (int)obj;

        // The values are positional, so they must follow the column order of my_aspnet_Users. NULL
        // is passed for the id so the database assigns it.
        cmd.CommandText = @"INSERT INTO my_aspnet_Users VALUES 
                (NULL, @appId, @name, @isAnon, Now())";
        cmd.Parameters.AddWithValue("@isAnon", !authenticated);
        int count = cmd.ExecuteNonQuery();
        if (count != 1) throw new ProviderException(Resources.UnableToCreateUser);

        // LAST_INSERT_ID is kept per connection, so inserts made on other connections do not
        // change the id returned here.
        cmd.CommandText = "SELECT LAST_INSERT_ID()";
        return Convert.ToInt32(cmd.ExecuteScalar());
      }
    }

  }

}
