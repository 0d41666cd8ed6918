using System;
using System.Collections;
using System.Collections.Specialized;
using System.Windows.Forms;

namespace Zallevia.FCT.PlugInImplementation.SBOX_M.Interfaces
{
	/// <summary>
	/// Network properties of a device, as the discovery reports them and the project stores them.
	/// </summary>
	public interface IDevice_NetworkProperties
	{
		int NetworkType { get; }
		string DeviceUniqueID { get; }
		string DeviceNetwork_MAC_Address { get; }
		int DeviceNetwork_AddressSettings { get; set; }
		string DeviceNetwork_Address { get; set; }
		int DeviceNetwork_DataPort { get; set; }
		int DeviceNetwork_MessagePort { get; set; }
		string DeviceNetwork_Mask { get; set; }
		string DeviceNetwork_Gateway { get; set; }
		string DeviceNetwork_Search_Address { get; }
		int DeviceNetwork_Search_Port { get; }
		int DeviceNetwork_Search_TTL { get; set; }
		bool UseProxy { get; }
		int TimeOut { get; }
		bool IsDeviceConnectable();
		string CompanyDefinedName { get; }
		string HardwareVersion { get; }
		uint ApplicationTypeID { get; }
		string ApplicationTypeName { get; }
		uint ApplicationVersion { get; }
		string GetApplicationVersion();
		uint RequiredExecutingAssemblyVersion { get; }
		ulong NetworkID { get; }
		string NetworkName { get; }
		bool SetNetworkName(string strNetworkName, ulong ulNetworkID);
		string DeviceName { get; }
		bool SetDeviceName(string strDeviceName);
		event DeviceEventHandler DeviceNameChanged;
		object Tag { get; }
		bool IsSame(IDevice_NetworkProperties itfNetworkProperties);
		string GetDisplayName();
		string GetDisplayAddress();
	}

	/// <summary>
	/// A device as its device plug-in presents it to the configurator.
	/// </summary>
	public interface IDevice : IDevice_NetworkProperties
	{
		bool DeviceOnline { get; }
		bool CheckConnection();
		bool SetDeviceOnline(byte[] baPassword, eSynchronisationType eSyncType, IProgressCallback itfProgressCallback, long lSteps);
		bool SetDeviceOffline(IProgressCallback itfProgressCallback, long lSteps);
		bool DisConnect(IProgressCallback itfProgressCallback, long lSteps);
		bool OpenDevicePlugIn(byte[] baPassword, IProgressCallback itfProgressCallback, long lSteps);
		bool CloseDevicePlugIn(IProgressCallback itfProgressCallback, long lSteps);
		event DeviceEventHandler DeviceCommunicationError;
		event DeviceStatusEventHandler DeviceStatusChanged;
		IDevice_Communicator Device_Communicator { get; }
		bool ChangeDeviceName();

		eDevice_DeviceStatus DeviceStatus { get; }
		int DeviceStatus_ErrorCode { get; }
		string DeviceStatus_GetString(eDevice_DeviceStatus eStatus);
		string DeviceStatus_ErrorCode_GetString(int iErrorCode);
		eDevice_RecordMode RecordMode { get; }
		string RecordMode_GetString(eDevice_RecordMode eMode);
		eDevice_RecordStatus RecordStatus { get; }
		string RecordStatus_GetString(eDevice_RecordStatus eStatus);

		bool InitializeRecord(eDevice_RecordMode eMode, System.Net.IPAddress oAddress);
		bool StartRecord(eDevice_RecordMode eMode);
		bool AbortRecord();
		bool RecordDownloadData();
		bool IsRecord_Initialized();
		bool IsRecord_Recorded();
		bool IsRecord_Stopped();
		bool IsRecord_DataStatusReceived();
		bool IsRecordDownloadData_Ready();

