using System;

using Zallevia.Common.HelpSupport;

namespace Zallevia.FCT.PlugInImplementation.SBOX_M
{
	/// <summary>
	/// Results of reading the project file (OpenPlugIn).
	/// </summary>
	public enum OpenPlugInFile_Errors
	{
		OpenPlugIn_Ok = 0,
		OpenPlugIn_NoPlugInData,
		OpenPlugIn_ErrorInSerializedData,
		OpenPlugIn_UnknownDeviceTypes,
		OpenPlugIn_FileAlreadyOpened,
		OpenPlugIn_UnknownError,
	}

	public partial class PlugInModule_SBOX_M
	{
		/// <summary>
		/// Creates the help support of the plug-in from its help table and help folder.
		/// </summary>
		private void CreateHelpSupport(string strHelpXmlFile, string strHelpFolder)
		{
			m_oHelpSupport = new CHelp(strHelpXmlFile, strHelpFolder);
			m_oHelpSupport.SetNationalLanguage(Language);
		}
	}
}
