/*
 * Runs XML-described file-transfer scripts between local folders and a device, and keeps an
 * ordered, change-tracked list of SingleSequenz objects. The script class first deserializes its
 * text into an XMLOperationScript. It then walks the items and hands each file-transfer item to
 * the upload or download routine. Those routines resolve the local path, decide from the local
 * file flag whether to transfer through a DeviceManager_DataPackage_File and the communicator, and
 * afterwards may extract, delete or launch the local file. A small toolbar button subclass only
 * carries a name string. The list class wraps an ArrayList, disposes items it removes or clears,
 * and on each edit sets a modified flag and raises ListContentChanged.
 */
using System;
using System.Collections;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using System.Runtime.Serialization;
using System.Windows.Forms;
using System.Xml;
using System.Xml.Serialization;
using System.IO;

using Zallevia.Common;
using Zallevia.Common.HelpSupport.HelpFilePath;
using Zallevia.Common.ArchivateSupport.Archivate;

using Zallevia.FCT.PlugInImplementation.SBOX_M.Interfaces;
using Zallevia.FCT.PlugInImplementation.SBOX_M.Firmware;

namespace Zallevia.FCT.PlugInImplementation.SBOX_M.Base
{
	/// <summary>
	/// Executes one script against one device communicator; the script text and base paths are
	/// fixed at construction, and the parsed script is cached after the first successful
	/// validation.
	/// </summary>
	public class DeviceManager_FileExchangeScript
	{
		/// <summary>
		/// Parsed script whose item list ExecuteScript walks and whose m_strStartAssembly feeds
		/// StartAssemblyName; ValidateScript replaces it.
		/// </summary>
		protected XMLOperationScript m_oOperationScript;

		/// <summary>
		/// Directory placed, with a backslash, in front of local paths whose path type is 1.
		/// </summary>
		protected string m_strFamilyPath;
		/// <summary>
		/// Directory placed, with a backslash, in front of local paths whose path type is 2.
		/// </summary>
		protected string m_strProjectPath;

		/// <summary>
		/// Channel handed to every package request or send; ExecuteScript refuses to run while it
		/// is null.
		/// </summary>
		protected Zallevia.FCT.PlugInImplementation.SBOX_M.Interfaces.IDevice_Communicator m_itfCommunicator = null;

		/// <summary>
		/// Raw XML text of the script; an empty string makes ValidateScript return false.
		/// </summary>
		protected string m_strScript = "";
		/// <summary>
		/// Set only after a successful deserialization, so ExecuteScript parses the text at most
		/// once per successful run and retries after a failure.
		/// </summary>
		protected bool	 m_bValidated = false;

		/// <summary>
		/// Stores the arguments as given; no parsing or checking happens until ValidateScript or
		/// ExecuteScript is called.
		/// </summary>
		public DeviceManager_FileExchangeScript(Zallevia.FCT.PlugInImplementation.SBOX_M.Interfaces.IDevice_Communicator itfCommunicator, string strScript, string strFamilyPath, string strProjectPath)
		{
			m_itfCommunicator = itfCommunicator;

			m_strScript = strScript;
			m_strFamilyPath = strFamilyPath;
			m_strProjectPath = strProjectPath;

			m_bValidated = false;

			// Gives StartAssemblyName an object to read before validation replaces it.
			m_oOperationScript = new XMLOperationScript();
		} // DeviceManager_FileExchangeScript

		/// <summary>
		/// Parses m_strScript into an XMLOperationScript and marks the instance validated; returns
		/// false with a trace message on empty text, a deserialization exception or a null result.
		/// </summary>
		public bool ValidateScript()
		{
			// if the script-member is empty, exit
			if (m_strScript.Length == 0)
				return false;

			// deserialize Script/OperationScript from string to object
			System.IO.TextReader oSRTextReader = new System.IO.StringReader(m_strScript);
			System.Xml.Serialization.XmlSerializer oSRXmlSerializer = new System.Xml.Serialization.XmlSerializer(typeof(XMLOperationScript));
			XmlTextReader oXTr = new XmlTextReader(oSRTextReader);
			// With no resolver the reader does not fetch external DTDs or entities referenced from
			// the script text.
			oXTr.XmlResolver = null;

			try {
				// Any exception thrown while reading, such as for malformed XML, is caught below
				// and turned into a false result with m_bValidated left false.
				m_oOperationScript = (XMLOperationScript)oSRXmlSerializer.Deserialize(oXTr);
			}
			catch (Exception e) {
				Trace.Write("DeviceManager_FileExchangeScript: " + e.Message);
				return false;
			}

			if (m_oOperationScript == null) {
				Trace.Write("DeviceManager_FileExchangeScript: m_oOperationScript ist null");
				return false;
			}
			else {
				Trace.Write("DeviceManager_FileExchangeScript: AssemblyName = " + m_oOperationScript.m_strStartAssembly);
				m_bValidated = true;
				return true;
			}
		} // 	ValidateScript()

