/*
 * Holds the plug-in's persisted settings: a list of known devices, the most recent firmware file
 * path, two lists of file extensions, user-information options and GUI column and splitter sizes.
 * The class implements ISerializable by hand: GetObjectData hands off to Serialize, which writes
 * each field under a fixed string key, and the deserialization constructor calls Deserialize,
 * which reads each key back in its own try/catch so that one missing key does not stop the others
 * from loading. Most property setters follow one pattern: compare with the current value and, only
 * on a change, set ModifiedFlag and raise DataChanged, so listeners learn that a save is needed.
 * The extension lists and the device list are handed out as live objects, and changes made through
 * them do not pass through these setters.
 */
using System;
using System.Collections.Specialized;
using System.Runtime.Serialization;

namespace Zallevia.FCT.PlugInImplementation.SBOX_M.Base
{
	/// <summary>
	/// Service which access the preferences(=Options)
	/// Currently stored in the File (*.sbov)
	/// </summary>
	[Serializable()]
	public class Preferences : System.Runtime.Serialization.ISerializable
	{

		/// <summary>
		/// Constructor
		/// </summary>
		public Preferences()
			: base()
		{
			// The device list is created before anything else so that KnownDeviceList and
			// ResetKnownDeviceList never see null on a freshly built instance.
			m_oaKnownDeviceList = new Device_NetworkPropertyList();

			// This replaces the collection made by the field initializer. The six extensions added
			// below are repeated in the fallback branch of Deserialize, so a change to the default
			// set has to be made in both places or new and reloaded instances will differ.
			m_oProtectedFileExtensions = new System.Collections.Specialized.StringCollection();
			
			// Hardcoded Defaults for the .sbov - File type
            m_oProtectedFileExtensions.Add(".sbop");
			m_oProtectedFileExtensions.Add(".doc");
			m_oProtectedFileExtensions.Add(".txt");
			m_oProtectedFileExtensions.Add(".xls");
			m_oProtectedFileExtensions.Add(".avi");
			m_oProtectedFileExtensions.Add(".mpg");

			// Only one deleteable extension is set by default; the same single entry is rebuilt in
			// Deserialize when the key is missing.
			m_oDeleteableFileExtensions = new System.Collections.Specialized.StringCollection();

			// Hardcoded Defaults for the .sbov - File type
			m_oDeleteableFileExtensions.Add(".sbov");
		}

		/// <summary>
		/// Constructor Deserialization
		/// </summary>
		/// <param name="oSerInfo">Information Object per Deserialisation</param>
		/// <param name="oStrmContext">Streaming Context </param>
		public Preferences(System.Runtime.Serialization.SerializationInfo oSerInfo, System.Runtime.Serialization.StreamingContext oStrmContext)
			: base()
		{
			// Field initializers have already run when this body starts, so every field holds its
			// declared default; the objects made here are only kept if Deserialize fails to read
			// the matching key.
			m_oaKnownDeviceList = new Device_NetworkPropertyList();

			// The deleteable list is not created here because its field initializer has already
			// supplied an empty collection, and Deserialize either replaces it or rebuilds it with
			// its default entry.
			m_oProtectedFileExtensions = new System.Collections.Specialized.StringCollection();

			// The bool result of Deserialize is dropped, so a partly loaded stream still yields a
			// usable object; fields whose keys were missing keep either their catch fallback or
			// their initializer value.
			Deserialize(oSerInfo, oStrmContext);
		}


		#region Serialization,Deserialization



		/// <summary>
		/// Serialization
		/// </summary>
		/// <param name="oSerInfo">Information Object per Serialisation</param>
        /// <param name="oStrmContext">Streaming Context </param>		
		public virtual void GetObjectData(SerializationInfo oSerInfo, StreamingContext oStrmContext) 
		{
			// The formatter calls this during serialization; all the work is in Serialize so the
			// key list lives in one place next to Deserialize.
			Serialize(oSerInfo, oStrmContext);
		}

