using System;
using log4net.Appender;
using log4net.Config;
using log4net.Layout;

namespace log4net
{
    /// <summary>
    /// The agent system's logger (the company's, in the log4net namespace), over the log4net package: one logger
    /// named "ActionLogger", written to the console as "LEVEL ActionLogger - message" when nothing else configured
    /// log4net.
    /// </summary>
    public static class ActionLogger
    {
        static ILog log;

        static ILog Log
        {
            get
            {
                if (log == null)
                {
                    var repository = LogManager.GetRepository(typeof(ActionLogger).Assembly);
                    if (!repository.Configured)
                    {
                        var layout = new PatternLayout("%level %logger - %message%newline");
                        layout.ActivateOptions();
                        var appender = new ConsoleAppender { Layout = layout };
                        appender.ActivateOptions();
                        BasicConfigurator.Configure(repository, appender);
                    }
                    log = LogManager.GetLogger(typeof(ActionLogger).Assembly, "ActionLogger");
                }
                return log;
            }
        }

        public static void Info(string message)
        {
            Log.Info(message);
        }

        public static void Info(string format, params object[] args)
        {
            Log.InfoFormat(format, args);
        }

        public static void Error(string message)
        {
            Log.Error(message);
        }

        public static void Error(string format, params object[] args)
        {
            Log.ErrorFormat(format, args);
        }
    }
}