		// Ausführung des Skriptes
		public bool ExecuteScript(IProgressCallback itfProgressCallback, long lUseProgressSteps)
		{
			// lBackIndex is where progress must end: the caller's current position plus the
			// lUseProgressSteps budget. Every return path steps the callback there, so the bar
			// lands at the same place however many increments ran; for example, at position 40
			// with 20 steps, each return leaves it at 60.
			long lBackIndex = 0;
			if (itfProgressCallback != null)
				lBackIndex = itfProgressCallback.GetCurrentPosition() + lUseProgressSteps;

			// Skript validieren wenn noch nicht geschehen (Member m_bValidated )
			if (!(m_bValidated)) {
				// Validation happens lazily here; on failure the progress jump is made before
				// returning false.
				if (!ValidateScript()) {
					if (itfProgressCallback != null)
						itfProgressCallback.StepTo(lBackIndex);
					Trace.Write("DeviceManager_FileExchangeScript - ExecuteScriptFehler: Fehler ValidateScript failed");
					return false;
				}
			}

			// An empty item list counts as success with nothing to transfer.
			if (m_oOperationScript.m_oaOperationScript.Count <= 0) {
				Trace.Write("DeviceManager_FileExchangeScript: ExecuteScript hat keine Einträge");
				if (itfProgressCallback != null)
					itfProgressCallback.StepTo(lBackIndex);
				return true;
			}

			// Splits the budget evenly by integer division with a floor of 1 per item. For
			// example, 10 steps over 4 items gives 2 each, with the remaining 2 covered by the
			// final StepTo; 3 steps over 5 items is raised to 1 each.
			long lIncrement = lUseProgressSteps / m_oOperationScript.m_oaOperationScript.Count;
			if (lIncrement < 1)
				lIncrement = 1;

			if (m_itfCommunicator == null) {
				if (itfProgressCallback != null)
					itfProgressCallback.StepTo(lBackIndex);
				Trace.Write("DeviceManager_FileExchangeScript - ExecuteScriptFehler: m_itfCommunicator == null");
				return false;
			}

			if (m_oOperationScript == null) {
				if (itfProgressCallback != null)
					itfProgressCallback.StepTo(lBackIndex);
				Trace.Write("DeviceManager_FileExchangeScript - ExecuteScript Fehler: Fehler m_oOperationScript = null ");
				return false;
			}

			// A failed item clears bBack but the loop still processes the remaining items; an
			// exception from a transfer leaves the method before the final StepTo.
			bool bBack = true;
			foreach (object oObject in m_oOperationScript.m_oaOperationScript) {
				// Null entries and items of other types are skipped, yet they still count in the
				// increment division above.
				if (oObject != null && oObject is XMLOperationScriptItem_FileTransfer) {
					XMLOperationScriptItem_FileTransfer oDataSet = (XMLOperationScriptItem_FileTransfer)oObject;
					// Type 1 pulls a file from the device and 2 pushes one to it; any other value
					// is skipped without a progress increment.
					switch(oDataSet.m_iTransferType) {
						case 1:	// Upload vom Device
							try {
								if (itfProgressCallback != null)
									itfProgressCallback.Increment(lIncrement);
								if (!UploadFromDevice(oDataSet)) {
									Trace.Write("DeviceManager_FileExchangeScript - ExecuteScript Fehler: UploadFromDevice failed");
									bBack = false;
								}
							}
							catch(Exception oE) {
								throw oE;
							}
							break;
						case 2:  // Download zum Device
							try {
								if (itfProgressCallback != null)
									itfProgressCallback.Increment(lIncrement);
								if (!DownloadToDevice(oDataSet)) {
									Trace.Write("DeviceManager_FileExchangeScript - ExecuteScript Fehler: DownloadToDevice failed");
									bBack = false;
								}
							}
							catch(Exception oE) {
								throw oE;
							}
							break;
					} // switch
				} // if
			} // foreach

			if (itfProgressCallback != null)
				itfProgressCallback.StepTo(lBackIndex);
			return bBack;
		} // ExecuteScript

