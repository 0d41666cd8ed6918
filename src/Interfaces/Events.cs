using System;

namespace Zallevia.FCT.PlugInImplementation.SBOX_M.Interfaces
{
	public delegate void DeviceManagerEventHandler(object sender, DeviceManager_EventArgs e);
	public delegate void DeviceEventHandler(object sender, DeviceEventArgs e);
	public delegate void DeviceStatusEventHandler(object sender, DeviceStatusEventArgs e);
	public delegate void DelegateDeviceCommand(object sender, eDeviceCommand eCommand);
	public delegate void DisplayData(object sender, DisplayDataEventArgs e);
	public delegate void SendPackageAsync_ReadyEventHandler(object sender, SendPackageAsync_Ready_EventArgs e);
	public delegate void RequestPackageAsync_ReadyEventHandler(object sender, RequestPackageAsync_Ready_EventArgs e);

	public class DeviceManager_EventArgs : EventArgs
	{
		private IDevice m_itfDevice;
		private object m_oTag;

		public DeviceManager_EventArgs(IDevice itfDevice, object oTag)
		{
			m_itfDevice = itfDevice;
			m_oTag = oTag;
		}

		public IDevice Device { get { return m_itfDevice; } }
		public object Tag { get { return m_oTag; } }
	}

	public class DeviceEventArgs : EventArgs
	{
		private IDevice m_itfDevice;
		private object m_oTag;

		public DeviceEventArgs(IDevice itfDevice, object oTag)
		{
			m_itfDevice = itfDevice;
			m_oTag = oTag;
		}

		public IDevice Device { get { return m_itfDevice; } }
		public object Tag { get { return m_oTag; } }
	}

	public class DeviceStatusEventArgs : EventArgs
	{
		private IDevice m_itfDevice;

		public DeviceStatusEventArgs(IDevice itfDevice)
		{
			m_itfDevice = itfDevice;
		}

		public IDevice Device { get { return m_itfDevice; } }
	}

	/// <summary>
	/// The time to display, and the time it is measured from.
	/// </summary>
	public class DisplayDataEventArgs : EventArgs
	{
		private DateTime m_oFrameTime;
		private DateTime m_oReferenceTime;

		public DisplayDataEventArgs(DateTime oFrameTime, DateTime oReferenceTime)
		{
			m_oFrameTime = oFrameTime;
			m_oReferenceTime = oReferenceTime;
		}

		public DateTime FrameTime { get { return m_oFrameTime; } }
		public DateTime ReferenceTime { get { return m_oReferenceTime; } }
	}

	public class SendPackageAsync_Ready_EventArgs : EventArgs
	{
		private byte[] m_baReceivedData;

		public SendPackageAsync_Ready_EventArgs(byte[] baReceivedData)
		{
			m_baReceivedData = baReceivedData;
		}

		public byte[] ReceivedData { get { return m_baReceivedData; } }
	}

	public class RequestPackageAsync_Ready_EventArgs : EventArgs
	{
		private byte[] m_baReceivedData;

		public RequestPackageAsync_Ready_EventArgs(byte[] baReceivedData)
		{
			m_baReceivedData = baReceivedData;
		}

		public byte[] ReceivedData { get { return m_baReceivedData; } }
	}
}
