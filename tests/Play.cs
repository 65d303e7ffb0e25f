/*
 * Wraps a Host that executes text commands the way a user would act on the game. Start rebuilds
 * the test database from db/schema.sql and db/seed.sql, then walks through the login and lobby;
 * Run and Screen send commands, and Shown and Sql read back the screen or the database. All state
 * sits in statics, so tests that use Play must not run in parallel.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;
using MySqlConnector;

/// <summary>
/// Plays the game as a user does, through the host example's commands, on the tests' own database,
/// reloaded from db/ before each game.
/// </summary>
internal static class Play
{
    /// <summary>
    /// Replaced on every Start; a test may also replace it directly to reload a game from the
    /// existing database without a reset.
    /// </summary>
    public static Host Host;

    static Play()
    {
        // Only fills in DB_NAME when the environment leaves it unset or empty, so a run can point
        // at another database.
        if (string.IsNullOrEmpty(Environment.GetEnvironmentVariable("DB_NAME")))
        {
            Environment.SetEnvironmentVariable("DB_NAME", "rpg_test");
        }
        UnityEngine.Debug.quiet = true;
    }

    /// <summary>
    /// A fresh database and menu; with a login, hosts the lobby; with game, starts it and waits for the load.
    /// </summary>
    public static void Start(string login = "player", bool game = true)
    {
        ResetDatabase();
        Host = new Host();
        // A null login leaves the host at the login menu, and game set to false stops in the
        // lobby.
        if (login != null)
        {
            Run("type Canvas/Login/Name " + login, "click Canvas/Login/Host", "wait");
        }
        if (game)
        {
            Run("click Canvas/Lobby/StartGame", "wait");
        }
    }

    public static string Run(params string[] lines)
    {
        StringBuilder output = new StringBuilder();
        foreach (string line in lines)
        {
            // The outputs are joined with no separator.
            output.Append(Host.Execute(line));
        }
        return output.ToString();
    }

    public static string Screen()
    {
        return Host.Execute("screen");
    }

    /// <summary>
    /// What the screen shows at a path ("" when nothing is shown there).
    /// </summary>
    public static string Shown(string path)
    {
        // Matching "path: " rather than the bare path keeps "A" from matching a line for "A/B";
        // Substring then skips the path and the ": ".
        string line = Screen().Split('\n').FirstOrDefault(l => l.StartsWith(path + ": "));
        return line == null ? "" : line.Substring(path.Length + 2);
    }

    public static string Sql(string sql, params (string Name, object Value)[] parameters)
    {
        using MySqlConnection connection = Connect(Settings.DbName);
        using MySqlCommand command = new MySqlCommand(sql, connection);
        foreach ((string name, object value) in parameters)
        {
            command.Parameters.AddWithValue(name, value);
        }
        // ExecuteScalar returns the first column of the first row; when there is no row the result
        // is null, and ?. passes that null on.
        return command.ExecuteScalar()?.ToString();
    }

    private static void ResetDatabase()
    {
        using MySqlConnection connection = Connect(Settings.DbName);
        string tables;
        using (MySqlDataReader reader = new MySqlCommand("SHOW TABLES", connection).ExecuteReader())
        {
            // Each table name is backquoted and the names are comma-joined; the string is empty
            // when the database has no tables.
            tables = string.Join(",", reader.Cast<System.Data.IDataRecord>().Select(r => "`" + r.GetString(0) + "`").ToList());
        }
        string root = AppContext.BaseDirectory;
        // Walks up from the test binaries' folder until it finds a directory that contains db/.
        while (!Directory.Exists(Path.Combine(root, "db")))
        {
            root = Path.GetDirectoryName(root);
        }
        string load = File.ReadAllText(Path.Combine(root, "db", "schema.sql")) + File.ReadAllText(Path.Combine(root, "db", "seed.sql"));
        // Drops every existing table, then runs the schema and the seed in the same batch. When
        // there are no tables the DROP is left out, since "DROP TABLE ;" would fail.
        new MySqlCommand((tables.Length > 0 ? "DROP TABLE " + tables + ";" : "") + load, connection).ExecuteNonQuery();
    }

    private static MySqlConnection Connect(string database)
    {
        // DbServer must be "host:port": the port is parsed from the part after the colon, and
        // without a colon Split(':')[1] throws.
        MySqlConnection connection = new MySqlConnection(new MySqlConnectionStringBuilder
        {
            Server = Settings.DbServer.Split(':')[0],
            Port = uint.Parse(Settings.DbServer.Split(':')[1]),
            UserID = Settings.DbUser,
            Password = Settings.DbPassword,
            Database = database,
        }.ConnectionString);
        connection.Open();
        return connection;
    }
}
