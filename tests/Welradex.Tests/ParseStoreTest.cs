using System;
using System.IO;
using System.Linq;
using System.Text.Json.Nodes;
using Parse;

namespace Welradex.Tests
{
    /// <summary>
    /// Gives each test a Parse store of its own: the stand-in's data file and signed-in user file
    /// in a fresh temp folder, so every test starts from the seed with nobody signed in.
    /// </summary>
    public abstract class ParseStoreTest : IDisposable
    {
        private readonly string folder = Directory.CreateTempSubdirectory("welradex-parse-").FullName;
        private readonly string oldDataFile = ParseServer.DataFile;
        private readonly string oldUserFile = ParseServer.CurrentUserFile;

        protected ParseStoreTest()
        {
            ParseServer.DataFile = Path.Combine(folder, "parse-server.json");
            ParseServer.CurrentUserFile = Path.Combine(folder, "parse-current-user.json");
        }

        /// <summary>Moves a saved row's createdAt back, as if it had been saved that long ago.</summary>
        protected static void Backdate(string className, string objectId, TimeSpan age)
        {
            var store = JsonNode.Parse(File.ReadAllText(ParseServer.DataFile));
            var row = store[className].AsArray().First(r => (string)r["objectId"] == objectId);
            row["createdAt"]["iso"] = DateTime.UtcNow.Subtract(age).ToString("o");
            File.WriteAllText(ParseServer.DataFile, store.ToJsonString());
            ParseServer.DataFile = ParseServer.DataFile; // the server reads the file again
        }

        public void Dispose()
        {
            ParseServer.DataFile = oldDataFile;
            ParseServer.CurrentUserFile = oldUserFile;
            Directory.Delete(folder, true);
        }
    }
}
