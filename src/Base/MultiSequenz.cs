/*
 * Holds a named group of single sequences, each possibly bound to a device, together with a device
 * manager, and fans recording commands (initialize, start, download, abort) out to those devices
 * while keeping a recording flag. It also keeps a playback window of start, stop, marker and
 * current time, clamped against the earliest and latest recorded data found across all sequences.
 * It can step to the previous or next recorded time. Most setters change state only when the value
 * differs; each such change sets the modified flag and raises DataChanged. Serialization writes
 * the name, remark, manager, list and play values under fixed keys, and Clone copies them into a
 * new instance.
 */
using System;
using System.Diagnostics;
using System.Net;
using System.Runtime.Serialization;
using System.Windows.Forms;
using Zallevia.FCT.PlugInImplementation.SBOX_M.Interfaces;

namespace Zallevia.FCT.PlugInImplementation.SBOX_M.Base
{
	[Serializable]
	public partial class MultiSequenz : ISerializable, ICloneable
	{
		#region Disposing

		/// <summary>
		/// Set by the first Dispose call so later calls, including the one from the finalizer,
		/// return at once.
		/// </summary>
		protected bool m_bIsDisposed;

		/// <summary>
		/// Runs Dispose first, so the list and device manager are released while the references are
		/// still set, and only then drops them.
		/// </summary>
		~MultiSequenz()
		{
			Dispose();

			m_oDeviceManager = null;
			m_oaSingleSequenzList = null;
			m_itfPlugInModule = null;
		}

		public bool IsDisposed { get { return m_bIsDisposed; } }

		public void Dispose()
		{
			if (m_bIsDisposed)
				return;

			m_bIsDisposed = true;

			// clear and dispose single sequenz list
			if (m_oaSingleSequenzList != null)
			{
				// The entries are removed before the list itself is disposed; the device manager
				// is disposed after the list.
				m_oaSingleSequenzList.Clear();
				m_oaSingleSequenzList.Dispose();
			}

			if (m_oDeviceManager != null)
				m_oDeviceManager.Dispose();
		}

		#endregion Disposing

		#region Serializing

		/// <summary>
		/// Virtual so a derived type can add values; the base fields are written by Serialize.
		/// </summary>
		public virtual void GetObjectData(SerializationInfo oSerInfo, StreamingContext oStrmContext) 
		{
			Serialize(oSerInfo, oStrmContext);
		}

		/// <summary>
		/// Writes nine values; Play_ManagerCtrl is not among them.
		/// </summary>
		protected void Serialize(SerializationInfo oSerInfo, StreamingContext oStrmContext)
		{
			oSerInfo.AddValue("MultiSequenzName", m_strMultiSequenzName);
			oSerInfo.AddValue("MultiSequenzRemark", m_strMultiSequenzRemark);

			oSerInfo.AddValue("DeviceManager", m_oDeviceManager);

			oSerInfo.AddValue("SingleSequenzList", m_oaSingleSequenzList);

			oSerInfo.AddValue("Play_SelectedSingleSequenzIndex", m_iPlay_SelectedSingleSequenzIndex);

			oSerInfo.AddValue("Play_StartTime", m_oPlay_StartTime);
			oSerInfo.AddValue("Play_StopTime", m_oPlay_StopTime);
			oSerInfo.AddValue("Play_MarkerTime", m_oPlay_MarkerTime);
			oSerInfo.AddValue("Play_CurrentTime", m_oPlay_CurrentTime);

			oSerInfo.AddValue("Play_SpeedShift_TimeSpan", m_oPlay_SpeedShift_TimeSpan);

			// Side effect of serializing: the object no longer holds the manager control, so a
			// caller that still needs it must assign Play_ManagerCtrl again.
			m_oPlay_ManagerCtrl = null;
		}

		#endregion Serializing

		private Interfaces.IDevicePlugInModule_SBOX_M m_itfPlugInModule;
		public Interfaces.IDevicePlugInModule_SBOX_M PlugInModule { get { return m_itfPlugInModule; } }

		public event EventHandler DataChanged;

		/// <summary>
		/// Handlers receive null as the event arguments and must not read from them.
		/// </summary>
		protected void DataChanged_Raise()
		{
			if (DataChanged != null)
				DataChanged(this, null);
		}

