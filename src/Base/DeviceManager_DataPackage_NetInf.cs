/*
 * Exposes a fixed-layout network-information packet, held in the inherited byte buffer m_baData,
 * as typed device properties that can be read from a received packet or filled in before sending.
 * Each accessor finds its field by adding up the sizes of the fields before it, checks that the
 * buffer is long enough, and copies that slice. Integers go through BinaryReader and BinaryWriter,
 * so they are little-endian, and text fields are zero-padded single-byte characters. The string
 * forms of address, mask and gateway pick the IPv4 or IPv6 slot by whether the stored IPv4 address
 * is non-zero. Some settings live in plain fields rather than the buffer, and whole-record copying
 * and identity matching against another IDevice_NetworkProperties are built from the same
 * accessors.
 */
namespace Zallevia.FCT.PlugInImplementation.SBOX_M.Base
{
    using System;
    using System.Net;
    using System.IO;
    using System.Text;
    using System.Diagnostics;
    using System.Windows;
    using System.Management;
    using System.Net.NetworkInformation;
    using System.Net.Sockets;
    using Zallevia.FCT.PlugInImplementation.SBOX_M.Interfaces;


	/// <summary>
	/// Field offsets in the buffer, as summed by the accessors: unique ID 6..11, MAC 12..17,
	/// address settings 18..21, IPv4 address 22..25, IPv6 address 26..41, data port 42..45, message
	/// port 46..49, IPv4 mask 50..53, IPv6 mask 54..69, IPv4 gateway 70..73, IPv6 gateway 74..89,
	/// search TTL 94..97, status bytes 98..101, then the text and version fields up to the device
	/// name at 322..449. Bytes 0..5 and 90..93 are not read or written by this class.
	/// </summary>
	public class DeviceManager_DataPackage_NetInf : DeviceManager_DataPackage, IDevice_NetworkProperties
	{
		//////////////////////////////////////////////////////////////////////////
		#region Constant Declarations

		private const int		m_iInitialSize						= 390;
		private const int		m_iDataSize							= 450;	// up to the end of the device name
		#endregion

		#region Event
		//////////////////////////////////////////////////////////////////////////
		public event DeviceEventHandler NetworkNameChanged;
		/// <summary>
		/// Raised by SetDeviceName, but only when the buffer is long enough for the name field to
		/// have been written.
		/// </summary>
		public event DeviceEventHandler DeviceNameChanged;
		/// <summary>
		/// Raised only through Device_NetworkPropertiesChanged_Raise, which passes the caller's tag
		/// as the event payload.
		/// </summary>
		public event DeviceEventHandler Device_NetworkPropertiesChanged;
		#endregion

		//////////////////////////////////////////////////////////////////////////
		#region Property Handling
		private bool		m_bUseProxy;
		/// <summary>
		/// Caller-owned object kept with the record; CopyFrom assigns the source's reference here
		/// directly.
		/// </summary>
		private object		m_oTag;
		/// <summary>
		/// The search port is kept only in this field and is never written into the packet bytes;
		/// 10002 is its value until it is set.
		/// </summary>
		private int		m_iDeviceNetwork_Search_Port	= 10002;
		/// <summary>
		/// Stored only here and passed through TimeOut and CopyFrom; it is not part of the packet
		/// bytes.
		/// </summary>
		private int		m_iTimeOut				= 2000;
		//////////////////////////////////////////////////////////////////////////
		#endregion

		//////////////////////////////////////////////////////////////////////////
		#region Constructor
		public DeviceManager_DataPackage_NetInf()
		{
			// These name this packet type for the request and send directions. The header fields
			// below start with zero versions and header data 1, and HeaderData_ResponseTTL later
			// reads and overwrites the send-side value.
			m_strCommandName_Request		= "-UNETINF";
			m_strCommandName_Send			= "-DNETINF";
			m_usiVersionSend				= 0;
			m_usiVersionReceived			= 0;
			m_usiHeaderDataSend				= 1;
			m_usiHeaderDataReceived			= 1;
			m_caErrorReply[0]				= 0;
			m_caErrorReply[1]				= 0;

			// A new packet holds every field up to the device name (bytes 322..449). 390 bytes is
			// the minimum size IsValidMuticasted accepts; getters whose slice lies past the end
			// of a shorter received buffer return zero, an empty string or a zero address instead
			// of throwing.
			m_baData						= new byte[m_iDataSize];
		}
		#endregion

		//////////////////////////////////////////////////////////////////////////
		#region EntryPoint
		public bool IsValidMuticasted
		{
			get
			{
				// Valid only when the packet came from a known endpoint with a non-zero port and
				// carries at least m_iInitialSize (390) bytes. The port check and the size check
				// both run, and either one failing gives false. A 390-byte packet passes even
				// though the device name ends at byte 450, so DeviceName then reads as an empty
				// string.
				bool bRet	= true;

				if (this.m_IPEndPoint_ReceivedFrom == null)
				{
					bRet = false;
				}
				else
				{
					if (this.m_IPEndPoint_ReceivedFrom.Port == 0)
					{
						bRet = false;
					}
					if (m_baData.Length < m_iInitialSize)
					{
						bRet = false;
					}
				}
				return bRet;
			}
		}
		#endregion

		public int NetworkType
		{
			get
			{
				// Fixed network type 1 for this packet class; IsSame requires both sides to report
				// the same type when it matches by address.
				return 1;
			}
		}

		public ushort HeaderData_ResponseTTL
		{
			get
			{
				// The response TTL is the inherited send-side header data value, which the
				// constructor sets to 1; no range check is applied on either get or set.
				return m_usiHeaderDataSend;
			}
			set
			{ 
				m_usiHeaderDataSend = value;
			}
		}
		public string DeviceUniqueID
		{
			get
			{
				// Formats the six ID bytes as upper-case hex pairs joined by colons, e.g. bytes 00
				// 1A 2B 3C 4D 5E give "00:1A:2B:3C:4D:5E". A buffer too short for the field yields
				// "00:00:00:00:00:00", so the result always has 17 characters.
				string strRet = "";
				byte[] ba = DeviceUniqueID_Bytes;
				for (int i = 0; i < ba.Length; i++)
				{
					strRet += string.Format( "{0:X2}", ba[i]);
					if (i < ba.Length - 1)
					{
						strRet += ":";
					}
				}
				return strRet;

			}
			set
			{
				// An empty string leaves the stored ID unchanged rather than zeroing it.
				if (value.Length == 0)
				{
					return;
				}
				try
				{
					// The parsed bytes are stored only if exactly six come back. Parse errors are
					// traced and swallowed, so a bad string also leaves the old ID in place.
					byte[] ba = Utils.FormatedHexToByteArray( value, 6);
					if (ba.Length == 6)
					{
						DeviceUniqueID_Bytes = ba;
					}
				}
				catch (Exception e)
				{
					Trace.WriteLine( "DeviceUniqueID:set :" + e.Message);
				}
			}
		}

