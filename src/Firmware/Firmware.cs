using System;
using System.IO;
using System.Net;
using System.Diagnostics;
using System.ComponentModel;
using System.Windows.Forms;
using System.Xml.Serialization;
using System.Collections.ObjectModel;

using Zallevia.FCT.PlugInImplementation.SBOX_M.Base;
using Zallevia.FCT.PlugInImplementation.SBOX_M.Interfaces;

//////////////////////////////////////////////////////////////////////////
// Firmware change of one SBOX-M device (used by Device_ChangeFirmware_Dlg)
//
// Requests to the device, all through the project's own classes:
//  - discovery:  DeviceManager_Communicator_Multicast.FindDevices_Multicast ("-UNETINF" multicast),
//                the device is picked by its unique ID (net-info bytes 6..11)
//  - connection: DeviceManager_Communicator_TCPIP Connect ("-CSYNCRO"), Send_Login ("-CLOGIN_"),
//                DisConnect ("-CLOGOUT")
//  - before the connect the dialog resets the device ("-CRESET_", type 1, delay 3000 ms) over an
//    own session: the device ends that session and answers nothing (discovery, data port) until it
//    has restarted, so that the search (up to 20 s) finds the restarted device
//  - backup:     DeviceManager_DataPackage_File request ("-UFILEXC"), path type 1, file flag 0,
//                file operation 0, device file "Firmware.bin"; the reply is a "-UFILEXC" file frame
//                whose data are the firmware bytes the device runs (a 2-byte reply: no backup)
//  - download:   DeviceManager_DataPackage_File send ("-DFILEXC"), path type 1, file flag 0, file
//                operation 0, device file "Firmware.bin", data = the firmware bytes; the device
//                answers {0,0} once it has stored them and runs them after its next restart
//                (it restarts after the LOGOUT that follows)
// The .sbof firmware file is XML (XmlSerializer of FirmwareItem[], root element "SBOX_M_Firmware").
//////////////////////////////////////////////////////////////////////////
namespace Zallevia.FCT.PlugInImplementation.SBOX_M.Firmware
{
	/// <summary>
	/// The firmware shell: the connection a FirmwareList holds to one device for changing its firmware.
	/// </summary>
	public static class EShell
	{
		/// <summary>
		/// State of the connection: set by ConnectDevice_Worker, reset by DisconnectDevice.
		/// </summary>
		public enum eState
		{
			/// <summary>no connection (initial state, after DisconnectDevice)</summary>
			NotConnected,
			/// <summary>no device with the unique ID answered the discovery within the connect time-out</summary>
			DeviceNotFound,
			/// <summary>the device was found but refused SYNCRO or the login, or no password was given</summary>
			LoginFailed,
			/// <summary>connected and logged in: backup and download may run</summary>
			OK,
		}
	}

	/// <summary>
	/// One firmware of a .sbof file: its info texts, the hardware version and application type it
	/// fits, its application version and its bytes. Serialized by XmlSerializer, so every stored
	/// value is a public property with a setter.
	/// </summary>
	public class FirmwareItem
	{
		#region declarations
		private string		m_strShortInfoText_DE = "";
		private string		m_strShortInfoText_EN = "";
		private string		m_strLongInfoText_DE = "";
		private string		m_strLongInfoText_EN = "";
		private string		m_strHardwareVersion = "";
		private uint		m_uiApplicationTypeID = 0;
		private uint		m_uiApplicationVersion = 0;
		private byte[]		m_baFirmwareData = new byte[0];
		/// <summary>the list the item was added to last; Download uses its connection (not serialized)</summary>
		internal FirmwareList	m_oFirmwareList = null;
		#endregion

		#region Properties (stored in the .sbof file)
		public string ShortInfoText_DE { get { return m_strShortInfoText_DE; } set { m_strShortInfoText_DE = value; } }
		public string ShortInfoText_EN { get { return m_strShortInfoText_EN; } set { m_strShortInfoText_EN = value; } }
		public string LongInfoText_DE { get { return m_strLongInfoText_DE; } set { m_strLongInfoText_DE = value; } }
		public string LongInfoText_EN { get { return m_strLongInfoText_EN; } set { m_strLongInfoText_EN = value; } }
		/// <summary>hardware version the firmware fits, compared with the net-info's HardwareVersion (case ignored)</summary>
		public string HardwareVersion { get { return m_strHardwareVersion; } set { m_strHardwareVersion = value; } }
		/// <summary>application type the firmware fits, compared with the net-info's ApplicationTypeID</summary>
		public uint ApplicationTypeID { get { return m_uiApplicationTypeID; } set { m_uiApplicationTypeID = value; } }
		/// <summary>packed like the net-info's ApplicationVersion: major &lt;&lt; 24 | minor &lt;&lt; 16 | build &lt;&lt; 8 | revision</summary>
		public uint ApplicationVersion { get { return m_uiApplicationVersion; } set { m_uiApplicationVersion = value; } }
		/// <summary>the firmware image as the device stores it in "Firmware.bin" (base64 in the XML)</summary>
		public byte[] FirmwareData { get { return m_baFirmwareData; } set { m_baFirmwareData = value; } }
		#endregion

