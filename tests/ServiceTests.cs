using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using Xunit;

using Zallevia.FCT.Host;
using Zallevia.FCT.PlugInImplementation.SBOX_M.Base;
using Zallevia.FCT.PlugInImplementation.SBOX_M.Firmware;
using Zallevia.FCT.PlugInImplementation.SBOX_M.Interfaces;
using SecurityException = Zallevia.FCT.PlugInImplementation.SBOX_M.Interfaces.SecurityException;
using Timer = System.Windows.Forms.Timer;

namespace Zallevia.FCT.PlugInImplementation.SBOX_M.Tests
{
	/// <summary>
	/// The services of the device manager dialog (DeviceManager_Dlg) against the device stand-in, called
	/// as the dialog's handlers call them; their dialogs and message boxes are answered from a timer.
	/// </summary>
	[Collection("Device stand-in")]
	public class ServiceTests : IDisposable
	{
		private const string c_strPassword = "secret1";
		private DeviceTests m_oDevices = new DeviceTests();
		private string m_strFolder = Path.Combine(Path.GetTempPath(), "ServiceTests-" + Guid.NewGuid().ToString("N"));

		public ServiceTests()
		{
			// the devices of these tests answer on a search port of their own
			Manager.NetworkDiscoveryProperties.DeviceNetwork_Search_Port = m_oDevices.m_iSearchPort;
			Manager.NetworkDiscoveryProperties.DeviceNetwork_Search_Time = 1000;
			Directory.CreateDirectory(m_strFolder);
		}

		public void Dispose()
		{
			m_oDevices.Dispose();
			try { Directory.Delete(m_strFolder, true); } catch (IOException) {}
		}

		private DeviceManager Manager { get { return m_oDevices.Module.ActiveDeviceManager; } }

		#region stand-in, search and dialogs
		/// <summary>The net-info of the device that the search finds with this data port or unique ID.</summary>
		private IDevice_NetworkProperties Find(Func<IDevice_NetworkProperties, bool> fWanted)
		{
			for (int i = 0; i < 10; i++)
			{
				Device_NetworkPropertyList oFound = new Device_NetworkPropertyList();
				new DeviceManager_Communicator_Multicast(Manager, IPAddress.Parse("239.255.2.3"), m_oDevices.m_iSearchPort, 1).FindDevices_Multicast(oFound, 1000);
				foreach (IDevice_NetworkProperties itfProp in oFound)
					if (fWanted(itfProp))
						return itfProp;
			}
			return null;
		}

		private static T Ctrl<T>(Form oForm, string strName) where T : Control
		{
			return (T)oForm.Controls.Find(strName, true)[0];
		}

		private static void Enter(Form oForm, string strName, object oText)
		{
			Ctrl<Control>(oForm, strName).Text = oText.ToString();
		}

		/// <summary>
		/// Answers the modal windows the code under test opens, from a timer on the test's thread: each
		/// step acts once, in turn, on the open window of its type when it is ready and no message box
		/// is open; every message box is read into Messages and confirmed (OK).
		/// </summary>
		internal sealed class Answers : IDisposable
		{
			private Timer m_oTimer = new Timer();
			private Queue<KeyValuePair<Func<Form, bool>, Action<Form>>> m_oaSteps = new Queue<KeyValuePair<Func<Form, bool>, Action<Form>>>();
			private HashSet<Form> m_oaConfirmed = new HashSet<Form>();
			private bool m_bStepPending = false;
			private List<Exception> m_oaErrors = new List<Exception>();
			public List<string> Messages = new List<string>();

			public Answers()
			{
				m_oTimer.Interval = 100;
				m_oTimer.Tick += delegate { Tick(); };
				m_oTimer.Start();
			}

			public Answers Step(string strForm, Action<Form> oAction)
			{
				return Step(strForm, oForm => true, oAction);
			}

			public Answers Step(string strForm, Func<Form, bool> fReady, Action<Form> oAction)
			{
				m_oaSteps.Enqueue(new KeyValuePair<Func<Form, bool>, Action<Form>>(oForm => oForm.GetType().Name == strForm && fReady(oForm), oAction));
				return this;
			}

			public bool Done { get { return m_oaSteps.Count == 0 && !m_bStepPending; } }

