// Stand-in for the game's PHP web API (unityPHP/*.php): each endpoint runs one parameterized SELECT on the MySQL
// server the post names (servername[:port], username, password, dbname) and answers the rows as a JSON array.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Text.Encodings.Web;
using System.Text.Json;
using System.Threading.Tasks;
using System.Web;
using MySqlConnector;

public static class WebApi
{
    // Endpoint name -> SELECT, posted fields it takes, columns holding JSON.
    private static readonly Dictionary<string, (string Sql, string[] Fields, string[] Json)> endpoints = new()
    {
        ["RolePlayData"] = ("SELECT idRolePlay AS id, name, map FROM RolePlayData WHERE idRolePlay = @idRolePlay", ["idRolePlay"], ["map"]),
        ["StatsData"] = ("SELECT id, name, type, `order`, color, shortName, effect FROM Stats ORDER BY id", [], ["effect"]),
        ["ResourceData"] = ("SELECT id, name, level, price, jobId, color, type, isCritical, quality FROM Resource ORDER BY id", [], []),
        ["EquipmentData"] = ("SELECT id, name, jobId, pod, level, isCritical, quality, price, description, color, otherInfo, type FROM Equipment ORDER BY id", [], ["otherInfo"]),
        ["ConsumableData"] = ("SELECT id, name, jobId, level, quality, price, isCritical, color, description, effect, otherInfo, pod, piCost, consume, isStackable FROM Consumable ORDER BY id", [], ["effect", "otherInfo"]),
        ["JobData"] = ("SELECT id, name, color, attribute, icon FROM Job ORDER BY id", [], ["attribute"]),
        ["HarvestData"] = ("SELECT id, itemId, jobId, otherInfo, bonus, success, successLevel, criticalInfo, timeUnit FROM Harvest ORDER BY id", [], ["otherInfo", "criticalInfo"]),
        ["CraftData"] = ("SELECT id, itemId, jobId, bonus, success, successLevel, criticalInfo, timeUnit, listOfItem FROM Craft ORDER BY id", [], ["criticalInfo", "listOfItem"]),
        ["PlayerData"] = ("SELECT money, timeUnit, roles FROM Player WHERE login = @login", ["login"], ["roles"]),
        ["ResourcePlayer"] = ("SELECT idRessource AS resourceId, quantity FROM RessourcePlayer WHERE idPlayer = @who ORDER BY idRessource", ["who"], []),
        ["ConsumablePlayer"] = ("SELECT consumableId, quantity FROM ConsumablePlayer WHERE idPlayer = @who ORDER BY consumableId", ["who"], []),
        ["EquipmentPlayer"] = ("SELECT equipmentId, enchant FROM EquipmentPlayer WHERE idPlayer = @who ORDER BY id", ["who"], ["enchant"]),
        ["JobPlayer"] = ("SELECT jobId, exp, level FROM JobPlayer WHERE idPlayer = @who ORDER BY jobId", ["who"], []),
        ["PlayerStats"] = ("SELECT statId, base, mj, stuff, bonus, baseCheck, mjCheck, stuffCheck, bonusCheck FROM PlayerStats WHERE idPlayer = @who ORDER BY statId", ["who"], []),
        ["PlayerBar"] = ("SELECT statId, currentValue, baseMax, mjMax, stuffMax, bonusMax FROM PlayerBar WHERE idPlayer = @who ORDER BY statId", ["who"], []),
    };

    public static void Main()
    {
        string port = Environment.GetEnvironmentVariable("WEBAPI_PORT");
        HttpListener listener = new HttpListener();
        listener.Prefixes.Add("http://127.0.0.1:" + (string.IsNullOrEmpty(port) ? "8081" : port) + "/");
        listener.Start();
        Console.WriteLine("Web API stand-in listening on " + listener.Prefixes.First());
        while (true)
        {
            HttpListenerContext context = listener.GetContext();
            Task.Run(() => Answer(context));
        }
    }

    private static void Answer(HttpListenerContext context)
    {
        int status = 200;
        string body;
        try
        {
            string path = context.Request.Url.AbsolutePath;
            string name = path.StartsWith("/unityPHP/") && path.EndsWith(".php") ? path[10..^4] : "";
            if (context.Request.HttpMethod != "POST" || !endpoints.TryGetValue(name, out var endpoint))
            {
                status = 404;
                body = "Not found: " + path;
            }
            else
            {
                using StreamReader reader = new StreamReader(context.Request.InputStream);
                body = Select(HttpUtility.ParseQueryString(reader.ReadToEnd()), endpoint.Sql, endpoint.Fields, endpoint.Json);
            }
        }
        catch (Exception e)
        {
            status = 500;
            body = e.Message;
        }
        byte[] bytes = Encoding.UTF8.GetBytes(body);
        context.Response.StatusCode = status;
        context.Response.ContentType = status == 200 ? "application/json" : "text/plain";
        context.Response.OutputStream.Write(bytes);
        context.Response.Close();
    }

    private static string Select(System.Collections.Specialized.NameValueCollection form, string sql, string[] fields, string[] jsonColumns)
    {
        string[] server = (form["servername"] ?? "").Split(':');
        MySqlConnectionStringBuilder settings = new MySqlConnectionStringBuilder
        {
            Server = server[0],
            Port = server.Length > 1 ? uint.Parse(server[1]) : 3306,
            UserID = form["username"],
            Password = form["password"],
            Database = form["dbname"],
        };
        using MySqlConnection connection = new MySqlConnection(settings.ConnectionString);
        connection.Open();
        using MySqlCommand command = new MySqlCommand(sql, connection);
        foreach (string field in fields)
        {
            command.Parameters.AddWithValue("@" + field, form[field] ?? "");
        }
        using MySqlDataReader rows = command.ExecuteReader();
        using MemoryStream stream = new MemoryStream();
        using (Utf8JsonWriter writer = new Utf8JsonWriter(stream, new JsonWriterOptions { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping }))
        {
            writer.WriteStartArray();
            while (rows.Read())
            {
                writer.WriteStartObject();
                for (int i = 0; i < rows.FieldCount; i++)
                {
                    string column = rows.GetName(i);
                    if (rows.IsDBNull(i))
                    {
                        writer.WriteNull(column);
                        continue;
                    }
                    string value = Convert.ToString(rows.GetValue(i), CultureInfo.InvariantCulture);
                    if (jsonColumns.Contains(column))
                    {
                        writer.WritePropertyName(column);
                        using JsonDocument document = JsonDocument.Parse(value);
                        document.RootElement.WriteTo(writer);
                    }
                    else
                    {
                        writer.WriteString(column, value);
                    }
                }
                writer.WriteEndObject();
            }
            writer.WriteEndArray();
        }
        return Encoding.UTF8.GetString(stream.ToArray());
    }
}
