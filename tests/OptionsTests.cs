using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using Xunit;

using Zallevia.FCT.Host;
using Zallevia.FCT.PlugInImplementation.SBOX_M.Base;
using Zallevia.FCT.PlugInImplementation.SBOX_M.Base.Interfaces;

namespace Zallevia.FCT.PlugInImplementation.SBOX_M.Tests
{
	/// <summary>The options and the user information service, through the host stand-in.</summary>
	public class OptionsTests : IDisposable
	{
		private string m_strFolder = Path.Combine(Path.GetTempPath(), "OptionsTests-" + Guid.NewGuid().ToString("N"));

		public void Dispose()
		{
			try { Directory.Delete(m_strFolder, true); } catch (IOException) {}
		}

		private string LogFile(CHostForm oHost)
		{
			string strLog = Path.Combine(oHost.ProjectPath, "Information Service log.txt");
			return File.Exists(strLog) ? File.ReadAllText(strLog) : "";
		}

		[Fact]
		public void OptionsAreSavedWithThePreferencesOnClose_AndInForceAfterARestart()
		{
			string strFamily = HostTests.CreateFamilyFolder(m_strFolder);
			using (CHostForm oHost = new CHostForm())
			{
				Assert.True(oHost.OpenPlugIn(Path.Combine(m_strFolder, "Netz"), strFamily));
				// as the options dialog's OK button sets them
				Preferences oPreferences = oHost.PlugIn.Preferences;
				oPreferences.AutoSave = false;
				oPreferences.UserInformationServiceType = eUserInformationServiceType.ProgramStartStop;
				oPreferences.UserInformationService_WriteLogFile = true;
				oPreferences.UserInformationService_NotificationEMailAddress = "service@example.org";
				oHost.ClosePlugIn(false);
			}
			using (CHostForm oHost = new CHostForm())
			{
				Assert.True(oHost.OpenPlugIn(Path.Combine(m_strFolder, "Netz"), strFamily));
				Preferences oPreferences = oHost.PlugIn.Preferences;
				Assert.False(oPreferences.AutoSave);
				Assert.Equal(eUserInformationServiceType.ProgramStartStop, oPreferences.UserInformationServiceType);
				Assert.Equal("service@example.org", oPreferences.UserInformationService_NotificationEMailAddress);
				// the log file is on: opening (above) and closing the plug-in write their lines
				oHost.ClosePlugIn(false);
				Assert.Contains("PlugIn wurde geöffnet", LogFile(oHost));
				Assert.Contains("PlugIn wurde geschlossen", LogFile(oHost));
			}
		}

		[Fact]
		public void LevelRule_AMessagePassesOnlyUpToTheChosenLevel_AndNothingAtOff()
		{
			using (CHostForm oHost = new CHostForm())
			{
				Assert.True(oHost.OpenPlugIn(Path.Combine(m_strFolder, "Netz"), HostTests.CreateFamilyFolder(m_strFolder)));
				Preferences oPreferences = oHost.PlugIn.Preferences;
				oPreferences.UserInformationService_WriteLogFile = true;

				oPreferences.UserInformationServiceType = eUserInformationServiceType.Off;
				oHost.PlugIn.UserInformationService_Write(eUserInformationServiceType.Recorded, "Aus", "Aus", "Aus", null);
				oPreferences.UserInformationServiceType = eUserInformationServiceType.Recorded;
				oHost.PlugIn.UserInformationService_Write(eUserInformationServiceType.Recorded, "Basis", "Basis", "Basis", null);
				oHost.PlugIn.UserInformationService_Write(eUserInformationServiceType.Error, "Fehler", "Fehler", "Fehler", null);
				oPreferences.UserInformationServiceType = eUserInformationServiceType.ProgramStartStop;
				oHost.PlugIn.UserInformationService_Write(eUserInformationServiceType.Error, "Erweitert", "Erweitert", "Erweitert", null);
				oHost.PlugIn.UserInformationService_Write(eUserInformationServiceType.ProgramDiagnosis, "Diagnose", "Diagnose", "Diagnose", null);

				string strLog = LogFile(oHost);
				Assert.DoesNotContain("Aus", strLog);
				Assert.Contains("Basis", strLog);
				Assert.DoesNotContain("Fehler", strLog);
				Assert.Contains("Erweitert", strLog);
				Assert.DoesNotContain("Diagnose", strLog);
				// the host's output page gets every message
				Assert.Contains(oHost.Messages.Items.Cast<object>(), o => ((string)o).Contains("Diagnose"));
				oHost.ClosePlugIn(false);
			}
		}

