// Part of the stand-in for Apple's mobile-device library (see AppleMobileDeviceAPI.cs): the device
// side of the services other than AFC, each speaking its protocol as the project's service classes
// expect it (4-byte big-endian length + XML plist) and reading and changing the device folder.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Text;
using ICSharpCode.SharpZipLib.Zip;
using VelraLixTools.Plist;

namespace IPhoneConnector
{
    /// <summary>
    /// Frames plists: each message is a 4-byte big-endian length and an XML plist.
    /// </summary>
    internal abstract class FramedPlistConnection : StandInServiceConnection
    {
        private readonly List<byte> pending = new List<byte>();
        protected readonly StandInDevice Device;

        protected FramedPlistConnection(StandInDevice device)
        {
            Device = device;
        }

        public override void FromHost(byte[] data)
        {
            pending.AddRange(data);
            while (pending.Count >= 4)
            {
                int length = (pending[0] << 24) | (pending[1] << 16) | (pending[2] << 8) | pending[3];
                if (pending.Count < 4 + length)
                {
                    return;
                }
                byte[] body = pending.Skip(4).Take(length).ToArray();
                pending.RemoveRange(0, 4 + length);
                OnMessage(PListReadWrite.readPlist(body));
            }
        }

        protected abstract void OnMessage(object message);

        protected void Reply(object message)
        {
            byte[] body = Encoding.UTF8.GetBytes(PListReadWrite.writeXml(message));
            SendToHost(new[] { (byte)(body.Length >> 24), (byte)(body.Length >> 16), (byte)(body.Length >> 8), (byte)body.Length });
            SendToHost(body);
        }

        protected static Dictionary<string, object> Dict(params object[] pairs)
        {
            Dictionary<string, object> dict = new Dictionary<string, object>();
            for (int i = 0; i < pairs.Length; i += 2)
            {
                dict[(string)pairs[i]] = pairs[i + 1];
            }
            return dict;
        }

        protected string Local(string relative)
        {
            return Path.Combine(Device.Folder, relative.Replace('/', Path.DirectorySeparatorChar));
        }

        protected Dictionary<string, object> ReadPlistFile(string relative)
        {
            string path = Local(relative);
            return File.Exists(path) ? (Dictionary<string, object>)PListReadWrite.readPlist(path) : new Dictionary<string, object>();
        }

        protected void WritePlistFile(string relative, object value)
        {
            string path = Local(relative);
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            PListReadWrite.writeXml(value, path);
        }
    }

    /// <summary>
    /// com.apple.mobile.installation_proxy over apps.plist (bundle id → the app's attributes) and
    /// the app sandboxes: Browse, Install and Upgrade of a package staged in the media folder (an
    /// .ipa or an .app folder), Uninstall, Archive to /ApplicationArchives/&lt;id&gt;.zip and
    /// RemoveArchive, each reporting its progress and ending with Status Complete or an Error.
    /// </summary>
    internal sealed class InstallationProxyConnection : FramedPlistConnection
    {
        public InstallationProxyConnection(StandInDevice device) : base(device)
        {
        }

        protected override void OnMessage(object message)
        {
            Dictionary<string, object> request = (Dictionary<string, object>)message;
            Dictionary<string, object> options = request.ContainsKey("ClientOptions") ? request["ClientOptions"] as Dictionary<string, object> : null;
            string command = (string)request["Command"];
            string id = request.ContainsKey("ApplicationIdentifier") ? (string)request["ApplicationIdentifier"] : null;
            try
            {
                switch (command)
                {
                    case "Browse":
                        Browse(options);
                        break;
                    case "Install":
                    case "Upgrade":
                        Install((string)request["PackagePath"]);
                        break;
                    case "Uninstall":
                        Uninstall(id);
                        break;
                    case "Archive":
                        Archive(id, options != null && options.ContainsKey("ArchiveType") ? (string)options["ArchiveType"] : "All");
                        break;
                    case "RemoveArchive":
                        RemoveArchive(id);
                        break;
                    default:
                        throw new InvalidOperationException("UnknownCommand");
                }
                Reply(Dict("Status", "Complete"));
            }
            catch (Exception ex)
            {
                Reply(Dict("Error", ex is InvalidOperationException ? ex.Message : "APIInternalError", "ErrorDescription", ex.Message));
            }
        }

