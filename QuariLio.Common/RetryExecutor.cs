using System;
using System.Threading;
using Microsoft.Extensions.Logging;

namespace QuariLio.Common
{
    public class RetryStrategy
    {
        public static RetryStrategy Default => new RetryStrategy(5, TimeSpan.FromSeconds(2));

        public int Tries { get; }
        public TimeSpan Delay { get; }

        public RetryStrategy(int tries, TimeSpan delay)
        {
            Tries = tries;
            Delay = delay;
        }
    }

    /// <summary>
    /// Runs an action until it succeeds or the tries run out; the last failure is logged, not thrown.
    /// </summary>
    public class RetryExecutor
    {
        private readonly ILogger _logger;
        private readonly RetryStrategy _strategy;

        public RetryExecutor(ILogger logger, RetryStrategy strategy)
        {
            _logger = logger;
            _strategy = strategy;
        }

        public void Run(string name, Action action)
        {
            for (var attempt = 1; attempt <= _strategy.Tries; attempt++)
            {
                try
                {
                    action();
                    return;
                }
                catch (Exception e)
                {
                    _logger.LogWarning(e, $"{name}: attempt {attempt} of {_strategy.Tries} failed.");
                }

                if (attempt < _strategy.Tries)
                    Thread.Sleep(_strategy.Delay);
            }

            _logger.LogError($"{name}: giving up after {_strategy.Tries} attempts.");
        }
    }
}
