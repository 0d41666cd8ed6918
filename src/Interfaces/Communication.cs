using System;
using System.Net;

namespace Zallevia.FCT.PlugInImplementation.SBOX_M.Interfaces
{
	/// <summary>
	/// A data package that a communicator transmits asynchronously.
	/// </summary>
	public interface ICommunicationPackage
	{
	}

	/// <summary>
	/// The connection to one device's data port.
	/// </summary>
	public interface IDevice_Communicator
	{
		eDevice_CommunicatorStatus Status { get; }
		byte[] SendData(byte[] baSendData);
		byte[] RequestData(byte[] baRequestData);
		bool BeginnSendDataAsync(ICommunicationPackage itfSenderPackage, byte[] baSendData);
		bool BeginnRequestDataAsync(ICommunicationPackage itfSenderPackage, byte[] baSendData);
		bool EndSendDataAsync();
		bool EndRequestDataAsync();
	}

	/// <summary>
	/// Conversions of formatted hex text such as "00:1A:2B:3C:4D:5E" or "00-1A-2B-3C-4D-5E".
	/// </summary>
	public static class Utils
	{
		public static byte[] FormatedHexToByteArray(string strHex, int iLength)
		{
			string[] straParts = strHex.Split(':', '-', ' ', '.');
			if (straParts.Length != iLength)
				throw new FormatException("Expected " + iLength + " hex bytes: " + strHex);
			byte[] ba = new byte[iLength];
			for (int i = 0; i < iLength; i++)
				ba[i] = byte.Parse(straParts[i], System.Globalization.NumberStyles.HexNumber);
			return ba;
		}

		public static long FormatedHexToLong(string strHex, int iLength)
		{
			long lValue = 0;
			foreach (byte b in FormatedHexToByteArray(strHex, iLength))
				lValue = (lValue << 8) | b;
			return lValue;
		}
	}

	/// <summary>
	/// Echo request to a host; Send answers the round trip time, or TimeSpan.MaxValue for no reply.
	/// </summary>
	public class Ping
	{
		private System.Net.NetworkInformation.Ping m_oPing;

		public void Open()
		{
			m_oPing = new System.Net.NetworkInformation.Ping();
		}

		public TimeSpan Send(string strAddress, TimeSpan oTimeOut)
		{
			try
			{
				System.Net.NetworkInformation.PingReply oReply = m_oPing.Send(strAddress, (int)oTimeOut.TotalMilliseconds);
				if (oReply.Status == System.Net.NetworkInformation.IPStatus.Success)
					return TimeSpan.FromMilliseconds(oReply.RoundtripTime);
			}
			catch (System.Net.NetworkInformation.PingException)
			{
			}
			return TimeSpan.MaxValue;
		}

		public void Close()
		{
			if (m_oPing != null)
				m_oPing.Dispose();
			m_oPing = null;
		}
	}
}
