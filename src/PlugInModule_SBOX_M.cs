using System;
using System.IO;
using System.Drawing;
using System.Diagnostics;
using System.Reflection;
using System.Net;
using System.Web.Mail;

using System.Threading;
using System.Collections;
using System.ComponentModel;
using System.Collections.Specialized;
using System.Windows.Forms;
using System.Resources;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;

using Zallevia.Common;
using Zallevia.Common.HelpSupport;
using Zallevia.Common.HelpSupport.Help;

using Zallevia.FCT.PlugInImplementation.SBOX_M.Base;
using Zallevia.FCT.PlugInImplementation.SBOX_M.Base.Interfaces;
using Zallevia.FCT.PlugInImplementation.SBOX_M.Interfaces;

using Zallevia.FCT.Interfaces.Gui;
using Zallevia.FCT.Interfaces.PlugInInterface;

namespace Zallevia.FCT.PlugInImplementation.SBOX_M
{
	/// <summary>
	/// Summary description for PlugInModule_SBOX_M.
	/// </summary>
	[Serializable()]
	public partial class PlugInModule_SBOX_M : IDevicePlugInModule,IDevicePlugInModule_SBOX_M, IHelp_Host, IHelp_Provider, ITranslation_Host, ITranslation_Provider, ISerializable , IDisposable

	{ // C L A S S

		#region Constructors

		public PlugInModule_SBOX_M() 

		{ // C O N S T R U C T O R :   P L U G I N M O D U L E _ S B O X _ M ()
			Trace.WriteLine("Constructor was called PlugInModule_SBOX_M()");
			Assembly executingAssembly = System.Reflection.Assembly.GetEntryAssembly();
			m_oFrameworkVersion = FileVersionInfo.GetVersionInfo(executingAssembly.Location);

		} // C O N S T R U C T O R :   P L U G I N M O D U L E _ S B O X _ M ()
		#endregion Constructors

		#region Destructors
		~PlugInModule_SBOX_M()
		{
			Trace.WriteLine("Destructor was called ~PlugInModule_SBOX_M()");
		}

		public void Dispose()
		{
			Trace.WriteLine("PlugInModule_SBOX_M is Disposing() ");
			if (OpenPlugIn_ErrorFlag)
				System.Threading.Thread.Sleep(200); // wait 200ms -> seemingly .net does the serialize request on another thread, so this thread has a bad call reference to the plugin	  
		}
		#endregion Destructors

		#region Static Constructors

		static PlugInModule_SBOX_M()
		{	
			// Fct does not store the passed sApplicationDeviceFamilyPath,
			// but this path is needed to find the plugin assemblies
			FileInfo	checkFile = new FileInfo(Assembly.GetExecutingAssembly().Location);
			if (checkFile.DirectoryName.Length > 0)
				if (!Assembly.GetExecutingAssembly().GlobalAssemblyCache)
					AppDomain.CurrentDomain.AppendPrivatePath(checkFile.DirectoryName);
		}
		#endregion Static Constructors

		#region Serialization

		protected PlugInModule_SBOX_M(SerializationInfo oSerInfo, StreamingContext oStrmContext)
		{ // C O N S T R U C T O R :   S E R I A L I Z A T I O N
			Deserialize(oSerInfo, oStrmContext);
		} // C O N S T R U C T O R :   S E R I A L I Z A T I O N

		public virtual void GetObjectData(SerializationInfo oSerInfo, StreamingContext oStrmContext)
		{ // F U N C T I O N :   G E T O B J E C T D A T A ()
			Serialize(oSerInfo, oStrmContext);
		} // F U N C T I O N :   G E T O B J E C T D A T A ()

		protected void Serialize(SerializationInfo oSerInfo, StreamingContext oStrmContext)
		{ // F U N C T I O N :   S E R I A L I Z E ()
			oSerInfo.AddValue("NetworkName", m_strNetworkName);
			oSerInfo.AddValue("NetworkID", m_ulNetworkID);
			oSerInfo.AddValue("ActiveMultiSequenz", m_oActiveMultiSequenz);
			oSerInfo.AddValue("MultiSequenzArchive", m_oMultiSequenzArchive);
		} // F U N C T I O N :   S E R I A L I Z E ()

		protected bool Deserialize(SerializationInfo oSerInfo, StreamingContext oStrmContext)
		{ // F U N C T I O N :   D E S E R I A L I Z E ()

			bool		bReturnValue = true;

			try
			{ // T R Y
				m_strNetworkName = oSerInfo.GetString("NetworkName");
			} // T R Y
			catch(SerializationException)
			{ // C A T C H
				m_strNetworkName = "unbenannt";
				bReturnValue = false;
			} // C A T C H

			try
			{ // T R Y
				m_ulNetworkID = oSerInfo.GetUInt64("NetworkID");
			} // T R Y
			catch(SerializationException)
			{ // C A T C H
				m_ulNetworkID = 0;
				bReturnValue = false;
			} // C A T C H

			try
			{ // T R Y
				if (m_oActiveMultiSequenz != null)
				{ // I F
					m_oActiveMultiSequenz.CloseMultiSequenz();
					m_oActiveMultiSequenz.Dispose();
					m_oActiveMultiSequenz = null;
				} // I F

				m_oActiveMultiSequenz = (MultiSequenz) oSerInfo.GetValue("ActiveMultiSequenz", typeof(MultiSequenz));
			} // T R Y
			catch(SerializationException)
			{ // C A T C H
				m_oActiveMultiSequenz = new MultiSequenz(this as IDevicePlugInModule_SBOX_M);
				bReturnValue = false;
			} // C A T C H

			try
			{ // T R Y
				if (m_oMultiSequenzArchive != null)
				{ // I F
					m_oMultiSequenzArchive.ClosePlugIn();
					m_oMultiSequenzArchive.Dispose();
					m_oMultiSequenzArchive = null;
				} // I F

				m_oMultiSequenzArchive = (MultiSequenzList) oSerInfo.GetValue("MultiSequenzArchive", typeof(MultiSequenzList));
			} // T R Y
			catch(SerializationException)
			{ // C A T C H
				m_oMultiSequenzArchive = new MultiSequenzList(this as IDevicePlugInModule_SBOX_M);
				bReturnValue = false;
			} // C A T C H

			return (bReturnValue);

		} // F U N C T I O N :   D E S E R I A L I Z E ()

		public void Initialize(IDevicePlugInModule_SBOX_M itfPlugInModule, IProgressCallback itfProgressCallback)
		{ // F U N C T I O N :   I N I T I A L I Z E ()

			if (itfPlugInModule == null)
				throw new ArgumentNullException("IDevicePlugInModule_SBOX_M itfPlugInModule","PlugInModule_SBOX_M(): Initialize was called with null reference");

			if (m_oActiveMultiSequenz != null)
				m_oActiveMultiSequenz.Initialize(itfPlugInModule, true);

			if (itfProgressCallback != null)
				itfProgressCallback.Increment(1);

			if (m_oMultiSequenzArchive != null)
				m_oMultiSequenzArchive.Initialize(itfPlugInModule);

			if (itfProgressCallback != null)
				itfProgressCallback.Increment(1);

			ActiveMultiSequenzChanged_Raise(new EventArgs());

		} // F U N C T I O N :   I N I T I A L I Z E ()

		#endregion Serialization

		#region Fields
		// Generell public PlugIn Fields
		public EventHandler ActiveMultiSequenzChanged;
		public EventHandler MultiSequenzArchiveChanged;
		
		// Generell protected PlugIn Fields
		protected bool m_bOpenPlugIn_ErrorFlag = false;
		protected bool m_bIsFrameworkFCT = true;
		protected FileVersionInfo m_oFrameworkVersion;

		private string	m_strFamilyPath = "";		// Verzeichnis für globale Einstellungen
		private string	m_strProjectPath = "";		// Verzeichnis für Einstellungen und Device Manager
		
		private bool	m_bModifiedFlag = false;
		
		private Assembly			m_oExecutingAssembly;
		private System.Version		m_ExecutingAssemblyVersion;

		// Bereitgestellte komponenten
		private DelegateSendFrameWorkCommand	m_dgtSendFrameWorkCommand = null;

		private object m_dgtDynamicHelpDelegate = null;

		private MenuToolbarCtrl_Manager	m_oMenuToolbarCtrl_Manager = null;
		private TreeCtrl_Manager		m_oTreeCtrl_Manager = null;
		private TabCtrl_Manager			m_oTabCtrl_Manager = null;
		
		// Help support
		private	CHelp					m_oHelpSupport = null;
		private	ITabControl				m_oFrameTabCtrl = null;
		// Network dependent PlugIn Fields
		private string	m_strNetworkName = "";
		private ulong	m_ulNetworkID = 0;

		// Language
		private string								m_strLanguage = "DE";
		private Base.Translation.TranslationTable	m_oTranslationTable = null;

		private	bool							m_bUseTempFileFolder = false;

		private	MultiSequenz					m_oActiveMultiSequenz = null;
		private	MultiSequenzList				m_oMultiSequenzArchive = null;

		private	Preferences						m_oPreferences = null;
		private	StringCollection				m_oSavedProjectFiles = new StringCollection();

		// .net 1.1 CLR Initializierung
		private static int	m_iLoadAssembly_Resolver_ReentrantCounter = 0;
		#endregion Fields

		#region Constants
		#endregion Constants

