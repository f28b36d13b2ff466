/*
 * Builds the application configuration from JSON files in the content root, followed by
 * environment variables.
 */
using Microsoft.AspNetCore.Hosting;
using Microsoft.Extensions.Configuration;

namespace QuariLio.API.Configuration {
    public static class ConfigurationBuilder {
        public static IConfiguration Build(IWebHostEnvironment env) {
            // Later sources override earlier ones. With EnvironmentName "Development", a key in
            // appsettings.Development.json replaces the one in appsettings.json, and an
            // environment variable replaces both. Missing files are skipped.
            var configurationBuilder = new Microsoft.Extensions.Configuration.ConfigurationBuilder()
                .SetBasePath(env.ContentRootPath)
                .AddJsonFile("appsettings.json",optional: true, reloadOnChange: false)
                .AddJsonFile($"appsettings.{env.EnvironmentName}.json",optional: true, reloadOnChange: false)
                .AddEnvironmentVariables();
            return configurationBuilder.Build();

        }
    }

}
