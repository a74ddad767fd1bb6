// Stand-in for MySql.Web (no registry serves it): the application record that profiles belong to,
// kept in my_aspnet_Applications.
using System;
using MySql.Data.MySqlClient;

namespace MySql.Web.General
{
    public class Application
    {
        public Application(string name, string description)
        {
            Name = name;
            Description = description;
        }

        public string Name { get; private set; }
        public string Description { get; private set; }

        /// <summary>The application's id, or -1 when it has no record yet.</summary>
        public int FetchId(MySqlConnection connection)
        {
            var cmd = new MySqlCommand("SELECT id FROM my_aspnet_Applications WHERE name = @name", connection);
            cmd.Parameters.AddWithValue("@name", Name);
            object id = cmd.ExecuteScalar();
            return id == null ? -1 : Convert.ToInt32(id);
        }

        /// <summary>The application's id, creating its record when it has none.</summary>
        public int EnsureId(MySqlConnection connection)
        {
            int id = FetchId(connection);
            if (id != -1)
                return id;
            var cmd = new MySqlCommand("INSERT INTO my_aspnet_Applications (name, description) VALUES (@name, @description)", connection);
            cmd.Parameters.AddWithValue("@name", Name);
            cmd.Parameters.AddWithValue("@description", Description);
            cmd.ExecuteNonQuery();
            return Convert.ToInt32(cmd.LastInsertedId);
        }
    }
}