		[Fact]
		public void TestEMail_ReachesTheSmtpServer_AndAStoppedServerOrNoAddressFails()
		{
			string strMailDir = Path.Combine(m_strFolder, "Mail");
			using (CHostForm oHost = new CHostForm())
			{
				Assert.True(oHost.OpenPlugIn(Path.Combine(m_strFolder, "Netz"), HostTests.CreateFamilyFolder(m_strFolder)));
				Preferences oPreferences = oHost.PlugIn.Preferences;
				// as the dialog's 'send test e-mail' sets them for the send
				oPreferences.UserInformationServiceType = eUserInformationServiceType.ProgramDiagnosis;
				oPreferences.UserInformationService_SendNotificationEMail = true;
				oPreferences.UserInformationService_NotificationEMailServer = "127.0.0.1";

				oPreferences.UserInformationService_NotificationEMailAddress = "";
				Assert.False(oHost.PlugIn.UserInformationService_Write(eUserInformationServiceType.ProgramDiagnosis, "Test-Email wurde gesendet", "Test-Email", "Test-Email", null));
				oPreferences.UserInformationService_NotificationEMailAddress = "service@example.org";
				Assert.False(oHost.PlugIn.UserInformationService_Write(eUserInformationServiceType.ProgramDiagnosis, "Test-Email wurde gesendet", "Test-Email", "Test-Email", null));

				using (Process oServer = Process.Start(new ProcessStartInfo("/usr/bin/python3",
					"-m aiosmtpd -n -l 127.0.0.1:25 -c aiosmtpd.handlers.Mailbox \"" + strMailDir + "\"") { UseShellExecute = false }))
				{
					try
					{
						bool bSent = false;
						for (int i = 0; i < 50 && !bSent; i++)
						{
							Thread.Sleep(100);
							bSent = oHost.PlugIn.UserInformationService_Write(eUserInformationServiceType.ProgramDiagnosis, "Test-Email wurde gesendet", "Test-Email", "Test-Email", null);
						}
						Assert.True(bSent);
					}
					finally { oServer.Kill(); }
				}
				string strMail = File.ReadAllText(Directory.GetFiles(Path.Combine(strMailDir, "new"))[0]);
				Assert.Contains("X-RcptTo: service@example.org", strMail);
				Assert.Contains("Subject: SBO..-M Network Netz:  Test-Email", strMail);
				oHost.ClosePlugIn(false);
			}
		}

		[Fact]
		public void ResetKnownDevices_ForgetsTheStoredPasswords_SoTheNextConnectAsksForOne()
		{
			using (CHostForm oHost = new CHostForm())
			using (System.Windows.Forms.Timer oTimer = new System.Windows.Forms.Timer())
			{
				Assert.True(oHost.OpenPlugIn(Path.Combine(m_strFolder, "Netz"), HostTests.CreateFamilyFolder(m_strFolder)));
				DeviceManager oManager = oHost.PlugIn.ActiveDeviceManager;
				Device_NetworkProperties oProp = DeviceTests.Address(20100);
				oManager.EnterEncodeDevicePassword("secret1", oProp, true);
				Assert.NotEmpty(oManager.GetDevicePassword(oProp));

				// as the options dialog does on 'Yes'
				oHost.PlugIn.Preferences.ResetKnownDeviceList();
				string strAsked = null;
				oTimer.Interval = 200;
				oTimer.Tick += delegate
				{
					foreach (Form oForm in Application.OpenForms)
						if (oForm is Device_EnterPassword_Dlg)
						{
							strAsked = oForm.Text;
							oForm.Close();
							return;
						}
				};
				oTimer.Start();
				Assert.Null(oManager.GetDevicePassword(oProp));
				Assert.NotNull(strAsked);

				// OK on an empty password asks for one, and the dialog stays open for it
				oTimer.Stop();
				using (ServiceTests.Answers oAnswers = new ServiceTests.Answers()
					.Step("Device_EnterPassword_Dlg", oForm => ((Button)oForm.Controls.Find("m_oBtnOKClose", true)[0]).PerformClick())
					.Step("Device_EnterPassword_Dlg", oForm =>
					{
						oForm.Controls.Find("m_oTbPassword", true)[0].Text = "secret1";
						((Button)oForm.Controls.Find("m_oBtnOKClose", true)[0]).PerformClick();
					}))
				{
					Assert.Equal(oManager.EnterEncodeDevicePassword("secret1", oProp, false), oManager.GetDevicePassword(oProp));
					Assert.Contains("Bitte Passwort eingeben", oAnswers.Messages);
				}
				oHost.ClosePlugIn(false);
			}
		}
	}
}
