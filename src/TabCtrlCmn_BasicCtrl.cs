using System.Windows.Forms;
using System.Resources;
using Zallevia.FCT.PlugInImplementation.SBOX_M.Interfaces;
using Zallevia.FCT.PlugInImplementation.SBOX_M.Base;

namespace Zallevia.FCT.PlugInImplementation.SBOX_M
{
	//--------------------------------------------------------
	public enum eTabCtrlImageIndex
	{
		/// <summary> MainRoot</summary>
		MainRoot,
		/// <summary> Network_Online</summary>
		Network_Online,
		/// <summary> Network_Offline</summary>
		Network_Offline,

		/// <summary> DeviceSettings_Online</summary>
		DeviceSettings_Online,
		/// <summary> DeviceSettings_Offline</summary>
		DeviceSettings_Offline,

		/// <summary> Record_Manager</summary>
		Record_Manager,
		/// <summary> Record_Archive</summary>
		Record_Archive,
		/// <summary> RecordedArchive_Player</summary>
		RecordedArchive_Player,
	}

	//--------------------------------------------------------
	public enum eTreeCtrlImageIndex
	{
		/// <summary> MainRoot</summary>
		MainRoot,
		/// <summary> Network_Online</summary>
		Network_Online,
		/// <summary> Network_Offline</summary>
		Network_Offline,

		/// <summary> DeviceSettings_Online</summary>
		DeviceSettings_Online,
		/// <summary> DeviceSettings_Offline</summary>
		DeviceSettings_Offline,

		/// <summary> Record_Manager</summary>
		Record_Manager,
		/// <summary> Record_Archive</summary>
		Record_Archive,
		/// <summary> RecordedArchive_Player</summary>
		RecordedArchive_Player
	}
}
