/*
 * Gives custom actions access to the bootstrapper engine: logging through the injected logger at
 * standard level, evaluating conditions, formatting strings, and reading and writing engine string
 * variables by name. Every member forwards directly to the engine wrapper or the logger.
 */
using System;
using Microsoft.Tools.WindowsInstallerXml.Bootstrapper;
using Jaltatec.Installer;

namespace Jaltatec.Bootstrapper
{
    public class CustomActionSession : ICustomActionSession
    {
        private readonly IInstallerEngine _engine;
        private readonly Mainview.ILog _logger;

        /// <summary>
        /// Instantiates a new instance of the <see cref="CustomActionSession"/> class.
        /// </summary>
        /// <param name="engine">The Burn bootstrapper engine.</param>
        /// <param name="logger">A (leightweight) logger.</param>
        public CustomActionSession(IInstallerEngine engine, Mainview.ILog logger)
        {
            _engine = engine;
            _logger = logger;
        }

        /// <see href="ICustomActionSession.Log(string)"/>
        public void Log(string msg)
        {
            _logger.Log(LogLevel.Standard, msg);
        }

        /// <see href="ICustomActionSession.Log(string, object[])">
        public void Log(string format, params object[] args)
        {
            // The message is formatted before logging, so a placeholder without a matching
            // argument throws FormatException here rather than in the logger.
            var msg = string.Format(format, args);
            _logger.Log(LogLevel.Standard, msg);
        }

        /// <see href="ICustomActionSession.EvaluateCondition(string)">
        public bool EvaluateCondition(string condition)
        {
            return _engine.EvaluateCondition(condition);
        }

        /// <see href="ICustomActionSession.EvaluateCondition(string, bool)">
        public bool EvaluateCondition(string condition, bool defaultValue)
        {
            // Any exception from the engine yields defaultValue instead, whereas the one-argument
            // overload lets it propagate to the caller.
            try
            {
                return _engine.EvaluateCondition(condition);
            }
            catch (Exception) 
            {
                return defaultValue;
            }
        }

        /// <see href="ICustomActionSession.FormatString(string)">
        public string Format(string format)
        {
            return _engine.FormatString(format);
        }

        /// <see href="ICustomActionSession.this[string]">
        public string this[string property]
        {
            // Indexes the engine's string variables by name in both directions.
            get { return _engine.Engine.StringVariables[property]; }
            set { _engine.Engine.StringVariables[property] = value; }
        }   
    }
}
