using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Xunit;

using Zallevia.FCT.Host;
using Zallevia.FCT.PlugInImplementation.SBOX_M.Base;
using Zallevia.FCT.PlugInImplementation.SBOX_M.Interfaces;

namespace Zallevia.FCT.PlugInImplementation.SBOX_M.Tests
{
	/// <summary>
	/// Recording with two device stand-ins from the host stand-in: Record_ManagerCtrl's state machine
	/// driven as its buttons do, the archive, the player page and the output page.
	/// </summary>
	[Collection("Device stand-in")]
	public class RecordTests : IDisposable
	{
		private string m_strFolder = Path.Combine(Path.GetTempPath(), "RecordTests-" + Guid.NewGuid().ToString("N"));
		private DeviceTests m_oDevices = new DeviceTests();
		private CHostForm m_oHost = new CHostForm();
		private List<string> m_oaBoxes = new List<string>();
		private List<Form> m_oaBoxesClosed = new List<Form>();

		public void Dispose()
		{
			m_oHost.ClosePlugIn(false);
			m_oHost.Dispose();
			m_oDevices.Dispose();
			try { Directory.Delete(m_strFolder, true); } catch (IOException) {}
		}

		#region helpers
		private string ProjectPath { get { return Path.Combine(m_strFolder, "Netz") + Path.DirectorySeparatorChar; } }

		/// <summary>Opens the plug-in and adds two stand-ins that record with the settings given (Cam 2 with its own ones too).</summary>
		private void Open(string strSettings, string strCam2Settings)
		{
			// the device plug-in comes from the family folder: not an older copy another test's login script left beside the plug-in module
			File.Delete(Path.Combine(Path.GetDirectoryName(typeof(PlugInModule_SBOX_M).Assembly.Location), "Zallevia.FCT.PlugInImplementation.SBOX_M.Device.dll"));
			m_oHost.Show();
			Assert.True(m_oHost.OpenPlugIn(ProjectPath, HostTests.CreateFamilyFolder(m_strFolder)));
			DeviceManager oManager = m_oHost.PlugIn.ActiveDeviceManager;
			foreach (string strName in new string[] { "Cam 1", "Cam 2" })
			{
				Device_NetworkProperties oProp = DeviceTests.Address(m_oDevices.StartDevice(strName, strSettings, strName == "Cam 2" ? strCam2Settings : ""));
				oManager.EnterEncodeDevicePassword("secret1", oProp, true);
				Assert.True(oManager.AddDevice(oProp));
			}
			Assert.Equal(eDeviceManager_NetworkState.Online, oManager.NetworkState);
			m_oHost.PlugIn.TabCtrl_Manager.SelectTabPage_RecordManager();
			// going online, the record control has matched itself to the devices
			Assert.True(WaitFor(() => RecordState == eRecordCtrl_RecordStatus.Inactive, 5000));
		}

		private Record_ManagerCtrl RecordCtrl { get { return (Record_ManagerCtrl)m_oHost.PlugIn.TabCtrl_Manager.TabPage_RecordManager.Controls[0]; } }
		private MultiSequenzList Archive { get { return m_oHost.PlugIn.MultiSequenzArchive; } }