        Dictionary<string, object> Apps()
        {
            return ReadPlistFile("apps.plist");
        }

        void Progress(string status, long percent)
        {
            Reply(Dict("Status", status, "PercentComplete", percent));
        }

        void Browse(Dictionary<string, object> options)
        {
            string type = options != null && options.ContainsKey("ApplicationType") ? (string)options["ApplicationType"] : "Any";
            List<object> wanted = options != null && options.ContainsKey("ReturnAttributes") ? options["ReturnAttributes"] as List<object> : null;
            List<object> list = new List<object>();
            foreach (Dictionary<string, object> app in Apps().Values.OfType<Dictionary<string, object>>())
            {
                if (type != "Any" && !string.Equals(type, app.ContainsKey("ApplicationType") ? (string)app["ApplicationType"] : "", StringComparison.OrdinalIgnoreCase))
                {
                    continue;
                }
                list.Add(wanted == null ? app : app.Where(a => wanted.Contains(a.Key)).ToDictionary(a => a.Key, a => a.Value));
            }
            Reply(Dict("Status", "BrowsingApplications", "CurrentIndex", 0L, "CurrentAmount", (long)list.Count, "Total", (long)list.Count, "CurrentList", list));
        }

        /// <summary>
        /// The app bundle's files by their path inside it, from an .ipa (Payload/Name.app/…) or
        /// an .app folder; an .ipa's iTunesMetadata.plist goes beside the bundle.
        /// </summary>
        static Dictionary<string, byte[]> ReadPackage(string package, out string bundleName, out byte[] metadata)
        {
            Dictionary<string, byte[]> files = new Dictionary<string, byte[]>();
            bundleName = null;
            metadata = null;
            if (Directory.Exists(package))
            {
                bundleName = Path.GetFileName(package);
                foreach (string file in Directory.GetFiles(package, "*", SearchOption.AllDirectories))
                {
                    files[file.Substring(package.Length + 1).Replace(Path.DirectorySeparatorChar, '/')] = File.ReadAllBytes(file);
                }
                return files;
            }
            using (ICSharpCode.SharpZipLib.Zip.ZipFile zip = new ICSharpCode.SharpZipLib.Zip.ZipFile(package))
            {
                foreach (ZipEntry entry in zip)
                {
                    if (entry.Name == "iTunesMetadata.plist")
                    {
                        metadata = Read(zip, entry);
                        continue;
                    }
                    string[] parts = entry.Name.Split('/');
                    if (!entry.IsFile || parts.Length < 3 || parts[0] != "Payload" || !parts[1].EndsWith(".app"))
                    {
                        continue;
                    }
                    bundleName = parts[1];
                    files[string.Join("/", parts.Skip(2))] = Read(zip, entry);
                }
            }
            return files;
        }

        static byte[] Read(ICSharpCode.SharpZipLib.Zip.ZipFile zip, ZipEntry entry)
        {
            using (Stream input = zip.GetInputStream(entry))
            using (MemoryStream bytes = new MemoryStream())
            {
                input.CopyTo(bytes);
                return bytes.ToArray();
            }
        }