		private string m_strMultiSequenzName;
		public string MultiSequenzName
		{
			get { return m_strMultiSequenzName; }
			set
			{
				// Sets the modified flag before raising DataChanged, so handlers already see
				// ModifiedFlag as true.
				if (m_strMultiSequenzName != value)
				{
					m_bModifiedFlag = true;

					m_strMultiSequenzName = value;

					DataChanged_Raise();
				}
			}
		}
		private string m_strMultiSequenzRemark;
		public string MultiSequenzRemark
		{
			get { return m_strMultiSequenzRemark; }
			set
			{
				if (m_strMultiSequenzRemark != value)
				{
					m_bModifiedFlag = true;

					m_strMultiSequenzRemark = value;

					DataChanged_Raise();
				}
			}
		}

		private SingleSequenzList m_oaSingleSequenzList;
		public SingleSequenzList SingleSequenzList { get { return m_oaSingleSequenzList; } }

		private DeviceManager m_oDeviceManager;
		public DeviceManager DeviceManager { get { return m_oDeviceManager; } }

		private Control m_oPlay_ManagerCtrl;
		public Control Play_ManagerCtrl
		{
			get { return m_oPlay_ManagerCtrl; }
			set { m_oPlay_ManagerCtrl = value; }
		}

		/// <summary>
		/// Forwards the frame time through DisplayRecordData_Raise, which also stores it as the
		/// current play time; the result is true in every case.
		/// </summary>
		public bool PlayRecord(DateTime oFrameTime, DateTime oReferenceTime)
		{
			DisplayRecordData_Raise(this, new DisplayDataEventArgs(oFrameTime, oReferenceTime));

			return true;		// all right
		}

		public event DisplayData DisplayRecordData;
		/// <summary>
		/// Storing the frame time sets the modified flag but raises no DataChanged; the event is
		/// still fired when e is null, with the time left unchanged.
		/// </summary>
		protected void DisplayRecordData_Raise(Object sender, DisplayDataEventArgs e)
		{				
			if (e != null)
			{
				if (m_oPlay_CurrentTime != e.FrameTime)
				{
					m_bModifiedFlag = true;

					m_oPlay_CurrentTime = e.FrameTime;
				}
			}

			if (DisplayRecordData != null)
				DisplayRecordData(sender, e);
		}

		public event DisplayData DisplayLiveData;
		/// <summary>
		/// Unlike the record variant, live data leaves the current play time untouched.
		/// </summary>
		protected void DisplayLiveData_Raise(Object sender, DisplayDataEventArgs e)
		{
			if (DisplayLiveData != null)
				DisplayLiveData(sender, e);
		}

		private DateTime m_oPlay_CurrentTime;
		public DateTime Play_CurrentTime { get { return m_oPlay_CurrentTime; } }

		private DateTime m_oPlay_StartTime;
		public DateTime Play_StartTime
		{
			get { return m_oPlay_StartTime; }
			set
			{
				// Only the lower bound is enforced. With data from 10:00 to 10:05, setting 9:58
				// stores 10:00, while 10:09 is kept even though it lies past the data or the stop
				// time. With no data the bound is DateTime.MinValue, so any value passes.
				DateTime oTime = GetRecordData_MinTime();		// Min. Grenzen bestimmen
				if (value < oTime)
				{	// value ist kleiner Min-Grenze
					if (m_oPlay_StartTime != oTime)
					{
						m_bModifiedFlag = true;

						m_oPlay_StartTime = oTime;			// dann auf Min-Grenze setzen

						DataChanged_Raise();
					}
				}
				else 
				{
					if (m_oPlay_StartTime != value)
					{
						m_bModifiedFlag = true;

						m_oPlay_StartTime = value;

						DataChanged_Raise();
					}
				}
			}
		}
		private DateTime m_oPlay_StopTime;
		public DateTime Play_StopTime
		{
			get { return m_oPlay_StopTime; }
			set
			{
				// Only the upper bound is enforced; with no recorded data the bound is
				// DateTime.MaxValue and any value is accepted.
				DateTime oTime = GetRecordData_MaxTime();	// Max. Grenzen bestimmen
				if (value > oTime)
				{	// value ist größer Max-Grenze
					if (m_oPlay_StopTime != oTime)
					{
						m_bModifiedFlag = true;

						m_oPlay_StopTime = oTime;			// dann auf Max-Grenze setzen

						DataChanged_Raise();
					}
				}
				else 
				{
					if (m_oPlay_StopTime != value)
					{
						m_bModifiedFlag = true;

						m_oPlay_StopTime = value;

						DataChanged_Raise();
					}
				}
			}
		}
		private DateTime m_oPlay_MarkerTime;
		public DateTime Play_MarkerTime
		{
			get { return m_oPlay_MarkerTime; }
			set
			{
				// Clamped on both sides. With data from 10:00 to 10:05, 9:58 becomes 10:00 and
				// 10:07 becomes 10:05. The change check compares the clamped value.
				DateTime oTime = GetRecordData_MinTime();		// Min. Grenzen bestimmen
				if (value < oTime)
					value = oTime;

				oTime = GetRecordData_MaxTime();			// Max. Grenzen bestimmen
				if (value > oTime)
					value = oTime;

				if (m_oPlay_MarkerTime != value)
				{
					m_bModifiedFlag = true;

					m_oPlay_MarkerTime = value;

					DataChanged_Raise();
				}
			}
		}