			private void Tick()
			{
				Form[] oaForms = Application.OpenForms.Cast<Form>().ToArray();
				bool bMessageBox = false;
				foreach (Form oForm in oaForms.Where(oForm => oForm.GetType().Name == "MessageBoxForm"))
				{
					bMessageBox = true;
					if (m_oaConfirmed.Add(oForm))
					{
						Messages.Add((string)oForm.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(oForm));
						Form oBox = oForm;
						oBox.BeginInvoke((MethodInvoker)delegate { oBox.DialogResult = DialogResult.OK; });
					}
				}
				if (bMessageBox || m_bStepPending || m_oaSteps.Count == 0)
					return;
				foreach (Form oForm in oaForms)
					if (m_oaSteps.Peek().Key(oForm))
					{
						Action<Form> oAction = m_oaSteps.Dequeue().Value;
						m_bStepPending = true;
						oForm.BeginInvoke((MethodInvoker)delegate
						{
							m_bStepPending = false;
							try
							{
								oAction(oForm);
							}
							catch (Exception ex)
							{
								// the window closes, so that the code under test returns and the test fails
								m_oaErrors.Add(ex);
								oForm.Close();
							}
						});
						return;
					}
			}

			public void Dispose()
			{
				m_oTimer.Dispose();
				if (m_oaErrors.Count > 0)
					throw new AggregateException(m_oaErrors);
			}
		}

		/// <summary>Saves a .sbof file with one firmware for the stand-in's application type and this hardware.</summary>
		private string FirmwareFile(string strName, string strHardware, string strVersion)
		{
			FirmwareItem oItem = new FirmwareItem();
			oItem.HardwareVersion = strHardware;
			oItem.ApplicationTypeID = 1;
			Version oVersion = new Version(strVersion);
			oItem.ApplicationVersion = (uint)(oVersion.Major << 24 | oVersion.Minor << 16 | oVersion.Build << 8 | oVersion.Revision);
			oItem.ShortInfoText_DE = "SBOX-M " + strVersion + " für " + strHardware;
			oItem.FirmwareData = Encoding.ASCII.GetBytes("SBOX-M firmware SBOX-M " + strVersion + " for " + strHardware + "\n");
			FirmwareList oList = new FirmwareList(0, m_oDevices.Module);
			oList.Add(oItem);
			string strPath = Path.Combine(m_strFolder, strName);
			oList.SaveFirmwareFile(strPath);
			return strPath;
		}
		#endregion

		[Fact]
		public void DiscoverySettings_UsedByTheNextSearch_SavedWithTheProject_DefaultsRestored()
		{
			m_oDevices.StartDevice("Cam", "--hardware \"HW 1.0\"");
			string strProject = Path.Combine(m_strFolder, "Netz");
			string strFamily = HostTests.CreateFamilyFolder(m_strFolder);
			using (CHostForm oHost = new CHostForm())
			{
				Assert.True(oHost.OpenPlugIn(strProject, strFamily));
				DeviceManager oManager = oHost.PlugIn.ActiveDeviceManager;
				oManager.NetworkDiscoveryProperties.DeviceNetwork_Search_Port = m_oDevices.m_iSearchPort;
				using (new Answers().Step("Device_NetworkDiscoveryProperties_Dlg", oForm =>
				{
					Ctrl<ComboBox>(oForm, "m_oCoBDeviceNetwork_Search_TTL").SelectedIndex = 1;
					Ctrl<ComboBox>(oForm, "m_oCoBDeviceNetwork_Search_Time").SelectedIndex = 2;
					Ctrl<Button>(oForm, "m_oBtnOKClose").PerformClick();
				}))
					Assert.True(oManager.NetworkDiscovery_ChangeProperties());
				Assert.Equal(2, oManager.NetworkDiscoveryProperties.DeviceNetwork_Search_TTL);
				Assert.Equal(3000, oManager.NetworkDiscoveryProperties.DeviceNetwork_Search_Time);

				// the next search takes the new time and finds the device
				Device_NetworkPropertyList oFound = new Device_NetworkPropertyList();
				Stopwatch oWatch = Stopwatch.StartNew();
				oManager.DeviceFind(oFound);
				Assert.True(oWatch.ElapsedMilliseconds >= 3000);
				Assert.Equal("Cam", Assert.Single(oFound.Cast<IDevice_NetworkProperties>()).DeviceName);
				Assert.Equal((int)OpenPlugInFile_Errors.OpenPlugIn_Ok, oHost.Save());
				oHost.ClosePlugIn(false);
			}
			using (CHostForm oHost = new CHostForm())
			{
				Assert.True(oHost.OpenPlugIn(strProject, strFamily));
				DeviceManager oManager = oHost.PlugIn.ActiveDeviceManager;
				Assert.Equal(2, oManager.NetworkDiscoveryProperties.DeviceNetwork_Search_TTL);
				Assert.Equal(3000, oManager.NetworkDiscoveryProperties.DeviceNetwork_Search_Time);
				Assert.Equal(m_oDevices.m_iSearchPort, oManager.NetworkDiscoveryProperties.DeviceNetwork_Search_Port);
				using (new Answers().Step("Device_NetworkDiscoveryProperties_Dlg", oForm =>
				{
					Ctrl<Button>(oForm, "m_oBtnDefaultValues").PerformClick();
					Ctrl<Button>(oForm, "m_oBtnOKClose").PerformClick();
				}))
					Assert.True(oManager.NetworkDiscovery_ChangeProperties());
				Assert.Equal(32, oManager.NetworkDiscoveryProperties.DeviceNetwork_Search_TTL);
				Assert.Equal(2000, oManager.NetworkDiscoveryProperties.DeviceNetwork_Search_Time);
				oHost.ClosePlugIn(false);
			}
		}

