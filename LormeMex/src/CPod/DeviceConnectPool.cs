/*
 * Keeps a process-wide table that maps string keys to a three-valued load status, reached through
 * a lazily created single instance. The dictionary is static, so every caller reads and writes the
 * same table whichever instance it holds. Callers set a status with AddDeviceConnectToPool (which
 * adds or overwrites), change an existing one with ModifyDeviceConnectByKey, read one with
 * GetDeviceConnectByKey and remove one with DestoryDeviceConnectByKey.
 */
using System.Collections.Generic;

namespace LormeMex.CPod
{
   public class DeviceConnectPool
    {
       public enum  LoadUIResultEnum
       {
           /// <summary>
           /// GetDeviceConnectByKey also returns this value for a key with no entry, so a stored
           /// NotFound looks the same as a missing key.
           /// </summary>
           NotFound=-1,
         Unhandled = 0,
           Processed = 1,
       }

       /// <summary>
       /// Static, so the table outlives any instance and is the only storage behind every method
       /// below.
       /// </summary>
       static Dictionary<string, LoadUIResultEnum> _deviceConnectPool = new Dictionary<string, LoadUIResultEnum>();

       private DeviceConnectPool() { }
       static DeviceConnectPool _instence = null;

       /// <summary>
       /// 初始化实例。
       /// </summary>
       public static DeviceConnectPool getInstence()
       {
           // The instance is created on the first call, and later calls return that same object;
           // the check has no lock around it.
           if (_instence== null)
           {
               _instence = new DeviceConnectPool();
               return _instence;
           }
           else
           {
               return _instence;
           }
       }

       /// <summary>
       /// 用Key向池内添加设备连接状态信息，//若池内的已存在该key对应的值，则覆盖曾值，否则添加。
       /// </summary>
       /// <param name="key">Key</param>
       /// <param name="result">值</param>
       public void AddDeviceConnectToPool(string key, LoadUIResultEnum result)
       {
           // An existing key is replaced by removing it and adding it again, which leaves the same
           // entry that an indexer assignment would.
           if (_deviceConnectPool.ContainsKey(key))
           {
               _deviceConnectPool.Remove(key);
               _deviceConnectPool.Add(key, result);
           }
           else
           {
               // Any exception from Add on this path is swallowed, so the caller is never told
               // that the entry was not stored.
               try
               {
                   _deviceConnectPool.Add(key, result);
               }
               catch
               { 
               }
           }
       }

       /// <summary>
       /// 移除池内对应链接。
       /// </summary>
       public void DestoryDeviceConnectByKey(string key)
       {
           if (_deviceConnectPool.ContainsKey(key))
           {
              _deviceConnectPool.Remove(key);
             
           }
           // A full garbage collection runs on every call, even when the key was absent.
           System.GC.Collect();
       }

       /// <summary>
       /// 获取池内连接与状态。
       /// </summary>
       public LoadUIResultEnum  GetDeviceConnectByKey(string key)
       {
           if (_deviceConnectPool.ContainsKey(key))
           {
              return _deviceConnectPool[key];
           }
           else
           {
               // Missing keys map to NotFound instead of throwing, as the dictionary indexer
               // would.
               return LoadUIResultEnum.NotFound;
           }
       }

       /// <summary>
       /// 修改连接池连接状态。
       /// </summary>
       /// <param name="key">Key</param>
       /// <param name="result">修改值</param>
       public void ModifyDeviceConnectByKey(string key,LoadUIResultEnum result)
       {
           // Only keys already in the table are updated; an unknown key is ignored here, whereas
           // AddDeviceConnectToPool would insert it.
           if (_deviceConnectPool.ContainsKey(key))
           {
               _deviceConnectPool[key] = result;
            }
       }
    }
}
