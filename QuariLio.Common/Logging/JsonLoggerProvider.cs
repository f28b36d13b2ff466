using System;
using System.Text.Json;
using Microsoft.Extensions.Logging;

namespace QuariLio.Common.Logging
{
    /// <summary>
    /// Writes one JSON object per log line to standard output.
    /// </summary>
    public class JsonLoggerProvider : ILoggerProvider
    {
        private static readonly object Sync = new object();

        public ILogger CreateLogger(string categoryName) => new JsonLogger(categoryName);

        public void Dispose()
        {
        }

        private class JsonLogger : ILogger
        {
            private readonly string _category;

            public JsonLogger(string category)
            {
                _category = category;
            }

            public IDisposable BeginScope<TState>(TState state) => null;

            public bool IsEnabled(LogLevel logLevel) => logLevel != LogLevel.None;

            public void Log<TState>(LogLevel logLevel, EventId eventId, TState state, Exception exception,
                Func<TState, Exception, string> formatter)
            {
                if (!IsEnabled(logLevel)) return;

                var line = JsonSerializer.Serialize(new
                {
                    timestamp = DateTime.UtcNow,
                    level = logLevel.ToString(),
                    category = _category,
                    message = formatter(state, exception),
                    exception = exception?.ToString()
                });

                lock (Sync)
                {
                    Console.Out.WriteLine(line);
                }
            }
        }
    }
}