		/// <summary>
		/// Serialization
		/// </summary>
		/// <param name="oSerInfo">Information Object per Serialisation</param>
		/// <param name="oStrmContext">Streaming Context </param>
		protected void Serialize(SerializationInfo oSerInfo, StreamingContext oStrmContext) 
		{
			// Every key written here must match the name read in Deserialize exactly;
			// SerializationInfo looks values up by name, so the write order does not matter but a
			// renamed key will silently fall back to its default on load. The device list is
			// written as an object and serializes itself through its own GetObjectData.
			oSerInfo.AddValue("KnownDeviceList", m_oaKnownDeviceList);
			oSerInfo.AddValue("MostRecentFirmwareFile", m_strMostRecentFirmwareFile);
			oSerInfo.AddValue("ProtectedFileExtensions", m_oProtectedFileExtensions);
			oSerInfo.AddValue("DeleteableFileExtensions", m_oDeleteableFileExtensions);
			// PlugIn-Options

			oSerInfo.AddValue("PlugInOptions.AutoSave", m_bAutoSave);
			// The enum goes in through the object overload, so it is stored boxed with its type
			// and must be read back with GetValue and a cast, as Deserialize does.
			oSerInfo.AddValue("PlugInOptions.UserInformationServiceType", m_eUserInformationServiceType);
			oSerInfo.AddValue("PlugInOptions.UserInformationService_WriteLogFile", m_bUserInformationService_WriteLogFile);
			oSerInfo.AddValue("PlugInOptions.UserInformationService_SendNotificationEMail", m_bUserInformationService_SendNotificationEMail);
			// Address and server are stored as plain strings; no format check is made on either
			// side of the round trip.
			oSerInfo.AddValue("PlugInOptions.UserInformationService_NotificationEMailAddress", m_strUserInformationService_NotificationEMailAddress);
			oSerInfo.AddValue("PlugInOptions.UserInformationService_NotificationEMailServer", m_strUserInformationService_NotificationEMailServer);

			// GUI-Settings

			oSerInfo.AddValue("Device_NetworkCtrl_ColDeviceName_Width",		m_iDevice_NetworkCtrl_ColDeviceName_Width);
			// The GUI widths are plain ints with no range check, so whatever a control last
			// reported, including zero or negative values, is written and later restored as is.
			oSerInfo.AddValue("Device_NetworkCtrl_ColIP_Address_Width",		m_iDevice_NetworkCtrl_ColIP_Address_Width);
			oSerInfo.AddValue("Device_NetworkCtrl_ColStatus_Width",			m_iDevice_NetworkCtrl_ColStatus_Width);
			oSerInfo.AddValue("Device_NetworkCtrl_ColApplicationVersion_Width",m_iDevice_NetworkCtrl_ColApplicationVersion_Width);
			oSerInfo.AddValue("Device_NetworkCtrl_ColApplicationTypeName_Width",m_iDevice_NetworkCtrl_ColApplicationTypeName_Width);
			 
			// The splitter position and the status-panel width are stored in the same way as the
			// column widths, so they follow the same round trip.
			oSerInfo.AddValue("Record_ManagerCtrl_m_oSplitter_Left",			m_iRecord_ManagerCtrl_m_oSplitter_Left);
			oSerInfo.AddValue("Record_ManagerCtrl_PnlStatusList_Width",		m_iRecord_ManagerCtrl_PnlStatusList_Width);
			oSerInfo.AddValue("Record_ManagerCtrl_ColDeviceName_Width",		m_iRecord_ManagerCtrl_ColDeviceName_Width);
			oSerInfo.AddValue("Record_ManagerCtrl_ColRecMode_Width",			m_iRecord_ManagerCtrl_ColRecMode_Width);
			oSerInfo.AddValue("Record_ManagerCtrl_ColRecStatus_Width",			m_iRecord_ManagerCtrl_ColRecStatus_Width);
			
			// These four archive-view widths are the last values written; ModifiedFlag is not part
			// of the stream.
			oSerInfo.AddValue("Record_ArchiveCtrl_ColRecordName_Width",		m_iRecord_ArchiveCtrl_ColRecordName_Width);
			oSerInfo.AddValue("Record_ArchiveCtrl_ColStart_Width",				m_iRecord_ArchiveCtrl_ColStart_Width);
			oSerInfo.AddValue("Record_ArchiveCtrl_ColStop_Width",				m_iRecord_ArchiveCtrl_ColStop_Width);
			oSerInfo.AddValue("Record_ArchiveCtrl_ColRemarks_Width",			m_iRecord_ArchiveCtrl_ColRemarks_Width);

		}

