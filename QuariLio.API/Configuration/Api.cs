/*
 * Extension methods on the service collection that set up MVC controllers and the request context.
 * Every controller gets the same exception filter and the same replacement response for invalid
 * models.
 */
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.DependencyInjection;
using QuariLio.Context;
using QuariLio.API.Exception;

namespace QuariLio.API.Configuration
{
    public static class Api
    {
        public static void ConfigureControllers(this IServiceCollection services)
        {
            services
                .AddControllers(options =>
                {
                    // Added to the global filter list, so this filter runs for every controller
                    // action without any per-action attribute.
                    options.Filters.Add(new HttpResponseExceptionFilter());
                })
                .ConfigureApiBehaviorOptions(options =>
                {
                    // Replaces the framework's default 400 body for invalid model state with the
                    // response built by CustomErrorResponse.
                    options.InvalidModelStateResponseFactory = InvalidModelStateResponseFactoryExtensions.CustomErrorResponse;
                });
        }

        public static void ConfigureApiContext(this IServiceCollection services)
        {
            services.AddHttpContextAccessor();
            // Transient, so each resolution of IApplicationContext creates a new ApiContext.
            services.AddTransient<IApplicationContext, ApiContext>();
        }
    }
}
