using System.Diagnostics;
using System.IO;
using System.Reflection;
using Xunit;

namespace Norrano.Tests.KillGraphicEngine
{
    public class KillGraphicEngineTests
    {
        private static void RunProgram()
        {
            Assembly program = Assembly.Load("KillGraphicEngine");
            program.GetType("KillGraphicEngine.Program")
                .GetMethod("Main", BindingFlags.Static | BindingFlags.NonPublic)
                .Invoke(null, new object[] { new string[0] });
        }

        [Fact]
        public void Main_EndsTheRunningGraphicsCardEngine_AndDoesNothingWhenNoneRuns()
        {
            string folder = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            Directory.CreateDirectory(folder);
            string engine = Path.Combine(folder, "GraphicsCardEngine");
            File.Copy("/bin/sleep", engine);

            using (Process running = Process.Start(engine, "60"))
            {
                RunProgram();

                Assert.True(running.WaitForExit(5000));
            }

            RunProgram();
            Assert.Empty(Process.GetProcessesByName("GraphicsCardEngine"));
        }
    }
}