		public byte[] DeviceUniqueID_Bytes
		{
			get
			{
				// The ID occupies bytes 6..11; a buffer shorter than 12 bytes gives six zero
				// bytes.
				int iOffset			= 6;
				int iItemLength		= 6;
				byte[] baRet		= new byte[iItemLength];
				if (m_baData.Length >= iOffset + iItemLength)
				{
					for (int i = 0; i < iItemLength; i++)
					{
						baRet[i] = m_baData[i + iOffset];
					}
				}
				else
				{
					for (int i = 0; i < iItemLength; i++)
					{
						baRet[i] = 0;
					}
				}
				return baRet;
			}
			set
			{
				int iOffset			= 6;
				int iItemLength		= 6;

				// Anything other than exactly six bytes is ignored, and so is a buffer too short
				// to hold the field.
				if (value == null || value.Length != iItemLength)
				{
					return;
				}

				if (m_baData.Length >= iOffset + iItemLength)
				{
					for (int i = 0; i < iItemLength; i++)
					{
						m_baData[i + iOffset] = value[i];
					}
				}
			}
		}

		public string DeviceNetwork_MAC_Address
		{
			get
			{
				// Same format as DeviceUniqueID but dash-separated, e.g. "00-1A-2B-3C-4D-5E"; this
				// string is what IsSame and the display methods use.
				string strRet = "";
				byte[] ba = DeviceNetwork_MAC_Address_Bytes;
				for (int i = 0; i < ba.Length; i++)
				{
					strRet += string.Format( "{0:X2}", ba[i]);
					if (i < ba.Length - 1)
					{
						strRet += "-";
					}
				}
				return strRet;

			}
			set
			{
				if (value.Length == 0)
				{
					return;
				}
				try
				{
					// Same acceptance rule as DeviceUniqueID: exactly six parsed bytes are stored,
					// or nothing changes, with exceptions only traced.
					byte[] ba = Utils.FormatedHexToByteArray( value, 6);
					if (ba.Length == 6)
					{
						this.DeviceNetwork_MAC_Address_Bytes = ba;
					}
				}
				catch (Exception e)
				{
					Trace.WriteLine( "DeviceNetwork_MAC_Address:set :" + e.Message);
				}
			}
		}

		public byte[] DeviceNetwork_MAC_Address_Bytes
		{
			get
			{
				// The MAC occupies bytes 12..17, directly after the unique ID.
				int iOffset			= 6 + 6;
				int iItemLength		= 6;
				byte[] baRet		= new byte[iItemLength];
				if (m_baData.Length >= iOffset + iItemLength)
				{
					for (int i = 0; i < iItemLength; i++)
					{
						baRet[i] = m_baData[i + iOffset];
					}
				}
				else
				{
					for (int i = 0; i < iItemLength; i++)
					{
						baRet[i] = 0;
					}
				}
				return baRet;
			}
			set
			{
				int iOffset			= 6 + 6;
				int iItemLength		= 6;

				if (value == null || value.Length != iItemLength)
				{
					return;
				}

				if (m_baData.Length >= iOffset + iItemLength)
				{
					for (int i = 0; i < iItemLength; i++)
					{
						m_baData[i + iOffset] = value[i];
					}
				}
			}
		}

		public int DeviceNetwork_AddressSettings
		{
			get
			{
				int iRet				= 0;
				// Four bytes at 18..21 are read as a little-endian Int32, so stored bytes 01 00 00
				// 00 give 1; a short buffer gives 0.
				int iOffset			= 6 + 6 + 6;
				int iItemLength		= 4;
				if (m_baData.Length >= iOffset + iItemLength)
				{
					MemoryStream	msTemp		= null;
					BinaryReader	brTemp		= null;
					msTemp						= new MemoryStream( m_baData, iOffset, iItemLength);
					brTemp						= new BinaryReader( msTemp);
					iRet						= brTemp.ReadInt32();
					brTemp.Close();
					msTemp.Close();
				}
				return iRet;
			}
			set
			{
				// Only 0 and 1 are accepted. Any other value throws before the buffer is touched,
				// which also stops CopyFrom at this step.
				if (value != (int)1 && value != (int)0)
				{
					throw new Exception( "Invalid DeviceNetwork_AddressSettings value");
				}
				int iTempValue			= (int)value;
				int iOffset			= 6 + 6 + 6;
				int iItemLength		= 4;
				if (m_baData.Length >= iOffset + iItemLength)
				{
					MemoryStream	msTemp		= null;
					BinaryWriter	bwTemp		= null;
					msTemp						= new MemoryStream( m_baData, iOffset, iItemLength);
					bwTemp						= new BinaryWriter( msTemp);

					bwTemp.Write( iTempValue);
					bwTemp.Close();
					msTemp.Close();
				}
			}
		}

		public bool IsIP_V4
		{
			get
			{
				bool	bRet		= false;
				// True when any of the four IPv4 address bytes at 22..25 is non-zero; the address,
				// mask and gateway string properties use this to choose between their IPv4 and
				// IPv6 slots.
				int iOffset			= 6 + 6 + 6 + 4;
				int iItemLength		= 4;
				for (int i = iOffset; i < iOffset + iItemLength; i++)
				{
					if (m_baData[i] != 0)
					{
						bRet	= true;
					}
				}
				return bRet;
			}
		}

		public bool IsIP_V6
		{
			get
			{
				bool	bRet		= false;
				// True when any of the sixteen IPv6 address bytes at 26..41 is non-zero.
				int iOffset			= 6 + 6 + 6 + 4 + 4;
				int iItemLength		= 16;
				for (int i = iOffset; i < iOffset + iItemLength; i++)
				{
					if (m_baData[i] != 0)
					{
						bRet	= true;
					}
				}
				return bRet;
			}
		}

		public string DeviceNetwork_Address
		{
			get
			{
				// Any exception from the address getters is swallowed and turns into "". With all
				// IPv4 bytes zero the IPv6 slot is formatted instead, so an all-zero record reads
				// as "::".
				try
				{
					if (this.IsIP_V4)
					{
						return this.IPv4_Address.ToString();
					}
					return this.IPv6_Address.ToString();
				}
				catch
				{
				}
				return "";
			}
			set
			{
				// IPAddress.Parse throws on text that is not an address, and callers such as
				// CopyFrom see that exception. The parsed family picks the slot and the other slot
				// keeps its old bytes, so an IPv6 address written over a non-zero IPv4 one still
				// reads back as the IPv4 address.
				IPAddress ip = IPAddress.Loopback;
				ip = IPAddress.Parse( value);

				if (ip.AddressFamily == AddressFamily.InterNetwork)
				{
					// IP_V4
					this.IPv4_Address = ip;
				}
				else if (ip.AddressFamily == AddressFamily.InterNetworkV6)
				{
					// IP_V6
					this.IPv6_Address = ip;
				}
			}
		}

