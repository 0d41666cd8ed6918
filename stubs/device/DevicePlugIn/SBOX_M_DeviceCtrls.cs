//////////////////////////////////////////////////////////////////////////
// STAND-IN for the SBOX-M device plug-in's controls: the property control lists what the device
// sent, the live control shows the live picture it fetches from the device (and the recording
// while one runs), the record control the record state and the newest sample, the play control
// the recorded picture at the player's time, the export control writes the player window's
// samples to files.
//////////////////////////////////////////////////////////////////////////
using System;
using System.Drawing;
using System.IO;
using System.Threading;
using System.Windows.Forms;

using Zallevia.FCT.PlugInImplementation.SBOX_M.Base;
using Zallevia.FCT.PlugInImplementation.SBOX_M.Interfaces;

namespace Zallevia.FCT.PlugInImplementation.SBOX_M.Device
{
	/// <summary>Lists the net-info the device sent last (before any connection: the settings the project keeps).</summary>
	public class SBOX_M_PropertyCtrl : ListView
	{
		private SBOX_M_Device m_oDevice;

		public SBOX_M_PropertyCtrl(SBOX_M_Device oDevice)
		{
			m_oDevice = oDevice;
			View = View.Details;
			FullRowSelect = true;
			HeaderStyle = ColumnHeaderStyle.None;
			Width = 320;
			Columns.Add("", 130);
			Columns.Add("", 180);
			m_oDevice.DeviceStatusChanged += new DeviceStatusEventHandler(OnDeviceChanged);
			m_oDevice.DeviceNameChanged += new DeviceEventHandler(OnDeviceChanged);
			DisplayUpdateControls();
		}

		private void OnDeviceChanged(object sender, EventArgs e)
		{
			if (IsHandleCreated)
				BeginInvoke(new MethodInvoker(DisplayUpdateControls));
		}

		protected override void OnHandleCreated(EventArgs e)
		{
			base.OnHandleCreated(e);
			DisplayUpdateControls();
		}

		public void DisplayUpdateControls()
		{
			if (IsDisposed)
				return;
			IDevice_NetworkProperties itfProp = m_oDevice.DeviceNetInf != null ? m_oDevice.DeviceNetInf : m_oDevice;
			string[,] straRows = {
				{ "Status", "Status", m_oDevice.DeviceOnline ? m_oDevice.DeviceStatus_GetString(m_oDevice.DeviceStatus) : m_oDevice.Translate("Offline", "Getrennt") },
				{ "DeviceName", "Gerätename", itfProp.DeviceName },
				{ "UniqueID", "Geräte-ID", itfProp.DeviceUniqueID },
				{ "MAC", "MAC-Adresse", itfProp.DeviceNetwork_MAC_Address },
				{ "Address", "Netzwerkadresse", itfProp.DeviceNetwork_Address + (itfProp.DeviceNetwork_AddressSettings == (int)ENetworkAddressingModes.DHCP ? " (DHCP)" : "") },
				{ "Ports", "Daten- / Meldungsport", itfProp.DeviceNetwork_DataPort + " / " + itfProp.DeviceNetwork_MessagePort },
				{ "Mask", "Netzmaske", itfProp.DeviceNetwork_Mask },
				{ "Company", "Hersteller", itfProp.CompanyDefinedName },
				{ "Hardware", "Hardware", itfProp.HardwareVersion },
				{ "Application", "Anwendung", itfProp.ApplicationTypeName + " (" + itfProp.ApplicationTypeID + ") " + itfProp.GetApplicationVersion() },
				{ "Network", "Netzwerk", itfProp.NetworkName + " (" + itfProp.NetworkID + ")" } };
			BeginUpdate();
			Items.Clear();
			for (int i = 0; i < straRows.GetLength(0); i++)
				Items.Add(new ListViewItem(new string[] { m_oDevice.Translate("Property." + straRows[i, 0], straRows[i, 1]), straRows[i, 2] }));
			EndUpdate();
		}

