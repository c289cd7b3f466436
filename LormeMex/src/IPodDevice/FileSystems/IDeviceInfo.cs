using System.Collections.Generic;
using System;
using LormeMex.Parsers.Artwork;

namespace LormeMex.IPodDevice.FileSystems
{
	/// <summary>
	/// Base description of a connected device; derived classes supply identity, capacity and
	/// version, while the media-support rules below are derived from Family, IsIosDevice and
	/// Version.
	/// </summary>
	public abstract class IDeviceInfo
	{
		internal bool _isairsync;
		private long _timeZoneOffsetFromUTC;
		private string regionInfo;
		private string modelNumber;
		private string bluetoothAddress;
		private string wiFiAddress;
		private string basebandVersion;
		#region internal members
		public string InternationalMobileEquipmentIdentity;
		#endregion

		#region friend-access members
		
		public abstract bool BarreyCharging
		{
			get;
			set;
		}

		public abstract long CurrentCapacity
		{
			get;
			set;
		}

		public abstract string DeviceColor
		{
			get;
			set;

		}

		public abstract string DeviceName
		{
			get;
			set;

		}

		public abstract DeviceTypeEnum DeviceType
		{
			get;
			set;
		}

		public abstract IPodFamily Family
		{
			get;
		}

		public abstract int FamilyId
		{
			get;
		}

		public abstract string FirewireId
		{
			get;
		}

		public abstract bool IsAirSync
		{
			get;
		}

		public abstract bool IsIosDevice
		{
			get;
		}

		public abstract bool ActivationState
		{
		    get;
		    set;
		}

		public abstract bool IsSupportiPodcast
		{
			get;
		}

		public abstract bool IsSupportPlaylist
		{
			get;
		}

		public abstract bool IsWifiConnection
		{
			get;
		}

		public abstract long MobileApplicationUsage
		{
			get;
			set;
		}

		public abstract string PhoneNumber
		{
			get;
			set;
		}

		public abstract string ProType
		{
			get;
			set;
		}

		public abstract string RawDeviceDescriptor
		{
			get;
		}

		public abstract Exception ReadException
		{
			get;
		}


		public abstract string SerialNumber
		{
			get;
		}

		public abstract string SerialNumberForHashing
		{
			get;
		}

		public abstract List<SupportedArtworkFormat> SupportedArtworkFormats
		{
			get;
		}

		public abstract List<SupportedArtworkFormat> SupportedPhotoFormats
		{
			get;
		}

		public abstract long TotalDataAvailable
		{
			get;
			set;
		}

		public abstract long TotalDataCapacity
		{
			get;
			set;
		}

		public abstract long TotalDiskCapacity
		{
			get;
			set;
		}

		public abstract long TotalSystemAvailable
		{
			get;
			set;
		}

		public abstract long TotalSystemCapacity
		{
			get;
			set;
		}

		public abstract string TotalVolume
		{
			get;
			set;
		}

		public abstract long UniqueChipID
		{
			get;
			set;
		}

		public abstract string Version
		{
			get;
			set;
		}

		#endregion friend-access members

		#region Public Properties

		//
		// Summary:
		//     Gets or sets the device region.
		//
		// Returns:
		//     The device region. The characters in the string represent the iPod or iPhone
		//     region code, such as LL/A or LL/A/INT, where LL is a language code and A is
		//     a country code.
		public string RegionInfo
		{
			get
			{
				return this.regionInfo;
			}
			set
			{
				this.regionInfo = value;
			}
		}

		//
		// Summary:
		//     Gets or sets the device model number.
		//
		// Returns:
		//     The model number of the device, as printed on the back case.
		public string ModelNumber
		{
			get
			{
				return this.modelNumber;
			}
			set
			{
				this.modelNumber = value;
			}
		}
		//
		// Summary:
		//     Gets or sets  the iPhone 3G/iPad 3G Bluetooth address.
		public string BluetoothAddress
		{
			get
			{
				return this.bluetoothAddress;
			}
			set
			{
				this.bluetoothAddress = value;
			}
		}
		//
		// Summary:
		//     Gets or sets the iPhone 3G Wi-Fi address.
		public string WiFiAddress
		{
			get
			{
				return this.wiFiAddress;
			}
			set
			{
				this.wiFiAddress = value;
			}
		}
		//
		// Summary:
		//     Gets or sets the radio baseband version.
		public string BasebandVersion
		{
			get
			{
				return this.basebandVersion;
			}
			set
			{
				this.basebandVersion = value;
			}
		}
		// Summary:
		//     Gets a value indicating whether the device is an iPod shuffle, produced from
		//     2005 to 2009.
		//
		// Returns:
		//     true if the device is an iPod shuffle; otherwise, false.

