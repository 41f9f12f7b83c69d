// Stand-in for Serilog.Sinks.Xamarin's configuration extension WriteTo.AndroidLog().
using System;
using Serilog.Configuration;
using Serilog.Events;
using Serilog.Formatting.Display;
using Serilog.Sinks.Xamarin;

namespace Serilog
{
    /// <summary>
    /// Adds the Android log sink to a logger configuration.
    /// </summary>
    public static class LoggerConfigurationXamarinExtensions
    {
        private const string DefaultTemplate = "[{Level}] {Message:l}{NewLine}{Exception}";

        /// <summary>
        /// Writes the events to the device log.
        /// </summary>
        public static LoggerConfiguration AndroidLog(this LoggerSinkConfiguration sinkConfiguration, LogEventLevel restrictedToMinimumLevel = LogEventLevel.Verbose, string outputTemplate = DefaultTemplate, IFormatProvider formatProvider = null)
        {
            return sinkConfiguration.Sink(new AndroidLogSink(new MessageTemplateTextFormatter(outputTemplate, formatProvider)), restrictedToMinimumLevel);
        }
    }
}