		[Fact]
		public void AddManuallyPingsTheDevice_AStoppedDeviceIsNotReachable()
		{
			int iPort = m_oDevices.StartDevice("Cam", "--hardware \"HW 1.0\"");
			Device_NetworkProperties oProp = new Device_NetworkProperties();
			oProp.SetDeviceName("SBO..-M 1");
			using (Answers oAnswers = new Answers().Step("Device_NetworkProperty_Dlg", oForm =>
			{
				Enter(oForm, "m_oTbDeviceNetwork_IPAddress", "127.0.0.1");
				Enter(oForm, "m_oTbDeviceNetwork_DataPort", iPort);
				Enter(oForm, "m_oTbDeviceNetwork_MessagePort", iPort + 1);
				Ctrl<Button>(oForm, "m_oBtnOKClose").PerformClick();
			}))
			{
				Device_NetworkProperty_Dlg oDialog = new Device_NetworkProperty_Dlg(Manager, oProp);
				Assert.Equal(DialogResult.OK, oDialog.ShowDialog());
				Assert.Equal(iPort, oDialog.m_oDevice_NetworkProperties.DeviceNetwork_DataPort);
				Assert.True(Manager.DeviceService_PingForDevice(oDialog.m_oDevice_NetworkProperties));

				m_oDevices.m_oaDevices[0].Kill();
				m_oDevices.m_oaDevices[0].WaitForExit();
				Assert.False(Manager.DeviceService_PingForDevice(oDialog.m_oDevice_NetworkProperties));
				Assert.Contains(oAnswers.Messages, strText => strText.StartsWith("Bei der Prüfung der Verbindung zu Gerät 127.0.0.1 traten folgende Fehler auf"));
			}
		}