		public virtual bool IsShuffle
		{
			get
			{
				bool isShuffle;

				// True for all four shuffle generations; every other family, including Unknown,
				// gives false.
				bool flag = this.Family == IPodFamily.iPod_Shuffle_Gen1 || this.Family == IPodFamily.iPod_Shuffle_Gen2 || this.Family == IPodFamily.iPod_Shuffle_Gen3 || this.Family == IPodFamily.iPod_Shuffle_Gen4;
				if (!flag)
				{
					isShuffle = false;
				}
				else
				{
					isShuffle = true;
				}
				return isShuffle;
			}
		}


		// Summary:
		//     Gets a boolean value whether the device support AudioBook or not.
		// Returns:
		//     Derived classes always return true

		public virtual bool IsSupportAudioBook
		{
			get
			{
				// Constant true; a derived class overrides this to exclude a device.
				bool isSupportAudioBook = true;
				return isSupportAudioBook;
			}
		}

		//
		// Summary:
		//     Gets a boolean value whether the device support iBook or not.
		public virtual bool IsSupportIBook
		{
			get
			{
				// Only iOS devices count; every classic iPod, nano included, gives false.
				bool isSupportIBook = this.IsIosDevice;
				return isSupportIBook;
			}
		}

		//
		// Summary:
		//     Gets a boolean value whether the device support iTunesU or not.
		public virtual bool IsSupportiTunesU
		{
			get
			{
				bool isSupportiTunesU;

				// Nano Gen6 and Gen7 are the only non-iOS families that get iTunes U.
				bool flag = this.IsIosDevice || this.Family == IPodFamily.iPod_Nano_Gen6 || this.Family == IPodFamily.iPod_Nano_Gen7;
				if (!flag)
				{
					isSupportiTunesU = false;
				}
				else
				{
					isSupportiTunesU = true;
				}
				return isSupportiTunesU;
			}
		}

		//
		// Summary:
		//     Gets a boolean value whether the device support movie or not.
		public virtual bool IsSupportMovie
		{
			get
			{
				// Movies, music videos and TV shows all follow IsSupportVideo, so overriding that
				// one property changes all three unless they are overridden too.
				bool isSupportMovie = this.IsSupportVideo;
				return isSupportMovie;
			}
		}

		//
		// Summary:
		//     Gets a boolean value whether the device support Music or not.
		//
		// Returns:
		//     Derived classes always return true
		public virtual bool IsSupportMusic
		{
			get
			{
				bool isSupportMusic = true;
				return isSupportMusic;
			}
		}

		//
		// Summary:
		//     Gets a boolean value whether the device support MV or not.
		public virtual bool IsSupportMV
		{
			get
			{
				bool isSupportMV = this.IsSupportVideo;
				return isSupportMV;
			}
		}

		//
		// Summary:
		//     Gets a boolean value whether the device support ringtone or not.
		public virtual bool IsSupportRingtone
		{
			get
			{
				bool isSupportRingtone;

				// new Version throws if Version is not a dotted number such as "4.1";
				// as in NeedHashABChkSum, a null Version gives false. The comparison is strict,
				// so "4.0" itself gives false while "4.0.1" gives true.
				bool flag = this.IsIosDevice && (this.Family == IPodFamily.iPad_1 || this.Family == IPodFamily.iPad_2 || this.Family == IPodFamily.The_New_iPad || this.Family == IPodFamily.iPad_4 || this.Family == IPodFamily.iPad_Air || this.Family == IPodFamily.iPad_Air2 || this.Family == IPodFamily.iPad_mini || this.Family == IPodFamily.iPad_mini_2 || this.Family == IPodFamily.iPad_mini_3 || this.Family == IPodFamily.iPhone_3GS || this.Family == IPodFamily.iPhone_4 || this.Family == IPodFamily.iPhone_4S || this.Family == IPodFamily.iPhone_5 || this.Family == IPodFamily.iPhone_5C || this.Family == IPodFamily.iPhone_5S || this.Family == IPodFamily.iPod_Touch_4 || this.Family == IPodFamily.iPod_Touch_5 || this.Family == IPodFamily.iPhone_6 || this.Family == IPodFamily.iPhone_6_Plus) && this.Version != null && new Version(this.Version) > new Version("4.0");
				if (!flag)
				{
					isSupportRingtone = false;
				}
				else
				{
					isSupportRingtone = true;
				}
				return isSupportRingtone;
			}
		}
		//
		// Summary:
		//     Gets a boolean value whether the device support TVShow or not.
		public virtual bool IsSupportTVShow
		{
			get
			{
				bool isSupportTVShow = this.IsSupportVideo;
				return isSupportTVShow;
			}
		}

