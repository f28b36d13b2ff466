/*
 * Registers a CORS policy named "AllowAll" that accepts any origin, method and header. It applies
 * only where that policy name is used.
 */
using Microsoft.AspNetCore.Builder;
using Microsoft.Extensions.DependencyInjection;

namespace QuariLio.API.Configuration
{
    public static class Cors
    {
        public static void ConfigureCors(this IServiceCollection services)
        {
            services.AddCors(options =>
                options.AddPolicy("AllowAll",
                    builder => { builder.AllowAnyOrigin().AllowAnyMethod().AllowAnyHeader(); }
                )
            );
        }
    }
}
