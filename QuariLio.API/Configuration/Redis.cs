/*
 * Connects to Redis with retries, then stores ASP.NET Core data protection keys there and
 * registers Redis as the distributed cache. If no connection string is configured or no connection
 * is made, it logs and registers neither.
 */
using QuariLio.Common;
using Microsoft.AspNetCore.DataProtection;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;
using StackExchange.Redis;

namespace QuariLio.API.Configuration
{
    internal static class Redis
    {
        internal static void ConfigureRedis(this IServiceCollection services, Microsoft.Extensions.Configuration.IConfiguration config,
            ILogger logger)
        {
            var redisConnString = config.GetRedisConnectionString();

            if (string.IsNullOrEmpty(redisConnString))
            {
                logger.LogWarning("Missing REDIS_URL environment variable.");
                return;
            }

            // Stays null unless the connect inside the retry block succeeds, which the null check
            // below relies on.
            ConnectionMultiplexer redis = null;

            var retryExec = new RetryExecutor(logger, RetryStrategy.Default);
            retryExec.Run("Connecting to Redis", () =>
            {
                redis = ConnectionMultiplexer.Connect(redisConnString);
                logger.LogInformation("Connected to Redis.");
            });

            if (redis == null)
            {
                return;
            }

            logger.LogInformation("Setting DataProtection keys...");

            // Keys go under the Redis key DataProtection-Keys on the connection opened above, so
            // app instances sharing this Redis share one key ring.
            services.AddDataProtection()
                .PersistKeysToStackExchangeRedis(redis, "DataProtection-Keys");

            // The cache builds its own connection from the same string instead of reusing the
            // multiplexer.
            services.AddStackExchangeRedisCache(options =>
            {
                options.Configuration = redisConnString;
            });
        }
    }
}