		/// <summary>
		/// Deserialization
		/// </summary>
		/// <param name="oSerInfo">Information Object per Deserialisation</param>
		/// <param name="oStrmContext">Streaming Context </param>
		protected bool Deserialize(SerializationInfo oSerInfo, StreamingContext oStrmContext)
		{
			// Starts true and is cleared by any catch; one missing key is enough to make the
			// method report false.
			bool bAllOK = true;
			
			// Each read sits in its own try so that a stream from a build lacking some keys still
			// loads the keys it has. Note the fallback here is an empty string, while a newly
			// constructed instance starts with the field default "C:\\".
			try { m_strMostRecentFirmwareFile					= oSerInfo.GetString("MostRecentFirmwareFile"); }										catch(System.Runtime.Serialization.SerializationException exc){ exc.ToString();  m_strMostRecentFirmwareFile = "";	bAllOK = false; }
			// When the key is missing the collection is rebuilt with the same six defaults as the
			// parameterless constructor, so an older stream ends up with the standard protected
			// extensions rather than an empty list.
			try { m_oProtectedFileExtensions					= (StringCollection)oSerInfo.GetValue("ProtectedFileExtensions", typeof(StringCollection)); }		catch(System.Runtime.Serialization.SerializationException exc){ exc.ToString(); m_oProtectedFileExtensions = new StringCollection();
																																												m_oProtectedFileExtensions.Add(".sbop");
																																												m_oProtectedFileExtensions.Add(".doc");
																																												m_oProtectedFileExtensions.Add(".txt");
																																												m_oProtectedFileExtensions.Add(".xls");
																																												m_oProtectedFileExtensions.Add(".avi");
																																												m_oProtectedFileExtensions.Add(".mpg");
																																													bAllOK = false; }
			// Same fallback scheme as above with the single default deleteable extension.
			try { m_oDeleteableFileExtensions					= (StringCollection)oSerInfo.GetValue("DeleteableFileExtensions", typeof(StringCollection)); }		catch(System.Runtime.Serialization.SerializationException exc){ exc.ToString(); m_oDeleteableFileExtensions = new StringCollection();
																																												m_oDeleteableFileExtensions.Add(".sbov");
																																													bAllOK = false; }
			// A successful read builds the list through Device_NetworkPropertyList's own
			// deserialization constructor; on failure an empty list is used so KnownDeviceList is
			// never null.
			try { m_oaKnownDeviceList							= (Device_NetworkPropertyList)oSerInfo.GetValue("KnownDeviceList", typeof(Device_NetworkPropertyList)); }catch(System.Runtime.Serialization.SerializationException exc){ exc.ToString(); m_oaKnownDeviceList = new Device_NetworkPropertyList();  bAllOK = false; }

			// The fallback true matches the field initializer, so a missing key and a new instance
			// agree.
			try { m_bAutoSave									= oSerInfo.GetBoolean("PlugInOptions.AutoSave"); }									catch(System.Runtime.Serialization.SerializationException exc){ exc.ToString(); m_bAutoSave = true; bAllOK = false; } 
			// The stored boxed enum is cast back here; a missing key falls back to Off, the same
			// as the field default.
			try { m_eUserInformationServiceType					= (Zallevia.FCT.PlugInImplementation.SBOX_M.Base.Interfaces.eUserInformationServiceType)oSerInfo.GetValue("PlugInOptions.UserInformationServiceType", typeof(Zallevia.FCT.PlugInImplementation.SBOX_M.Base.Interfaces.eUserInformationServiceType)); }	catch(System.Runtime.Serialization.SerializationException exc){ exc.ToString(); m_eUserInformationServiceType = Zallevia.FCT.PlugInImplementation.SBOX_M.Base.Interfaces.eUserInformationServiceType.Off; bAllOK = false; }	
			try { m_bUserInformationService_WriteLogFile		= oSerInfo.GetBoolean("PlugInOptions.UserInformationService_WriteLogFile"); }		catch(System.Runtime.Serialization.SerializationException exc){ exc.ToString(); m_bUserInformationService_WriteLogFile = false; bAllOK = false; } 
			try { m_bUserInformationService_SendNotificationEMail = oSerInfo.GetBoolean("PlugInOptions.UserInformationService_SendNotificationEMail"); }	catch(System.Runtime.Serialization.SerializationException exc){ exc.ToString(); m_bUserInformationService_SendNotificationEMail = false; bAllOK = false; } 
			try { m_strUserInformationService_NotificationEMailAddress = oSerInfo.GetString("PlugInOptions.UserInformationService_NotificationEMailAddress"); }catch(System.Runtime.Serialization.SerializationException exc){ exc.ToString(); m_strUserInformationService_NotificationEMailAddress = ""; bAllOK = false; } 
			try { m_strUserInformationService_NotificationEMailServer = oSerInfo.GetString("PlugInOptions.UserInformationService_NotificationEMailServer"); }	catch(System.Runtime.Serialization.SerializationException exc){ exc.ToString(); m_strUserInformationService_NotificationEMailServer = "127.0.0.1"; bAllOK = false; } 

			// GUI-Settings

			try { m_iDevice_NetworkCtrl_ColDeviceName_Width						= oSerInfo.GetInt32("Device_NetworkCtrl_ColDeviceName_Width"); }					catch(System.Runtime.Serialization.SerializationException exc){ exc.ToString(); bAllOK = false; }
			// The width catches assign nothing, so a missing key leaves the field-initializer
			// value in place; for example a stream without this key leaves the IP address column
			// at 120.
			try { m_iDevice_NetworkCtrl_ColIP_Address_Width						= oSerInfo.GetInt32("Device_NetworkCtrl_ColIP_Address_Width"); }					catch(System.Runtime.Serialization.SerializationException exc){ exc.ToString(); bAllOK = false; }
			try { m_iDevice_NetworkCtrl_ColStatus_Width							= oSerInfo.GetInt32("Device_NetworkCtrl_ColStatus_Width"); }						catch(System.Runtime.Serialization.SerializationException exc){ exc.ToString(); bAllOK = false; }
			try { m_iDevice_NetworkCtrl_ColApplicationVersion_Width				= oSerInfo.GetInt32("Device_NetworkCtrl_ColApplicationVersion_Width"); }			catch(System.Runtime.Serialization.SerializationException exc){ exc.ToString(); bAllOK = false; }
			try { m_iDevice_NetworkCtrl_ColApplicationTypeName_Width			= oSerInfo.GetInt32("Device_NetworkCtrl_ColApplicationTypeName_Width"); }			catch(System.Runtime.Serialization.SerializationException exc){ exc.ToString(); bAllOK = false; }

			// Same rule for the record-manager sizes: without the splitter key the value stays
			// 500, and without the status panel key it stays 510.
			try { m_iRecord_ManagerCtrl_m_oSplitter_Left						= oSerInfo.GetInt32("Record_ManagerCtrl_m_oSplitter_Left"); }						catch(System.Runtime.Serialization.SerializationException exc){ exc.ToString(); bAllOK = false; }
			try { m_iRecord_ManagerCtrl_PnlStatusList_Width						= oSerInfo.GetInt32("Record_ManagerCtrl_PnlStatusList_Width"); }					catch(System.Runtime.Serialization.SerializationException exc){ exc.ToString(); bAllOK = false; }
			try { m_iRecord_ManagerCtrl_ColDeviceName_Width						= oSerInfo.GetInt32("Record_ManagerCtrl_ColDeviceName_Width"); }					catch(System.Runtime.Serialization.SerializationException exc){ exc.ToString(); bAllOK = false; }
			try { m_iRecord_ManagerCtrl_ColRecMode_Width						= oSerInfo.GetInt32("Record_ManagerCtrl_ColRecMode_Width"); }						catch(System.Runtime.Serialization.SerializationException exc){ exc.ToString(); bAllOK = false; }
			try { m_iRecord_ManagerCtrl_ColRecStatus_Width						= oSerInfo.GetInt32("Record_ManagerCtrl_ColRecStatus_Width"); }					catch(System.Runtime.Serialization.SerializationException exc){ exc.ToString(); bAllOK = false; }

			// Same rule for the archive view: a missing key leaves 160 for the record name column
			// and 120 for the other three.
			try { m_iRecord_ArchiveCtrl_ColRecordName_Width						= oSerInfo.GetInt32("Record_ArchiveCtrl_ColRecordName_Width"); }					catch(System.Runtime.Serialization.SerializationException exc){ exc.ToString(); bAllOK = false; }
			try { m_iRecord_ArchiveCtrl_ColStart_Width							= oSerInfo.GetInt32("Record_ArchiveCtrl_ColStart_Width"); }						catch(System.Runtime.Serialization.SerializationException exc){ exc.ToString(); bAllOK = false; }
			try { m_iRecord_ArchiveCtrl_ColStop_Width							= oSerInfo.GetInt32("Record_ArchiveCtrl_ColStop_Width"); }							catch(System.Runtime.Serialization.SerializationException exc){ exc.ToString(); bAllOK = false; }
			try { m_iRecord_ArchiveCtrl_ColRemarks_Width						= oSerInfo.GetInt32("Record_ArchiveCtrl_ColRemarks_Width"); }						catch(System.Runtime.Serialization.SerializationException exc){ exc.ToString(); bAllOK = false; }


			// Only reports whether every key was present; the fields are fully populated either
			// way, by the read value or by a fallback.
			return bAllOK;
		}

