// Stand-in for the host configuration tool's plug-in interface (Zallevia.FCT.Interfaces.PlugInInterface),
// which cannot be had. Only the members the plug-in uses or implements.
using System.Drawing;
using System.Windows.Forms;

using Zallevia.FCT.Interfaces.Gui;

namespace Zallevia.FCT.Interfaces.PlugInInterface
{
	/// <summary>
	/// Command from the plug-in to the host. eAppendOutputMessage: data is a COutputWindowMessage;
	/// eRequestRename_DeviceInstanceName: data is the new name, a result != 0 allows the rename;
	/// eStartRename_DeviceInstanceName: data is "&lt;old name&gt;.&lt;new name&gt;".
	/// </summary>
	public delegate int DelegateSendFrameWorkCommand(object sender, eFrameWorkCommand eCommand, object oData);

	public enum eFrameWorkCommand
	{
		eAppendOutputMessage,
		eRequestRename_DeviceInstanceName,
		eStartRename_DeviceInstanceName
	}

	/// <summary>Command from the host to the plug-in (IDevicePlugInModule.SendPlugInCommand).</summary>
	public enum ePlugInCommando
	{
		eSave,
		eQuery_Modified,
		eQuery_SaveSupported,
		eBeforeRename_DeviceInstanceName,
		eRename_DeviceInstanceName,
		eBeforeChange_Repository,
		eChange_Repository,
		eChange_Language,
		SaveMeasureData
	}

	/// <summary>A line for the host's output window.</summary>
	public class COutputWindowMessage
	{
		public enum eMessageType
		{
			eMessage,
			eWarning,
			eLog
		}

		private eMessageType	m_eMessageType = eMessageType.eMessage;
		public string			sMessage = "";

		public COutputWindowMessage()
		{
		}

		public eMessageType MessageType
		{
			get { return m_eMessageType; }
			set { m_eMessageType = value; }
		}
	}

	/// <summary>A device plug-in as the host drives it.</summary>
	public interface IDevicePlugInModule
	{
		bool InitializePlugIn(string sProjectPlugInDevicePath, string sApplicationDeviceFamilyPath, string sDeviceInstanceName,
			ref Image[] imgPlugInImages, int iPlugInImageStartIndex);
		void OpenPlugIn(ITabControl tbcFrameWorkTab, string sTabCaption, ITabControl tbcOutputTab, TreeNode trnHardwareDeviceTreeNode,
			IMenuCommand mnuOnline, IToolControl tblToolBar, DelegateSendFrameWorkCommand dgtSendFrameWorkCommand, object dgtDynamicHelpDelegate);
		void GenerateOutputPage(ITabControl tbcOutputTab);
		int SendPlugInCommand(ePlugInCommando PlugInCommando, ref object InOutObject);
		void ClosePlugIn(bool bSaveChanges);
	}
}
