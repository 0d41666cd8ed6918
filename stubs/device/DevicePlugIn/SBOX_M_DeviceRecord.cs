//////////////////////////////////////////////////////////////////////////
// STAND-IN for the SBOX-M device plug-in's record part (partial class SBOX_M_Device, see
// SBOX_M_DevicePlugIn.cs) and its recorded data. It asks the device (stubs/device/Device,
// DeviceStandIn_Record.cs) through the project's packages: "-CRECINI", "-CRECSTA" and "-CRECABO"
// (DeviceManager_CommandPackage) prepare, start and end a recording (abort, or release after the
// download); the IsRecord_* members poll "-URECSTS"; "-URECDAT" hands over the samples from an
// index on, downloaded after a Timed or Immediate recording, fetched while a Live one runs.
// The samples go into the sequence's SBOX_M_SequenzDataList, which keeps them in a .sbov file in
// the project folder once the project is saved.
//////////////////////////////////////////////////////////////////////////
using System;
using System.Collections;
using System.Collections.Specialized;
using System.Drawing;
using System.IO;
using System.Runtime.Serialization;

using Zallevia.FCT.PlugInImplementation.SBOX_M.Base;
using Zallevia.FCT.PlugInImplementation.SBOX_M.Interfaces;

namespace Zallevia.FCT.PlugInImplementation.SBOX_M.Device
{
	public partial class SBOX_M_Device
	{
		#region record state
		[NonSerialized] private eDevice_RecordMode m_eRecordMode = eDevice_RecordMode.Inactive;		// as the device reported last
		[NonSerialized] private eDevice_RecordStatus m_eRecordStatus = eDevice_RecordStatus.Inactive;
		[NonSerialized] private int m_iRecordSamples = 0;
		[NonSerialized] private int m_iRecordTime_ms = 0;
		[NonSerialized] private eDevice_RecordMode m_eRecording = eDevice_RecordMode.Inactive;		// the recording this configurator prepared
		[NonSerialized] private int m_iSamplesFetched = 0;
		[NonSerialized] private bool m_bDownloadReady = false;

		private static readonly string[] c_straRecordStatus = { "Inaktiv", "Initialisiere", "Initialisiert", "Start", "Warte auf Auslöser",
			"Aufnahme läuft", "Aufgenommen", "Gestoppt", "Beendet", "Daten bereit", "Aufnahme bereit" };
		private static readonly string[] c_straRecordMode = { "Inaktiv", "Sofort", "Gesteuert", "Live", "Live-Aufnahme" };
		#endregion

		#region status
		/// <summary>Online and not recording (as Record_ManagerCtrl expects of an idle device), offline standby.</summary>
		public eDevice_DeviceStatus DeviceStatus { get { return DeviceOnline ? eDevice_DeviceStatus.Idle_Recording_Inactiv : eDevice_DeviceStatus.Standby; } }
		public int DeviceStatus_ErrorCode { get { return 0; } }
		public string DeviceStatus_GetString(eDevice_DeviceStatus eStatus) { return Translate("DeviceStatus." + eStatus, eStatus == eDevice_DeviceStatus.Standby ? "Bereit" : "Bereit, keine Aufnahme"); }
		public string DeviceStatus_ErrorCode_GetString(int iErrorCode) { return iErrorCode == 0 ? Translate("NoError", "kein Fehler") : Translate("ErrorCode", "Fehler") + " " + iErrorCode; }

		/// <summary>The record mode and status the device reported when it was asked last; offline unknown (Inactive).</summary>
		public eDevice_RecordMode RecordMode { get { return DeviceOnline ? m_eRecordMode : eDevice_RecordMode.Inactive; } }
		public eDevice_RecordStatus RecordStatus { get { return DeviceOnline ? m_eRecordStatus : eDevice_RecordStatus.Inactive; } }
		public string RecordMode_GetString(eDevice_RecordMode eMode) { return Translate("RecordMode." + eMode, c_straRecordMode[(int)eMode]); }
		public string RecordStatus_GetString(eDevice_RecordStatus eStatus) { return Translate("RecordStatus." + eStatus, c_straRecordStatus[(int)eStatus]); }
		/// <summary>Samples on the device and its record time, as reported last.</summary>
		internal int RecordSamples { get { return m_iRecordSamples; } }
		internal int RecordTime_ms { get { return m_iRecordTime_ms; } }