		public IPAddress IPv4_Address
		{
			get
			{
				int iOffset			= 6 + 6 + 6 + 4;
				int iItemLength		= 4;
				byte[] baTemp		= new byte[iItemLength];
				if (m_baData.Length >= iOffset + iItemLength)
				{
					for (int i = 0; i < iItemLength; i++)
					{
						baTemp[i] = m_baData[i + iOffset];
					}
				}
				else
				{
					for (int i = 0; i < iItemLength; i++)
					{
						baTemp[i] = 0;
					}
				}

				IPAddress ipRet = IPAddress.Loopback;
				if (baTemp.Length >= 4)
				{
					string strTemp	= "{0}.{1}.{2}.{3}";
					string str		= "";

					str = string.Format( strTemp, baTemp[0].ToString(), baTemp[1].ToString(), baTemp[2].ToString(), baTemp[3].ToString());
					ipRet	= IPAddress.Parse( str);
				}
				return ipRet;
			}
			set
			{
				// Addresses of any other family are ignored, as is a buffer too short for the
				// slot.
				if (value.AddressFamily == AddressFamily.InterNetwork)
				{
					// IP_V4
					int iOffset			= 6 + 6 + 6 + 4;
					int iItemLength		= 4;
					byte[] ba			= value.GetAddressBytes();
					if (ba.Length == iItemLength && m_baData.Length >= iOffset + iItemLength)
					{
						for (int i = 0; i < iItemLength; i++)
						{
							m_baData[i + iOffset] = ba[i];
						}
					}
				}
			}
		}

		public IPAddress IPv6_Address
		{
			get
			{
				// Sixteen bytes at 26..41 become an IPv6 address in network byte order; a short
				// buffer gives "::".
				int iOffset			= 6 + 6 + 6 + 4 + 4;
				int iItemLength		= 16;
				byte[] baTemp		= new byte[iItemLength];
				if (m_baData.Length >= iOffset + iItemLength)
				{
					for (int i = 0; i < iItemLength; i++)
					{
						baTemp[i] = m_baData[iOffset + i];
					}
				}
				else
				{
					for (int i = 0; i < iItemLength; i++)
					{
						baTemp[i] = 0;
					}
				}

				IPAddress ipRet = new IPAddress(baTemp);
				return ipRet;
			}
			set
			{
				// Only an IPv6 address is written; an IPv4 value leaves the slot unchanged.
				if (value.AddressFamily == AddressFamily.InterNetworkV6)
				{
					// IP_V6
					int iOffset			= 6 + 6 + 6 + 4 + 4;
					int iItemLength		= 16;
					byte[] ba			= value.GetAddressBytes();
					if (ba.Length == iItemLength && m_baData.Length >= iOffset + iItemLength)
					{
						for (int i = 0; i < iItemLength; i++)
						{
							m_baData[iOffset + i] = ba[i];
						}
					}
				}
			}
		}

		public int DeviceNetwork_DataPort
		{
			get
			{
				int iRet				= 0;
				// The data port is a little-endian Int32 at 42..45, with no range check on write;
				// a short buffer reads as 0.
				int iOffset			= 6 + 6 + 6 + 4 + 4 + 16;
				int iItemLength		= 4;
				if (m_baData.Length >= iOffset + iItemLength)
				{
					MemoryStream	msTemp		= null;
					BinaryReader	brTemp		= null;
					msTemp						= new MemoryStream( m_baData, iOffset, iItemLength);
					brTemp						= new BinaryReader( msTemp);
					iRet						= brTemp.ReadInt32();
					brTemp.Close();
					msTemp.Close();
				}
				return iRet;
			}
			set
			{
				int iTempValue			= value;
				int iOffset			= 6 + 6 + 6 + 4 + 4 + 16;
				int iItemLength		= 4;
				if (m_baData.Length >= iOffset + iItemLength)
				{
					MemoryStream	msTemp		= null;
					BinaryWriter	bwTemp		= null;
					msTemp						= new MemoryStream( m_baData, iOffset, iItemLength);
					bwTemp						= new BinaryWriter( msTemp);
					bwTemp.Write( iTempValue);
					bwTemp.Close();
					msTemp.Close();
				}
			}
		}

		public int DeviceNetwork_MessagePort
		{
			get
			{
				int iRet				= 0;
				// The message port follows at 46..49, with the same encoding and the same rules as
				// the data port.
				int iOffset			= 6 + 6 + 6 + 4 + 4 + 16 + 4;
				int iItemLength		= 4;
				if (m_baData.Length >= iOffset + iItemLength)
				{
					MemoryStream	msTemp		= null;
					BinaryReader	brTemp		= null;
					msTemp						= new MemoryStream( m_baData, iOffset, iItemLength);
					brTemp						= new BinaryReader( msTemp);
					iRet						= brTemp.ReadInt32();
					brTemp.Close();
					msTemp.Close();
				}
				return iRet;
			}
			set
			{
				int iTempValue			= value;
				int iOffset			= 6 + 6 + 6 + 4 + 4 + 16 + 4;
				int iItemLength		= 4;
				if (m_baData.Length >= iOffset + iItemLength)
				{
					MemoryStream	msTemp		= null;
					BinaryWriter	bwTemp		= null;
					msTemp						= new MemoryStream( m_baData, iOffset, iItemLength);
					bwTemp						= new BinaryWriter( msTemp);
					bwTemp.Write( iTempValue);
					bwTemp.Close();
					msTemp.Close();
				}
			}
		}

		public string DeviceNetwork_Mask
		{
			get
			{
				try
				{
					// The slot is chosen by the address's IPv4 bytes, not by the mask's own bytes.
					// An IPv4 mask on a record with no IPv4 address is therefore read from the
					// IPv6 mask slot.
					if (this.IsIP_V4)
					{
						return this.IPv4_Mask.ToString();
					}
					return this.IPv6_Mask.ToString();
				}
				catch
				{
				}
				return "";
			}
			set
			{
				// Same parse-and-route rule as DeviceNetwork_Address; a string that is not an
				// address throws.
				IPAddress ip = IPAddress.Loopback;
				ip = IPAddress.Parse( value);

				if (ip.AddressFamily == AddressFamily.InterNetwork)
				{
					// IP_V4
					this.IPv4_Mask = ip;
				}
				else if (ip.AddressFamily == AddressFamily.InterNetworkV6)
				{
					// IP_V6
					this.IPv6_Mask = ip;
				}
			}
		}