		/// <summary>
		/// Copies one file from the device to a local path and then applies the local entry's file
		/// operation. Returns false without action when the item, its device or local part, or
		/// either file path is missing or empty.
		/// </summary>
		public bool UploadFromDevice(XMLOperationScriptItem_FileTransfer oFileTransfer) {
			// oFileTransfer darf nicht null sein
			if (oFileTransfer == null)
				return false;
			// oDeviceFile darf nicht null sein
			if (oFileTransfer.m_oDeviceFile == null)
				return false;
			// m_strFilePath darf nicht leer sein
			if (oFileTransfer.m_oDeviceFile.m_strFilePath.Length == 0)
				return false;
			// oLocalFile darf nicht null sein
			if (oFileTransfer.m_oLocalFile == null)
				return false;
			// m_strFilePath darf nicht leer sein
			if (oFileTransfer.m_oLocalFile.m_strFilePath.Length == 0)
				return false;

			// Objekt vorbereiten
			FileInfo oLocalFileInfo = null;
			// When a check path is given, this file stands in for the target in the existence and
			// date tests below; otherwise it is the same FileInfo as the target.
			FileInfo oLocalFileInfoWithCheckFilePath = null;

			// flag ob übertragen werden muss (vorgabe immer übertragen)
			bool bUpload = true;

			// lade LocalFileInfo anhand FilePathTyp
			switch (oFileTransfer.m_oLocalFile.m_bFilePathType) {
				// Path types 1 and 2 prefix the family or project directory; 0 and any unknown
				// value use the path as given. For example, directory "D:\Fam" and path
				// "cfg\a.bin" give "D:\Fam\cfg\a.bin".
				case 1: // 1 relative Familie
					oLocalFileInfo = new FileInfo(m_strFamilyPath + "\\" + oFileTransfer.m_oLocalFile.m_strFilePath);
					if (oFileTransfer.m_oLocalFile.m_strFileFlag_CheckFilePath.Length > 0)
						oLocalFileInfoWithCheckFilePath = new FileInfo(m_strFamilyPath + "\\" + oFileTransfer.m_oLocalFile.m_strFileFlag_CheckFilePath);
					else
						oLocalFileInfoWithCheckFilePath = oLocalFileInfo;
					break;
				case 2: // 2 relative projekt
					oLocalFileInfo = new FileInfo(m_strProjectPath + "\\" + oFileTransfer.m_oLocalFile.m_strFilePath);
					if (oFileTransfer.m_oLocalFile.m_strFileFlag_CheckFilePath.Length > 0)
						oLocalFileInfoWithCheckFilePath = new FileInfo(m_strProjectPath + "\\" + oFileTransfer.m_oLocalFile.m_strFileFlag_CheckFilePath);
					else
						oLocalFileInfoWithCheckFilePath = oLocalFileInfo;
					break;
				case 0: // 0 absolute
				default:
					oLocalFileInfo = new FileInfo(oFileTransfer.m_oLocalFile.m_strFilePath);
					if (oFileTransfer.m_oLocalFile.m_strFileFlag_CheckFilePath.Length > 0)
						oLocalFileInfoWithCheckFilePath = new FileInfo(oFileTransfer.m_oLocalFile.m_strFileFlag_CheckFilePath);
					else
						oLocalFileInfoWithCheckFilePath = oLocalFileInfo;
					break;
			}

			// DeviceManager_DataPackage_File anlegen
			DeviceManager_DataPackage_File oPackageFile = new DeviceManager_DataPackage_File(oLocalFileInfo, (int)oFileTransfer.m_oDeviceFile.m_bFilePathType, oFileTransfer.m_oDeviceFile.m_strFilePath, (int)oFileTransfer.m_oDeviceFile.m_bFileFlag, oFileTransfer.m_oDeviceFile.m_oFileFlag_CheckDate, (int)oFileTransfer.m_oDeviceFile.m_bFileOperation);


			// LocalFileFlag prüfen (le_FileFlag_Always, le_FileFlag_NotExists, le_FileFlag_NewerInDevice,le_FileFlag_Force)
			switch (oFileTransfer.m_oLocalFile.m_bFileFlag) {
				// Always and Force both transfer and overwrite through FileMode.Create; a flag
				// value not listed leaves bUpload true and sets no file mode here.
				case (int)Zallevia.FCT.PlugInImplementation.SBOX_M.Interfaces.ENUM_FILETRANFSERFLAG.le_FileFlag_Always:
					bUpload = true;
					oPackageFile.LocalFile_FileMode = FileMode.Create;
					break;

				// Skips the transfer when the check file already exists; CreateNew makes the
				// package refuse to overwrite.
				case (int)Zallevia.FCT.PlugInImplementation.SBOX_M.Interfaces.ENUM_FILETRANFSERFLAG.le_FileFlag_NotExists:
					if (oLocalFileInfoWithCheckFilePath.Exists)
						bUpload = false;
					oPackageFile.LocalFile_FileMode = FileMode.CreateNew;
					break;

				// Transfers unless the check file exists and was written after the configured
				// check date.
				case (int)Zallevia.FCT.PlugInImplementation.SBOX_M.Interfaces.ENUM_FILETRANFSERFLAG.le_FileFlag_NewerInDevice:
					bUpload = true;
					if (oLocalFileInfoWithCheckFilePath.Exists) {
						// Zero ticks is DateTime's default value, meaning no date was configured,
						// so an existing file is still overwritten.
						if (oFileTransfer.m_oLocalFile.m_oFileFlag_CheckDate.Ticks != 0) {
							if (oLocalFileInfoWithCheckFilePath.LastWriteTime > oFileTransfer.m_oLocalFile.m_oFileFlag_CheckDate)
								bUpload = false;
						}
					}
					oPackageFile.LocalFile_FileMode = FileMode.Create;
					break;

				case (int)Zallevia.FCT.PlugInImplementation.SBOX_M.Interfaces.ENUM_FILETRANFSERFLAG.le_FileFlag_Force:
					bUpload = true;
					oPackageFile.LocalFile_FileMode = FileMode.Create;
					break;
			} // switch

			// Datei mit der DeviceManager_DataPackage_File vom Gerät holen
			bool bBack = true;
			// RequestPackage reads the device file through the communicator; a false result is
			// traced and clears bBack, which also suppresses the file operation. An exception is
			// traced with the device file name and rethrown.
			if (bUpload) {
				try {
					if (!oPackageFile.RequestPackage(m_itfCommunicator)) {
						Trace.WriteLine("FileExchangeScript:UploadFromDevice konnte Datei nicht vom Gerät lesen: " + oPackageFile.DeviceFile);
						bBack =false;
					}
				}
				catch (Exception oE) {
					Trace.WriteLine("FileExchangeScript:UploadFromDevice konnte Datei nicht vom Gerät lesen: " + oPackageFile.DeviceFile + " Exception: " + oE.Message);
					throw oE;
				}
			}

			// FileOperation prüfen (file_operation_none, file_operation_skipextract, file_operation_extract, file_operation_startorextract)
			if (bBack) {
				switch (oFileTransfer.m_oLocalFile.m_bFileOperation) {
					// skipextract treats a freshly transferred local file as an archive and
					// extracts it into its own directory. Extraction goes through a CArchivate
					// named after the file without its extension, and a non-null message from
					// ExtractFilesFromArchive marks failure.
					case (int)Zallevia.FCT.PlugInImplementation.SBOX_M.Interfaces.ENUM_FILETRANFSEROPERATION.file_operation_skipextract:
						if (oLocalFileInfo.Exists) {
							if (bUpload) {	// Datei wurde übertragen wenn true sonst hat auf unseren Placeholder nicht zugegriffen werden können
								// Strips the extension by its length; for example, "pkg.dat" has
								// Extension ".dat" and gives "pkg", while a name without an
								// extension stays whole.
								string strCreateDirectoryName = oLocalFileInfo.Name.Remove(oLocalFileInfo.Name.Length - oLocalFileInfo.Extension.Length, oLocalFileInfo.Extension.Length);
								CArchivate oArchivate = new CArchivate(strCreateDirectoryName, oLocalFileInfo.DirectoryName);
								string strBack = oArchivate.ExtractFilesFromArchive(oLocalFileInfo.DirectoryName,"*.*", true);
								if (strBack != null) {
									Trace.WriteLine("UploadFromDevice: ExtractFilesFromArchive has failed with message: >" + strBack + "<for file: " + oLocalFileInfo.Name);
									bBack = false;
								}
							}
							// The archive is deleted only when nothing failed; when the upload was
							// skipped, no extraction runs, bBack is still true and the existing
							// local file is deleted.
							if (bBack)
								oLocalFileInfo.Delete();
						}
						break;
					// extract is not carried out here and makes the item report failure.
					case (int)Zallevia.FCT.PlugInImplementation.SBOX_M.Interfaces.ENUM_FILETRANFSEROPERATION.file_operation_extract:
						bBack = false;
						break;
					// Opens the local file through Process.Start without waiting for it, but only
					// when the check file exists.
					case (int)Zallevia.FCT.PlugInImplementation.SBOX_M.Interfaces.ENUM_FILETRANFSEROPERATION.file_operation_startorextract:
						if (oLocalFileInfoWithCheckFilePath.Exists) {
							Process.Start(oLocalFileInfo.FullName);
						}
						break;
					// No post-transfer action for none or unknown codes.
					case (int)Zallevia.FCT.PlugInImplementation.SBOX_M.Interfaces.ENUM_FILETRANFSEROPERATION.file_operation_none:
					default:
						break;
				} // switch
			} // if(bBack)

			return bBack;
		} // UploadFromDevice