		#region Methods
		/// <summary>
		/// True when the item is for this hardware version and application type.
		/// </summary>
		internal bool Fits(string strHardwareVersion, uint uiApplicationTypeID)
		{
			return (m_uiApplicationTypeID == uiApplicationTypeID)
				&& string.Equals(m_strHardwareVersion, strHardwareVersion, StringComparison.OrdinalIgnoreCase);
		}

		/// <summary>
		/// DelegateProgressWindowThread target: sends the firmware bytes to the device the owning list
		/// is connected to (file package send "-DFILEXC", path type 1, "Firmware.bin"). Returns a boxed true when the
		/// device acknowledged with {0,0}, false otherwise (not connected, item does not fit the
		/// device, no bytes, error reply, communication error).
		/// </summary>
		public object Download(IProgressCallback itfProgressCallback, object oProcessData)
		{
			FirmwareList oFirmwareList = m_oFirmwareList;
			if ((oFirmwareList == null) || (oFirmwareList.DeviceOnline == false) || (m_baFirmwareData == null) || (m_baFirmwareData.Length == 0))
				return false;
			if (Fits(oFirmwareList.ConnectedDevice_HardwareVersion, oFirmwareList.ApplicationTypeID) == false)
				return false;

			bool bSucc = false;
			try
			{
				FirmwareList.Progress(itfProgressCallback, 0, oFirmwareList.Translate("FirmwareItem.Download", "Übertrage die Firmware zum Gerät"));
				DeviceManager_DataPackage_File oPackage = FirmwareList.CreateFirmwareFilePackage();
				oPackage.Data = m_baFirmwareData;
				bSucc = oPackage.SendPackage(oFirmwareList.Communicator);
				FirmwareList.Progress(itfProgressCallback, 100, null);
			}
			catch (Exception eX)
			{
				Trace.WriteLine("FirmwareItem.Download: " + eX.Message);
			}
			return bSucc;
		}
		#endregion
	}

	/// <summary>
	/// The firmware items of a .sbof file and the connection to the one device whose firmware is
	/// changed. The device is found by the unique ID given to the constructor (or to
	/// ConnectDevice_Worker) through the discovery of the active DeviceManager, which the
	/// ITranslation_Host (the plug-in module) provides.
	/// </summary>
	public class FirmwareList : Collection<FirmwareItem>
	{
		#region constants
		/// <summary>device file holding the firmware the device runs (request and send)</summary>
		public const string		c_strFirmwareFile_DeviceName	= "Firmware.bin";
		/// <summary>device file path type of the firmware file (the same type as the login script's)</summary>
		public const int		c_iFirmwareFile_PathType		= 1;
		/// <summary>the device must answer the discovery within this time after the connect started</summary>
		public const int		c_iConnect_TimeOut_ms			= 20000;

		private static readonly XmlSerializer	m_oSerializer = new XmlSerializer(typeof(FirmwareItem[]), new XmlRootAttribute("SBOX_M_Firmware"));
		#endregion

		#region declarations
		private long							m_lUniqueID = 0;
		private ITranslation_Host				m_itfTranslation = null;
		private EShell.eState					m_eState = EShell.eState.NotConnected;
		private DeviceManager_Communicator_TCPIP	m_oCommunicator = null;
		private IDevice_NetworkProperties		m_itfNetProp = null;	// net-info of the connected device
		#endregion

		#region Constructor
		/// <param name="lUniqueID">the device's unique ID, as Utils.FormatedHexToLong(DeviceUniqueID, 6) gives it</param>
		/// <param name="itfTranslation">translates the texts; as plug-in module it gives the active DeviceManager</param>
		public FirmwareList(long lUniqueID, ITranslation_Host itfTranslation)
		{
			m_lUniqueID = lUniqueID;
			m_itfTranslation = itfTranslation;
		}
		#endregion