		public IPAddress IPv4_Mask
		{
			get
			{
				// The IPv4 mask is at 50..53, e.g. FF FF FF 00 gives 255.255.255.0.
				int iOffset			= 6 + 6 + 6 + 4 + 4 + 16 + 4 + 4;
				int iItemLength		= 4;
				byte[] baTemp		= new byte[iItemLength];
				if (m_baData.Length >= iOffset + iItemLength)
				{
					for (int i = 0; i < iItemLength; i++)
					{
						baTemp[i] = m_baData[i + iOffset];
					}
				}
				else
				{
					for (int i = 0; i < iItemLength; i++)
					{
						baTemp[i] = 0;
					}
				}

				IPAddress ipRet = IPAddress.Loopback;
				if (baTemp.Length >= 4)
				{
					string strTemp	= "{0}.{1}.{2}.{3}";
					string str		= "";

					str = string.Format( strTemp, baTemp[0].ToString(), baTemp[1].ToString(), baTemp[2].ToString(), baTemp[3].ToString());
					ipRet	= IPAddress.Parse( str);
				}
				return ipRet;
			}
			set
			{
				if (value.AddressFamily == AddressFamily.InterNetwork)
				{
					// IP_V4
					int iOffset			= 6 + 6 + 6 + 4 + 4 + 16 + 4 + 4;
					int iItemLength		= 4;
					byte[] ba			= value.GetAddressBytes();
					if (ba.Length == iItemLength && m_baData.Length >= iOffset + iItemLength)
					{
						for (int i = 0; i < iItemLength; i++)
						{
							m_baData[i + iOffset] = ba[i];
						}
					}
				}
			}
		}

		public IPAddress IPv6_Mask
		{
			get
			{
				// The IPv6 mask is at 54..69, converted like the IPv6 address.
				int iOffset			= 6 + 6 + 6 + 4 + 4 + 16 + 4 + 4 + 4;
				int iItemLength		= 16;
				byte[] baTemp		= new byte[iItemLength];
				if (m_baData.Length >= iOffset + iItemLength)
				{
					for (int i = 0; i < iItemLength; i++)
					{
						baTemp[i] = m_baData[iOffset + i];
					}
				}
				else
				{
					for (int i = 0; i < iItemLength; i++)
					{
						baTemp[i] = 0;
					}
				}

				IPAddress ipRet = new IPAddress(baTemp);
				return ipRet;
			}
			set
			{
				if (value.AddressFamily == AddressFamily.InterNetworkV6)
				{
					// IP_V6
					int iOffset			= 6 + 6 + 6 + 4 + 4 + 16 + 4 + 4 + 4;
					int iItemLength		= 16;
					byte[] ba			= value.GetAddressBytes();
					if (ba.Length == iItemLength && m_baData.Length >= iOffset + iItemLength)
					{
						for (int i = 0; i < iItemLength; i++)
						{
							m_baData[iOffset + i] = ba[i];
						}
					}
				}
			}
		}

		public string DeviceNetwork_Gateway
		{
			get
			{
				try
				{
					// As with the mask, the gateway's family follows IsIP_V4 of the device
					// address.
					if (this.IsIP_V4)
					{
						return this.IPv4_Gateway.ToString();
					}
					return this.IPv6_Gateway.ToString();
				}
				catch
				{
				}
				return "";
			}
			set
			{
				IPAddress ip = IPAddress.Loopback;
				ip = (value.Length == 0) ? IPAddress.Any : IPAddress.Parse( value);	// "" is no gateway (0.0.0.0)

				if (ip.AddressFamily == AddressFamily.InterNetwork)
				{
					// IP_V4
					this.IPv4_Gateway = ip;
				}
				else if (ip.AddressFamily == AddressFamily.InterNetworkV6)
				{
					// IP_V6
					this.IPv6_Gateway = ip;
				}
			}
		}

		public IPAddress IPv4_Gateway
		{
			get
			{
				// The IPv4 gateway is at 70..73.
				int iOffset			= 6 + 6 + 6 + 4 + 4 + 16 + 4 + 4 + 4 + 16;
				int iItemLength		= 4;
				byte[] baTemp		= new byte[iItemLength];
				if (m_baData.Length >= iOffset + iItemLength)
				{
					for (int i = 0; i < iItemLength; i++)
					{
						baTemp[i] = m_baData[i + iOffset];
					}
				}
				else
				{
					for (int i = 0; i < iItemLength; i++)
					{
						baTemp[i] = 0;
					}
				}

				IPAddress ipRet = IPAddress.Loopback;
				if (baTemp.Length >= 4)
				{
					string strTemp	= "{0}.{1}.{2}.{3}";
					string str		= "";

					str = string.Format( strTemp, baTemp[0].ToString(), baTemp[1].ToString(), baTemp[2].ToString(), baTemp[3].ToString());
					ipRet	= IPAddress.Parse( str);
				}
				return ipRet;
			}
			set
			{
				if (value.AddressFamily == AddressFamily.InterNetwork)
				{
					// IP_V4
					int iOffset			= 6 + 6 + 6 + 4 + 4 + 16 + 4 + 4 + 4 + 16;
					int iItemLength		= 4;
					byte[] ba			= value.GetAddressBytes();
					if (ba.Length == iItemLength && m_baData.Length >= iOffset + iItemLength)
					{
						for (int i = 0; i < iItemLength; i++)
						{
							m_baData[i + iOffset] = ba[i];
						}
					}
				}
			}
		}

		public IPAddress IPv6_Gateway
		{
			get
			{
				// The IPv6 gateway is at 74..89; the search TTL that follows starts at 94, so
				// bytes 90..93 are skipped.
				int iOffset			= 6 + 6 + 6 + 4 + 4 + 16 + 4 + 4 + 4 + 16 + 4;
				int iItemLength		= 16;
				byte[] baTemp		= new byte[iItemLength];
				if (m_baData.Length >= iOffset + iItemLength)
				{
					for (int i = 0; i < iItemLength; i++)
					{
						baTemp[i] = m_baData[i + iOffset];
					}
				}
				else
				{
					for (int i = 0; i < iItemLength; i++)
					{
						baTemp[i] = 0;
					}
				}

				IPAddress ipRet = new IPAddress(baTemp);
				return ipRet;
			}
			set
			{
				if (value.AddressFamily == AddressFamily.InterNetworkV6)
				{
					// IP_V6
					int iOffset			= 6 + 6 + 6 + 4 + 4 + 16 + 4 + 4 + 4 + 16 + 4;
					int iItemLength		= 16;
					byte[] ba			= value.GetAddressBytes();
					if (ba.Length == iItemLength && m_baData.Length >= iOffset + iItemLength)
					{
						for (int i = 0; i < iItemLength; i++)
						{
							m_baData[i + iOffset] = ba[i];
						}
					}
				}
			}
		}

		public string DeviceNetwork_Search_Address
		{
			get
			{
				// The search address is a fixed multicast group. The setter discards its value, so
				// assigning it, including in CopyFrom, has no effect.
				return "239.255.2.3";
			}
			set
			{
				// do nothing
			}
		}

		public int DeviceNetwork_Search_Port
		{
			get
			{
				return m_iDeviceNetwork_Search_Port;
			}
			set
			{
				m_iDeviceNetwork_Search_Port = value;
			}
		}