		#region Operations
		/// <summary>
		/// Closes the plugin, optionally saving the project, and removes its controls and unused project files
		/// </summary>
		public void ClosePlugIn(bool bSaveChanges)
		{							
			if (OpenPlugIn_ErrorFlag)
			{ // I F
				System.Threading.Thread.Sleep(200); // wait 200ms -> seemingly .net does the serialize request on another thread, so this thread will die before
					// SerializeNetworkThread->CreatePDO_RunTime() has returned
				return;
			} // I F

			System.Windows.Forms.Cursor			orgcursor = System.Windows.Forms.Cursor.Current;
			System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.WaitCursor;
			
			try
			{ // T R Y

				try
				{ // T R Y

					try
					{ // T R Y
						if (ActiveDeviceManager != null)
							if (ActiveDeviceManager.NetworkState == eDeviceManager_NetworkState.Online)
								ActiveDeviceManager.SetNetworkOffline(false);
					}
					catch( Exception ex )
					{ Trace.WriteLine("ClosePlugIn(): SetNetworkOffline threw exception: " + ex.Message);}

					try
					{ // T R Y
						if (bSaveChanges)
							SavePlugInFile();
					}
					catch( Exception ex )
					{ Trace.WriteLine("ClosePlugIn(): SavePlugInFile threw exception: " + ex.Message);}


					try
					{ // T R Y
						UpdateSavedProjectFiles();
					}
					catch( Exception ex )
					{ Trace.WriteLine("ClosePlugIn(): UpdateSavedProjectFiles threw exception: " + ex.Message);}

					StringCollection				tempFilesList = new StringCollection();

					try
					{ // T R Y:

						foreach(SingleSequenz sequenz in ActiveMultiSequenz.SingleSequenzList)
						{ // F O R E A C H
							StringCollection	sTemps = sequenz.SequenzDataList.GetTempFiles();

							foreach(string sTemp in sTemps)
								tempFilesList.Add(sTemp);
						} // F O R E A C H

						foreach(MultiSequenz archive in this.MultiSequenzArchive)
						{ // F O R E A C H

							if (archive != null)
							{ // I F

								foreach(SingleSequenz sequenz in archive.SingleSequenzList)
								{ // F O R E A C H
									StringCollection	sTemps = sequenz.SequenzDataList.GetTempFiles();
									foreach(string sTemp in sTemps)
										tempFilesList.Add(sTemp);
								} // F O R E A C H
							} // I F
						} // F O R E A C H

					} // T R Y
					catch( Exception ex )
					{ Trace.WriteLine("ClosePlugIn(): Geathering of project files threw exception: " + ex.Message);}

					try
					{ // T R Y
						m_oFrameTabCtrl.SelectionChanged -= new SelectTabHandler(OnChangedSelectedPluginTab);
						m_oFrameTabCtrl.SelectionChanging -= new SelectTabHandler(OnChangingSelectedPluginTab);
					} // T R Y
					catch( Exception ex )
					{ Trace.WriteLine("ClosePlugIn(): Remove m_oFrameTabCtrl Eventhandlers threw exception: " + ex.Message);}

					try
					{ // T R Y
						if (m_oActiveMultiSequenz != null)
							m_oActiveMultiSequenz.CloseMultiSequenz();
					} // T R Y
					catch( Exception ex )
					{ Trace.WriteLine("ClosePlugIn(): m_oActiveMultiSequenz.CloseMultiSequenz() threw exception: " + ex.Message);}

					try
					{ // T R Y
						if (m_oMultiSequenzArchive != null)
							m_oMultiSequenzArchive.ClosePlugIn();
					} // T R Y
					catch( Exception ex )
					{ Trace.WriteLine("ClosePlugIn(): m_oMultiSequenzArchive.ClosePlugIn() threw exception: " + ex.Message);}

					try
					{ // T R Y
						m_oTabCtrl_Manager.RemoveEventHandlers();
					} // T R Y
					catch( Exception ex )
					{ Trace.WriteLine("ClosePlugIn(): m_oTabCtrl_Manager.RemoveEventHandlers() threw exception: " + ex.Message);}

					try
					{ // T R Y
						m_oTabCtrl_Manager.DeleteTabControls();
					} // T R Y
					catch( Exception ex )
					{ Trace.WriteLine("ClosePlugIn(): m_oTabCtrl_Manager.DeleteTabControls() threw exception: " + ex.Message);}

					try
					{ // T R Y
						m_oTabCtrl_Manager.DeleteOutputPages();
					} // T R Y
					catch( Exception ex )
					{ Trace.WriteLine("ClosePlugIn(): m_oTabCtrl_Manager.DeleteOutputPages() threw exception: " + ex.Message);}

					try
					{ // T R Y
						m_oTreeCtrl_Manager.DeleteTreeView();
					} // T R Y
					catch( Exception ex )
					{ Trace.WriteLine("ClosePlugIn(): m_oTreeCtrl_Manager.DeleteTreeView() threw exception: " + ex.Message);}

					try
					{ // T R Y
						m_oTabCtrl_Manager.RemoveFramePlugInTab_SBOX_M();
					} // T R Y
					catch( Exception ex )
					{ Trace.WriteLine("ClosePlugIn():m_oTabCtrl_Manager.RemoveFramePlugInTab_SBOX_M() threw exception: " + ex.Message);}

					try
					{ // T R Y
						m_oMenuToolbarCtrl_Manager.DeleteMenuToolbarControls();
					} // T R Y
					catch( Exception ex )
					{ Trace.WriteLine("ClosePlugIn():m_oMenuToolbarCtrl_Manager.DeleteMenuToolbarControls threw exception: " + ex.Message);}

					try
					{ // T R Y
						if (m_oMultiSequenzArchive != null)
							m_oMultiSequenzArchive.Dispose();
					} // T R Y
					catch( Exception ex )
					{ Trace.WriteLine("ClosePlugIn(): m_oMultiSequenzArchive.Dispose() threw exception: " + ex.Message);}

					if (! OpenPlugIn_ErrorFlag)
					{ // I F

						try
						{ // T R Y

							System.IO.DirectoryInfo		di = new System.IO.DirectoryInfo(this.ProjectPath);

							System.IO.FileInfo[]		files = di.GetFiles();
							for(int ix=0; ix<files.Length; ix++)
							{ // F O R
								if (! this.m_oSavedProjectFiles.Contains(files[ix].FullName))
								{ // I F
									string		sExt = files[ix].Extension;

									if (! Preferences.ProtectedFileExtensions.Contains(sExt))
									{ // I F
										if (! Preferences.DeleteableFileExtensions.Contains(sExt))
										{ // I F
											string		sMessage = string.Format(Translate("PlugInModule_SBOX_M.ClosePlugIn_Request1",
																				"Beim Schliessen des Projekts wurden im Projektverzeichnis Dateien vom Typ '{0}' gefunden.\r\nDiese sind nicht direkt dem Projekt zugeordnet\r\n\r\nSollen Dateien vom Typ '{1}' aus dem Projektverzeichnis gelöscht werden ?"),
																				sExt,sExt);

											if (System.Windows.Forms.DialogResult.Yes == MessageBox.Show(sMessage,
												Translate("DialogTitle.Info", "Hinweis"),
												MessageBoxButtons.YesNo,
												MessageBoxIcon.Question))
												
												Preferences.DeleteableFileExtensions.Add(sExt);
											else
												Preferences.ProtectedFileExtensions.Add(sExt);
										} // I F

										if (Preferences.DeleteableFileExtensions.Contains(sExt))
										{// I F
											files[ix].Delete();
										} // I F
									} // I F
								} // I F
							} // F O R

							foreach(string sTemp in tempFilesList)
							{ // F O R E A C H
								System.IO.FileInfo	fi = new System.IO.FileInfo(sTemp);
								if (fi.Exists)
									fi.Delete();
							} // F O R E A C H

							if (this.TempFileFolderPath.Length > 0)
							{ // I F
								System.IO.DirectoryInfo		tempdi = new System.IO.DirectoryInfo(this.TempFileFolderPath);
								if (tempdi.Exists)
									tempdi.Delete(true);
							} // I F

						} // T R Y
						catch( Exception exx )
						{ Trace.WriteLine("ClosePlugIn(): Delete temp files threw exception: " + exx.Message);}

					} // I F

				} // T R Y
				catch( Exception ex )
				{ Trace.WriteLine("ClosePlugIn threw exception: " + ex.Message);}
			
			} // T R Y
			finally
			{ // F I N A L L Y

				System.Windows.Forms.Cursor.Current = orgcursor;

			} // F I N A L L Y

			string		strInformationBody = Translate("InformationService.PlugInClose", "PlugIn wurde geschlossen");
			string		strInformationOutputPage = strInformationBody;
			string		strInformationType = strInformationBody;


			this.UserInformationService_Write(eUserInformationServiceType.ProgramStartStop,
												strInformationBody,
												strInformationOutputPage,
												strInformationType,
												null);

			SavePreferences(m_strFamilyPath);

		} // F U N C T I O N :   C L O S E P L U G I N ()



		public void GenerateOutputPage(ITabControl tbcOutputTab)
		{ // F U N C T I O N :   G E N E R A T E O U T P U T P A G E ()
			if (OpenPlugIn_ErrorFlag)
				return;

			if (m_oTabCtrl_Manager == null)
				throw new ArgumentNullException("TabCtrl_Manager m_oTabCtrl_Manager","PlugInModule_SBOX_M:GenerateOutputPage(): Method was called without InitializePlugIn called before");

			m_oTabCtrl_Manager.GenerateOutputPage(tbcOutputTab);

		} // F U N C T I O N :   G E N E R A T E O U T P U T P A G E ()


		public void GenerateBasicControls(ITabControl tbcFrameWorkTab,
											 string sTabCaption,
											 TreeNode trnHardwareDeviceTreeNode,
											 IMenuCommand mnuOnline,
											 IToolControl tblToolBar)
		{ // F U N C T I O N :   G E N E R A T E B A S I C C O N T R O L S ()

			if (OpenPlugIn_ErrorFlag)
				return;

			if (m_oMenuToolbarCtrl_Manager == null)
				throw new ArgumentNullException("MenuToolbarCtrl_Manager m_oMenuToolbarCtrl_Manager","PlugInModule_SBOX_M:GenerateBasicControls(): Method was called without InitializePlugIn called before");

			if (m_oTreeCtrl_Manager == null)
				throw new ArgumentNullException("TreeCtrl_Manager m_oTreeCtrl_Manager","PlugInModule_SBOX_M:GenerateBasicControls(): Method was called without InitializePlugIn called before");

			if (m_oTabCtrl_Manager == null)
				throw new ArgumentNullException("TabCtrl_Manager m_oTabCtrl_Manager","PlugInModule_SBOX_M:GenerateBasicControls(): Method was called without InitializePlugIn called before");

			Trace.Write("Initialisiere Haupt-Controls in GenerateBasicControls()\r\n");

			m_oMenuToolbarCtrl_Manager.InitializeMenuToolbarCtrl_Manager(
			mnuOnline,
				tblToolBar);

			m_oTreeCtrl_Manager.InitializeTreeCtrl_Manager(
				trnHardwareDeviceTreeNode);

			m_oTabCtrl_Manager.InitializeTabCtrl_Manager(
				tbcFrameWorkTab);

			// FramePlugInTab_SBOX_M

			m_oTabCtrl_Manager.GenerateFramePlugInTab_SBOX_M(
				sTabCaption);

			string							strCaption;
			string							strTreeNodeID;
			CTreeNode						treeNode = null;
			System.Windows.Forms.TabPage	oTabPage = null;

			// N E T W O R K
			Trace.Write("Erstelle Network Tab & Tree\r\n");
			strCaption = Translate("CommonTitle.Network", "Kamera-Netzwerk");
			strTreeNodeID = "TreeNode_DeviceNetworkCtrl";

			treeNode = m_oTreeCtrl_Manager.AddTreeNode(
								strCaption,
								strTreeNodeID,
								eTreeCtrlImageIndex.Network_Online,
								null);

			oTabPage = m_oTabCtrl_Manager.AddTabPage(
								strCaption,
								eTabCtrlImageIndex.Network_Online,
								treeNode);

			oTabPage.Name = "OTab_DeviceNetworkCtrl";

			m_oTreeCtrl_Manager.SetTreeNodeInformationTag(
				treeNode,
				oTabPage);

			m_oTreeCtrl_Manager.SetTreeNode_NetworkManager(
				treeNode);

			m_oTabCtrl_Manager.SetTabPage_Main(oTabPage);

			m_oTabCtrl_Manager.SetTabPage_NetworkManager(
				oTabPage);

			Device_NetworkCtrl	network = new Device_NetworkCtrl(
				this);

			oTabPage.Controls.Add(network);
			network.Parent = oTabPage;
			network.Dock = System.Windows.Forms.DockStyle.Fill;
			network.Show();

			AddHelpSupport(oTabPage);
			AddHelpSupport(network);

            // A U F N A H M E C T R L

			Trace.Write("Erstelle Record Tab & Tree\r\n");
			strCaption = Translate("CommonTitle.RecordControl", "Aufnahmesteuerung");
			strTreeNodeID = "TreeNode_RecordManagerCtrl";

			treeNode = m_oTreeCtrl_Manager.AddTreeNode(
				strCaption,
				strTreeNodeID,
				eTreeCtrlImageIndex.Record_Manager,
				null);

			oTabPage = m_oTabCtrl_Manager.AddTabPage(
				strCaption,
				eTabCtrlImageIndex.Record_Manager,
				treeNode);

			oTabPage.Name = "OTab_RecordManagerCtrl";

			m_oTreeCtrl_Manager.SetTreeNodeInformationTag(
				treeNode,
				oTabPage);

			m_oTreeCtrl_Manager.SetTreeNode_RecordManager(
				treeNode);

			m_oTabCtrl_Manager.SetTabPage_RecordManager(
				oTabPage);

			Record_ManagerCtrl		recordCtrl = new Record_ManagerCtrl(this);

			oTabPage.Controls.Add(recordCtrl);
			recordCtrl.Parent = oTabPage;
			recordCtrl.Dock = System.Windows.Forms.DockStyle.Fill;
			recordCtrl.Show();

			AddHelpSupport(oTabPage);
			AddHelpSupport(recordCtrl);

			// A U F N A H M E A R C H I V

			Trace.Write("Erstelle Aufnahmearchiv Tab & Tree\r\n");
			strCaption = Translate("CommonTitle.RecordArchive", "Aufnahmearchiv");
			strTreeNodeID = "TreeNode_RecordArchiveCtrl";

			treeNode = m_oTreeCtrl_Manager.AddTreeNode(
				strCaption,
				strTreeNodeID,
				eTreeCtrlImageIndex.Record_Archive,
				null);

			oTabPage = m_oTabCtrl_Manager.AddTabPage(
				strCaption,
				eTabCtrlImageIndex.Record_Archive,
				treeNode);

			oTabPage.Name = "OTab_RecordArchiveCtrl";

			m_oTreeCtrl_Manager.SetTreeNodeInformationTag(
				treeNode,
				oTabPage);

			m_oTreeCtrl_Manager.SetTreeNode_ArchiveManager(
				treeNode);

			m_oTabCtrl_Manager.SetTabPage_ArchiveManager(
				oTabPage);

			Record_ArchiveCtrl	archiveCtrl = new Record_ArchiveCtrl(this);

			oTabPage.Controls.Add(archiveCtrl);
			archiveCtrl.Parent = oTabPage;
			archiveCtrl.Dock = System.Windows.Forms.DockStyle.Fill;
			archiveCtrl.Show();

			AddHelpSupport(oTabPage);
			AddHelpSupport(archiveCtrl);

			m_oTabCtrl_Manager.AddEventHandlers();

			m_oTabCtrl_Manager.SelectTabPage_NetworkManager();

			LoadPreferences(m_strFamilyPath);

		} // F U N C T I O N :   G E N E R A T E B A S I C C O N T R O L S ()


