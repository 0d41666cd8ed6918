using System;
using System.Diagnostics;
using System.Runtime.Serialization;

using Zallevia.FCT.PlugInImplementation.SBOX_M.Base.Interfaces;

using SerializationException = System.Runtime.Serialization.SerializationException;

namespace Zallevia.FCT.PlugInImplementation.SBOX_M.Base
{
	/// <summary>
	/// Construction, deserialization and initialization of a MultiSequenz: one network of devices
	/// (the active network of the plug-in or one recording of the archive) with its device manager,
	/// its single sequences and the settings of its player page.
	/// </summary>
	public partial class MultiSequenz
	{
		#region Construction

		/// <summary>
		/// Creates an empty network: a new device manager and an empty single sequence list, both
		/// linked to this object, no recording, an unset player window.
		/// </summary>
		public MultiSequenz(IDevicePlugInModule_SBOX_M itfPlugInModule)
		{
			if (itfPlugInModule == null)
				throw new System.ArgumentNullException("IDevicePlugInModule_SBOX_M itfPlugInModule"
					, "MultiSequenz(): Contructor was called with null reference");

			SetDefaults();

			m_itfPlugInModule = itfPlugInModule;

			m_oDeviceManager = new DeviceManager(this);
			m_oaSingleSequenzList = new SingleSequenzList(this);

			AddEventHandlers();
		}

		/// <summary>
		/// Constructor for Clone(): takes over the (cloned) single sequence list and device
		/// manager and links them, and every single sequence with its device, to this object, so
		/// the copy can be used at once (ReactivateMultiSequenz uses it without Initialize). A null
		/// list or manager is replaced by an empty one.
		/// </summary>
		public MultiSequenz(IDevicePlugInModule_SBOX_M itfPlugInModule
			, SingleSequenzList oaSingleSequenzList, DeviceManager oDeviceManager)
		{
			if (itfPlugInModule == null)
				throw new System.ArgumentNullException("IDevicePlugInModule_SBOX_M itfPlugInModule"
					, "MultiSequenz(): Contructor was called with null reference");

			SetDefaults();

			m_itfPlugInModule = itfPlugInModule;

			m_oDeviceManager = oDeviceManager;
			m_oaSingleSequenzList = oaSingleSequenzList;

			// the device manager first: SingleSequenz.Initialize hands it to the devices
			LinkMembers();

			AddEventHandlers();
		}

		/// <summary>
		/// Deserialization constructor. The plug-in module is not stored; device manager and single
		/// sequences stay unlinked until Initialize is called.
		/// </summary>
		protected MultiSequenz(SerializationInfo oSerInfo, StreamingContext oStrmContext)
		{
			SetDefaults();

			// deserialize MultiSequenz data
			Deserialize(oSerInfo, oStrmContext);
		}

		/// <summary>
		/// Sets every member to its start value.
		/// </summary>
		private void SetDefaults()
		{
			m_bIsDisposed = false;

			m_itfPlugInModule = null;

			m_strMultiSequenzName = "";
			m_strMultiSequenzRemark = "";

			m_oDeviceManager = null;
			m_oaSingleSequenzList = null;
			m_oSingleSequenzList_UsedForEvents = null;

			m_oPlay_ManagerCtrl = null;

			m_iPlay_SelectedSingleSequenzIndex = -1;		// nothing selected

			m_oPlay_StartTime = DateTime.MinValue;
			m_oPlay_StopTime = DateTime.MinValue;
			m_oPlay_MarkerTime = DateTime.MinValue;
			m_oPlay_CurrentTime = DateTime.MinValue;

			m_oPlay_SpeedShift_TimeSpan = TimeSpan.Zero;

			m_bIsRecordingFlag = false;
			m_bModifiedFlag = false;
		}

		#endregion Construction

		#region Deserializing