		public int DeviceNetwork_Search_TTL
		{
			get
			{
				int iRet				= 0;
				// The TTL is a little-endian Int32 at 94..97; a short buffer reads as 0.
				int iOffset			= 6 + 6 + 6 + 4 + 4 + 16 + 4 + 4 + 4 + 16 + 4 + 16 + 4;
				int iItemLength		= 4;
				if (m_baData.Length >= iOffset + iItemLength)
				{
					MemoryStream	msTemp		= null;
					BinaryReader	brTemp		= null;
					msTemp						= new MemoryStream( m_baData, iOffset, iItemLength);
					brTemp						= new BinaryReader( msTemp);
					iRet						= brTemp.ReadInt32();
					brTemp.Close();
					msTemp.Close();
				}
				return iRet;
			}
			set
			{
				// Values are clamped into 1..255 before they are stored, e.g. 0 becomes 1 and 300
				// becomes 255.
				if (value < 1)
				{
					value = 1;
				}
				if (value > 255)
				{
					value = 255;
				}
				int iTempValue			= value;
				int iOffset			= 6 + 6 + 6 + 4 + 4 + 16 + 4 + 4 + 4 + 16 + 4 + 16 + 4;
				int iItemLength		= 4;
				if (m_baData.Length >= iOffset + iItemLength)
				{
					MemoryStream	msTemp		= null;
					BinaryWriter	bwTemp		= null;
					msTemp						= new MemoryStream( m_baData, iOffset, iItemLength);
					bwTemp						= new BinaryWriter( msTemp);
					bwTemp.Write( iTempValue);
					bwTemp.Close();
					msTemp.Close();
				}
			}
		}

		public bool UseProxy
		{
			get
			{
				return m_bUseProxy;
			}
			set
			{
				// The proxy flag lives only in this field; CopyFrom copies it, but it is not
				// stored in the packet.
				this.m_bUseProxy = value;
			}
		}

		public int TimeOut
		{
			get
			{
				return this.m_iTimeOut;
			}
			set
			{
				this.m_iTimeOut = value;
			}
		}

		public bool IsDeviceConnectable()
		{
			byte btTemp				= 0;
			// The byte at 98 is tested for zero. A buffer too short for it also gives true,
			// because the local value starts at 0.
			int iOffset			= 6 + 6 + 6 + 4 + 4 + 16 + 4 + 4 + 4 + 16 + 4 + 16 + 4 + 4;
			int iItemLength		= 1;
			if (m_baData.Length >= iOffset + iItemLength)
			{
				btTemp				= m_baData[iOffset];
			}
			return btTemp == 0;
		}

		public byte Status_2
		{
			get
			{
				byte btTemp				= 0;
				// Raw status byte at 99, or 0 when the buffer is too short; Status_3 and Status_4
				// read bytes 100 and 101 the same way.
				int iOffset			= 6 + 6 + 6 + 4 + 4 + 16 + 4 + 4 + 4 + 16 + 4 + 16 + 4 + 4 + 1;
				int iItemLength		= 1;
				if (m_baData.Length >= iOffset + iItemLength)
				{
					btTemp				= m_baData[iOffset];
				}
				return btTemp;
			}
		}

		public byte Status_3
		{
			get
			{
				byte btTemp				= 0;
				int iOffset			= 6 + 6 + 6 + 4 + 4 + 16 + 4 + 4 + 4 + 16 + 4 + 16 + 4 + 4 + 1 + 1;
				int iItemLength		= 1;
				if (m_baData.Length >= iOffset + iItemLength)
				{
					btTemp				= m_baData[iOffset];
				}
				return btTemp;
			}
		}

		public byte Status_4
		{
			get
			{
				byte btTemp				= 0;
				int iOffset			= 6 + 6 + 6 + 4 + 4 + 16 + 4 + 4 + 4 + 16 + 4 + 16 + 4 + 4 + 1 + 1 + 1;
				int iItemLength		= 1;
				if (m_baData.Length >= iOffset + iItemLength)
				{
					btTemp				= m_baData[iOffset];
				}
				return btTemp;
			}
		}

		public string CompanyDefinedName 
		{
			get
			{
				// The text at 102..165 is read byte by byte up to the first zero or the 64-byte
				// end, each byte becoming the char with the same code; a short buffer gives "".
				int iOffset			= 6 + 6 + 6 + 4 + 4 + 16 + 4 + 4 + 4 + 16 + 4 + 16 + 4 + 4 + 1 + 1 + 1 + 1;
				int iItemLength		= 64;

				string strRet		= "";
				if (m_baData.Length >= iOffset + iItemLength)
				{
					bool bEnd = false;
					for (int i = 0; i < iItemLength && !bEnd; i++)
					{
						if (m_baData[i + iOffset] != 0)
						{
							strRet += (char)this.m_baData[i + iOffset];
						}
						else
						{
							bEnd = true;
						}
					}
				}
				return strRet;
			}
			set
			{
				string strTemp		= (string)value;
				int iOffset			= 6 + 6 + 6 + 4 + 4 + 16 + 4 + 4 + 4 + 16 + 4 + 16 + 4 + 4 + 1 + 1 + 1 + 1;
				int iItemLength		= 64;

				// Longer strings are cut to 64 characters and encoded as ASCII, so characters
				// outside ASCII become '?', and the rest of the field is zero-filled. A
				// 64-character value has no terminator, and the getter stops at the field end.
				if (strTemp.Length > iItemLength)
				{
					strTemp = strTemp.Substring( 0, iItemLength);
				}
				byte[] bts	= System.Text.Encoding.ASCII.GetBytes( strTemp.ToCharArray());

				if (m_baData.Length >= iOffset + iItemLength)
				{
					for (int i = 0; i < iItemLength; i++)
					{
						if (i < bts.Length)
						{
							m_baData[i + iOffset] = bts[i];
						}
						else
						{
							m_baData[i + iOffset] = (byte)0;
						}
					}
				}
			}
		}


		public string HardwareVersion 
		{
			get
			{
				// The hardware version text is at 166..173, read like the other text fields but
				// limited to 8 bytes.
				int iOffset			= 6 + 6 + 6 + 4 + 4 + 16 + 4 + 4 + 4 + 16 + 4 + 16 + 4 + 4 + 1 + 1 + 1 + 1 + 64;
				int iItemLength		= 8;

				string strRet		= "";
				if (m_baData.Length >= iOffset + iItemLength)
				{
					bool bEnd = false;
					for (int i = 0; i < iItemLength && !bEnd; i++)
					{
						if (m_baData[i + iOffset] != 0)
						{
							strRet += (char)this.m_baData[i + iOffset];
						}
						else
						{
							bEnd = true;
						}
					}
				}
				return strRet;
			}
			set
			{
				int iOffset			= 6 + 6 + 6 + 4 + 4 + 16 + 4 + 4 + 4 + 16 + 4 + 16 + 4 + 4 + 1 + 1 + 1 + 1 + 64;
				int iItemLength		= 8;
				string strTemp		= value;

				// Same truncate, ASCII-encode and zero-pad steps as CompanyDefinedName, but to 8
				// characters, e.g. "1.2.3.4.5" is stored as "1.2.3.4.".
				if (strTemp.Length > iItemLength)
				{
					strTemp = strTemp.Substring( 0, iItemLength);
				}
				byte[] bts	= System.Text.Encoding.ASCII.GetBytes( strTemp.ToCharArray());

				if (m_baData.Length >= iOffset + iItemLength)
				{
					for (int i = 0; i < iItemLength; i++)
					{
						if (i < bts.Length)
						{
							m_baData[i + iOffset] = bts[i];
						}
						else
						{
							m_baData[i + iOffset] = (byte)0;
						}
					}
				}
			}
		}


