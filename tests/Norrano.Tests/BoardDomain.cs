using System;
using System.IO;
using System.Linq;

namespace Norrano.Tests
{
    /// <summary>
    /// A domain of its own over a copy of bin/ whose native stand-ins (and the libboard.so beside them) first
    /// load with NORRANO_BOARD naming another board file of stubs/: Mono binds each native entry once per
    /// process, so a second board needs a second copy of the libraries.
    /// </summary>
    public sealed class BoardDomain : IDisposable
    {
        static readonly string Bin = Path.GetDirectoryName(typeof(BoardDomain).Assembly.Location);
        readonly string copy = Path.Combine(Path.GetTempPath(), "board_" + Guid.NewGuid().ToString("N"));
        readonly string board;
        readonly AppDomain domain;

        public BoardDomain(string boardFile)
        {
            board = Path.Combine(Bin, "..", "stubs", boardFile);
            Directory.CreateDirectory(copy);
            foreach (string name in Directory.GetFiles(Bin).Where(f => f.EndsWith(".dll") || f.EndsWith(".exe") || f.EndsWith(".config") || f.EndsWith(".so")))
                File.Copy(name, InCopy(Path.GetFileName(name)));
            domain = AppDomain.CreateDomain(boardFile, null, new AppDomainSetup { ApplicationBase = copy });
        }

        /// <summary>An object of the tests' own, made in the domain.</summary>
        public T Create<T>() { return (T)domain.CreateInstanceFromAndUnwrap(InCopy("Norrano.Tests.dll"), typeof(T).FullName); }

        /// <summary>Runs what loads the stand-ins, with NORRANO_BOARD naming the board.</summary>
        public void OnBoard(Action run)
        {
            string previous = Environment.GetEnvironmentVariable("NORRANO_BOARD");
            Environment.SetEnvironmentVariable("NORRANO_BOARD", board);
            try { run(); }
            finally { Environment.SetEnvironmentVariable("NORRANO_BOARD", previous); }
        }

        public string InCopy(string name) { return Path.Combine(copy, name); }

        public void Dispose()
        {
            AppDomain.Unload(domain);
            Directory.Delete(copy, true);
        }
    }
}