		/// <summary>
		/// Reads the entries that Serialize writes. Each entry is read on its own: a missing or
		/// unreadable one keeps its start value and makes the result false.
		/// </summary>
		protected bool Deserialize(SerializationInfo oSerInfo, StreamingContext oStrmContext)
		{
			bool bResult = true;

			try
			{
				m_strMultiSequenzName = oSerInfo.GetString("MultiSequenzName");
				if (m_strMultiSequenzName == null)
					m_strMultiSequenzName = "";
			}
			catch (SerializationException)
			{
				m_strMultiSequenzName = "";
				bResult = false;
			}

			try
			{
				m_strMultiSequenzRemark = oSerInfo.GetString("MultiSequenzRemark");
				if (m_strMultiSequenzRemark == null)
					m_strMultiSequenzRemark = "";
			}
			catch (SerializationException)
			{
				m_strMultiSequenzRemark = "";
				bResult = false;
			}

			// Device manager and list may not be completely deserialized yet: only the references
			// are kept here, Initialize links them.
			try
			{
				m_oDeviceManager = (DeviceManager)oSerInfo.GetValue("DeviceManager", typeof(DeviceManager));
			}
			catch (SerializationException)
			{
				m_oDeviceManager = null;
				bResult = false;
			}

			try
			{
				m_oaSingleSequenzList = (SingleSequenzList)oSerInfo.GetValue("SingleSequenzList", typeof(SingleSequenzList));
			}
			catch (SerializationException)
			{
				m_oaSingleSequenzList = null;
				bResult = false;
			}

			try
			{
				m_iPlay_SelectedSingleSequenzIndex = oSerInfo.GetInt32("Play_SelectedSingleSequenzIndex");
			}
			catch (SerializationException)
			{
				m_iPlay_SelectedSingleSequenzIndex = -1;
				bResult = false;
			}

			try
			{
				m_oPlay_StartTime = oSerInfo.GetDateTime("Play_StartTime");
			}
			catch (SerializationException)
			{
				m_oPlay_StartTime = DateTime.MinValue;
				bResult = false;
			}

			try
			{
				m_oPlay_StopTime = oSerInfo.GetDateTime("Play_StopTime");
			}
			catch (SerializationException)
			{
				m_oPlay_StopTime = DateTime.MinValue;
				bResult = false;
			}

			try
			{
				m_oPlay_MarkerTime = oSerInfo.GetDateTime("Play_MarkerTime");
			}
			catch (SerializationException)
			{
				m_oPlay_MarkerTime = DateTime.MinValue;
				bResult = false;
			}

			try
			{
				m_oPlay_CurrentTime = oSerInfo.GetDateTime("Play_CurrentTime");
			}
			catch (SerializationException)
			{
				m_oPlay_CurrentTime = DateTime.MinValue;
				bResult = false;
			}

			try
			{
				m_oPlay_SpeedShift_TimeSpan = (TimeSpan)oSerInfo.GetValue("Play_SpeedShift_TimeSpan", typeof(TimeSpan));
			}
			catch (SerializationException)
			{
				m_oPlay_SpeedShift_TimeSpan = TimeSpan.Zero;
				bResult = false;
			}

			return bResult;
		}

		#endregion Deserializing

		#region Initialization

		/// <summary>
		/// Connects the MultiSequenz to the plug-in module after deserialization or cloning: links
		/// the device manager and the single sequences (and through them the devices) to this
		/// object and hooks the list events.
		/// bActiveMultiSequenz is true for the plug-in's active network (the devices that go
		/// online and record), false for a recording of the archive. A recording is played back,
		/// so for it the player window (start, stop, marker, current time, time step) is brought
		/// into the range of its recorded data.
		/// Calling it again does not link the single sequences a second time.
		/// </summary>
		public void Initialize(IDevicePlugInModule_SBOX_M itfPlugInModule, bool bActiveMultiSequenz)
		{
			if (itfPlugInModule == null)
				throw new System.ArgumentNullException("IDevicePlugInModule_SBOX_M itfPlugInModule"
					, "MultiSequenz(): Initialize was called with null reference");

			m_itfPlugInModule = itfPlugInModule;

			LinkMembers();

			AddEventHandlers();

			// a loaded or copied network is not recording
			m_bIsRecordingFlag = false;

			if (!bActiveMultiSequenz)
				Play_ValidateTimes();
		}

