/*
 * Picks the playlist sync implementation for a device, or returns null when there is no device or
 * the device is neither AirSync nor iOS.
 */
using System;

namespace LormeMex.Parsers.SyncPlaylist
{
    public class SyncPlaylistFactory
    {
        public static ISyncPlaylistToCDB GetSyncInstance(IPod _iPod)
        {
            if (_iPod == null)
                return null;
            else
            {
                // AirSync is tested first, so an AirSync device never reaches the version split
                // below.
                if (_iPod.DeviceInfo.IsAirSync)
                {
                    return new SyncPlaylistToCDB_AboveIOS5(_iPod);
                }
                else if (_iPod.DeviceInfo.IsIosDevice)
                {
                    // Uses System.Version ordering, so "3.1.3" selects the below-4 class and
                    // "4.2.1" the below-5 class. A one-part string such as "4" makes the Version
                    // constructor throw.
                    if (new Version(_iPod.DeviceInfo.Version) < new Version("4.0"))
                    {
                        return new SnycPlaylistToCDB_BelowIOS4(_iPod);
                    }
                    else
                    {
                        return new SyncPlaylistToCDB_BelowIOS5(_iPod);
                    }
                }
                else
                    return null;
            }
        }
    }
}
