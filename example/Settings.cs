using System;

/// <summary>
/// Where the game finds its web API and database: from the environment, with defaults on this machine.
/// </summary>
public static class Settings
{
    public static string Http => Get("WEBAPI_HTTP", "http");
    public static string Api => Get("WEBAPI_HOST", "127.0.0.1") + ":" + Get("WEBAPI_PORT", "8081");
    public static string DbServer => Get("DB_HOST", "127.0.0.1") + ":" + Get("DB_PORT", "3306");
    public static string DbUser => Get("DB_USER", "game");
    public static string DbPassword => Get("DB_PASSWORD", "game");
    public static string DbName => Get("DB_NAME", "rpg");

    private static string Get(string name, string fallback)
    {
        string value = Environment.GetEnvironmentVariable(name);
        return string.IsNullOrEmpty(value) ? fallback : value;
    }
}
