/*
 * Tests CrossMachineLock on a lock file in a fresh directory. The owner writes its machine name
 * and process id as two lines, may acquire again, and deletes the file on release even while
 * another handle reads it. A lock file with another owner or unreadable content is neither taken
 * nor released and stays unchanged.
 */
using System;
using System.Diagnostics;
using System.IO;
using BaseLibrary.IO;
using Xunit;

namespace Tests.Projects
{
    public class LockTests
    {
        [Fact]
        public void CrossMachineLockIsHeldByOneProcessUntilReleased()
        {
            string dir = TestFiles.NewDirectory();
            string lockFile = Path.Combine(dir, "Projekt.lock");
            using (var crossLock = new CrossMachineLock(dir, "Projekt.lock"))
            {
                Assert.True(crossLock.TryAcquireLock());
                Assert.Equal(new[] { Environment.MachineName, Process.GetCurrentProcess().Id.ToString() }, File.ReadAllLines(lockFile));
                // Acquiring a lock this process already holds succeeds again.
                Assert.True(crossLock.TryAcquireLock());
                // Another process polling the lock reads the file meanwhile.
                using (File.OpenRead(lockFile))
                {
                    Assert.True(crossLock.ReleaseLock());
                }
            }
            // The file is gone after the release inside the using block.
            Assert.False(File.Exists(lockFile));
        }

        [Fact]
        public void CrossMachineLockOfAnotherOwnerOrUnreadableIsNotTaken()
        {
            string dir = TestFiles.NewDirectory();
            string lockFile = Path.Combine(dir, "Projekt.lock");
            var crossLock = new CrossMachineLock(dir, "Projekt.lock");
            // The first content names this machine with process id -7, which is not this process.
            // The second content has a machine name but no id line.
            foreach (string content in new[] { Environment.MachineName + "\n-7\n", "Rechner\n" })
            {
                File.WriteAllText(lockFile, content);
                Assert.False(crossLock.TryAcquireLock());
                Assert.False(crossLock.ReleaseLock());
                // A refused acquire or release leaves the file byte for byte as written.
                Assert.Equal(content, File.ReadAllText(lockFile));
            }
        }
    }
}