		/// <summary>Asks the device for its record status ("-URECSTS"); false when it cannot be had.</summary>
		internal bool PollRecordStatus()
		{
			DeviceManager_DataPackage oStatus = new DeviceManager_DataPackage("RECSTS");
			if (!DeviceOnline || !Transfer(oStatus, true) || oStatus.Data.Length < 16)
				return false;
			BinaryReader oReader = new BinaryReader(new MemoryStream(oStatus.Data));
			m_eRecordStatus = (eDevice_RecordStatus)oReader.ReadInt32();
			m_eRecordMode = (eDevice_RecordMode)oReader.ReadInt32();
			m_iRecordSamples = oReader.ReadInt32();
			m_iRecordTime_ms = oReader.ReadInt32();
			return true;
		}
		#endregion

		#region recording
		public bool InitializeRecord(eDevice_RecordMode eMode, System.Net.IPAddress oAddress)
		{
			MemoryStream oData = new MemoryStream();
			BinaryWriter oWriter = new BinaryWriter(oData);
			oWriter.Write((int)eMode);
			oWriter.Write(oAddress == null ? new byte[4] : oAddress.GetAddressBytes());
			m_bDownloadReady = false;
			m_iSamplesFetched = 0;
			if (!SendRecordCommand("RECINI", oData.ToArray()))
				return false;
			m_eRecording = eMode;
			return PollRecordStatus();
		}

		public bool StartRecord(eDevice_RecordMode eMode)
		{
			return SendRecordCommand("RECSTA", BitConverter.GetBytes((int)eMode)) && PollRecordStatus();
		}

		/// <summary>Ends the recording on the device, which drops its samples; those a Live recording sent are kept.</summary>
		public bool AbortRecord()
		{
			if (!DeviceOnline)
				return true;
			if (m_eRecording == eDevice_RecordMode.Live)
				FetchSamples();
			m_eRecording = eDevice_RecordMode.Inactive;
			return SendRecordCommand("RECABO", new byte[0]) && PollRecordStatus();
		}

		/// <summary>Downloads all samples of the recording into the data list; then the device may release them.</summary>
		public bool RecordDownloadData()
		{
			m_bDownloadReady = false;
			SBOX_M_SequenzDataList oList = m_itfSequenzDataList as SBOX_M_SequenzDataList;
			if (oList == null || !DeviceOnline)
				return false;
			oList.Clear();
			m_iSamplesFetched = 0;
			if (!FetchSamples() || !SendRecordCommand("RECABO", new byte[0]))
				return false;
			m_eRecording = eDevice_RecordMode.Inactive;
			PollRecordStatus();
			m_bDownloadReady = true;
			return true;
		}

		public bool IsRecord_Initialized()
		{
			return PollRecordStatus() && m_eRecordStatus >= eDevice_RecordStatus.Initialized;
		}

		/// <summary>The device no longer waits for its trigger or samples; a Live recording's new samples are fetched.</summary>
		public bool IsRecord_Recorded()
		{
			if (!PollRecordStatus())
				return false;
			if (m_eRecording == eDevice_RecordMode.Live && !FetchSamples())
				return false;
			return m_eRecordStatus < eDevice_RecordStatus.RecordStart || m_eRecordStatus > eDevice_RecordStatus.Sample;
		}

		public bool IsRecord_Stopped()
		{
			return PollRecordStatus() && (m_eRecordStatus < eDevice_RecordStatus.Initializing || m_eRecordStatus > eDevice_RecordStatus.Stop);
		}

		/// <summary>The device answered its status after the recording; a Live recording's last samples are taken and released.</summary>
		public bool IsRecord_DataStatusReceived()
		{
			if (!PollRecordStatus())
				return false;
			if (m_eRecording == eDevice_RecordMode.Live && m_eRecordStatus == eDevice_RecordStatus.DataReady)
			{
				if (!FetchSamples() || !SendRecordCommand("RECABO", new byte[0]))
					return false;
				m_eRecording = eDevice_RecordMode.Inactive;
				return PollRecordStatus();
			}
			return true;
		}

		public bool IsRecordDownloadData_Ready() { return m_bDownloadReady; }

		private bool SendRecordCommand(string strName, byte[] baData)
		{
			DeviceManager_CommandPackage oCommand = new DeviceManager_CommandPackage(strName);
			oCommand.Data = baData;
			return DeviceOnline && Transfer(oCommand, false);
		}

