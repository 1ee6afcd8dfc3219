// Stand-in for the Parse .NET SDK (and the Parse server it talks to): ParseClient, which points
// the SDK at a server. Here the server runs in this process (see ParseServer), so the
// configuration is only kept.
namespace Parse
{
    public static class ParseClient
    {
        public class Configuration
        {
            public string ApplicationId { get; set; }
            public string Server { get; set; }
        }

        private static Configuration configuration;

        public static void Initialize(Configuration config)
        {
            configuration = config;
        }
    }
}
