/*
 * Registers the PostgreSQL-backed SmartLineDbContext with the connection string read from
 * configuration.
 */
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using QuariLio.Common;
using QuariLio.Db;

namespace QuariLio.API.Configuration
{
    public static class Db
    {
        public static void ConfigureDbContext(this IServiceCollection services, IConfiguration configuration)
        {
            services.AddDbContext<SmartLineDbContext>(options =>
                    options.UseNpgsql(configuration.GetConnectionString(),
                        (x) => x.MigrationsAssembly("QuariLio.Db")
                    ),
                ServiceLifetime.Scoped
            );
        }
    }
}
