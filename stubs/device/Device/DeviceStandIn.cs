//////////////////////////////////////////////////////////////////////////
// STAND-IN for the SBOX-M camera device (the real device is not rebuilt).
// One process is one device; its settings come from the command line (see Usage).
//  - discovery:  answers the "-UNETINF" multicast of DeviceManager_Communicator_Multicast with
//                its net-info (DeviceManager_DataPackage_NetInf), and takes new network settings
//                ("-DNETINF" + "-CREBOOT", password in the envelope) sent to its unique ID
//  - data port:  HTTP POST /FCT_MA as DeviceManager_Communicator_TCPIP sends it; frames read and
//                written with the project's DeviceManager_DataPackage* classes; a 2-byte reply is
//                the status: {0,0} ok, 0x11 wrong password, 0x22 locked after wrong passwords or
//                not logged in, 0x33 in use by another session, 0x44 no such file, 0xFF unknown
//  - files:      login / logout script (XMLOperationScript), the device plug-in file, Firmware.bin
//                and every file sent to the device
//  - services:   reset, firmware and the restart that takes network settings: DeviceStandIn_Services.cs
//  - live image: "-ULIVEIM" answers a picture drawn from the device's state
//////////////////////////////////////////////////////////////////////////
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Xml.Serialization;

using Zallevia.FCT.PlugInImplementation.SBOX_M.Base;
using Zallevia.FCT.PlugInImplementation.SBOX_M.Interfaces;

namespace Zallevia.FCT.PlugInImplementation.SBOX_M.DeviceStandIn
{
	#region project classes reached through their protected members
	/// <summary>The device manager's password encoding (MD5 crypt "$1$"), which the device stores.</summary>
	internal class PasswordEncoder : DeviceManager
	{
		public PasswordEncoder() : base(null) { }
		public byte[] Encode(string strPassword) { return EncodePassword(strPassword); }
	}

	/// <summary>The multicast communicator's reader of the "SBOMCAST" envelope.</summary>
	internal class MulticastEnvelope : DeviceManager_Communicator_Multicast
	{
		public MulticastEnvelope(DeviceManager oDeviceManager) : base(oDeviceManager, IPAddress.Any, 0, 1) { }
		public bool Receive(Socket oSocket, out IPEndPoint oFrom, out byte[] baUniqueID, out int iPacketID, out byte[] baPassword, out byte[] baData)
		{
			uint uiSegment, uiSegments;
			return MulticastReceive_Thread_Receive(oSocket, out oFrom, out baUniqueID, out iPacketID, out uiSegment, out uiSegments, out baPassword, out baData);
		}

		/// <summary>The envelope MulticastSendTo writes: name, length, packet ID, segment 0 of 1, unique ID, no password, data.</summary>
		public static byte[] Write(int iPacketID, byte[] baUniqueID, byte[] baData)
		{
			MemoryStream oStream = new MemoryStream();
			BinaryWriter oWriter = new BinaryWriter(oStream);
			oWriter.Write(Encoding.ASCII.GetBytes("SBOMCAST"));
			oWriter.Write((uint)(34 + baData.Length - 12));
			oWriter.Write(iPacketID);
			oWriter.Write((uint)0);
			oWriter.Write((uint)1);
			oWriter.Write(baUniqueID);
			oWriter.Write((uint)0);
			oWriter.Write(baData);
			oWriter.Close();
			return oStream.ToArray();
		}
	}
	#endregion

	public partial class SBOX_M_DeviceStandIn
	{
		#region settings and state
		private DeviceManager_DataPackage_NetInf m_oNetInf = new DeviceManager_DataPackage_NetInf();
		private DeviceManager_DataPackage_NetInf m_oPendingNetInf = null;	// network settings taking effect at the next reboot
		private PasswordEncoder m_oEncoder = new PasswordEncoder();
		private byte[] m_baPassword;
		private string m_strDhcpAddress;
		private string m_strPlugInPath;
		private IPAddress m_oSearchAddress;
		private int m_iSearchPort;
		private int m_iSessionTimeOut_s;
		private int m_iLockTime_s;
		private Dictionary<string, byte[]> m_oFiles = new Dictionary<string, byte[]>();
		private HttpListener m_oListener;
		private bool m_bLoggedIn = false;
		private DateTime m_oLastRequest = DateTime.MinValue;
		private int m_iWrongPasswords = 0;
		private DateTime m_oLockedUntil = DateTime.MinValue;
		private int m_iLiveFrame = 0;