		public int SavePlugInFile()
		{ // F U N C T I O N :   S A V E P L U G I N F I L E ()

			if (OpenPlugIn_ErrorFlag)
				return 0;

			System.Windows.Forms.Cursor  orgcursor = System.Windows.Forms.Cursor.Current;
			System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.WaitCursor;

			try
			{ // T R Y

				UpdateSavedProjectFiles();

				string				sFileName =	ProjectPath + "SBOx-M Network.sbop";
				FileStream			fileStream = File.Create(sFileName);
				BinaryFormatter		binFormatter = new BinaryFormatter();

				binFormatter.AssemblyFormat = System.Runtime.Serialization.Formatters.FormatterAssemblyStyle.Full;

				PlugInModule_SBOX_M	that = this;

				binFormatter.Serialize(fileStream,that);

				fileStream.Close();
			} // T R Y
			catch(FileNotFoundException )
			{ // C A T C H
				return ((int) OpenPlugInFile_Errors.OpenPlugIn_NoPlugInData);
			} // C A T C H
			finally
			{ 
				System.Windows.Forms.Cursor.Current = orgcursor;
			}

			return ((int) OpenPlugInFile_Errors.OpenPlugIn_Ok);

		} // F U N C T I O N :   S A V E P L U G I N F I L E ()


		public int OpenPlugInFile()
		{ // F U N C T I O N :   O P E N P L U G I N F I L E ()

			if (OpenPlugIn_ErrorFlag)
				return ((int) OpenPlugInFile_Errors.OpenPlugIn_UnknownError);

			// ================================================================================
			int	iReturnValue = ((int) OpenPlugInFile_Errors.OpenPlugIn_Ok);

			// Wait Cursor
			System.Windows.Forms.Cursor  orgcursor = System.Windows.Forms.Cursor.Current;
			System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.WaitCursor;

			// -------------------------------------------------
			// Create Progress Window

			ProgressWindow			progressWindow = null;

			// display a progress window
			if (IsFrameworkFCT && 
				(this.m_oFrameworkVersion.FileMajorPart == 1) &&
				(this.m_oFrameworkVersion.FileMinorPart == 0) &&
				(this.m_oFrameworkVersion.FileBuildPart<10))
			{ // I F 

				progressWindow = new ProgressWindow(
					this as IHelp_Provider,
					this as ITranslation_Provider);

				progressWindow.Text = Translate("DialogTitle.Open", "Öffnen");

				// deactivate user abort until it is unclear, that suspending the system will not
				// destroy the membership of static members in unloaded/reloaded assemblies
				progressWindow.AllowAbort = false;

				// -------------------------------------------------
				// Call the Deserialize_Worker method
				// This is done with the threadpool of the progresswindow.
				progressWindow.StartThread_DoWork(
					new DelegateProgressWindowThread(Deserialize_Worker),
					ThreadPriority.Normal,
					"Deserialize_Worker");

				// -------------------------------------------------
				// Get Process Result
				iReturnValue = (int) progressWindow.ProcessResult;

			} // I F
			else
			{ // E L S E
				object	oResult = Deserialize_Worker(null,null);
				if (oResult is int)
					iReturnValue = (int) oResult;
			} // E L S E


			// -------------------------------------------------
			// Check Network - contains unknown device types ?
			if (iReturnValue == ((int) OpenPlugInFile_Errors.OpenPlugIn_Ok))
			{ // I F

				bool	bDeviceManagerSupport = true;
				foreach(IDevice device in this.ActiveDeviceManager)
				{ // F O R E A C H
					if (! ActiveDeviceManager.IsDeviceSupported((IDevice_NetworkProperties) device))
					{ // I F
						bDeviceManagerSupport = false;
						iReturnValue = ((int) OpenPlugInFile_Errors.OpenPlugIn_UnknownDeviceTypes);
					} // I F
				} // F O R E A C H

				if (bDeviceManagerSupport)
				{ // I F

					// -------------------------------------------------
					// Create Settings Controls for the SingleSequenzes

					int		iMax1 = m_oActiveMultiSequenz.SingleSequenzList.Count;
					for(int i=0;i<iMax1;i++)
						AddDeviceSettingsControls(m_oActiveMultiSequenz.SingleSequenzList[i]);
		
					// -------------------------------------------------
					// Create Archive Controls

					int		iMax2 = m_oMultiSequenzArchive.Count;
					for(int j=0;j<iMax2;j++)
						AddArchiveRecordControls(m_oMultiSequenzArchive[j]);

				} // I F

				// -------------------------------------------------
				// Delete progress window

				if (progressWindow != null)
					progressWindow.End();

				// -------------------------------------------------
				// Update Controls

				UpdateControls();

				// -------------------------------------------------
				// Trigger Events

				ActiveMultiSequenzChanged_Raise(new EventArgs());
				MultiSequenzArchiveChanged_Raise(new EventArgs());

			} // I F
			else if (progressWindow != null)
				progressWindow.End();

			// -------------------------------------------------
			// Re-Create the Savelist
			UpdateSavedProjectFiles();

			// -------------------------------------------------
			// Restore Cursor
			System.Windows.Forms.Cursor.Current = orgcursor;
			return (iReturnValue);

		} // F U N C T I O N :   O P E N P L U G I N F I L E ()


		public object Deserialize_Worker(IProgressCallback	itfProgressCallback, object oProcessData)
		{ // F U N C T I O N :   D E S E R I A L I Z E _ W O R K E R ()
		
			object							oReturnValue = ((int) OpenPlugInFile_Errors.OpenPlugIn_Ok);

			if (itfProgressCallback != null)
				itfProgressCallback.ProcessResult = oReturnValue;

			// Wait Cursor
			System.Windows.Forms.Cursor  orgcursor = System.Windows.Forms.Cursor.Current;
			System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.WaitCursor;

			try
			{ // T R Y

				string				sFileName =	ProjectPath + "SBOx-M Network.sbop";
				FileInfo			fileInfo = new FileInfo(sFileName);
				if (fileInfo.Exists ==  false)
					oReturnValue = ((int) OpenPlugInFile_Errors.OpenPlugIn_NoPlugInData);

				if ((int) oReturnValue == ((int) OpenPlugInFile_Errors.OpenPlugIn_Ok))
				{ // I F
					// -------------------------------------------------
					// Open file
					FileStream				fileStream = fileInfo.Open(FileMode.Open);
					Stream_ProgressWrapper	serializeStream = new Stream_ProgressWrapper(fileStream, (int) (fileStream.Length/50));

					if (itfProgressCallback != null)
					{ // I F
						itfProgressCallback.Begin(0,(int) serializeStream.Length-1);
						itfProgressCallback.SetInfoText(string.Format(Translate("DialogTitle.OpeningProject", "Öffne Projekt: {0} ..."),NetworkName));
						itfProgressCallback.AllowAbort  = false;
						serializeStream.IOBlockFinished += new ProgressIOEventHandler(itfProgressCallback.ProgressIOEventHandler);
					} // I F

					BinaryFormatter			binFormatter = new BinaryFormatter();
					binFormatter.Binder = new ProjectFileBinder();
					PlugInModule_SBOX_M		that = null;
					try
					{ // T R Y

						that = (PlugInModule_SBOX_M) binFormatter.Deserialize(serializeStream);

					} // T R Y
					catch(SerializationException)
					{ // C A T C H
						oReturnValue = ((int) OpenPlugInFile_Errors.OpenPlugIn_ErrorInSerializedData);
					} // C A T C H


					if (itfProgressCallback != null)
						serializeStream.IOBlockFinished -= new ProgressIOEventHandler(itfProgressCallback.ProgressIOEventHandler);

					fileStream.Close();

					if ((int) oReturnValue == ((int) OpenPlugInFile_Errors.OpenPlugIn_Ok))
						if (that != null)
						{ // I F

							// -------------------------------------------------
							// Process 

							if (itfProgressCallback != null)
							{ // I F
								itfProgressCallback.Begin(0,3);
								itfProgressCallback.SetInfoText(string.Format(Translate("DialogTitle.ProcessingProject", "Verarbeite Projekt: {0} ..."), NetworkName));
							} // I F

							this.m_oActiveMultiSequenz = that.m_oActiveMultiSequenz;
							this.m_oMultiSequenzArchive = that.m_oMultiSequenzArchive;

							if (itfProgressCallback != null)
								itfProgressCallback.Increment(1);

							Initialize(this,itfProgressCallback);

							if (itfProgressCallback != null)
								itfProgressCallback.Increment(1);

						} // I F
				} // I F
			} // T R Y
			catch(FileNotFoundException ex)
			{ // C A T C H
	  
				Trace.WriteLine("Deserialize_Worker" + ex.Message);
				oReturnValue = ((int) OpenPlugInFile_Errors.OpenPlugIn_NoPlugInData);

				if (itfProgressCallback != null)
					itfProgressCallback.ProcessResult = oReturnValue;
			} // C A T C H
			catch(SerializationException ex)
			{ // C A T C H
	  
				Trace.WriteLine("Deserialize_Worker" + ex.Message);
				oReturnValue = ((int) OpenPlugInFile_Errors.OpenPlugIn_ErrorInSerializedData);


				if (itfProgressCallback != null)
					itfProgressCallback.ProcessResult = oReturnValue;
			} // C A T C H
			catch(IOException ex)
			{ // C A T C H
				Trace.WriteLine("Deserialize_Worker" + ex.Message);
				oReturnValue = ((int) OpenPlugInFile_Errors.OpenPlugIn_FileAlreadyOpened);


				if (itfProgressCallback != null)
					itfProgressCallback.ProcessResult = oReturnValue;
			} // C A T C H
			catch( Exception ex )
			{ // C A T C H
			  Trace.WriteLine("Deserialize_Worker" + ex.Message);
			  oReturnValue = ((int) OpenPlugInFile_Errors.OpenPlugIn_UnknownError);

			  if (itfProgressCallback != null)
				  itfProgressCallback.ProcessResult = oReturnValue;
			} // C A T C H
			finally
			{ // F I N A L L Y

				// -------------------------------------------------
				// Delete progress window

				if (itfProgressCallback != null)
				{ // I F
					itfProgressCallback.ProcessResult = oReturnValue;
					itfProgressCallback.End();
				} // I F

				// -------------------------------------------------
				// Restore Cursor

				System.Windows.Forms.Cursor.Current = orgcursor;

			} // F I N A L L Y


