using System;
using System.IO;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using System.Windows.Forms;
using Xunit;

using Zallevia.FCT.Host;
using Zallevia.FCT.PlugInImplementation.SBOX_M;

namespace Zallevia.FCT.PlugInImplementation.SBOX_M.Tests
{
	/// <summary>The plug-in as the host stand-in program (stubs/host/app, CHostForm) opens and drives it.</summary>
	public class HostTests : IDisposable
	{
		private string m_strFolder = Path.Combine(Path.GetTempPath(), "HostTests-" + Guid.NewGuid().ToString("N"));

		/// <summary>A family folder of its own for each test (the plug-in saves its preferences there), in strFolder.</summary>
		internal static string CreateFamilyFolder(string strFolder)
		{
			string strFamily = Path.Combine(strFolder, "Family");
			string strTable = "Zallevia.FCT.PlugInImplementation.SBOX_M.TranslationTable.xml";
			Directory.CreateDirectory(strFamily);
			File.Copy(Path.Combine(Path.Combine(Path.GetDirectoryName(typeof(PlugInModule_SBOX_M).Assembly.Location), "Family"), strTable),
				Path.Combine(strFamily, strTable), true);
			return strFamily;
		}

		public void Dispose()
		{
			try { Directory.Delete(m_strFolder, true); } catch (IOException) {}
		}

		private static TabControl InnerTabs(CHostForm oHost)
		{
			return (TabControl)((TabControl)oHost.FrameTabCtrl.Control).TabPages[1].Controls[0];
		}

		[Fact]
		public void TheHostOpensThePlugInWithItsPagesTreeMenuAndToolbar_AndClosesIt()
		{
			using (CHostForm oHost = new CHostForm())
			{
				oHost.Show();
				Assert.True(oHost.OpenPlugIn(Path.Combine(m_strFolder, "Netz"), CreateFamilyFolder(m_strFolder)));
				TabControl oFrame = (TabControl)oHost.FrameTabCtrl.Control;
				Assert.Equal(new string[] { "Project", "Netz" }, new string[] { oFrame.TabPages[0].Text, oFrame.TabPages[1].Text });
				Assert.Same(oFrame.TabPages[1], oFrame.SelectedTab);
				string[] astrPages = { "Kamera-Netzwerk", "Aufnahmesteuerung", "Aufnahmearchiv" };
				for (int i = 0; i < astrPages.Length; i++)
				{
					Assert.Equal(astrPages[i], InnerTabs(oHost).TabPages[i].Text);
					Assert.Equal(astrPages[i], oHost.DeviceTreeNode.Nodes[i].Text);
				}
				Assert.Equal("Video-Ausgabe", ((TabControl)oHost.OutputTabCtrl.Control).TabPages[1].Text);

				// the network page, selected from the start, tells its controls when it is left
				bool bLeft = false;
				((TabPage_Basic)InnerTabs(oHost).TabPages[0]).TabPageDeSelected += delegate { bLeft = true; };
				InnerTabs(oHost).SelectedIndex = 1;
				Assert.True(bLeft);
				Assert.Contains("PlugIn wurde geöffnet", (string)oHost.Messages.Items[0]);

				// its commands are there while its tab is selected
				Assert.Equal("Netzwerk verbinden", oHost.OnlineMenu.DropDownItems[0].Text);
				Assert.Equal("Optionen", oHost.OnlineMenu.DropDownItems[1].Text);
				Assert.IsType<ToolStripButton>(oHost.ToolStrip.Items[1]);
				oFrame.SelectedIndex = 0;
				Assert.Empty(oHost.OnlineMenu.DropDownItems);
				oFrame.SelectedIndex = 1;
				Assert.Equal(2, oHost.OnlineMenu.DropDownItems.Count);

				oHost.ClosePlugIn(false);
				Assert.Single(oFrame.TabPages);
				Assert.Empty(oHost.OnlineMenu.DropDownItems);
				Assert.Empty(oHost.ToolStrip.Items);
			}
		}