		#region Properties
		public EShell.eState State { get { return m_eState; } }
		public bool DeviceOnline { get { return (m_eState == EShell.eState.OK) && (m_oCommunicator != null); } }
		public string ConnectedDevice_DeviceName { get { return (m_itfNetProp != null) ? m_itfNetProp.DeviceName : ""; } }
		public string ConnectedDevice_ApplicationName { get { return (m_itfNetProp != null) ? m_itfNetProp.ApplicationTypeName : ""; } }
		/// <summary>"major.minor.build.revision" of the net-info's ApplicationVersion</summary>
		public string ConnectedDevice_ApplicationVersion { get { return (m_itfNetProp != null) ? FormatVersion(m_itfNetProp.ApplicationVersion) : ""; } }
		public string ConnectedDevice_HardwareVersion { get { return (m_itfNetProp != null) ? m_itfNetProp.HardwareVersion : ""; } }
		public uint ApplicationTypeID { get { return (m_itfNetProp != null) ? m_itfNetProp.ApplicationTypeID : 0; } }
		internal DeviceManager_Communicator_TCPIP Communicator { get { return m_oCommunicator; } }

		private DeviceManager DeviceManager
		{
			get
			{
				Zallevia.FCT.PlugInImplementation.SBOX_M.Base.Interfaces.IDevicePlugInModule_SBOX_M itfPlugInModule =
					m_itfTranslation as Zallevia.FCT.PlugInImplementation.SBOX_M.Base.Interfaces.IDevicePlugInModule_SBOX_M;
				return (itfPlugInModule != null) ? itfPlugInModule.ActiveDeviceManager : null;
			}
		}
		#endregion

		#region Methods
		public string GetDisplayAddress()
		{
			return (m_itfNetProp != null) ? m_itfNetProp.GetDisplayAddress() : "";
		}

		/// <summary>
		/// Index of the item that fits the hardware version and application type with the highest
		/// application version (the first of equal ones), -1 if none fits.
		/// </summary>
		public int GetMostSuitableFirmwareIndex(string strHardwareVersion, uint uiApplicationTypeID)
		{
			int iBest = -1;
			for (int i = 0; i < Count; i++)
				if ((this[i] != null) && this[i].Fits(strHardwareVersion, uiApplicationTypeID))
					if ((iBest < 0) || (this[i].ApplicationVersion > this[iBest].ApplicationVersion))
						iBest = i;
			return iBest;
		}

		/// <summary>
		/// Replaces the items by those of the .sbof file. On failure the list is empty, the user is
		/// told and false is returned.
		/// </summary>
		public bool LoadFirmwareFile(string strPathName, ITranslation_Host itfTranslation)
		{
			if (itfTranslation != null)
				m_itfTranslation = itfTranslation;
			Clear();
			try
			{
				using (FileStream oStream = File.OpenRead(strPathName))
					foreach (FirmwareItem oItem in (FirmwareItem[])m_oSerializer.Deserialize(oStream))
						if (oItem != null)
							Add(oItem);
				return true;
			}
			catch (Exception eX)
			{
				Trace.WriteLine("FirmwareList.LoadFirmwareFile: " + eX.Message);
				Clear();
				MessageBox.Show(string.Format(Translate("FirmwareList.LoadFirmwareFileErr", "Die Firmware-Datei '{0}' konnte nicht gelesen werden."), strPathName),
					Translate("DialogTitle.Error", "Fehler"), MessageBoxButtons.OK, MessageBoxIcon.Error);
				return false;
			}
		}

		/// <summary>
		/// Writes all items to the .sbof file; a failure is told to the user.
		/// </summary>
		public void SaveFirmwareFile(string strPathName)
		{
			try
			{
				FirmwareItem[] oaItems = new FirmwareItem[Count];
				CopyTo(oaItems, 0);
				using (FileStream oStream = File.Create(strPathName))
					m_oSerializer.Serialize(oStream, oaItems);
			}
			catch (Exception eX)
			{
				Trace.WriteLine("FirmwareList.SaveFirmwareFile: " + eX.Message);
				MessageBox.Show(string.Format(Translate("FirmwareList.SaveFirmwareFileErr", "Die Firmware-Datei '{0}' konnte nicht geschrieben werden."), strPathName),
					Translate("DialogTitle.Error", "Fehler"), MessageBoxButtons.OK, MessageBoxIcon.Error);
			}
		}

