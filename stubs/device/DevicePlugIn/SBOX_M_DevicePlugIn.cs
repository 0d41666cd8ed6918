//////////////////////////////////////////////////////////////////////////
// STAND-IN for the SBOX-M device plug-in, the assembly the device's login script hands to the
// configurator (SingleSequenz.InitializeDevicePlugIn loads it and takes the IDevice_PlugInManager).
// It reaches the device (stubs/device/Device) only through the project's communicator and
// data package classes: "-CSYNCRO", "-CLOGIN_", "-CLOGOUT", "-UNETINF" / "-DNETINF" for the
// device's net-info and names, "-ULIVEIM" for the live picture; its record part (and the
// recorded data) is in SBOX_M_DeviceRecord.cs.
//////////////////////////////////////////////////////////////////////////
using System;
using System.Collections;
using System.Collections.Specialized;
using System.Drawing;
using System.IO;
using System.Runtime.Serialization;
using System.Windows.Forms;

using Zallevia.FCT.PlugInImplementation.SBOX_M.Base;
using Zallevia.FCT.PlugInImplementation.SBOX_M.Interfaces;

namespace Zallevia.FCT.PlugInImplementation.SBOX_M.Device
{
	#region plug-in manager
	[Serializable]
	public class SBOX_M_DevicePlugInManager : IDevice_PlugInManager, ICloneable
	{
		public IDevice CreateDevice() { return new SBOX_M_Device(); }
		public ISequenzDataList CreateSequenceDataList() { return new SBOX_M_SequenzDataList(); }
		public object Clone() { return new SBOX_M_DevicePlugInManager(); }
	}
	#endregion

	[Serializable]
	public partial class SBOX_M_Device : Device_NetworkProperties, IDevice, IDevice_NetworkProperties, ICloneable, IDisposable
	{
		#region members
		[NonSerialized] private DeviceManager_Communicator_TCPIP m_oCommunicator = null;
		[NonSerialized] private DeviceManager m_oDeviceManager = null;
		[NonSerialized] private ISingleSequenz m_itfSingleSequenz = null;
		[NonSerialized] private ISequenzDataList m_itfSequenzDataList = null;
		[NonSerialized] private byte[] m_baPassword = null;
		[NonSerialized] private DeviceManager_DataPackage_NetInf m_oDeviceNetInf = null;
		[NonSerialized] private bool m_bModified = false;

		public event DeviceEventHandler DeviceCommunicationError;
		public event DeviceStatusEventHandler DeviceStatusChanged;
		#endregion

		#region construction, serialization, clone
		public SBOX_M_Device() { }

		protected SBOX_M_Device(SerializationInfo oSerInfo, StreamingContext oStrmContext) : base(oSerInfo, oStrmContext) { }

		public object Clone()
		{
			SBOX_M_Device oClone = new SBOX_M_Device();
			oClone.CopyFrom(this);
			return oClone;
		}

		public void Dispose()
		{
			if (DeviceOnline)
				SetDeviceOffline(null, 0);
		}

		public void InitializeDevice(ISingleSequenz itfSingleSequenz, ISequenzDataList itfSequenzDataList, IDeviceManager itfDeviceManager,
			DelegateDeviceCommand delegateDeviceCommand, IDevice_NetworkProperties itfNetworkProperties)
		{
			m_itfSingleSequenz = itfSingleSequenz;
			m_itfSequenzDataList = itfSequenzDataList;
			m_oDeviceManager = itfDeviceManager as DeviceManager;
			if (itfNetworkProperties != null)
				CopyFrom(itfNetworkProperties);
		}

		public bool SetRecord_SequenzDataList(ISingleSequenz itfSingleSequenz, ISequenzDataList itfSequenzDataList)
		{
			m_itfSingleSequenz = itfSingleSequenz;
			m_itfSequenzDataList = itfSequenzDataList;
			return true;
		}

		public ISingleSequenz SingleSequenz { get { return m_itfSingleSequenz; } }
		public ISequenzDataList SequenzDataList { get { return m_itfSequenzDataList; } }
		public bool ModifiedFlag { get { return m_bModified; } set { m_bModified = value; } }
		public IDevice_Communicator Device_Communicator { get { return m_oCommunicator; } }
		/// <summary>The net-info the device sent last, null before the first connection.</summary>
		public IDevice_NetworkProperties DeviceNetInf { get { return m_oDeviceNetInf; } }