		#endregion
		
		
		#region Properties

		/// <summary>
		/// Set to true by the change-detecting setters and by ResetKnownDeviceList; nothing in this
		/// class clears it, so the code that saves the preferences has to reset it through this
		/// setter. It is not serialized, so a deserialized instance starts with false.
		/// </summary>
		public bool ModifiedFlag
		{
			get	{ return m_bModifiedFlag; }
			set	{	m_bModifiedFlag = value; 	}
		}
		 

		/// <summary>
		/// Raised after a setting has been changed and ModifiedFlag set; the event arguments are
		/// always null, so handlers must not use them.
		/// </summary>
		public event EventHandler DataChanged;
		/// <summary>
		/// Called by each change-detecting setter and by ResetKnownDeviceList after the new value
		/// has been stored, so handlers read the updated state.
		/// </summary>
		protected void DataChanged_Raise()
		{
			if (DataChanged != null)
				{	DataChanged(this, null); }
		}

		
		/// <summary>
		/// Reset known Device List
		/// </summary>
		public void ResetKnownDeviceList()
		{
			// Clear on the device list raises that list's own ListContentChanged first;
			// DataChanged follows below, so a listener on both sees two notifications. The flag
			// and event are set even when the list was already empty.
			m_oaKnownDeviceList.Clear();
			m_bModifiedFlag = true;
			DataChanged_Raise();
		}
		
