/*
 * Holds one file entry of an operation script for XmlSerializer, which writes and reads each
 * public field as an XML attribute under the name given in its XmlAttribute.
 */
using System;
using System.Xml;
using System.Xml.Serialization;
using Zallevia.FCT.PlugInImplementation.SBOX_M.Interfaces;
using System.Web;

namespace Zallevia.FCT.PlugInImplementation.SBOX_M.Base
{
    public class XMLOperationScriptData_File
    {
        [XmlAttribute ("FilePathType")]
        public byte m_bFilePathType;

        [XmlAttribute ("FilePath")]
        public string m_strFilePath;

        [XmlAttribute ("FileFlag_CheckFilePath")]
        public string m_strFileFlag_CheckFilePath;

        [XmlAttribute ("FileFlag")]
        public byte m_bFileFlag;

        /// <summary>
        /// XmlSerializer writes this DateTime as xs:dateTime text in the attribute.
        /// </summary>
        [XmlAttribute ("FileFlag_CheckDate")]
        public DateTime m_oFileFlag_CheckDate;

        [XmlAttribute ("FileRequired")]
        public bool m_bIsFileRequired;

        [XmlAttribute ("FileOperation")]
        public byte m_bFileOperation;
    }
}