		[Fact]
		public void SaveWritesTheProjectFile_ThatReopens_AndACorruptFileIsReported()
		{
			string strProject = Path.Combine(m_strFolder, "Netz");
			string strFamily = CreateFamilyFolder(m_strFolder);
			using (CHostForm oHost = new CHostForm())
			{
				Assert.True(oHost.OpenPlugIn(strProject, strFamily));
				oHost.PlugIn.ActiveMultiSequenz.MultiSequenzName = "Halle 7";
				Assert.Equal((int)OpenPlugInFile_Errors.OpenPlugIn_Ok, oHost.Save());
				oHost.ClosePlugIn(false);
			}
			Assert.True(File.Exists(Path.Combine(strProject, "SBOx-M Network.sbop")));
			using (CHostForm oHost = new CHostForm())
			{
				Assert.True(oHost.OpenPlugIn(strProject, strFamily));
				Assert.Equal("Halle 7", oHost.PlugIn.ActiveMultiSequenz.MultiSequenzName);
				Assert.Equal("Netz", oHost.DeviceTreeNode.Text);	// never renamed: the folder's name
				oHost.ClosePlugIn(false);
			}

			// a corrupt file: the plug-in shows its message box (closed here by a timer) and the host goes on
			File.WriteAllBytes(Path.Combine(strProject, "SBOx-M Network.sbop"), new byte[] { 0, 1, 2, 3, 4, 5, 6, 7, 8, 9 });
			OpenRefused(strProject, strFamily);

			// a file holding a type that no project holds is refused the same way, before an object of it is made
			using (FileStream oStream = File.Create(Path.Combine(strProject, "SBOx-M Network.sbop")))
				new BinaryFormatter().Serialize(oStream, new NoProjectType());
			NoProjectType.Made = false;
			OpenRefused(strProject, strFamily);
			Assert.False(NoProjectType.Made);
		}

		[Serializable]
		private class NoProjectType : ISerializable
		{
			public static bool Made;
			public NoProjectType() {}
			protected NoProjectType(SerializationInfo oInfo, StreamingContext oContext) { Made = true; }
			public void GetObjectData(SerializationInfo oInfo, StreamingContext oContext) {}
		}

		private static void OpenRefused(string strProject, string strFamily)
		{
			string strBoxText = null;
			using (CHostForm oHost = new CHostForm())
			using (Timer oTimer = new Timer())
			{
				oTimer.Interval = 200;
				oTimer.Tick += delegate
				{
					foreach (Form oForm in Application.OpenForms)
						if (oForm.GetType().Name.Contains("MessageBox"))
						{
							strBoxText = oForm.Controls.Count > 0 ? oForm.Text + oForm.Controls[0].Text : oForm.Text;
							oForm.Close();
							return;
						}
				};
				oTimer.Start();
				Assert.False(oHost.OpenPlugIn(strProject, strFamily));
				oTimer.Stop();
				Assert.NotNull(strBoxText);
				Assert.True(oHost.PlugIn.OpenPlugIn_ErrorFlag);
				Assert.Contains("Inkompatible oder fehlende Plugin- bzw. Gerätedateien", (string)oHost.Messages.Items[0]);
				Assert.False(oHost.QueryModified());
				oHost.ClosePlugIn(false);
			}
		}

		[Fact]
		public void HostCommands_RenameNetwork_ChangeLanguage_ChangeProjectFolder_QueryModified()
		{
			using (CHostForm oHost = new CHostForm())
			{
				Assert.True(oHost.OpenPlugIn(Path.Combine(m_strFolder, "Netz"), CreateFamilyFolder(m_strFolder)));
				Assert.False(oHost.QueryModified());

				oHost.RenameNetwork("Halle 7");
				Assert.Equal("Halle 7", oHost.PlugIn.NetworkName);
				Assert.Equal("Halle 7", ((TabControl)oHost.FrameTabCtrl.Control).TabPages[1].Text);
				Assert.Equal("Halle 7", oHost.DeviceTreeNode.Text);
				Assert.True(oHost.QueryModified());

				oHost.ChangeLanguage("EN");
				Assert.Equal("Camera network", InnerTabs(oHost).TabPages[0].Text);
				Assert.Equal("Record archive", oHost.DeviceTreeNode.Nodes[2].Text);
				Assert.Equal("Options", oHost.OnlineMenu.DropDownItems[1].Text);
				Assert.Equal("PlugIn wurde geschlossen", oHost.PlugIn.Translate("InformationService.PlugInClose", "PlugIn wurde geschlossen"));

				Assert.Equal((int)OpenPlugInFile_Errors.OpenPlugIn_Ok, oHost.Save());
				Assert.False(oHost.QueryModified());
				string strMoved = Path.Combine(m_strFolder, "Moved") + Path.DirectorySeparatorChar;
				oHost.ChangeProjectFolder(strMoved);
				Assert.Equal(strMoved, oHost.PlugIn.ProjectPath);
				Assert.True(File.Exists(strMoved + "SBOx-M Network.sbop"));
				oHost.ClosePlugIn(false);
			}
			// the renamed, saved network reopens under its new name
			using (CHostForm oHost = new CHostForm())
			{
				Assert.True(oHost.OpenPlugIn(Path.Combine(m_strFolder, "Moved"), CreateFamilyFolder(m_strFolder)));
				Assert.Equal("Halle 7", oHost.PlugIn.NetworkName);
				Assert.Equal("Halle 7", oHost.DeviceTreeNode.Text);
				oHost.ClosePlugIn(false);
			}
		}
	}
}