		public UInt32 ApplicationTypeID
		{
			get
			{
				UInt32 iuiRet						= 0;
				// An unsigned little-endian value at 174..177; a short buffer reads as 0.
				int iOffset			= 6 + 6 + 6 + 4 + 4 + 16 + 4 + 4 + 4 + 16 + 4 + 16 + 4 + 4 + 1 + 1 + 1 + 1 + 64 + 8;
				int iItemLength		= 4;
				if (m_baData.Length >= iOffset + iItemLength)
				{
					MemoryStream	msTemp		= null;
					BinaryReader	brTemp		= null;
					msTemp						= new MemoryStream( m_baData, iOffset, iItemLength);
					brTemp						= new BinaryReader( msTemp);
					iuiRet						= brTemp.ReadUInt32();
					brTemp.Close();
					msTemp.Close();
				}
				return iuiRet;
			}
			set
			{
				UInt32 iuiValue		= (UInt32)value;
				int iOffset			= 6 + 6 + 6 + 4 + 4 + 16 + 4 + 4 + 4 + 16 + 4 + 16 + 4 + 4 + 1 + 1 + 1 + 1 + 64 + 8;
				int iItemLength		= 4;
				if (m_baData.Length >= iOffset + iItemLength)
				{
					MemoryStream	msTemp		= null;
					BinaryWriter	bwTemp		= null;
					msTemp						= new MemoryStream( m_baData, iOffset, iItemLength);
					bwTemp						= new BinaryWriter( msTemp);
					bwTemp.Write( iuiValue);
					bwTemp.Close();
					msTemp.Close();
				}
			}
		}

		public string ApplicationTypeName
		{
			get
			{
				// The application type name is at 178..241, read up to its first zero byte.
				int iOffset			= 6 + 6 + 6 + 4 + 4 + 16 + 4 + 4 + 4 + 16 + 4 + 16 + 4 + 4 + 1 + 1 + 1 + 1 + 64 + 8 + 4;
				int iItemLength		= 64;

				string strRet		= "";
				if (m_baData.Length >= iOffset + iItemLength)
				{
					bool bEnd = false;
					for (int i = 0; i < iItemLength && !bEnd; i++)
					{
						if (m_baData[i + iOffset] != 0)
						{
							strRet += (char)this.m_baData[i + iOffset];
						}
						else
						{
							bEnd = true;
						}
					}
				}
				return strRet;
			}
			set
			{

				string strTemp		= (string)value;
				int iOffset			= 6 + 6 + 6 + 4 + 4 + 16 + 4 + 4 + 4 + 16 + 4 + 16 + 4 + 4 + 1 + 1 + 1 + 1 + 64 + 8 + 4;
				int iItemLength		= 64;

				// Same 64-character truncation, ASCII encoding and zero padding as
				// CompanyDefinedName.
				if (strTemp.Length > iItemLength)
				{
					strTemp = strTemp.Substring( 0, iItemLength);
				}
				byte[] bts	= System.Text.Encoding.ASCII.GetBytes( strTemp.ToCharArray());

				if (m_baData.Length >= iOffset + iItemLength)
				{
					for (int i = 0; i < iItemLength; i++)
					{
						if (i < bts.Length)
						{
							m_baData[i + iOffset] = bts[i];
						}
						else
						{
							m_baData[i + iOffset] = (byte)0;
						}
					}
				}
			}
		}


		public UInt32 ApplicationVersion
		{
			get
			{
				UInt32 iuiRet						= 0;
				// The application version is an unsigned little-endian value at 242..245.
				int iOffset			= 6 + 6 + 6 + 4 + 4 + 16 + 4 + 4 + 4 + 16 + 4 + 16 + 4 + 4 + 1 + 1 + 1 + 1 + 64 + 8 + 4 + 64;
				int iItemLength		= 4;
				if (m_baData.Length >= iOffset + iItemLength)
				{
					MemoryStream	msTemp		= null;
					BinaryReader	brTemp		= null;
					msTemp						= new MemoryStream( m_baData, iOffset, iItemLength);
					brTemp						= new BinaryReader( msTemp);
					iuiRet						= brTemp.ReadUInt32();
					brTemp.Close();
					msTemp.Close();
				}
				return iuiRet;
			}
			set
			{
				UInt32 iuiValue		= (UInt32)value;
				int iOffset			= 6 + 6 + 6 + 4 + 4 + 16 + 4 + 4 + 4 + 16 + 4 + 16 + 4 + 4 + 1 + 1 + 1 + 1 + 64 + 8 + 4 + 64;
				int iItemLength		= 4;
				if (m_baData.Length >= iOffset + iItemLength)
				{
					MemoryStream	msTemp		= null;
					BinaryWriter	bwTemp		= null;
					msTemp						= new MemoryStream( m_baData, iOffset, iItemLength);
					bwTemp						= new BinaryWriter( msTemp);
					bwTemp.Write( iuiValue);
					bwTemp.Close();
					msTemp.Close();
				}
			}
		}

		public string GetApplicationVersion()
		{
			UInt32 uiVersion						= this.ApplicationVersion;
			byte btTemp1		= (byte)((uiVersion & 0xff000000) >> 24);
			byte btTemp2		= (byte)((uiVersion & 0x00ff0000) >> 16);
			byte btTemp3		= (byte)((uiVersion & 0x0000ff00) >> 8);
			byte btTemp4		= (byte)(uiVersion & 0x000000ff);
			return string.Format( "V {0}.{1}.{2}.{3}", btTemp1, btTemp2, btTemp3, btTemp4);
		}


