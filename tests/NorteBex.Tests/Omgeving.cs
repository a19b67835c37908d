using System;
using System.Diagnostics;
using System.IO;
using NorteBex;
using Xunit;

namespace NorteBex.Tests
{
    /// <summary>
    /// One data folder, Access file and MariaDB database for the whole run, made by stubs/data.sh
    /// in a temporary folder, with the registry of the test run's own HOME pointing at it.
    /// </summary>
    public class Omgeving
    {
        public static readonly string Repo = ZoekRepo();
        public static readonly string Data = Path.Combine(Path.GetTempPath(), "nbx-" + Guid.NewGuid().ToString("N"));

        public Omgeving()
        {
            string db = "t" + Guid.NewGuid().ToString("N").Substring(0, 12);
            var p = Process.Start(new ProcessStartInfo("bash", $"\"{Repo}/stubs/data.sh\" \"{Data}\" {db}") { UseShellExecute = false });
            p.WaitForExit();
            Assert.Equal(0, p.ExitCode);
            Assert.True(DatabaseDLL.LoadMariaDBini());
            Assert.True(DatabaseDLL.ConnectMaria());
        }

        static string ZoekRepo()
        {
            string map = AppDomain.CurrentDomain.BaseDirectory;
            while (!File.Exists(Path.Combine(map, "All.slnx"))) map = Path.GetDirectoryName(map.TrimEnd('/'));
            return map;
        }
    }

    [CollectionDefinition("NorteBex")]
    public class NorteBexCollectie : ICollectionFixture<Omgeving> { }
}