		//
		// Summary:
		//     Gets a boolean value whether the device support video or not.
		//
		// Returns:
		//     ture: support video
		//     false: acts like a ipod shuffle
		public virtual bool IsSupportVideo
		{
			get
			{
				bool isSupportVideo;

				// Nano Gen6 is not in this list although it counts for iTunes U and the checksum,
				// so it reports no video.
				bool flag = this.Family == IPodFamily.iPod_Nano_Gen3 || this.Family == IPodFamily.iPod_Nano_Gen4 || this.Family == IPodFamily.iPod_Nano_Gen5 || this.Family == IPodFamily.iPod_Nano_Gen7 || this.Family == IPodFamily.iPod_Gen5 || this.Family == IPodFamily.iPod_Classic || this.IsIosDevice;
				if (!flag)
				{
					isSupportVideo = false;
				}
				else
				{
					isSupportVideo = true;
				}
				return isSupportVideo;
			}
		}
		//
		// Summary:
		//     Gets a boolean value whether the device need to calculate hash AB checksum or
		//     not.
		public bool NeedHashABChkSum
		{
			get
			{
				bool needHash = false;
				// Nano Gen6 and Gen7 need the checksum regardless of IsIosDevice or Version, so
				// they are tested before the version is parsed.
				if (this.Family == IPodFamily.iPod_Nano_Gen6 || this.Family == IPodFamily.iPod_Nano_Gen7)
				{
					return true;
				}
				// The null check stops new Version from throwing on a missing version; a
				// non-numeric string still throws. Versions must be above "4.0", so "4.0" gives
				// false and "4.1" gives true.
				if (this.IsIosDevice && this.Version != null && new Version(this.Version) > new Version("4.0"))
				{
					switch (this.Family)
					{
						// Unknown is included, so an iOS device with an unrecognised family above
						// 4.0 is treated as needing the checksum.
						case IPodFamily.Unknown:
						case IPodFamily.iPod_Touch_4:
						case IPodFamily.iPod_Touch_5:
						case IPodFamily.iPhone_4:
						case IPodFamily.iPhone_4S:
						case IPodFamily.iPhone_5:
						case IPodFamily.iPhone_5C:
						case IPodFamily.iPhone_5S:
						case IPodFamily.iPhone_6:
						case IPodFamily.iPhone_6_Plus:
						case IPodFamily.iPad_1:
						case IPodFamily.iPad_2:
						case IPodFamily.The_New_iPad:
						case IPodFamily.iPad_4:
						case IPodFamily.iPad_Air:
						case IPodFamily.iPad_Air2:
						case IPodFamily.iPad_mini:
						case IPodFamily.iPad_mini_2:
						case IPodFamily.iPad_mini_3:
							return true;
					}
				}
				// Families not listed, and iOS devices at or below 4.0, fall through to false.
				return needHash;
			}
		}

		#endregion Public Properties

		#region Protected Constructors
		//
		// Summary:
		//     Initializes a new instance of the LormeMex.IPodDevice.FileSystems.IDeviceInfo class.
		protected IDeviceInfo()
		{
		}
		#endregion



		#region Public Virtual Methods and Properties

		//Time zone offset from UTC time in seconds
		public virtual long TimeZoneOffsetFromUTC
		{
			// Offset in seconds, so 3600 means UTC+1. Nothing in this class assigns the backing
			// field, so it stays 0 unless an override returns a value.
			get
			{
				long timeZoneOffsetFromUTC = this._timeZoneOffsetFromUTC;
				return timeZoneOffsetFromUTC;
			}
		}
		#endregion
	}
}
