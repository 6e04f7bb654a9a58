using System;
using System.IO;
using Xunit;

// Config reads and writes femaletroops.ini in the working directory, which the whole process shares.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace FemaleTroops.Tests
{
    /// <summary>Runs each test in a directory of its own.</summary>
    public abstract class InTempDirectory : IDisposable
    {
        private readonly string previous = Directory.GetCurrentDirectory();
        private readonly string directory = Directory.CreateTempSubdirectory().FullName;

        protected InTempDirectory() => Directory.SetCurrentDirectory(directory);

        public void Dispose()
        {
            Directory.SetCurrentDirectory(previous);
            Directory.Delete(directory, true);
        }
    }
}
