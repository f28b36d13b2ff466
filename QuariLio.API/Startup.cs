/*
 * Wires up the API's services and request pipeline. The constructor builds configuration from the
 * hosting environment. Services are registered by per-area helpers. Requests then pass through
 * CORS, routing, authentication, authorization and Swagger before reaching the mapped controllers.
 */
using QuariLio.API.Configuration;
using QuariLio.Common.Logging;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Hosting;
using Microsoft.Extensions.Logging;
using ApiConfiguration = QuariLio.API.Configuration.Api;
using LoggerFactory = QuariLio.Common.Logging.LoggerFactory;
using ConfigurationBuilder = QuariLio.API.Configuration.ConfigurationBuilder;

namespace QuariLio.API
{
	public class Startup
	{

		private readonly IConfiguration _config;
		private readonly ILogger<Startup> _logger;

		public Startup(IWebHostEnvironment env)
		{
			_config = ConfigurationBuilder.Build(env);
			_logger = LoggerFactory.CreateLogger<Startup>();
		}
		
		
		// This method gets called by the runtime. Use this method to add services to the container.
		public void ConfigureServices(IServiceCollection services)
		{
			Cors.ConfigureCors(services);
			Configuration.Db.ConfigureDbContext(services, _config);
			Redis.ConfigureRedis(services, _config, _logger);
			Jwt.ConfigureJwt(services, _config);
			Swagger.ConfigureSwagger(services);
			ApiConfiguration.ConfigureControllers(services);
			ApiConfiguration.ConfigureApiContext(services);
			Ports.ConfigurePorts(services);
			UseCases.ConfigureUseCases(services);
		}

		// This method gets called by the runtime. Use this method to configure the HTTP request pipeline.
		public void Configure(IApplicationBuilder app, IWebHostEnvironment env)
		{
			// CORS runs first, ahead of routing and endpoints, using the policy registered under
			// the name AllowAll.
			app.UseCors("AllowAll");

			if (env.IsDevelopment())
			{
				app.UseDeveloperExceptionPage();
			}

			app.UseRouting();

			// Authentication must come before authorization, and both sit between UseRouting and
			// UseEndpoints so they see the selected endpoint and attributes such as
			// AllowAnonymous.
			app.UseAuthentication();
			app.UseAuthorization();
			// The Swagger JSON and UI are served in every environment, not only in development.
			app.UseSwagger();
			app.UseSwaggerUI(c =>
			{
				c.SwaggerEndpoint("/swagger/v1/swagger.json", "QuariLio API");
			});
			
			app.UseEndpoints(
				endpoints =>
				{
					endpoints.MapControllers();
				}
			);
		}
	}
}