		/// <summary>
		/// Known Device List
		/// </summary>
		public Device_NetworkPropertyList KnownDeviceList
		{
			// Returns the live list, not a copy; adding or removing devices through it does not
			// set ModifiedFlag or raise DataChanged here.
			get	{ return m_oaKnownDeviceList; }
		}
		
		/// <summary>
		/// Most recent Firmware File including Path
		/// </summary>
		public string MostRecentFirmwareFile
		{
			get	 { return m_strMostRecentFirmwareFile ; }
			set	 
			{	
				// String != compares by value, so assigning an equal string held in a different
				// instance is treated as no change and raises nothing.
				if (m_strMostRecentFirmwareFile != value)
				{
					m_bModifiedFlag = true;
					m_strMostRecentFirmwareFile = value;
					DataChanged_Raise();
				}
			}
		}


		/// <summary>
		/// Store the File Extensions which are accepted as a valid target for Sizing Results. These "Extensions" are encapsulate in a StringCollection and may be changed via the IPreferences-Interface
		/// </summary>
		public System.Collections.Specialized.StringCollection ProtectedFileExtensions
		{
			// Returns the live collection; edits made through it bypass ModifiedFlag and
			// DataChanged, so callers that change it must mark the preferences modified themselves
			// if a save is wanted.
			get { return m_oProtectedFileExtensions; }
		}

		/// <summary>
		/// Store the deleteable File Extensions which may be deleted via the Archiving-Dialog (after they are already stored in an Archive .sba)
		/// </summary>
		public System.Collections.Specialized.StringCollection DeleteableFileExtensions
		{
			// Also the live collection, with the same rule as ProtectedFileExtensions.
			get { return m_oDeleteableFileExtensions; }
		}

