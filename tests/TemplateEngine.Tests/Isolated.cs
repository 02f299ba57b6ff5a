using System;

namespace TemplateEngine.Tests
{
    // Runs a static method of the tests in an application domain of its own, under the given config file:
    // a Page there can't switch the test domain's configuration over to System.Web's.
    public class Isolated : MarshalByRefObject
    {
        /// <summary>
        /// configFile may be null, giving the domain no configuration file. The domain is unloaded
        /// even when code throws.
        /// </summary>
        public static string Run(Func<string[], string> code, string configFile, params string[] arguments)
        {
            AppDomainSetup setup = new AppDomainSetup { ApplicationBase = AppDomain.CurrentDomain.BaseDirectory, ConfigurationFile = configFile };
            AppDomain domain = AppDomain.CreateDomain("Isolated", null, setup);
            try
            {
                // The instance is made in the new domain, so Invoke, and code with it, runs there
                // through a proxy.
                return ((Isolated)domain.CreateInstanceAndUnwrap(typeof(Isolated).Assembly.FullName, typeof(Isolated).FullName)).Invoke(code, arguments);
            }
            finally
            {
                AppDomain.Unload(domain);
            }
        }

        public string Invoke(Func<string[], string> code, string[] arguments)
        {
            return code(arguments);
        }
    }
}