		private TimeSpan m_oPlay_SpeedShift_TimeSpan;
		public TimeSpan Play_SpeedShift_TimeSpan
		{
			get { return m_oPlay_SpeedShift_TimeSpan; }
			set
			{
				if (m_oPlay_SpeedShift_TimeSpan != value)
				{
					m_bModifiedFlag = true;

					m_oPlay_SpeedShift_TimeSpan = value;

					DataChanged_Raise();
				}
			}
		}

		private int m_iPlay_SelectedSingleSequenzIndex;
		public int Play_SelectedSingleSequenzIndex
		{
			// With no list the result is -1 without touching the field. If the list has shrunk
			// below the stored index, the field itself is reset to -1, with no modified flag and
			// no event.
			get
			{
				if (m_oaSingleSequenzList == null)
					return -1;		// not exist
				if (m_iPlay_SelectedSingleSequenzIndex >= m_oaSingleSequenzList.Count)
					m_iPlay_SelectedSingleSequenzIndex = -1;
				return m_iPlay_SelectedSingleSequenzIndex;
			}
			// Any value below 0 or at or past the list's Count is turned into -1; with three
			// entries, 3 and -5 both store -1.
			set
			{
				// unselect for error
				if (value < 0 || value >= m_oaSingleSequenzList.Count)
					value = -1;

				if (m_iPlay_SelectedSingleSequenzIndex != value)
				{
					m_bModifiedFlag = true;

					m_iPlay_SelectedSingleSequenzIndex = value;

					DataChanged_Raise();
				}
			}
		}

		// RecordingState Behandlung

		protected bool m_bIsRecordingFlag;
		/// <summary>
		/// Raises RecordingStateChanged with null arguments only on an actual change; the modified
		/// flag is not touched.
		/// </summary>
		public void SetRecordingFlag(bool bIsRecording)
		{
			if (m_bIsRecordingFlag != bIsRecording)
			{
				m_bIsRecordingFlag = bIsRecording;

				OnRecordingStateChanged(this, null);
			}
		}
		public bool IsMultiSequenzRecording { get { return m_bIsRecordingFlag; } }

		public event EventHandler RecordingStateChanged;
		protected void OnRecordingStateChanged(Object sender, EventArgs e)
		{
			if (RecordingStateChanged != null)
				RecordingStateChanged(sender, e);
		}

		/// <summary>
		/// Sets the recording flag and erases the data of every sequence before any device is
		/// contacted, so old data is gone even if initialization then fails.
		/// </summary>
		public bool InitializeRecord(eDevice_RecordMode eRecordMode)
		{
			if (m_oaSingleSequenzList == null)
				return false;

			SetRecordingFlag(true);

			// Clear all records
			foreach (SingleSequenz oItem in m_oaSingleSequenzList)
			{
				oItem.SequenzDataList.Clear();
			}

			// new IPAddress(0) is 0.0.0.0. It stays in use when the first entry has no device, or
			// when the cast or IPAddress.Parse throws; the exception message goes to the trace.
			// The same address is passed to every device.
			IPAddress oAnybodyIPAddress = new IPAddress(0);
			if (m_oaSingleSequenzList.Count > 0)
			{
				try
				{
					SingleSequenz oSingleSequenz = m_oaSingleSequenzList[0];
					if (oSingleSequenz.Device != null)
						oAnybodyIPAddress = IPAddress.Parse(((IDevice_NetworkProperties)oSingleSequenz.Device).DeviceNetwork_Address);
				}
				catch (Exception exp)
				{
					Trace.WriteLine("InitializeRecord: " + exp.Message);
				}
			}

			bool bOK = true;
			foreach (SingleSequenz oSingleSequenz in m_oaSingleSequenzList)
			{
				if (oSingleSequenz.Device != null)
				{
					// After the first failure, later devices are skipped; the loop still runs to
					// the end.
					if (bOK)
					{
						try
						{
							if (!oSingleSequenz.Device.InitializeRecord(eRecordMode, oAnybodyIPAddress))
								bOK = false;
						}
						catch (Exception)
						{
							bOK = false;
						}
					}
				}
			}

			if (!bOK)
			{
				// The abort goes to every device, including those skipped above, and clears the
				// recording flag.
				AbortRecord();
				return false;
			}

			return true;
		}

