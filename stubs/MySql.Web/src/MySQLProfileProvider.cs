// Stand-in for MySql.Web (no registry serves it): a profile provider that stores each user's profile in
// MariaDB, in my_aspnet_Profiles as a value index with string and binary data (the "mysql" mode that
// Studio's providers hand on to). Members nobody calls throw.
using System;
using System.Collections.Specialized;
using System.Configuration;
using System.Configuration.Provider;
using System.Data;
using System.Text;
using System.Web.Profile;
using MySql.Data.MySqlClient;
using MySql.Web.General;

namespace MySql.Web.Profile
{
    public class MySQLProfileProvider : ProfileProvider
    {
        private string __connectionString;
        private Application __application;

        public override string ApplicationName { get; set; }

        public override void Initialize(string name, NameValueCollection config)
        {
            base.Initialize(name, config);
            ApplicationName = string.IsNullOrEmpty(config["applicationName"]) ? "/" : config["applicationName"];
            ConnectionStringSettings connection = ConfigurationManager.ConnectionStrings[config["connectionStringName"] ?? string.Empty];
            if (connection == null || string.IsNullOrEmpty(connection.ConnectionString))
                throw new ProviderException(Properties.Resources.ErrorInitProfileProvider);
            __connectionString = connection.ConnectionString;
            __application = new Application(ApplicationName, Description);
        }