		/// <summary>
		/// Sends a local file to the device and then applies the local file operation, with the
		/// same argument checks and path resolution as UploadFromDevice. Only the Always flag leads
		/// to SendPackage; NotExists, NewerInDevice, Force and unknown flags skip the send and go
		/// straight to the file operation.
		/// </summary>
		public bool DownloadToDevice(XMLOperationScriptItem_FileTransfer oFileTransfer) {
			// oFileTransfer darf nicht null sein
			if (oFileTransfer == null)
				return false;
			// oLocalFile darf nicht null sein
			if (oFileTransfer.m_oLocalFile == null)
				return false;
			// m_strFilePath darf nicht leer sein
			if (oFileTransfer.m_oLocalFile.m_strFilePath.Length == 0)
				return false;
			// oDeviceFile darf nicht null sein
			if (oFileTransfer.m_oDeviceFile == null)
				return false;
			// m_strFilePath darf nicht leer sein
			if (oFileTransfer.m_oDeviceFile.m_strFilePath.Length == 0)
				return false;

			// Objekt vorbereiten
			FileInfo oLocalFileInfo = null;
			// Same role as in UploadFromDevice, but here it is read only by the startorextract
			// operation.
			FileInfo oLocalFileInfoWithCheckFilePath = null;

			// flag ob übertragen werden muss (vorgabe nicht übertragen)
			bool bDownload = false;

			// lade LocalFileInfo anhand FilePathTyp
			switch (oFileTransfer.m_oLocalFile.m_bFilePathType) {
				// Same path rules as UploadFromDevice: 1 family, 2 project, anything else
				// absolute.
				case 1: // 1 relative Familie
					oLocalFileInfo = new FileInfo(m_strFamilyPath + "\\" + oFileTransfer.m_oLocalFile.m_strFilePath);
					if (oFileTransfer.m_oLocalFile.m_strFileFlag_CheckFilePath.Length > 0)
						oLocalFileInfoWithCheckFilePath = new FileInfo(m_strFamilyPath + "\\" + oFileTransfer.m_oLocalFile.m_strFileFlag_CheckFilePath);
					else
						oLocalFileInfoWithCheckFilePath = oLocalFileInfo;
					break;
				case 2: // 2 relative projekt
					oLocalFileInfo = new FileInfo(m_strProjectPath + "\\" + oFileTransfer.m_oLocalFile.m_strFilePath);
					if (oFileTransfer.m_oLocalFile.m_strFileFlag_CheckFilePath.Length > 0)
						oLocalFileInfoWithCheckFilePath = new FileInfo(m_strProjectPath + "\\" + oFileTransfer.m_oLocalFile.m_strFileFlag_CheckFilePath);
					else
						oLocalFileInfoWithCheckFilePath = oLocalFileInfo;
					break;
				case 0: // 0 absolute
				default:
					oLocalFileInfo = new FileInfo(oFileTransfer.m_oLocalFile.m_strFilePath);
					if (oFileTransfer.m_oLocalFile.m_strFileFlag_CheckFilePath.Length > 0)
						oLocalFileInfoWithCheckFilePath = new FileInfo(oFileTransfer.m_oLocalFile.m_strFileFlag_CheckFilePath);
					else
						oLocalFileInfoWithCheckFilePath = oLocalFileInfo;
					break;
			}

			// DeviceManager_DataPackage_File anlegen
			DeviceManager_DataPackage_File oPackageFile = new DeviceManager_DataPackage_File(oLocalFileInfo, (int)oFileTransfer.m_oDeviceFile.m_bFilePathType, oFileTransfer.m_oDeviceFile.m_strFilePath, (int)oFileTransfer.m_oDeviceFile.m_bFileFlag, oFileTransfer.m_oDeviceFile.m_oFileFlag_CheckDate, (int)oFileTransfer.m_oDeviceFile.m_bFileOperation);

			// LocalFileFlag prüfen (le_FileFlag_Always, le_FileFlag_NotExists, le_FileFlag_NewerInDevice,le_FileFlag_Force)
			switch (oFileTransfer.m_oLocalFile.m_bFileFlag) {
				// Both branches set FileMode.Truncate; only this one enables sending.
				case (int)Zallevia.FCT.PlugInImplementation.SBOX_M.Interfaces.ENUM_FILETRANFSERFLAG.le_FileFlag_Always:
					bDownload = true;
					oPackageFile.LocalFile_FileMode = FileMode.Truncate;
					break;

				case (int)Zallevia.FCT.PlugInImplementation.SBOX_M.Interfaces.ENUM_FILETRANFSERFLAG.le_FileFlag_NotExists:
				case (int)Zallevia.FCT.PlugInImplementation.SBOX_M.Interfaces.ENUM_FILETRANFSERFLAG.le_FileFlag_NewerInDevice:
				case (int)Zallevia.FCT.PlugInImplementation.SBOX_M.Interfaces.ENUM_FILETRANFSERFLAG.le_FileFlag_Force:
					bDownload = false;
					oPackageFile.LocalFile_FileMode = FileMode.Truncate;
					break;
			} // switch

			// Datei im DeviceManager_DataPackage_File zum Gerät senden
			bool bBack = true;
			// A false result from SendPackage fails the item and skips the file operation;
			// exceptions propagate to ExecuteScript.
			if (bDownload) {
				try {
					if (!oPackageFile.SendPackage(m_itfCommunicator)) {
						Trace.WriteLine("FileExchangeScript:DownloadToDevice konnte Datei nicht zum Gerät senden: " + oPackageFile.DeviceFile);
						bBack = false;
					}
				}
				catch (Exception oE) {
					throw oE;
				}
			}

			// FileOperation prüfen (file_operation_none, file_operation_skipextract, file_operation_extract, file_operation_startorextract)
			if (bBack) {
				switch (oFileTransfer.m_oLocalFile.m_bFileOperation) {
					// Extraction runs whenever the local file exists, even if nothing was sent.
					// The file is deleted even when extraction returned a message, and a missing
					// file counts as failure.
					case (int)Zallevia.FCT.PlugInImplementation.SBOX_M.Interfaces.ENUM_FILETRANFSEROPERATION.file_operation_skipextract:
						if (oLocalFileInfo.Exists) {
							string strCreateDirectoryName = oLocalFileInfo.Name.Remove(oLocalFileInfo.Name.Length - oLocalFileInfo.Extension.Length, oLocalFileInfo.Extension.Length);
							CArchivate oArchivate = new CArchivate(strCreateDirectoryName, oLocalFileInfo.DirectoryName);
							if (oArchivate.ExtractFilesFromArchive(oLocalFileInfo.DirectoryName,"*.*", true) != null)
								bBack = false;
							oLocalFileInfo.Delete();
						}
						else
							bBack = false;
						break;
					// extract is not carried out here and makes the item report failure.
					case (int)Zallevia.FCT.PlugInImplementation.SBOX_M.Interfaces.ENUM_FILETRANFSEROPERATION.file_operation_extract:
						bBack = false;
						break;
					// Launches the local file without waiting, only when the check file exists.
					case (int)Zallevia.FCT.PlugInImplementation.SBOX_M.Interfaces.ENUM_FILETRANFSEROPERATION.file_operation_startorextract:
						if (oLocalFileInfoWithCheckFilePath.Exists) {
							Process.Start(oLocalFileInfo.FullName);
						}
						break;
					case (int)Zallevia.FCT.PlugInImplementation.SBOX_M.Interfaces.ENUM_FILETRANFSEROPERATION.file_operation_none:
					default:
						break;
				} // switch
			} // if(bBack)

			return bBack;
		} // DownloadToDevice

