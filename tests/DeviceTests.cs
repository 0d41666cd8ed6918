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
		private DeviceTestModule m_oModule = new DeviceTestModule();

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
			foreach (Process oProcess in m_oaDevices)
				if (!oProcess.HasExited)
					oProcess.Kill();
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
			new DeviceManager_Communicator_Multicast(m_oModule.ActiveDeviceManager, IPAddress.Parse("239.255.2.3"), m_iSearchPort, 1)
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
			DeviceManager oManager = m_oModule.ActiveDeviceManager;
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
			string strPlugIn = Path.Combine(m_oModule.FamilyPath, "Zallevia.FCT.PlugInImplementation.SBOX_M.Device.dll");
			File.Delete(strPlugIn);
			DeviceManager oManager = m_oModule.ActiveDeviceManager;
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
			Assert.Contains(oProperties.Items.Cast<ListViewItem>(), oItem => oItem.SubItems[1].Text == "Test network (7)");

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

	/// <summary>The plug-in module as the device manager sees it; the family folder is the plug-in's folder.</summary>
	internal class DeviceTestModule : IDevicePlugInModule_SBOX_M
	{
		private MultiSequenz m_oMultiSequenz;
		private Preferences m_oPreferences = new Preferences();
		private string m_strProject = Path.Combine(Path.GetTempPath(), "sbox_m_devicetests" + Guid.NewGuid().ToString("N")) + "/";

		public DeviceTestModule()
		{
			// as when a host loads the plug-in module: its folder becomes a probing path of Assembly.Load
			System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(PlugInModule_SBOX_M).TypeHandle);
			Directory.CreateDirectory(m_strProject);
			m_oMultiSequenz = new MultiSequenz(this);
		}

		public object HelpDelegate { get { return null; } }
		public void AddHelpSupport(object oHelpTarget) { }
		public string Language { get { return "DE"; } set { } }
		public event EventHandler LanguageChanged;
		public string Translate(string strID) { return null; }
		public string Translate(string strID, string strDefault) { return strDefault; }
		public ITabPage_DeviceSettings AddDeviceSettingsControls(SingleSequenz oSingleSequenz) { return null; }
		public void RemoveDeviceSettingsControls(SingleSequenz oSingleSequenz) { }
		public ITabPage_ArchiveRecord AddArchiveRecordControls(MultiSequenz oMultiSequenz) { return null; }
		public void RemoveArchiveRecordControls(MultiSequenz oMultiSequenz) { }
		public System.Reflection.Assembly ExecutingAssembly { get { return typeof(DeviceManager).Assembly; } }
		public Version ExecutingAssemblyVersion { get { return ExecutingAssembly.GetName().Version; } }
		public event EventHandler EnvironmentChanged;
		public string NetworkName { get { return "Test network"; } }
		public ulong NetworkID { get { return 7; } }
		public string FamilyPath { get { return Path.GetDirectoryName(ExecutingAssembly.Location) + "/"; } }
		public string ProjectPath { get { return m_strProject; } }
		public string TempFileFolderPath { get { return m_strProject; } }
		public bool UseTempFileFolder { get { return false; } }
		public MultiSequenz ActiveMultiSequenz { get { return m_oMultiSequenz; } }
		public MultiSequenzList MultiSequenzArchive { get { return null; } }
		public DeviceManager ActiveDeviceManager { get { return m_oMultiSequenz.DeviceManager; } }
		public Preferences Preferences { get { return m_oPreferences; } }
		public event EventHandler DisplayUpdate;
	}
}