		/// <summary>
		/// Follows the same pattern as InitializeRecord: devices in list order, skipped after the
		/// first failure, then a full abort. No data is cleared here.
		/// </summary>
		public bool StartRecord(eDevice_RecordMode eRecordMode)
		{
			if (m_oaSingleSequenzList == null)
				return false;

			SetRecordingFlag(true);

			bool bOK = true;
			foreach (SingleSequenz oSingleSequenz in m_oaSingleSequenzList)
			{
				if (oSingleSequenz.Device != null)
				{
					if (bOK)
					{
						try
						{
							if (!oSingleSequenz.Device.StartRecord(eRecordMode))
								bOK = false;
						}
						catch
						{
							bOK = false;
						}
					}
				}
			}

			if (!bOK)
			{
				AbortRecord();
				return false;
			}

			return true;
		}

		/// <summary>
		/// Only clears the flag and raises RecordingStateChanged; no device is contacted.
		/// </summary>
		public bool StopRecord()
		{
			SetRecordingFlag(false);

			return true;
		}

		/// <summary>
		/// Downloads from each device in order, skipping the rest after the first failure. Unlike
		/// start and initialize, a failure does not trigger an abort.
		/// </summary>
		public bool DownloadRecord()
		{
			if (m_oaSingleSequenzList == null)
				return false;

			bool bOK = true;
			foreach (SingleSequenz oSingleSequenz in m_oaSingleSequenzList)
			{
				if (oSingleSequenz.Device != null)
				{
					if (bOK)
					{
						try
						{
							if (!oSingleSequenz.Device.RecordDownloadData())
								bOK = false;
						}
						catch
						{
							bOK = false;
						}
					}
				}
			}

			// The recording flag is cleared even after a failed download.
			SetRecordingFlag(false);

			return bOK;
		}

		/// <summary>
		/// The flag is cleared first, so RecordingStateChanged fires before the devices are
		/// contacted. Every device is asked to abort even after an earlier one failed, and the
		/// result is false if any failed.
		/// </summary>
		public bool AbortRecord()
		{
			if (m_oaSingleSequenzList == null)
				return false;

			SetRecordingFlag(false);

			bool bOK = true;
			foreach (SingleSequenz oSingleSequenz in m_oaSingleSequenzList)
			{
				if (oSingleSequenz.Device != null)
				{
					try
					{
						if (!oSingleSequenz.Device.AbortRecord())
							bOK = false;
					}
					catch
					{
						bOK = false;
					}
				}
			}

			return bOK;
		}

		/// <summary>
		/// Takes the smallest GetMinTime over all sequences. A sequence answering DateTime.MinValue
		/// counts as empty and is skipped. For sequences starting at 10:02, at 10:00 and one empty
		/// one, the result is 10:00.
		/// </summary>
		public DateTime GetRecordData_MinTime()
		{
			if (m_oaSingleSequenzList == null)
				return DateTime.MinValue;

			DateTime oMinTime = DateTime.MaxValue;
			DateTime oNewTime = oMinTime;
			int iCount = m_oaSingleSequenzList.Count;
			for (int i = 0; i < iCount; i++)
			{
				SingleSequenz oItem = m_oaSingleSequenzList[i];

				if (oItem != null)
				{
					oNewTime = oItem.SequenzDataList.GetMinTime();
					if (oNewTime != DateTime.MinValue)
					{
						if (oNewTime < oMinTime)
							oMinTime = oNewTime;
					}
					else
						Trace.WriteLine("GetMinTime: Sequenz hat keine Einträge");
				}
			}

			// MaxValue still in place means no sequence had data, which is reported as
			// DateTime.MinValue, the same as a missing list.
			if (oMinTime == DateTime.MaxValue)
				return DateTime.MinValue;
			return oMinTime;
		}

