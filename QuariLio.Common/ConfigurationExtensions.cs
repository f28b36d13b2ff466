using System;
using Microsoft.Extensions.Configuration;

namespace QuariLio.Common
{
    public static class ConfigurationExtensions
    {
        /// <summary>
        /// Npgsql connection string from DATABASE_URL (postgres://user:password@host:port/database).
        /// </summary>
        public static string GetConnectionString(this IConfiguration config)
        {
            var url = config["DATABASE_URL"];
            if (string.IsNullOrEmpty(url)) return null;

            var uri = new Uri(url);
            var credentials = uri.UserInfo.Split(':', 2);
            var port = uri.Port > 0 ? uri.Port : 5432;

            return $"Host={uri.Host};Port={port};Database={uri.AbsolutePath.TrimStart('/')};" +
                   $"Username={Uri.UnescapeDataString(credentials[0])};" +
                   $"Password={(credentials.Length > 1 ? Uri.UnescapeDataString(credentials[1]) : "")}";
        }

        /// <summary>
        /// StackExchange.Redis configuration from REDIS_URL (redis://[:password@]host:port), null when unset.
        /// </summary>
        public static string GetRedisConnectionString(this IConfiguration config)
        {
            var url = config["REDIS_URL"];
            if (string.IsNullOrEmpty(url)) return null;

            var uri = new Uri(url);
            var port = uri.Port > 0 ? uri.Port : 6379;
            var password = uri.UserInfo.Contains(':') ? uri.UserInfo.Split(':', 2)[1] : uri.UserInfo;

            return string.IsNullOrEmpty(password)
                ? $"{uri.Host}:{port}"
                : $"{uri.Host}:{port},password={Uri.UnescapeDataString(password)}";
        }
    }
}