			return (oReturnValue);

		} // F U N C T I O N :   D E S E R I A L I Z E _ W O R K E R ()


		public void LoadPreferences(string strFamilyPath)
		{ // F U N C T I O N :   L O A D P R E F E R E N C E S ()

			if (OpenPlugIn_ErrorFlag)
				return;

			try
			{ // T R Y

				FileInfo			fileInfo = new FileInfo(strFamilyPath + "Zallevia.FCT.PlugInImplementation.SBOX_M.Preferences.sbos");
				if (fileInfo.Exists)
				{ // I F

					FileStream			fileStream = fileInfo.Open(FileMode.Open);
					BinaryFormatter		binFormatter = new BinaryFormatter();
					Preferences			preferences = null;

					if (fileStream.Length > 0)
					{ // I F
						try
						{ // T R Y
							preferences = (Preferences) binFormatter.Deserialize(fileStream);
						} // T R Y
						catch(SerializationException)
						{ // C A T C H
							Trace.Write("Preferences Deserialisierung fehlgeschlagen");
							preferences = new Preferences();
						} // C A T C H
					} // I F

					fileStream.Close();

					if (preferences != null)
						m_oPreferences = preferences;

				} // I F

			} // T R Y
			catch(Exception)
			{ // C A T C H
				m_oPreferences = new Preferences();
				Trace.Write("Preferences Fileöffnen oder Deserialisierung fehlgeschlagen");
			} // C A T C H

			m_oTabCtrl_Manager.LoadPreferences(strFamilyPath);
			m_oTreeCtrl_Manager.LoadPreferences(strFamilyPath);
			m_oMenuToolbarCtrl_Manager.LoadPreferences(strFamilyPath);

		} // F U N C T I O N :   L O A D P R E F E R E N C E S ()


		public void SavePreferences(string strFamilyPath)
		{ // F U N C T I O N :   S A V E P R E F E R E N C E S ()

			if (OpenPlugIn_ErrorFlag)
				return;

			if (m_oPreferences == null)
				return;

			m_oTabCtrl_Manager.SavePreferences(strFamilyPath);
			m_oTreeCtrl_Manager.SavePreferences(strFamilyPath);
			m_oMenuToolbarCtrl_Manager.SavePreferences(strFamilyPath);

			try
			{ // T R Y

				FileStream			fileStream = File.Create(strFamilyPath + "Zallevia.FCT.PlugInImplementation.SBOX_M.Preferences.sbos");
				BinaryFormatter		binFormatter = new BinaryFormatter();

				binFormatter.AssemblyFormat = System.Runtime.Serialization.Formatters.FormatterAssemblyStyle.Full;
				binFormatter.Serialize(fileStream, m_oPreferences);

				fileStream.Close();

			} // T R Y
			catch(FileNotFoundException)
			{ // C A T C H
			} // C A T C H

		} // F U N C T I O N :   S A V E P R E F E R E N C E S ()


		public void UpdateSavedProjectFiles()
		{ // F U N C T I O N :   U P D A T E S A V E D P R O J E C T F I L E S ()

			m_oSavedProjectFiles.Clear();

			// add plugin file
			string						sPluginFile = ProjectPath + "SBOx-M Network.sbop";
			m_oSavedProjectFiles.Add(sPluginFile);

			// add singlesequenzes files of ActiveMultiSequenz

			foreach(SingleSequenz sequenz in ActiveMultiSequenz.SingleSequenzList)
			{ // F O R E A C H
				StringCollection	sFiles = sequenz.SequenzDataList.GetProjectFiles();

				foreach(string sFile in sFiles)
					m_oSavedProjectFiles.Add(sFile);
			} // F O R E A C H

			// add singlesequenzes filesin archives

			foreach(MultiSequenz archive in this.MultiSequenzArchive)
			{ // F O R E A C H

				if (archive != null)
				{ // I F
					foreach(SingleSequenz sequenz in archive.SingleSequenzList)
					{ // F O R E A C H
						StringCollection	sFiles = sequenz.SequenzDataList.GetProjectFiles();

						foreach(string sFile in sFiles)
							m_oSavedProjectFiles.Add(sFile);
					} // F O R E A C H
				} // I F
			} // F O R E A C H


		} // F U N C T I O N :   U P D A T E S A V E D P R O J E C T F I L E S ()


		public bool InitializePlugIn(string sProjectPlugInDevicePath, 
									string sApplicationDeviceFamilyPath,
									string sDeviceInstanceName,
									ref Image[] imgPlugInImages,
									int iPlugInImageStartIndex)
		{ // F U N C T I O N :  I N I T I A L I Z E P L U G I N ()

			bool		bReturnValue;

			if (OpenPlugIn_ErrorFlag)
			{ // I F
				System.Threading.Thread.Sleep(200); // wait 200ms 
				bReturnValue = false;
				
			} // I F
			else
			{ // I F
				bReturnValue = true;
				m_strProjectPath		   = sProjectPlugInDevicePath;
				m_strFamilyPath		   = sApplicationDeviceFamilyPath;
				m_strNetworkName		   = sDeviceInstanceName;
				m_ulNetworkID	= ((ulong) m_strNetworkName.GetHashCode()) + ((ulong) DateTime.Now.GetHashCode());
			
				m_oExecutingAssembly = System.Reflection.Assembly.GetExecutingAssembly();
				m_ExecutingAssemblyVersion = System.Reflection.Assembly.GetExecutingAssembly().GetName().Version;
				

				// -------------------------------------------------
				// create the translation support
				string		strTranslationPath = m_strFamilyPath + "Zallevia.FCT.PlugInImplementation.SBOX_M.TranslationTable.xml";
				if (! CreateTranslationSupport(strTranslationPath))
				{ // I F
					bReturnValue= false;
				} // I F


				if (! CheckPlugInFiles())
				{ // I F
					bReturnValue= false;
					m_bOpenPlugIn_ErrorFlag = true;

					string		sMessage;
					sMessage = Translate("PlugInModule_SBOX_M.OpenPlugIn_Error4", "Konnte Projekt nicht erfolgreich öffnen. Einige der Dateien sind schreibgeschützt oder werden momentan von einem anderen Programm verwendet.");
					sMessage = sMessage + "\r\n" + Translate("PlugInModule_SBOX_M.OpenPlugIn_Error_UserClose", "Bitte schliessen Sie das Projekt wieder.");

					MessageBox.Show(sMessage,
						Translate("DialogTitle.Error", "Fehler"));
				} // I F

				if (bReturnValue)
				{ // I F
					// -------------------------------------------------
					// Get Framework Information

					if (m_oFrameworkVersion.OriginalFilename == "ZalleviaConfigurationTool.exe")
					{ // I F
						// -------------------------------------------------
						// ZalleviaConfigurationTool.exe
						
						m_bIsFrameworkFCT = true;

						bool	bStreamingOk = true;

						if (m_oFrameworkVersion.FileMajorPart<1) 
							bStreamingOk = false;

						if (m_oFrameworkVersion.FileMajorPart == 1) 
							if (m_oFrameworkVersion.FileMinorPart == 0) 
								if (m_oFrameworkVersion.FileBuildPart<10)
									bStreamingOk = false;

						if (! bStreamingOk)
						{ // I F
							// -------------------------------------------------
							// Use Temp Files and Folders for Device Storage

							this.m_bUseTempFileFolder = true;

						} // I F
						else
						{ // E L S E
							// -------------------------------------------------
							// Use Application Files for Device Storage

							this.m_bUseTempFileFolder = false;

						} // E L S E

					
					} // I F
					else
					{ // E L S E
						// unknown .exe 

						m_bIsFrameworkFCT = false;
						this.m_bUseTempFileFolder = true;

					} // E L S E


					// -------------------------------------------------
					// Create Preferences Object
					m_oPreferences = new Preferences();


					// -------------------------------------------------
					// Create MultiSequenzes

					m_oActiveMultiSequenz		= new MultiSequenz(this as IDevicePlugInModule_SBOX_M);
					m_oMultiSequenzArchive	= new MultiSequenzList(this as IDevicePlugInModule_SBOX_M);

					m_oMenuToolbarCtrl_Manager = new MenuToolbarCtrl_Manager(this);
					m_oTreeCtrl_Manager = new TreeCtrl_Manager(this);
					m_oTabCtrl_Manager = new TabCtrl_Manager(this);

					m_oTreeCtrl_Manager.LoadImages(ref imgPlugInImages, iPlugInImageStartIndex);

					ActiveMultiSequenzChanged_Raise(new EventArgs());
					MultiSequenzArchiveChanged_Raise(new EventArgs());

				} // I F
			} // I F

			return (bReturnValue);

		} // F U N C T I O N :   I N I T I A L I Z E P L U G I N ()



		public void OpenPlugIn(ITabControl tbcFrameWorkTab,
			string sTabCaption,
			ITabControl tbcOutputTab,
			TreeNode trnHardwareDeviceTreeNode,
			IMenuCommand mnuOnline,
			IToolControl tblToolBar,
			DelegateSendFrameWorkCommand dgtSendFrameWorkCommand,
			object dgtDynamicHelpDelegate)
		{ // S U B :   O P E N P L U G I N ()

			if (OpenPlugIn_ErrorFlag)
			{ // I F
				System.Threading.Thread.Sleep(200); // wait 200ms -> seemingly .net does the serialize request on another thread, so this thread will die before
					// SerializeNetworkThread->CreatePDO_RunTime() has returned
				return;
			} // I F