		/// <summary>
		/// DelegateProgressWindowThread target. ProcessData: the unique ID (long), else the
		/// constructor's. Repeats the multicast discovery of the active DeviceManager until the device
		/// with that unique ID answers (at most c_iConnect_TimeOut_ms, e.g. while it restarts), then
		/// connects (SYNCRO) and logs in with the device's password. Returns a boxed bool; State
		/// tells OK, DeviceNotFound or LoginFailed.
		/// </summary>
		public object ConnectDevice_Worker(IProgressCallback itfProgressCallback, object oProcessData)
		{
			DisconnectDevice();
			if (oProcessData is long)
				m_lUniqueID = (long)oProcessData;
			DeviceManager oDeviceManager = DeviceManager;
			if ((oDeviceManager == null) || (oDeviceManager.NetworkDiscoveryProperties == null))
				return false;

			try
			{
				#region search the device
				Progress(itfProgressCallback, 0, Translate("FirmwareList.ConnectInfoText1", "Suche das Gerät im Netzwerk"));
				Device_NetworkDiscoveryProperties oDiscovery = oDeviceManager.NetworkDiscoveryProperties;
				IDevice_NetworkProperties itfFound = null;
				DateTime dtStart = DateTime.Now;
				while ((itfFound == null) && ((DateTime.Now - dtStart).TotalMilliseconds < c_iConnect_TimeOut_ms)
					&& ((itfProgressCallback == null) || (itfProgressCallback.IsAborting == false)))
				{
					Device_NetworkPropertyList oFoundList = new Device_NetworkPropertyList();
					RunOnUiThread(itfProgressCallback, delegate
					{
						new DeviceManager_Communicator_Multicast(oDeviceManager, IPAddress.Parse(oDiscovery.DeviceNetwork_Search_Address),
							oDiscovery.DeviceNetwork_Search_Port, oDiscovery.DeviceNetwork_Search_TTL).FindDevices_Multicast(oFoundList, oDiscovery.DeviceNetwork_Search_Time);
					});
					for (int i = 0; (itfFound == null) && (i < oFoundList.Count); i++)
						if (Utils.FormatedHexToLong(oFoundList[i].DeviceUniqueID, 6) == m_lUniqueID)
							itfFound = oFoundList[i];
					Progress(itfProgressCallback, Math.Min(80, (long)((DateTime.Now - dtStart).TotalMilliseconds * 80 / c_iConnect_TimeOut_ms)), null);
				}
				if (itfFound == null)
				{
					m_eState = EShell.eState.DeviceNotFound;
					return false;
				}
				#endregion

				#region connect and log in
				Progress(itfProgressCallback, 90, Translate("FirmwareList.ConnectInfoText2", "Verbindung zum Gerät herstellen"));
				m_eState = EShell.eState.LoginFailed;
				byte[] baPassword = null;
				RunOnUiThread(itfProgressCallback, delegate { baPassword = oDeviceManager.GetDevicePassword(itfFound); });
				if ((baPassword == null) || (baPassword.Length == 0))
					return false;
				DeviceManager_Communicator_TCPIP oCommunicator = new DeviceManager_Communicator_TCPIP(oDeviceManager, itfFound);
				if (oCommunicator.Connect() == false)
					return false;
				oCommunicator.Send_Login(baPassword);	// throws when the device refuses the login
				m_oCommunicator = oCommunicator;
				m_itfNetProp = itfFound;
				m_eState = EShell.eState.OK;
				Progress(itfProgressCallback, 100, null);
				return true;
				#endregion
			}
			catch (Exception eX)
			{
				Trace.WriteLine("FirmwareList.ConnectDevice_Worker: " + eX.Message);
				return false;
			}
		}

