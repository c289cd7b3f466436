// Stand-in for the backup host, the program that runs device backups in a process of its own and can't be had here.
// It serves the pipe that DeviceBackUp asks ("BackUp") and backs up the devices of the mobile-device stand-in (the
// folder that MOBILEDEVICE_STANDIN names) into the folder given as its argument, laid out as a device backup:
// <folder>/<UDID>/Manifest.plist (Date, Lockdown), Manifest.mbdb, and each file under the SHA-1 of "<domain>-<path>".
// HomeDomain is the device folder's root/var/mobile, MediaDomain its media/ (the device's Media folder).
// Usage: mono BackupHost.exe <backup folder>; it prints "ready" once it listens and serves until it is stopped.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Pipes;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using VelraLixTools.Plist;

namespace BackupHost
{
    internal static class Program
    {
        private static void Main(string[] args)
        {
            string backups = Directory.CreateDirectory(args[0]).FullName;
            bool first = true;
            while (true)
            {
                using (NamedPipeServerStream pipe = new NamedPipeServerStream("BackUp", PipeDirection.InOut))
                {
                    if (first)
                    {
                        Console.WriteLine("ready");
                        first = false;
                    }
                    pipe.WaitForConnection();
                    try
                    {
                        Serve(pipe, backups);
                    }
                    catch (IOException)
                    {
                        // The client went away.
                    }
                }
            }
        }

        /// <summary>
        /// Answers one request, "BackUp &lt;UDID&gt;": a line "PROGRESS &lt;percent&gt;" per file, then
        /// "COMPLETE", or "ERROR &lt;message id&gt; &lt;parameter&gt;".
        /// </summary>
        private static void Serve(Stream pipe, string backups)
        {
            StreamReader reader = new StreamReader(pipe);
            StreamWriter writer = new StreamWriter(pipe) { AutoFlush = true };
            string[] request = (reader.ReadLine() ?? "").Split(' ');
            string root = Environment.GetEnvironmentVariable("MOBILEDEVICE_STANDIN") ?? "";
            if (request.Length != 2 || request[0] != "BackUp" || !Directory.Exists(Path.Combine(root, request[1])))
            {
                writer.WriteLine("ERROR MSG_COM_Device_Not_Found " + request.Last());
                return;
            }
            Backup(Path.Combine(root, request[1]), Path.Combine(backups, request[1]), percent => writer.WriteLine("PROGRESS " + percent));
            writer.WriteLine("COMPLETE");
        }

        private static void Backup(string device, string target, Action<int> progress)
        {
            List<string[]> files = Files(Path.Combine(device, "root", "var", "mobile"), "HomeDomain", "")
                .Concat(Files(Path.Combine(device, "media"), "MediaDomain", "Media/")).ToList();
            if (Directory.Exists(target))
            {
                Directory.Delete(target, true);
            }
            Directory.CreateDirectory(target);
            using (BinaryWriter mbdb = new BinaryWriter(File.Create(Path.Combine(target, "Manifest.mbdb"))))
            {
                mbdb.Write(Encoding.ASCII.GetBytes("mbdb"));
                mbdb.Write(new byte[] { 5, 0 });
                for (int i = 0; i < files.Count; i++)
                {
                    string domain = files[i][0], path = files[i][1];
                    FileInfo file = new FileInfo(files[i][2]);
                    file.CopyTo(Path.Combine(target, Sha1(domain + "-" + path)));
                    Text(mbdb, domain);
                    Text(mbdb, path);
                    Text(mbdb, null);
                    Text(mbdb, null);
                    Text(mbdb, null);
                    int time = (int)(file.LastWriteTimeUtc - new DateTime(1970, 1, 1)).TotalSeconds;
                    BigEndian(mbdb, 0x81A4, 2);
                    BigEndian(mbdb, i + 1, 8);
                    BigEndian(mbdb, 501, 4);
                    BigEndian(mbdb, 501, 4);
                    BigEndian(mbdb, time, 4);
                    BigEndian(mbdb, time, 4);
                    BigEndian(mbdb, time, 4);
                    BigEndian(mbdb, file.Length, 8);
                    mbdb.Write(new byte[] { 0, 0 });
                    progress((i + 1) * 100 / files.Count);
                }
            }
            PListReadWrite.writeXml(new Dictionary<string, object> { { "Date", DateTime.Now }, { "Lockdown", Lockdown(device) }, { "IsEncrypted", false } },
                Path.Combine(target, "Manifest.plist"));
        }

        /// <summary>
        /// Domain, path in the domain and local file of each file under the folder.
        /// </summary>
        private static IEnumerable<string[]> Files(string folder, string domain, string prefix)
        {
            if (!Directory.Exists(folder))
            {
                return new string[0][];
            }
            return Directory.GetFiles(folder, "*", SearchOption.AllDirectories)
                .Select(file => new[] { domain, prefix + file.Substring(folder.Length + 1).Replace(Path.DirectorySeparatorChar, '/'), file });
        }

        /// <summary>
        /// The device's own values from its lockdown.plist (none when it can't be read).
        /// </summary>
        private static Dictionary<string, object> Lockdown(string device)
        {
            try
            {
                Dictionary<string, object> values = PListReadWrite.readPlist(Path.Combine(device, "lockdown.plist")) as Dictionary<string, object>;
                return values.Where(pair => !(pair.Value is Dictionary<string, object>)).ToDictionary(pair => pair.Key, pair => pair.Value);
            }
            catch (Exception)
            {
                return new Dictionary<string, object>();
            }
        }

        private static string Sha1(string text)
        {
            using (SHA1 sha1 = SHA1.Create())
            {
                return BitConverter.ToString(sha1.ComputeHash(Encoding.UTF8.GetBytes(text))).Replace("-", "").ToLowerInvariant();
            }
        }

        private static void Text(BinaryWriter writer, string text)
        {
            if (text == null)
            {
                writer.Write(new byte[] { 0xFF, 0xFF });
                return;
            }
            byte[] bytes = Encoding.UTF8.GetBytes(text);
            BigEndian(writer, bytes.Length, 2);
            writer.Write(bytes);
        }

        private static void BigEndian(BinaryWriter writer, long value, int size)
        {
            for (int i = size - 1; i >= 0; i--)
            {
                writer.Write((byte)(value >> (8 * i)));
            }
        }
    }
}