		Control GetNewPropertyCtrl();
		Control GetNewLiveCtrl();
		Control GetNewRecordCtrl();
		Control GetNewPlayCtrl();
		Control GetNewExportCtrl();

		void InitializeDevice(ISingleSequenz itfSingleSequenz, ISequenzDataList itfSequenzDataList, IDeviceManager itfDeviceManager,
			DelegateDeviceCommand delegateDeviceCommand, IDevice_NetworkProperties itfNetworkProperties);
		bool SetRecord_SequenzDataList(ISingleSequenz itfSingleSequenz, ISequenzDataList itfSequenzDataList);
		bool ModifiedFlag { get; set; }
		ISingleSequenz SingleSequenz { get; }
	}

	/// <summary>
	/// The device manager as a device plug-in sees it.
	/// </summary>
	public interface IDeviceManager : IHelp_Provider, ITranslation_Provider
	{
		bool IsDeviceSupported(IDevice_NetworkProperties itfNetworkProperties);
	}

	/// <summary>
	/// Entry type of a device plug-in assembly: creates its device and its data list.
	/// </summary>
	public interface IDevice_PlugInManager
	{
		IDevice CreateDevice();
		ISequenzDataList CreateSequenceDataList();
	}

	/// <summary>
	/// The sequence of one device in a network recording.
	/// </summary>
	public interface ISingleSequenz
	{
	}

	/// <summary>
	/// One recorded sample.
	/// </summary>
	public interface ISequenzData
	{
		DateTime Time { get; }
	}

	/// <summary>
	/// A recorded sample that holds an image.
	/// </summary>
	public interface ISequenzData_Image : ISequenzData
	{
		System.Drawing.Image Image { get; }
	}

	/// <summary>
	/// The recorded samples of one device.
	/// </summary>
	public interface ISequenzDataList : IList
	{
		void Initialize(ISingleSequenz itfSingleSequenz, IDevice itfDevice);
		bool SequenzDataListFile_SetUsage(bool bUse, bool bUseTemp);
		DateTime GetMinTime();
		DateTime GetMaxTime();
		object GetSequenzData(DateTime oTime);
		ArrayList GetSequenzData_StartTimes_StopTimes();
		ArrayList GetSequenzData_TriggerTimes();
		StringCollection GetProjectFiles();
		StringCollection GetTempFiles();
		bool BeforeNetworkNameChanged(string strNewNetworkName);
		bool NetworkNameChanged(string strNewNetworkName);
		bool BeforeProjectPathChanged();
		bool ProjectPathChanged(string strNewProjectPath);
	}

	/// <summary>
	/// Display style of the device controls.
	/// </summary>
	public enum DisplayStyle
	{
		Standard,
	}

	public interface IDevice_BasicCtrl
	{
		double DisplayPreferredAspectRatio { get; }
	}

	public interface IDevice_LiveCtrl : IDevice_BasicCtrl
	{
		IDevice Device { get; }
		DisplayStyle DisplayStyle { set; }
		void DisplayUpdateControls();
	}

	public interface IDevice_RecordCtrl : IDevice_BasicCtrl
	{
		void DisplayUpdateControls();
	}

	public interface IDevice_PlayerCtrl : IDevice_BasicCtrl
	{
		IDevice Device { get; }
		DisplayStyle DisplayStyle { set; }
		void OnDisplayRecordData(object sender, DisplayDataEventArgs e);
	}

	public interface IDevice_ExportCtrl : IDevice_BasicCtrl
	{
		void OnDisplayRecordData(object sender, DisplayDataEventArgs e);
	}

	/// <summary>
	/// A page of the plug-in's tab control.
	/// </summary>
	public interface ITabPage_BasicCtrl
	{
		void DisplayUpdateControls();
		void LoadPreferences(string strFamilyPath);
		void SavePreferences(string strFamilyPath);
		event EventHandler SelectedIndexChanged;
		event EventHandler TabPageSelected;
		event EventHandler TabPageDeSelected;
	}
}
