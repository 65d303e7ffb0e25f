/*
 * Keeps a small SQLite table of user ids in Inventory.db and shows its contents in a text field,
 * using Mirror networking. On the server, Start creates the table if needed and inserts one row
 * with id 1, so every server start adds another row. A client calls CommandToDisplay, which runs
 * on the server, reads every id into a comma-separated string and sends it back only to that
 * player's client through TargetRpcDisplay.
 */
using Mirror;
using Steamworks;
using UnityEngine;
using System;
using TMPro;
using System.Data;
using Mono.Data.Sqlite;

public class SimpleDB : NetworkBehaviour
{
    public TextMeshProUGUI displayText;
    private string dbName = "Uri=file:Inventory.db";
    public static SimpleDB simpleDB;

    private void Awake()
    {
        simpleDB = this;
    }
    /// <summary>
    /// The Server attribute keeps Start from running its body on clients, so clients never open the
    /// database here.
    /// </summary>
    [Server]
    void Start()
    {
        CreateDB();
        AddUser();
    }

    public void CreateDB()
    {
        using (var connection = new SqliteConnection(dbName))
        {
            connection.Open();
            using (var command = connection.CreateCommand())
            {
                command.CommandText = "CREATE TABLE IF NOT EXISTS utilisateur (id INT NOT NULL);";
                command.ExecuteNonQuery();
            }
            connection.Close();
        }
    }

    public void AddUser()
    {
        using (var connection = new SqliteConnection(dbName))
        {
            connection.Open();
            using (var command = connection.CreateCommand())
            {
                command.CommandText = "INSERT INTO utilisateur (id) Values (1);";
                command.ExecuteNonQuery();
            }
            connection.Close();
        }
    }

    public void DisplayUser()
    {
        using (var connection = new SqliteConnection(dbName))
        {
            connection.Open();
            using (var command = connection.CreateCommand())
            {
                command.CommandText = "Select * FROM utilisateur;";

                using (IDataReader reader = command.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        // Appends to the existing text rather than replacing it, so each call adds
                        // the ids again after the previous ones.
                        displayText.text += reader["id"]?.ToString() + ",";
                    }
                    reader.Close();
                }
            }
            connection.Close();
        }


    }

    /// <summary>
    /// requiresAuthority = false lets any client call this, not only the object's owner.
    /// </summary>
    [Command(requiresAuthority = false)]
    public void CommandToDisplay(PlayerController player)
    {
        string result = "";
        using (var connection = new SqliteConnection(dbName))
        {
            connection.Open();
            using (var command = connection.CreateCommand())
            {
                command.CommandText = "Select * FROM utilisateur;";

                using (IDataReader reader = command.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        // Two stored rows with id 1 give "1,1,", ending with a comma.
                        result += reader["id"]?.ToString() + ",";
                    }
                    reader.Close();
                }
            }
            connection.Close();
        }
        TargetRpcDisplay(player.connectionToClient, result);
    }

    [TargetRpc]
    public void TargetRpcDisplay(NetworkConnection target, string text)
    {
        displayText.text = text;
    }
}