			try
			{ // T R Y


				if ((m_oTreeCtrl_Manager == null) || (m_oTabCtrl_Manager == null) ||
					(m_oMenuToolbarCtrl_Manager == null))
					return;

				m_dgtSendFrameWorkCommand = dgtSendFrameWorkCommand;
				m_dgtDynamicHelpDelegate = dgtDynamicHelpDelegate;

				// Help Support

				CreateHelpSupport(m_strFamilyPath+"Help\\Zallevia.FCT.PlugInImplementation.SBOX_M.Help.xml",
								   m_strFamilyPath+"Help");

				m_oFrameTabCtrl = tbcFrameWorkTab;
				m_oFrameTabCtrl.SelectionChanged += new SelectTabHandler(OnChangedSelectedPluginTab);
				m_oFrameTabCtrl.SelectionChanging += new SelectTabHandler(OnChangingSelectedPluginTab);

				GenerateBasicControls(
					tbcFrameWorkTab,
					sTabCaption,
					trnHardwareDeviceTreeNode,
					mnuOnline,
					tblToolBar);

				GenerateOutputPage(
					tbcOutputTab);

				string				sFileName =	ProjectPath + "SBOx-M Network.sbop";
				FileInfo			fileInfo = new FileInfo(sFileName);
				if (fileInfo.Exists)
				{ // I F
					int		iReturn = OpenPlugInFile();

					if (iReturn != ((int) OpenPlugInFile_Errors.OpenPlugIn_Ok))
					{ // I F

						m_bOpenPlugIn_ErrorFlag = true;

						if (m_oMultiSequenzArchive != null)
						{ // I F
							m_oMultiSequenzArchive.ClosePlugIn();
							m_oMultiSequenzArchive.Dispose();
							m_oMultiSequenzArchive = null;
						} // I F

						if (m_oActiveMultiSequenz != null)
						{ // I F
							m_oActiveMultiSequenz.CloseMultiSequenz();
							m_oActiveMultiSequenz.Dispose();
							m_oActiveMultiSequenz = null;
						} // I F

						this.m_oMultiSequenzArchive	= new MultiSequenzList(this as IDevicePlugInModule_SBOX_M);
						this.m_oActiveMultiSequenz		= new MultiSequenz(this as IDevicePlugInModule_SBOX_M);

						ActiveMultiSequenzChanged_Raise(new EventArgs());
						MultiSequenzArchiveChanged_Raise(new EventArgs());

						string	sMessage;
						switch (iReturn)
						{ // S W I T C H
							case (int) OpenPlugInFile_Errors.OpenPlugIn_NoPlugInData:
								sMessage = Translate("PlugInModule_SBOX_M.OpenPlugIn_Error1", "Konnte Projekt nicht erfolgreich öffnen. Projektdateien fehlen");
								break;
							case (int) OpenPlugInFile_Errors.OpenPlugIn_ErrorInSerializedData:
								sMessage = Translate("PlugInModule_SBOX_M.OpenPlugIn_Error2", "Konnte Projekt nicht erfolgreich öffnen. Inkompatible oder fehlende Plugin- bzw. Gerätedateien");
								break;
							case (int) OpenPlugInFile_Errors.OpenPlugIn_UnknownDeviceTypes:
								sMessage = Translate("PlugInModule_SBOX_M.OpenPlugIn_Error3", "Konnte Projekt nicht erfolgreich öffnen. Enthaltene Geräte erforden eine neuere Version des FCT PlugIns");
								break;
							case (int) OpenPlugInFile_Errors.OpenPlugIn_FileAlreadyOpened:
								sMessage = Translate("PlugInModule_SBOX_M.OpenPlugIn_Error4", "Konnte Projekt nicht erfolgreich öffnen. Einige der Dateien sind schreibgeschützt oder werden momentan von einem anderen Programm verwendet.");
								break;
							default:
								sMessage = Translate("PlugInModule_SBOX_M.OpenPlugIn_Error", "Konnte Projekt nicht erfolgreich öffnen.");
								break;
						} // S W I T C H

						sMessage = sMessage + "\r\n" + Translate("PlugInModule_SBOX_M.OpenPlugIn_Error_UserClose", "Bitte schliessen Sie das Projekt wieder.");
			
						MessageBox.Show(sMessage, Translate("DialogTitle.Error", "Fehler"));

						throw new Exception(sMessage);

					} // I F
				} // I F

				UpdateControls();
				ModifiedFlag = false;

				string		strInformationBody = Translate("InformationService.PlugInOpen", "PlugIn wurde geöffnet");
				string		strInformationOutputPage = strInformationBody;
				string		strInformationType = strInformationBody;


				this.UserInformationService_Write(eUserInformationServiceType.ProgramStartStop,
					strInformationBody,
					strInformationOutputPage,
					strInformationType,
					null);

			} // T R Y
			catch( Exception ex )
			{ // C A T C H

				this.m_bOpenPlugIn_ErrorFlag = true;

				throw ex;

			} // C A T C H

		} // S U B :   O P E N P L U G I N ()



		public int SendPlugInCommand(ePlugInCommando PlugInCommando, ref object InOutObject)
		{ // F U N C T I O N :   S E N D P L U G I N C O M M A N D ()

			if (OpenPlugIn_ErrorFlag)
			{ // I F
				System.Threading.Thread.Sleep(200); // wait 200ms
				return (0);
			} // I F

			int		iReturnValue = 0;

			switch (PlugInCommando)
			{ // S W I T C H
				case ePlugInCommando.eBeforeRename_DeviceInstanceName:
					OnBeforeDeviceInstanceNameChanged((string) InOutObject);
					break;
				case ePlugInCommando.eRename_DeviceInstanceName:
					string	strOldName = NetworkName;
					if (! OnDeviceInstanceNameChanged((string) InOutObject))
						InOutObject = strOldName;
					break;
				case ePlugInCommando.eBeforeChange_Repository:
					OnBeforeRepositoryChanged();
					break;
				case ePlugInCommando.eChange_Repository:
					OnRepositoryChanged((string) InOutObject);
					break;
				case ePlugInCommando.eQuery_Modified:
					iReturnValue = 0;
					if (ModifiedFlag)
						iReturnValue = 1;
					break;
				case ePlugInCommando.eQuery_SaveSupported:
					iReturnValue = 1;
					break;
				case ePlugInCommando.eChange_Language:
					Language = (string) InOutObject;
					break;
				case ePlugInCommando.SaveMeasureData:
				case ePlugInCommando.eSave:
					SavePreferences(m_strFamilyPath);
					iReturnValue = SavePlugInFile();
					ModifiedFlag = false;
					break;
			} // S W I T C H

			return (iReturnValue);

		} // F U N C T I O N :   S E N D P L U G I N C O M M A N D ()



		/// <summary>
		/// Function to check if plugin folder and contents are available
		/// </summary>
		/// <returns></returns>
		protected bool CheckPlugInFiles()
		{ // F U N C T I O N :   C H E C K P L U G I N F I L E S ()

			bool		bReturnValue = true;

			System.IO.DirectoryInfo dirInfo = new System.IO.DirectoryInfo(ProjectPath);

			System.IO.FileInfo[] fileInfo = dirInfo.GetFiles();

			for (int ix=0;(ix<fileInfo.Length) &&(bReturnValue != false);ix++)
				if (fileInfo[ix] != null)
					if (fileInfo[ix].Exists)
						if ((fileInfo[ix].Extension == ".sbop") || (fileInfo[ix].Extension == ".sbov"))
						{ // R E A D   W R I T E    T E S T   W H E T H E R   F I L E   I S   A V A I L A B L E

							try
							{ // T R Y
								System.IO.FileStream		stream;
								stream = fileInfo[ix].Open(FileMode.Open,FileAccess.ReadWrite,FileShare.Read);
								
								if ((!stream.CanRead) ||
									(!stream.CanWrite))
									bReturnValue = false;

								stream.Close();
							} // T R Y
							catch
							{ // C A T C H
								bReturnValue = false;
							} // C A T C H

						} // R E A D   W R I T E    T E S T   W H E T H E R   F I L E   I S   A V A I L A B L E


			return (bReturnValue);

		} // F U N C T I O N :   C H E C K P L U G I N F I L E S ()

		public bool OpenPlugIn_ErrorFlag
		{ // P R O P E R T Y   O P E N P L U G I N _ E R R O R F L A G
			get
			{ return (this.m_bOpenPlugIn_ErrorFlag); }
		} // P R O P E R T Y   O P E N P L U G I N _ E R R O R F L A G

		public bool IsFrameworkFCT
		{ // P R O P E R T Y   I S F R A M E W O R K F C T
			get
			{ return (this.m_bIsFrameworkFCT); }
		} // P R O P E R T Y   I S F R A M E W O R K F C T

		public FileVersionInfo FrameworkVersion
		{ // P R O P E R T Y   F R A M E W O R K V E R S I O N
			get
			{ return (this.m_oFrameworkVersion); }
		} // P R O P E R T Y   F R A M E W O R K V E R S I O N

		#endregion Operations

		#region Delegates
		#endregion Delegates

		#region Assembly Stuff

		private static Assembly LoadAssembly_Resolver( System.Object sender, System.ResolveEventArgs args)
		{ // R E S O L V E E V E N T H A N D L E R
			int			nof = args.Name.IndexOf(",", 0, args.Name.Length);
			string		aname = args.Name;

			if (nof > 0)
				aname = args.Name.Substring(0, nof);

			if (aname.EndsWith(".resources"))
				aname = args.Name.Substring(0, aname.Length - 10);

			
			Assembly asamb = null;

			AssemblyName assamb2 = new AssemblyName();
			assamb2.Name = aname;

			
			m_iLoadAssembly_Resolver_ReentrantCounter++;

			if (m_iLoadAssembly_Resolver_ReentrantCounter<2)
				asamb = System.Reflection.Assembly.Load(assamb2);
			else
			{
				// reset
				m_iLoadAssembly_Resolver_ReentrantCounter=0;

				string		strErrorMessage = "File " + aname + "not found";
				throw (new System.IO.FileNotFoundException(strErrorMessage));
				
			}

			// reset
			m_iLoadAssembly_Resolver_ReentrantCounter=0;
			return asamb;

		} // R E S O L V E E V E N T H A N D L E R

	
		public Assembly ExecutingAssembly
		{ // P R O P E R T Y   E X E C U T I N G   A S S E M B L Y
			get
			{ return (m_oExecutingAssembly); }
		} // P R O P E R T Y   E X E C U T I N G   A S S E M B L Y

		public System.Version ExecutingAssemblyVersion
		{ // P R O P E R T Y   E X E C U T I N G   A S S E M B L Y   V E R S I O N
			get
			{ return (m_ExecutingAssemblyVersion); }
		} // P R O P E R T Y   E X E C U T I N G   A S S E M B L Y   V E R S I O N

		/// <summary>
		/// Binds the types a project file holds: those of this plug-in, of a device plug-in (an
		/// assembly with an IDevice_PlugInManager) and the ArrayList their lists keep. Any other
		/// type refuses the file as incompatible data before an object of it is made.
		/// </summary>
		private class ProjectFileBinder : SerializationBinder
		{ // C L A S S   P R O J E C T F I L E B I N D E R
			public override Type BindToType(string strAssemblyName, string strTypeName)
			{ // B I N D T O T Y P E
				Assembly	oAssembly = null;
				try { oAssembly = Assembly.Load(strAssemblyName); } catch (Exception) {}

				bool		bKnown = (oAssembly == typeof(PlugInModule_SBOX_M).Assembly)
					|| (oAssembly == typeof(ArrayList).Assembly && strTypeName == typeof(ArrayList).FullName);
				if (oAssembly != null && !bKnown)
					foreach (Type oType in oAssembly.GetTypes())
						bKnown |= typeof(IDevice_PlugInManager).IsAssignableFrom(oType);

				if (!bKnown)
					throw new SerializationException("Type " + strTypeName + ", " + strAssemblyName + " is not part of a project");
				return oAssembly.GetType(strTypeName, true);
			} // B I N D T O T Y P E
		} // C L A S S   P R O J E C T F I L E B I N D E R
		#endregion Assembly Stuff

		#region File and Path Access

		public string ProjectPath
		{ // P R O P E R T Y   P R O J E C T P A T H
			get 
			{ return (m_strProjectPath); }
			
		} // P R O P E R T Y   P R O J E C T P A T H


		public string FamilyPath
		{ // P R O P E R T Y   F A M I L Y P A T H
			get 
			{ return (m_strFamilyPath); }

		} // P R O P E R T Y   F A M I L Y P A T H

		public bool ModifiedFlag
		{ // P R O P E R T Y   M O D I F I E D F L A G
			get 
			{ 
				// -------------------------------------------------------------
				// check for changed archive, active multisequenz and preferences
				bool		bChanged = false;

				// Check if Archive has changed
				if (m_oMultiSequenzArchive != null)
					if (m_oMultiSequenzArchive.ModifiedFlag)
						bChanged = true;

				// Check if ActiveMultiSequenz has changed
				if (m_oActiveMultiSequenz != null)
					if (m_oActiveMultiSequenz.ModifiedFlag)
						bChanged = true;

				// Check refreshed preferences
				if (m_oPreferences != null)
					if (m_oPreferences.ModifiedFlag)
						bChanged = true;

				if (bChanged)
					m_bModifiedFlag = true;

				return (m_bModifiedFlag); 
			}

			set 
			{ 
				m_bModifiedFlag = value;
				if (m_oMultiSequenzArchive != null)
					m_oMultiSequenzArchive.ModifiedFlag = value;
				if (m_oActiveMultiSequenz != null)
					m_oActiveMultiSequenz.ModifiedFlag = value;

				if (m_oPreferences != null)
					m_oPreferences.ModifiedFlag = value;
			}
		} // P R O P E R T Y   M O D I F I E D F L A G

		#endregion File and Path Access

		#region Controls
		public TreeCtrl_Manager TreeCtrl_Manager
		{ // P R O P E R T Y   T R E E C T R L _ M A N A G E R
			get
			{ return (m_oTreeCtrl_Manager); }
		} // P R O P E R T Y   T R E E C T R L _ M A N A G E R