		/// <summary>
		/// Returns the start assembly named in the script, or an empty string when no script object
		/// exists; before validation it reads the object created in the constructor.
		/// </summary>
		public string StartAssemblyName {
			get {
				if (m_oOperationScript == null)
					return "";
				else
					return m_oOperationScript.m_strStartAssembly;
			}
		} // StartAssemblyName
	}

	/// <summary>
	/// Summary description of ToolBarButton_Named.
	/// </summary>
	public class ToolBarButton_Named : System.Windows.Forms.ToolBarButton
	{
		/// <summary>
		/// Plain string stored with the button; it starts empty and the setter accepts any value,
		/// including null.
		/// </summary>
		public string Name {
			get { return m_strName; }
			set {m_strName = value; }
		}

		private string m_strName = "";

		public ToolBarButton_Named() : base() {}
	}

	#region SingleSequenzList
	/// <summary>
	/// Ordered list of SingleSequenz items belonging to a MultiSequenz. Serialization stores only
	/// the inner ArrayList under one key, so a deserialized or cloned list has no owner until
	/// Initialize is called.
	/// </summary>
	[Serializable]
	public class SingleSequenzList : ISerializable, ICollection, IDisposable
	{
		public bool IsDisposed {
			get { return m_bIsDisposed; }
		}

