/*
 * Downloads a zip archive from ServerUrl into the working directory, extracts it there and then
 * removes the zip. Main first clears any earlier zip and BT_Home folder, then starts the download
 * asynchronously and waits for a key press. Wc_DownloadFileCompleted runs while Main is blocked
 * and does the extraction and cleanup.
 */
using System;
using System.ComponentModel;
using System.IO;
using System.IO.Compression;
using System.Net;

namespace BT_Bootstrapper
{
    public static class Program
    {
        static string CurrentDirectory { get; } = Environment.CurrentDirectory;
        static string ZipLocation { get; } = Path.Combine(CurrentDirectory, "BT_Home.zip");
        static string DirectoryLocation { get; } = Path.Combine(CurrentDirectory, "BT_Home");
        /// <summary>
        /// When BT_HOME_URL is set, its value replaces the default address.
        /// </summary>
        static string ServerUrl { get; } = Environment.GetEnvironmentVariable("BT_HOME_URL") ?? "https://files.example/BT_Home.zip";

        /// <summary>
        /// Both flags default to true. The completion handler passes false for the directory, so
        /// there only the zip is removed.
        /// </summary>
        private static void DeleteDirectories(bool DeleteZip = true, bool DeleteDirectory = true)
        {
            if (DeleteZip && File.Exists(ZipLocation)) File.Delete(ZipLocation);
            if (DeleteDirectory && Directory.Exists(DirectoryLocation)) Directory.Delete(DirectoryLocation, true);
        }
        private static void Wc_DownloadFileCompleted(object sender, AsyncCompletedEventArgs e)
        {
            if (e.Cancelled || e.Error != null)
            {
                if (e.Error != null)
                {
                    Logger.Log(e.Error.Message, Logger.LogType.Error);
                }
                // Removing the zip here means the existence check below finds no file and takes
                // the else branch.
                DeleteDirectories(true, false);
            }
            if (File.Exists(ZipLocation))
            {
                // Extracts into the working directory itself, not into DirectoryLocation.
                ZipFile.ExtractToDirectory(ZipLocation, CurrentDirectory);
                DeleteDirectories(true, false);
                Logger.Log("Thanh cong...", Logger.LogType.Info);
            }
            else
            {
                Logger.Log("File da bi ma hoa....", Logger.LogType.Info);
            }
        }
        private static void Main(string[] args)
        {
            Console.Title = "Bootstrapper Bai Tap";
            Logger.Log("Dang ket noi toi server...", Logger.LogType.Info);
            Logger.Log("Dang kiem tra file...", Logger.LogType.Info);
            DeleteDirectories();
            // A null Proxy sends requests directly instead of through a system proxy.
            using (WebClient wc = new WebClient() { Proxy = null })
            {
                wc.DownloadFileCompleted += Wc_DownloadFileCompleted;
                wc.DownloadFileAsync(new Uri(ServerUrl), ZipLocation);
                Logger.Log("Dang tai...");
            }
            // Blocks here so the process stays alive while the download completes and its handler
            // runs.
            Console.ReadKey();
        }
    }
}
