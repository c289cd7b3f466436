/*
 * Keeps one shared registry of connected devices (IPod objects), keyed by a trimmed identifier
 * string and reached through one lazily created manager instance. Callers register a device with
 * AddCIPodToPool, look it up by key or by serial number, and take snapshots as lists or as
 * CIPodEntity summaries. They also remove devices, which first closes the news sync on any device
 * flagged as air sync. The pool is static, so every caller shares the same dictionary.
 */
namespace LormeMex.CPod
{
    using System;
    using System.Collections.Generic;
    using System.Linq;

    public class CIPodManager
    {
        private static CIPodManager _instence = null;
        /// <summary>
        /// Keys are stored trimmed when added through AddCIPodToPool, while CheckIPodExist and
        /// DestoryCIPodByKey use the key exactly as passed, so callers must pass the trimmed form
        /// there.
        /// </summary>
        private static Dictionary<string, IPod> CIPodPool = new Dictionary<string, IPod>();

        private CIPodManager()
        {
        }

        public void AddCIPodToPool(string key, IPod pod)
        {
            if (!string.IsNullOrEmpty(key))
            {
                key = key.Trim();
            }
            // An existing entry under the same key is replaced, so re-adding a device overwrites
            // the earlier object instead of keeping both.
            if (!CIPodPool.ContainsKey(key))
            {
                try
                {
                    CIPodPool.Add(key, pod);
                }
                catch
                {
                }
            }
            else
            {
                CIPodPool.Remove(key);
                CIPodPool.Add(key, pod);
            }
        }

        public bool CheckIPodExist(string key)
        {
            bool state = CIPodPool.ContainsKey(key);
            return state;
        }

        public void DestoryAllCIPod()
        {
            if ((CIPodPool != null) && (CIPodPool.Count() > 0))
            {
                IPod pod = null;
                foreach (KeyValuePair<string, IPod> pair in CIPodPool)
                {
                    pod = pair.Value;
                    // Only air-sync devices get NewsCloseSync before the pool is emptied; the
                    // others are just dropped from the dictionary.
                    if ((pod != null) && pod.DeviceInfo.IsAirSync)
                    {
                        pod.NewsCloseSync();
                    }
                }
                CIPodPool.Clear();
            }
            GC.Collect();
        }

        public void DestoryCIPodByKey(string key)
        {
            if (CIPodPool.ContainsKey(key))
            {
                IPod pod = CIPodPool[key];
                if (pod.DeviceInfo.IsAirSync)
                {
                    pod.NewsCloseSync();
                }
                CIPodPool.Remove(key);
            }
            GC.Collect();
        }

        public List<IPod> GetAllCIPod()
        {
            List<IPod> list = null;
            // Returns null, not an empty list, when the pool has no entries, so callers must check
            // for null.
            if ((CIPodPool != null) && (CIPodPool.Count() > 0))
            {
                list = new List<IPod>();
                foreach (KeyValuePair<string, IPod> pair in CIPodPool)
                {
                    list.Add(pair.Value);
                }
            }
            return list;
        }

        public IPod GetCIPodByKey(string key)
        {
            try
            {
                IPod pod = null;
                // A null or empty key returns null without searching the pool.
                if (CIPodPool == null || string.IsNullOrEmpty(key))
                    return pod;
                else
                {
                    key = key.Trim();
                    // An exact key match wins; otherwise the pool is scanned for a non-iOS device
                    // whose serial number equals the key. For example, a key "ABC " is trimmed to
                    // "ABC" and finds a non-iOS device registered under another key whose serial
                    // is "ABC".
                    if (CIPodPool.ContainsKey(key))
                        return CIPodPool[key];
                    foreach (KeyValuePair<string, IPod> pair in CIPodPool)
                    {
                        IPod pod2 = pair.Value;
                        if (!pod2.DeviceInfo.IsIosDevice && pod2 != null && pod2.DeviceInfo.SerialNumber == key)
                            return pod2;
                    }
                    return pod;
                }
            }
            catch (Exception)
            {
            }
            return null;
        }

        public static CIPodManager getInstence()
        {
            CIPodManager manager;
            // The first call creates the instance, and later calls return that same object.
            if (_instence == null)
            {
                _instence = new CIPodManager();
                manager = _instence;
            }
            else
            {
                manager = _instence;
            }
            return manager;
        }

        public List<CIPodEntity> GetIPodEntities()
        {
            List<CIPodEntity> list = new List<CIPodEntity>();
            // Unlike GetAllCIPod, an empty pool yields an empty list; IsMusicDBReady is true
            // whenever the device's ITunesDB is non-null.
            if ((CIPodPool != null) && (CIPodPool.Count() > 0))
            {
                foreach (KeyValuePair<string, IPod> pair in CIPodPool)
                {
                    CIPodEntity item = new CIPodEntity
                    {
                        Indetify = pair.Key,
                        DeviceName = pair.Value.DeviceInfo.DeviceName,
                        IsIosDevice = pair.Value.DeviceInfo.IsIosDevice,
                        IsWifiConnection = pair.Value.DeviceInfo.IsWifiConnection,
                        IsMusicDBReady = pair.Value.ITunesDB != null,
                        IsUIShow = pair.Value.UIDisplay,
                        SerialNumber = pair.Value.DeviceInfo.SerialNumber
                    };
                    list.Add(item);
                }
            }
            return list;
        }

        public List<IPod> GetOthersCIPod(string key)
        {
            List<IPod> list = new List<IPod>();
            if ((CIPodPool != null) && (CIPodPool.Count() > 0))
            {
                foreach (KeyValuePair<string, IPod> pair in CIPodPool)
                {
                    IPod item = pair.Value;
                    string str = item.DeviceInfo.SerialNumber;
                    // The key is compared with each device's serial number rather than with the
                    // pool key, so a device is excluded only when its serial equals the argument.
                    if (key != str)
                    {
                        list.Add(item);
                    }
                }
            }
            return list;
        }
    }
}