		/// <summary>
		/// Get or Set the Automatic Save
		/// </summary>
		public bool AutoSave
		{
			get	{ return m_bAutoSave; }
			// Compare first, then set the flag, store and raise, so handlers of DataChanged see
			// both the new value and ModifiedFlag already true; assigning the current value does
			// nothing.
			set	{ if (m_bAutoSave != value) {	m_bModifiedFlag = true;	m_bAutoSave = value;	DataChanged_Raise(); } }
		}
		/// <summary>
		/// Get or Set the User Information Servicetype
		/// </summary>
		public Zallevia.FCT.PlugInImplementation.SBOX_M.Base.Interfaces.eUserInformationServiceType UserInformationServiceType
		{
			get	{ return m_eUserInformationServiceType; }
			// Enum values compare by their underlying value, so re-assigning the same member
			// raises no event.
			set	{ if (m_eUserInformationServiceType != value) {  m_bModifiedFlag = true; m_eUserInformationServiceType = value; DataChanged_Raise(); } }
		}
		/// <summary>
		/// Get or Set if the User Information Service should write a Logfile
		/// </summary>
		public bool UserInformationService_WriteLogFile
		{
			get	{ return m_bUserInformationService_WriteLogFile; }
			// Same pattern as AutoSave: only a real change flips ModifiedFlag and notifies.
			set	{ if (m_bUserInformationService_WriteLogFile != value) {  m_bModifiedFlag = true; m_bUserInformationService_WriteLogFile = value; DataChanged_Raise(); } }
		}
		/// <summary>
		/// Get or Set if the User Information Service should send a Notification E-Mail
		/// </summary>
		public bool UserInformationService_SendNotificationEMail
		{
			get	{ return m_bUserInformationService_SendNotificationEMail; }
			// Same pattern; no check is made here that an address or server is set when this is
			// switched on.
			set	{ if (m_bUserInformationService_SendNotificationEMail != value) {  m_bModifiedFlag = true; m_bUserInformationService_SendNotificationEMail = value; DataChanged_Raise(); } }
		}
		/// <summary>
		/// Get or Set the User Information Service EMail address
		/// </summary>
		public string UserInformationService_NotificationEMailAddress
		{
			get	{ return m_strUserInformationService_NotificationEMailAddress; }
			// Same pattern; an empty string is accepted and stored like any other value.
			set	{ if (m_strUserInformationService_NotificationEMailAddress != value) {  m_bModifiedFlag = true; m_strUserInformationService_NotificationEMailAddress = value; DataChanged_Raise(); } }
		}
		/// <summary>
		/// Get or Set the User Information Service EMail server
		/// </summary>
		public string UserInformationService_NotificationEMailServer
		{
			get	{ return m_strUserInformationService_NotificationEMailServer; }
			// Same pattern; the value is kept as given with no validation.
			set	{ if (m_strUserInformationService_NotificationEMailServer != value) {  m_bModifiedFlag = true; m_strUserInformationService_NotificationEMailServer = value; DataChanged_Raise(); } }
		}

		/// <summary>
		/// User Interface Representation
		/// </summary>
		public int Device_NetworkCtrl_ColDeviceName_Width
		{
			get	{ return m_iDevice_NetworkCtrl_ColDeviceName_Width; }
			// Width setters accept any int; for example setting 200 when the value is already 200
			// changes nothing, while 210 sets the flag and raises DataChanged.
			set	{ if (m_iDevice_NetworkCtrl_ColDeviceName_Width != value) { m_bModifiedFlag = true; 	m_iDevice_NetworkCtrl_ColDeviceName_Width = value;	DataChanged_Raise(); } }
		}
		/// <summary>
		/// User Interface Representation
		/// </summary>
		public int Device_NetworkCtrl_ColIP_Address_Width
		{
			get	{ return m_iDevice_NetworkCtrl_ColIP_Address_Width; }
			// Same change-detecting pattern as the other width setters.
			set	{ if (m_iDevice_NetworkCtrl_ColIP_Address_Width != value) { m_bModifiedFlag = true; 	m_iDevice_NetworkCtrl_ColIP_Address_Width = value;	DataChanged_Raise(); } }
		}
		/// <summary>
		/// User Interface Representation
		/// </summary>
		public int Device_NetworkCtrl_ColStatus_Width
		{
			get	{ return m_iDevice_NetworkCtrl_ColStatus_Width; }
			set	{ if (m_iDevice_NetworkCtrl_ColStatus_Width != value) { m_bModifiedFlag = true; 	m_iDevice_NetworkCtrl_ColStatus_Width = value;	DataChanged_Raise(); } }
		}
		/// <summary>
		/// User Interface Representation
		/// </summary>
		public int Device_NetworkCtrl_ColApplicationVersion_Width
		{
			get	{ return m_iDevice_NetworkCtrl_ColApplicationVersion_Width; }
			set	{ if (m_iDevice_NetworkCtrl_ColApplicationVersion_Width != value) { m_bModifiedFlag = true; 	m_iDevice_NetworkCtrl_ColApplicationVersion_Width = value;	DataChanged_Raise(); } }
		}
		/// <summary>
		/// User Interface Representation
		/// </summary>
		public int Device_NetworkCtrl_ColApplicationTypeName_Width
		{
			get	{ return m_iDevice_NetworkCtrl_ColApplicationTypeName_Width; }
			set	{ if (m_iDevice_NetworkCtrl_ColApplicationTypeName_Width != value) { m_bModifiedFlag = true; 	m_iDevice_NetworkCtrl_ColApplicationTypeName_Width = value;	DataChanged_Raise(); } }
		}






