using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using System.Windows.Forms;
using Xunit;

using Zallevia.FCT.Host;
using Zallevia.FCT.PlugInImplementation.SBOX_M.Base;
using Zallevia.FCT.PlugInImplementation.SBOX_M.Base.Interfaces;
using Zallevia.FCT.PlugInImplementation.SBOX_M.Interfaces;
using SecurityException = Zallevia.FCT.PlugInImplementation.SBOX_M.Interfaces.SecurityException;

namespace Zallevia.FCT.PlugInImplementation.SBOX_M.Tests
{
	/// <summary>Runs alone: its modal progress windows must not meet other tests' forms (Mono's X11 driver).</summary>
	[CollectionDefinition("Device stand-in", DisableParallelization = true)]
	public class DeviceTestsCollection
	{
	}

	/// <summary>
	/// The SBOX-M device stand-in (stubs/device/Device) runs as its own process on 127.0.0.1; the
	/// project's discovery, communicator and device manager reach it as they reach a device.
	/// </summary>
	[Collection("Device stand-in")]
	public class DeviceTests : IDisposable
	{
		private const string c_strPassword = "secret1";
		internal List<Process> m_oaDevices = new List<Process>();
		internal int m_iSearchPort = ((IPEndPoint)new UdpClient(0).Client.LocalEndPoint).Port;
		private string m_strFolder = Path.Combine(Path.GetTempPath(), "DeviceTests-" + Guid.NewGuid().ToString("N"));
		private CHostForm m_oHost;

		/// <summary>The plug-in module as the host stand-in opens it, on first use.</summary>
		internal PlugInModule_SBOX_M Module
		{
			get
			{
				if (m_oHost == null)
				{
					m_oHost = new CHostForm();
					Assert.True(m_oHost.OpenPlugIn(Path.Combine(m_strFolder, "Netz"), HostTests.CreateFamilyFolder(m_strFolder)));
				}
				return m_oHost.PlugIn;
			}
		}

		#region stand-in processes
		internal static string StandIn()
		{
			for (DirectoryInfo oDir = new DirectoryInfo(Path.GetDirectoryName(typeof(DeviceTests).Assembly.Location)); oDir != null; oDir = oDir.Parent)
			{
				string strPath = Path.Combine(oDir.FullName, "stubs/device/Device/bin/SBOX_M_DeviceStandIn.exe");
				if (File.Exists(strPath))
					return strPath;
			}
			throw new FileNotFoundException("build stubs/device/Device/SBOX_M_DeviceStandIn.csproj first");
		}

		internal static int FreePort()
		{
			TcpListener oFree = new TcpListener(IPAddress.Loopback, 0);
			oFree.Start();
			int iPort = ((IPEndPoint)oFree.LocalEndpoint).Port;
			oFree.Stop();
			return iPort;
		}

		/// <summary>Starts a device on a free data port and waits until it listens; returns the port.</summary>
		internal int StartDevice(string strName, params string[] straArgs)
		{
			int iPort = FreePort();
			ProcessStartInfo oStart = new ProcessStartInfo("mono", "\"" + StandIn() + "\" --port " + iPort + " --password " + c_strPassword
				+ " --name \"" + strName + "\" --search-port " + m_iSearchPort + " --parent " + Process.GetCurrentProcess().Id + " " + string.Join(" ", straArgs));
			oStart.UseShellExecute = false;
			m_oaDevices.Add(Process.Start(oStart));
			for (int i = 0; i < 100; i++, Thread.Sleep(100))
				try
				{
					new TcpClient("127.0.0.1", iPort).Close();
					return iPort;
				}
				catch (SocketException)
				{
				}
			throw new TimeoutException("device stand-in did not start");
		}

		public void Dispose()
		{
			if (m_oHost != null)
			{
				m_oHost.ClosePlugIn(false);
				m_oHost.Dispose();
			}
			foreach (Process oProcess in m_oaDevices)
				if (!oProcess.HasExited)
					oProcess.Kill();
			try { Directory.Delete(m_strFolder, true); } catch (IOException) {}
		}

		/// <summary>The settings of a device added by hand: address and data port.</summary>
		internal static Device_NetworkProperties Address(int iPort)
		{
			Device_NetworkProperties oProp = new Device_NetworkProperties();
			oProp.DeviceNetwork_Address = "127.0.0.1";
			oProp.DeviceNetwork_DataPort = iPort;
			oProp.DeviceNetwork_MessagePort = iPort + 1;
			oProp.SetDeviceName("127.0.0.1");
			return oProp;
		}
		#endregion

		[Fact]
		public void Discovery_FindsEveryRunningDevice()
		{
			int iPort1 = StartDevice("Cam 1"), iPort2 = StartDevice("Cam 2");
			Device_NetworkPropertyList oFound = new Device_NetworkPropertyList();
			new DeviceManager_Communicator_Multicast(Module.ActiveDeviceManager, IPAddress.Parse("239.255.2.3"), m_iSearchPort, 1)
				.FindDevices_Multicast(oFound, 1500);

			Dictionary<int, string> oNames = new Dictionary<int, string>();
			foreach (IDevice_NetworkProperties itfProp in oFound)
				oNames[itfProp.DeviceNetwork_DataPort] = itfProp.DeviceName + " " + itfProp.DeviceNetwork_Address;
			Assert.Equal("Cam 1 127.0.0.1", oNames[iPort1]);
			Assert.Equal("Cam 2 127.0.0.1", oNames[iPort2]);
		}