		/// <summary>
		/// Creates missing members and links device manager and single sequence list to this
		/// object. The single sequences are initialized only if their list does not belong to this
		/// object yet (deserialized or cloned list): SingleSequenz.Initialize registers its events
		/// on every call.
		/// </summary>
		private void LinkMembers()
		{
			if (m_oDeviceManager == null)
				m_oDeviceManager = new DeviceManager(this);
			else
				m_oDeviceManager.Initialize(this);

			if (m_oaSingleSequenzList == null)
				m_oaSingleSequenzList = new SingleSequenzList(this);
			else if (m_oaSingleSequenzList.MultiSequenz != this)
				m_oaSingleSequenzList.Initialize(this);
		}

		/// <summary>
		/// Brings the player window into the range of the recorded data. The fields are set
		/// directly: the values are derived from the data, so they do not mark the object modified
		/// and raise no DataChanged. Without recorded data nothing is changed.
		/// </summary>
		private void Play_ValidateTimes()
		{
			DateTime oMinTime;
			DateTime oMaxTime;
			try
			{
				oMinTime = GetRecordData_MinTime();
				oMaxTime = GetRecordData_MaxTime();
			}
			catch (Exception exp)
			{
				// e.g. a sequence whose device plug-in could not create its data list
				Trace.WriteLine("MultiSequenz.Initialize: " + exp.Message);
				return;
			}

			if (oMinTime == DateTime.MinValue || oMaxTime == DateTime.MaxValue || oMinTime > oMaxTime)
				return;		// keine Daten vorhanden

			if (m_oPlay_StartTime < oMinTime || m_oPlay_StartTime > oMaxTime)
				m_oPlay_StartTime = oMinTime;

			if (m_oPlay_StopTime > oMaxTime || m_oPlay_StopTime < m_oPlay_StartTime)
				m_oPlay_StopTime = oMaxTime;

			if (m_oPlay_MarkerTime < oMinTime || m_oPlay_MarkerTime > oMaxTime)
				m_oPlay_MarkerTime = m_oPlay_StartTime;

			if (m_oPlay_CurrentTime < m_oPlay_StartTime || m_oPlay_CurrentTime > m_oPlay_StopTime)
				m_oPlay_CurrentTime = m_oPlay_StartTime;

			// same rule as for a new archive entry: the window in 50 steps
			if (m_oPlay_SpeedShift_TimeSpan <= TimeSpan.Zero)
				m_oPlay_SpeedShift_TimeSpan = new TimeSpan((m_oPlay_StopTime - m_oPlay_StartTime).Ticks / 50);
		}

		#endregion Initialization

		#region Event handling

		/// <summary>
		/// The list whose ListContentChanged is hooked, kept so the handler can be taken off the
		/// same instance.
		/// </summary>
		[NonSerialized]
		private SingleSequenzList m_oSingleSequenzList_UsedForEvents;

		/// <summary>
		/// Handlers are removed first, so repeated calls never subscribe twice.
		/// </summary>
		private void AddEventHandlers()
		{
			RemoveEventHandlers();

			if (m_oaSingleSequenzList != null)
			{
				m_oSingleSequenzList_UsedForEvents = m_oaSingleSequenzList;
				m_oSingleSequenzList_UsedForEvents.ListContentChanged += new EventHandler(OnSingleSequenzListChanged);
			}
		}

		private void RemoveEventHandlers()
		{
			if (m_oSingleSequenzList_UsedForEvents != null)
			{
				m_oSingleSequenzList_UsedForEvents.ListContentChanged -= new EventHandler(OnSingleSequenzListChanged);
				m_oSingleSequenzList_UsedForEvents = null;
			}
		}

		/// <summary>
		/// A device was added to or removed from the network: the MultiSequenz data changed.
		/// </summary>
		private void OnSingleSequenzListChanged(object sender, EventArgs e)
		{
			// Dispose empties the list; that is no change of the data
			if (m_bIsDisposed)
				return;

			m_bModifiedFlag = true;

			DataChanged_Raise();
		}

		#endregion Event handling
	}
}