        void Install(string packagePath)
        {
            string package = Path.Combine(Device.MediaRoot, packagePath.Trim('/').Replace('/', Path.DirectorySeparatorChar));
            if (!File.Exists(package) && !Directory.Exists(package))
            {
                throw new InvalidOperationException("PackageInspectionFailed");
            }
            Progress("CreatingStagingDirectory", 5);
            string bundleName;
            byte[] metadata;
            Dictionary<string, byte[]> files = ReadPackage(package, out bundleName, out metadata);
            if (bundleName == null || !files.ContainsKey("Info.plist"))
            {
                throw new InvalidOperationException("PackageInspectionFailed");
            }
            Progress("ExtractingPackage", 15);
            Dictionary<string, object> info = (Dictionary<string, object>)PListReadWrite.readPlist(files["Info.plist"]);
            string id = (string)info["CFBundleIdentifier"];
            string container = Device.ContainerRoot(id);
            foreach (string folder in new[] { "Documents", "Library", "tmp" })
            {
                Directory.CreateDirectory(Path.Combine(container, folder));
            }
            foreach (KeyValuePair<string, byte[]> file in files)
            {
                string target = Path.Combine(container, bundleName, file.Key.Replace('/', Path.DirectorySeparatorChar));
                Directory.CreateDirectory(Path.GetDirectoryName(target));
                File.WriteAllBytes(target, file.Value);
            }
            if (metadata != null)
            {
                File.WriteAllBytes(Path.Combine(container, "iTunesMetadata.plist"), metadata);
            }
            Progress("InstallingApplication", 60);
            Dictionary<string, object> app = Dict("CFBundleIdentifier", id, "ApplicationType", "User",
                "StaticDiskUsage", files.Values.Sum(f => (long)f.Length), "DynamicDiskUsage", 0L);
            foreach (string key in new[] { "CFBundleDisplayName", "CFBundleName", "CFBundleVersion", "MinimumOSVersion", "UIDeviceFamily" })
            {
                if (info.ContainsKey(key))
                {
                    app[key] = info[key];
                }
            }
            Dictionary<string, object> apps = Apps();
            apps[id] = app;
            WritePlistFile("apps.plist", apps);
            Progress("GeneratingApplicationMap", 90);
        }

        void Uninstall(string id)
        {
            Dictionary<string, object> apps = Apps();
            if (id == null || !apps.Remove(id))
            {
                throw new InvalidOperationException("APIInternalError");
            }
            Progress("RemovingApplication", 50);
            WritePlistFile("apps.plist", apps);
            if (Directory.Exists(Device.ContainerRoot(id)))
            {
                Directory.Delete(Device.ContainerRoot(id), true);
            }
        }

        string ArchivePath(string id)
        {
            return Path.Combine(Device.MediaRoot, "ApplicationArchives", id + ".zip");
        }

        static void AddFolder(ZipOutputStream zip, string folder, string prefix)
        {
            foreach (string file in Directory.GetFiles(folder, "*", SearchOption.AllDirectories))
            {
                zip.PutNextEntry(new ZipEntry(prefix + file.Substring(folder.Length + 1).Replace(Path.DirectorySeparatorChar, '/')));
                byte[] data = File.ReadAllBytes(file);
                zip.Write(data, 0, data.Length);
            }
        }

        /// <summary>
        /// All packs the app and its data, ApplicationOnly the app, DocumentsOnly the data.
        /// </summary>
        void Archive(string id, string archiveType)
        {
            string container = id == null ? null : Device.ContainerRoot(id);
            if (container == null || !Apps().ContainsKey(id) || !Directory.Exists(container))
            {
                throw new InvalidOperationException("APIInternalError");
            }
            Progress("ArchivingApplication", 40);
            Directory.CreateDirectory(Path.GetDirectoryName(ArchivePath(id)));
            using (ZipOutputStream zip = new ZipOutputStream(File.Create(ArchivePath(id))))
            {
                string metadata = Path.Combine(container, "iTunesMetadata.plist");
                if (File.Exists(metadata))
                {
                    zip.PutNextEntry(new ZipEntry("iTunesMetadata.plist"));
                    byte[] data = File.ReadAllBytes(metadata);
                    zip.Write(data, 0, data.Length);
                }
                foreach (string folder in Directory.GetDirectories(container))
                {
                    string name = Path.GetFileName(folder);
                    bool bundle = name.EndsWith(".app");
                    if (bundle ? archiveType != "DocumentsOnly" : archiveType != "ApplicationOnly")
                    {
                        AddFolder(zip, folder, (bundle ? "Payload/" : "Container/") + name + "/");
                    }
                }
            }
        }