		public TabCtrl_Manager TabCtrl_Manager
		{ // P R O P E R T Y   T A B C T R L _ M A N A G E R
			get
			{ return (m_oTabCtrl_Manager); }
		} // P R O P E R T Y   T A B C T R L _ M A N A G E R

		#endregion Controls

		#region Events MultiSequenz, MultiSequenzArchive, ActiveDeviceManager
		private	void ActiveMultiSequenzChanged_Raise(EventArgs e)
		{ // F U N C T I O N :   A C T I V E M U L T I S E Q U E N Z C H A N G E D _ R A I S E ()

			if (ActiveMultiSequenzChanged != null)
				ActiveMultiSequenzChanged(this,e);

		} // F U N C T I O N :   A C T I V E M U L T I S E Q U E N Z C H A N G E D _ R A I S E ()


		private	void MultiSequenzArchiveChanged_Raise(EventArgs e)
		{ // F U N C T I O N :   M U L T I S E Q U E N Z A R C H I V E C H A N G E D _ R A I S E ()

			if (MultiSequenzArchiveChanged != null)
				MultiSequenzArchiveChanged(this,e);

		} // F U N C T I O N :   M U L T I S E Q U E N Z A R C H I V E C H A N G E D _ R A I S E ()



		public MultiSequenz ActiveMultiSequenz
		{ // P R O P E R T Y   A C T I V E M U L T I S E Q U E N Z
			get
			{ return (m_oActiveMultiSequenz); }
		} // P R O P E R T Y   A C T I V E M U L T I S E Q U E N Z


		public DeviceManager ActiveDeviceManager
		{ // P R O P E R T Y   A C T I V E D E V I C E M A N A G E R
			get
			{ 
                if (m_oActiveMultiSequenz == null)
					return (null);

				else
					return (m_oActiveMultiSequenz.DeviceManager);

			}
		} // P R O P E R T Y   A C T I V E D E V I C E M A N A G E R


		public MultiSequenzList MultiSequenzArchive
		{ // P R O P E R T Y   M U L T I S E Q U E N Z A R C H I V E
			get
			{ return (m_oMultiSequenzArchive); }
		} // P R O P E R T Y   M U L T I S E Q U E N Z A R C H I V E


		public	Preferences Preferences
		{ // P R O P E R T Y   P R E F E R E N C E S
			get
			{ return (m_oPreferences); }
		} // P R O P E R T Y   P R E F E R E N C E S



		#endregion Events MultiSequenz, MultiSequenzArchive, ActiveDeviceManager

		#region Help

		public object HelpDelegate
		{ // P R O P E R T Y   H E L P D E L E G A T E
			get
			{ return (this.m_dgtDynamicHelpDelegate); }
		} // P R O P E R T Y   H E L P D E L E G A T E

		public IHelp_Host HelpHost
		{ // P R O P E R T Y   H E L P H O S T
			get
			{ return (this as IHelp_Host); }
		} // P R O P E R T Y  H E L P H O S T

		public void AddHelpSupport(Object oObject)
		{ // O P E R A T I O N   A D D H E L P S U P P O R T 

			if (m_oHelpSupport != null)
				if (oObject is System.Windows.Forms.Control)
				{ // I F

					System.Windows.Forms.Control	oControl = (System.Windows.Forms.Control) oObject;

					if (oControl.Controls.Count > 0)
						m_oHelpSupport.AddHelpSupport(oObject);

					else
						m_oHelpSupport.AddHelpSupport(oControl);
					
				} // I F
				else
				{ // E L S E

					if (oObject is CTreeNode)
						m_oHelpSupport.AddHelpSupport((CTreeNode)oObject);

					else
						m_oHelpSupport.AddHelpSupport(oObject);
				} // E L S E

		} // E N D :   O P E R A T I O N   A D D H E L P S U P P O R T 


		#endregion Help

		#region Language Support

		public string	Language
		{ // P R O P E R T Y   L A N G U A G E
			get
			{ 

				if ((m_strLanguage == null) || (m_strLanguage == ""))
					m_strLanguage = "DE";
				return (m_strLanguage); 
			}

			set
			{ 

				try
				{ // T R Y
					if ((value == null) || (value == ""))
						value = "DE";

					m_strLanguage = value;

					if (m_oTranslationTable != null)
						m_oTranslationTable.SetLanguage(value);

					if (m_oHelpSupport != null)
						m_oHelpSupport.SetNationalLanguage(value);

					OnLanguageChanged(null);
				} // T R Y
				catch(Exception ex)
				{ // C A T C H
					Trace.WriteLine("set_Languag " + ex.Message);
				} // C A T C H

			}
		} // P R O P E R T Y   L A N G U A G E


		public event EventHandler LanguageChanged;
		protected virtual void OnLanguageChanged(EventArgs e)
		{ // F U N C T I O N :   O N L A N G U A G E C H A N G E D ()

			if (LanguageChanged != null)
				LanguageChanged(this, e);

		} // F U N C T I O N :   O N L A N G U A G E C H A N G E D ()


		public bool CreateTranslationSupport(string strTranslationPath)
		{ // F U N C T I O N :   C R E A T E T R A N S L A T I O N S U P P O R T ()

			try
			{ // T R Y

				m_oTranslationTable = new Base.Translation.TranslationTable(strTranslationPath);

				if (Language.Length>0)
					m_oTranslationTable.SetLanguage(Language);

			} // T R Y
			catch
			{ // C A T C H
				MessageBox.Show("Couldn't load Translation Table.","Error");
				return (false);
			} // C A T C H

			
			return (true);

		} // F U N C T I O N :   C R E A T E T R A N S L A T I O N S U P P O R T ()


		public ITranslation_Host Translation_Host
		{ // P R O P E R T Y   T R A N S L A T I O N H O S T
			get
			{ return (this as ITranslation_Host); }
		} // P R O P E R T Y   T R A N S L A T I O N H O S T


		public string Translate(string strID)
		{ // F U N C T I O N :   S T R I N G   T R A N S L A T E ()

			if (m_oTranslationTable != null)
				return (m_oTranslationTable.Translate(strID));

			else
				return ("");

		} // F U N C T I O N :   S T R I N G   T R A N S L A T E ()


		public string Translate(string strID, string strDefault)
		{ // F U N C T I O N :   S T R I N G   T R A N S L A T E ()

			if (strID == null)
				return (strDefault);

			if (Translation_Host == null)
				return (strDefault);

			string		strReturn = Translate(strID);

			if (strReturn == null)
			{ // I F
				System.Diagnostics.Trace.Write("Translate: String not found " + strID + "\r\n");
				return (strDefault);

			} // I F
			else
				return (strReturn);

		} // F U N C T I O N :   S T R I N G   T R A N S L A T E ()



		public	event EventHandler EnvironmentChanged;

		protected void EnvironmentChanged_Raise()
		{ // F U N C T I O N :   E N V I R O N M E N T C H A N G E D _ R A I S E ()
			if (EnvironmentChanged != null)
				EnvironmentChanged(this,null);

		} // F U N C T I O N :   E N V I R O N M E N T C H A N G E D _ R A I S E ()

		#endregion Language Support

		#region Change Name members (Device / Sequenz / Project)
		public string NetworkName
		{ // P R O P E R T Y   N E T W O R K N A M E
			get
			{ return (m_strNetworkName); }

		} // P R O P E R T Y   N E T W O R K N A M E


		public ulong NetworkID
		{ // P R O P E R T Y   N E T W O R K I D
			get
			{ return (m_ulNetworkID); }

		} // P R O P E R T Y   N E T W O R K I D

		private bool SetNetworkName(string strNetworkName, bool bSendFrameWorkCommand)
		{ // F U N C T I O N :   S E T N E T W O R K N A M E ()

			// -------------------------------------------------------------
			// normal rename
			if (strNetworkName != m_strNetworkName)
				if (bSendFrameWorkCommand && m_dgtSendFrameWorkCommand != null)
				{ // I F

					// ---------------------------------------
					// Request to change network name
					if (m_dgtSendFrameWorkCommand(this,eFrameWorkCommand.eRequestRename_DeviceInstanceName,strNetworkName) != 0)
					{ // I F

						// ---------------------------------------
						// Send Change delegate, so Framework can take action
						string		strMatch = m_strNetworkName + "." + strNetworkName;

						m_dgtSendFrameWorkCommand(this,eFrameWorkCommand.eStartRename_DeviceInstanceName,strMatch);
					
						return (true);

					} // I F

					else
						return (false);

				} // I F
				else
				{ // E L S E

					if (ActiveDeviceManager != null)
					{ // I F

						try
						{ // T R Y

							// ---------------------------------------
							// Create New Unique Networkname
							ulong		ulNetworkID = this.NetworkID;

							if (m_strNetworkName != strNetworkName)
							{ // I F

								ulNetworkID = ((ulong) strNetworkName.GetHashCode()) + ((ulong) DateTime.Now.GetHashCode());


								// ---------------------------------------
								// Change Network Name at Device Manager

								ActiveDeviceManager.SetNetworkName(strNetworkName,ulNetworkID);

								// Change Tab Text

								this.m_oTabCtrl_Manager.SetNetworkName(strNetworkName);
					
								// Change Tree Node Text
								this.m_oTreeCtrl_Manager.SetNetworkName(strNetworkName);

								// Change member
								m_strNetworkName = strNetworkName;
								m_ulNetworkID = ulNetworkID;
								m_bModifiedFlag=true;
				
								EnvironmentChanged_Raise();
								return (true);

							} // I F

						} // T R Y
						catch(Exception)
						{ // C A T C H

							return(false);

						} // C A T C H

					} // I F

				} // E L S E

			return (false);

		} // F U N C T I O N :   S E T N E T W O R K N A M E ()
		
		public bool SetDeviceName(SingleSequenz oSingleSequenz,string strDeviceName)
		{ // F U N C T I O N :   S E T D E V I C E N A M E ()

			if (oSingleSequenz.Device == null)
				return (false);

			bool	bModified = false;

			if (m_oActiveMultiSequenz != null)
			{ // I F

				try
				{ // T R Y

					if (((IDevice_NetworkProperties) oSingleSequenz.Device).SetDeviceName(strDeviceName))
						bModified = true;

					strDeviceName = ((IDevice_NetworkProperties) oSingleSequenz.Device).DeviceName;

				} // T R Y
				catch(Exception ex)
				{ // C A T C H
					throw new Exception("Could not Set Device Name",ex);
				} // C A T C H

			
				TreeNode	tmpNode = null;

				tmpNode = m_oTabCtrl_Manager.TabPage_DeviceSettings_SetTabName(oSingleSequenz,strDeviceName);

				if (tmpNode != null)
					m_oTreeCtrl_Manager.TreeNode_SetNodeName(tmpNode,strDeviceName);

				return (bModified);
			} // I F

			else
				return (false);

		} // F U N C T I O N :   S E T D E V I C E N A M E ()


		public bool SetArchiveName(MultiSequenz oMultiSequenz,string strArchiveName)
		{ // F U N C T I O N :   S E T A R C H I V E N A M E ()


			if (oMultiSequenz != null)
			{ // I F
			
				oMultiSequenz.MultiSequenzName = strArchiveName;

				TreeNode	tmpNode = null;

				tmpNode = m_oTabCtrl_Manager.TabPage_ArchiveRecord_SetTabName(oMultiSequenz,strArchiveName);

				if (tmpNode != null)
					m_oTreeCtrl_Manager.TreeNode_SetNodeName(tmpNode,strArchiveName);

				return (true);
			
			} // I F

			else
				return (false);


		} // F U N C T I O N :   S E T A R C H I V E N A M E ()


	
		/// <summary>
		/// Calls the BeforeProjectPathChanged methods in all SequenzData objects
		/// </summary>
		/// <returns></returns>
		public bool OnBeforeRepositoryChanged()
		{ // F U N C T I O N :   O N B E F O R E R E P O S I T O R Y C H A N G E D ()

			foreach(SingleSequenz	sequenz in this.ActiveMultiSequenz.SingleSequenzList)
				sequenz.SequenzDataList.BeforeProjectPathChanged();

			foreach(MultiSequenz archive in this.MultiSequenzArchive)
				if (archive != null)
					foreach(SingleSequenz sequenz in archive.SingleSequenzList)
						sequenz.SequenzDataList.BeforeProjectPathChanged();

			return (true);

		} // F U N C T I O N :   O N B E F O R E R E P O S I T O R Y C H A N G E D ()