		public const string c_strLoginScript = "Zallevia.FCT.PlugInImplementation.SBOX_M.Device.LoginScript.xml";
		public const string c_strLogoutScript = "Zallevia.FCT.PlugInImplementation.SBOX_M.Device.LogoutScript.xml";
		public const string c_strFirmware = "Firmware.bin";
		public const string c_strDhcpMask = "255.0.0.0";		// with DHCP: the command line's address, this mask, the address as gateway
		#endregion

		#region start
		public const string Usage = "mono SBOX_M_DeviceStandIn.exe --port <data port> --password <password> [--address 127.0.0.1]\r\n" +
			"  [--message-port <port>] [--name <device name>] [--id <unique ID 00:11:22:33:44:55>] [--mac <00-11-22-33-44-55>]\r\n" +
			"  [--app-type 1] [--app-name SBOX-M] [--app-version 1.0.0.0] [--hardware <version>] [--company <name>]\r\n" +
			"  [--network-name <name>] [--network-id <number>] [--search-address 239.255.2.3] [--search-port 10002]\r\n" +
			"  [--plugin <device plug-in dll>] [--session-timeout <s>] [--lock-time <s>] [--parent <pid>]";

		public static int Main(string[] straArgs)
		{
			Dictionary<string, string> oArgs = new Dictionary<string, string>();
			for (int i = 0; i + 1 < straArgs.Length; i += 2)
				oArgs[straArgs[i].TrimStart('-').ToLower()] = straArgs[i + 1];
			if (!oArgs.ContainsKey("port") || !oArgs.ContainsKey("password"))
			{
				Console.Error.WriteLine(Usage);
				return 2;
			}
			SBOX_M_DeviceStandIn oDevice = new SBOX_M_DeviceStandIn(oArgs);
			try
			{
				oDevice.Start();
			}
			catch (Exception ex)
			{
				Console.Error.WriteLine("cannot start: " + ex.Message);
				return 1;
			}
			Console.WriteLine("SBOX-M device stand-in '" + oDevice.m_oNetInf.DeviceName + "' " + oDevice.m_oNetInf.DeviceUniqueID
				+ " on http://" + oDevice.m_oNetInf.DeviceNetwork_Address + ":" + oDevice.m_oNetInf.DeviceNetwork_DataPort + "/FCT_MA");
			// with --parent, the device ends with the process that started it
			int iParent = int.Parse(Arg(oArgs, "parent", "0"));
			while (iParent == 0 || ParentRuns(iParent))
				Thread.Sleep(1000);
			return 0;
		}

		private static bool ParentRuns(int iParent)
		{
			try
			{
				return !System.Diagnostics.Process.GetProcessById(iParent).HasExited;
			}
			catch (ArgumentException)
			{
				return false;
			}
		}

		private static string Arg(Dictionary<string, string> oArgs, string strKey, string strDefault)
		{
			string strValue;
			return oArgs.TryGetValue(strKey, out strValue) ? strValue : strDefault;
		}