		protected bool m_bIsDisposed = false;

		/// <summary>
		/// Repeated calls do nothing; unlike Clear, it empties the list without disposing the items
		/// or raising ListContentChanged.
		/// </summary>
		public void Dispose()
		{
			if (m_bIsDisposed)
				return;
			m_bIsDisposed = true;

			if (m_oaArrayList != null)
				m_oaArrayList.Clear();
		}

		/// <summary>
		/// Set by edits to the list itself; the ModifiedFlag getter also folds in the items' own
		/// flags.
		/// </summary>
		private bool m_bModifiedFlag = false;

		private ArrayList m_oaArrayList = null;
		private MultiSequenz m_oMultiSequenz = null;

		#region Constructor, Destructor and Serialization
		/// <summary>
		/// The owner is mandatory here, so lists built this way always expose a MultiSequenz.
		/// </summary>
		public SingleSequenzList(MultiSequenz oMultiSequenz)
		{
			if (oMultiSequenz == null)
				throw new ArgumentNullException("MultiSequenz oMultiSequenz","SingleSequenzList(): Contructor was called with null reference");

			m_oMultiSequenz = oMultiSequenz;
			m_oaArrayList = new ArrayList();
		}

		/// <summary>
		/// Called by the formatter; if the key is missing, Deserialize returns false, which is
		/// ignored here, and the list stays empty.
		/// </summary>
		protected SingleSequenzList(SerializationInfo oSerInfo, StreamingContext oStrmContext)
		{
			m_oMultiSequenz = null;
			m_oaArrayList = new ArrayList();
			Deserialize(oSerInfo, oStrmContext);
		}