		/// <summary>
		/// Sets the new project path and calls the ProjectPathChanged methods in all SequenzData objects
		/// </summary>
		/// <param name="_sNewName"></param>
		public bool OnRepositoryChanged(string _sNewName)
		{ // F U N C T I O N :   O N R E P O S I T O R Y C H A N G E D ()

			if (m_strProjectPath != _sNewName)
			{ // I F
				m_strProjectPath = _sNewName;

				foreach(SingleSequenz	sequenz in this.ActiveMultiSequenz.SingleSequenzList)
					sequenz.SequenzDataList.ProjectPathChanged(_sNewName);

				foreach(MultiSequenz archive in this.MultiSequenzArchive)
					if (archive != null)
						foreach(SingleSequenz sequenz in archive.SingleSequenzList)
							sequenz.SequenzDataList.ProjectPathChanged(_sNewName);

				EnvironmentChanged_Raise();

			} // I F

			return (true);

		} // F U N C T I O N :   O N R E P O S I T O R Y C H A N G E D ()



		/// <summary>
		/// Calls the BeforeNetworkNameChanged methods in all SequenzData objects
		/// </summary>
		/// <param name="_sNewName"></param>
		/// <returns></returns>
		public bool OnBeforeDeviceInstanceNameChanged(string _sNewName)
		{ // F U N C T I O N :   O N B E F O R E D E V I C E I N S T A N C E N A M E C H A N G E D ()

			foreach(SingleSequenz	sequenz in this.ActiveMultiSequenz.SingleSequenzList)
				sequenz.SequenzDataList.BeforeNetworkNameChanged(_sNewName);

			foreach(MultiSequenz archive in this.MultiSequenzArchive)
				if (archive != null)
					foreach(SingleSequenz sequenz in archive.SingleSequenzList)
						sequenz.SequenzDataList.BeforeNetworkNameChanged(_sNewName);

			return (true);

		} // F U N C T I O N :   O N B E F O R E D E V I C E I N S T A N C E N A M E C H A N G E D ()


		/// <summary>
		/// Renames the network and calls the NetworkNameChanged methods in all SequenzData objects
		/// </summary>
		/// <param name="_sNewName"></param>
		public bool OnDeviceInstanceNameChanged(string _sNewName)
		{ // F U N C T I O N :   O N D E V I C E I N S T A N C E N A M E C H A N G E D ()

			if (this.SetNetworkName(_sNewName,false) == false)
				return (false);

			foreach(SingleSequenz	sequenz in this.ActiveMultiSequenz.SingleSequenzList)
				sequenz.SequenzDataList.NetworkNameChanged(_sNewName);

			foreach(MultiSequenz archive in this.MultiSequenzArchive)
				if (archive != null)
					foreach(SingleSequenz sequenz in archive.SingleSequenzList)
						sequenz.SequenzDataList.NetworkNameChanged(_sNewName);

			return (true);

		} // F U N C T I O N :   O N D E V I C E I N S T A N C E N A M E C H A N G E D ()


		#endregion Change Name members (Device / Sequenz / Project)

		#region Display Update

		public	event EventHandler	DisplayUpdate;

		protected void DisplayUpdate_Raise()
		{ // F U N C T I O N :   D I S P L A Y U P D A T E _ R A I S E ()
			if (DisplayUpdate != null)
				DisplayUpdate(this,null);

		} // F U N C T I O N :   D I S P L A Y U P D A T E _ R A I S E ()

		public void UpdateControls()
		{ // S U B :   U P D A T E C O N T R O L S ()

			if (m_oMenuToolbarCtrl_Manager != null)
				m_oMenuToolbarCtrl_Manager.UpdateControls();

			if (m_oTreeCtrl_Manager != null)
				m_oTreeCtrl_Manager.UpdateControls();

			if (m_oTabCtrl_Manager != null)
				m_oTabCtrl_Manager.UpdateControls();

			DisplayUpdate_Raise();

		} // S U B :   U P D A T E C O N T R O L S ()


		private void OnChangedSelectedPluginTab(Zallevia.FCT.Interfaces.Gui.ITabControl sender, Zallevia.FCT.Interfaces.Gui.ITabPage oldPage, Zallevia.FCT.Interfaces.Gui.ITabPage newPage) 
		{ // S U B :   O N C H A N G E D S E L E C T E D P L U G I N T A B ()
			if (newPage == null)
				return;

			if (m_oTabCtrl_Manager == null)
				return;

			// FramePlugInTab_SBOX_M
		  
			if (newPage == m_oTabCtrl_Manager.FramePlugInTab_SBOX_M)
			{ // I F

				m_oTabCtrl_Manager.SetPluginActivationState(true);
				m_oTreeCtrl_Manager.SetPluginActivationState(true);

				m_oMenuToolbarCtrl_Manager.SetPluginActivationState(true);
			} // I F

		} // S U B :   O N C H A N G E D S E L E C T E D P L U G I N T A B ()


		private void OnChangingSelectedPluginTab(Zallevia.FCT.Interfaces.Gui.ITabControl sender, Zallevia.FCT.Interfaces.Gui.ITabPage oldPage, Zallevia.FCT.Interfaces.Gui.ITabPage newPage) 
		{ // S U B :   O N C H A N G I N G S E L E C T E D P L U G I N T A B ()
		  
			if (oldPage == null)
				return;

			if (m_oTabCtrl_Manager == null)
				return;

			// FramePlugInTab_SBOX_M
		  
			if (oldPage == m_oTabCtrl_Manager.FramePlugInTab_SBOX_M)
			{ // I F

				m_oTabCtrl_Manager.SetPluginActivationState(false);
				m_oTreeCtrl_Manager.SetPluginActivationState(false);

				m_oMenuToolbarCtrl_Manager.SetPluginActivationState(false);
			} // I F

		} // S U B :   O N C H A N G I N G S E L E C T E D P L U G I N T A B ()


		public eDeviceManager_NetworkState NetworkState
		{ // P R O P E R T Y   N E T W O R K S T A T E	
			get
			{
				if (ActiveDeviceManager == null)
					return (eDeviceManager_NetworkState.Error);
				else
					return (ActiveDeviceManager.NetworkState);
			}
		} // P R O P E R T Y   N E T W O R K S T A T E	


		#endregion Display Update

		#region User Information Service
		public bool UserInformationService_Write(eUserInformationServiceType eType,
												 string strInformationOutputPage,
												 string strInformationSubject,
												 string strInformationBody,
												 ArrayList oAttachments)
		{ // F U N C T I O N :   U S E R I N F O R M A T I O N S E R V I C E _ W R I T E ()

			if (m_dgtSendFrameWorkCommand != null)
				if (strInformationOutputPage.Length>0)
				{ // I F

					COutputWindowMessage	message = new COutputWindowMessage();

					switch (eType)
					{ // S W I T C H
						case eUserInformationServiceType.Error:
							message.MessageType = COutputWindowMessage.eMessageType.eMessage;
							break;
						case eUserInformationServiceType.ProgramDiagnosis:
							message.MessageType = COutputWindowMessage.eMessageType.eWarning;
							break;
						case eUserInformationServiceType.Recorded:
							message.MessageType = COutputWindowMessage.eMessageType.eMessage;
							break;
						case eUserInformationServiceType.ProgramStartStop:
							message.MessageType = COutputWindowMessage.eMessageType.eMessage;
							break;
						default:
							message.MessageType = COutputWindowMessage.eMessageType.eLog;
							break;
					} // S W I T C H

                    message.sMessage = "  " + Translate("CommonTitle.Component", "Komponente");
					message.sMessage = message.sMessage + " SBO..-M Network " + NetworkName;
					message.sMessage = message.sMessage + ":  " + strInformationOutputPage + " ";
					message.sMessage = message.sMessage + DateTime.Now.ToString();

					m_dgtSendFrameWorkCommand(this,eFrameWorkCommand.eAppendOutputMessage,message);

				} // I F

			if (Preferences == null)
				return (false);

			if (Preferences.UserInformationServiceType == eUserInformationServiceType.Off)
				return (true);

			if ((int) Preferences.UserInformationServiceType <  (int) eType)
				return (true);

			string				strEMail_NotificationSubject;
			strEMail_NotificationSubject = "SBO..-M Network " + NetworkName;
			strEMail_NotificationSubject = strEMail_NotificationSubject + ":  " + strInformationSubject + " ";
			strEMail_NotificationSubject = strEMail_NotificationSubject + DateTime.Now.ToString();

			string				strEMail_NotificationBody;
			strEMail_NotificationBody = "SBO..-M Network " + NetworkName;
			strEMail_NotificationBody = strEMail_NotificationBody + ":  " + strInformationBody + " ";
			strEMail_NotificationBody = strEMail_NotificationBody + DateTime.Now.ToString();

			bool					bReturn = true;

			if (Preferences.UserInformationService_SendNotificationEMail)
				if (! this.UserInformationService_SendNotificationEMail(strEMail_NotificationSubject,
																		strEMail_NotificationBody,oAttachments))
					bReturn = false;								

			if (Preferences.UserInformationService_WriteLogFile)
				if (! this.UserInformationService_WriteLogFile(strEMail_NotificationSubject,strEMail_NotificationBody))
					bReturn = false;								

			return (bReturn);

		} // F U N C T I O N :   U S E R I N F O R M A T I O N S E R V I C E _ W R I T E ()

		protected bool UserInformationService_SendNotificationEMail(string strEMail_NotificationSubject,
																	string strEMail_NotificationBody,
																	ArrayList oAttachments)
		{ // F U N C T I O N :   U S E R I N F O R M A T I O N S E R V I C E _ S E N D N O T I F I C A T I O N E M A I L ()

			if (Preferences.UserInformationService_NotificationEMailAddress.Length == 0)
				return (false);

			if (Preferences.UserInformationService_NotificationEMailServer.Length == 0)
				return (false);

			// create mail to send

			try
			{ // T R Y

				SMTP.SmtpDirect.SmtpServer = Preferences.UserInformationService_NotificationEMailServer;

				MailMessage	oMailMessage = new MailMessage();

				string		strFrom = "SBOXM";
				try
				{ // T R Y
					strFrom = System.Net.Dns.GetHostName();
				} // T R Y
				catch
				{ strFrom = "SBOxM";}

				oMailMessage.From = strFrom;
				oMailMessage.To = Preferences.UserInformationService_NotificationEMailAddress;
				oMailMessage.Subject = strEMail_NotificationSubject;
				oMailMessage.Body = strEMail_NotificationBody;

				oMailMessage.Headers.Add("Reply-to",strFrom);

				if (oAttachments != null)
					for(int ix=0;ix<oAttachments.Count;ix++)
						oMailMessage.Attachments.Add(oAttachments[ix]);

				if (SMTP.SmtpDirect.Send(oMailMessage))
					return (true);
				else
					return (false);

			} // T R Y
			catch(Exception e)
			{ // C A T C H

				System.Diagnostics.Trace.WriteLine("SendNotificationEMail failed: " 
						+ e.GetBaseException().Message);

			} // C A T C H

			return (false);

		} // F U N C T I O N :   U S E R I N F O R M A T I O N S E R V I C E _ S E N D N O T I F I C A T I O N E M A I L ()