		public SBOX_M_DeviceStandIn(Dictionary<string, string> oArgs)
		{
			int iPort = int.Parse(oArgs["port"]);
			// unless given, the unique ID and MAC follow from the data port, so each device on one machine has its own
			string strID = Arg(oArgs, "id", string.Format("00:0E:F0:01:{0:X2}:{1:X2}", (iPort >> 8) & 0xFF, iPort & 0xFF));
			m_strDhcpAddress = Arg(oArgs, "address", "127.0.0.1");
			m_oNetInf.Data = new byte[450];	// up to the end of the device name (bytes 322..449)
			m_oNetInf.DeviceUniqueID = strID;
			m_oNetInf.DeviceNetwork_MAC_Address = Arg(oArgs, "mac", strID.Replace(':', '-'));
			m_oNetInf.DeviceNetwork_AddressSettings = (int)ENetworkAddressingModes.DHCP;
			m_oNetInf.DeviceNetwork_Address = m_strDhcpAddress;
			m_oNetInf.DeviceNetwork_DataPort = iPort;
			m_oNetInf.DeviceNetwork_MessagePort = int.Parse(Arg(oArgs, "message-port", (iPort + 1).ToString()));
			m_oNetInf.DeviceNetwork_Mask = c_strDhcpMask;
			m_oNetInf.DeviceNetwork_Gateway = m_strDhcpAddress;
			m_oNetInf.DeviceNetwork_Search_TTL = 32;
			m_oNetInf.CompanyDefinedName = Arg(oArgs, "company", "Zallevia SBOX-M");
			m_oNetInf.HardwareVersion = Arg(oArgs, "hardware", "HW 1.0");
			m_oNetInf.ApplicationTypeID = uint.Parse(Arg(oArgs, "app-type", "1"));
			m_oNetInf.ApplicationTypeName = Arg(oArgs, "app-name", "SBOX-M");
			uint uiVersion;
			if (!ParseVersion(Arg(oArgs, "app-version", "1.0.0.0"), out uiVersion))
				throw new FormatException("--app-version a.b.c.d");
			m_oNetInf.ApplicationVersion = uiVersion;
			m_oNetInf.RequiredExecutingAssemblyVersion = 0;
			m_oNetInf.SetNetworkName(Arg(oArgs, "network-name", ""), ulong.Parse(Arg(oArgs, "network-id", "0")));
			m_oNetInf.SetDeviceName(Arg(oArgs, "name", "SBOX-M " + iPort));

			m_baPassword = m_oEncoder.Encode(oArgs["password"]);
			m_oSearchAddress = IPAddress.Parse(Arg(oArgs, "search-address", new Device_NetworkDiscoveryProperties().DeviceNetwork_Search_Address));
			m_iSearchPort = int.Parse(Arg(oArgs, "search-port", new Device_NetworkDiscoveryProperties().DeviceNetwork_Search_Port.ToString()));
			m_iSessionTimeOut_s = int.Parse(Arg(oArgs, "session-timeout", "60"));
			m_iLockTime_s = int.Parse(Arg(oArgs, "lock-time", "10"));
			m_strPlugInPath = Path.GetFullPath(Arg(oArgs, "plugin", Path.Combine(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location),
				"Zallevia.FCT.PlugInImplementation.SBOX_M.Device.dll")));
			m_oFiles[c_strFirmware] = Encoding.ASCII.GetBytes(FirmwareImage(m_oNetInf.ApplicationTypeName, Arg(oArgs, "app-version", "1.0.0.0"), m_oNetInf.HardwareVersion));
		}

		public void Start()
		{
			StartDataPort(m_oNetInf.DeviceNetwork_Address);
			Socket oSocket = new Socket(AddressFamily.InterNetwork, SocketType.Dgram, ProtocolType.Udp);
			oSocket.SetSocketOption(SocketOptionLevel.Socket, SocketOptionName.ReuseAddress, true);
			oSocket.Bind(new IPEndPoint(m_oSearchAddress, m_iSearchPort));
			oSocket.SetSocketOption(SocketOptionLevel.IP, SocketOptionName.AddMembership, new MulticastOption(m_oSearchAddress, IPAddress.Parse(m_strDhcpAddress)));
			new Thread(new ParameterizedThreadStart(Multicast_Thread)) { IsBackground = true }.Start(oSocket);
		}

		private void StartDataPort(string strAddress)
		{
			HttpListener oListener = new HttpListener();
			oListener.Prefixes.Add("http://" + strAddress + ":" + m_oNetInf.DeviceNetwork_DataPort + "/");
			m_oListener = oListener;
			oListener.Start();
			new Thread(new ParameterizedThreadStart(DataPort_Thread)) { IsBackground = true }.Start(oListener);
		}
		#endregion

		#region data port (HTTP)
		private void DataPort_Thread(object oListener)
		{
			// ends when a reboot has closed this listener
			HttpListener oHttpListener = (HttpListener)oListener;
			while (oHttpListener == m_oListener)
			{
				try
				{
					ThreadPool.QueueUserWorkItem(new WaitCallback(Handle), oHttpListener.GetContext());
				}
				catch (Exception ex)
				{
					if (oHttpListener == m_oListener && !(ex is ThreadAbortException))
						Console.Error.WriteLine("data port: " + ex.Message);
				}
			}
		}