        /// <summary>Values of the user's stored profile; properties it does not hold keep their defaults.</summary>
        public override SettingsPropertyValueCollection GetPropertyValues(SettingsContext context, SettingsPropertyCollection collection)
        {
            var values = new SettingsPropertyValueCollection();
            foreach (SettingsProperty property in collection)
                values.Add(new SettingsPropertyValue(property));
            string user = (string)context["UserName"];
            if (string.IsNullOrEmpty(user))
                return values;

            using (var connection = new MySqlConnection(__connectionString))
            {
                connection.Open();
                var cmd = new MySqlCommand(@"SELECT p.valueindex, p.stringdata, p.binarydata FROM my_aspnet_Profiles p
                    JOIN my_aspnet_Users u ON u.id = p.userId WHERE u.applicationId = @appId AND u.name = @name", connection);
                cmd.Parameters.AddWithValue("@appId", __application.FetchId(connection));
                cmd.Parameters.AddWithValue("@name", user);
                using (MySqlDataReader reader = cmd.ExecuteReader())
                {
                    if (!reader.Read() || reader.IsDBNull(0))
                        return values;
                    string index = reader.GetString(0);
                    string text = reader.IsDBNull(1) ? string.Empty : reader.GetString(1);
                    byte[] binary = reader.IsDBNull(2) ? new byte[0] : (byte[])reader.GetValue(2);
                    // index entries: name:S|B:start:length:
                    string[] parts = index.Split(':');
                    for (int i = 0; i + 3 < parts.Length; i += 4)
                    {
                        SettingsPropertyValue value = values[parts[i]];
                        if (value == null)
                            continue;
                        int start = int.Parse(parts[i + 2]), length = int.Parse(parts[i + 3]);
                        if (parts[i + 1] == "S")
                            value.SerializedValue = text.Substring(start, length);
                        else
                        {
                            byte[] data = new byte[length];
                            Buffer.BlockCopy(binary, start, data, 0, length);
                            value.SerializedValue = data;
                        }
                        value.IsDirty = false;
                        value.Deserialized = false;
                    }
                }
            }
            return values;
        }

        /// <summary>Stores the user's changed values, creating the user's record when it has none.</summary>
        public override void SetPropertyValues(SettingsContext context, SettingsPropertyValueCollection collection)
        {
            string user = (string)context["UserName"];
            bool authenticated = (bool)context["IsAuthenticated"];
            if (string.IsNullOrEmpty(user) || collection.Count < 1)
                return;

            var index = new StringBuilder();
            var text = new StringBuilder();
            var binary = new System.IO.MemoryStream();
            foreach (SettingsPropertyValue value in collection)
            {
                if (value.UsingDefaultValue && !value.IsDirty)
                    continue;
                object serialized = value.SerializedValue;
                if (serialized is string)
                {
                    index.Append(value.Name + ":S:" + text.Length + ":" + ((string)serialized).Length + ":");
                    text.Append((string)serialized);
                }
                else if (serialized is byte[])
                {
                    var data = (byte[])serialized;
                    index.Append(value.Name + ":B:" + binary.Length + ":" + data.Length + ":");
                    binary.Write(data, 0, data.Length);
                }
            }

            using (var connection = new MySqlConnection(__connectionString))
            {
                connection.Open();
                MySqlTransaction transaction = connection.BeginTransaction();
                try
                {
                    int appId = __application.EnsureId(connection);
                    var find = new MySqlCommand("SELECT id FROM my_aspnet_Users WHERE applicationId = @appId AND name = @name", connection, transaction);
                    find.Parameters.AddWithValue("@appId", appId);
                    find.Parameters.AddWithValue("@name", user);
                    object userId = find.ExecuteScalar();
                    if (userId == null)
                    {
                        var add = new MySqlCommand("INSERT INTO my_aspnet_Users (applicationId, name, isAnonymous, lastActivityDate) VALUES (@appId, @name, @anonymous, NOW())", connection, transaction);
                        add.Parameters.AddWithValue("@appId", appId);
                        add.Parameters.AddWithValue("@name", user);
                        add.Parameters.AddWithValue("@anonymous", !authenticated);
                        add.ExecuteNonQuery();
                        userId = add.LastInsertedId;
                    }
                    var save = new MySqlCommand(@"INSERT INTO my_aspnet_Profiles (userId, valueindex, stringdata, binarydata, lastUpdatedDate)
                        VALUES (@userId, @index, @text, @binary, NOW())
                        ON DUPLICATE KEY UPDATE valueindex = VALUES(valueindex), stringdata = VALUES(stringdata),
                        binarydata = VALUES(binarydata), lastUpdatedDate = VALUES(lastUpdatedDate)", connection, transaction);
                    save.Parameters.AddWithValue("@userId", userId);
                    save.Parameters.AddWithValue("@index", index.ToString());
                    save.Parameters.AddWithValue("@text", text.ToString());
                    save.Parameters.AddWithValue("@binary", binary.ToArray());
                    save.ExecuteNonQuery();
                    transaction.Commit();
                }
                catch (Exception ex)
                {
                    transaction.Rollback();
                    throw new ProviderException(Properties.Resources.ProfileUpdateFailed, ex);
                }
            }
        }

        /// <summary>
        /// In this stub, every member from here on throws NotImplementedException, unlike
        /// MySql.Web's provider, which deletes, counts, lists and searches stored profiles.
        /// </summary>
        public override int DeleteProfiles(ProfileInfoCollection profiles) { throw new NotImplementedException(); }
        public override int DeleteProfiles(string[] usernames) { throw new NotImplementedException(); }
        public override int DeleteInactiveProfiles(ProfileAuthenticationOption authenticationOption, DateTime userInactiveSinceDate) { throw new NotImplementedException(); }
        public override int GetNumberOfInactiveProfiles(ProfileAuthenticationOption authenticationOption, DateTime userInactiveSinceDate) { throw new NotImplementedException(); }
        public override ProfileInfoCollection GetAllProfiles(ProfileAuthenticationOption authenticationOption, int pageIndex, int pageSize, out int totalRecords) { throw new NotImplementedException(); }
        public override ProfileInfoCollection GetAllInactiveProfiles(ProfileAuthenticationOption authenticationOption, DateTime userInactiveSinceDate, int pageIndex, int pageSize, out int totalRecords) { throw new NotImplementedException(); }
        public override ProfileInfoCollection FindProfilesByUserName(ProfileAuthenticationOption authenticationOption, string usernameToMatch, int pageIndex, int pageSize, out int totalRecords) { throw new NotImplementedException(); }
        public override ProfileInfoCollection FindInactiveProfilesByUserName(ProfileAuthenticationOption authenticationOption, string usernameToMatch, DateTime userInactiveSinceDate, int pageIndex, int pageSize, out int totalRecords) { throw new NotImplementedException(); }
    }
}