		/// <summary>
		/// Mirror of GetRecordData_MinTime: an empty sequence answers DateTime.MaxValue and is
		/// skipped. With no data at all the result is DateTime.MaxValue, which lets Play_StopTime
		/// accept any value.
		/// </summary>
		public DateTime GetRecordData_MaxTime()
		{
			if (m_oaSingleSequenzList == null)
				return DateTime.MaxValue;

			DateTime oMaxTime = DateTime.MinValue;
			DateTime oNewTime = oMaxTime;
			int iCount = m_oaSingleSequenzList.Count;
			for (int i = 0; i < iCount; i++)
			{
				SingleSequenz oItem = m_oaSingleSequenzList[i];

				if (oItem != null)
				{
					oNewTime = oItem.SequenzDataList.GetMaxTime();
					if (oNewTime != DateTime.MaxValue)
					{
						if (oNewTime > oMaxTime)
							oMaxTime = oNewTime;
					}
					else
						Trace.WriteLine("GetMaxTime: Sequenz hat keine Einträge");
				}
			}

			if (oMaxTime == DateTime.MinValue)
				return DateTime.MaxValue;
			return oMaxTime;
		}

		/// <summary>
		/// Finds the latest recorded time strictly before oTimeFrom across all non-empty sequences.
		/// For each one, the entry returned for oTimeFrom is checked, and failing that the entry
		/// one index before it. When no entry is returned, the sequence's min and max times are
		/// checked as candidates instead.
		/// </summary>
		public DateTime GetRecordData_PreviousExistingTime(DateTime oTimeFrom)
		{
			if (m_oaSingleSequenzList == null)
				return DateTime.MinValue;

			DateTime oPreviousTime = DateTime.MinValue;
			int iCount = m_oaSingleSequenzList.Count;
			for (int i = 0; i < iCount; i++)
			{
				SingleSequenz oItem = m_oaSingleSequenzList[i];
				if (oItem != null)
				{
					if (oItem.SequenzDataList != null)
					{
						if (oItem.SequenzDataList.Count > 0)
						{
							ISequenzData oISequenzData = oItem.SequenzDataList.GetSequenzData(oTimeFrom) as ISequenzData;
							if (oISequenzData != null)
							{
								// If the entry returned for 10:02 carries 10:02 itself, it is not
								// earlier, so the preceding entry, say 10:01, is tried; only that
								// single step back is checked.
								if (oISequenzData.Time > oPreviousTime && oISequenzData.Time < oTimeFrom)
									oPreviousTime = oISequenzData.Time;
								else
								{
									// versuche eine Position tiefer/früher/kleiner
									int iOI = 0;
									// If the entry is not found, IndexOf gives -1, the decrement
									// makes -2, and the range check skips the step back.
									iOI = oItem.SequenzDataList.IndexOf(oISequenzData);
									--iOI;
									if (iOI >= 0 && iOI < oItem.SequenzDataList.Count)
									{
										oISequenzData = oItem.SequenzDataList[iOI] as ISequenzData;
										if (oISequenzData != null)
										{
											if (oISequenzData.Time > oPreviousTime && oISequenzData.Time < oTimeFrom)
												oPreviousTime = oISequenzData.Time;
										}
									}
								}
							}
							else
							{
								// min/max time
								DateTime oMinTime = oItem.SequenzDataList.GetMinTime();
								if (oMinTime > oPreviousTime && oMinTime < oTimeFrom)
									oPreviousTime = oMinTime;
								DateTime oMaxTime = oItem.SequenzDataList.GetMaxTime();
								if (oMaxTime > oPreviousTime && oMaxTime < oTimeFrom)
									oPreviousTime = oMaxTime;
							}
						}
					}
				}
			}

			// No earlier time found anywhere; oTimeFrom itself is returned, so a caller sees the
			// same time back.
			if (oPreviousTime == DateTime.MinValue)
				return oTimeFrom;
			return oPreviousTime;
		}