		private void Handle(object oState)
		{
			HttpListenerContext oContext = (HttpListenerContext)oState;
			try
			{
				byte[] baReply = null;
				if (oContext.Request.HttpMethod == "POST" && oContext.Request.Url.AbsolutePath == "/FCT_MA")
				{
					MemoryStream oBody = new MemoryStream();
					oContext.Request.InputStream.CopyTo(oBody);
					lock (this)
						baReply = Answer(oBody.ToArray());
				}
				if (baReply == null && m_bRestarting)
				{
					oContext.Response.Abort();	// a restarting device answers nothing
					return;
				}
				oContext.Response.StatusCode = baReply == null ? 404 : 200;
				oContext.Response.ContentType = "application/octet-stream";
				oContext.Response.ContentLength64 = baReply == null ? 0 : baReply.Length;
				if (baReply != null)
					oContext.Response.OutputStream.Write(baReply, 0, baReply.Length);
				oContext.Response.Close();
			}
			catch (Exception ex)
			{
				Console.Error.WriteLine("request: " + ex.Message);
				oContext.Response.Abort();
			}
		}

		private static byte[] Status(byte bStatus)
		{
			return new byte[] { bStatus, bStatus };
		}

		/// <summary>The reply to one frame of the data port.</summary>
		public byte[] Answer(byte[] baFrame)
		{
			string strCommand = baFrame.Length >= 8 ? Encoding.ASCII.GetString(baFrame, 0, 8) : "";
			if (m_bRestarting)
				return null;
			DeviceManager_DataPackage oCommand = new DeviceManager_DataPackage();	// takes the name of the frame it reads
			oCommand.SetData_FromResponse(baFrame);

			// a session ends with LOGOUT or after the session time-out without requests
			if (m_bLoggedIn && (DateTime.Now - m_oLastRequest).TotalSeconds > m_iSessionTimeOut_s)
				m_bLoggedIn = false;
			if (m_bLoggedIn)
				m_oLastRequest = DateTime.Now;

			switch (strCommand)
			{
				case "-CSYNCRO":
					return Status(0);
				case "-CLOGIN_":
					return Login(oCommand.Data);
				case "-CLOGOUT":
					return Logout();
				case "-UNETINF":
					m_oNetInf.CommandName_Send = "-UNETINF";
					return m_oNetInf.GetSendData();
			}
			if (!m_bLoggedIn)
				return Status(0x22);

			switch (strCommand)
			{
				case "-CPASSWD":
					return ChangePassword(oCommand.Data);
				case "-CRESET_":
					return Reset(oCommand.Data);
				case "-DNETINF":
					DeviceManager_DataPackage_NetInf oNetInf = new DeviceManager_DataPackage_NetInf();
					oNetInf.CommandName_Request = strCommand;
					if (!oNetInf.SetData_FromResponse(baFrame))
						return Status(0xFF);
					m_oNetInf.SetDeviceName(oNetInf.DeviceName);
					m_oNetInf.SetNetworkName(oNetInf.NetworkName, oNetInf.NetworkID);
					Console.WriteLine("named '" + m_oNetInf.DeviceName + "' in network '" + m_oNetInf.NetworkName + "'");
					return Status(0);
				case "-UFILEXC":
				case "-DFILEXC":
					return FileExchange(strCommand, baFrame);
				case "-CRECINI": case "-CRECSTA": case "-CRECABO": case "-URECSTS": case "-URECDAT": return RecordAnswer(strCommand, oCommand);	// DeviceStandIn_Record.cs
				case "-ULIVEIM":
					DeviceManager_DataPackage oLive = new DeviceManager_DataPackage("LIVEIM");
					oLive.CommandName_Send = strCommand;
					oLive.Data = LiveImage();
					return oLive.GetSendData();
			}
			return Status(0xFF);
		}