		public UInt32 RequiredExecutingAssemblyVersion
		{
			get
			{
				UInt32 iuiRet						= 0;
				// The required assembly version is at 246..249, with the same encoding as
				// ApplicationVersion.
				int iOffset			= 6 + 6 + 6 + 4 + 4 + 16 + 4 + 4 + 4 + 16 + 4 + 16 + 4 + 4 + 1 + 1 + 1 + 1 + 64 + 8 + 4 + 64 + 4;
				int iItemLength		= 4;
				if (m_baData.Length >= iOffset + iItemLength)
				{
					MemoryStream	msTemp		= null;
					BinaryReader	brTemp		= null;
					msTemp						= new MemoryStream( m_baData, iOffset, iItemLength);
					brTemp						= new BinaryReader( msTemp);
					iuiRet						= brTemp.ReadUInt32();
					brTemp.Close();
					msTemp.Close();
				}
				return iuiRet;
			}
			set
			{
				UInt32 iuiValue		= (UInt32)value;
				int iOffset			= 6 + 6 + 6 + 4 + 4 + 16 + 4 + 4 + 4 + 16 + 4 + 16 + 4 + 4 + 1 + 1 + 1 + 1 + 64 + 8 + 4 + 64 + 4;
				int iItemLength		= 4;
				if (m_baData.Length >= iOffset + iItemLength)
				{
					MemoryStream	msTemp		= null;
					BinaryWriter	bwTemp		= null;
					msTemp						= new MemoryStream( m_baData, iOffset, iItemLength);
					bwTemp						= new BinaryWriter( msTemp);
					bwTemp.Write( iuiValue);
					bwTemp.Close();
					msTemp.Close();
				}
			}
		}

		public string GetRequiredExecutingAssemblyVersion()
		{
			UInt32 uiVersion						= this.RequiredExecutingAssemblyVersion;
			byte btTemp1		= (byte)((uiVersion & 0xff000000) >> 24);
			byte btTemp2		= (byte)((uiVersion & 0x00ff0000) >> 16);
			byte btTemp3		= (byte)((uiVersion & 0x0000ff00) >> 8);
			byte btTemp4		= (byte)(uiVersion & 0x000000ff);
			return string.Format( "V {0}.{1}.{2}.{3}", btTemp1, btTemp2, btTemp3, btTemp4);
		}


		public UInt64 NetworkID
		{
			get
			{
				UInt64 iuiRet						= 0;
				// The network ID is a little-endian UInt64 at 250..257. It has no setter and is
				// written only by SetNetworkName.
				int iOffset			= 6 + 6 + 6 + 4 + 4 + 16 + 4 + 4 + 4 + 16 + 4 + 16 + 4 + 4 + 1 + 1 + 1 + 1 + 64 + 8 + 4 + 64 + 4 + 4;
				int iItemLength		= 8;
				if (m_baData.Length >= iOffset + iItemLength)
				{
					MemoryStream	msTemp		= null;
					BinaryReader	brTemp		= null;
					msTemp						= new MemoryStream( m_baData, iOffset, iItemLength);
					brTemp						= new BinaryReader( msTemp);
					iuiRet						= brTemp.ReadUInt64();
					brTemp.Close();
					msTemp.Close();
				}
				return iuiRet;
			}
		}

		public string NetworkName
		{
			get
			{
				// The network name is at 258..321, read up to its first zero byte.
				int iOffset			= 6 + 6 + 6 + 4 + 4 + 16 + 4 + 4 + 4 + 16 + 4 + 16 + 4 + 4 + 1 + 1 + 1 + 1 + 64 + 8 + 4 + 64 + 4 + 4 + 8;
				int iItemLength		= 64;

				string strRet		= "";
				if (m_baData.Length >= iOffset + iItemLength)
				{
					bool bEnd = false;
					for (int i = 0; i < iItemLength && !bEnd; i++)
					{
						if (m_baData[i + iOffset] != 0)
						{
							strRet += (char)this.m_baData[i + iOffset];
						}
						else
						{
							bEnd = true;
						}
					}
				}
				return strRet;
			}
		}

		public bool SetNetworkName( string strNetworkName, UInt64 ulNetworkID)
		{
			// Writes the name, then the ID, then raises NetworkNameChanged. The event fires and
			// true is returned even when the buffer is too short for either field.
			if (strNetworkName.Length > 64)
			{
				strNetworkName = strNetworkName.Substring( 0, 64);
			}
			string strTemp			= strNetworkName;
			int iOffset			= 6 + 6 + 6 + 4 + 4 + 16 + 4 + 4 + 4 + 16 + 4 + 16 + 4 + 4 + 1 + 1 + 1 + 1 + 64 + 8 + 4 + 64 + 4 + 4 + 8;
			int iItemLength		= 64;

			if (strTemp.Length > iItemLength)
			{
				strTemp = strTemp.Substring( 0, iItemLength);
			}
			byte[] bts	= System.Text.Encoding.ASCII.GetBytes( strTemp.ToCharArray());

			if (m_baData.Length >= iOffset + iItemLength)
			{
				for (int i = 0; i < iItemLength; i++)
				{
					if (i < bts.Length)
					{
						m_baData[i + iOffset] = bts[i];
					}
					else
					{
						m_baData[i + iOffset] = (byte)0;
					}
				}
			}
			// The network ID sits directly before the name, at 250..257.
			UInt64 iuiValue			= (UInt64)ulNetworkID;
			iOffset			= 6 + 6 + 6 + 4 + 4 + 16 + 4 + 4 + 4 + 16 + 4 + 16 + 4 + 4 + 1 + 1 + 1 + 1 + 64 + 8 + 4 + 64 + 4 + 4;
			iItemLength		= 8;
			if (m_baData.Length >= iOffset + iItemLength)
			{
				MemoryStream	msTemp		= null;
				BinaryWriter	bwTemp		= null;
				msTemp						= new MemoryStream( m_baData, iOffset, iItemLength);
				bwTemp						= new BinaryWriter( msTemp);
				bwTemp.Write( iuiValue);
				bwTemp.Close();
				msTemp.Close();
			}
			this.NetworkNameChanged_Raise();
			return true;
		}

		protected virtual void NetworkNameChanged_Raise()
		{
			if (this.NetworkNameChanged != null)
			{
				// Subscribers get the name as read back from the buffer, after truncation and
				// ASCII conversion, rather than the string passed in; the device argument is null.
				string strName = this.NetworkName;
				DeviceEventArgs e = new DeviceEventArgs( (IDevice)null, strName);
				this.NetworkNameChanged( this, e);
			}
		}



		public string DeviceName
		{
			get
			{
				// The device name is at 322..449, the last field. A buffer shorter than 450 bytes,
				// such as the 390-byte minimum, makes it read as "".
				int iOffset			= 6 + 6 + 6 + 4 + 4 + 16 + 4 + 4 + 4 + 16 + 4 + 16 + 4 + 4 + 1 + 1 + 1 + 1 + 64 + 8 + 4 + 64 + 4 + 4 + 8 + 64;
				int iItemLength		= 128;

				string strRet		= "";
				if (m_baData.Length >= iOffset + iItemLength)
				{
					bool bEnd = false;
					for (int i = 0; i < iItemLength && !bEnd; i++)
					{
						if (m_baData[i + iOffset] != 0)
						{
							strRet += (char)this.m_baData[i + iOffset];
						}
						else
						{
							bEnd = true;
						}
					}
				}
				return strRet;
			}
		}

