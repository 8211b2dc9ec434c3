using System;
using System.IO;
using Example;
using Xunit;

// The plugin and the stand-ins keep static state and Harmony patches are process-wide.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace JALVATOR.StationUpgrade.Tests
{
    /// <summary>
    /// A fresh world from the example's host with the plugin loaded by its loader and its own
    /// config folder; Run gives what the commands printed.
    /// </summary>
    internal sealed class Session : IDisposable
    {
        private readonly StringWriter _out = new StringWriter();
        private readonly string _config = Path.Combine(Path.GetTempPath(), "su-tests-" + Guid.NewGuid().ToString("N"));

        internal Session()
        {
            Host = new Host(_out, _config);
        }

        internal Host Host { get; }

        internal string ConfigFile => Path.Combine(_config, "jalvator.stationupgrade.cfg");

        internal string Run(params string[] lines)
        {
            int start = _out.GetStringBuilder().Length;
            foreach (string line in lines)
            {
                Host.Run(line);
            }
            return _out.ToString().Substring(start);
        }

        public void Dispose()
        {
            Host.Dispose();
            if (Directory.Exists(_config))
            {
                Directory.Delete(_config, true);
            }
        }
    }
}