		protected override void Dispose(bool bDisposing)
		{
			m_oDevice.DeviceStatusChanged -= new DeviceStatusEventHandler(OnDeviceChanged);
			m_oDevice.DeviceNameChanged -= new DeviceEventHandler(OnDeviceChanged);
			base.Dispose(bDisposing);
		}
	}

	/// <summary>A picture of the device with a caption below.</summary>
	public class SBOX_M_PictureCtrl : UserControl, IDevice_BasicCtrl
	{
		protected SBOX_M_Device m_oDevice;
		protected PictureBox m_oPicture = new PictureBox();
		protected Label m_oCaption = new Label();

		public SBOX_M_PictureCtrl(SBOX_M_Device oDevice)
		{
			m_oDevice = oDevice;
			m_oPicture.Dock = DockStyle.Fill;
			m_oPicture.SizeMode = PictureBoxSizeMode.Zoom;
			m_oPicture.BackColor = Color.Black;
			m_oCaption.Dock = DockStyle.Bottom;
			m_oCaption.Height = 18;
			Controls.Add(m_oPicture);
			Controls.Add(m_oCaption);
			Size = new Size(320, 258);
		}

		public double DisplayPreferredAspectRatio { get { return 4.0 / 3.0; } }
		public IDevice Device { get { return m_oDevice; } }
		public DisplayStyle DisplayStyle { set { } }

		protected void ShowPicture(Image oImage, string strCaption)
		{
			if (IsDisposed)
				return;
			Image oOld = m_oPicture.Image;
			m_oPicture.Image = oImage;
			m_oCaption.Text = m_oDevice.DeviceName + ": " + strCaption;
			if (oOld != null && oOld != oImage)
				oOld.Dispose();
		}
	}

	/// <summary>Fetches the device's live picture once a second while it is shown and the device is online.</summary>
	public class SBOX_M_LiveCtrl : SBOX_M_PictureCtrl, IDevice_LiveCtrl
	{
		private System.Windows.Forms.Timer m_oTimer = new System.Windows.Forms.Timer();
		private int m_iFetching = 0;

		public SBOX_M_LiveCtrl(SBOX_M_Device oDevice) : base(oDevice)
		{
			m_oTimer.Interval = 1000;
			m_oTimer.Tick += delegate { if (Visible) DisplayUpdateControls(); };
			m_oTimer.Start();
		}

		public void DisplayUpdateControls()
		{
			if (!m_oDevice.DeviceOnline)
			{
				ShowPicture(null, m_oDevice.Translate("Offline", "Getrennt"));
				return;
			}
			if (Interlocked.Exchange(ref m_iFetching, 1) == 1)
				return;
			ThreadPool.QueueUserWorkItem(delegate
			{
				Image oImage = null;
				try
				{
					oImage = m_oDevice.GetLiveImage();
				}
				catch (Exception)
				{
				}
				try
				{
					string strCaption = m_oDevice.Translate("Live", "Live") + " " + DateTime.Now.ToLongTimeString();
					if (m_oDevice.RecordMode != eDevice_RecordMode.Inactive)
						strCaption += " - " + SBOX_M_RecordCtrl.RecordState(m_oDevice);
					if (!IsDisposed && IsHandleCreated)
						BeginInvoke(new MethodInvoker(delegate { ShowPicture(oImage, strCaption); }));
				}
				catch (Exception)
				{
				}
				m_iFetching = 0;
			});
		}

		/// <summary>The picture shown last (for the live views' users and tests).</summary>
		public Image Picture { get { return m_oPicture.Image; } }

		protected override void Dispose(bool bDisposing)
		{
			m_oTimer.Dispose();
			base.Dispose(bDisposing);
		}
	}

	/// <summary>The recorded picture at the player's current time (in the player page and the output page's record views).</summary>
	public class SBOX_M_PlayCtrl : SBOX_M_PictureCtrl, IDevice_PlayerCtrl, IDevice_RecordCtrl
	{
		private DateTime m_oFrameTime = DateTime.MinValue;