		private eRecordCtrl_RecordStatus RecordState
		{
			get { return (eRecordCtrl_RecordStatus)typeof(Record_ManagerCtrl).GetField("m_eDoRecordStatus", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(RecordCtrl); }
		}

		/// <summary>A click on a button of the record control's toolbar: 0 timed, 1 immediate, 2 live, 3 stop, 4 download.</summary>
		private void Click(int iButton)
		{
			Click(RecordCtrl, iButton);
		}

		/// <summary>A click on a button of a page's toolbar, once it is enabled.</summary>
		private void Click(Control oPage, int iButton)
		{
			ToolBar oToolBar = oPage.Controls.OfType<ToolBar>().Single();
			Assert.True(WaitFor(() => oToolBar.Buttons[iButton].Enabled, 3000));
			typeof(ToolBar).GetMethod("OnButtonClick", BindingFlags.NonPublic | BindingFlags.Instance)
				.Invoke(oToolBar, new object[] { new ToolBarButtonClickEventArgs(oToolBar.Buttons[iButton]) });
		}

		/// <summary>Runs the action while a timer answers the modal dialogs it shows: message boxes with the button eAnswer names, others through dgtDialog.</summary>
		private void Answering(DialogResult eAnswer, Action<Form> dgtDialog, Action dgtAction)
		{
			using (System.Windows.Forms.Timer oTimer = new System.Windows.Forms.Timer())
			{
				oTimer.Interval = 200;
				oTimer.Tick += delegate
				{
					foreach (Form oForm in Application.OpenForms.Cast<Form>().ToArray())
						if (oForm.Modal && oForm.Visible && oForm.GetType().Name.Contains("MessageBox"))
						{
							m_oaBoxes.Add((string)oForm.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(oForm));
							oForm.Controls.OfType<Button>().First(oButton => oButton.Text == eAnswer.ToString()).PerformClick();
						}
						else if (oForm.Modal && oForm.Visible)
							dgtDialog(oForm);
				};
				oTimer.Start();
				dgtAction();
			}
		}

		/// <summary>Keeps the UI going until the condition holds; message boxes are closed and their texts kept.</summary>
		private bool WaitFor(Func<bool> dgtDone, int iTimeout_ms)
		{
			// a loaded or slower machine gets four times the time a state needs here
			return WaitFor(dgtDone, DateTime.Now.AddMilliseconds(4 * iTimeout_ms));
		}

		private bool WaitFor(Func<bool> dgtDone, DateTime oEnd)
		{
			while (!dgtDone())
			{
				if (DateTime.Now > oEnd)
					return false;
				foreach (Form oForm in Application.OpenForms.Cast<Form>().ToArray())
					if (oForm.GetType().Name.Contains("MessageBox") && oForm.Visible && !m_oaBoxesClosed.Contains(oForm))
					{
						m_oaBoxesClosed.Add(oForm);
						FieldInfo oText = oForm.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance);
						m_oaBoxes.Add(oText == null ? oForm.Text : (string)oText.GetValue(oForm));
						oForm.BeginInvoke(new MethodInvoker(oForm.Close));
					}
				Application.DoEvents();
				Thread.Sleep(20);
			}
			return true;
		}

		/// <summary>Selects the one row of a list.</summary>
		private static void Select(ListView oList, int iItem)
		{
			foreach (ListViewItem oItem in oList.Items)
				oItem.Selected = oItem.Index == iItem;
		}

		/// <summary>The controls of a type below a control.</summary>
		private static List<T> Find<T>(Control oParent)
		{
			List<T> oaFound = new List<T>();
			foreach (Control oControl in oParent.Controls)
			{
				if (oControl is T)
					oaFound.Add((T)(object)oControl);
				oaFound.AddRange(Find<T>(oControl));
			}
			return oaFound;
		}

		/// <summary>The time of the sample a device's play control shows.</summary>
		private static DateTime SampleTime(IDevice_PlayerCtrl itfPlayCtrl)
		{
			return (DateTime)itfPlayCtrl.GetType().GetProperty("SampleTime").GetValue(itfPlayCtrl, null);
		}

		/// <summary>The time of the device's sample at or before oTime.</summary>
		private static DateTime SampleAt(SingleSequenz oSingleSequenz, DateTime oTime)
		{
			return Samples(oSingleSequenz).Where(o => o.Time <= oTime).Select(o => o.Time).DefaultIfEmpty(DateTime.MinValue).Max();
		}

		private static List<ISequenzData> Samples(SingleSequenz oSingleSequenz)
		{
			return oSingleSequenz.SequenzDataList.Cast<ISequenzData>().ToList();
		}

		/// <summary>A device of the active network.</summary>
		private IDevice Device(int i) { return m_oHost.PlugIn.ActiveMultiSequenz.SingleSequenzList[i].Device; }

