/*
 * Defines the XML layout of an operation script for XmlSerializer: a root element with a
 * StartAssembly attribute, and an OperationScript list of FileTransfer elements. Each FileTransfer
 * carries a TransferType attribute and LocalFile and DeviceFile child elements.
 */
using System;
using System.Collections;
using System.Xml.Serialization;

namespace Zallevia.FCT.PlugInImplementation.SBOX_M.Base
{
	#region //class XMLOperationScript 
	//
	// This class describes the xml structure of an operation script!
	//
	[XmlRoot("XMLOperationScript")]
	public class XMLOperationScript
	{
		#region //Data Member
		[XmlAttribute("StartAssembly")]
		public System.String m_strStartAssembly;
		/// <summary>
		/// ArrayList is untyped, so XmlArrayItem maps each FileTransfer element to
		/// XMLOperationScriptItem_FileTransfer.
		/// </summary>
		[XmlArrayAttribute(ElementName = "OperationScript")]
		[XmlArrayItem(ElementName = "FileTransfer"
			, Type = typeof(XMLOperationScriptItem_FileTransfer))]
		public System.Collections.ArrayList m_oaOperationScript;
		#endregion //Data Member
		/// <summary>
		/// Anything the XML omits keeps these defaults: an empty string and an empty list.
		/// </summary>
		public XMLOperationScript()
		{
			m_strStartAssembly		= "";
			m_oaOperationScript			= new System.Collections.ArrayList ();
		}

	}
	#endregion //class XMLOperationScript 

	#region // class XMLOperationScriptItem_FileTransfer
	public class XMLOperationScriptItem_FileTransfer
	{
		#region //Data Member
		[XmlAttribute("TransferType")]
		public int m_iTransferType;
		[XmlElement(ElementName = "LocalFile", Type = typeof(XMLOperationScriptData_File))]
		public XMLOperationScriptData_File m_oLocalFile;
		[XmlElement(ElementName = "DeviceFile", Type = typeof(XMLOperationScriptData_File))]
		public XMLOperationScriptData_File m_oDeviceFile;
		#endregion //Data Member
		/// <summary>
		/// Omitted items keep TransferType 0 and fresh, empty file objects rather than null.
		/// </summary>
		public XMLOperationScriptItem_FileTransfer()
		{
			m_iTransferType			= 0;
			m_oLocalFile			= new XMLOperationScriptData_File();
			m_oDeviceFile			= new XMLOperationScriptData_File();
		}
	} 
	#endregion // class XMLOperationScriptItem_FileTransfer
}