		[Fact]
		public void ChangePassword_FromTheDeviceManagerDialog_TheStoreKeepsTheNewOne_TheOldOneIsRefused()
		{
			Device_NetworkProperties oProp = DeviceTests.Address(m_oDevices.StartDevice("Cam", "--hardware \"HW 1.0\""));
			byte[] baOld = Manager.EnterEncodeDevicePassword(c_strPassword, oProp, true);
			string strStatus = null;
			bool bPasswordEnabled = false;
			using (Answers oAnswers = new Answers()
				.Step("DeviceManager_Dlg", oForm => Ctrl<ListView>(oForm, "m_oLstVNetworkList").Items.Count > 0, oForm =>
				{
					// the user selects the device it found and clicks Passwort
					ListViewItem oItem = Ctrl<ListView>(oForm, "m_oLstVNetworkList").Items[0];
					strStatus = oItem.SubItems[2].Text;
					oItem.Selected = true;
					ToolBar oToolBar = Ctrl<ToolBar>(oForm, "m_oToolBar");
					ToolBarButton oButton = oToolBar.Buttons.Cast<ToolBarButton>().First(oTbButton => oTbButton.Text == "Passwort");
					bPasswordEnabled = oButton.Enabled;
					if (bPasswordEnabled)
						typeof(ToolBar).GetMethod("OnButtonClick", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(oToolBar, new object[] { new ToolBarButtonClickEventArgs(oButton) });
					oForm.Close();
				})
				.Step("Device_ChangePassword_Dlg", oForm =>
				{
					Enter(oForm, "m_oTbOldPassword", c_strPassword);
					Enter(oForm, "m_oTbNewPassword", "secret2");
					Enter(oForm, "m_oTbNewPassword2", "secret2");
					Ctrl<Button>(oForm, "m_oBtnOKClose").PerformClick();
				}))
			{
				Manager.ShowDeviceManager_Dialog();
				Assert.Equal("Verbindbar", strStatus);
				Assert.True(bPasswordEnabled);
				Assert.Contains("Das Passwort wurde erfolgreich geändert.", oAnswers.Messages);
			}

			Assert.Equal(Manager.EnterEncodeDevicePassword("secret2", oProp, false), Manager.KnownDevices_GetCreate(oProp, false).DevicePassword);
			DeviceManager_Communicator_TCPIP oConnection = Manager.DeviceService_CreateConnection(oProp);
			Assert.NotNull(oConnection);
			oConnection.DisConnect();
			Assert.True(Assert.Throws<SecurityException>(() => new DeviceManager_Communicator_TCPIP(Manager, oProp).Send_Login(baOld)).IsInvalidPassword);
		}

		[Fact]
		public void ChangeNetworkSettings_TheNextSearchReportsThem_TheDeviceAnswersOnItsNewPort()
		{
			int iPort = m_oDevices.StartDevice("Cam", "--hardware \"HW 1.0\""), iNewPort = DeviceTests.FreePort();
			IDevice_NetworkProperties itfProp = Find(itfFound => itfFound.DeviceNetwork_DataPort == iPort);
			Manager.EnterEncodeDevicePassword(c_strPassword, itfProp, true);
			using (Answers oAnswers = new Answers().Step("Device_ChangeNetworkSettings_Dlg", oForm =>
			{
				// default values (static, mask 255.255.0.0, no gateway), then this machine's address and new ports
				Ctrl<Button>(oForm, "m_oBtnDefaultValues").PerformClick();
				Enter(oForm, "m_oTbDeviceNetwork_IPAddress", "127.0.0.1");
				Enter(oForm, "m_oTbDeviceNetwork_DataPort", iNewPort);
				Enter(oForm, "m_oTbDeviceNetwork_MessagePort", iNewPort + 1);
				Ctrl<Button>(oForm, "m_oBtnOKClose").PerformClick();
			}))
			{
				Assert.True(Manager.DeviceService_ChangeNetworkSettings(itfProp));
				Assert.Contains("Die Netzwerkeinstellungen wurde erfolgreich geändert", oAnswers.Messages);
			}
			Assert.Equal(iNewPort, Manager.KnownDevices_GetCreate(itfProp, false).DeviceNetwork_DataPort);

			IDevice_NetworkProperties itfNew = Find(itfFound => itfFound.DeviceUniqueID == itfProp.DeviceUniqueID);
			Assert.Equal(new object[] { (int)ENetworkAddressingModes.Static, iNewPort, iNewPort + 1, "255.255.0.0", "0.0.0.0" },
				new object[] { itfNew.DeviceNetwork_AddressSettings, itfNew.DeviceNetwork_DataPort, itfNew.DeviceNetwork_MessagePort, itfNew.DeviceNetwork_Mask, itfNew.DeviceNetwork_Gateway });
			Assert.True(new DeviceManager_Communicator_TCPIP(Manager, itfNew).Connect());
		}

		[Fact]
		public void ChangeFirmware_ResetConnectBackupDownload_TheDeviceReportsTheNewVersion()
		{
			int iPort = m_oDevices.StartDevice("Cam", "--hardware \"HW 1.0\"");
			IDevice_NetworkProperties itfProp = Find(itfFound => itfFound.DeviceNetwork_DataPort == iPort);
			Manager.EnterEncodeDevicePassword(c_strPassword, itfProp, true);
			m_oDevices.Module.Preferences.MostRecentFirmwareFile = FirmwareFile("new.sbof", "HW 1.0", "1.2.0.0");
			string strBackup = Path.Combine(m_strFolder, "backup.sbof");
			string strCurrent = null;
			using (Answers oAnswers = new Answers()
				.Step("Device_ChangeFirmware_Dlg", oForm => Ctrl<Button>(oForm, "m_oBtnOKClose").Enabled, oForm =>
				{
					strCurrent = Ctrl<Label>(oForm, "m_oLblCurrentFirmware").Text;
					Ctrl<CheckBox>(oForm, "m_oChBBackupCurrentFirmware").Checked = true;
					Ctrl<Button>(oForm, "m_oBtnOKClose").PerformClick();
				})
				.Step("DialogForm", oForm =>
				{
					// the save file dialog of Mono: file name box and save button of its FileDialog
					object oFileDialog = oForm.GetType().GetField("owner", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(oForm);
					Func<string, object> fField = strField => typeof(FileDialog).GetField(strField, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(oFileDialog);
					((ComboBox)fField("fileNameComboBox")).Text = strBackup;
					((Button)fField("openSaveButton")).PerformClick();
				}))
			{
				Manager.DeviceService_ChangeFirmware(itfProp);
				Assert.True(oAnswers.Done);
				Assert.Contains(oAnswers.Messages, strText => strText.StartsWith("Das Erstellen der Geräte-Sicherungsdatei war erfolgreich"));
				Assert.Contains(oAnswers.Messages, strText => strText.StartsWith("Die Übertragung der Firmware war erfolgreich"));
			}
			Assert.Equal("Firmware SBOX-M V1.0.0.0\r\nfür Hardware Version HW 1.0", strCurrent);

			// the backup holds the firmware the device ran; after its restart the device runs the new one
			FirmwareList oBackup = new FirmwareList(0, m_oDevices.Module);
			Assert.True(oBackup.LoadFirmwareFile(strBackup, m_oDevices.Module));
			Assert.Equal("SBOX-M firmware SBOX-M 1.0.0.0 for HW 1.0\n", Encoding.ASCII.GetString(Assert.Single(oBackup).FirmwareData));
			Assert.Equal(0, oBackup.GetMostSuitableFirmwareIndex("HW 1.0", 1));
			Assert.NotNull(Find(itfFound => itfFound.DeviceUniqueID == itfProp.DeviceUniqueID && itfFound.GetApplicationVersion() == "V 1.2.0.0"));
		}

		[Fact]
		public void Refusals_WrongOldPassword_EmptyFields_FirmwareForOtherHardware()
		{
			int iPort = m_oDevices.StartDevice("Cam", "--hardware \"HW 1.0\"");
			IDevice_NetworkProperties itfProp = Find(itfFound => itfFound.DeviceNetwork_DataPort == iPort);
			Manager.EnterEncodeDevicePassword(c_strPassword, itfProp, true);
			m_oDevices.Module.Preferences.MostRecentFirmwareFile = FirmwareFile("other.sbof", "HW 9.9", "1.2.0.0");
			using (Answers oAnswers = new Answers()
				.Step("Device_ChangePassword_Dlg", oForm =>
				{
					Enter(oForm, "m_oTbOldPassword", "wrong1");
					Enter(oForm, "m_oTbNewPassword", "secret2");
					Enter(oForm, "m_oTbNewPassword2", "secret2");
					Ctrl<Button>(oForm, "m_oBtnOKClose").PerformClick();
				})
				.Step("Device_ChangePassword_Dlg", oForm =>
				{
					Enter(oForm, "m_oTbOldPassword", c_strPassword);
					Ctrl<Button>(oForm, "m_oBtnOKClose").PerformClick();
				})
				.Step("Device_ChangePassword_Dlg", oForm => Ctrl<Button>(oForm, "m_oBtnCancel").PerformClick())
				.Step("Device_ChangeNetworkSettings_Dlg", oForm =>
				{
					Enter(oForm, "m_oTbDeviceNetwork_DataPort", "");
					Ctrl<Button>(oForm, "m_oBtnOKClose").PerformClick();
				})
				.Step("Device_ChangeNetworkSettings_Dlg", oForm => Ctrl<Button>(oForm, "m_oBtnCancel").PerformClick())
				.Step("Device_ChangeFirmware_Dlg", oForm => Ctrl<Label>(oForm, "m_oLblCurrentFirmware").Text.Length > 0, oForm =>
				{
					Assert.False(Ctrl<Button>(oForm, "m_oBtnOKClose").Enabled);
					Ctrl<Button>(oForm, "m_oBtnCancel").PerformClick();
				}))
			{
				// the device refuses a wrong old password; the store forgets the password
				Assert.True(Assert.Throws<SecurityException>(() => Manager.DeviceService_ChangePassword(itfProp)).IsInvalidPassword);
				Assert.Null(Manager.KnownDevices_GetCreate(itfProp, false).DevicePassword);
				Manager.EnterEncodeDevicePassword(c_strPassword, itfProp, true);

				// an empty new password, an empty data port: the dialogs say so and stay open
				Assert.False(Manager.DeviceService_ChangePassword(itfProp));
				Assert.False(Manager.DeviceService_ChangeNetworkSettings(itfProp));
				Assert.Contains(oAnswers.Messages, strText => strText.StartsWith("Es wurde ein zu kurzes neues Passwort eingegeben"));
				Assert.Contains("Die angegebene Port-Nummer hat keine gültigen Werte", oAnswers.Messages);

				// a firmware file for other hardware: nothing to download
				Manager.DeviceService_ChangeFirmware(itfProp);
				Assert.True(oAnswers.Done);
				Assert.Contains("Die Datei enthält keine zum Gerät kompatible Firmware, die übertragen werden kann.", oAnswers.Messages);
			}
			new DeviceManager_Communicator_TCPIP(Manager, itfProp).Send_Login(Manager.EnterEncodeDevicePassword(c_strPassword, itfProp, false));
		}
	}
}
