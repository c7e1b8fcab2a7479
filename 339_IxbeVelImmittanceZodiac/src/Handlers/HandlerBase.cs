/*
 * Common base for device handlers: it holds the device, the device's cached values, a logger and
 * an optional status sink. The logging helpers join their string arguments into one message.
 */
using IxbeVel.Immittance.TestModel.Interface;
using System;
using IxbeVel.Immittance.Zodiac.Interface;
using ValdaVan.Modules.Common.Logger.Interface;

namespace IxbeVel.Immittance.Zodiac.Handlers
{
	internal class HandlerBase
	{
		protected readonly ZodiacDevice Dev;
        protected readonly CachedValues Cache;
        readonly ILogger _logger;
        protected IImmittanceStatusSink StatusSink;

        public HandlerBase(ZodiacDevice dev, ILogger logger)
        {
            this.Dev = dev;
            this.Cache = dev.Cache;
            _logger = logger;
        }

        protected void LogVerbose(params string[] texts)
        {
            _logger.WriteVerbose(string.Concat(texts));
        }

        protected void LogWarning(params string[] texts)
        {
            _logger.WriteWarning(string.Concat(texts));
        }

        protected void LogError(params string[] texts)
        {
            _logger.WriteError(string.Concat(texts));
        }

        public void SetStatusSink(IImmittanceStatusSink sink)
        {
            StatusSink = sink;
        }

        /// <summary>
        /// The error is always logged and traced, but it reaches the status sink only after
        /// SetStatusSink has supplied one.
        /// </summary>
        protected void SendError(Exception ex)
        {
	        LogError("SendError(", ex.Message, ")");
	        _logger.TraceException(ex, false);
	        if (StatusSink != null) StatusSink.ErrorOccurred(ex, true);
        }
    }
}
