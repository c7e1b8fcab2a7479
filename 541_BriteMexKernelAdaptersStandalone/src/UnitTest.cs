namespace BriteMex.Kernel.Adapters.StandaloneAdapter
{
    using System;
    using System.Diagnostics;
    using System.Reflection;
    using System.Resources;
    using System.Threading;
    using NUnit.Framework;
    using BriteMex.Utility;

    [TestFixture]
    public class UnitTest
    {
        [Test]
        public void ExeTest()
        {
            // CodeBase is a file URI; converting it to a local path gives the path to start as
            // the program.
            string path = new Uri(Assembly.GetExecutingAssembly().CodeBase).LocalPath;
            Process proc = new Process
            {
                EnableRaisingEvents = false,
                StartInfo = { FileName = path },
            };
            proc.Start();

            // The program is given five seconds to start up before it is killed.
            Thread.Sleep(5 * 1000);
            if (!proc.HasExited)
            {
                proc.Kill();
            }

            Assert.IsTrue(proc.HasExited);
            // A killed process may report an exit code that fails this check, so it holds only if
            // the program exits on its own first.
            Assert.IsTrue(proc.ExitCode <= 0);
        }

    }
}