		public SBOX_M_PlayCtrl(SBOX_M_Device oDevice) : base(oDevice) { }

		public void OnDisplayRecordData(object sender, DisplayDataEventArgs e)
		{
			if (InvokeRequired)
			{
				BeginInvoke(new DisplayData(OnDisplayRecordData), new object[] { sender, e });
				return;
			}
			m_oFrameTime = e.FrameTime;
			DisplayUpdateControls();
		}

		public void DisplayUpdateControls()
		{
			ISequenzDataList itfList = m_oDevice.SequenzDataList;
			SBOX_M_SequenzData oData = itfList == null ? null : itfList.GetSequenzData(m_oFrameTime) as SBOX_M_SequenzData;
			ShowPicture(oData == null ? null : oData.NewImage(), oData == null ? m_oFrameTime.ToString("G")
				: oData.Time.ToString("HH:mm:ss.fff") + " (" + (itfList.IndexOf(oData) + 1) + " / " + itfList.Count + ")");
		}

		/// <summary>The time of the sample shown, MinValue for none.</summary>
		public DateTime SampleTime
		{
			get
			{
				ISequenzData itfData = m_oDevice.SequenzDataList == null ? null : m_oDevice.SequenzDataList.GetSequenzData(m_oFrameTime) as ISequenzData;
				return itfData == null ? DateTime.MinValue : itfData.Time;
			}
		}
	}

	/// <summary>The device's record mode and status, its samples and the newest sample the configurator has of it.</summary>
	public class SBOX_M_RecordCtrl : SBOX_M_PictureCtrl, IDevice_RecordCtrl, ITabPage_BasicCtrl
	{
		private SBOX_M_SequenzData m_oShown = null;

		public SBOX_M_RecordCtrl(SBOX_M_Device oDevice) : base(oDevice) { DisplayUpdateControls(); }

		public event EventHandler SelectedIndexChanged;
		public event EventHandler TabPageSelected;
		public event EventHandler TabPageDeSelected;
		public void LoadPreferences(string strFamilyPath) { }
		public void SavePreferences(string strFamilyPath) { }

		public void DisplayUpdateControls()
		{
			SBOX_M_SequenzDataList oList = m_oDevice.SequenzDataList as SBOX_M_SequenzDataList;
			SBOX_M_SequenzData oLast = oList == null ? null : oList.Last;
			ShowPicture(oLast == m_oShown ? m_oPicture.Image : (oLast == null ? null : oLast.NewImage()), RecordState(m_oDevice)
				+ (oList == null ? "" : ", " + oList.Count + " " + m_oDevice.Translate("SamplesHere", "Bilder hier")));
			m_oShown = oLast;
		}

		/// <summary>Mode / status, samples on the device and its record time, as it reported them last.</summary>
		internal static string RecordState(SBOX_M_Device oDevice)
		{
			if (!oDevice.DeviceOnline)
				return oDevice.Translate("Offline", "Getrennt");
			return oDevice.RecordMode_GetString(oDevice.RecordMode) + " / " + oDevice.RecordStatus_GetString(oDevice.RecordStatus) + ", "
				+ oDevice.RecordSamples + " " + oDevice.Translate("SamplesOnDevice", "Bilder im Gerät") + " ("
				+ (oDevice.RecordTime_ms / 1000.0) + " s)";
		}
	}

	/// <summary>Writes the samples of the player window (start to stop time of the recording) to PNG files.</summary>
	public class SBOX_M_ExportCtrl : UserControl, IDevice_ExportCtrl
	{
		private SBOX_M_Device m_oDevice;
		private Label m_oLblRange = new Label();
		private Button m_oBtnExport = new Button();

