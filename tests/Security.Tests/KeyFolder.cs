using System;
using System.Diagnostics;
using System.IO;
using Xunit;

// The key stand-in is chosen by an environment variable of the process, and the dialogs share one
// thread's loop: the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Security.Tests
{
    /// <summary>
    /// A fresh key of the UKey stand-in, made by stubs/ReadKeyDll/make-key.sh and plugged in
    /// (UKEY_DIR) until disposed.
    /// </summary>
    internal sealed class KeyFolder : IDisposable
    {
        public const string Pin = "123456";

        public static readonly string Root = FindRoot();

        public KeyFolder(string options = "")
        {
            Dir = Path.Combine(Path.GetTempPath(), "ukey-" + Guid.NewGuid().ToString("N"));
            var process = Process.Start(new ProcessStartInfo("bash", $"\"{Path.Combine(Root, "stubs", "ReadKeyDll", "make-key.sh")}\" \"{Dir}\" {options}") { UseShellExecute = false, RedirectStandardOutput = true });
            process.StandardOutput.ReadToEnd();
            process.WaitForExit();
            Assert.Equal(0, process.ExitCode);
            PlugIn(Dir);
            Gallera.Licence.Ukey.hasVerifyPinCode = false;
            Gallera.Licence.Ukey.lastUserPinCode = null;
        }

        public string Dir { get; }

        public string Serial => File.ReadAllText(Path.Combine(Dir, "serial")).Trim();

        public string PathOf(string file) => Path.Combine(Dir, file);

        public static void PlugIn(string dirs) => Environment.SetEnvironmentVariable("UKEY_DIR", dirs);

        public void Dispose()
        {
            PlugIn(null);
            Directory.Delete(Dir, true);
        }

        private static string FindRoot()
        {
            var dir = new DirectoryInfo(AppDomain.CurrentDomain.BaseDirectory);
            while (!File.Exists(Path.Combine(dir.FullName, "Security.sln"))) dir = dir.Parent;
            return dir.FullName;
        }
    }
}