		private byte[] Login(byte[] baData)
		{
			if (DateTime.Now < m_oLockedUntil)
				return Status(0x22);
			BinaryReader oReader = new BinaryReader(new MemoryStream(baData));
			byte[] baPassword = baData.Length >= 4 ? oReader.ReadBytes(oReader.ReadInt32()) : new byte[0];
			if (!Same(baPassword, m_baPassword))
			{
				// three wrong passwords in a row lock the login for the lock time
				if (++m_iWrongPasswords >= 3)
				{
					m_iWrongPasswords = 0;
					m_oLockedUntil = DateTime.Now.AddSeconds(m_iLockTime_s);
				}
				return Status(0x11);
			}
			m_iWrongPasswords = 0;
			if (m_bLoggedIn)
				return Status(0x33);
			m_bLoggedIn = true;
			m_oLastRequest = DateTime.Now;
			return Status(0);
		}

		private byte[] ChangePassword(byte[] baData)
		{
			BinaryReader oReader = new BinaryReader(new MemoryStream(baData));
			byte[] baCurrent = oReader.ReadBytes((int)oReader.ReadUInt32());
			byte[] baNew = oReader.ReadBytes((int)oReader.ReadUInt32());
			if (!Same(baCurrent, m_baPassword))
				return Status(0x11);
			m_baPassword = baNew;
			Console.WriteLine("password changed");
			return Status(0);
		}

		private static bool Same(byte[] ba1, byte[] ba2)
		{
			if (ba1.Length != ba2.Length)
				return false;
			for (int i = 0; i < ba1.Length; i++)
				if (ba1[i] != ba2[i])
					return false;
			return true;
		}
		#endregion

		#region files
		private byte[] FileExchange(string strCommand, byte[] baFrame)
		{
			DeviceManager_DataPackage_File oRequest = new DeviceManager_DataPackage_File(null, 0, "", 0, new DateTime(0), 0);
			oRequest.CommandName_Request = strCommand;
			if (!oRequest.SetData_FromResponse(baFrame))
				return Status(0xFF);
			if (strCommand == "-DFILEXC")
			{
				if (oRequest.DeviceFile == c_strFirmware && !FirmwareFits(oRequest.Data))
				{
					Console.WriteLine("refuses " + c_strFirmware + ": no firmware for " + m_oNetInf.HardwareVersion);
					return Status(0xFF);
				}
				m_bFirmwareDownloaded |= oRequest.DeviceFile == c_strFirmware;
				m_oFiles[oRequest.DeviceFile] = oRequest.Data;
				Console.WriteLine("stored " + oRequest.DeviceFile + " (" + oRequest.Data.Length + " bytes)");
				return Status(0);
			}
			byte[] baFile = ReadFile(oRequest.DeviceFile);
			Console.WriteLine("sends " + oRequest.DeviceFile + (baFile == null ? ": no such file" : " (" + baFile.Length + " bytes)"));
			if (baFile == null)
				return Status(0x44);
			DeviceManager_DataPackage_File oReply = new DeviceManager_DataPackage_File(null, oRequest.DeviceFilePathType, oRequest.DeviceFile,
				oRequest.DeviceFileFileFlag, oRequest.FileFlag_CheckDate, oRequest.DeviceFileFileOperation);
			oReply.CommandName_Send = strCommand;
			oReply.Data = baFile;
			return oReply.GetSendData();
		}

		private byte[] ReadFile(string strName)
		{
			byte[] baFile;
			if (m_oFiles.TryGetValue(strName, out baFile))
				return baFile;
			if (strName == Path.GetFileName(m_strPlugInPath) && File.Exists(m_strPlugInPath))
				return File.ReadAllBytes(m_strPlugInPath);
			if (strName == c_strLoginScript || strName == c_strLogoutScript)
				return Script(strName == c_strLoginScript);
			return null;
		}