		/// <summary>
		/// User Interface Representation
		/// </summary>
		public int Record_ManagerCtrl_m_oSplitter_Left
		{
			get	{ return m_iRecord_ManagerCtrl_m_oSplitter_Left; }
			// Same pattern for the splitter position; any int is accepted.
			set	{ if (m_iRecord_ManagerCtrl_m_oSplitter_Left != value) { m_bModifiedFlag = true; 	m_iRecord_ManagerCtrl_m_oSplitter_Left = value;	DataChanged_Raise(); } }
		}
		/// <summary>
		/// User Interface Representation
		/// </summary>
		public int Record_ManagerCtrl_PnlStatusList_Width
		{
			get	{ return m_iRecord_ManagerCtrl_PnlStatusList_Width; }
			// Unlike the other width setters, this one only stores the value: ModifiedFlag and
			// DataChanged are untouched, so a change here on its own does not mark the preferences
			// as needing a save.
			set	{ m_iRecord_ManagerCtrl_PnlStatusList_Width = value; }
		}
		/// <summary>
		/// User Interface Representation
		/// </summary>
		public int Record_ManagerCtrl_ColDeviceName_Width
		{
			get	{ return m_iRecord_ManagerCtrl_ColDeviceName_Width; }
			// Same change-detecting pattern as the other width setters.
			set	{ if (m_iRecord_ManagerCtrl_ColDeviceName_Width != value) { m_bModifiedFlag = true; 	m_iRecord_ManagerCtrl_ColDeviceName_Width = value;	DataChanged_Raise(); } }
		}
		/// <summary>
		/// User Interface Representation
		/// </summary>
		public int Record_ManagerCtrl_ColRecMode_Width
		{
			get	{ return m_iRecord_ManagerCtrl_ColRecMode_Width; }
			set	{ if (m_iRecord_ManagerCtrl_ColRecMode_Width != value) { m_bModifiedFlag = true; 	m_iRecord_ManagerCtrl_ColRecMode_Width = value;	DataChanged_Raise(); } }
		}
		/// <summary>
		/// User Interface Representation
		/// </summary>
		public int Record_ManagerCtrl_ColRecStatus_Width
		{
			get	{ return m_iRecord_ManagerCtrl_ColRecStatus_Width; }
			set	{ if (m_iRecord_ManagerCtrl_ColRecStatus_Width != value) { m_bModifiedFlag = true; 	m_iRecord_ManagerCtrl_ColRecStatus_Width = value;	DataChanged_Raise(); } }
		}






		/// <summary>
		/// User Interface Representation
		/// </summary>
		public int Record_ArchiveCtrl_ColRecordName_Width
		{
			get	{ return m_iRecord_ArchiveCtrl_ColRecordName_Width; }
			// Same pattern for the archive view; any int is accepted.
			set	{ if (m_iRecord_ArchiveCtrl_ColRecordName_Width != value) { m_bModifiedFlag = true; 	m_iRecord_ArchiveCtrl_ColRecordName_Width = value;	DataChanged_Raise(); } }
		}
		/// <summary>
		/// User Interface Representation
		/// </summary>
		public int Record_ArchiveCtrl_ColStart_Width
		{
			get	{ return m_iRecord_ArchiveCtrl_ColStart_Width; }
			set	{ if (m_iRecord_ArchiveCtrl_ColStart_Width != value) { m_bModifiedFlag = true; 	m_iRecord_ArchiveCtrl_ColStart_Width = value;	DataChanged_Raise(); } }
		}
		/// <summary>
		/// User Interface Representation
		/// </summary>
		public int Record_ArchiveCtrl_ColStop_Width
		{
			get	{ return m_iRecord_ArchiveCtrl_ColStop_Width; }
			set	{ if (m_iRecord_ArchiveCtrl_ColStop_Width != value) { m_bModifiedFlag = true; 	m_iRecord_ArchiveCtrl_ColStop_Width = value;	DataChanged_Raise(); } }
		}
		/// <summary>
		/// User Interface Representation
		/// </summary>
		public int Record_ArchiveCtrl_ColRemarks_Width
		{
			get	{ return m_iRecord_ArchiveCtrl_ColRemarks_Width; }
			// Last of the width setters; same compare, flag, store and raise order.
			set	{ if (m_iRecord_ArchiveCtrl_ColRemarks_Width != value) { m_bModifiedFlag = true; 	m_iRecord_ArchiveCtrl_ColRemarks_Width = value;	DataChanged_Raise(); } }
		}