        void RemoveArchive(string id)
        {
            if (id == null || !File.Exists(ArchivePath(id)))
            {
                throw new InvalidOperationException("APIInternalError");
            }
            File.Delete(ArchivePath(id));
        }
    }

    /// <summary>
    /// com.apple.mobile.file_relay: the sources asked for, packed from the device folder's root/ as
    /// one gzip'd cpio archive that follows the reply unframed.
    /// </summary>
    internal sealed class FileRelayConnection : FramedPlistConnection
    {
        static readonly Dictionary<string, string[]> sources = new Dictionary<string, string[]>
        {
            { "UserDatabases", new[] { "var/mobile/Library/AddressBook", "var/mobile/Library/Calendar", "var/mobile/Library/CallHistory", "var/mobile/Library/SMS", "var/mobile/Library/Notes" } },
            { "Voicemail", new[] { "var/mobile/Library/Voicemail" } }
        };

        public FileRelayConnection(StandInDevice device) : base(device)
        {
        }

        protected override void OnMessage(object message)
        {
            List<object> wanted = ((Dictionary<string, object>)message)["Sources"] as List<object>;
            if (wanted == null || wanted.Count == 0 || wanted.Any(s => !sources.ContainsKey(s as string ?? "")))
            {
                Reply(Dict("Error", "InvalidSource"));
                return;
            }
            MemoryStream archive = new MemoryStream();
            written = 0;
            using (GZipStream gzip = new GZipStream(archive, CompressionMode.Compress, true))
            {
                foreach (string folder in wanted.SelectMany(s => sources[(string)s]))
                {
                    string local = Local("root/" + folder);
                    if (Directory.Exists(local))
                    {
                        Entry(gzip, folder, 0x41ed, new byte[0]);
                        foreach (string item in Directory.GetFileSystemEntries(local, "*", SearchOption.AllDirectories).OrderBy(p => p, StringComparer.Ordinal))
                        {
                            string name = folder + "/" + item.Substring(local.Length + 1).Replace(Path.DirectorySeparatorChar, '/');
                            Entry(gzip, name, Directory.Exists(item) ? 0x41ed : 0x81a4, Directory.Exists(item) ? new byte[0] : File.ReadAllBytes(item));
                        }
                    }
                }
                Entry(gzip, "TRAILER!!!", 0, new byte[0]);
            }
            Reply(Dict("Status", "Acknowledged"));
            SendToHost(archive.ToArray());
        }

        private long written;

        void Entry(Stream cpio, string name, int mode, byte[] data)
        {
            string path = name == "TRAILER!!!" ? name : "./" + name;
            byte[] header = Encoding.ASCII.GetBytes(string.Format("070701{0:X8}{1:X8}{2:X8}{3:X8}{4:X8}{5:X8}{6:X8}{7:X8}{8:X8}{9:X8}{10:X8}{11:X8}{12:X8}",
                0, mode, 501, 501, 1, 0, data.Length, 0, 0, 0, 0, Encoding.UTF8.GetByteCount(path) + 1, 0));
            byte[] nameBytes = Encoding.UTF8.GetBytes(path + "\0");
            Write(cpio, header);
            Write(cpio, nameBytes);
            Write(cpio, new byte[(4 - written % 4) % 4]);
            Write(cpio, data);
            Write(cpio, new byte[(4 - written % 4) % 4]);
        }

        void Write(Stream cpio, byte[] data)
        {
            cpio.Write(data, 0, data.Length);
            written += data.Length;
        }
    }