		/// <summary>
		/// DelegateProgressWindowThread target: reads the firmware the connected device runs
		/// (file package request "-UFILEXC", path type 1, "Firmware.bin") into a new FirmwareItem that fits the device and
		/// says in its texts that it is a backup. Returns the item, or null on any failure. The item
		/// is not added to this list (it would compete with the file's items as most suitable one).
		/// </summary>
		public object CreateDeviceBackup_Worker(IProgressCallback itfProgressCallback, object oProcessData)
		{
			if (DeviceOnline == false)
				return null;
			try
			{
				Progress(itfProgressCallback, 0, Translate("FirmwareList.BackupInfoText1", "Lese die Firmware des Gerätes"));
				DeviceManager_DataPackage_File oPackage = CreateFirmwareFilePackage();
				if ((oPackage.RequestPackage(m_oCommunicator) == false) || (oPackage.Data == null) || (oPackage.Data.Length == 0))
					return null;

				FirmwareItem oItem = new FirmwareItem();
				oItem.HardwareVersion = ConnectedDevice_HardwareVersion;
				oItem.ApplicationTypeID = ApplicationTypeID;
				oItem.ApplicationVersion = m_itfNetProp.ApplicationVersion;
				oItem.FirmwareData = oPackage.Data;
				string strDate = DateTime.Now.ToString("yyyy-MM-dd HH:mm");
				oItem.ShortInfoText_DE = string.Format("Sicherung der Firmware {0} V{1} vom Gerät '{2}', erstellt am {3}",
					ConnectedDevice_ApplicationName, ConnectedDevice_ApplicationVersion, ConnectedDevice_DeviceName, strDate);
				oItem.ShortInfoText_EN = string.Format("Backup of firmware {0} V{1} from device '{2}', created {3}",
					ConnectedDevice_ApplicationName, ConnectedDevice_ApplicationVersion, ConnectedDevice_DeviceName, strDate);
				oItem.LongInfoText_DE = oItem.ShortInfoText_DE + string.Format(".\r\nGerät: {0}, Hardware Version {1}, Anwendungstyp {2}.\r\nDie Sicherung stellt die Firmware wieder her, die das Gerät beim Erstellen der Sicherung hatte.",
					GetDisplayAddress(), ConnectedDevice_HardwareVersion, ApplicationTypeID);
				oItem.LongInfoText_EN = oItem.ShortInfoText_EN + string.Format(".\r\nDevice: {0}, hardware version {1}, application type {2}.\r\nThe backup restores the firmware the device had when the backup was made.",
					GetDisplayAddress(), ConnectedDevice_HardwareVersion, ApplicationTypeID);
				Progress(itfProgressCallback, 100, null);
				return oItem;
			}
			catch (Exception eX)
			{
				Trace.WriteLine("FirmwareList.CreateDeviceBackup_Worker: " + eX.Message);
				return null;
			}
		}

		/// <summary>
		/// Logs out ("-CLOGOUT") and forgets the device; may be called at any time, also repeatedly.
		/// </summary>
		public void DisconnectDevice()
		{
			if (m_oCommunicator != null)
			{
				try
				{
					m_oCommunicator.DisConnect();
				}
				catch (Exception eX)
				{
					Trace.WriteLine("FirmwareList.DisconnectDevice: " + eX.Message);
				}
			}
			m_oCommunicator = null;
			m_itfNetProp = null;
			m_eState = EShell.eState.NotConnected;
		}
		#endregion

		#region helpers
		/// <summary>
		/// Sets the owning list of an added item, so that its Download uses this list's connection.
		/// </summary>
		protected override void InsertItem(int iIndex, FirmwareItem oItem)
		{
			base.InsertItem(iIndex, oItem);
			if (oItem != null)
				oItem.m_oFirmwareList = this;
		}

		internal string Translate(string strID, string strDefault)
		{
			return (m_itfTranslation != null) ? m_itfTranslation.Translate(strID, strDefault) : strDefault;
		}

		/// <summary>
		/// File package of the device's firmware file (no local file: the bytes are the package's Data).
		/// </summary>
		internal static DeviceManager_DataPackage_File CreateFirmwareFilePackage()
		{
			return new DeviceManager_DataPackage_File((FileInfo)null, c_iFirmwareFile_PathType, c_strFirmwareFile_DeviceName,
				(int)ENUM_FILETRANFSERFLAG.le_FileFlag_Always, new DateTime(0), (int)ENUM_FILETRANFSEROPERATION.file_operation_none);
		}

		/// <summary>
		/// Progress in percent: 0 begins (range 0..100), a text replaces the info text.
		/// </summary>
		internal static void Progress(IProgressCallback itfProgressCallback, long lPercent, string strInfoText)
		{
			if (itfProgressCallback == null)
				return;
			if (lPercent == 0)
				itfProgressCallback.Begin(0, 100);
			else
				itfProgressCallback.StepTo(lPercent);
			if (strInfoText != null)
				itfProgressCallback.SetInfoText(strInfoText);
		}

		/// <summary>
		/// Runs a step that shows windows (discovery progress, password dialog) on the thread of the
		/// progress window, as the dialogs do, instead of on the worker thread.
		/// </summary>
		private static void RunOnUiThread(IProgressCallback itfProgressCallback, MethodInvoker oMethod)
		{
			ISynchronizeInvoke itfSync = itfProgressCallback as ISynchronizeInvoke;
			if ((itfSync != null) && itfSync.InvokeRequired)
				itfSync.Invoke(oMethod, null);
			else
				oMethod();
		}

		private static string FormatVersion(uint uiVersion)
		{
			return string.Format("{0}.{1}.{2}.{3}", uiVersion >> 24, (uiVersion >> 16) & 0xFF, (uiVersion >> 8) & 0xFF, uiVersion & 0xFF);
		}
		#endregion
	}
}