		/// <summary>
		/// Mirror of the previous-time search. oPreviousTime holds the earliest candidate strictly
		/// after oTimeFrom, starting from DateTime.MaxValue. If nothing later exists, oTimeFrom is
		/// returned.
		/// </summary>
		public DateTime GetRecordData_NextExistingTime(DateTime oTimeFrom)
		{
			if (m_oaSingleSequenzList == null)
				return DateTime.MaxValue;

			DateTime oPreviousTime = DateTime.MaxValue;
			int iCount = m_oaSingleSequenzList.Count;
			for (int i = 0; i < iCount; i++)
			{
				SingleSequenz oItem = m_oaSingleSequenzList[i];
				if (oItem != null)
				{
					if (oItem.SequenzDataList != null)
					{
						if (oItem.SequenzDataList.Count > 0)
						{
							ISequenzData oISequenzData = oItem.SequenzDataList.GetSequenzData(oTimeFrom) as ISequenzData;
							if (oISequenzData != null)
							{
								if (oISequenzData.Time < oPreviousTime && oISequenzData.Time > oTimeFrom)
									oPreviousTime = oISequenzData.Time;
								else
								{
									// versuche eine Position höher/später/größer
									int iOI = 0;
									iOI = oItem.SequenzDataList.IndexOf(oISequenzData);
									// Here an IndexOf result of -1 becomes 0, so an entry not
									// found in the list leads to checking the first entry.
									++iOI;
									if (iOI >= 0 && iOI < oItem.SequenzDataList.Count)
									{
										oISequenzData = oItem.SequenzDataList[iOI] as ISequenzData;
										if (oISequenzData != null)
										{
											if (oISequenzData.Time < oPreviousTime && oISequenzData.Time > oTimeFrom)
												oPreviousTime = oISequenzData.Time;
										}
									}
								}
							}
							else
							{
								// min/max time
								DateTime oMinTime = oItem.SequenzDataList.GetMinTime();
								if (oMinTime < oPreviousTime && oMinTime > oTimeFrom)
									oPreviousTime = oMinTime;
								DateTime oMaxTime = oItem.SequenzDataList.GetMaxTime();
								if (oMaxTime < oPreviousTime && oMaxTime > oTimeFrom)
									oPreviousTime = oMaxTime;
							}
						}
					}
				}
			}

			if (oPreviousTime == DateTime.MaxValue)
				return oTimeFrom;
			return oPreviousTime;
		}

		/// <summary>
		/// Walks the list from last to first. For each sequence it asks the device manager to close
		/// the device, ignoring any exception, then disposes the sequence. With no device manager,
		/// no entry is closed or disposed. The disposed sequences stay in the list.
		/// </summary>
		public void CloseMultiSequenz()
		{
			if (m_oaSingleSequenzList == null)
				return;
			SingleSequenz oSingleSequenz = null;
			for (int i = m_oaSingleSequenzList.Count - 1; i >= 0; i--)
			{
				oSingleSequenz = m_oaSingleSequenzList[i];
				if (oSingleSequenz != null)
				{
					if (m_oDeviceManager != null)
					{
						try
						{			// mal kann der nicht geschlossen werden
							m_oDeviceManager.CloseDevice(oSingleSequenz.Device);
						}
						catch
						{
						}
						oSingleSequenz.Dispose();
						oSingleSequenz = null;
					}
				}
			}
		}

		/// <summary>
		/// Same walk as CloseMultiSequenz, but the device manager deletes each device instead of
		/// closing it.
		/// </summary>
		public void DeleteMultiSequenz()
		{
			if (m_oaSingleSequenzList == null)
				return;
			SingleSequenz oSingleSequenz = null;
			for (int i = m_oaSingleSequenzList.Count - 1; i >= 0; i--)
			{
				oSingleSequenz = m_oaSingleSequenzList[i];
				if (oSingleSequenz != null)
				{
					if (m_oDeviceManager != null)
					{
						try
						{			// mal kann der nicht gelöscht werden
							m_oDeviceManager.DeleteDevice(oSingleSequenz.Device);
						}
						catch
						{
						}
						oSingleSequenz.Dispose();
						oSingleSequenz = null;
					}
				}
			}
		}

		#region ICloneable Members

		/// <summary>
		/// Forwards to the overload with true.
		/// </summary>
		public object Clone()
		{
			return Clone(true);
		}