        #endregion


		#region private Fields

		/// <summary>
		///  Indicator for modification of fields (in that case a Save is required)
		/// </summary>
		private bool							m_bModifiedFlag = false;

		/// <summary>
		///  A List of used Devices
		/// </summary>
		private Device_NetworkPropertyList			m_oaKnownDeviceList;
		/// <summary>
		///  Last used Firmware File including Path
		/// </summary>
        private string m_strMostRecentFirmwareFile = "C:\\";

        /// <summary>
        /// Protected File Extensions
        /// </summary>
		private System.Collections.Specialized.StringCollection m_oProtectedFileExtensions = new System.Collections.Specialized.StringCollection();
		/// <summary>
		/// Deleteable File Extensions
		/// </summary>
		private System.Collections.Specialized.StringCollection m_oDeleteableFileExtensions = new System.Collections.Specialized.StringCollection();

		/// <summary>
		/// Default true, matching the fallback used in Deserialize when the AutoSave key is
		/// missing.
		/// </summary>
		private bool m_bAutoSave = true;

		/// <summary>
		/// Starts as Off, which is also the fallback Deserialize uses for a missing key.
		/// </summary>
		private Zallevia.FCT.PlugInImplementation.SBOX_M.Base.Interfaces.eUserInformationServiceType m_eUserInformationServiceType = Zallevia.FCT.PlugInImplementation.SBOX_M.Base.Interfaces.eUserInformationServiceType.Off;
		private bool m_bUserInformationService_WriteLogFile = false;
		private bool m_bUserInformationService_SendNotificationEMail = false;
		private string m_strUserInformationService_NotificationEMailAddress = "";
		private string m_strUserInformationService_NotificationEMailServer = "";


        /// <summary>
        /// Column width in String Representation
        /// </summary>
		private int m_iDevice_NetworkCtrl_ColDeviceName_Width = 200;
		/// <summary>
		/// Column width in String Representation
		/// </summary>
		private int m_iDevice_NetworkCtrl_ColIP_Address_Width = 120;
		/// <summary>
		/// Column width in String Representation
		/// </summary>
		private int m_iDevice_NetworkCtrl_ColStatus_Width = 50;
		/// <summary>
		/// Column width in String Representation
		/// </summary>
		private int m_iDevice_NetworkCtrl_ColApplicationVersion_Width = 100;
		/// <summary>
		/// Column width in String Representation
		/// </summary>
		private int m_iDevice_NetworkCtrl_ColApplicationTypeName_Width = 100;

		/// <summary>
		/// Column width in String Representation
		/// </summary>
		private int m_iRecord_ManagerCtrl_m_oSplitter_Left = 500;
		/// <summary>
		/// Column width in String Representation
		/// </summary>
		private int m_iRecord_ManagerCtrl_PnlStatusList_Width = 510;
		/// <summary>
		/// Column width in String Representation
		/// </summary>
		private int m_iRecord_ManagerCtrl_ColDeviceName_Width = 200;
		/// <summary>
		/// Column width in String Representation
		/// </summary>
		private int m_iRecord_ManagerCtrl_ColRecMode_Width = 100;
		/// <summary>
		/// Column width in String Representation
		/// </summary>
		private int m_iRecord_ManagerCtrl_ColRecStatus_Width = 200;

		/// <summary>
		/// Column width in String Representation
		/// </summary>
		private int m_iRecord_ArchiveCtrl_ColRecordName_Width = 160;
		/// <summary>
		/// Column width in String Representation
		/// </summary>
		private int m_iRecord_ArchiveCtrl_ColStart_Width = 120;
		/// <summary>
		/// Column width in String Representation
		/// </summary>
		private int m_iRecord_ArchiveCtrl_ColStop_Width = 120;
		/// <summary>
		/// Column width in String Representation
		/// </summary>
		private int m_iRecord_ArchiveCtrl_ColRemarks_Width = 120;




		#endregion
		
	}

}