		[Fact]
		public void Login_RefusesWrongPassword_LocksAfterThree_RefusesASecondSession_ChangesPassword()
		{
			Device_NetworkProperties oProp = Address(StartDevice("Cam", "--lock-time", "2"));
			DeviceManager oManager = Module.ActiveDeviceManager;
			byte[] baRight = oManager.EnterEncodeDevicePassword(c_strPassword, oProp, false);
			byte[] baWrong = oManager.EnterEncodeDevicePassword("wrong", oProp, false);
			DeviceManager_Communicator_TCPIP oFirst = new DeviceManager_Communicator_TCPIP(oManager, oProp);
			DeviceManager_Communicator_TCPIP oSecond = new DeviceManager_Communicator_TCPIP(oManager, oProp);

			Assert.True(oFirst.Connect());
			for (int i = 0; i < 3; i++)
				Assert.True(Assert.Throws<SecurityException>(() => oFirst.Send_Login(baWrong)).IsInvalidPassword);
			Assert.True(Assert.Throws<SecurityException>(() => oFirst.Send_Login(baRight)).IsPasswordTimeout);
			Thread.Sleep(2100);
			oFirst.Send_Login(baRight);
			Assert.True(Assert.Throws<SecurityException>(() => oSecond.Send_Login(baRight)).IsDeviceInUse);
			oFirst.DisConnect();
			oSecond.Send_Login(baRight);

			// a password change needs the current password; the new one is the device's from then on
			byte[] baNew = oManager.EnterEncodeDevicePassword("secret2", oProp, false);
			Assert.True(Assert.Throws<SecurityException>(() => oSecond.SendPassword(baWrong, baNew)).IsInvalidPassword);
			Assert.True(oSecond.SendPassword(baRight, baNew));
			oSecond.DisConnect();
			Assert.True(Assert.Throws<SecurityException>(() => new DeviceManager_Communicator_TCPIP(oManager, oProp).Send_Login(baRight)).IsInvalidPassword);
		}

		[Fact]
		public void AddDevice_TransfersAndLoadsThePlugIn_GoesOfflineAndOnline_RenamesAndDeletes()
		{
			int iPort = StartDevice("Cam 1");
			string strPlugIn = Path.Combine(Module.FamilyPath, "Zallevia.FCT.PlugInImplementation.SBOX_M.Device.dll");
			File.Delete(strPlugIn);
			DeviceManager oManager = Module.ActiveDeviceManager;
			Device_NetworkProperties oProp = Address(iPort);
			oManager.EnterEncodeDevicePassword(c_strPassword, oProp, true);

			// the login script has put the device's plug-in beside the plug-in module, which loaded it
			Assert.True(oManager.AddDevice(oProp));
			Assert.Equal(File.ReadAllBytes(Path.Combine(Path.GetDirectoryName(StandIn()), Path.GetFileName(strPlugIn))), File.ReadAllBytes(strPlugIn));
			IDevice itfDevice = oManager.DeviceFromIndex(0);
			Assert.Equal("Zallevia.FCT.PlugInImplementation.SBOX_M.Device", itfDevice.GetType().Assembly.GetName().Name);
			Assert.True(itfDevice.DeviceOnline);
			Assert.Equal("Cam 1", itfDevice.DeviceName);
			Assert.Equal(string.Format("00:0E:F0:01:{0:X2}:{1:X2}", iPort >> 8, iPort & 0xFF), itfDevice.DeviceUniqueID);
			Assert.Equal(eDeviceManager_NetworkState.Online, oManager.NetworkState);
			ListView oProperties = (ListView)itfDevice.GetNewPropertyCtrl();
			Assert.Contains(oProperties.Items.Cast<ListViewItem>(), oItem => oItem.SubItems[1].Text == Module.NetworkName + " (" + Module.NetworkID + ")");

			Assert.True(oManager.SetNetworkOffline(true));
			Assert.False(itfDevice.DeviceOnline);
			Assert.Equal(eDeviceManager_NetworkState.Offline, oManager.NetworkState);
			Assert.True(oManager.SetNetworkOnline(eSynchronisationType.noedialognoMessageBox));
			Assert.True(itfDevice.DeviceOnline);

			// the new name reaches the device
			Assert.True(itfDevice.SetDeviceName("Cam A"));
			DeviceManager_DataPackage_NetInf oNetInf = new DeviceManager_DataPackage_NetInf();
			Assert.True(oNetInf.RequestPackage(new DeviceManager_Communicator_TCPIP(oManager, oProp)));
			Assert.Equal("Cam A", oNetInf.DeviceName);

			// deleting logs out: another session is taken
			Assert.True(oManager.DeleteDevice(itfDevice));
			Assert.Equal(0, oManager.Count);
			DeviceManager_Communicator_TCPIP oOther = new DeviceManager_Communicator_TCPIP(oManager, oProp);
			oOther.Send_Login(oManager.GetDevicePassword(oProp));
			oOther.DisConnect();
		}
	}
}