		/// <summary>
		/// Shares the same plug-in module reference but hands the new instance clones of the list
		/// and the device manager. Values are copied through the public setters, so start, stop and
		/// marker are clamped against the cloned list's data and the index is checked against its
		/// Count. The current play time is not copied, and the control is left empty.
		/// </summary>
		public object Clone(bool bIncludeRecordData)
		{
			MultiSequenz oMultiSequenz = new MultiSequenz(PlugInModule,
        (SingleSequenzList)m_oaSingleSequenzList.Clone(), (DeviceManager)m_oDeviceManager.Clone());

			oMultiSequenz.MultiSequenzName    = MultiSequenzName;
      oMultiSequenz.MultiSequenzRemark  = MultiSequenzRemark;

			oMultiSequenz.Play_SelectedSingleSequenzIndex = Play_SelectedSingleSequenzIndex;
			oMultiSequenz.Play_StartTime      = Play_StartTime;
			oMultiSequenz.Play_StopTime       = Play_StopTime;
			oMultiSequenz.Play_MarkerTime     = Play_MarkerTime;
			oMultiSequenz.Play_SpeedShift_TimeSpan = Play_SpeedShift_TimeSpan;

			oMultiSequenz.Play_ManagerCtrl = null;

			return oMultiSequenz;
		}

		#endregion ICloneable Members


		private bool m_bModifiedFlag;
		/// <summary>
		/// just a helper
		/// </summary>
		public bool ModifiedFlag
		{
			// Once the list reports a change, the own flag latches to true, so clearing only the
			// list's flag later does not reset this one.
			get
			{
				bool bModified = false;
				if (m_oaSingleSequenzList != null)
					if (m_oaSingleSequenzList.ModifiedFlag)
						bModified = true;
				if (bModified)
					m_bModifiedFlag = true;
				return m_bModifiedFlag;
			}
			set
			{
				// Setting also pushes the value down to the list, so assigning false clears both
				// flags.
				m_bModifiedFlag = value;
				if (m_oaSingleSequenzList != null)
					m_oaSingleSequenzList.ModifiedFlag = value;
			}
		}

		/// <summary>
		/// Every sequence is notified even after one fails; the result is true when the list is
		/// missing or all succeed. The three methods below follow the same pattern.
		/// </summary>
		public bool BeforeNetworkNameChanged(string strName)
		{
			bool bSucc = true;
			if (m_oaSingleSequenzList == null)
				return bSucc;

			SingleSequenz oSingleSequenz = null;
			for (int i = 0; i < m_oaSingleSequenzList.Count; i++)
			{
				oSingleSequenz = m_oaSingleSequenzList[i];
				if (oSingleSequenz != null)
					if (!oSingleSequenz.SequenzDataList.BeforeNetworkNameChanged(strName))
						bSucc = false;
			}

			return bSucc;
		}

		public bool NetworkNameChanged(string strName)
		{
			bool bSucc = true;
			if (m_oaSingleSequenzList == null)
				return bSucc;

			SingleSequenz oSingleSequenz = null;
			for (int i = 0; i < m_oaSingleSequenzList.Count; i++)
			{
				oSingleSequenz = m_oaSingleSequenzList[i];
				if (oSingleSequenz != null)
					if (!oSingleSequenz.SequenzDataList.NetworkNameChanged(strName))
						bSucc = false;
			}

			return bSucc;
		}

		public bool BeforeProjectPathChanged(string strName)
		{
			bool bSucc = true;
			if (m_oaSingleSequenzList == null)
				return bSucc;

			SingleSequenz oSingleSequenz = null;
			for (int i = 0; i < m_oaSingleSequenzList.Count; i++)
			{
				oSingleSequenz = m_oaSingleSequenzList[i];
				// Each sequence's data list is notified here without the name argument.
				if (oSingleSequenz != null)
					if (!oSingleSequenz.SequenzDataList.BeforeProjectPathChanged())
						bSucc = false;
			}

			return bSucc;
		}

		public bool ProjectPathChanged(string strName)
		{
			bool bSucc = true;
			if (m_oaSingleSequenzList == null)
				return bSucc;

			SingleSequenz oSingleSequenz = null;
			for (int i = 0; i < m_oaSingleSequenzList.Count; i++)
			{
				oSingleSequenz = m_oaSingleSequenzList[i];
				if (oSingleSequenz != null)
					if (!oSingleSequenz.SequenzDataList.ProjectPathChanged(strName))
						bSucc = false;
			}

			return bSucc;
		}

	}
}
