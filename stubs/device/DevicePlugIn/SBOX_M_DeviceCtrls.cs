//////////////////////////////////////////////////////////////////////////
// STAND-IN for the SBOX-M device plug-in's controls: the property control lists what the device
// sent, the live control shows the live picture it fetches from the device, the record and play
// controls show the record status and the recorded picture at the player's time.
//////////////////////////////////////////////////////////////////////////
using System;
using System.Drawing;
using System.Threading;
using System.Windows.Forms;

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
					if (!IsDisposed && IsHandleCreated)
						BeginInvoke(new MethodInvoker(delegate { ShowPicture(oImage, m_oDevice.Translate("Live", "Live") + " " + DateTime.Now.ToLongTimeString()); }));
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

	/// <summary>The recorded picture at the player's (or exporter's) current time.</summary>
	public class SBOX_M_PlayCtrl : SBOX_M_PictureCtrl, IDevice_PlayerCtrl, IDevice_ExportCtrl
	{
		public SBOX_M_PlayCtrl(SBOX_M_Device oDevice) : base(oDevice) { }

		public void OnDisplayRecordData(object sender, DisplayDataEventArgs e)
		{
			ISequenzData_Image itfData = m_oDevice.SequenzDataList == null ? null : m_oDevice.SequenzDataList.GetSequenzData(e.FrameTime) as ISequenzData_Image;
			ShowPicture(itfData == null ? null : (Image)itfData.Image.Clone(), e.FrameTime.ToString("G"));
		}
	}

	/// <summary>The device's record mode and status.</summary>
	public class SBOX_M_RecordCtrl : SBOX_M_PictureCtrl, IDevice_RecordCtrl
	{
		public SBOX_M_RecordCtrl(SBOX_M_Device oDevice) : base(oDevice) { DisplayUpdateControls(); }

		public void DisplayUpdateControls()
		{
			ShowPicture(null, m_oDevice.RecordMode_GetString(m_oDevice.RecordMode) + " / " + m_oDevice.RecordStatus_GetString(m_oDevice.RecordStatus));
		}
	}
}