		/// <summary>
		/// Used by Clone; leaves the owner null.
		/// </summary>
		protected SingleSequenzList()
		{
			m_oMultiSequenz = null;
			m_oaArrayList = new ArrayList();
		}

		/// <summary>
		/// Runs Dispose if it has not run yet and drops both references.
		/// </summary>
		~SingleSequenzList()
		{
			Dispose();
			m_oaArrayList = null;
			m_oMultiSequenz = null;
		}

		/// <summary>
		/// ISerializable entry point; it only delegates to Serialize, and subclasses may override
		/// it.
		/// </summary>
		public virtual void GetObjectData(SerializationInfo oSerInfo, StreamingContext oStrmContext)
		{
			Serialize(oSerInfo,oStrmContext);
		}

		protected void Serialize(SerializationInfo oSerInfo, StreamingContext oStrmContext)
		{
			// Stores the whole ArrayList under one key, so every contained item must itself be
			// serializable.
			oSerInfo.AddValue("SingleSequenceArrayList",m_oaArrayList);
		}

		protected bool Deserialize(SerializationInfo oSerInfo, StreamingContext oStrmContext)
		{
			bool bReturn = true;

			try {
				// Same key as Serialize; a missing key raises SerializationException, which makes
				// the method return false.
				m_oaArrayList = (ArrayList)oSerInfo.GetValue("SingleSequenceArrayList",typeof(ArrayList));
			}
			catch(SerializationException) {
				bReturn = false;
			}
			return bReturn;
		}

		/// <summary>
		/// Deep copy that clones each item and casts it to SingleSequenz. Because items go in
		/// through Add, the copy starts with its own flag set and has no owner.
		/// </summary>
		public object Clone()
		{
			SingleSequenzList oCopy = new SingleSequenzList();
			for (int iIndex = 0; iIndex < this.Count; iIndex++)
				oCopy.Add((SingleSequenz)(this[iIndex].Clone()));

			return oCopy;
		}

		/// <summary>
		/// Attaches the list to its owner and passes itself to each item's Initialize, linking
		/// items back to their list; call it after Clone or deserialization.
		/// </summary>
		public void Initialize(MultiSequenz oMultiSequenz)
		{
			if (oMultiSequenz == null)
				throw new ArgumentNullException("MultiSequenz oMultiSequenz","SingleSequenzList(): Initialize was called with null reference");
			m_oMultiSequenz = oMultiSequenz;
			for (int iIndex = 0; iIndex < this.Count; iIndex++)
				this[iIndex].Initialize(this);
		}
		#endregion

		/// <summary>
		/// The getter latches: once any item reports a change, the list flag becomes true and stays
		/// true until the setter runs. The setter pushes the value down to every item.
		/// </summary>
		public bool ModifiedFlag {
			get {
				bool bReturn = false;
				foreach (SingleSequenz oSeq in m_oaArrayList)
					if (oSeq.ModifiedFlag)
						bReturn = true;
				if (bReturn)
					m_bModifiedFlag = true;
				
				return m_bModifiedFlag;
			}
			set { 
				m_bModifiedFlag = value;
				foreach (SingleSequenz oSeq in m_oaArrayList)
					oSeq.ModifiedFlag = value;
			}
		}