		internal string Translate(string strID, string strDefault)
		{
			return m_oDeviceManager == null ? strDefault : m_oDeviceManager.Translate("SBOX_M_Device." + strID, strDefault);
		}
		#endregion

		#region connection
		public bool DeviceOnline
		{
			get { return m_oCommunicator != null && m_oCommunicator.Status == eDevice_CommunicatorStatus.IsConnected; }
		}

		/// <summary>First connection (adding the device): the device's own name is taken over.</summary>
		public bool OpenDevicePlugIn(byte[] baPassword, IProgressCallback itfProgressCallback, long lSteps)
		{
			return Connect(baPassword, false, itfProgressCallback, lSteps);
		}

		/// <summary>Later connections: the name kept in the project is given to the device.</summary>
		public bool SetDeviceOnline(byte[] baPassword, eSynchronisationType eSyncType, IProgressCallback itfProgressCallback, long lSteps)
		{
			if (DeviceOnline && CheckConnection())
				return true;
			return Connect(baPassword, true, itfProgressCallback, lSteps);
		}

		/// <summary>
		/// SYNCRO, LOGIN (a refusal throws the communicator's SecurityException), then the device's
		/// net-info, whose identity, addresses and versions the device takes over.
		/// </summary>
		private bool Connect(byte[] baPassword, bool bKeepName, IProgressCallback itfProgressCallback, long lSteps)
		{
			if (m_oDeviceManager == null || baPassword == null)
				return false;
			DeviceManager_Communicator_TCPIP oCommunicator = new DeviceManager_Communicator_TCPIP(m_oDeviceManager, this);
			if (!oCommunicator.Connect())
				return false;
			oCommunicator.Send_Login(baPassword);
			m_oCommunicator = oCommunicator;
			m_baPassword = baPassword;

			DeviceManager_DataPackage_NetInf oNetInf = new DeviceManager_DataPackage_NetInf();
			if (!Transfer(oNetInf, true))
			{
				SetDeviceOffline(null, 0);
				return false;
			}
			m_oDeviceNetInf = oNetInf;
			string strName = DeviceName;
			object oTag = Tag;
			CopyFrom(oNetInf);
			Tag = oTag;
			// the password the configurator keeps for this device, so that updating its known device keeps it
			try
			{
				Device_NetworkProperties oKnown = m_oDeviceManager.KnownDevices_GetCreate(this, false);
				DevicePassword = oKnown == null ? null : oKnown.DevicePassword;
			}
			catch (Exception)
			{
			}
			if (bKeepName && strName.Length > 0 && strName != oNetInf.DeviceName)
				SetDeviceName(strName);
			PollRecordStatus();
			if (itfProgressCallback != null)
				itfProgressCallback.Increment(lSteps);
			DeviceStatusChanged_Raise();
			return true;
		}

		public bool SetDeviceOffline(IProgressCallback itfProgressCallback, long lSteps)
		{
			DeviceManager_Communicator_TCPIP oCommunicator = m_oCommunicator;
			m_oCommunicator = null;
			if (oCommunicator != null)
				oCommunicator.DisConnect();
			if (itfProgressCallback != null)
				itfProgressCallback.Increment(lSteps);
			DeviceStatusChanged_Raise();
			return true;
		}

		public bool DisConnect(IProgressCallback itfProgressCallback, long lSteps)
		{
			return SetDeviceOffline(itfProgressCallback, lSteps);
		}

		public bool CloseDevicePlugIn(IProgressCallback itfProgressCallback, long lSteps)
		{
			return SetDeviceOffline(itfProgressCallback, lSteps);
		}

		public bool CheckConnection()
		{
			if (m_oCommunicator == null)
				return false;
			try
			{
				if (m_oCommunicator.Connect())
					return true;
			}
			catch (Exception)
			{
			}
			CommunicationError("SYNCRO");
			return false;
		}

		/// <summary>
		/// Requests (bRequest) or sends a package. When the device ended the session (0x22: its
		/// session time-out, or another client's LOGOUT), logs in once more and repeats.
		/// </summary>
		internal bool Transfer(DeviceManager_DataPackage oPackage, bool bRequest)
		{
			for (int iTry = 0; iTry < 2; iTry++)
			{
				DeviceManager_Communicator_TCPIP oCommunicator = m_oCommunicator;
				if (oCommunicator == null)
					return false;
				try
				{
					if (bRequest ? oPackage.RequestPackage(oCommunicator) : oPackage.SendPackage(oCommunicator))
						return true;
					if (iTry > 0 || m_baPassword == null || oPackage.ErrorReply.Length < 2 || oPackage.ErrorReply[0] != 0x22)
						return false;
					oCommunicator.Send_Login(m_baPassword);
				}
				catch (Exception)
				{
					CommunicationError(oPackage.CommandName_Send);
					return false;
				}
			}
			return false;
		}

