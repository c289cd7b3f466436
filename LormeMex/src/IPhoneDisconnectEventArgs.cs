/*
 * Carries the IPhone instance and udid string for a device disconnect event.
 */
using System;
using IPhoneConnector;


namespace LormeMex
{
	public class IPhoneDisconnectEventArgs : EventArgs
	{
		public IPhone Device;
		public string udid;
	}
}