    /// <summary>
    /// com.apple.mobilesync: the DeviceLink / SyncData exchange over the records in
    /// mobilesync/&lt;domain&gt;.plist (record id → record). The device speaks first (its version
    /// exchange) and answers every host message but pings. All records go out in batches, each
    /// acknowledged by the host: first the records that refer to no other record (contacts,
    /// calendars, ...), then one batch per kind of the others; records the host sends are stored,
    /// and a record sent as a string (its own id, or "___EmptyParameterString___") is deleted with
    /// the records that refer to it.
    /// </summary>
    internal sealed class MobileSyncConnection : FramedPlistConnection
    {
        const string Empty = "___EmptyParameterString___";
        private bool readyToReceive;
        private readonly Queue<Dictionary<string, object>> batches = new Queue<Dictionary<string, object>>();

        public MobileSyncConnection(StandInDevice device) : base(device)
        {
            Reply(new List<object> { "DLMessageVersionExchange", 300L, 100L });
        }

        string Store(string domain)
        {
            return "mobilesync/" + domain + ".plist";
        }

        protected override void OnMessage(object message)
        {
            List<object> request = (List<object>)message;
            string domain = request.Count > 1 ? request[1] as string : null;
            switch ((string)request[0])
            {
                case "DLMessageVersionExchange":
                    Reply(new List<object> { "DLMessageDeviceReady" });
                    break;
                case "SDMessageSyncDataClassWithDevice":
                    readyToReceive = false;
                    Reply(new List<object> { "SDMessageSyncDataClassWithComputer", domain, request[2], "---" });
                    break;
                case "SDMessageGetAllRecordsFromDevice":
                    Batch(domain, ReadPlistFile(Store(domain)));
                    Reply(new List<object> { "SDMessageProcessChanges", domain, batches.Dequeue(), batches.Count > 0, Empty });
                    break;
                case "SDMessageGetChangesFromDevice":
                    if (!readyToReceive)
                    {
                        Reply(new List<object> { "SDMessageProcessChanges", domain, new Dictionary<string, object>(), false, Empty });
                    }
                    break;
                case "SDMessageAcknowledgeChangesFromDevice":
                    if (batches.Count > 0)
                    {
                        Reply(new List<object> { "SDMessageProcessChanges", domain, batches.Dequeue(), batches.Count > 0, Empty });
                    }
                    else if (!readyToReceive)
                    {
                        readyToReceive = true;
                        Reply(new List<object> { "SDMessageDeviceReadyToReceiveChanges", domain });
                    }
                    break;
                case "SDMessageProcessChanges":
                    Apply(domain, request[2] as Dictionary<string, object>);
                    break;
            }
        }

        /// <summary>
        /// Queues the records: those whose values name no other record first, then the others
        /// by their entity name.
        /// </summary>
        void Batch(string domain, Dictionary<string, object> records)
        {
            batches.Clear();
            if (domain == "com.apple.Bookmarks" || domain == "com.apple.Notes")
            {
                // Their readers take the first batch only.
                batches.Enqueue(records);
                return;
            }
            Dictionary<string, Dictionary<string, object>> byKind = new Dictionary<string, Dictionary<string, object>>();
            Dictionary<string, object> top = new Dictionary<string, object>();
            foreach (KeyValuePair<string, object> record in records)
            {
                Dictionary<string, object> fields = record.Value as Dictionary<string, object> ?? new Dictionary<string, object>();
                bool child = fields.Values.OfType<List<object>>().Any(list => list.Any(item => item is string && records.ContainsKey((string)item)));
                if (!child)
                {
                    top[record.Key] = record.Value;
                    continue;
                }
                object kind;
                string name = fields.TryGetValue("com.apple.syncservices.RecordEntityName", out kind) ? kind as string ?? "" : "";
                if (!byKind.ContainsKey(name))
                {
                    byKind[name] = new Dictionary<string, object>();
                }
                byKind[name][record.Key] = record.Value;
            }
            batches.Enqueue(top);
            foreach (Dictionary<string, object> batch in byKind.Values)
            {
                batches.Enqueue(batch);
            }
        }

