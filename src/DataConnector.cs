using System;
using MySqlConnector;
using UnityEngine;

/// <summary>
/// Where the web API and the MySQL database are (filled from the settings), and the statements the game sends
/// straight to that database.
/// </summary>
public class DataConnector : MonoBehaviour
{
    public static DataConnector dataConnector;
    public string http;
    public string api;
    public string mySQLserver;
    public string username;
    public string password;
    public string dbname;

    void Awake()
    {
        dataConnector = this;
    }

    /// <summary>
    /// Runs the statement on the database; mySQLserver may carry a port ("host:port"). Errors are logged.
    /// </summary>
    public void ReadSQL(string sql)
    {
        try
        {
            string[] server = mySQLserver.Split(':');
            MySqlConnectionStringBuilder settings = new MySqlConnectionStringBuilder
            {
                Server = server[0],
                Port = server.Length > 1 ? uint.Parse(server[1]) : 3306,
                UserID = username,
                Password = password,
                Database = dbname
            };
            using MySqlConnection connection = new MySqlConnection(settings.ConnectionString);
            connection.Open();
            using MySqlCommand command = new MySqlCommand(sql, connection);
            command.ExecuteNonQuery();
        }
        catch (Exception e)
        {
            Debug.Log("ReadSQL failed: " + e.Message);
        }
    }
}
