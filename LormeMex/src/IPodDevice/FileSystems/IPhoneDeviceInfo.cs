/*
 * Builds a device description for a connected iOS device from the property dictionary its
 * connection object exposes. The constructor copies the serial and device id from the connection,
 * then runs GetDeviceInfoMethod once, which reads each key, fills the backing fields through the
 * property setters, and applies a default when a key is missing or its value is null or cannot be
 * parsed. The product type string selects the device family, with the hardware model as a fallback
 * when the product type has no match. After construction most properties just return stored
 * values, while IsWifiConnection reads the connection each time it is called.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using LormeMex.Parsers.Artwork;
using VelraLixTools.SysLog;
using IPhoneConnector;

namespace LormeMex.IPodDevice.FileSystems
{
    /// <summary>
    /// Implements IDeviceInfo by overriding its properties; the values are settled during
    /// construction, and the public setters let callers overwrite them later.
    /// </summary>
    class IPhoneDeviceInfo : IDeviceInfo
    {

        #region props
        /// <summary>
        /// Artwork and photo format lists are created empty here and filled once by
        /// GetDeviceInfoMethod; the getters return these same list objects, so a caller that
        /// changes a returned list changes what every later caller sees.
        /// </summary>
        private List<SupportedArtworkFormat> _artworkFormats = new List<SupportedArtworkFormat>();
        private string _deviceId;
        private IPodFamily _family;
        private IPhone _phone;
        private List<SupportedArtworkFormat> _photoFormats = new List<SupportedArtworkFormat>();
        private string _productType;
        private string _serial;
        private long _timeZoneOffsetFromUTC;

        /// <summary>
        /// Backing fields for the overridable properties below; each is assigned through its
        /// property setter in GetDeviceInfoMethod, so a field whose key is absent keeps the default
        /// or fallback chosen there.
        /// </summary>
        private bool activationState;
        private bool barreyCharging;
        private long currentCapacity;
        private string deviceColor;
        private string deviceName;
        private DeviceTypeEnum deviceType;
        private long mobileApplicationUsage;
        private string phoneNumber;
        private string proType;
        private long totalDataAvailable;
        private long totalDataCapacity;
        private long totalDiskCapacity;
        private long totalSystemAvailable;
        private long totalSystemCapacity;
        private string totalVolume;
        private long uniqueChipID;
        private string version;

        public override bool ActivationState
        {
            get { return activationState; }
            set { activationState = value; }
        }
        #endregion

        /// <summary>
        /// The order of steps matters: _phone, _serial and _deviceId are stored before
        /// GetDeviceInfoMethod runs, and that method relies on the same phone object for the
        /// product version and the AirSync flag.
        /// </summary>
        public IPhoneDeviceInfo(IPhone phone)
        {
            LogMessager.WriteDebug("IPhoneDeviceInfo run start");
            _phone = phone;
            _serial = phone.SerialNumber;
            _deviceId = phone.DeviceId;
            GetDeviceInfoMethod(phone);
            LogMessager.WriteDebug("IPhoneDeviceInfo run end");

        }

        #region Get Iproduct info
        /// <summary>
        /// Reads the phone's property dictionary and turns it into typed fields, catching parse
        /// failures for each field separately so that one bad value does not stop the others from
        /// being read.
        /// </summary>
        private void GetDeviceInfoMethod(IPhone phone)
        {
            Dictionary<string, string> deviceInfoFromCtrlPipe = new Dictionary<string, string>();

            // The cast needs IPhoneProperty to be a Dictionary<string, string>; any other type
            // throws here, outside any try block, and the exception leaves the constructor.
            deviceInfoFromCtrlPipe = (Dictionary<string, string>)phone.IPhoneProperty;
            try
            {
                // The indexer throws KeyNotFoundException when "ProductType" is absent; the catch
                // below then sets the product type to an empty string and logs the error, and the
                // switch falls through to its default branch.
                _productType = deviceInfoFromCtrlPipe["ProductType"] == null ? string.Empty : deviceInfoFromCtrlPipe["ProductType"].ToString().Trim();
                ProType = _productType;//for DeviceChooseForm use
                LogMessager.WriteInfo(string.Format("Device's ProductType: {0}", _productType));

            }
            catch (Exception ex)
            {
                _productType = "";
                ProType = "";
                LogMessager.Write(string.Format("StackTrace:{0}---Message:{1}", ex.StackTrace, ex.Message), LogMessager.LogMessageType.Error);
            }

            // Matching is exact and case-sensitive, and several identifiers can share one family:
            // for example "iPhone3,1", "iPhone3,2" and "iPhone3,3" all give iPhone_4.
            switch (_productType)
            {
                case "iPod1,1":
                    _family = IPodFamily.iPod_Touch_1;
                    break;
                case "iPod2,1":
                    _family = IPodFamily.iPod_Touch_2;
                    break;
                case "iPod3,1":
                    _family = IPodFamily.iPod_Touch_3;
                    break;
                case "iPod4,1":
                    _family = IPodFamily.iPod_Touch_4;
                    break;
                case "iPod5,1":
                    _family = IPodFamily.iPod_Touch_5;
                    break;

                // The iPhone branches follow the identifier order except at the end, where
                // "iPhone7,1" maps to iPhone_6_Plus and "iPhone7,2" maps to iPhone_6.
                case "iPhone1,1":
                    _family = IPodFamily.iPhone;
                    break;
                case "iPhone1,2":
                    _family = IPodFamily.iPhone_3G;
                    break;
                case "iPhone2,1":
                    _family = IPodFamily.iPhone_3GS;
                    break;
                case "iPhone3,1":
                case "iPhone3,2":
                case "iPhone3,3":
                    _family = IPodFamily.iPhone_4;
                    break;
                case "iPhone4,1":
                    _family = IPodFamily.iPhone_4S;
                    break;
                case "iPhone5,1":
                case "iPhone5,2":
                    _family = IPodFamily.iPhone_5;
                    break;
                case "iPhone5,3":
                case "iPhone5,4":
                    _family = IPodFamily.iPhone_5C;
                    break;
                case "iPhone6,1":
                case "iPhone6,2":
                    _family = IPodFamily.iPhone_5S;
                    break;
                case "iPhone7,1":
                    _family = IPodFamily.iPhone_6_Plus;
                    break;
                case "iPhone7,2":
                    _family = IPodFamily.iPhone_6;
                    break;

                // The iPad identifiers are not grouped by their leading number: "iPad2,1" to
                // "iPad2,4" give iPad_2, while "iPad2,5" to "iPad2,7" give iPad_mini.
                case "iPad1,1":
                    _family = IPodFamily.iPad_1;
                    break;
                case "iPad2,1":
                case "iPad2,2":
                case "iPad2,3":
                case "iPad2,4":
                    _family = IPodFamily.iPad_2;
                    break;
                case "iPad3,1":
                case "iPad3,2":
                case "iPad3,3":
                    _family = IPodFamily.The_New_iPad;
                    break;
                case "iPad3,4":
                    _family = IPodFamily.iPad_4;
                    break;
                case "iPad4,1":
                case "iPad4,2":
                    _family = IPodFamily.iPad_Air;
                    break;
                case "iPad5,3":
                case "iPad5,4":
                    _family = IPodFamily.iPad_Air2;
                    break;
                case "iPad2,5":
                case "iPad2,6":
                case "iPad2,7":
                    _family = IPodFamily.iPad_mini;
                    break;
                case "iPad4,7":
                case "iPad4,8":
                case "iPad4,9":
                    _family = IPodFamily.iPad_mini_3;
                    break;
                case "iPad4,4":
                case "iPad4,5":
                    _family = IPodFamily.iPad_mini_2;
                    break;
                // When the product type is unknown or empty, the hardware model is the second
                // source; only "n61ap" and "n56ap" are recognised, and every other value, or a
                // missing key, gives IPodFamily.Unknown.
                default:
                    if (deviceInfoFromCtrlPipe != null && deviceInfoFromCtrlPipe.ContainsKey("HardwareModel"))
                    {
                        var HardwareModel = deviceInfoFromCtrlPipe["HardwareModel"] == null ? string.Empty : deviceInfoFromCtrlPipe["HardwareModel"];
                        switch (HardwareModel)
                        {
                            case "n61ap":
                                _family = IPodFamily.iPhone_6;
                                break;
                            case "n56ap":
                                _family = IPodFamily.iPhone_6_Plus;
                                break;
                            default:
                                _family = IPodFamily.Unknown;
                                break;
                        }
                    }
                    else
                    {
                        _family = IPodFamily.Unknown;
                    }
                    break;
            }
            
            // Version must be set before the AirSync check near the end of this method, because
            // that check parses this value.
            Version = phone.ProductVersion;
            // Three artwork formats are registered, all in 16-bit RGB555; the third is flagged
            // VideoOnly. The numeric arguments are passed through to SupportedArtworkFormat as
            // they are.
            _artworkFormats.Add(new SupportedArtworkFormat(0xbbd, System.Drawing.Imaging.PixelFormat.Format16bppRgb555));
            _artworkFormats.Add(new SupportedArtworkFormat(0xbbe, System.Drawing.Imaging.PixelFormat.Format16bppRgb555, 0x2000));
            SupportedArtworkFormat item = new SupportedArtworkFormat(0xbbf, System.Drawing.Imaging.PixelFormat.Format16bppRgb555, 0x4000)
            {
                VideoOnly = true
            };
            _artworkFormats.Add(item);
            // Four photo formats, also 16-bit RGB555, fill the separate list returned by
            // SupportedPhotoFormats.
            _photoFormats.Add(new SupportedArtworkFormat(0xbbc, System.Drawing.Imaging.PixelFormat.Format16bppRgb555));
            _photoFormats.Add(new SupportedArtworkFormat(0xbc3, System.Drawing.Imaging.PixelFormat.Format16bppRgb555));
            _photoFormats.Add(new SupportedArtworkFormat(0xbc0, System.Drawing.Imaging.PixelFormat.Format16bppRgb555));
            _photoFormats.Add(new SupportedArtworkFormat(0xbc1, System.Drawing.Imaging.PixelFormat.Format16bppRgb555));


            // The string properties below all follow one pattern: a missing key or a null value
            // becomes an empty string, so these properties are never null once construction is
            // done.
            if (deviceInfoFromCtrlPipe.ContainsKey("DeviceName"))
            {
                DeviceName = deviceInfoFromCtrlPipe["DeviceName"] == null ? string.Empty : deviceInfoFromCtrlPipe["DeviceName"];
            }
            else
            {
                DeviceName = "";
            }

            if (deviceInfoFromCtrlPipe.ContainsKey("InternationalMobileEquipmentIdentity"))
            {
                InternationalMobileEquipmentIdentity = deviceInfoFromCtrlPipe["InternationalMobileEquipmentIdentity"] == null ? string.Empty : deviceInfoFromCtrlPipe["InternationalMobileEquipmentIdentity"];
            }
            else
            {
                InternationalMobileEquipmentIdentity = "";
            }

            if (deviceInfoFromCtrlPipe.ContainsKey("RegionInfo"))
            {
                RegionInfo = deviceInfoFromCtrlPipe["RegionInfo"] == null ? string.Empty : deviceInfoFromCtrlPipe["RegionInfo"];
            }
            else
            {
                RegionInfo = "";
            }

            if (deviceInfoFromCtrlPipe.ContainsKey("ModelNumber"))
            {
                ModelNumber = deviceInfoFromCtrlPipe["ModelNumber"] == null ? string.Empty : deviceInfoFromCtrlPipe["ModelNumber"];
            }
            else
            {
                ModelNumber = "";
            }

            if (deviceInfoFromCtrlPipe.ContainsKey("BluetoothAddress"))
            {
                BluetoothAddress = deviceInfoFromCtrlPipe["BluetoothAddress"] == null ? string.Empty : deviceInfoFromCtrlPipe["BluetoothAddress"];
            }
            else
            {
                BluetoothAddress = "";
            }

            if (deviceInfoFromCtrlPipe.ContainsKey("BasebandVersion"))
            {
                BasebandVersion = deviceInfoFromCtrlPipe["BasebandVersion"] == null ? string.Empty : deviceInfoFromCtrlPipe["BasebandVersion"];
            }
            else
            {
                BasebandVersion = "";
            }

            if (deviceInfoFromCtrlPipe.ContainsKey("WiFiAddress"))
            {
                WiFiAddress = deviceInfoFromCtrlPipe["WiFiAddress"] == null ? string.Empty : deviceInfoFromCtrlPipe["WiFiAddress"];
            }
            else
            {
                WiFiAddress = "";
            }

            // Unlike the other keys, a missing "ActivationState" leaves the property untouched, so
            // it keeps the bool default of false. Only the exact, case-sensitive value "Activated"
            // gives true.
            if (deviceInfoFromCtrlPipe.ContainsKey("ActivationState"))
            {
                if (deviceInfoFromCtrlPipe["ActivationState"] == "Activated")
                {
                    ActivationState = true;
                }
                else
                {
                    ActivationState = false;
                }
            }

            // "DeviceEnclosureColor" is used first; "DeviceColor" is read only when the enclosure
            // key is absent, even if the enclosure value is null.
            if (deviceInfoFromCtrlPipe.ContainsKey("DeviceEnclosureColor"))
            {
                DeviceColor = deviceInfoFromCtrlPipe["DeviceEnclosureColor"] == null ? string.Empty : deviceInfoFromCtrlPipe["DeviceEnclosureColor"];
            }
            else if (deviceInfoFromCtrlPipe.ContainsKey("DeviceColor"))
            {
                DeviceColor = deviceInfoFromCtrlPipe["DeviceColor"] == null ? string.Empty : deviceInfoFromCtrlPipe["DeviceColor"];
            }
            else
            {
                DeviceColor = "";
            }

            // The test is reversed: it checks whether the lowercase enum name contains the
            // device's class, not the other way round. Tracing it, "iPhone" becomes "iphone",
            // which "iphone" contains, so the type is iPhone. "iPad" is not inside "iphone" but is
            // inside "ipad", so the type is iPad. "iPod" matches neither and gives iPodTouch.
            // Because every string contains the empty string, a null or blank class gives iPhone.
            if (deviceInfoFromCtrlPipe.ContainsKey("DeviceClass"))
            {

                string iPhone = DeviceTypeEnum.iPhone.ToString().ToLower();
                string temp = deviceInfoFromCtrlPipe["DeviceClass"] == null ? string.Empty : deviceInfoFromCtrlPipe["DeviceClass"].ToLower().Trim();
                if (iPhone.Contains(temp))
                {
                    DeviceType = DeviceTypeEnum.iPhone;
                }
                else if (DeviceTypeEnum.iPad.ToString().ToLower().Contains(deviceInfoFromCtrlPipe["DeviceClass"] == null ? string.Empty : deviceInfoFromCtrlPipe["DeviceClass"].ToLower().Trim()))
                {
                    DeviceType = DeviceTypeEnum.iPad;
                }
                else
                {
                    DeviceType = DeviceTypeEnum.iPodTouch;
                }
            }
            else
            {
                // Only a missing "DeviceClass" key gives DeviceTypeEnum.unknown; any value that is
                // present gives one of the three concrete types.
                DeviceType = DeviceTypeEnum.unknown;
            }

            if (deviceInfoFromCtrlPipe.ContainsKey("PhoneNumber"))
            {
                PhoneNumber = deviceInfoFromCtrlPipe["PhoneNumber"] == null ? string.Empty : deviceInfoFromCtrlPipe["PhoneNumber"];
            }
            else
            {
                PhoneNumber = "";
            }

            // Only the exact string "0" counts as not charging; any other value, including null,
            // "1" or "false", gives true. A missing key gives false.
            if (deviceInfoFromCtrlPipe.ContainsKey("BarreyCharging"))
            {
                BarreyCharging = deviceInfoFromCtrlPipe["BarreyCharging"] == "0" ? false : true;
            }
            else
            {
                BarreyCharging = false;
            }

            // Two different defaults apply here: a missing key gives 100, while a value that
            // long.Parse rejects (null, non-numeric or out of range) gives 0.
            if (deviceInfoFromCtrlPipe.ContainsKey("CurrentCapacity"))
            {
                try
                {
                    CurrentCapacity = long.Parse(deviceInfoFromCtrlPipe["CurrentCapacity"]);
                }
                catch
                {
                    CurrentCapacity = 0;
                }
            }
            else
            {
                CurrentCapacity = 100;
            }


            // The numeric keys from here down share one pattern: long.Parse in a try block, with 0
            // used both for a missing key and for a value that cannot be parsed.
            if (deviceInfoFromCtrlPipe.ContainsKey("TotalDataAvailable"))
            {
                try
                {
                    TotalDataAvailable = (long.Parse(deviceInfoFromCtrlPipe["TotalDataAvailable"]));
                }
                catch
                {
                    TotalDataAvailable = 0;
                }
            }
            else
            {
                TotalDataAvailable = 0;
            }


            if (deviceInfoFromCtrlPipe.ContainsKey("TotalDataCapacity"))
            {
                try
                {
                    TotalDataCapacity = (long.Parse(deviceInfoFromCtrlPipe["TotalDataCapacity"]));
                }
                catch
                {
                    TotalDataCapacity = 0;
                }
            }
            else
            {
                TotalDataCapacity = 0;
            }

            if (deviceInfoFromCtrlPipe.ContainsKey("TotalDiskCapacity"))
            {
                try
                {
                    TotalDiskCapacity = (long.Parse(deviceInfoFromCtrlPipe["TotalDiskCapacity"]));
                }
                catch
                {
                    TotalDiskCapacity = 0;
                }
            }
            else
            {
                TotalDiskCapacity = 0;
            }

            if (deviceInfoFromCtrlPipe.ContainsKey("TotalSystemAvailable"))
            {
                try
                {
                    TotalSystemAvailable = (long.Parse(deviceInfoFromCtrlPipe["TotalSystemAvailable"]));
                }
                catch
                {
                    TotalSystemAvailable = 0;
                }
            }
            else
            {
                TotalSystemAvailable = 0;
            }

            if (deviceInfoFromCtrlPipe.ContainsKey("TotalSystemCapacity"))
            {
                try
                {
                    TotalSystemCapacity = (long.Parse(deviceInfoFromCtrlPipe["TotalSystemCapacity"]));
                }
                catch
                {
                    TotalSystemCapacity = 0;
                }
            }
            else
            {
                TotalSystemCapacity = 0;
            }

            if (deviceInfoFromCtrlPipe.ContainsKey("MobileApplicationUsage"))
            {
                try
                {
                    MobileApplicationUsage = (long.Parse(deviceInfoFromCtrlPipe["MobileApplicationUsage"]));
                }
                catch
                {
                    MobileApplicationUsage = 0;
                }
            }
            else
            {
                MobileApplicationUsage = 0;
            }
            if (deviceInfoFromCtrlPipe.ContainsKey("UniqueChipID"))
            {
                try
                {
                    UniqueChipID = (long.Parse(deviceInfoFromCtrlPipe["UniqueChipID"]));

                }
                catch
                {
                    UniqueChipID = 0;
                }
            }
            else
            {
                UniqueChipID = 0;
            }

            // Convert.ToInt64 returns 0 for a null string instead of throwing, so a null offset
            // and a missing key both end up as 0 without reaching the catch.
            if (deviceInfoFromCtrlPipe.ContainsKey("TimeZoneOffsetFromUTC"))
            {
                try
                {
                    _timeZoneOffsetFromUTC = Convert.ToInt64(deviceInfoFromCtrlPipe["TimeZoneOffsetFromUTC"]);

                }
                catch
                {
                    _timeZoneOffsetFromUTC = 0;
                }
            }
            else
            {
                _timeZoneOffsetFromUTC = 0;
            }



            // The AirSync flag starts as the connection's own value and can only be raised to true
            // by the version test below, unless parsing fails.
            _isairsync = phone.AirSync;
            LogMessager.WriteDebug(string.Format("Version is {0}", Version));

            if (!string.IsNullOrEmpty(Version))
            {
                try
                {
                    // System.Version needs at least two components. "6.1" passes and sets the flag
                    // to true, and "4.3.5" is below 5.0, so the connection's value stays. A value
                    // such as "5" throws and lands in the catch.
                    if (new Version(Version) >= new Version("5.0") && !_isairsync)
                    {
                        _isairsync =true;
                    }
                }
                catch
                {
                    // A version that cannot be parsed clears the flag, even if the connection had
                    // reported AirSync as true.
                    _isairsync = false;
                    LogMessager.WriteDebug("Version isn't valid version");
                }
            }
            else
            {
                LogMessager.WriteDebug(string.Format("Version is empty."));
            }

            LogMessager.WriteDebug("GetDeviceInfoMethod run end");
        }
        #endregion

        #region prop
        public override bool BarreyCharging
        {
            get { return barreyCharging; }
            set { barreyCharging = value; }
        }

        public override long CurrentCapacity
        {
            get { return currentCapacity; }
            set { currentCapacity = value; }
        }

        public override string DeviceColor
        {
            get { return deviceColor; }
            set { deviceColor = value; }
        }

        public override string DeviceName
        {
            get { return deviceName; }
            set { deviceName = value; }
        }

        public override DeviceTypeEnum DeviceType
        {
            get { return deviceType; }
            set { deviceType = value; }
        }

        /// <summary>
        /// Family has no setter; only the product type or hardware model mapping in
        /// GetDeviceInfoMethod decides it.
        /// </summary>
        public override IPodFamily Family
        {
            get { return _family; }
        }

        /// <summary>
        /// The numeric value of the family enum, so it changes if the enum members are reordered or
        /// renumbered.
        /// </summary>
        public override int FamilyId
        {
            get { return (int)_family; }
        }

        /// <summary>
        /// Takes the first 16 characters of the device id and uppercases them; a device id shorter
        /// than 16 characters throws ArgumentOutOfRangeException, and a null one throws
        /// NullReferenceException.
        /// </summary>
        public override string FirewireId
        {
            get { return _deviceId.Substring(0, 0x10).ToUpper(); }
        }

        public override bool IsAirSync
        {
            get { return _isairsync; }
        }
        /// <summary>
        /// These capability flags are constants for this class and do not depend on anything read
        /// from the device.
        /// </summary>
        public override bool IsIosDevice
        {
            get { return true; }
        }

        public override bool IsSupportiPodcast
        { get { return true; } }

        public override bool IsSupportPlaylist
        { get { return true; } }

        /// <summary>
        /// Unlike the stored properties, this one is read from the connection on every call, so it
        /// follows the current connection type rather than the state at construction.
        /// </summary>
        public override bool IsWifiConnection
        {
            get
            {
                return (_phone.ConnectType == ConnetTypeEnum.WifiConnect);
            }
        }

        public override long MobileApplicationUsage
        {
            get { return mobileApplicationUsage; }
            set { mobileApplicationUsage = value; }
        }

        public override string PhoneNumber
        {
            get { return phoneNumber; }
            set { phoneNumber = value; }
        }

        public override string ProType
        {
            get { return proType; }
            set { proType = value; }
        }

        /// <summary>
        /// This class has no raw descriptor and no stored read error, so both properties always
        /// return null.
        /// </summary>
        public override string RawDeviceDescriptor
        {
            get { return null; }
        }

        public override Exception ReadException
        {
            get { return null; }
        }

        /// <summary>
        /// Trims surrounding whitespace only when the serial has content; a null or empty serial is
        /// returned unchanged.
        /// </summary>
        public override string SerialNumber
        {
            get 
            {
                if (!string.IsNullOrEmpty(_serial))
                {
                 return   _serial.Trim();
                }
                else
                {
                    return _serial;
                }
               
            }
        }

        /// <summary>
        /// Returns the untrimmed device id rather than the serial number, so hashing stays keyed to
        /// the device id even when the serial is empty.
        /// </summary>
        public override string SerialNumberForHashing
        {
            get
            {
                return _deviceId;
            }
        }



        public override List<SupportedArtworkFormat> SupportedArtworkFormats
        {
            get { return _artworkFormats; }
        }

        public override List<SupportedArtworkFormat> SupportedPhotoFormats
        {
            get { return _photoFormats; }
        }

        /// <summary>
        /// Read-only: the offset is written straight to the field during construction, with 0 as
        /// the fallback.
        /// </summary>
        public override long TimeZoneOffsetFromUTC
        {
            get { return _timeZoneOffsetFromUTC; }
        }

        public override long TotalDataAvailable
        {
            get { return totalDataAvailable; }
            set { totalDataAvailable = value; }
        }

        public override long TotalDataCapacity
        {
            get { return totalDataCapacity; }
            set { totalDataCapacity = value; }
        }

        public override long TotalDiskCapacity
        {
            get { return totalDiskCapacity; }
            set { totalDiskCapacity = value; }
        }

        public override long TotalSystemAvailable
        {

            get { return totalSystemAvailable; }
            set { totalSystemAvailable = value; }
        }

        public override long TotalSystemCapacity
        {
            get { return totalSystemCapacity; }
            set { totalSystemCapacity = value; }
        }

        /// <summary>
        /// GetDeviceInfoMethod never assigns this value, so it stays null until a caller uses the
        /// setter.
        /// </summary>
        public override string TotalVolume
        {
            get { return totalVolume; }
            set { totalVolume = value; }
        }

        public override long UniqueChipID
        {
            get { return uniqueChipID; }
            set { uniqueChipID = value; }
        }

        /// <summary>
        /// Holds the raw ProductVersion string from the connection; GetDeviceInfoMethod parses it
        /// with System.Version to decide the AirSync flag.
        /// </summary>
        public override string Version
        {
            get { return version; }
            set { version = value; }
        }



        #endregion

    }
}