		protected bool UserInformationService_WriteLogFile(string strEMail_NotificationSubject,
															string strEMail_NotificationBody)
		{ // F U N C T I O N :   U S E R I N F O R M A T I O N S E R V I C E _ W R I T E L O G F I L E 

			try
			{ // T R Y
				StreamWriter	writer = new StreamWriter(ProjectPath + "\\Information Service log.txt",true);
				if (strEMail_NotificationSubject.Length>0)
					writer.WriteLine(strEMail_NotificationSubject);

				if (strEMail_NotificationSubject != strEMail_NotificationBody)
					if (strEMail_NotificationBody.Length>0)
						writer.WriteLine(strEMail_NotificationBody);

				writer.WriteLine();
				writer.WriteLine();
				writer.Close();
				return(true);

			} // T R Y
			catch( Exception e )
			{ // C A T C H
				Trace.WriteLine("WriteNotificationLog: " + e.Message);
			} // C A T C H


			return (false);

		} // F U N C T I O N :   U S E R I N F O R M A T I O N S E R V I C E _ W R I T E L O G F I L E 

		#endregion User Information Service


		#region Temp File Folder
		public bool UseTempFileFolder
		{ // P R O P E R T Y   U S E T E M P F I L E S
			get
			{ return (m_bUseTempFileFolder); }
		} // P R O P E R T Y   U S E T E M P F I L E S


		public string TempFileFolderPath
		{ // P R O P E R T Y   T E M P F I L E F O L D E R P A T H
			get
			{ 
				return (Path.GetTempPath() + "Zallevia\\FCT\\ProjectTemp\\" + m_strNetworkName + "\\");

			} // g e t
		} // P R O P E R T Y   T E M P F I L E F O L D E R P A T H

		#endregion Temp File Folder

        #region EventHandlers
		#endregion EventHandlers
		#region Zusammenfassung

        /// <summary>
        /// Add a Device-Tab (Settings) for the specified single sequenz. The Device-Tab will
        /// be added to the treeview and the settings control of the sequenz added.
        /// </summary>
        /// <param name="oSingleSequenz"></param>
		public ITabPage_DeviceSettings AddDeviceSettingsControls(SingleSequenz oSingleSequenz)
		{ // F U N C T I O N :   A D D D E V I C E S E T T I N G S C O N T R O L S ()

			if (OpenPlugIn_ErrorFlag)
				return (null);

			if (oSingleSequenz == null)
				return (null);

			if (oSingleSequenz.SettingsCtrl != null)
				return (null);


			// -------------------------------------------------
			TreeNode					treeNode = null;
			TabPage_DeviceSettings		devicePage = null;

			string		strAppendix = Translate("CommonTitle.Device", "Gerät");

			if (oSingleSequenz.Device != null)
				strAppendix = ((IDevice_NetworkProperties) oSingleSequenz.Device).DeviceName;


			// -------------------------------------------------
			treeNode = m_oTreeCtrl_Manager.AddTreeNode_DeviceSettings(
						strAppendix,
						eTreeCtrlImageIndex.DeviceSettings_Online,
						null);

			// -------------------------------------------------
			devicePage = m_oTabCtrl_Manager.AddTabPage_DeviceSettings(
						strAppendix,
							treeNode,
							oSingleSequenz);

			// -------------------------------------------------
			m_oTreeCtrl_Manager.SetTreeNodeInformationTag(
				treeNode,
				devicePage);

			m_oTreeCtrl_Manager.ExpandTree_Network();

			// -------------------------------------------------
			if (oSingleSequenz.SettingsCtrl == null)
			{ // I F

				Control	oControl = oSingleSequenz.ShowSettingsCtrl(
					devicePage,
					new Rectangle(devicePage.Location,devicePage.Size));

				if (oControl != null)
					oControl.Dock = DockStyle.Fill;
			} // I F

			// -------------------------------------------------

			devicePage.Controls.Add(oSingleSequenz.SettingsCtrl);
			oSingleSequenz.SettingsCtrl.Parent = devicePage;

			// -------------------------------------------------
			AddHelpSupport(devicePage);

			// -------------------------------------------------
			return (devicePage);

		} // F U N C T I O N :   A D D D E V I C E S E T T I N G S C O N T R O L S ()


		public void RemoveDeviceSettingsControls(SingleSequenz oSingleSequenz)
		{ // F U N C T I O N :   R E M O V E D E V I C E S E T T I N G S C O N T R O L S ()

			if (OpenPlugIn_ErrorFlag)
				return;

			if (oSingleSequenz == null)
				return;

			// -------------------------------------------------
			TreeNode	tmpNode = null;

			tmpNode = m_oTabCtrl_Manager.RemoveTabPage_DeviceSettings(oSingleSequenz);

			if (tmpNode != null)
			{ // I F

				// -------------------------------------------------
				m_oTreeCtrl_Manager.RemoveTreeNode(tmpNode);

				// -------------------------------------------------
				m_oTabCtrl_Manager.SelectTabPage_NetworkManager();

			} // I F


		} // F U N C T I O N :   R E M O V E D E V I C E S E T T I N G S C O N T R O L S ()


		public bool ReactivateMultiSequenz(MultiSequenz oMultiSequenz)
		{ // F U N C T I O N :   R E A C T I V A T E M U L T I S E Q U E N Z ()

			if (OpenPlugIn_ErrorFlag)
				return (false);

			if (oMultiSequenz == null)
				return (false);

			if (MessageBox.Show(Translate("PlugInModule_SBOX_M.ReactivateWarning", "Beim Reaktivieren einer Aufnahme wird deren Netzwerkkonfiguration\r\nund die Parametereinstellungen der darin enthaltenen Geräte wieder hergestellt.\r\nDabei geht die aktuelle Netzwerkkonfiguration bzw. Parametereinstellungen verloren.\r\n\r\nAufnahme reaktivieren"),
				string.Format(Translate("DialogTitle.ReactivateOf", "Reaktivieren von Aufnahme: {0}"),oMultiSequenz.MultiSequenzName),
				MessageBoxButtons.OKCancel,
				MessageBoxIcon.Question) != DialogResult.OK)
				return (false);


			// -------------------------------------------------
			// take offline 
			bool				bOnline = (ActiveDeviceManager.NetworkState == eDeviceManager_NetworkState.Online);
			if (ActiveDeviceManager.SetNetworkOffline(false) == false)
				return (false);


			// -------------------------------------------------
			// Clone
			MultiSequenz		newMultiSequenz = (MultiSequenz) oMultiSequenz.Clone();

			// -------------------------------------------------
			// Delete old MultiSequenz
			this.m_oActiveMultiSequenz.DeleteMultiSequenz();
			this.m_oActiveMultiSequenz.Dispose();
			this.m_oActiveMultiSequenz = null;

			// Use Clone as active network
			this.m_oActiveMultiSequenz = newMultiSequenz;


			// -------------------------------------------------
			// Create Settings Controls for the SingleSequenzes
			int		iMax1 = m_oActiveMultiSequenz.SingleSequenzList.Count;
			for(int i=0;i<iMax1;i++)
				this.AddDeviceSettingsControls(m_oActiveMultiSequenz.SingleSequenzList[i]);


			// Change active multisequenz trigger
			ActiveMultiSequenzChanged_Raise(new EventArgs());


			// -------------------------------------------------
			// restore online state

			eSynchronisationType	type = eSynchronisationType.NoLock;

			if (bOnline)
				this.ActiveDeviceManager.SetNetworkOnline(type);

			UpdateControls();


			return (true);

		} // F U N C T I O N :   R E A C T I V A T E M U L T I S E Q U E N Z ()


		public void ArchivateActiveMultiSequence()
		{ // F U N C T I O N :   A R C H I V A T E A C T I V E M U L T I S E Q U E N Z E ()

			if (OpenPlugIn_ErrorFlag)
				return;

			if ((m_oActiveMultiSequenz != null) && (m_oMultiSequenzArchive != null))
			{ // I F

				MultiSequenz	newArchive = null;

				newArchive = (MultiSequenz)m_oActiveMultiSequenz.Clone();
				newArchive.Initialize(this,false);

				newArchive.Play_StartTime = newArchive.GetRecordData_MinTime();
				newArchive.Play_StopTime = newArchive.GetRecordData_MaxTime();
				newArchive.Play_MarkerTime = newArchive.Play_StartTime;


				newArchive.Play_SpeedShift_TimeSpan = new TimeSpan((newArchive.Play_StopTime-newArchive.Play_StartTime).Ticks / 50);

				// reset sequenzes record state
				for(int i=0;i<m_oActiveMultiSequenz.SingleSequenzList.Count;i++)
				{ // F O R
					SingleSequenz	sequenz = this.m_oActiveMultiSequenz.SingleSequenzList[i];

					sequenz.SequenzDataList.Clear();
				} // F O R

				// add to archive and select
				if (newArchive != null)
				{ // I F
					m_oMultiSequenzArchive.Add(newArchive);
					m_oMultiSequenzArchive.SelectedMultiSequenzIndex = m_oMultiSequenzArchive.Count-1;

					AddArchiveRecordControls(newArchive);
				} // I F
			} // I F

		} // F U N C T I O N :   A R C H I V A T E A C T I V E M U L T I S E Q U E N Z E ()


		public ITabPage_ArchiveRecord AddArchiveRecordControls(MultiSequenz oMultiSequenz)
		{ // F U N C T I O N :   A D D A R C H I V E R E C O R D C O N T R O L S ()

			if (OpenPlugIn_ErrorFlag)
				return (null);

			if (oMultiSequenz == null)
				return (null);

			if (oMultiSequenz.Play_ManagerCtrl != null)
				return (null);

			// -------------------------------------------------
			TreeNode				treeNode = null;
			TabPage_ArchiveRecord	archivePage = null;

			treeNode = m_oTreeCtrl_Manager.AddTreeNode_RecordArchive(
				oMultiSequenz.MultiSequenzName,
				eTreeCtrlImageIndex.RecordedArchive_Player,
				null);

			
			archivePage = m_oTabCtrl_Manager.AddTabPage_ArchiveRecord(
				oMultiSequenz.MultiSequenzName,
				treeNode,
				oMultiSequenz);

			m_oTreeCtrl_Manager.SetTreeNodeInformationTag(
				treeNode,
				archivePage);

			m_oTreeCtrl_Manager.ExpandTree_Archive();

			// -------------------------------------------------
			if (oMultiSequenz.Play_ManagerCtrl == null)
			{ // I F

				Play_ManagerCtrl	ctrl = new Play_ManagerCtrl(this,oMultiSequenz);
				ctrl.Dock = DockStyle.Fill;

				oMultiSequenz.Play_ManagerCtrl = ctrl;
			} // I F

			archivePage.Controls.Add(oMultiSequenz.Play_ManagerCtrl);
			oMultiSequenz.Play_ManagerCtrl.Parent = archivePage;

			// -------------------------------------------------
			AddHelpSupport(archivePage);

			// -------------------------------------------------
			return (archivePage);

		} // F U N C T I O N :   A D D A R C H I V E R E C O R D C O N T R O L S ()


		public void RemoveArchiveRecordControls(MultiSequenz oMultiSequenz)
		{ // F U N C T I O N :   R E M O V E A R C H I V E R E C O R D C O N T R O L S ()

			if (OpenPlugIn_ErrorFlag)
				return;

			if (oMultiSequenz == null)
				return;

			// -------------------------------------------------
			TreeNode	tmpNode = null;

			tmpNode = m_oTabCtrl_Manager.RemoveTabPage_ArchiveRecord(oMultiSequenz);

			if (tmpNode != null)
			{ // I F

				// -------------------------------------------------
				m_oTreeCtrl_Manager.RemoveTreeNode(tmpNode);
				tmpNode.Tag = null;

				tmpNode = null;

				// -------------------------------------------------
				m_oTabCtrl_Manager.SelectTabPage_ArchiveManager();

			} // I F
			
		} // F U N C T I O N :   R E M O V E A R C H I V E R E C O R D C O N T R O L S ()



		#endregion Zusammenfassung

	} // C L A S S
} // S C R I P T