        void Apply(string domain, Dictionary<string, object> changes)
        {
            Dictionary<string, object> records = ReadPlistFile(Store(domain));
            Dictionary<string, object> remapped = new Dictionary<string, object>();
            changes = changes ?? new Dictionary<string, object>();
            long next = records.Keys.Select(k => { long n; return long.TryParse(k, out n) ? n : 0; }).DefaultIfEmpty(0).Max();
            foreach (KeyValuePair<string, object> change in changes.Where(c => !(c.Value is string) && !records.ContainsKey(c.Key) && ParentOf(c.Value) == null))
            {
                remapped[change.Key] = (++next).ToString();
            }
            foreach (KeyValuePair<string, object> change in changes)
            {
                if (change.Value is string)
                {
                    records.Remove(change.Key);
                    foreach (KeyValuePair<string, object> child in records.Where(r => r.Value is Dictionary<string, object> && ((Dictionary<string, object>)r.Value).Values.OfType<List<object>>().Any(list => list.Contains(change.Key))).ToList())
                    {
                        records.Remove(child.Key);
                    }
                    continue;
                }
                Dictionary<string, object> fields = change.Value as Dictionary<string, object> ?? new Dictionary<string, object>();
                foreach (List<object> list in fields.Values.OfType<List<object>>())
                {
                    for (int i = 0; i < list.Count; i++)
                    {
                        if (list[i] is string && remapped.ContainsKey((string)list[i]))
                        {
                            list[i] = remapped[(string)list[i]];
                        }
                    }
                }
                string id = remapped.ContainsKey(change.Key) ? (string)remapped[change.Key] : change.Key;
                string parent = ParentOf(fields);
                if (parent != null && !records.ContainsKey(change.Key))
                {
                    // A contact's value is numbered as the device numbers it: kind/contact/index.
                    int index = 0;
                    while (records.ContainsKey(id = SubRecordKinds[(string)fields[EntityName]] + "/" + parent + "/" + index))
                    {
                        index++;
                    }
                    remapped[change.Key] = id;
                }
                records[id] = change.Value;
            }
            WritePlistFile(Store(domain), records);
            Reply(new List<object> { "SDMessageRemapRecordIdentifiers", domain, remapped.Count > 0 ? (object)remapped : Empty });
        }

        const string EntityName = "com.apple.syncservices.RecordEntityName";

        static readonly Dictionary<string, int> SubRecordKinds = new Dictionary<string, int>
        {
            { "com.apple.contacts.Phone Number", 3 }, { "com.apple.contacts.Email Address", 4 }, { "com.apple.contacts.Street Address", 5 },
            { "com.apple.contacts.Date", 12 }, { "com.apple.contacts.IM", 13 }, { "com.apple.contacts.URL", 22 }, { "com.apple.contacts.Related Name", 23 }
        };

        /// <summary>
        /// The contact that a contact's value (phone, e-mail, ...) belongs to; null for other records.
        /// </summary>
        static string ParentOf(object record)
        {
            Dictionary<string, object> fields = record as Dictionary<string, object>;
            object kind, contact;
            if (fields == null || !fields.TryGetValue(EntityName, out kind) || !(kind is string) || !SubRecordKinds.ContainsKey((string)kind)
                || !fields.TryGetValue("contact", out contact) || !(contact is List<object>))
            {
                return null;
            }
            return ((List<object>)contact).OfType<string>().FirstOrDefault();
        }
    }

    /// <summary>
    /// com.apple.springboardservices: getIconState answers the home-screen layout in
    /// iconstate.plist (an empty list when there is none).
    /// </summary>
    internal sealed class SpringBoardConnection : FramedPlistConnection
    {
        public SpringBoardConnection(StandInDevice device) : base(device)
        {
        }

        protected override void OnMessage(object message)
        {
            Dictionary<string, object> request = (Dictionary<string, object>)message;
            if ((string)request["command"] == "getIconState")
            {
                string path = Local("iconstate.plist");
                Reply(File.Exists(path) ? PListReadWrite.readPlist(path) : new List<object>());
            }
        }
    }
}
