using System;

namespace Zallevia.FCT.PlugInImplementation.SBOX_M.Interfaces
{
	/// <summary>
	/// The device refused the login: 1 = invalid password, 2 = password time-out, 3 = device in use.
	/// </summary>
	public class SecurityException : Exception
	{
		private int m_iReason;

		public SecurityException(int iReason, string strMessage) : base(strMessage)
		{
			m_iReason = iReason;
		}

		public bool IsInvalidPassword { get { return m_iReason == 1; } }
		public bool IsPasswordTimeout { get { return m_iReason == 2; } }
		public bool IsDeviceInUse { get { return m_iReason == 3; } }
	}

	public class DeviceException : Exception
	{
		private IDevice m_itfDevice;

		public DeviceException(IDevice itfDevice, string strMessage) : this(itfDevice, strMessage, null) { }

		public DeviceException(IDevice itfDevice, string strMessage, Exception oInner) : base(strMessage, oInner)
		{
			m_itfDevice = itfDevice;
		}

		public IDevice Device { get { return m_itfDevice; } }
	}

	public class DeviceManagerException : Exception
	{
		private object m_oSource;

		public DeviceManagerException(object oSource, string strMessage, Exception oInner) : base(strMessage, oInner)
		{
			m_oSource = oSource;
		}

		public object SourceObject { get { return m_oSource; } }
	}

	public class DeviceCommunicationException : Exception
	{
		private object m_oSource;

		public DeviceCommunicationException(object oSource, string strMessage) : this(oSource, strMessage, null) { }

		public DeviceCommunicationException(object oSource, string strMessage, Exception oInner) : base(strMessage, oInner)
		{
			m_oSource = oSource;
		}

		public object SourceObject { get { return m_oSource; } }
	}
}