		private void CommunicationError(string strCommand)
		{
			if (DeviceCommunicationError != null)
				DeviceCommunicationError(this, new DeviceEventArgs(this, strCommand));
		}

		private void DeviceStatusChanged_Raise()
		{
			if (DeviceStatusChanged != null)
				DeviceStatusChanged(this, new DeviceStatusEventArgs(this));
		}
		#endregion

		#region names
		/// <summary>Online, the device takes the name first; offline, the project keeps it and gives it at the next connection.</summary>
		public new bool SetDeviceName(string strDeviceName)
		{
			if (DeviceOnline && strDeviceName != DeviceName && !SendNames(strDeviceName, NetworkName, NetworkID))
				return false;
			if (strDeviceName != DeviceName)
				m_bModified = true;
			return base.SetDeviceName(strDeviceName);
		}

		public new bool SetNetworkName(string strNetworkName, ulong ulNetworkID)
		{
			if (DeviceOnline && (strNetworkName != NetworkName || ulNetworkID != NetworkID) && !SendNames(DeviceName, strNetworkName, ulNetworkID))
				return false;
			return base.SetNetworkName(strNetworkName, ulNetworkID);
		}

		/// <summary>The device's own net-info with the new names goes back to it ("-DNETINF").</summary>
		private bool SendNames(string strDeviceName, string strNetworkName, ulong ulNetworkID)
		{
			DeviceManager_DataPackage_NetInf oNetInf = new DeviceManager_DataPackage_NetInf();
			if (!Transfer(oNetInf, true))
				return false;
			oNetInf.SetDeviceName(strDeviceName);
			oNetInf.SetNetworkName(strNetworkName, ulNetworkID);
			if (!Transfer(oNetInf, false))
				return false;
			m_oDeviceNetInf = oNetInf;
			return true;
		}

		public bool ChangeDeviceName()
		{
			using (Form oDialog = new Form())
			{
				TextBox oName = new TextBox();
				oName.Text = DeviceName;
				oName.SetBounds(10, 10, 260, 20);
				Button oOK = new Button();
				oOK.Text = Translate("DialogTitle.OK", "OK");
				oOK.DialogResult = DialogResult.OK;
				oOK.SetBounds(110, 40, 75, 23);
				Button oCancel = new Button();
				oCancel.Text = Translate("DialogTitle.Cancel", "Abbrechen");
				oCancel.DialogResult = DialogResult.Cancel;
				oCancel.SetBounds(195, 40, 75, 23);
				oDialog.Controls.AddRange(new Control[] { oName, oOK, oCancel });
				oDialog.Text = Translate("RenameTitle", "Gerät umbenennen");
				oDialog.ClientSize = new Size(280, 75);
				oDialog.FormBorderStyle = FormBorderStyle.FixedDialog;
				oDialog.StartPosition = FormStartPosition.CenterParent;
				oDialog.AcceptButton = oOK;
				oDialog.CancelButton = oCancel;
				if (oDialog.ShowDialog() != DialogResult.OK || oName.Text.Trim().Length == 0 || oName.Text.Trim() == DeviceName)
					return false;
				return SetDeviceName(oName.Text.Trim());
			}
		}
		#endregion

		#region controls
		/// <summary>The device's live picture ("-ULIVEIM"), null when it cannot be had.</summary>
		internal Image GetLiveImage()
		{
			DeviceManager_DataPackage oLive = new DeviceManager_DataPackage("LIVEIM");
			if (!DeviceOnline || !Transfer(oLive, true) || oLive.Data.Length == 0)
				return null;
			return Image.FromStream(new MemoryStream(oLive.Data));
		}

		public Control GetNewPropertyCtrl() { return new SBOX_M_PropertyCtrl(this); }
		public Control GetNewLiveCtrl() { return new SBOX_M_LiveCtrl(this); }
		public Control GetNewRecordCtrl() { return new SBOX_M_RecordCtrl(this); }
		public Control GetNewPlayCtrl() { return new SBOX_M_PlayCtrl(this); }
		public Control GetNewExportCtrl() { return new SBOX_M_ExportCtrl(this); }
		#endregion
	}

}