		public bool SetDeviceName( string strDeviceName)
		{
			// Always returns true, but the field is written and the event fires only when all 128
			// bytes fit in the buffer.
			if (strDeviceName.Length > 128)
			{
				strDeviceName = strDeviceName.Substring( 0, 128);
			}
			string strTemp			= strDeviceName;
			int iOffset			= 6 + 6 + 6 + 4 + 4 + 16 + 4 + 4 + 4 + 16 + 4 + 16 + 4 + 4 + 1 + 1 + 1 + 1 + 64 + 8 + 4 + 64 + 4 + 4 + 8 + 64;
			int iItemLength		= 128;

			if (strTemp.Length > iItemLength)
			{
				strTemp = strTemp.Substring( 0, iItemLength);
			}
			byte[] bts	= System.Text.Encoding.ASCII.GetBytes( strTemp.ToCharArray());

			if (m_baData.Length >= iOffset + iItemLength)
			{
				for (int i = 0; i < iItemLength; i++)
				{
					if (i < bts.Length)
					{
						m_baData[i + iOffset] = bts[i];
					}
					else
					{
						m_baData[i + iOffset] = (byte)0;
					}
				}
				this.DeviceNameChanged_Raise();
			}
			return true;
		}

		protected virtual void DeviceNameChanged_Raise()
		{
			if (this.DeviceNameChanged != null)
			{
				// Same read-back rule as NetworkNameChanged_Raise: the name comes from the buffer
				// and the device argument is null.
				string strName = this.DeviceName;
				DeviceEventArgs e = new DeviceEventArgs( (IDevice)null, strName);
				this.DeviceNameChanged( this, e);
			}
		}

		public object Tag
		{
			get
			{
				return m_oTag;
			}
			set
			{
				m_oTag = value;
			}
		}

		protected virtual void Device_NetworkPropertiesChanged_Raise( Object oTag)
		{
			if (this.Device_NetworkPropertiesChanged != null)
			{
				// The event carries the caller's tag as its payload and a null device.
				DeviceEventArgs e = new DeviceEventArgs( (IDevice)null, oTag);
				this.Device_NetworkPropertiesChanged( this, e);
			}
		}

		public void CopyFrom( IDevice_NetworkProperties itfNetProp)
		{
			// A null source is ignored. Copying runs through the public setters, so their parsing,
			// clamping and truncation rules apply. DeviceNameChanged fires first and
			// NetworkNameChanged last. An exception from any setter, such as an unparsable address
			// string or an address setting other than 0 or 1, leaves every field before it already
			// copied.
			if (itfNetProp != null)
			{
				this.SetDeviceName( itfNetProp.DeviceName);
				this.DeviceUniqueID = itfNetProp.DeviceUniqueID;
				this.DeviceNetwork_MAC_Address = itfNetProp.DeviceNetwork_MAC_Address;
				this.DeviceNetwork_AddressSettings = itfNetProp.DeviceNetwork_AddressSettings;
				this.DeviceNetwork_Address = itfNetProp.DeviceNetwork_Address;
				this.DeviceNetwork_DataPort = itfNetProp.DeviceNetwork_DataPort;
				this.DeviceNetwork_MessagePort = itfNetProp.DeviceNetwork_MessagePort;
				this.DeviceNetwork_Mask = itfNetProp.DeviceNetwork_Mask;
				this.DeviceNetwork_Gateway = itfNetProp.DeviceNetwork_Gateway;
				// Has no effect, because the search address setter ignores its value.
				this.DeviceNetwork_Search_Address = itfNetProp.DeviceNetwork_Search_Address;
				this.DeviceNetwork_Search_Port = itfNetProp.DeviceNetwork_Search_Port;
				this.DeviceNetwork_Search_TTL = itfNetProp.DeviceNetwork_Search_TTL;
				this.UseProxy = itfNetProp.UseProxy;
				this.TimeOut = itfNetProp.TimeOut;

				this.CompanyDefinedName = itfNetProp.CompanyDefinedName;
				this.HardwareVersion = itfNetProp.HardwareVersion;
				this.ApplicationTypeID = itfNetProp.ApplicationTypeID;
				this.ApplicationTypeName = itfNetProp.ApplicationTypeName;
				this.ApplicationVersion = itfNetProp.ApplicationVersion;
				this.RequiredExecutingAssemblyVersion = itfNetProp.RequiredExecutingAssemblyVersion;
				this.SetNetworkName( itfNetProp.NetworkName, itfNetProp.NetworkID);
				// The tag is assigned directly, bypassing the Tag property.
				m_oTag = itfNetProp.Tag;
			}
		}

		public bool IsSame( IDevice_NetworkProperties itfNetProp)
		{
			// The branch is chosen by string length alone: the first pair in which both strings
			// exceed 5 characters decides the result, and later criteria are not consulted. This
			// instance's ID string always has 17 characters, so the unique-ID branch is taken
			// whenever the other side's ID string is longer than 5.
			bool bRet			= false;
			if (itfNetProp.DeviceUniqueID.Length > 5 && this.DeviceUniqueID.Length > 5)
			{
				if (itfNetProp.DeviceUniqueID.CompareTo( this.DeviceUniqueID) == 0)
				{
					bRet = true;
				}
			}
			else if (itfNetProp.DeviceNetwork_MAC_Address.Length > 5 && this.DeviceNetwork_MAC_Address.Length > 5)
			{
				// A MAC match also requires both the data port and the message port to match.
				if (
					   itfNetProp.DeviceNetwork_MAC_Address.CompareTo( this.DeviceNetwork_MAC_Address) == 0
					&& itfNetProp.DeviceNetwork_DataPort == this.DeviceNetwork_DataPort
					&& itfNetProp.DeviceNetwork_MessagePort == this.DeviceNetwork_MessagePort
					)
				{
					bRet = true;
				}
			}
			else if (itfNetProp.DeviceNetwork_Address.Length > 5 && this.DeviceNetwork_Address.Length > 5)
			{
				// An address match also requires the same network type and both ports to match.
				if (
						itfNetProp.NetworkType == this.NetworkType
					&& itfNetProp.DeviceNetwork_Address.CompareTo( this.DeviceNetwork_Address) == 0
					&& itfNetProp.DeviceNetwork_DataPort == this.DeviceNetwork_DataPort
					&& itfNetProp.DeviceNetwork_MessagePort == this.DeviceNetwork_MessagePort
					)
				{
					bRet = true;
				}
			}
			return bRet;
		}

		public string GetDisplayName()
		{
			return this.DeviceName + " (" + this.DeviceNetwork_Address + " / " + this.DeviceNetwork_MAC_Address + ")";
		}

		public string GetDisplayAddress()
		{
			return this.DeviceNetwork_Address + " / " + this.DeviceNetwork_MAC_Address;
		}
	}
}