		/// <summary>Keeps the UI going for a while.</summary>
		private void Pump(int iTime_ms)
		{
			WaitFor(() => false, DateTime.Now.AddMilliseconds(iTime_ms));
		}
		#endregion

		[Fact]
		public void Record_Immediate_Timed_Live_AutoRepeat_Stop_ManualDownload_ArchivedAndReported()
		{
			Open("--record-time 1.5 --sample-interval 100 --trigger-delay 0.5", "");
			Preferences oPreferences = m_oHost.PlugIn.Preferences;
			oPreferences.UserInformationServiceType = Zallevia.FCT.PlugInImplementation.SBOX_M.Base.Interfaces.eUserInformationServiceType.Recorded;
			oPreferences.UserInformationService_WriteLogFile = true;

			// immediate: both devices sample at once, the download is archived, reported and (auto save) saved
			DateTime oStart = DateTime.Now;
			Click(1);
			Assert.True(WaitFor(() => Archive.Count == 1 && RecordState == eRecordCtrl_RecordStatus.Inactive, 10000));
			foreach (SingleSequenz oSingleSequenz in Archive[0].SingleSequenzList)
			{
				Assert.InRange(Samples(oSingleSequenz).Count, 8, 16);
				Assert.InRange(Samples(oSingleSequenz).First().Time, oStart, oStart.AddSeconds(1));
				Assert.NotNull(((ISequenzData_Image)Samples(oSingleSequenz)[0]).Image);
			}
			Assert.Equal(0, m_oHost.PlugIn.ActiveMultiSequenz.SingleSequenzList[0].SequenzDataList.Count);
			Assert.Contains(m_oHost.Messages.Items.Cast<string>(), strMessage => strMessage.Contains("Neue Aufnahme steht im Aufnahmearchiv zur Verfügung"));
			Assert.Contains("Neu Aufnahme abgeschlossen", File.ReadAllText(Path.Combine(ProjectPath, "Information Service log.txt")));
			Assert.True(File.Exists(ProjectPath + "SBOx-M Network.sbop"));
			Assert.Equal(2, Directory.GetFiles(ProjectPath, "*.sbov").Length);

			// timed: the devices wait for their trigger, then sample
			oStart = DateTime.Now;
			Click(0);
			Assert.True(WaitFor(() => Device(0).RecordStatus == eDevice_RecordStatus.Wait_VariableLoad, 3000));
			Assert.True(WaitFor(() => Archive.Count == 2 && RecordState == eRecordCtrl_RecordStatus.Inactive, 10000));
			DateTime oTrigger = (DateTime)Archive[1].SingleSequenzList[0].SequenzDataList.GetSequenzData_TriggerTimes()[0];
			Assert.True(oTrigger >= oStart.AddSeconds(0.5));
			Assert.True(Samples(Archive[1].SingleSequenzList[0]).First().Time >= oTrigger);

			// live: the samples come while recording; stop ends it, and the live recording is archived as far as it went
			Click(2);
			Assert.True(WaitFor(() => m_oHost.PlugIn.ActiveMultiSequenz.SingleSequenzList[0].SequenzDataList.Count > 0, 3000));
			Assert.Equal(eRecordCtrl_RecordStatus.Wait_RecordRecorded, RecordState);
			// while it records, the Delete key on the network page's list neither asks nor deletes
			ListView oDeviceList = (ListView)m_oHost.PlugIn.TabCtrl_Manager.TabPage_Main.Controls.Find("m_oLstVDeviceList", true)[0];
			Select(oDeviceList, 0);
			List<string> oaAskedWhileRecording;
			using (ServiceTests.Answers oAnswers = new ServiceTests.Answers())
			{
				typeof(Control).GetMethod("OnKeyUp", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(oDeviceList, new object[] { new KeyEventArgs(Keys.Delete) });
				oaAskedWhileRecording = oAnswers.Messages;
			}
			Assert.Equal(2, m_oHost.PlugIn.ActiveMultiSequenz.SingleSequenzList.Count);
			Click(3);
			Assert.True(WaitFor(() => Archive.Count == 3 && RecordState == eRecordCtrl_RecordStatus.Inactive, 10000));
			Assert.Empty(oaAskedWhileRecording);
			Assert.InRange(Samples(Archive[2].SingleSequenzList[1]).Count, 1, 12);

			// stop during an immediate recording: the devices drop it, nothing is archived
			Click(1);
			Assert.True(WaitFor(() => Device(1).RecordStatus == eDevice_RecordStatus.Sample, 3000));
			Click(3);
			Assert.True(WaitFor(() => RecordState == eRecordCtrl_RecordStatus.Inactive, 5000));
			Pump(2000);
			Assert.Equal(3, Archive.Count);
			Assert.Equal(eDevice_RecordStatus.Inactive, Device(1).RecordStatus);

			// auto repeat: timed recordings one after the other until stop
			ToolBar oToolBar = RecordCtrl.Controls.OfType<ToolBar>().Single();
			oToolBar.Buttons[0].DropDownMenu.MenuItems[0].PerformClick();
			Assert.True(WaitFor(() => Archive.Count == 5, 15000));
			Assert.True(WaitFor(() => oToolBar.Buttons[3].Enabled && RecordState == eRecordCtrl_RecordStatus.Wait_RecordRecorded, 5000));
			Click(3);
			Assert.True(WaitFor(() => RecordState == eRecordCtrl_RecordStatus.Inactive, 5000));
			Pump(3000);
			Assert.Equal(5, Archive.Count);

			// a timed recording the devices finish while the network is offline is downloaded by hand
			Click(0);
			Assert.True(WaitFor(() => Device(0).RecordStatus == eDevice_RecordStatus.Wait_VariableLoad, 3000));
			Assert.True(m_oHost.PlugIn.ActiveDeviceManager.SetNetworkOffline(true));
			Pump(2500);
			Assert.True(m_oHost.PlugIn.ActiveDeviceManager.SetNetworkOnline(eSynchronisationType.noedialognoMessageBox));
			Assert.True(WaitFor(() => oToolBar.Buttons[4].Enabled, 5000));
			Assert.Equal(eDevice_RecordStatus.DataReady, Device(0).RecordStatus);
			Click(4);
			Assert.True(WaitFor(() => Archive.Count == 6 && RecordState == eRecordCtrl_RecordStatus.Inactive, 10000));
			Assert.InRange(Samples(Archive[5].SingleSequenzList[0]).Count, 8, 16);
			Assert.Empty(m_oaBoxes);
		}

		[Fact]
		public void RecordError_ADeviceThatRefusesToStart_IsReportedAndTheOthersAreAborted()
		{
			Open("--record-time 1 --sample-interval 100", "--record-time 0");
			Click(1);
			Assert.True(WaitFor(() => m_oaBoxes.Count > 0 && RecordState == eRecordCtrl_RecordStatus.Inactive, 10000));
			Assert.Contains("Start der Aufnahme in den Geräten ist fehlgeschlagen", m_oaBoxes.Single());
			Pump(1000);
			Assert.Equal(0, Archive.Count);
			Assert.Equal(eDevice_RecordStatus.Inactive, Device(0).RecordStatus);
			Assert.Equal(0, m_oHost.PlugIn.ActiveMultiSequenz.SingleSequenzList[0].SequenzDataList.Count);
		}

		[Fact]
		public void RecordError_ADownloadThatFails_IsReportedAndNothingIsArchived()
		{
			// Cam 2's transfer buffer cannot hold one of its pictures
			Open("--record-time 1 --sample-interval 100", "--transfer-buffer 1000");
			Click(1);
			Assert.True(WaitFor(() => m_oaBoxes.Count > 0 && RecordState == eRecordCtrl_RecordStatus.Inactive, 10000));
			Assert.Contains("Herunterladen der Aufnahme von den Geräten ist fehlgeschlagen", m_oaBoxes.Single());
			Pump(1000);
			Assert.Equal(0, Archive.Count);
			// the recording stays on the device, to be downloaded by hand
			Assert.Equal(eDevice_RecordStatus.DataReady, Device(1).RecordStatus);
		}

		[Fact]
		public void Archive_ListOpenProperties_DeleteWithFiles_SaveAndReopen_Reactivate_DeleteAll()
		{
			Open("--record-time 0.5 --sample-interval 100", "");
			for (int i = 1; i <= 3; i++)
			{
				Click(1);
				Assert.True(WaitFor(() => Archive.Count == i && RecordState == eRecordCtrl_RecordStatus.Inactive, 10000));
			}
			TabCtrl_Manager oTabs = m_oHost.PlugIn.TabCtrl_Manager;
			oTabs.SelectTabPage_ArchiveManager();
			Control oArchiveCtrl = oTabs.TabPage_ArchiveManager.Controls[0];
			ListView oList = oArchiveCtrl.Controls.OfType<ListView>().Single();
			TreeNode oArchiveNode = m_oHost.DeviceTreeNode.Nodes[2];
			Assert.True(WaitFor(() => oList.Items.Count == 3, 2000));
			Assert.Equal(Archive[1].GetRecordData_MinTime().ToString(), oList.Items[1].SubItems[1].Text.Substring(0, Archive[1].GetRecordData_MinTime().ToString().Length));
			Assert.Equal(3, oArchiveNode.Nodes.Count);

			// open: the recording's player page
			Select(oList, 1);
			Assert.Same(Archive[1], Archive.SelectedMultiSequenz);
			Click(oArchiveCtrl, 0);
			Assert.Same(Archive[1], ((Play_ManagerCtrl)oTabs.SelectedTab.Controls[0]).MultiSequenz);

			// properties: name and remark, the name also on tab and tree
			oTabs.SelectTabPage_ArchiveManager();
			Answering(DialogResult.OK, oDialog =>
			{
				oDialog.Controls.Find("m_oTbMultiSequenzName", true)[0].Text = "Halle 7 Probe";
				oDialog.Controls.Find("m_oTbMultiSequenzRemark", true)[0].Text = "Band 2 steht";
				((Button)oDialog.Controls.Find("m_oBtnOKClose", true)[0]).PerformClick();
			}, () => Click(oArchiveCtrl, 1));
			Assert.Equal("Band 2 steht", Archive[1].MultiSequenzRemark);
			Assert.Equal("Halle 7 Probe", oArchiveNode.Nodes[1].Text);
			oTabs.SelectPage(Archive[1]);
			Assert.Equal("Halle 7 Probe", oTabs.SelectedTab.Text);
			oTabs.SelectTabPage_ArchiveManager();
			Assert.True(WaitFor(() => oList.Items[1].Text == "Halle 7 Probe" && oList.Items[1].SubItems[3].Text == "Band 2 steht", 2000));

			// delete one: page, node and row go; saved and closed, its files too
			Select(oList, 0);
			MultiSequenz oDeleted = Archive[0];
			Answering(DialogResult.Yes, null, () => Click(oArchiveCtrl, 2));
			Assert.Equal(2, Archive.Count);
			Assert.DoesNotContain(oDeleted, Archive.Cast<MultiSequenz>());
			Assert.Equal(2, oArchiveNode.Nodes.Count);
			Assert.True(WaitFor(() => oList.Items.Count == 2, 2000));
			Assert.Equal(6, Directory.GetFiles(ProjectPath, "*.sbov").Length);
			Assert.Equal(0, m_oHost.Save());
			m_oHost.ClosePlugIn(false);
			Assert.Equal(4, Directory.GetFiles(ProjectPath, "*.sbov").Length);

			// reopened, the archive is there with its samples
			Assert.True(m_oHost.OpenPlugIn(ProjectPath, Path.Combine(m_strFolder, "Family")));
			Assert.Equal(2, Archive.Count);
			Assert.Equal("Halle 7 Probe", Archive[0].MultiSequenzName);
			Assert.InRange(Archive[0].SingleSequenzList[1].SequenzDataList.Count, 3, 6);
			Assert.NotNull(((ISequenzData_Image)Archive[0].SingleSequenzList[1].SequenzDataList[0]).Image);

			// reactivate: the recording's network with its devices and samples becomes the active one
			oTabs = m_oHost.PlugIn.TabCtrl_Manager;
			oTabs.SelectTabPage_ArchiveManager();
			oArchiveCtrl = oTabs.TabPage_ArchiveManager.Controls[0];
			oList = oArchiveCtrl.Controls.OfType<ListView>().Single();
			Assert.True(WaitFor(() => oList.Items.Count == 2, 2000));
			Select(oList, 0);
			Answering(DialogResult.OK, null, () => Click(oArchiveCtrl, 4));
			Assert.Contains("Aufnahme reaktivieren", m_oaBoxes.Last());
			MultiSequenz oActive = m_oHost.PlugIn.ActiveMultiSequenz;
			Assert.NotSame(Archive[0], oActive);
			Assert.Equal(new string[] { "Cam 1", "Cam 2" }, oActive.SingleSequenzList.Cast<SingleSequenz>().Select(o => o.Device.DeviceName));
			Assert.Equal(Archive[0].SingleSequenzList[1].SequenzDataList.Count, oActive.SingleSequenzList[1].SequenzDataList.Count);

			// delete all
			Answering(DialogResult.Yes, null, () => Click(oArchiveCtrl, 3));
			Assert.Equal(0, Archive.Count);
			Assert.Empty(m_oHost.DeviceTreeNode.Nodes[2].Nodes);
		}

		[Fact]
		public void PlayBack_RangeMarkerAndStepsInTimeOrder_Play_ExportOfTheChosenRange()
		{
			Open("--record-time 1 --sample-interval 100", "--sample-interval 130");
			Click(1);
			Assert.True(WaitFor(() => Archive.Count == 1 && RecordState == eRecordCtrl_RecordStatus.Inactive, 10000));
			MultiSequenz oRecording = Archive[0];
			m_oHost.PlugIn.TabCtrl_Manager.SelectPage(oRecording);
			Play_ManagerCtrl oPlayer = (Play_ManagerCtrl)m_oHost.PlugIn.TabCtrl_Manager.SelectedTab.Controls[0];
			Time_RangePosition_Ctrl oBar = Find<Time_RangePosition_Ctrl>(oPlayer).Single();
			List<IDevice_PlayerCtrl> oaPlayCtrls = Find<IDevice_PlayerCtrl>(oPlayer).OrderBy(o => o.Device.DeviceName).ToList();
			Assert.Equal(new string[] { "Cam 1", "Cam 2" }, oaPlayCtrls.Select(o => o.Device.DeviceName));

			// the bar: the recorded range, the player window, the marker, one row per device
			Assert.Equal(oRecording.GetRecordData_MinTime(), oBar.TotalMinimum);
			Assert.Equal(oRecording.GetRecordData_MaxTime(), oBar.TotalMaximum);
			Assert.Equal(new DateTime[] { oRecording.Play_StartTime, oRecording.Play_StopTime, oRecording.Play_StartTime }, new DateTime[] { oBar.RangeMinimum, oBar.RangeMaximum, oBar.Marker });
			Assert.True(oBar.ExtendedView);

			// stepping to the next sample walks through the samples of both devices in time order
			List<DateTime> oaExpected = oRecording.SingleSequenzList.Cast<SingleSequenz>().SelectMany(Samples).Select(o => o.Time).Distinct().OrderBy(o => o).ToList();
			List<DateTime> oaShown = new List<DateTime> { oRecording.Play_CurrentTime };
			Button oNext = (Button)oPlayer.Controls.Find("m_oBtnNext", true)[0];
			while (oaShown.Last() < oRecording.Play_StopTime)
			{
				oNext.PerformClick();
				Assert.True(oRecording.Play_CurrentTime > oaShown.Last());
				oaShown.Add(oRecording.Play_CurrentTime);
				Assert.Equal(oRecording.Play_CurrentTime, oBar.Value);
				for (int i = 0; i < 2; i++)
					Assert.Equal(SampleAt(oRecording.SingleSequenzList[i], oRecording.Play_CurrentTime), SampleTime(oaPlayCtrls[i]));
			}
			Assert.Equal(oaExpected, oaShown);
			((Button)oPlayer.Controls.Find("m_oBtnPrevious", true)[0]).PerformClick();
			Assert.Equal(oaExpected[oaExpected.Count - 2], oRecording.Play_CurrentTime);

			// play: from the start to the end of the window in steps of the time step
			((NumericUpDown)oPlayer.Controls.Find("m_oNumTimeStep", true)[0]).Value = 250;
			Assert.Equal(TimeSpan.FromMilliseconds(250), oRecording.Play_SpeedShift_TimeSpan);
			oRecording.PlayRecord(oRecording.Play_StopTime, oRecording.Play_MarkerTime);
			((Button)oPlayer.Controls.Find("m_oBtnPlay", true)[0]).PerformClick();
			Assert.True(oPlayer.IsPlaying);
			Assert.True(WaitFor(() => !oPlayer.IsPlaying, 5000));
			Assert.Equal(oRecording.Play_StopTime, oRecording.Play_CurrentTime);

			// export: each device writes the samples of the chosen window
			oRecording.Play_StartTime = oaExpected[3];
			oRecording.Play_StopTime = oaExpected[9];
			string strExport = Path.Combine(m_strFolder, "Export");
			foreach (IDevice_ExportCtrl itfExport in Find<IDevice_ExportCtrl>(oPlayer))
				itfExport.GetType().GetMethod("Export").Invoke(itfExport, new object[] { strExport, oRecording.Play_StartTime, oRecording.Play_StopTime });
			Assert.Equal(oaExpected.Count(o => o >= oaExpected[3] && o <= oaExpected[9]), Directory.GetFiles(strExport, "*.png").Length);
			foreach (string strFile in Directory.GetFiles(strExport, "Cam 2_*.png"))
				using (System.Drawing.Image oImage = System.Drawing.Image.FromFile(strFile))
					Assert.Equal(320, oImage.Width);
		}

		[Fact]
		public void OutputPage_ShowsTheRecordingWhileItRuns_AndTheArchivedSamplesWhenPlayed()
		{
			Open("--record-time 2.5 --sample-interval 100", "");
			Control oOutput = ((TabControl)m_oHost.OutputTabCtrl.Control).TabPages[1];
			Assert.Equal(2, Find<IDevice_LiveCtrl>(oOutput).Count);
			Click(2);
			// the live views show the recording, the record page each device's state and newest samples
			Assert.True(WaitFor(() => Find<Label>(oOutput).Any(oLabel => oLabel.Text.Contains("Live / Aufnahme läuft")), 3000));
			Assert.True(WaitFor(() => Find<IDevice_RecordCtrl>(RecordCtrl).Any(o => ((Control)o).Controls.OfType<Label>().Single().Text.Contains("Aufnahme läuft")), 3000));
			Assert.True(WaitFor(() => Archive.Count == 1 && RecordState == eRecordCtrl_RecordStatus.Inactive, 10000));

			// with the recording's page selected, its samples at the player's time
			MultiSequenz oRecording = Archive[0];
			m_oHost.PlugIn.TabCtrl_Manager.SelectPage(oRecording);
			List<IDevice_PlayerCtrl> oaViews = Find<IDevice_PlayerCtrl>(oOutput).Where(o => ((Control)o).Visible).ToList();
			Assert.Equal(new IDevice[] { oRecording.SingleSequenzList[0].Device, oRecording.SingleSequenzList[1].Device }, oaViews.Select(o => o.Device));
			DateTime oTime = Samples(oRecording.SingleSequenzList[1])[4].Time;
			oRecording.PlayRecord(oTime, oTime);
			Assert.True(WaitFor(() => SampleTime(oaViews[1]) == oTime && SampleTime(oaViews[0]) == SampleAt(oRecording.SingleSequenzList[0], oTime), 2000));
		}
	}
}
