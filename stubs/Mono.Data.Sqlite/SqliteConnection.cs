// Stand-in for Mono.Data.Sqlite's SqliteConnection: takes Mono's "Uri=file:..." form and hands on to Microsoft.Data.Sqlite.
using System;
using System.Collections.Generic;

namespace Mono.Data.Sqlite
{
    /// <summary>
    /// A Microsoft.Data.Sqlite connection opened from a Mono connection string; CreateCommand gives a command
    /// with CommandText, ExecuteNonQuery and ExecuteReader (an IDataReader).
    /// </summary>
    public class SqliteConnection : Microsoft.Data.Sqlite.SqliteConnection
    {
        public SqliteConnection(string connectionString) : base(Translate(connectionString))
        {
        }

        private static string Translate(string connectionString)
        {
            List<string> parts = new List<string>();
            foreach (string part in connectionString.Split(';', StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries))
            {
                int eq = part.IndexOf('=');
                string key = eq < 0 ? part : part.Substring(0, eq).Trim();
                if (key.Equals("Uri", StringComparison.OrdinalIgnoreCase))
                {
                    string file = part.Substring(eq + 1).Trim();
                    file = file.StartsWith("file://", StringComparison.OrdinalIgnoreCase) ? file.Substring(7)
                        : file.StartsWith("file:", StringComparison.OrdinalIgnoreCase) ? file.Substring(5) : file;
                    parts.Add("Data Source=" + file);
                }
                else
                {
                    parts.Add(part);
                }
            }
            return string.Join(";", parts);
        }
    }
}