		public SBOX_M_ExportCtrl(SBOX_M_Device oDevice)
		{
			m_oDevice = oDevice;
			m_oBtnExport.Text = m_oDevice.Translate("Export", "Exportieren...");
			m_oBtnExport.SetBounds(4, 4, 110, 24);
			m_oBtnExport.Click += new EventHandler(OnExportClick);
			m_oLblRange.SetBounds(120, 4, 400, 24);
			m_oLblRange.TextAlign = ContentAlignment.MiddleLeft;
			Controls.Add(m_oBtnExport);
			Controls.Add(m_oLblRange);
			Size = new Size(520, 32);
		}

		public double DisplayPreferredAspectRatio { get { return 520.0 / 32.0; } }

		/// <summary>The recording's player window.</summary>
		private MultiSequenz MultiSequenz
		{
			get
			{
				SingleSequenz oSingleSequenz = m_oDevice.SingleSequenz as SingleSequenz;
				return oSingleSequenz == null ? null : oSingleSequenz.MultiSequenz;
			}
		}

		public void OnDisplayRecordData(object sender, DisplayDataEventArgs e)
		{
			MultiSequenz oMultiSequenz = MultiSequenz;
			if (oMultiSequenz == null || IsDisposed)
				return;
			string strRange = oMultiSequenz.Play_StartTime.ToString("HH:mm:ss.fff") + " - " + oMultiSequenz.Play_StopTime.ToString("HH:mm:ss.fff") + ": "
				+ Samples(oMultiSequenz.Play_StartTime, oMultiSequenz.Play_StopTime).Count + " " + m_oDevice.Translate("Samples", "Bilder");
			if (InvokeRequired)
				BeginInvoke(new MethodInvoker(delegate { m_oLblRange.Text = strRange; }));
			else
				m_oLblRange.Text = strRange;
		}

		private System.Collections.ArrayList Samples(DateTime oFrom, DateTime oTo)
		{
			System.Collections.ArrayList oaSamples = new System.Collections.ArrayList();
			if (m_oDevice.SequenzDataList != null)
				lock (m_oDevice.SequenzDataList.SyncRoot)
					foreach (SBOX_M_SequenzData oData in m_oDevice.SequenzDataList)
						if (oData.Time >= oFrom && oData.Time <= oTo)
							oaSamples.Add(oData);
			return oaSamples;
		}

		/// <summary>Writes each sample from oFrom to oTo as "device name_time.png" into the folder; returns how many.</summary>
		public int Export(string strFolder, DateTime oFrom, DateTime oTo)
		{
			Directory.CreateDirectory(strFolder);
			string strName = m_oDevice.DeviceName;
			foreach (char c in Path.GetInvalidFileNameChars())
				strName = strName.Replace(c, '_');
			System.Collections.ArrayList oaSamples = Samples(oFrom, oTo);
			foreach (SBOX_M_SequenzData oData in oaSamples)
				File.WriteAllBytes(Path.Combine(strFolder, strName + "_" + oData.Time.ToString("yyyyMMdd_HHmmss_fff") + ".png"), oData.Picture);
			return oaSamples.Count;
		}

		private void OnExportClick(object sender, EventArgs e)
		{
			MultiSequenz oMultiSequenz = MultiSequenz;
			if (oMultiSequenz == null)
				return;
			using (FolderBrowserDialog oDialog = new FolderBrowserDialog())
			{
				oDialog.SelectedPath = Path.Combine(oMultiSequenz.PlugInModule.ProjectPath, "Export");
				Directory.CreateDirectory(oDialog.SelectedPath);
				if (oDialog.ShowDialog(this) != DialogResult.OK)
					return;
				int iCount = Export(oDialog.SelectedPath, oMultiSequenz.Play_StartTime, oMultiSequenz.Play_StopTime);
				MessageBox.Show(this, string.Format(m_oDevice.Translate("Exported", "{0} Bilder von {1} nach {2} exportiert."), iCount, m_oDevice.DeviceName, oDialog.SelectedPath),
					m_oDevice.Translate("ExportTitle", "Export"));
			}
		}
	}
}
