using Microsoft.Extensions.Logging;

namespace QuariLio.Common.Logging
{
    /// <summary>
    /// Console loggers for code that runs outside dependency injection (start-up, seeding).
    /// </summary>
    public static class LoggerFactory
    {
        private static readonly ILoggerFactory Factory =
            Microsoft.Extensions.Logging.LoggerFactory.Create(builder => builder.AddSimpleConsole());

        public static ILogger<T> CreateLogger<T>() => Factory.CreateLogger<T>();
    }
}