		#region Event ListContentChanged
		/// <summary>
		/// Raised with null event arguments after each edit made through the indexer, Add, Insert,
		/// Remove, RemoveAt or Clear.
		/// </summary>
		public event EventHandler ListContentChanged;

		protected virtual void ListContentChanged_Raise() {
			if (ListContentChanged != null)
				ListContentChanged(this, null);
		}
		#endregion

		#region CollectionImplementation
		public int Count {
			get { return m_oaArrayList.Count; }
		}

		public bool IsReadOnly {
			get { return m_oaArrayList.IsReadOnly; }
		}
		/// <summary>
		/// The setter compares references, so assigning the same object neither flags nor raises.
		/// The replaced item is not disposed, unlike with RemoveAt.
		/// </summary>
		public SingleSequenz this[int index] {
			get { return (SingleSequenz)m_oaArrayList[index]; }
			set
			{
				if (m_oaArrayList[index] != value)
				{
					m_bModifiedFlag = true;
					m_oaArrayList[index] = value;
					ListContentChanged_Raise();
				}
			}
		}
		/// <summary>
		/// Disposes the item before removing it, so callers must not reuse it; an out-of-range
		/// index throws before any state changes.
		/// </summary>
		public void RemoveAt(int index)
		{
			((SingleSequenz)m_oaArrayList[index]).Dispose();
			m_oaArrayList.RemoveAt(index);
			m_bModifiedFlag = true;
			ListContentChanged_Raise();
		}
		public void Insert(int index, SingleSequenz value)
		{
			m_oaArrayList.Insert(index,value);
			m_bModifiedFlag = true;
			ListContentChanged_Raise();
		}
		/// <summary>
		/// Null is ignored. Any other value is disposed, and the flag and event fire even when it
		/// is absent, because ArrayList.Remove silently skips missing items.
		/// </summary>
		public void Remove(SingleSequenz value)
		{
			if( value == null )
				return;
			value.Dispose();
			m_oaArrayList.Remove(value);
			m_bModifiedFlag = true;
			ListContentChanged_Raise();
		}
		/// <summary>
		/// Accepts any object and searches with ArrayList's Equals-based lookup.
		/// </summary>
		public bool Contains(object value) // Object ist richtig
		{
			return m_oaArrayList.Contains(value);
		}
		/// <summary>
		/// Unlike Dispose, it disposes every non-null item first, then flags the change and raises
		/// the event.
		/// </summary>
		public void Clear()
		{
			if (m_oaArrayList != null) {
				foreach (SingleSequenz oElem in m_oaArrayList) {
					if (oElem != null)
						oElem.Dispose();
				}
				m_oaArrayList.Clear();
				m_bModifiedFlag = true;
				ListContentChanged_Raise();
			}
		}
		public int IndexOf(SingleSequenz value)
		{
			return m_oaArrayList.IndexOf(value);
		}
		/// <summary>
		/// Returns the new item's index, which equals the Count before the call.
		/// </summary>
		public int Add(SingleSequenz value)
		{
			m_bModifiedFlag = true;
			int iRetVal = m_oaArrayList.Add(value);
			ListContentChanged_Raise();
			return iRetVal;
		}

		public bool IsFixedSize {
			get { return m_oaArrayList.IsFixedSize; }
		}

		#region ICollection-Implementation
		/// <summary>
		/// Synchronization and copying forward to the inner ArrayList; the list adds no locking of
		/// its own.
		/// </summary>
		public bool IsSynchronized {
			get { return m_oaArrayList.IsSynchronized; }
		}
		public void CopyTo(Array array, int index)
		{
			m_oaArrayList.CopyTo(array, index);
		}
		public object SyncRoot {
			get { return m_oaArrayList.SyncRoot; }
		}
		#endregion

		#region IEnumerable-Implementation
		/// <summary>
		/// Enumerates the inner ArrayList directly, so an edit during enumeration makes the
		/// enumerator throw.
		/// </summary>
		public IEnumerator GetEnumerator()
		{
			return m_oaArrayList.GetEnumerator();
		}
		#endregion

		#endregion

		/// <summary>
		/// Owner set by the public constructor or by Initialize; it is null for cloned or
		/// deserialized lists until Initialize runs.
		/// </summary>
		public MultiSequenz MultiSequenz
		{
			get { return m_oMultiSequenz; }
		}

	}
	#endregion
}