		/// <summary>
		/// The login script hands the device plug-in to the family folder, where the plug-in module's
		/// assembly lies and Assembly.Load finds it, unless the copy there is newer than the
		/// device's; it names the plug-in's assembly as StartAssembly. The logout script transfers nothing.
		/// </summary>
		private byte[] Script(bool bLogin)
		{
			if (!File.Exists(m_strPlugInPath))
				return null;
			XMLOperationScript oScript = new XMLOperationScript();
			oScript.m_strStartAssembly = AssemblyName.GetAssemblyName(m_strPlugInPath).Name;
			if (bLogin)
			{
				XMLOperationScriptItem_FileTransfer oTransfer = new XMLOperationScriptItem_FileTransfer();
				oTransfer.m_iTransferType = 1;
				foreach (XMLOperationScriptData_File oFile in new XMLOperationScriptData_File[] { oTransfer.m_oLocalFile, oTransfer.m_oDeviceFile })
				{
					oFile.m_bFilePathType = 1;
					oFile.m_strFilePath = Path.GetFileName(m_strPlugInPath);
					oFile.m_strFileFlag_CheckFilePath = "";
					oFile.m_bFileFlag = (byte)ENUM_FILETRANFSERFLAG.le_FileFlag_NewerInDevice;
					oFile.m_oFileFlag_CheckDate = File.GetLastWriteTime(m_strPlugInPath);
					oFile.m_bIsFileRequired = true;
					oFile.m_bFileOperation = (byte)ENUM_FILETRANFSEROPERATION.file_operation_none;
				}
				oScript.m_oaOperationScript.Add(oTransfer);
			}
			StringWriter oWriter = new StringWriter();
			new XmlSerializer(typeof(XMLOperationScript)).Serialize(oWriter, oScript);
			return Encoding.ASCII.GetBytes(oWriter.ToString());
		}
		#endregion

		#region live image
		/// <summary>A PNG drawn from the device's state: its name, network, time and frame number.</summary>
		private byte[] LiveImage()
		{
			m_iLiveFrame++;
			int iHash = m_oNetInf.DeviceUniqueID.GetHashCode();
			using (Bitmap oBitmap = new Bitmap(320, 240))
			using (Graphics oGraphics = Graphics.FromImage(oBitmap))
			{
				oGraphics.Clear(Color.FromArgb(40 + (iHash & 0x7F), 40 + ((iHash >> 8) & 0x7F), 40 + ((iHash >> 16) & 0x7F)));
				oGraphics.FillEllipse(Brushes.White, (m_iLiveFrame * 8) % 300, 180, 20, 20);
				try
				{
					using (Font oFont = new Font(FontFamily.GenericSansSerif, 12))
						oGraphics.DrawString(m_oNetInf.DeviceName + "\r\n" + m_oNetInf.NetworkName + "\r\n" + DateTime.Now.ToString("HH:mm:ss.f")
							+ "\r\nFrame " + m_iLiveFrame, oFont, Brushes.White, 10, 10);
				}
				catch (Exception)
				{
					// no font on this machine: the picture keeps its colour and moving dot
				}
				MemoryStream oStream = new MemoryStream();
				oBitmap.Save(oStream, ImageFormat.Png);
				return oStream.ToArray();
			}
		}
		#endregion

		#region discovery and network settings (multicast)
		private void Multicast_Thread(object oMulticastSocket)
		{
			Socket oSocket = (Socket)oMulticastSocket;
			MulticastEnvelope oEnvelope = new MulticastEnvelope(m_oEncoder);
			UdpClient oReplySocket = new UdpClient(new IPEndPoint(IPAddress.Parse(m_strDhcpAddress), 0));
			while (true)
			{
				try
				{
					IPEndPoint oFrom;
					byte[] baUniqueID, baPassword, baData;
					int iPacketID;
					if (!oEnvelope.Receive(oSocket, out oFrom, out baUniqueID, out iPacketID, out baPassword, out baData))
						continue;
					byte[] baReply;
					lock (this)
						baReply = AnswerMulticast(baUniqueID, baPassword, baData);
					// a search names the TTL of its replies in its header
					DeviceManager_DataPackage oSearch = new DeviceManager_DataPackage();
					oSearch.CommandName_Request = "-UNETINF";
					if (baReply != null && oSearch.SetData_FromResponse(baData) && oSearch.HeaderData_Received > 0 && oReplySocket.Ttl != oSearch.HeaderData_Received)
					{
						oReplySocket.Ttl = (short)oSearch.HeaderData_Received;
						Console.WriteLine("answers searches with TTL " + oReplySocket.Ttl);
					}
					if (baReply != null)
					{
						byte[] baEnvelope = MulticastEnvelope.Write(iPacketID, m_oNetInf.DeviceUniqueID_Bytes, baReply);
						oReplySocket.Send(baEnvelope, baEnvelope.Length, oFrom);
					}
					if (baData.Length >= 8 && Encoding.ASCII.GetString(baData, 0, 8) == "-CREBOOT" && baReply != null && baReply.Length == 2 && baReply[0] == 0)
						lock (this)
							Reboot();
				}
				catch (ThreadAbortException)
				{
					return;
				}
				catch (Exception ex)
				{
					Console.Error.WriteLine("multicast: " + ex.Message);
					Thread.Sleep(100);
				}
			}
		}

