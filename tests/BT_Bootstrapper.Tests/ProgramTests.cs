using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;
using Xunit;

namespace BT_Bootstrapper.Tests
{
    public class ProgramTests
    {
        /// <summary>
        /// Port 0 lets the OS pick a free port, but it is released before use, so another process
        /// could take it.
        /// </summary>
        static int FreePort()
        {
            var Listener = new TcpListener(IPAddress.Loopback, 0);
            Listener.Start();
            int Port = ((IPEndPoint)Listener.LocalEndpoint).Port;
            Listener.Stop();
            return Port;
        }

        // Runs the built program in a pseudo-terminal in Folder, presses a key once Until shows, returns its output.
        static string Run(string Folder, string Url, string Until)
        {
            // script runs the program under a pseudo-terminal, returns its exit code and sends the
            // transcript to /dev/null.
            var Info = new ProcessStartInfo("script", $"-qfec \"dotnet {typeof(Logger).Assembly.Location}\" /dev/null")
            { WorkingDirectory = Folder, RedirectStandardInput = true, RedirectStandardOutput = true };
            Info.Environment["BT_HOME_URL"] = Url;
            using var Process = System.Diagnostics.Process.Start(Info)!;
            var Output = new StringBuilder();
            // Reading char by char means a prompt that has no trailing newline still shows up.
            var Reader = Task.Run(() => { int C; while ((C = Process.StandardOutput.Read()) >= 0) lock (Output) Output.Append((char)C); });
            // Waits at most 600 × 100 ms = 60 s.
            for (int i = 0; i < 600 && !Text().Contains(Until); i++) Thread.Sleep(100);
            Process.StandardInput.Write("x");
            Process.StandardInput.Flush();
            Assert.True(Process.WaitForExit(10000), Text());
            Reader.Wait();
            return Text();

            // Strips ANSI colour codes so assertions match plain text.
            string Text() { lock (Output) return Regex.Replace(Output.ToString(), @"\e\[[0-9;]*m", ""); }
        }

        [Fact]
        public void StartUnpacksServedZip()
        {
            string Root = AppContext.BaseDirectory;
            while (!File.Exists(Path.Combine(Root, "stubs", "server.sh"))) Root = Path.GetDirectoryName(Root)!;
            int Port = FreePort();
            using var Server = Process.Start("bash", $"{Path.Combine(Root, "stubs", "server.sh")} {Port}");
            try
            {
                for (int i = 0; i < 100; i++)
                {
                    // Retries for up to 100 × 100 ms = 10 s until the stub server accepts
                    // connections.
                    try { new TcpClient("127.0.0.1", Port).Dispose(); break; } catch (SocketException) { Thread.Sleep(100); }
                }
                string Folder = Directory.CreateTempSubdirectory().FullName;
                Directory.CreateDirectory(Path.Combine(Folder, "BT_Home"));
                // These stale files show whether the old folder and zip get replaced.
                File.WriteAllText(Path.Combine(Folder, "BT_Home", "old.txt"), "stale");
                File.WriteAllText(Path.Combine(Folder, "BT_Home.zip"), "stale");
                string Output = Run(Folder, $"http://127.0.0.1:{Port}/BT_Home.zip", "Thanh cong...");
                Assert.Contains("[INFO] -> Thanh cong...", Output);
                Assert.Equal(new[] { Path.Combine(Folder, "BT_Home", "BaiTap1.txt") }, Directory.GetFiles(Path.Combine(Folder, "BT_Home")));
                Assert.False(File.Exists(Path.Combine(Folder, "BT_Home.zip")));
            }
            finally { Server.Kill(true); }
        }

        [Fact]
        public void FailedDownloadLogsErrorAndLeavesNoZip()
        {
            string Folder = Directory.CreateTempSubdirectory().FullName;
            // Nothing listens on a just-freed port, so the download fails.
            string Output = Run(Folder, $"http://127.0.0.1:{FreePort()}/BT_Home.zip", "File da bi ma hoa....");
            Assert.Contains("[ERROR] -> ", Output);
            Assert.Contains("[INFO] -> File da bi ma hoa....", Output);
            Assert.False(File.Exists(Path.Combine(Folder, "BT_Home.zip")));
        }
    }
}