		/// <summary>The samples from the first one not fetched yet on ("-URECDAT", index in the header data), into the data list.</summary>
		private bool FetchSamples()
		{
			SBOX_M_SequenzDataList oList = m_itfSequenzDataList as SBOX_M_SequenzDataList;
			if (oList == null)
				return false;
			while (true)
			{
				DeviceManager_DataPackage oSamples = new DeviceManager_DataPackage("RECDAT");
				oSamples.HeaderData_Send = (ushort)m_iSamplesFetched;
				if (!Transfer(oSamples, true))
					return false;
				int iCount = oList.AddSamples(oSamples.Data);
				if (iCount <= 0)
					return iCount == 0;
				m_iSamplesFetched += iCount;
			}
		}
		#endregion
	}

	#region recorded data
	/// <summary>One sample: its time and the picture (PNG) the device took.</summary>
	[Serializable]
	public class SBOX_M_SequenzData : ISequenzData_Image
	{
		private DateTime m_oTime;
		private byte[] m_baPicture;
		[NonSerialized] private Image m_oImage = null;

		public SBOX_M_SequenzData(DateTime oTime, byte[] baPicture)
		{
			m_oTime = oTime;
			m_baPicture = baPicture;
		}

		public DateTime Time { get { return m_oTime; } }
		public byte[] Picture { get { return m_baPicture; } }

		/// <summary>The picture, decoded once; a display takes a copy of its own (NewImage).</summary>
		public Image Image
		{
			get
			{
				lock (this)
				{
					if (m_oImage == null)
						m_oImage = NewImage();
					return m_oImage;
				}
			}
		}

		public Image NewImage() { return Image.FromStream(new MemoryStream(m_baPicture)); }
	}

	/// <summary>
	/// The recorded samples of one device, ordered by time. A saved project names the list's .sbov
	/// file in the project folder, which holds the samples in the layout the device sends them
	/// (count, trigger ticks, then ticks, length and PNG of each sample); a file no list names any
	/// more is deleted when the project is closed (Preferences.DeleteableFileExtensions).
	/// </summary>
	[Serializable]
	public class SBOX_M_SequenzDataList : ArrayList, ISequenzDataList, ISerializable, IDisposable
	{
		public const string c_strFileExtension = ".sbov";
		[NonSerialized] private ISingleSequenz m_itfSingleSequenz = null;
		[NonSerialized] private IDevice m_itfDevice = null;
		private string m_strFileName;
		private DateTime m_oTriggerTime = DateTime.MinValue;
		private bool m_bLoaded = true;			// false from deserializing until the file was read
		private bool m_bFileWritten = false;	// the file holds the samples

		public SBOX_M_SequenzDataList()
		{
			m_strFileName = "SBOX-M " + Guid.NewGuid().ToString("N") + c_strFileExtension;
		}

		protected SBOX_M_SequenzDataList(SerializationInfo oSerInfo, StreamingContext oStrmContext)
		{
			m_strFileName = oSerInfo.GetString("FileName");
			m_bLoaded = m_bFileWritten = false;
		}

		/// <summary>Saving the project writes the samples into the list's file; the project file keeps its name.</summary>
		public void GetObjectData(SerializationInfo oSerInfo, StreamingContext oStrmContext)
		{
			if (m_bLoaded && Count > 0 && !m_bFileWritten && FilePath != null)
			{
				using (BinaryWriter oWriter = new BinaryWriter(File.Create(FilePath)))
					oWriter.Write(Write());
				m_bFileWritten = true;
			}
			oSerInfo.AddValue("FileName", m_strFileName);
		}

		/// <summary>A deserialized list reads its file once its sequence (and so the project folder) is known.</summary>
		public void Initialize(ISingleSequenz itfSingleSequenz, IDevice itfDevice)
		{
			m_itfSingleSequenz = itfSingleSequenz;
			m_itfDevice = itfDevice;
			if (!m_bLoaded && FilePath != null && File.Exists(FilePath))
			{
				AddSamples(File.ReadAllBytes(FilePath));
				m_bLoaded = m_bFileWritten = true;
			}
		}

		private string FilePath
		{
			get
			{
				SingleSequenz oSingleSequenz = m_itfSingleSequenz as SingleSequenz;
				if (oSingleSequenz == null || oSingleSequenz.MultiSequenz == null || oSingleSequenz.ProjectPath.Length == 0)
					return null;
				return oSingleSequenz.ProjectPath + m_strFileName;
			}
		}

