using System;

namespace Zallevia.FCT.PlugInImplementation.SBOX_M.Interfaces
{
	public enum ENetworkAddressingModes
	{
		DHCP = 0,
		Static = 1,
	}

	/// <summary>
	/// When a file of a file package is transferred.
	/// </summary>
	public enum ENUM_FILETRANFSERFLAG
	{
		le_FileFlag_Always = 0,
		le_FileFlag_NotExists = 1,
		le_FileFlag_NewerInDevice = 2,
		le_FileFlag_Force = 3,
	}

	/// <summary>
	/// What is done with a transferred file.
	/// </summary>
	public enum ENUM_FILETRANFSEROPERATION
	{
		file_operation_none = 0,
		file_operation_extract = 1,
		file_operation_skipextract = 2,
		file_operation_startorextract = 3,
	}

	public enum eDevice_CommunicatorStatus
	{
		Idle,
		IsConnected,
		IsNotConnected,
	}

	public enum eDeviceCommand
	{
		Request_All,
		Request_ProjectDirectory,
	}

	public enum eDevice_RecordMode
	{
		Inactive,
		Immediate,
		Timed,
		Live,
		LiveRecord,
	}

	/// <summary>
	/// Record status of a device, in the order a recording runs through; below Inactive is unknown.
	/// </summary>
	public enum eDevice_RecordStatus
	{
		Inactive = 0,
		Initializing,
		Initialized,
		RecordStart,
		Wait_VariableLoad,
		Sample,
		Recorded,
		Stop,
		Finished,
		DataReady,
		RecordReady,
	}

	public enum eDevice_DeviceStatus
	{
		Standby,
		Idle_Recording_Inactiv,
	}

	public enum eDeviceManager_NetworkState
	{
		NoDevicesInNetwork,
		Online,
		Offline,
		InProgress,
		Error,
		Error_Online_Offline_Mix,
		State_Unknown,
	}

	public enum eSynchronisationType
	{
		NoLock,
		SyncedByThisDeviceManager,
		Synchonisation,
		noedialognoMessageBox,
	}
}