		private byte[] AnswerMulticast(byte[] baUniqueID, byte[] baPassword, byte[] baData)
		{
			string strCommand = baData.Length >= 8 ? Encoding.ASCII.GetString(baData, 0, 8) : "";
			if (m_bRestarting)
				return null;
			if (strCommand == "-UNETINF")
			{
				m_oNetInf.CommandName_Send = "-UNETINF";
				return m_oNetInf.GetSendData();
			}
			// everything else is sent to one device: its unique ID and password
			if (!Same(baUniqueID, m_oNetInf.DeviceUniqueID_Bytes))
				return null;
			if (!Same(baPassword, m_baPassword))
				return Status(0x11);
			if (strCommand == "-DNETINF")
			{
				m_oPendingNetInf = new DeviceManager_DataPackage_NetInf();
				m_oPendingNetInf.CommandName_Request = strCommand;
				return m_oPendingNetInf.SetData_FromResponse(baData) ? Status(0) : Status(0xFF);
			}
			return strCommand == "-CREBOOT" ? Status(0) : Status(0xFF);
		}

		/// <summary>
		/// Restart: the session ends, the stored firmware runs, network settings sent before take
		/// effect (with DHCP the device gets the address of its command line), and the data port
		/// listens on the resulting address, or on the command line's where this machine has no such address.
		/// </summary>
		private void Reboot()
		{
			m_bLoggedIn = false;
			RunFirmware();
			if (m_oPendingNetInf == null)
				return;
			DeviceManager_DataPackage_NetInf oNew = m_oPendingNetInf;
			m_oPendingNetInf = null;
			if (oNew.DeviceName.Length > 0)
				m_oNetInf.SetDeviceName(oNew.DeviceName);
			m_oNetInf.DeviceNetwork_AddressSettings = oNew.DeviceNetwork_AddressSettings;
			bool bDhcp = oNew.DeviceNetwork_AddressSettings == (int)ENetworkAddressingModes.DHCP;
			m_oNetInf.DeviceNetwork_Address = bDhcp ? m_strDhcpAddress : oNew.DeviceNetwork_Address;
			m_oNetInf.DeviceNetwork_Mask = bDhcp ? c_strDhcpMask : oNew.DeviceNetwork_Mask;
			m_oNetInf.DeviceNetwork_Gateway = bDhcp ? m_strDhcpAddress : oNew.DeviceNetwork_Gateway;
			if (oNew.DeviceNetwork_DataPort > 0)
				m_oNetInf.DeviceNetwork_DataPort = oNew.DeviceNetwork_DataPort;
			if (oNew.DeviceNetwork_MessagePort > 0)
				m_oNetInf.DeviceNetwork_MessagePort = oNew.DeviceNetwork_MessagePort;
			m_oNetInf.DeviceNetwork_Search_TTL = oNew.DeviceNetwork_Search_TTL;
			HttpListener oOld = m_oListener;
			m_oListener = null;
			oOld.Close();
			try
			{
				StartDataPort(m_oNetInf.DeviceNetwork_Address);
			}
			catch (Exception ex)
			{
				Console.Error.WriteLine("data port " + m_oNetInf.DeviceNetwork_Address + ":" + m_oNetInf.DeviceNetwork_DataPort + " unavailable here ("
					+ ex.Message + "), listens on " + m_strDhcpAddress);
				StartDataPort(m_strDhcpAddress);
			}
			Console.WriteLine("rebooted: " + m_oNetInf.GetDisplayName() + " port " + m_oNetInf.DeviceNetwork_DataPort);
		}
		#endregion
	}
}