		/// <summary>Adds the samples of the device's layout; returns their number, -1 for data it cannot read.</summary>
		internal int AddSamples(byte[] baData)
		{
			try
			{
				BinaryReader oReader = new BinaryReader(new MemoryStream(baData));
				int iCount = oReader.ReadInt32();
				long lTrigger = oReader.ReadInt64();
				ArrayList oaSamples = new ArrayList();
				for (int i = 0; i < iCount; i++)
				{
					DateTime oTime = new DateTime(oReader.ReadInt64());
					oaSamples.Add(new SBOX_M_SequenzData(oTime, oReader.ReadBytes(oReader.ReadInt32())));
				}
				lock (SyncRoot)
				{
					if (lTrigger != 0)
						m_oTriggerTime = new DateTime(lTrigger);
					AddRange(oaSamples);
					m_bFileWritten = false;
				}
				return iCount;
			}
			catch (EndOfStreamException)
			{
				return -1;
			}
		}

		/// <summary>The samples in the device's layout.</summary>
		internal byte[] Write()
		{
			MemoryStream oData = new MemoryStream();
			BinaryWriter oWriter = new BinaryWriter(oData);
			lock (SyncRoot)
			{
				oWriter.Write(Count);
				oWriter.Write(m_oTriggerTime == DateTime.MinValue ? 0L : m_oTriggerTime.Ticks);
				foreach (SBOX_M_SequenzData oSample in this)
				{
					oWriter.Write(oSample.Time.Ticks);
					oWriter.Write(oSample.Picture.Length);
					oWriter.Write(oSample.Picture);
				}
			}
			return oData.ToArray();
		}

		/// <summary>The newest sample, null while there is none.</summary>
		internal SBOX_M_SequenzData Last
		{
			get { lock (SyncRoot) return Count == 0 ? null : (SBOX_M_SequenzData)this[Count - 1]; }
		}

		public override void Clear()
		{
			lock (SyncRoot)
			{
				base.Clear();
				m_oTriggerTime = DateTime.MinValue;
				m_bFileWritten = false;
			}
		}

		public bool SequenzDataListFile_SetUsage(bool bUse, bool bUseTemp) { return true; }
		public DateTime GetMinTime() { lock (SyncRoot) return Count == 0 ? DateTime.MinValue : ((ISequenzData)this[0]).Time; }
		public DateTime GetMaxTime() { lock (SyncRoot) return Count == 0 ? DateTime.MaxValue : ((ISequenzData)this[Count - 1]).Time; }

		/// <summary>The last sample taken at or before the time, null before the first.</summary>
		public object GetSequenzData(DateTime oTime)
		{
			object oFound = null;
			lock (SyncRoot)
				foreach (ISequenzData oData in this)
					if (oData.Time <= oTime)
						oFound = oData;
			return oFound;
		}

		/// <summary>Start and stop time of the recording, one after the other.</summary>
		public ArrayList GetSequenzData_StartTimes_StopTimes()
		{
			return Count == 0 ? new ArrayList() : new ArrayList(new object[] { GetMinTime(), GetMaxTime() });
		}

		/// <summary>The trigger of a Timed recording.</summary>
		public ArrayList GetSequenzData_TriggerTimes()
		{
			return m_oTriggerTime == DateTime.MinValue ? new ArrayList() : new ArrayList(new object[] { m_oTriggerTime });
		}

		/// <summary>The list's file, once it has samples to keep (or names a file it has not read).</summary>
		public StringCollection GetProjectFiles()
		{
			StringCollection oFiles = new StringCollection();
			if ((Count > 0 || !m_bLoaded) && FilePath != null)
				oFiles.Add(FilePath);
			return oFiles;
		}

		public StringCollection GetTempFiles() { return new StringCollection(); }
		public bool BeforeNetworkNameChanged(string strNewNetworkName) { return true; }
		public bool NetworkNameChanged(string strNewNetworkName) { return true; }
		public bool BeforeProjectPathChanged() { return true; }
		public bool ProjectPathChanged(string strNewProjectPath) { return true; }

		/// <summary>A copy (the archived recording) with the same samples and a file of its own.</summary>
		public override object Clone()
		{
			SBOX_M_SequenzDataList oClone = new SBOX_M_SequenzDataList();
			lock (SyncRoot)
			{
				oClone.AddRange(this);
				oClone.m_oTriggerTime = m_oTriggerTime;
			}
			return oClone;
		}

		public void Dispose() { }
	}
	#endregion
}
