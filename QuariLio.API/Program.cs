/*
 * Starts the API host after preparing the database. It builds the host and resolves the database
 * context in a scope. Initialization runs under the default retry strategy, so failed attempts are
 * retried. Data is then seeded once, and only after that does the host start serving requests.
 */
using QuariLio.Common.Logging;
using QuariLio.Db;
using Microsoft.AspNetCore.Hosting;
using Microsoft.Extensions.Hosting;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.DependencyInjection;
using System;
using System.Linq;
using QuariLio.Common;
using LoggerFactory = QuariLio.Common.Logging.LoggerFactory;

namespace QuariLio.API
{
	public class Program
	{
		public static void Main(string[] args)
		{
			// Set before any database work so Npgsql keeps its legacy timestamp behavior for the
			// whole process.
			AppContext.SetSwitch("Npgsql.EnableLegacyTimestampBehavior", true);
			var logger = LoggerFactory.CreateLogger<Program>();
			var host = CreateHostBuilder(args).Build();
			using (var scope = host.Services.CreateScope())
			{
				var context = scope.ServiceProvider.GetRequiredService<SmartLineDbContext>();
				var dbInit = new DbInitializer();

				var executor = new RetryExecutor(logger, RetryStrategy.Default);
				executor.Run("Init db", () =>
				{
					dbInit.Initialize(context);
				});

				dbInit.Seed(context);
				logger.LogInformation("Db initialized!");
			}

			host.Run();
		}

		private static IHostBuilder CreateHostBuilder(string[] args) =>
			Host.CreateDefaultBuilder(args)
				.ConfigureLogging(
					(host, builder) =>
					{
						if (host.HostingEnvironment.IsDevelopment())
						{
							return;
						}

						// Outside development, every registered logger provider is removed and a
						// single JSON provider replaces them all.
						var loggingServices = builder.Services.Where(service => service.ServiceType == typeof(ILoggerProvider)).ToList();
						foreach (var service in loggingServices)
						{
							builder.Services.Remove(service);
						}

						builder.Services.AddSingleton<ILoggerProvider, JsonLoggerProvider>();
					}
				)
				.ConfigureWebHostDefaults(
					webBuilder => { webBuilder.UseStartup<Startup>(); }
				);
		
	}
}
