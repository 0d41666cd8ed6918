using System;
using System.Runtime.Serialization;
using System.Collections;
using System.Text;
using System.Management;
using System.Windows.Forms;
using System.IO;
using System.Web;
using System.Security.Cryptography;
using System.Threading;
using System.Net;
using System.Diagnostics;
using Zallevia.FCT.PlugInImplementation.SBOX_M.Interfaces;
using Zallevia.FCT.PlugInImplementation.SBOX_M.Base.Interfaces;


namespace Zallevia.FCT.PlugInImplementation.SBOX_M.Base
{
	/// <summary>
	/// DeviceManager
	/// is the main entity of the application
	/// 
	/// the device manager owns all the instances of devices which can be grouped to networks 
	/// 
	/// with the device list, it's possible to perform operations on all associated devices at once
	/// </summary>
	[Serializable]
	public class DeviceManager :	ISerializable,
		IDeviceManager, IHelp_Provider, ITranslation_Provider,
		IEnumerator, IEnumerable, ICloneable
	{
		#region managed Properties
		private MultiSequenz	m_oMultiSequenz = null;
		/// <summary>
		/// MultiSequenz
		/// </summary>
		public MultiSequenz MultiSequenz { get { return m_oMultiSequenz; } }
		/// <summary>
		/// get a reference to the main dialog control of the plug in
		/// </summary>
		public IDevicePlugInModule_SBOX_M PlugInModule { get { return MultiSequenz.PlugInModule; } }
		

		private	Device_NetworkDiscoveryProperties		m_oDevice_NetworkDiscoveryProperties = null;
		/// <summary>
		/// parameters for searching devices in a network 
		/// </summary>
		public	Device_NetworkDiscoveryProperties	NetworkDiscoveryProperties
		{
			get { return m_oDevice_NetworkDiscoveryProperties; }
			set { m_oDevice_NetworkDiscoveryProperties = value; }
		}

		/// <summary>
		/// let the user edit the parameters for searching devices in a network
		/// </summary>
		/// <returns></returns>
		public bool NetworkDiscovery_ChangeProperties()
		{
			Device_NetworkDiscoveryProperties_Dlg	oDialog = new Device_NetworkDiscoveryProperties_Dlg(this, m_oDevice_NetworkDiscoveryProperties);
			if (DialogResult.OK == oDialog.ShowDialog()) return true;
			return false;
		}


		private	bool						m_bNetworkOnline = false;
		private	int							m_iDeviceEnumeratorPos = -1;

		/// <summary>
		/// defines a delegate to a function which can be called by a device
		/// and therefore interact with the device manager.
		/// the function may perform multiple tasks which are indexed by a 
		/// eDeviceManagerTask enumerator  
		/// </summary>
		protected	DelegateDeviceCommand	m_Delegate_DeviceCommand = null;
		#endregion
		#region construction, serialization, initialization
		/// <summary>
		/// construct DeviceManager 
		/// </summary>
		public DeviceManager(MultiSequenz oMultiSequenz)
		{
			m_oMultiSequenz = oMultiSequenz;
			m_oDevice_NetworkDiscoveryProperties = new Device_NetworkDiscoveryProperties();
			m_Delegate_DeviceCommand = new DelegateDeviceCommand(Delegate_SendDeviceCommand);
		}

		/// <summary>
		/// Serialisation Constructor
		/// </summary>
		/// <param name="info"></param>
		/// <param name="ctxt"></param>
		protected DeviceManager(SerializationInfo oSerInfo, StreamingContext oStrmContext)
		{
			m_oMultiSequenz = null;
			m_oDevice_NetworkDiscoveryProperties = new Device_NetworkDiscoveryProperties();
			m_Delegate_DeviceCommand = new DelegateDeviceCommand(Delegate_SendDeviceCommand);
			Deserialize(oSerInfo, oStrmContext);
		}

		/// <summary>
		/// Destructor
		/// </summary>
		~DeviceManager()
		{
			Dispose();
			m_oMultiSequenz = null;
			m_oDevice_NetworkDiscoveryProperties = null;
			m_Delegate_DeviceCommand = null;
		}

		/// <summary>
		/// dispose all existing resources
		/// </summary>
		public void Dispose()
		{
		}

		/// <summary>
		/// ISerializable
		/// </summary>
		/// <param name="info"></param>
		/// <param name="ctxt"></param>
		public virtual void  GetObjectData(SerializationInfo oSerInfo,	StreamingContext oStrmContext)
		{
			Serialize(oSerInfo, oStrmContext);
		}

		/// <summary>
		/// serialize the properties of the device manager
		/// </summary>
		/// <param name="info"></param>
		/// <param name="ctxt"></param>
		protected void Serialize(SerializationInfo oSerInfo,	StreamingContext oStrmContext)
		{	// try to serialize all properties of the recorded network	
			oSerInfo.AddValue("Device_NetworkDiscoveryProperties", m_oDevice_NetworkDiscoveryProperties);
		}

		/// <summary>
		/// try to deserialize the known Devices from SerializationInfo
		/// </summary>
		/// <param name="oSerInfo"></param>
		/// <param name="oStrmContext"></param>
		protected bool Deserialize(SerializationInfo oSerInfo,	StreamingContext oStrmContext)
		{
			bool bValue = true;

			try
			{
				m_oDevice_NetworkDiscoveryProperties = (Device_NetworkDiscoveryProperties)oSerInfo.GetValue("Device_NetworkDiscoveryProperties", typeof(Device_NetworkDiscoveryProperties));
			}
				#region catch Section
			catch (SerializationException)
			{
				m_oDevice_NetworkDiscoveryProperties = new Device_NetworkDiscoveryProperties();
				bValue = false;
			}
			#endregion catch Section
			return bValue;
		}

		/// <summary>
		/// Inititalize the device Manager with data after construction
		/// </summary>
		public void Initialize(MultiSequenz oMultiSequenz)
		{
			if (oMultiSequenz == null)
				throw new System.ArgumentNullException("MultiSequenz oMultiSequenz", "Initialize(): Initialize was called with null reference"); 
			m_oMultiSequenz = oMultiSequenz;
		}

		/// <summary>
		/// ICloneable
		/// </summary>
		/// <returns></returns>
		public object Clone()
		{
			DeviceManager oClone = new DeviceManager(null);
			oClone.NetworkDiscoveryProperties = (Device_NetworkDiscoveryProperties) NetworkDiscoveryProperties.Clone();
			return oClone;
		}
		#endregion


		#region NetworkState
		/// <summary>
		/// software event for notifying changes of the Network State
		/// </summary>
		public	event	DeviceManagerEventHandler	NetworkStateChanged;
		/// <summary>
		/// raise event of NetworkStateChanged
		/// </summary>
		public virtual void NetworkStateChanged_Raise(object sender, DeviceManager_EventArgs e)
		{
			if (NetworkStateChanged != null) NetworkStateChanged(sender, e);
		}

		/// <summary>
		/// returns the current state of the network
		/// </summary>
		public	eDeviceManager_NetworkState		NetworkState
		{				
			get
			{
				if (Count == 0) return eDeviceManager_NetworkState.NoDevicesInNetwork;
				if (m_bNetworkOnline) return eDeviceManager_NetworkState.Online;
				return eDeviceManager_NetworkState.Offline;
			}
		}

		/// <summary>
		/// Set the Network into online mode/Establish connection of all devices in the network
		/// </summary>
		/// <returns></returns>
		public bool SetNetworkOnline(eSynchronisationType eSyncType)
		{
			bool bValue = false;
			bool bConnectedToAll = true;

			// check if all device allready are online, eg. PlugIn loaded and at least one device is connected
			for (int iDevice=0; iDevice<Count && bConnectedToAll!=false; iDevice++)
			{
				IDevice iDev = null;
				iDev = DeviceFromIndex(iDevice);
				if (iDev != null)
				{	// device not online -> connect to all!
					if (! iDev.DeviceOnline) 
						bConnectedToAll=false; 
					else
						if (! iDev.CheckConnection()) bConnectedToAll=false; 
				}
			}

			// dialog to inform user about progress
			if (! bConnectedToAll)
			{
				ProgressWindow		oProgressWindow = new ProgressWindow( this, this);
				oProgressWindow.Text = Translate("CommonTitle.Connecting", "Verbinde...");
				oProgressWindow.AllowAbort = false;
				oProgressWindow.ProcessData = eSyncType;
				oProgressWindow.StartThread_DoWork(new DelegateProgressWindowThread(SetNetworkOnline_Worker), ThreadPriority.Normal, "SetNetworkOnline_Worker");
				if (oProgressWindow.ProcessResult is bool && ((bool) oProgressWindow.ProcessResult) )
				{
					bValue = true;
					bConnectedToAll = true;
				}
				// end of if dialog used because not all device were online
			}
			else
			{
				bValue = true; 
				m_bNetworkOnline = true;
			}

			// all devices might notify change on the status of their recordmode
			// so notify all about the work done.
			NetworkStateChanged_Raise(this, null);

			
			// let plugin bring device in consistent state
			// but only when any connection was established.
			if (bValue)
			{
				for (int iDevice=0; iDevice<Count; iDevice++)
				{
					IDevice iDev = null;
					iDev = DeviceFromIndex(iDevice);
					if (iDev != null)
						KnownDevices_Update(iDev);
				}

				// scan if any devices are recording
				bool bAnyRecordMode = false;
				bool bAnyRecordReady = false;
				for (int iDevice=0; iDevice<Count; iDevice++)
				{
					IDevice iDev = null;
					iDev = DeviceFromIndex(iDevice);
					if (iDev != null)
					{
						if (iDev.RecordMode != eDevice_RecordMode.Inactive) bAnyRecordMode = true;
						if (iDev.RecordStatus == eDevice_RecordStatus.RecordReady) bAnyRecordReady=true;
					}
				}
				// and inform user about device state
				string strInfo="";
				if (bAnyRecordMode) strInfo = string.Format(PlugInModule.Translate("DeviceManager.ConnectRemark1", "Ein oder mehrere Geräte befinden sich noch im Aufnahmemodus.\r\nDie Aufnahmesteuerung wurde daher aktiviert."));
				if (bAnyRecordReady)
				{
					if (strInfo.Length > 0) strInfo += "\r\n\r\n";
					strInfo += string.Format(PlugInModule.Translate("DeviceManager.ConnectRemark2", "Auf einem oder mehreren Geräten stehen Aufnahmen zum Herunterladen bereit.\r\nWeitere Informationen finden Sie in der Aufnahmesteuerung"));
				}
				if (strInfo.Length>0)				
				{
					System.Windows.Forms.MessageBox.Show(strInfo, PlugInModule.Translate("DialogTitle.Info", "Hinweis"));
				}
			}
			return bValue;
		}


		/// <summary>
		/// Worker thread to (re) connect all devices in the network
		/// </summary>
		/// <returns></returns>
		protected object SetNetworkOnline_Worker(IProgressCallback itfProgressCallback, object oProcessData)
		{
			object oValue = false;

			if (itfProgressCallback != null)
				itfProgressCallback.ProcessResult = oValue;
			try
			{
				#region calculate ProgresBar Intervall
				long		lStepsAnz = 1000 * Count;
				long		lStepsEnd = lStepsAnz;
				long		lStepsInc = 10;
				if (lStepsInc < 1) lStepsInc = 1;
				if (itfProgressCallback != null)
					itfProgressCallback.Begin(0, lStepsAnz);
				#endregion calculate ProgresBar Intervall

				eSynchronisationType	eSyncType = (eSynchronisationType) oProcessData;
				string	strErrorMessageBox = PlugInModule.Translate("DeviceManager.ConnectErr1", "Beim Verbinden des Netzwerkes traten folgende Fehler auf:\r\n");

				// pinging for all devices is already part of SetDeviceOnline()
				bool			bSuccess = true;
				for (int iDevice=0; iDevice<Count && bSuccess!=false; iDevice++)
				{
					IDevice iDevice1 = null;
					iDevice1 = DeviceFromIndex(iDevice);
					if (iDevice1 != null)
					{
						byte[]	baPassword = null;

						if (bSuccess)
						{	// try to get the device password from known devices
							baPassword = GetDevicePassword(iDevice1);
							// if device pw am empty, we are done.
							if (baPassword == null || baPassword.Length == 0)
							{
								strErrorMessageBox += "  - " + iDevice1.GetDisplayName() +
									":" + PlugInModule.Translate("DeviceManager.ConnectErr7", " konnte nicht verifiziert werden, da kein Passwort verwendet wurde\r\n");
								bSuccess = false;
							}
						}
						
						if (bSuccess)
						{
							try
							{
								if (! iDevice1.SetDeviceOnline(baPassword, eSyncType , itfProgressCallback, 1000) )
								{
									bSuccess = false;
									strErrorMessageBox += "  - " + iDevice1.GetDisplayName() +
										":" + PlugInModule.Translate("DeviceManager.ConnectErr2", " konnte nicht verbunden werden\r\n");
								}
								else
								{
									iDevice1.DeviceCommunicationError += new DeviceEventHandler(OnDeviceCommunicationError);
									if (iDevice1.NetworkName != PlugInModule.NetworkName
										|| iDevice1.NetworkID != PlugInModule.NetworkID )
										iDevice1.SetNetworkName(PlugInModule.NetworkName, PlugInModule.NetworkID);
								}
							}
							catch (Exception e1)
							{
								if (e1 is SecurityException)
								{
									SecurityException e2 = (SecurityException) e1;
									if (e2.IsPasswordTimeout)
									{
										Trace.Write("SetNetworkOnline_Worker() konnte nicht ausführen" + e1.Message);
										strErrorMessageBox += "  - " + iDevice1.GetDisplayName() +
											":" + PlugInModule.Translate("DeviceManager.ConnectErr15", " Gerät verweigerte Verbindung auf Grund von Wartezeit für vorausgehende falsche Passworteingabe\r\n");
									}
									else if (e2.IsInvalidPassword)
									{
										Trace.Write("SetNetworkOnline_Worker() ungültiges Passwort" + e1.Message);
										KnownDevices_DeleteDevicePassword(iDevice1);
										strErrorMessageBox += "  - " + iDevice1.GetDisplayName() +
											":" + PlugInModule.Translate("DeviceManager.ConnectErr3", " konnte nicht verifiziert werden, da Passwort verweigert wurde\r\n");
									}
									else if (e2.IsDeviceInUse)
									{
										Trace.Write("SetNetworkOnline_Worker() Gerät ist momentan bereits verbunden" + e1.Message);
										strErrorMessageBox += "  - " + iDevice1.GetDisplayName() +
											":" + PlugInModule.Translate("DeviceManager.ConnectErr17", " konnte nicht verbunden werden, das Geräte bereits mit einem anderen Benutzer verbunden ist.\r\n");
									}
								}
								else
								{
									Trace.Write("SetNetworkOnline_Worker Verbindungsschwierigkeiten" + e1.Message);
									strErrorMessageBox += "  - " + iDevice1.GetDisplayName() +
										":" + PlugInModule.Translate("DeviceManager.ConnectErr2", " konnte nicht verbunden werden\r\n");
								}
								bSuccess = false;
							}	// end of try/catch block
						}
				}	
			}
				

				
				if (! bSuccess)
				{	// connect procedure failed
					// disconnect all devices which are online, 
					// this logic will read PlugIn again when next synchron connect is requested
					for (int iDevice=0; iDevice<Count; iDevice++)
					{
						IDevice iDevice1 = null;
						iDevice1 = DeviceFromIndex(iDevice);
						if (iDevice1 != null && iDevice1.DeviceOnline)
						{
							try
							{
									if (!iDevice1.SetDeviceOffline(itfProgressCallback, 1000) )
										bSuccess = false;
							}
							catch (Exception e1)
							{
								if (e1 is SecurityException)
								{
									Trace.Write("SetNetworkOnline_Worker ungültiges Passwort" + e1.Message);
									KnownDevices_DeleteDevicePassword(iDevice1);
								}
								else
								{
									if (e1 is DeviceException)
										Trace.Write("SetNetworkOnline_Worker Verbindungsschwierigkeiten" + e1.Message);
									else
										Trace.Write("SetNetworkOnline_Worker konnte bSetDeviceOffline nicht ausführen" + e1.Message);
								}
							bSuccess = false;
							}
						}
					}	// end of for
				}

				oValue = bSuccess;
				// this will close the progress window !!!!!
				if (itfProgressCallback != null)
				{
					itfProgressCallback.ProcessResult = oValue;
					itfProgressCallback.StepTo(lStepsEnd);
				}
				Thread.Sleep(100);

				// inform on some errors ;-)
				if (! bSuccess )
				{
					m_bNetworkOnline = false;
					strErrorMessageBox += PlugInModule.Translate("DeviceManager.Error_ToDo_Network", "Verbindung prüfen, und gegebenenfalls folgende Schritte ausführen\r\n;- Netzwerk trennen,\r\n- Gerät(e) neu starten\r\n- Netzwerk wieder verbinden");
					System.Windows.Forms.MessageBox.Show(strErrorMessageBox, PlugInModule.Translate("DialogTitle.Error", "Fehler"), 
						System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error);
				}
				else
					m_bNetworkOnline = true;

			}
			catch(Exception e1)
			{
				oValue = false;
				Trace.WriteLine("SetNetworkOnline_Worker: " + e1.Message);
				Thread.Sleep(100);
			}
			finally
			{
				if (itfProgressCallback != null)
					itfProgressCallback.End();
			}
			return oValue;
		}


		/// <summary>
		/// check if all devices use the right assembly version for their PlugIn
		/// </summary>
		/// <returns></returns>
		private bool SetNetworkOnline_CheckAssemblyVersion()
		{
			for (int iDevice=0; iDevice<Count; iDevice++)
			{
				IDevice iDevice1 = null;
				iDevice1 = DeviceFromIndex(iDevice);
				if (iDevice1 != null && ! iDevice1.DeviceOnline)
				{
					string	strErrorMessageBox = string.Format(PlugInModule.Translate("DeviceManager.ConnectErr4", "Beim Verbinden des Geräts {0} traten folgende Fehler auf:\r\n"), iDevice1.GetDisplayName() );
					DeviceManager_Communicator_TCPIP	oConnection = null;
					bool			bSuccess = true;

					// try to get password from known devices with no graphical access
					byte[]	baPassword = GetDevicePassword(iDevice1);
					// if device pw am empty, we are done.
					if (baPassword == null || baPassword.Length == 0)
					{
						bSuccess = false;
						strErrorMessageBox += "  - " + PlugInModule.Translate("DeviceManager.ConnectErr7", " konnte nicht verifiziert werden, da kein Passwort verwendet wurde\r\n");
					}

					if (bSuccess)
					{
						// create a connection using the required communication protocol
						switch (iDevice1.NetworkType)
						{
							case 1: 
							{
								try
								{
									oConnection = new DeviceManager_Communicator_TCPIP(this, iDevice1);
								}
								catch (Exception e1)
								{
									Trace.Write("SetNetworkOnline_CheckAssemblyVersion konnte DeviceManager_Communicator_TCPIP nicht erzeugen" + e1.Message);
									bSuccess = false;
									strErrorMessageBox += "  - " + PlugInModule.Translate("DeviceManager.ConnectErr8", " konnte nicht verbunden werden, da für IP-Adresse oder Datenport des Gerätes ungültige Werte verwendet wurden.\r\n");
								}
								break;
							}
							default: 
							{
								break;
							}		
						}

						#region try to connect to the device and submit password
						if (bSuccess && oConnection != null)
						{
							try
							{
								// IP address, IP port/open device comm.
								if (! oConnection.Connect())
								{
									// Login failed, for any reason
									bSuccess = false;
									strErrorMessageBox += "  - " + PlugInModule.Translate("DeviceManager.ConnectErr8", " konnte nicht ververbunden werden, da für IP-Adresse oder Datenport des Gerätes ungültige Werte verwendet wurden.\r\n");
									oConnection.DisConnect();
								}
							}
							catch (Exception e1)
							{
								oConnection.DisConnect();
								Trace.Write("AddDevice_Worker konnte kein Connect ausführen" + e1.Message);
								bSuccess = false;
								strErrorMessageBox += "  - " + PlugInModule.Translate("DeviceManager.ConnectErr8", " konnte nicht ververbunden werden, da für IP-Adresse oder Datenport des Gerätes ungültige Werte verwendet wurden.\r\n");
							}
						}

						// pass Passwort to device
						if (bSuccess && oConnection != null)
						{
							try
							{
								// login procedure
								oConnection.Send_Login(baPassword);
							}
							catch (Exception e1)
							{
								bSuccess = false;
								if (e1 is SecurityException)
								{
									SecurityException e2 = (SecurityException) e1;
									if (e2.IsPasswordTimeout)
									{
										Trace.Write("SetNetworkOnline_CheckAssemblyVersion() konnte nicht ausführen" + e1.Message);
										strErrorMessageBox += "  - " + iDevice1.GetDisplayName() +
											":" + PlugInModule.Translate("DeviceManager.ConnectErr15", " Gerät verweigerte Verbindung auf Grund von Wartezeit für vorausgehende falsche Passworteingabe\r\n");
									}
									else if (e2.IsInvalidPassword)
									{
										Trace.Write("SetNetworkOnline_CheckAssemblyVersion() ungültiges Passwort" + e1.Message);
										KnownDevices_DeleteDevicePassword(iDevice1);
										strErrorMessageBox += "  - " + iDevice1.GetDisplayName() +
											":" + PlugInModule.Translate("DeviceManager.ConnectErr3", " konnte nicht verifiziert werden, da Passwort verweigert wurde\r\n");
									}
									else if (e2.IsDeviceInUse)
									{
										Trace.Write("SetNetworkOnline_CheckAssemblyVersion() Gerät ist momentan bereits verbunden" + e1.Message);
										strErrorMessageBox += "  - " + iDevice1.GetDisplayName() +
											":" + PlugInModule.Translate("DeviceManager.ConnectErr17", " konnte nicht verbunden werden, das Geräte bereits mit einem anderen Benutzer verbunden ist.\r\n");
									}
									try
									{
										oConnection.DisConnect_AfterSecurityException();
									}
									catch (Exception e3)
									{
										Trace.Write("AddDevice_Worker() DisConnect_AfterSecurityException throw: " + e3.Message);
									}
								}
								else
								{
									strErrorMessageBox += "  - " + PlugInModule.Translate("DeviceManager.ConnectErr9", " Daten konnten nicht ausgetauscht werden auf Grund von Kommunikationsproblemen");

									Trace.Write("SetNetworkOnline_CheckAssemblyVersion Verbindungsschwierigkeiten" + e1.Message);
									try
									{
										oConnection.DisConnect();
									}
									catch (Exception e3)
									{
										Trace.Write("AddDevice_Worker() DisConnect throw: " + e3.Message);
									}
								}
								oConnection = null;
								// end of block IsSecurityException
							}
							// end of block SendPassword()
						}
						#endregion try to connect to the device and submit password


						#region read PlugIn from device
						if (bSuccess && oConnection != null)
						{
							// ExecuteLoginsScript will ...
							// - request Password
							// - load the PlugIn list from the device
							// - the PlugIn will be examined about its version
							// - a single sequenz object will be created
							// - the device plugin will be initialized
							// - open device plugin
							try
							{
								string		strPlugInAssemblyName="";

								// read the login script from the device
								strPlugInAssemblyName = ExecuteLoginScript(oConnection, null, 0);
								// drop connection after loginscript was downloaded
								// this reduces the socket interaction
								try
								{
									oConnection.DisConnect();
									System.Threading.Thread.Sleep(200);
								}
								catch
								{}
								oConnection = null;
							}
							catch (Exception e1)
							{
								bSuccess = false;
								strErrorMessageBox += "  - " + PlugInModule.Translate("DeviceManager.ConnectErr10", " PlugIn Daten konnten nicht vom Gerät geladen oder verarbeitet werden\r\n");
								try
								{
									oConnection.DisConnect();
								}
								catch
								{}
								oConnection = null;
								Trace.Write("SetNetworkOnline_CheckAssemblyVersion konnte ExecuteLoginScript nicht ausführen" + e1.Message);
							}
						}
						#endregion
					} // if has no password
				} // if not online
			} // for all devices
			return true;
		}
		#endregion


		#region set network offline/disconnect from network of devices
			/// <summary>
			/// Closes the network device connections
			/// </summary>
		public bool SetNetworkOffline(bool bSilent)
		{
			MultiSequenz.SetRecordingFlag(false);

			#region get status of existing devices
			bool		bAllDevicesOffline = true;
			bool		bAnyDeviceInRecordingMode = false;
			bool		bAnyDeviceLiveRecording = false; 

			// check if all devices are offline,
			// check if any device is in record mode, and if it is a live record mode 
			for (int iDevice=0; iDevice<Count; iDevice++)
			{
				IDevice oDevice = null;
				oDevice = DeviceFromIndex(iDevice);
				if (oDevice != null)
				{	
					if (oDevice.DeviceOnline) bAllDevicesOffline = false;

					if (oDevice.RecordMode != eDevice_RecordMode.Inactive)
					{
						bAnyDeviceInRecordingMode = true;
						if (oDevice.RecordMode == eDevice_RecordMode.LiveRecord)
							bAnyDeviceLiveRecording = true;
					}
				}	// end of if
			}	// end of forall
			#endregion get status of existing devices

			// no online device found, ... just return
			if (bAllDevicesOffline) return true;

			#region handle record mode
			if (bAnyDeviceInRecordingMode && ! bSilent)
			{
				if (! bAnyDeviceLiveRecording)
				{
					string		strMessage = PlugInModule.Translate("DeviceManager.DisconnectWarning1", "Die Aufnahmesteuerung befindet sich noch im Aufnahmemodus.\r\nWird das Netzwerk nun getrennt ohne die Aufnahme zu beenden,\r\nso führt das Kameranetzwerk eine autonome Aufnahme durch,\r\ndie nach Wiederverbindung mit Hilfe der Aufnahmesteuerung heruntergeladen werden kann.\r\n\r\nNetzwerk trotzdem trennen ?");
					if ( DialogResult.No == System.Windows.Forms.MessageBox.Show(strMessage, PlugInModule.Translate("DialogTitle.Info", "Hinweis"), 
						MessageBoxButtons.YesNo, MessageBoxIcon.Information) )
					{
						return false;
					}
				}
				else
				{	// live recording is very sensitive ...
					string		strMessage = PlugInModule.Translate("DeviceManager.DisconnectWarning2", "Die Aufnahmesteuerung befindet sich noch im Live-Aufnahmemodus.\r\nWird das Netzwerk nun getrennt ohne die Aufnahme zu beenden, so gehen die bereits aufgenommenen Daten verloren.\r\n\r\nNetzwerk trotzdem trennen ?");
					if ( DialogResult.No == System.Windows.Forms.MessageBox.Show(strMessage, PlugInModule.Translate("DialogTitle.Info", "Hinweis"), 
						MessageBoxButtons.YesNo, MessageBoxIcon.Information) )
					{
						return false;
					}
				}
			// end of if confirm user action -> user wants still to disconnect
			}
			#endregion handle record mode

			// dialog to inform user about progress
			ProgressWindow		oProgressWindow = new ProgressWindow( this, this);
			oProgressWindow.Text = Translate("CommonTitle.Disonnecting", "Trenne...");
			oProgressWindow.AllowAbort = true;
			oProgressWindow.ProcessData = bSilent;
			oProgressWindow.StartThread_DoWork(new DelegateProgressWindowThread(SetNetworkOffline_Worker), ThreadPriority.Normal, "SetNetworkOffline_Worker");
			NetworkStateChanged_Raise(this, null);
			// end of dialog to inform user about progress

			// dialog was closed, check if network is up finally
			if (oProgressWindow.ProcessResult is bool) return (bool)oProgressWindow.ProcessResult;
			return false;
		}


		/// <summary>
		/// SetNetworkOffline
		/// Worker thread offline gehen / Closes the network device connections
		/// </summary>
		/// <returns></returns>
		private object SetNetworkOffline_Worker(IProgressCallback itfProgressCallback, object oProcessData)
		{
			object oValue = false;

			if (itfProgressCallback != null)
				itfProgressCallback.ProcessResult = oValue;
			try
			{
				Trace.WriteLine("SetNetworkOffline_Worker() starte Netzwerk offline gehen");

				bool		bSilent = true;
				if (oProcessData != null) bSilent = (bool) oProcessData;

				#region  set up progress bar
				// set up progress bar
				long		lStepsAnz = 1000 * Count;
				long		lStepsEnd = lStepsAnz;
				long		lStepsInc = 10;
				if (lStepsInc < 1) lStepsInc = 1;
				if (itfProgressCallback != null)
					itfProgressCallback.Begin(0, lStepsAnz);
				#endregion


				string	strErrorMessageBox = Translate("DeviceManager.DisConnectErr1", "Beim Trennen des Netzwerkes traten folgende Fehler auf:\r\n\r\n");

				// now perform real work
				bool			bSuccess = true;
				for (int iDevice=0; iDevice<Count && bSuccess!=false; iDevice++)
				{
					IDevice iDevice1 = null;
					iDevice1 = DeviceFromIndex(iDevice);
					if (iDevice1 != null)
					{
						if (bSuccess)
						{
							try
							{
								Trace.WriteLine("SetNetworkOffline_Worker() gehe offline mit Gerät : " + iDevice1.DeviceName);
								// 1000 -> Timeoput in millisceonds
								if ( ! iDevice1.SetDeviceOffline(itfProgressCallback, 1000) )
								{
									// Login failed, for any reason
									bSuccess = false;
									strErrorMessageBox += "  - " + iDevice1.GetDisplayName() +
										":" + Translate("DeviceManager.DisConnectErr2", " konnte nicht ordnungsgemäß getrennt werden\r\n");
								}
								iDevice1.DeviceCommunicationError -= new DeviceEventHandler(OnDeviceCommunicationError);
							}
							catch (Exception e1)
							{
								Trace.Write("SetNetworkOffline_Worker() Exception bei offline gehen mit Gerät : " + iDevice1.DeviceName);
								if (e1 is SecurityException)
								{
									SecurityException e2 = (SecurityException) e1;
									if (e2.IsPasswordTimeout)
									{
										Trace.Write("SetNetworkOffline_Worker() konnte nicht ausführen" + e1.Message);
										strErrorMessageBox += "  - " + iDevice1.GetDisplayName() +
											":" + Translate("DeviceManager.ConnectErr15", " Gerät verweigerte Verbindung auf Grund von Wartezeit für vorausgehende falsche Passworteingabe\r\n");
									}
									else if (e2.IsInvalidPassword)
									{
										Trace.Write("SetNetworkOffline_Worker() ungültiges Passwort" + e1.Message);
										KnownDevices_DeleteDevicePassword(iDevice1);
										strErrorMessageBox += "  - " + iDevice1.GetDisplayName() +
											":" + Translate("DeviceManager.ConnectErr3", " konnte nicht verifiziert werden, da Passwort verweigert wurde\r\n");
									}
									else if (e2.IsDeviceInUse)
									{
										Trace.Write("SetNetworkOffline_Worker() Gerät ist momentan bereits verbunden" + e1.Message);
										strErrorMessageBox += "  - " + iDevice1.GetDisplayName() +
											":" + Translate("DeviceManager.ConnectErr17", " konnte nicht verbunden werden, das Geräte bereits mit einem anderen Benutzer verbunden ist.\r\n");
									}
								}
								else
								{
									Trace.WriteLine("SetNetworkOffline_Worker() konnte bSetDeviceOffline nicht ausführen" + e1.Message);
									strErrorMessageBox += "  - " + iDevice1.GetDisplayName() +
										":" + Translate("DeviceManager.DisConnectErr2", " konnte nicht ordnungsgemäß getrennt werden\r\n");
								}
								bSuccess = false;
							}	// end of try/catch block
						}	// end of if security
					}	// end of iff != null
				}	// end of for

				if (! bSuccess )
				{	// disconnect procedure failed
					// disconnect all devices which are online, 
					// this logic will read PlugIn again when next synchron connect is requested
					Trace.WriteLine("SetNetworkOffline_Worker() Fehler bei Netzwerk offline gehen, tear down rest !");
					for (int iDevice=0; iDevice<Count; iDevice++)
					{
						IDevice iDevice1 = null;
						iDevice1 = DeviceFromIndex(iDevice);
						if (iDevice1 != null && iDevice1.DeviceOnline)
						{
							try
							{
								if (! iDevice1.SetDeviceOffline(itfProgressCallback, 1000) )
									bSuccess = false;
							}
							catch (Exception e1)
							{
								Trace.WriteLine("SetNetworkOffline_Worker() Exception bei tear down rest !");
								if (e1 is SecurityException)
								{
									Trace.WriteLine("SetNetworkOffline_Worker ungültiges Passwort" + e1.Message);
									KnownDevices_DeleteDevicePassword(iDevice1);
								}
								else
								{
									if (e1 is DeviceException)
										Trace.WriteLine("SetNetworkOffline_Worker Verbindungsschwierigkeiten" + e1.Message);
									else
										Trace.WriteLine("SetNetworkOffline_Worker konnte bSetDeviceOffline nicht ausführen" + e1.Message);
								}
								bSuccess = false;
							}
						}
					}	// end of for
				}	// end of ifDisConnect failed

				oValue = bSuccess;
				if (itfProgressCallback != null)
				{
					itfProgressCallback.StepTo(lStepsEnd);
					itfProgressCallback.ProcessResult = oValue;
				}
				Thread.Sleep(100);

				if (! bSuccess && ! bSilent)
				{
					strErrorMessageBox += PlugInModule.Translate("DeviceManager.Error_ToDo_Network", "Verbindung prüfen, und gegebenenfalls folgende Schritte ausführen\r\n;- Netzwerk trennen,\r\n- Gerät(e) neu starten\r\n- Netzwerk wieder verbinden");
					System.Windows.Forms.MessageBox.Show(strErrorMessageBox, PlugInModule.Translate("DialogTitle.Error", "Fehler"), 
						System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error);
				}
				m_bNetworkOnline = false;
			}
			catch
			{
				Trace.WriteLine("SetNetworkOffline_Worker(): Overall Exception !");
				Thread.Sleep(100);
			}
			Trace.WriteLine("SetNetworkOffline_Worker(): Beende Progres Bar und damit den modalen dialog");
			if (itfProgressCallback != null)
				itfProgressCallback.End();

			Trace.WriteLine("SetNetworkOffline_Worker(): return");
			return oValue;
		}
		#endregion disconnect from network of devices


		#region Handling of current Device selection
		/// <summary>
		/// Reset the device selection position
		/// </summary>

		public void Reset()
		{
			m_iDeviceEnumeratorPos = -1;
		}

		
		/// <summary>
		/// Retrieve the currently selected device
		/// A device is the interface to a device plugin, it is a abstraction of the 
		/// device connection socket handle and the associated device manager
		/// </summary>
		public object Current
		{
			get
			{
				if (m_iDeviceEnumeratorPos<0 || m_iDeviceEnumeratorPos >= m_oMultiSequenz.SingleSequenzList.Count)
					throw new InvalidOperationException("Out of Bounds");
				return DeviceFromIndex(m_iDeviceEnumeratorPos);
			}
		}
		
		
		/// <summary>
		/// move to next device enumerator position.
		/// positon indexes a single sequenz
		/// </summary>
		/// <returns></returns>
		public bool MoveNext()
		{
			if (m_oMultiSequenz == null) return false;
			if (m_oMultiSequenz.SingleSequenzList == null) return false;
			if (m_iDeviceEnumeratorPos < m_oMultiSequenz.SingleSequenzList.Count-1)
			{	
				m_iDeviceEnumeratorPos ++;
				return true;
			}
			m_iDeviceEnumeratorPos = -1;
			return false;
			}


		/// <summary>
		/// Retrieve a reference to the enumerator
		/// </summary>
		/// <returns></returns>
		public IEnumerator GetEnumerator()
		{
			return (IEnumerator) this;
		}

		/// <summary>
		/// retrieve the number of devices in the known device list 
		/// </summary>
		public int Count
		{
			get
			{
				if (m_oMultiSequenz == null) return 0;
				if (m_oMultiSequenz.SingleSequenzList == null) return 0;
				return m_oMultiSequenz.SingleSequenzList.Count;
			}
		}

		/// <summary>
		/// Search through list of managed devices.
		/// if a device object paremeter is found, retrieve its index in the list
		/// </summary>
		/// <returns></returns>
		public int IndexFromDevice(IDevice itfDevice)
		{
			if (itfDevice == null) return -1;
			if (m_oMultiSequenz == null) return -1;
			if (m_oMultiSequenz.SingleSequenzList == null) return -1;
			
			int		iValue = -1;

			for (int iDevice=0; iDevice < Count && iValue==-1; ++iDevice)
			{
				if (itfDevice == DeviceFromIndex(iDevice)) iValue = iDevice;
			}
			return iValue;
		}


		/// <summary>
		/// Retrieve a device object from an index from 
		/// if the index is out of range, null is returned
		/// </summary>
		/// <param name="iIndex"></param>
		/// <returns></returns>
		public IDevice DeviceFromIndex(int iIndex)
		{
			if (m_oMultiSequenz == null) return null;
			if (m_oMultiSequenz.SingleSequenzList == null) return null;
			if (iIndex < 0 || iIndex >= m_oMultiSequenz.SingleSequenzList.Count) return null;
			return m_oMultiSequenz.SingleSequenzList[iIndex].Device; 
			}

		/// <summary>
		/// Search through the list of managed device for a device having the
		/// same properties as the itfNetProp object indicates
		/// </summary>
		/// <param name="itfNetProp"></param>
		/// <returns></returns>
		public IDevice DeviceFromNetworkProperties(IDevice_NetworkProperties itfNetProp)
		{
			if (itfNetProp == null) return null;

			for (int iDevice=0; iDevice < Count; ++iDevice)
			{
				IDevice		itfDevice = DeviceFromIndex(iDevice);
				if ((itfDevice!=null) && itfNetProp.IsSame(itfDevice))
				{
					return itfDevice;
				}
			}
			return null;
		}
		#endregion


		#region Password Dialog & Conversion

		/// <summary>
		/// Read the device password from the device list, returns the password or an empty string
		/// </summary>
		/// <param name="iIndex"></param>
		/// <returns></returns>
		public byte[] GetDevicePassword(IDevice_NetworkProperties itfNetProp)
		{
			byte[]		baDevicePassword = null;
			// only know devices for now
			Device_NetworkProperties oDeviceConfigurationNetProp = null;
			oDeviceConfigurationNetProp = KnownDevices_GetCreate(itfNetProp, false);
			// retrieve the password if any
			if (oDeviceConfigurationNetProp != null) baDevicePassword = oDeviceConfigurationNetProp.DevicePassword;
			// if we don't know the device, request the password
			if (baDevicePassword == null) baDevicePassword = EnterEncodeDevicePassword("", itfNetProp, true);
			return baDevicePassword;
		}


		/// <summary>
		/// Prompts the user for the device password, entered passwored will be updated in
		/// the device properties and also in the devicelist!
		/// </summary>
		/// <param name="strPassword"></param>
		/// <returns></returns>
		public byte[] EnterEncodeDevicePassword(string strPassword, IDevice_NetworkProperties itfNetProp, bool bStorePassword)
		{
			while (strPassword==null|| strPassword.Length==0)
			{	// prompt for the password, use the MD5 / Crypt convention for Unix
				Device_EnterPassword_Dlg	oDialog = new Device_EnterPassword_Dlg(this);
				if (itfNetProp != null)
				{
					oDialog.m_strDeviceName = itfNetProp.DeviceName;
					oDialog.m_strDisplayNetwork_Address = itfNetProp.GetDisplayAddress();
				}
				oDialog.m_bStorePassword = bStorePassword;
				if (oDialog.ShowDialog() != System.Windows.Forms.DialogResult.OK)
				{	//don't allow empty passwords
					return null;
				}
				strPassword = oDialog.m_strPassword;
				bStorePassword = oDialog.m_bStorePassword;
			}

			byte[]		baPassword = EncodePassword(strPassword);

			if (bStorePassword)
			{
				// update the device list when the device was connected before to the network
				Device_NetworkProperties oDeviceConfigurationNetProp;
				oDeviceConfigurationNetProp = KnownDevices_GetCreate(itfNetProp, true);
				// store the password if any
				if (oDeviceConfigurationNetProp != null)
				{
					oDeviceConfigurationNetProp.DevicePassword = baPassword;
					KnownDevices_Update(oDeviceConfigurationNetProp);
				}
			}
			// enter the supplied password
			return baPassword;
		}


		/// <summary>
		/// helper to encode a given password using the MD5 crypt convention ("$1$")
		/// </summary>
		/// <param name="strPassword"></param>
		/// <returns></returns>
		protected byte[] EncodePassword(string strPassword)
		{
			byte[]	baPassword = new byte[0];
			byte[]	baSalt = new byte[0];
			byte[]	baSPfx = new byte[0];
			byte[]	baSSfx = new byte[0];
			byte[]	baMd5OfPwAndSalt = new byte[0];
			byte[]	baMd5OfSaltAndNBytesOfPw = new byte[0];
			byte[]	baMd5OfPwAndSaltAndNBytesOfMd5 = new byte[0];
			byte[]	baCrypt=new byte[0];

			// asciicode of password (required)
			baPassword = System.Text.Encoding.ASCII.GetBytes(strPassword);
			// salt (encryption depends on salt, default is "" (not _zero_),
			// a different salt will result in a completely different encrypted password
			baSalt = System.Text.Encoding.ASCII.GetBytes("");
			// pre- and postfix, encoding algorything identifier
			baSPfx = System.Text.Encoding.ASCII.GetBytes("$1$");
			baSSfx = System.Text.Encoding.ASCII.GetBytes("$");

			MD5 oMD5_1 = new MD5CryptoServiceProvider();
			oMD5_1.Initialize();
			oMD5_1.TransformBlock(baPassword, 0, baPassword.Length, baPassword, 0);
			oMD5_1.TransformBlock(baSalt, 0, baSalt.Length, baSalt, 0);
			oMD5_1.TransformFinalBlock(baPassword, 0, baPassword.Length);
			baMd5OfPwAndSalt = oMD5_1.Hash;

			MD5 oMD5_2 = new MD5CryptoServiceProvider();
			oMD5_2.Initialize();
			oMD5_2.TransformBlock(baPassword, 0, baPassword.Length, baPassword, 0);
			oMD5_2.TransformBlock(baSPfx, 0, baSPfx.Length, baSPfx, 0);
			oMD5_2.TransformBlock(baSalt, 0, baSalt.Length, baSalt, 0);
			int		iIdx = 0;
			for (iIdx= baPassword.Length; iIdx>16; iIdx-= 16) oMD5_2.TransformBlock(baMd5OfPwAndSalt, 0, 16, baMd5OfPwAndSalt, 0);
			oMD5_2.TransformBlock(baMd5OfPwAndSalt, 0, iIdx, baMd5OfPwAndSalt, 0);
			baMd5OfPwAndSalt[0] = 0;
			for (iIdx = baPassword.Length; iIdx>0; iIdx >>= 1)
				if ((iIdx >> 1)>0)
				{
					if ((iIdx & 1)!=0)
						oMD5_2.TransformBlock(baMd5OfPwAndSalt, 0, 1, baMd5OfPwAndSalt, 0);
					else
						oMD5_2.TransformBlock(baPassword, 0, 1, baPassword, 0);
				}
				else
				{
					if ((iIdx & 1)!=0)
						oMD5_2.TransformFinalBlock(baMd5OfPwAndSalt, 0, 1);
					else
						oMD5_2.TransformFinalBlock(baPassword, 0, 1);
				}

			baMd5OfSaltAndNBytesOfPw = oMD5_2.Hash;
			baMd5OfPwAndSaltAndNBytesOfMd5 = baMd5OfSaltAndNBytesOfPw;

			for (iIdx=0; iIdx<1000; iIdx++)
			{
				MD5 oMD5_3 = new MD5CryptoServiceProvider();
				oMD5_3.Initialize();
				if ((iIdx & 1)!=0)
					oMD5_3.TransformBlock(baPassword, 0, baPassword.Length, baPassword, 0);
				else
					oMD5_3.TransformBlock(
						baMd5OfPwAndSaltAndNBytesOfMd5, 0, 16,
						baMd5OfPwAndSaltAndNBytesOfMd5, 0);
 
				if ((iIdx % 3)!= 0)
					oMD5_3.TransformBlock(baSalt, 0, baSalt.Length, baSalt, 0);
				if ((iIdx % 7)!= 0)
					oMD5_3.TransformBlock(baPassword, 0, baPassword.Length, baPassword, 0);
 
				if ((iIdx & 1)!=0)
					oMD5_3.TransformFinalBlock(baMd5OfPwAndSaltAndNBytesOfMd5, 0, 16);
				else
					oMD5_3.TransformFinalBlock(baPassword, 0, baPassword.Length);

				baMd5OfPwAndSaltAndNBytesOfMd5 = oMD5_3.Hash;
			}
	
			byte[]	baBase64 = new byte[64];
			int		iBase64Pos = 0;
			b64_from_24bit(ref baBase64, ref iBase64Pos, 
				baMd5OfPwAndSaltAndNBytesOfMd5[0], baMd5OfPwAndSaltAndNBytesOfMd5[6],
				baMd5OfPwAndSaltAndNBytesOfMd5[12], 4);

			b64_from_24bit(ref baBase64, ref iBase64Pos,
				baMd5OfPwAndSaltAndNBytesOfMd5[1], baMd5OfPwAndSaltAndNBytesOfMd5[7],
				baMd5OfPwAndSaltAndNBytesOfMd5[13], 4);

			b64_from_24bit(ref baBase64, ref iBase64Pos,
				baMd5OfPwAndSaltAndNBytesOfMd5[2], baMd5OfPwAndSaltAndNBytesOfMd5[8],
				baMd5OfPwAndSaltAndNBytesOfMd5[14], 4);

			b64_from_24bit(ref baBase64, ref iBase64Pos,
				baMd5OfPwAndSaltAndNBytesOfMd5[3], baMd5OfPwAndSaltAndNBytesOfMd5[9],
				baMd5OfPwAndSaltAndNBytesOfMd5[15], 4);

			b64_from_24bit(ref baBase64, ref iBase64Pos,
				baMd5OfPwAndSaltAndNBytesOfMd5[4], baMd5OfPwAndSaltAndNBytesOfMd5[10],
				baMd5OfPwAndSaltAndNBytesOfMd5[5], 4);

			b64_from_24bit(ref baBase64, ref iBase64Pos,
				0, 0, baMd5OfPwAndSaltAndNBytesOfMd5[11], 2);

			// find end of string, if any
			for (iIdx=0; iIdx <baBase64.Length; iIdx++)
				if (baBase64[iIdx]==0) break;

			byte[]	baResult = new byte[iIdx];
			// strncpy
			for (int iRes=0; iRes<iIdx; iRes++) baResult[iRes] = baBase64[iRes];

			// sprintf like concatenation of results
			baCrypt = new byte[baSPfx.Length + baSalt.Length + baSSfx.Length + baResult.Length];
			baSPfx.CopyTo(baCrypt,0);
			baSalt.CopyTo(baCrypt,baSPfx.Length);
			baSSfx.CopyTo(baCrypt,baSPfx.Length+baSalt.Length);
			baResult.CopyTo(baCrypt,baSPfx.Length+baSalt.Length+baSSfx.Length);
			return baCrypt;
		}


		/// <summary>
		/// b64_from_24bit internal function, used during password encryption
		/// </summary>
		/// <param name="baResult"></param>
		/// <param name="iR"></param>
		/// <param name="B2"></param>
		/// <param name="B1"></param>
		/// <param name="B0"></param>
		/// <param name="n"></param>
		protected void b64_from_24bit(ref byte[] baResult, ref int iResultPos, byte B2, byte B1, byte B0, int n)
		{
			byte[] itoa64 = System.Text.Encoding.ASCII.GetBytes("./0123456789ABCDEFGHIJKLMNOPQRSTUVWXYZabcdefghijklmnopqrstuvwxyz");
			int		iResultLen = baResult.Length;
			uint	w = (uint) (((uint) B2<<16) | ((uint) B1<<8) | B0);
			while (n-- > 0 && iResultLen > 0)
			{
				baResult[iResultPos++] = itoa64[w&0x3f];
				iResultLen --;
				w >>= 6;
			}
		}
		#endregion Password Dialog & Conversion

		#region KnownDevices List Access
		/// <summary>
		/// Get the device configuration entry for a device in the deviceConfiguration list
		/// which is assigned to the userEnviroment
		/// </summary>
		/// <param name="itfNetProp"></param>
		/// <returns></returns>
		public Device_NetworkProperties KnownDevices_GetCreate(IDevice_NetworkProperties itfNetProp, bool bCreateIfNonExisting)
		{
			bool	bFound = false;
			Device_NetworkProperties	oKnownDevice = null;

			for (int iDevice=0; !bFound && iDevice < MultiSequenz.PlugInModule.Preferences.KnownDeviceList.Count; ++iDevice)
			{
				if (MultiSequenz.PlugInModule.Preferences.KnownDeviceList[iDevice] is Device_NetworkProperties)
				{
					Device_NetworkProperties	oKnownDevice2 = null;
					oKnownDevice2 = (Device_NetworkProperties) MultiSequenz.PlugInModule.Preferences.KnownDeviceList[iDevice];
					if (oKnownDevice2.IsSame(itfNetProp))
					{
						bFound = true;
						oKnownDevice = oKnownDevice2;
					}
				}
			}

			// if device is not known simply add the device
			if (!bFound)
			{				
				if (bCreateIfNonExisting)
				{
					Device_NetworkProperties	oNewKnownDevice = new Device_NetworkProperties();
					oNewKnownDevice.CopyFrom(itfNetProp);
					MultiSequenz.PlugInModule.Preferences.KnownDeviceList.Add(oNewKnownDevice);
					oKnownDevice = oNewKnownDevice;
				}
			}
			return oKnownDevice;
		}


		/// <summary>
		/// Update the device configuration entry for a device in the deviceConfiguration list
		/// </summary>
		/// <param name="itfNetProp"></param>
		/// <returns></returns>
		public void	KnownDevices_Update(IDevice_NetworkProperties itfNetProp)
		{
			bool							bFound = false;
			Device_NetworkProperties		oKnownDevice = null;

			for (int iDevice=0; !bFound && iDevice < MultiSequenz.PlugInModule.Preferences.KnownDeviceList.Count; ++iDevice)
			{
				if (MultiSequenz.PlugInModule.Preferences.KnownDeviceList[iDevice] is Device_NetworkProperties)
				{
					Device_NetworkProperties	oKnownDevice2 = null;
					oKnownDevice2 = (Device_NetworkProperties) MultiSequenz.PlugInModule.Preferences.KnownDeviceList[iDevice];
					if (oKnownDevice2.IsSame(itfNetProp))
					{
						bFound = true;
						oKnownDevice = oKnownDevice2;
						oKnownDevice2.CopyFrom(itfNetProp);
					}
				}
			}
		}


		/// <summary>
		/// Delete Device Password, don't delete the device configuration entry for a device in the deviceConfiguration list
		/// </summary>
		/// <param name="itfNetProp"></param>
		/// <returns></returns>
		public void	KnownDevices_DeleteDevicePassword(IDevice_NetworkProperties itfNetProp)
		{
			// update the device list when the device was connected before to the network
			Device_NetworkProperties oDeviceConfigurationNetProp = null;
			oDeviceConfigurationNetProp = KnownDevices_GetCreate(itfNetProp, false);
			// retrieve the password if any
			if (oDeviceConfigurationNetProp != null)
				oDeviceConfigurationNetProp.DevicePassword = null;
		}


		/// <summary>
		/// Delete Device, removes the device settings from the known device list
		/// </summary>
		/// <param name="itfNetProp"></param>
		/// <returns></returns>
		public void	KnownDevices_DeleteDevice(IDevice_NetworkProperties itfNetProp)
		{
			bool							bFound = false;
			Device_NetworkProperties		oKnownDevice = null;

			for (int iDevice=0; !bFound && iDevice < MultiSequenz.PlugInModule.Preferences.KnownDeviceList.Count; ++iDevice)
			{
				if (MultiSequenz.PlugInModule.Preferences.KnownDeviceList[iDevice] is Device_NetworkProperties)
				{
					Device_NetworkProperties	oKnownDevice2 = null;
					oKnownDevice2 = (Device_NetworkProperties) MultiSequenz.PlugInModule.Preferences.KnownDeviceList[iDevice];
					if (oKnownDevice2.IsSame(itfNetProp))
					{
						bFound = true;
						oKnownDevice = oKnownDevice2;
					}
				}
			}

			if (bFound)
				MultiSequenz.PlugInModule.Preferences.KnownDeviceList.Remove(oKnownDevice);
		}
		#endregion KnownDevices List Access


		#region Adding new Device to the network/Single sequence, remove
		/// <summary>
		/// Add given device with network properties itfNetProp to the list of managed devices
		/// prompt for password if required
		/// checks for password
		/// gets the PlugIn list from device
		/// creates a single sequenz object on success
		/// initializes the device plugin on success
		/// </summary>
		/// <param name="itfNetProp"></param>
		/// <returns></returns>
		public bool AddDevice(IDevice_NetworkProperties itfNetProp)
		{
			bool	bConnectDevices = true;

			// an offline network stays offline
			if (NetworkState == eDeviceManager_NetworkState.Offline)
				bConnectDevices = false;

			//  dialog used because dialog to inform user about progress
			ProgressWindow		oProgressWindow = new ProgressWindow( this, this);
			oProgressWindow.Text = Translate("CommonTitle.Connecting", "Verbinde...");
			oProgressWindow.AllowAbort = false;
			oProgressWindow.ProcessData = itfNetProp;
			oProgressWindow.StartThread_DoWork(new DelegateProgressWindowThread(AddDevice_Worker), ThreadPriority.Normal, "AddDevice_Worker");
			// end of  dialog used because dialog to inform user about progress

			// dialog is closed ....
			SingleSequenz		oSingleSequenz = oProgressWindow.ProcessResult as SingleSequenz;
			if (oSingleSequenz != null)
			{	// insert the new serial plugin
				m_oMultiSequenz.SingleSequenzList.Add(oSingleSequenz);
				oSingleSequenz.Device.DeviceNameChanged += new DeviceEventHandler(OnDeviceNameChanged);
				oSingleSequenz.Device.DeviceStatusChanged += new DeviceStatusEventHandler(OnDeviceStatusChanged);

				ITabPage_DeviceSettings		itfDeviceSettingsTab= null;

				// create device setting gui
				itfDeviceSettingsTab = m_oMultiSequenz.PlugInModule.AddDeviceSettingsControls(oSingleSequenz);
				if (itfDeviceSettingsTab != null)
					itfDeviceSettingsTab.Text = oSingleSequenz.Device.DeviceName;

				// device is online, already is connected to network
				DeviceManager_EventArgs		oArgs = new DeviceManager_EventArgs(oSingleSequenz.Device, oSingleSequenz);
				DeviceAddedToNetwork_Raise(this, oArgs);
				NetworkListChanged_Raise(this, oArgs);

				KnownDevices_GetCreate(oSingleSequenz.Device, true);

				if (bConnectDevices)
					SetNetworkOnline(eSynchronisationType.noedialognoMessageBox);
				else
					SetNetworkOffline(true);
				return true;
			}
			return false;
		}


		/// <summary>
		/// Worker thread to Connect a device to the network
		/// </summary>
		/// <param name="itfNetProp"></param>
		/// <returns></returns>
		private object AddDevice_Worker(IProgressCallback itfProgressCallback, object oProcessData)
		{
			object					oValue=null;
			IDevice_NetworkProperties	itfNetProp = oProcessData as IDevice_NetworkProperties;
			if (itfNetProp == null) return false;

			oValue = null;
			if (itfProgressCallback != null)
				itfProgressCallback.ProcessResult = null;
			bool						bSuccess = false;
			string						strErrorMessageBox = string.Format(PlugInModule.Translate("DeviceManager.ConnectErr4", "Beim Verbinden des Geräts {0} traten folgende Fehler auf:\r\n"), itfNetProp.GetDisplayName() );
			DeviceManager_Communicator_TCPIP	oConnection=null;
			SingleSequenz				oSingleSequenz=null;
			string						strPlugInAssemblyName="";

			try
			{
				#region calculate ProgresBar Intervall
				long		lStepsAnz = 2000;
				long		lStepsEnd = lStepsAnz;
				long		lStepsInc = 100;
				if (lStepsInc < 1) lStepsInc = 1;
				if (itfProgressCallback != null)
				{
					itfProgressCallback.Begin(0, lStepsAnz);
					itfProgressCallback.Increment(lStepsInc);
					itfProgressCallback.SetInfoText(PlugInModule.Translate("DeviceManager.ConnectInfoText1", "Passwort ermitteln"));
				}
				#endregion calculate ProgresBar Intervall

				// try to get password from known devices with no graphical access
				byte[]	baPassword = GetDevicePassword(itfNetProp);
				// if device pw am empty, we are done.
				if (baPassword == null || baPassword.Length == 0)
				{
					bSuccess = true;
					strErrorMessageBox += "  - " + PlugInModule.Translate("DeviceManager.ConnectErr7", " konnte nicht verifiziert werden, da kein Passwort verwendet wurde\r\n");
				}

				if (! bSuccess)
				{
					// create a connection using the required communication protocol
					switch (itfNetProp.NetworkType)
					{
						case 1: 
						{
							try
							{
								if (itfProgressCallback != null)
								{
									itfProgressCallback.Increment(lStepsInc);
									itfProgressCallback.SetInfoText(PlugInModule.Translate("DeviceManager.ConnectInfoText2", "Verbindung zu Gerät erstellen"));
								}
								oConnection = new DeviceManager_Communicator_TCPIP(this, itfNetProp);
							}
							catch (Exception e1)
							{
								Trace.Write("AddDevice_Worker() konnte Konstruktor DeviceManager_Communicator_TCPIP nicht ausführen" + e1.Message);
								bSuccess = true;
								strErrorMessageBox += "  - " + PlugInModule.Translate("DeviceManager.ConnectErr8", " konnte nicht verbunden werden, da für IP-Adresse oder Datenport des Gerätes ungültige Werte verwendet wurden.\r\n");
							}
							break;
						}
						default: 
						{
							break;
						}		
					}
				}

				#region try to connect to the device and submit password
				if (! bSuccess && oConnection != null)
				{
					try
					{
						// IP address, IP port/open device comm.
						if (! oConnection.Connect())
						{
							// Login failed, for any reason
							bSuccess = true;
							strErrorMessageBox += "  - " + PlugInModule.Translate("DeviceManager.ConnectErr8", " konnte nicht ververbunden werden, da für IP-Adresse oder Datenport des Gerätes ungültige Werte verwendet wurden.\r\n");
							oConnection.DisConnect();
						}
					}
					catch (Exception e1)
					{
						oConnection.DisConnect();
						Trace.Write("AddDevice_Worker() konnte kein Connect ausführen" + e1.Message);
						bSuccess = true;
						strErrorMessageBox += "  - " + PlugInModule.Translate("DeviceManager.ConnectErr8", " konnte nicht ververbunden werden, da für IP-Adresse oder Datenport des Gerätes ungültige Werte verwendet wurden.\r\n");
					}
				}

				// pass Passwort to device
				if (! bSuccess && oConnection != null)
				{
					try
					{
						// login procedure
						oConnection.Send_Login(baPassword);
					}
					catch (Exception e1)
					{
						bSuccess = true;
						if (e1 is SecurityException)
						{
							SecurityException e2 = (SecurityException) e1;
							if (e2.IsPasswordTimeout)
							{
								Trace.Write("AddDevice_Worker()() konnte nicht ausführen" + e1.Message);
								strErrorMessageBox += "  - " + itfNetProp.GetDisplayName() +
									":" + PlugInModule.Translate("DeviceManager.ConnectErr15", " Gerät verweigerte Verbindung auf Grund von Wartezeit für vorausgehende falsche Passworteingabe\r\n");
							}
							else if (e2.IsInvalidPassword)
							{
								Trace.Write("AddDevice_Worker()() ungültiges Passwort" + e1.Message);
								KnownDevices_DeleteDevicePassword(itfNetProp);
								strErrorMessageBox += "  - " + itfNetProp.GetDisplayName() +
									":" + PlugInModule.Translate("DeviceManager.ConnectErr3", " konnte nicht verifiziert werden, da Passwort verweigert wurde\r\n");
							}
							else if (e2.IsDeviceInUse)
							{
								Trace.Write("AddDevice_Worker()() Gerät ist momentan bereits verbunden" + e1.Message);
								strErrorMessageBox += "  - " + itfNetProp.GetDisplayName() +
									":" + PlugInModule.Translate("DeviceManager.ConnectErr17", " konnte nicht verbunden werden, das Geräte bereits mit einem anderen Benutzer verbunden ist.\r\n");
							}
							try
							{
								oConnection.DisConnect_AfterSecurityException();
							}
							catch (Exception e3)
							{
								Trace.Write("AddDevice_Worker() DisConnect_AfterSecurityException throw: " + e3.Message);
							}
						}
						else
						{
							strErrorMessageBox += "  - " + PlugInModule.Translate("DeviceManager.ConnectErr9", " Daten konnten nicht ausgetauscht werden auf Grund von Kommunikationsproblemen");

							Trace.Write("AddDevice_Worker() Verbindungsschwierigkeiten" + e1.Message);
							try
							{
								oConnection.DisConnect();
							}
							catch (Exception e3)
							{
								Trace.Write("AddDevice_Worker() DisConnect throw: " + e3.Message);
							}
						}
						oConnection = null;
						// end of block IsSecurityException
					}
					// end of block SendPassword()
				}
				#endregion try to connect to the device and submit password


				#region read PlugIn from device
				if (! bSuccess && oConnection != null)
				{
					// ExecuteLoginsScript will ...
					// - request Password
					// - load the PlugIn list from the device
					// - the PlugIn will be examined about its version
					// - a single sequenz object will be created
					// - the device plugin will be initialized
					// - open device plugin
					try
					{
						if (itfProgressCallback != null)
						{
							itfProgressCallback.Increment(lStepsInc);
							itfProgressCallback.SetInfoText(PlugInModule.Translate("DeviceManager.ConnectInfoText3", "PlugIn Daten von Gerät Laden"));
						}
						// read the login script from the device
						strPlugInAssemblyName = ExecuteLoginScript(oConnection, itfProgressCallback, lStepsInc*5);
						// drop connection after loginscript was downloaded
						// this reduces the socket interaction
						try
						{
							oConnection.DisConnect();
							System.Threading.Thread.Sleep(200);
						}
						catch
						{}
						oConnection = null;
					}
					catch (Exception e1)
					{
						bSuccess = true;
						strErrorMessageBox += "  - " + PlugInModule.Translate("DeviceManager.ConnectErr10", " PlugIn Daten konnten nicht vom Gerät geladen oder verarbeitet werden\r\n");
						try
						{
							oConnection.DisConnect();
						}
						catch
						{}
						oConnection = null;
						Trace.Write("AddDevice_Worker() konnte ExecuteLoginScript nicht ausführen" + e1.Message);
					}
				}

				if (! bSuccess)
				if (strPlugInAssemblyName != null && strPlugInAssemblyName.Length>0)
				{	// create single sequenz connector (without any valid plugin yet)
					if (itfProgressCallback != null)
					{
						itfProgressCallback.Increment(lStepsInc);
						itfProgressCallback.SetInfoText(PlugInModule.Translate("DeviceManager.ConnectInfoText4", "PlugIn Daten verarbeiten"));
					}
					oSingleSequenz = new SingleSequenz(m_oMultiSequenz);
					// load the plugin from the project
					if (! oSingleSequenz.InitializeDevicePlugIn(strPlugInAssemblyName, this, m_Delegate_DeviceCommand, itfNetProp))
					{	// Invalid parameter
						bSuccess = true;
						strErrorMessageBox += "  - " + PlugInModule.Translate("DeviceManager.ConnectErr12", " PlugIn Daten des Gerätes konnten nicht initialisiert werden\r\n");
						Trace.Write("AddDevice_Worker() konnte bInitializeDevicePlugIn nicht ausführen");
					}
				}
				else
				{
					bSuccess = true;
					strErrorMessageBox += "  - " + PlugInModule.Translate("DeviceManager.ConnectErr11", " PlugIn Daten des Gerätes sind ungültig\r\n");
					Trace.Write("AddDevice_Worker() ExecuteLoginScript enthält keine AssemblyName oder konnte nicht ausgeführt werden");
					oValue = null;
					if (itfProgressCallback != null)
						itfProgressCallback.ProcessResult = null;
				}
				#endregion read PlugIn from device


				#region open device plugin
				// open device plugin
				if (! bSuccess && oSingleSequenz != null)
				{
					try
					{
						// the plugin supports serial number reading, the Assembly Version is checked and matches  
						// connect, load plugin, and initilaize it (plugin.SetMode)
						if( oSingleSequenz.Device.OpenDevicePlugIn(baPassword, itfProgressCallback, (lStepsInc*10)) )
						{
							// show process bar again ....
							if (itfProgressCallback != null)
							{
								itfProgressCallback.Increment(lStepsInc);
								itfProgressCallback.SetInfoText(PlugInModule.Translate("DeviceManager.ConnectInfoText5", "Gerät in Netzwerk aufnehmen"));
							}
							// NetworkName and ID specified to the plugin will be visible ont the Networkdiagram!
							((IDevice_NetworkProperties) oSingleSequenz.Device).SetNetworkName(m_oMultiSequenz.PlugInModule.NetworkName, PlugInModule.NetworkID);
							oValue = oSingleSequenz;

							// hide away ProgressWindow
							if (itfProgressCallback != null)
							{
								itfProgressCallback.ProcessResult = oSingleSequenz;
								itfProgressCallback.StepTo(lStepsEnd);
							}
							Thread.Sleep(100);
						}
						else
						{
							bSuccess = true;
							strErrorMessageBox += "  > " + PlugInModule.Translate("DeviceManager.ConnectErr13", " PlugIn Verbindung zu Gerät schlug fehl\r\n");
						}
					}
					catch (Exception e1)
					{
						bSuccess = true;
						if (e1 is SecurityException)
						{
							SecurityException e2 = (SecurityException) e1;
							if (e2.IsPasswordTimeout)
							{
								Trace.Write("AddDevice_Worker() konnte nicht ausführen" + e1.Message);
								strErrorMessageBox += "  > " + itfNetProp.GetDisplayName() +
									":" + PlugInModule.Translate("DeviceManager.ConnectErr15", " Gerät verweigerte Verbindung auf Grund von Wartezeit für vorausgehende falsche Passworteingabe\r\n");
							}
							else if (e2.IsInvalidPassword)
							{
								Trace.Write("AddDevice_Worker() ungültiges Passwort" + e1.Message);
								KnownDevices_DeleteDevicePassword(itfNetProp);
								strErrorMessageBox += "  > " + itfNetProp.GetDisplayName() +
									":" + PlugInModule.Translate("DeviceManager.ConnectErr3", " konnte nicht verifiziert werden, da Passwort verweigert wurde\r\n");
							}
							else if (e2.IsDeviceInUse)
							{
								Trace.Write("AddDevice_Worker() Gerät ist momentan bereits verbunden" + e1.Message);
								strErrorMessageBox += "  > " + itfNetProp.GetDisplayName() +
									":" + PlugInModule.Translate("DeviceManager.ConnectErr17", " konnte nicht verbunden werden, das Geräte bereits mit einem anderen Benutzer verbunden ist.\r\n");
							}
						}
						else
						{
							strErrorMessageBox += "  > " + PlugInModule.Translate("DeviceManager.ConnectErr9", " Daten konnten nicht ausgetauscht werden auf Grund von Kommunikationsproblemen");
							Trace.Write("AddDevice_Worker Verbindungsschwierigkeiten" + e1.Message);
						}
						// disconnect the device, exceptions are ignored here
						try
						{
							if (oSingleSequenz.Device != null && oSingleSequenz.Device.DeviceOnline)
								oSingleSequenz.Device.DisConnect(itfProgressCallback, lStepsEnd);
						}
						catch{}

						if ( oSingleSequenz != null)
						{
							m_oMultiSequenz.SingleSequenzList.Remove(oSingleSequenz);
							if (oSingleSequenz.Device != null)
							{
								oSingleSequenz.Device.DeviceNameChanged-= new DeviceEventHandler(OnDeviceNameChanged);
								oSingleSequenz.Device.DeviceStatusChanged-= new DeviceStatusEventHandler(OnDeviceStatusChanged);
							}
						}
						Trace.Write("AddDevice_Worker() konnte OpenDevicePlugIn nicht ausführen" + e1.Message);
						oValue = null;
						if (itfProgressCallback != null)
							itfProgressCallback.ProcessResult = null;
					}
				} // end of try load device plugin
				#endregion read device plugin
			}
			catch (Exception e1)
			{
				bSuccess = true;
				strErrorMessageBox += "  - " + PlugInModule.Translate("DeviceManager.ConnectErr14", " ein interner Fehler ist aufgetreten: " + e1.Message);
				Trace.WriteLine("AddDevice_Worker: " + e1.Message);
				oValue = null;
				if (itfProgressCallback != null)
					itfProgressCallback.ProcessResult = null;
			}
			finally
			{
				#region send error messages in modal dialog
				// this is a new thread, modality just interrupts the actual workflow
				if (bSuccess) 
					System.Windows.Forms.MessageBox.Show(strErrorMessageBox, PlugInModule.Translate("DialogTitle.Error", "Fehler"), 
						System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error);
				#endregion send error messages in modal dialog
				if (itfProgressCallback != null)
					itfProgressCallback.End();
			}
			return oValue;
		}


		/// <summary>
		/// Search for a device having the specified network properties in the device manager list.
		/// </summary>
		/// <param name="itfNetProp"></param>
		/// <returns></returns>
		public bool	IsDeviceInNetwork(IDevice_NetworkProperties itfNetProp)
		{
			if (DeviceFromNetworkProperties(itfNetProp)==null) return false;
			return true;
		}

		/// <summary>
		/// Check the AssemblyVersion required for the PlugIn
		/// </summary>
		/// <param name="itfNetProp"></param>
		/// <returns></returns>
		public bool IsDeviceSupported(IDevice_NetworkProperties itfNetProp)
		{
			if (itfNetProp == null) return false;

			// do not check empty assembly numbers
			if (itfNetProp.RequiredExecutingAssemblyVersion == 0) return true;

			// this is the currently executing assembly version
			Version		oCurrentAssemblyVer = ExecutingAssemblyVersion;
			// major, minor not check build number and revision number
			if (oCurrentAssemblyVer == null) return false;

			uint iAssemblyVersion = (uint)((oCurrentAssemblyVer.Major<<24) + (oCurrentAssemblyVer.Minor<<16));
			if (itfNetProp.RequiredExecutingAssemblyVersion <= iAssemblyVersion) return true;

			return false;
		}


		/// <summary>
		/// DeleteDevice
		/// Delete a SingleSequenz from the list of manageable connected devices
		/// </summary>
		/// <param name="itfDevice"></param>
		public bool DeleteDevice(IDevice itfDevice)
		{
			if (m_oMultiSequenz == null) return false;
			
			// search for all objects
			bool	bDeleted = false;
			int		iIndex = m_oMultiSequenz.SingleSequenzList.Count-1;
			for (int iSingleSequentz=iIndex; iSingleSequentz>=0 && !bDeleted; iSingleSequentz--)
			{
				SingleSequenz		oSingleSequenz = m_oMultiSequenz.SingleSequenzList[iSingleSequentz];
				if ( oSingleSequenz != null)
				{
					if (oSingleSequenz.Device != null)
						if (itfDevice == oSingleSequenz.Device)
						{
							try
							{
								bDeleted = RemoveDevice(oSingleSequenz, true);
							}
							catch(Exception e)
							{
								throw e;
							}
						}
				}
			}
			if (Count==0)
				NetworkStateChanged_Raise(this, null);
			return bDeleted;
		}


		/// <summary>
		/// CloseDevice
		/// Close a SingleSequenz in  the list of manageable connected devices
		/// </summary>
		/// <param name="itfDevice"></param>
		public bool CloseDevice(IDevice itfDevice)
		{
			if (m_oMultiSequenz == null) return false;
			
			// search for all objects
			bool	bClosed = false;
			int		iIndex = m_oMultiSequenz.SingleSequenzList.Count-1;
			for (int iSingleSequentz=iIndex; iSingleSequentz>=0 && !bClosed; iSingleSequentz--)
			{
				SingleSequenz		oSingleSequenz = m_oMultiSequenz.SingleSequenzList[iSingleSequentz];
				if ( oSingleSequenz != null)
				{
					if (oSingleSequenz.Device != null)
						if (itfDevice == oSingleSequenz.Device)
						{
							try
							{
								bClosed = RemoveDevice(oSingleSequenz, false);
							}
							catch(Exception e)
							{
								throw e;
							}
						}
				}
			}
			if (Count==0)
				NetworkStateChanged_Raise(this, null);
			return bClosed;
		}


		/// <summary>
		/// internal function to delete a device from the managed device list
		/// </summary>
		/// <param name="oSingleSequenz"></param>
		/// <returns></returns>
		private bool RemoveDevice(SingleSequenz oSingleSequenz, bool bDelete)
		{
			if (oSingleSequenz != null)
			{
				#region remove device settings control
				if (oSingleSequenz.Device != null)
				{
					((IDevice_NetworkProperties)oSingleSequenz.Device).DeviceNameChanged-= new DeviceEventHandler(OnDeviceNameChanged);
					oSingleSequenz.Device.DeviceStatusChanged-= new DeviceStatusEventHandler(OnDeviceStatusChanged);

					if (oSingleSequenz.Device.DeviceOnline)
					{
						//  dialog used because dialog to inform user about progress
						ProgressWindow		oProgressWindow = new ProgressWindow( this, this);
						oProgressWindow.Text = Translate("CommonTitle.Disonnecting", "Trenne...");
						oProgressWindow.AllowAbort = false;
						oProgressWindow.ProcessData = oSingleSequenz;
						oProgressWindow.StartThread_DoWork(new DelegateProgressWindowThread(CloseDevice_Worker), ThreadPriority.Normal, "CloseDevice_Worker");
						//  end of  dialog used because progress
						if ( ((bool) oProgressWindow.ProcessResult)==false)
							throw new DeviceManagerException(oSingleSequenz, "Konnte CloseDevicePlugIn nicht ausführen", null);
					}
					else
						oSingleSequenz.Device.CloseDevicePlugIn(null, 0);
					if (m_oMultiSequenz != null)
						m_oMultiSequenz.PlugInModule.RemoveDeviceSettingsControls(oSingleSequenz);
				}
				#endregion remove device settings control

				#region remove single sequence from list
				SingleSequenzList		oSingleSequenzList;
				if (m_oMultiSequenz != null)
				{
					oSingleSequenzList = m_oMultiSequenz.SingleSequenzList;
					// remove from managed device list
					if (oSingleSequenzList!=null && oSingleSequenzList.Contains(oSingleSequenz))
					{
						try
						{
							oSingleSequenzList.Remove(oSingleSequenz);
						}
						catch (Exception e1)
						{
							throw new DeviceManagerException(oSingleSequenz, "Konnte Remove nicht ausführen", e1);
						}
					}
				}
				#endregion remove single sequence from list
				
				DeviceManager_EventArgs	oArgs = new DeviceManager_EventArgs(oSingleSequenz.Device, oSingleSequenz);
				DeviceRemovedFromNetwork_Raise(this, oArgs);
				NetworkListChanged_Raise(this, oArgs);
				oSingleSequenz.Dispose();
				oSingleSequenz = null;
			}
			return true;
		}


		/// <summary>
		/// Worker thread to Disconnect/close a device from the network
		/// </summary>
		/// <param name="itfNetProp"></param>
		/// <returns></returns>
		private object CloseDevice_Worker(IProgressCallback itfProgressCallback, object oProcessData)
		{
			object		oValue=false;

			if (itfProgressCallback != null)
				itfProgressCallback.ProcessResult = false;

			try
			{
				SingleSequenz		oSingleSequenz = oProcessData as SingleSequenz;
				if (oSingleSequenz == null)
				{
					oValue = false;
					if (itfProgressCallback != null)
						itfProgressCallback.ProcessResult = false;
					return oValue;
				}

				#region calculate ProgresBar Intervall
				long		lStepsAnz = 2000;
				long		lStepsEnd = lStepsAnz;
				long		lStepsInc = 1000;
				if (lStepsInc < 1) lStepsInc = 1;
				if (itfProgressCallback != null)
					itfProgressCallback.Begin(0, lStepsAnz);
				#endregion calculate ProgresBar Intervall

				ExecuteLogoutScript(oSingleSequenz, itfProgressCallback, lStepsInc);
				oSingleSequenz.Device.CloseDevicePlugIn(itfProgressCallback, lStepsInc);
				// hide away ProgressWindow
				oValue = true;
				if (itfProgressCallback != null)
				{
					itfProgressCallback.ProcessResult = true;
					itfProgressCallback.StepTo(lStepsEnd);
				}
				Thread.Sleep(100);
			}
			catch (Exception e1)
			{
				Trace.WriteLine("AddDevice_Worker: " + e1.Message);
				oValue = false;
				if (itfProgressCallback != null)
					itfProgressCallback.ProcessResult = false;
			}
			finally
			{
				if (itfProgressCallback != null)
					itfProgressCallback.End();
			}
			return oValue;
		}
		#endregion remove device


		#region Login and Logout Script Execution
		/// <summary>
		/// ExecuteLoginScript
		/// Read the Login script, and execute it line by line
		/// The Script will open a unique FileDataPackage, causing a query for the file
		/// from master device. The remote devices will then cause to install the file by it self.
		/// If the file matches the reqirements for the script, the script will then proceed.
		/// The PlugIn assembly will be reported by the script, The plugin assembly will be rated 
		/// against for the suiting version.
		/// The script will also request the device serial number, location and plugin assembly.
		/// </summary>
		/// <returns>plugin assembly name</returns>
		public string ExecuteLoginScript(IDevice_Communicator itfCommunicator, IProgressCallback itfProgressCallback, long lUseProgressSteps)
		{
			long		lStepsEnd = 0;
			if (itfProgressCallback != null)
				lStepsEnd = itfProgressCallback.GetCurrentPosition() + lUseProgressSteps;

			long		lProgressStep = lUseProgressSteps/10;
			if (lProgressStep < 1) lProgressStep = 1;

			if (itfCommunicator != null)
			{ 
				FileInfo	oFI=null;	// no local file
				// create a remote queryable data package file which has a DNS uniwueID name
				DeviceManager_DataPackage_File		oDataPackage = new DeviceManager_DataPackage_File(oFI, 1, "Zallevia.FCT.PlugInImplementation.SBOX_M.Device.LoginScript.xml", 0, new DateTime(0),0);
				bool						bSuccess = true;

				#region load script
				try
				{
					if (itfProgressCallback != null)
					{
						itfProgressCallback.Increment(lProgressStep);
						itfProgressCallback.SetInfoText(PlugInModule.Translate("DeviceManager.ConnectInfoText6", "Lese PlugIn Dateien"));
					}
					bSuccess = oDataPackage.RequestPackage(itfCommunicator);
				}
				catch (Exception e1)
				{
					Trace.WriteLine("ExecuteLoginScript: " + e1.Message);
					throw new DeviceManagerException(null, "Could not load Login Script", e1);
				}
				#endregion load login script

				if (bSuccess)
				{
					string			strScript = oDataPackage.DataAsString;
				
					// produce script object, and execute it
					try
					{
						if (itfProgressCallback != null)
						{
							itfProgressCallback.Increment(lProgressStep);
							itfProgressCallback.SetInfoText(PlugInModule.Translate("DeviceManager.ConnectInfoText7", "Prüfe PlugIn Dateien"));
						}

						DeviceManager_FileExchangeScript		oScript = new DeviceManager_FileExchangeScript(itfCommunicator, strScript, FamilyPath, ProjectPath);
						// validate script
						if (oScript.ValidateScript())	
						{	// execute the script 
							// script must commit result to a string variable called
							// StartAssemblyName
							if (oScript.ExecuteScript(itfProgressCallback, lUseProgressSteps - 8*lProgressStep))
								return oScript.StartAssemblyName;
						}
					}
					catch (Exception e1)
					{
						Trace.WriteLine("ExecuteLoginScript: " + e1.Message);
						throw new DeviceManagerException(null, "Could not execute Login Script", e1);
					}	// end of try/catch block
				}	// if script was loaded
			}
			// endo of null/invalid reference

			// script failed but progress bar needs step
			if (itfProgressCallback != null)
				itfProgressCallback.StepTo(lStepsEnd);
			return "";
		}


		/// <summary>
		/// exceute the device logout script
		/// </summary>
		/// <returns></returns>
		public bool ExecuteLogoutScript(SingleSequenz oSingleSequenz, IProgressCallback itfProgressCallback, long lUseProgressSteps)
		{
			long		lStepsEnd = 0;
			if (itfProgressCallback != null)
				lStepsEnd = itfProgressCallback.GetCurrentPosition() + lUseProgressSteps;

			long		lProgressStep = lUseProgressSteps/10;
			if (lProgressStep < 1) lProgressStep = 1;

			bool		bResult = false;

			if (oSingleSequenz != null && oSingleSequenz.Device !=null) 
			if (oSingleSequenz.Device.DeviceOnline)
			{ 
				FileInfo	oFI=null;	// no local file
				// create a remote queryable data package file which has a DNS uniwueID name
				DeviceManager_DataPackage_File		oDataPackage = new DeviceManager_DataPackage_File(oFI, 1, "Zallevia.FCT.PlugInImplementation.SBOX_M.Device.LogoutScript.xml", 0, new DateTime(0),0);
				bool						bSuccess = true;

				#region load script
				try
				{
					if (itfProgressCallback != null)
					{
						itfProgressCallback.Increment(lProgressStep);
						itfProgressCallback.SetInfoText(PlugInModule.Translate("DeviceManager.ConnectInfoText8", "Führe Verbindungstrennungs Funktionen aus"));
					}
						bSuccess = oDataPackage.RequestPackage(oSingleSequenz.Device.Device_Communicator);
				}
				catch (Exception e1)
				{
					throw new DeviceManagerException(null, "Could not load Loout Script", e1);
				}
				#endregion load logout script

				if (bSuccess)
				{
					// produce script object, and execute it
					try
					{
						string			strScript = "";
						strScript = oDataPackage.DataAsString;

						if (itfProgressCallback != null)
						{
							itfProgressCallback.Increment(lProgressStep);
							itfProgressCallback.SetInfoText(PlugInModule.Translate("DeviceManager.ConnectInfoText7", "Prüfe PlugIn Dateien"));
						}

						DeviceManager_FileExchangeScript		oScript = new DeviceManager_FileExchangeScript(oSingleSequenz.Device.Device_Communicator, strScript, FamilyPath, ProjectPath);
						// validate script
						if (oScript.ValidateScript())	
						{	// execute the script 
							if (oScript.ExecuteScript(itfProgressCallback, lUseProgressSteps - 8*lProgressStep))
								bResult = true;
						}

					}
					catch (Exception e1)
					{
						throw new DeviceManagerException(null, "Could not execute LoOut Script", e1);
					}	// end of try/catch block
				}	// if script was loaded

			}
			else
				bResult = true; 

			// script failed but progress bar needs step
			if (itfProgressCallback != null)
				itfProgressCallback.StepTo(lStepsEnd);

			return bResult;
		}
		#endregion login/logout  scripts

		#region dialog calls
		/// <summary>
		/// display a dialog box and prompt the used for network handling function
		/// </summary>
		public void ShowDeviceManager_Dialog()
		{
			DeviceManager_Dlg		oDialog = new DeviceManager_Dlg(this);
			oDialog.ShowDialog();
		}

		/// <summary>
		/// display a dialog box and prompt the used for network handling function
		/// </summary>
		public void ShowNetworkAdd_Dialog()
		{
			Device_NetworkAdd_Dlg		oDialog = new Device_NetworkAdd_Dlg(this);

			if (oDialog.ShowDialog() == DialogResult.OK)
			{
				System.Windows.Forms.Cursor		cursor_last = System.Windows.Forms.Cursor.Current;
				System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.WaitCursor;

				for (int iDialogList=0; iDialogList<oDialog.m_oLstVNetworkList.Items.Count; iDialogList++)
				{	// for all selected list items ....
					if (oDialog.m_oLstVNetworkList.Items[iDialogList].Checked
						&& (oDialog.m_oLstVNetworkList.Items[iDialogList].Tag is IDevice_NetworkProperties) )
					{
						IDevice_NetworkProperties		oNetProp = (IDevice_NetworkProperties) oDialog.m_oLstVNetworkList.Items[iDialogList].Tag;
						bool						bConnectToDevice = true;
						if (! oNetProp.IsDeviceConnectable()) bConnectToDevice = false;
						if ( !IsDeviceSupported(oNetProp)) bConnectToDevice = false;
						if (IsDeviceInNetwork(oNetProp)) bConnectToDevice = false;

						if (bConnectToDevice)
							AddDevice(oNetProp);
					}
				}
				// restore cursor
				System.Windows.Forms.Cursor.Current = cursor_last;
			}
		}

		// end of region dialog calls
		#endregion

		
		#region Implementation of IDeviceManager
		/// <summary>
		/// retrieve the delegate function to feed commands
		/// </summary>
		public	DelegateDeviceCommand DeviceCommand
		{
			get { return m_Delegate_DeviceCommand; }
		}


		/// <summary>
		/// DeviceManager_Delegate_SendDeviceCommand
		/// Delegate function used by device plugin to commit certain commands to the device 
		/// manager, like a request for important files.
		/// This device manager function will redirect the requested commands to device manager
		/// function members 
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="eCommand"></param>
		/// <returns></returns>
		public void Delegate_SendDeviceCommand(object sender, eDeviceCommand eCommand)
		{
			switch (eCommand)
			{
				case eDeviceCommand.Request_ProjectDirectory:
				{
					break;
				}
				case eDeviceCommand.Request_All:
				{
					break;
				}
				default: 
				{
					break;
				}		
			}
		}


		/// <summary>
		/// NetworkCommunicationError Event
		/// is raised when any device in the managed network piles up a
		/// communication error.
		/// </summary>
		public	event	DeviceManagerEventHandler NetworkCommunicationError;
		/// <summary>
		/// raise event of NetworkCommunicationError
		/// </summary>
		public virtual void DeviceCommunicationError_Raise(object sender, DeviceManager_EventArgs e)
		{
			if (NetworkCommunicationError != null) NetworkCommunicationError(sender, e);
		}

		/// <summary>
		/// for all devices, the DeviceCommunicationError event will be linked to here
		/// the communication error in a network is only forwarded when the network is online!
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		protected virtual void OnDeviceCommunicationError(object sender, DeviceEventArgs e)
		{
			lock (this)
			{
				if (NetworkState == eDeviceManager_NetworkState.Online)
					DeviceCommunicationError_Raise(this, new DeviceManager_EventArgs(e.Device, e));
			}
		}


		/// <summary>
		/// Event fires when any single sequenz is created and added to 
		/// the list of known devices
		/// </summary>
		public	event	DeviceManagerEventHandler DeviceAddedToNetwork;
		/// <summary>
		/// raise event of devices are - one item at a time - added to the network
		/// </summary>
		public virtual void DeviceAddedToNetwork_Raise(object sender, DeviceManager_EventArgs e)
		{
			if (DeviceAddedToNetwork != null) DeviceAddedToNetwork(sender, e);
		}

		/// <summary>
		/// Event fires when any single sequenz is removed and deleted from 
		/// the list of known devices
		/// </summary>
		public	event	DeviceManagerEventHandler DeviceRemovedFromNetwork;
		/// <summary>
		/// raise event of DeviceRemovedFromNetwork
		/// </summary>
		public virtual void DeviceRemovedFromNetwork_Raise(object sender, DeviceManager_EventArgs e)
		{
			if (DeviceRemovedFromNetwork != null) DeviceRemovedFromNetwork(sender, e);
		}


		/// <summary>
		/// Event fires when any item in the list of known devices is
		/// changed
		/// </summary>
		public	event	DeviceManagerEventHandler NetworkListChanged;
		/// <summary>
		/// raise event of NetworkListChanged
		/// </summary>
		public virtual void NetworkListChanged_Raise(object sender, DeviceManager_EventArgs e)
		{
			if (NetworkListChanged != null) NetworkListChanged(sender, e);
		}

		/// <summary>
		/// for concentration device name reports, this function is linked to each
		/// device - name-change-event
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void OnDeviceNameChanged(object sender, DeviceEventArgs e)
		{
			DeviceManager_EventArgs		oArgs = new DeviceManager_EventArgs(e.Device, e.Tag);
			NetworkListChanged_Raise(this, oArgs);
		}


		/// <summary>
		/// Event fires when any device in the network changes its status 
		/// </summary>
		public	event	DeviceManagerEventHandler DeviceStatusChanged;
		/// <summary>
		/// raise event of DeviceStatusChanged
		/// </summary>
		public virtual void DeviceStatusChanged_Raise(object sender, DeviceManager_EventArgs e)
		{
			if (DeviceStatusChanged != null) DeviceStatusChanged(sender, e);
		}
		/// <summary>
		/// for concentration device status reports, this function is linked to each
		/// device - status-change-event
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void OnDeviceStatusChanged(object sender, DeviceStatusEventArgs e)
		{
			DeviceManager_EventArgs		oArgs = new DeviceManager_EventArgs(e.Device, e);
			DeviceStatusChanged_Raise(this, oArgs);
		}


		/// <summary>
		/// Event fires when the Network name setting is modified
		/// </summary>
		public	event	DeviceManagerEventHandler NetworkNameChanged;
		/// <summary>
		/// raise event of NetworkNameChanged
		/// </summary>
		public virtual void NetworkNameChanged_Raise(object sender, DeviceManager_EventArgs e)
		{
			if (NetworkNameChanged != null) NetworkNameChanged(sender, e);
		}


		/// <summary>
		/// SetNetworkName
		/// This set the Network name property at all single sequenz objects
		/// </summary>
		/// <param name="strNetworkName"></param>
		/// <returns></returns>
		public bool SetNetworkName(string strNetworkName, ulong ulNetworkID)
		{
			if (m_oMultiSequenz==null) return false;
			if (m_oMultiSequenz.SingleSequenzList == null) return false;
			
			bool		bSuccess = true;

			foreach (SingleSequenz oSingleSequenz in m_oMultiSequenz.SingleSequenzList)
			{	// search for all objects
				if (oSingleSequenz != null && oSingleSequenz.Device != null)
				{
					try
					{
						((IDevice_NetworkProperties) oSingleSequenz.Device).SetNetworkName(strNetworkName, ulNetworkID);
					}
					catch (Exception)
					{
						bSuccess = false;
					}
				}
			}

			DeviceManager_EventArgs		oArgs = new DeviceManager_EventArgs(null, strNetworkName);
			NetworkNameChanged_Raise(this, oArgs);

			return bSuccess;
		}
		#endregion Implementation of IDeviceManager

		#region network discovery and device services
		/// <summary>
		/// will block 
		/// </summary>
		/// <returns></returns>
		public void DeviceFind(Device_NetworkPropertyList oaFoundDevices_NetworkProperties)
		{
			if (m_oDevice_NetworkDiscoveryProperties == null) return;
			try
			{
				IPAddress		oMulticastAddress = IPAddress.Parse(m_oDevice_NetworkDiscoveryProperties.DeviceNetwork_Search_Address);
				DeviceManager_Communicator_Multicast		oMulticastCommunicator = new DeviceManager_Communicator_Multicast(
					this, 
					oMulticastAddress, 
					m_oDevice_NetworkDiscoveryProperties.DeviceNetwork_Search_Port,
					m_oDevice_NetworkDiscoveryProperties.DeviceNetwork_Search_TTL);

				if (oMulticastCommunicator.FindDevices_Multicast(oaFoundDevices_NetworkProperties,
					m_oDevice_NetworkDiscoveryProperties.DeviceNetwork_Search_Time) == 0)
					System.Windows.Forms.MessageBox.Show(PlugInModule.Translate("DeviceManager.ConnectErr5",
					"Es wurde kein Gerät über Ethernet gefunden.\nPrüfen Sie die "
					+"Geräte und gegebenenfalls die Such-Einstellungen."));
			}
			catch (Exception e1)
			{
				throw e1;
			}
		}


		/// <summary>
		/// create a logged in connection to the device
		/// </summary>
		/// <param name="itfNetProp"></param>
		/// <returns></returns>
		public DeviceManager_Communicator_TCPIP DeviceService_CreateConnection(IDevice_NetworkProperties itfNetProp)
		{
			if (itfNetProp == null) return null;

			DeviceManager_Communicator_TCPIP	oConnection = null;
			
			bool			bTerminate = false;
			string			strErrorMessageBox = string.Format(PlugInModule.Translate("DeviceManager.ConnectErr4", 
							"Beim Verbinden des Geräts {0} traten folgende Fehler auf:\r\n"), itfNetProp.GetDisplayName() );
			
			try
			{
				// try to get the correct device password
				byte[]	baPassword = GetDevicePassword(itfNetProp);
				// if device pw am empty, we are done.
				if (baPassword == null || baPassword.Length == 0)
				{
					bTerminate = true;
					strErrorMessageBox += "  - " + PlugInModule.Translate("DeviceManager.ConnectErr7", 
						" konnte nicht verifiziert werden, da kein Passwort verwendet wurde\r\n");
				}

				// the password is available, now establish connection to the device
				if (! bTerminate)
				{	// create a connection using the required communication protocol
					switch (itfNetProp.NetworkType)
					{
						case 1: 
						{
							try
							{
								oConnection = new DeviceManager_Communicator_TCPIP(this, 
									itfNetProp);
							}
							catch (Exception e1)
							{
								bTerminate = true;
								strErrorMessageBox += "  - " + PlugInModule.Translate("DeviceManager.ConnectErr8", 
									" konnte nicht verbunden werden, da für IP-Adresse oder Datenport des Gerätes ungültige Werte verwendet wurden.\r\n");
								throw new DeviceManagerException(null, "oDeviceService_CreateConnection: fehlgeschlagen", e1);
							}
							break;
						}
						default: 
						{
							break;
						}
					}
				}

				#region try to connect to the device and submit password
				if (! bTerminate && oConnection != null)
				{
					try
					{
						// IP address, IP port/open device comm.
						if (! oConnection.Connect())
						{
							// Login failed, for any reason
							bTerminate = true;
							strErrorMessageBox += "  - " + PlugInModule.Translate("DeviceManager.ConnectErr8", 
								" konnte nicht ververbunden werden, da für IP-Adresse oder Datenport des Gerätes ungültige Werte verwendet wurden.\r\n");
							oConnection.DisConnect();
						}
					}
					catch (Exception e1)
					{
						oConnection.DisConnect();
						Trace.Write("DeviceService_CreateConnection konnte kein Connect ausführen" + e1.Message);
						bTerminate = true;
						strErrorMessageBox += "  - " + PlugInModule.Translate("DeviceManager.ConnectErr8", 
							" konnte nicht ververbunden werden, da für IP-Adresse oder Datenport des Gerätes ungültige Werte verwendet wurden.\r\n");
					}
				}

				// pass Passwort to device
				if (! bTerminate && oConnection != null)
				{
					try
					{
						// login procedure
						oConnection.Send_Login(baPassword);
					}
					catch (Exception e1)
					{
						bTerminate = true;
						if (e1 is SecurityException)
						{
							SecurityException e2 = (SecurityException) e1;
							if (e2.IsPasswordTimeout)
							{
								Trace.Write("DeviceService_CreateConnection() konnte nicht ausführen" + e1.Message);
								strErrorMessageBox += "  > " + itfNetProp.GetDisplayName() +
									":" + PlugInModule.Translate("DeviceManager.ConnectErr15", 
									" Gerät verweigerte Verbindung auf Grund von Wartezeit für vorausgehende falsche Passworteingabe\r\n");
							}
							else if (e2.IsInvalidPassword)
							{
								Trace.Write("DeviceService_CreateConnection() ungültiges Passwort" + e1.Message);
								KnownDevices_DeleteDevicePassword(itfNetProp);
								strErrorMessageBox += "  > " + itfNetProp.GetDisplayName() +
									":" + PlugInModule.Translate("DeviceManager.ConnectErr3", 
									" konnte nicht verifiziert werden, da Passwort verweigert wurde\r\n");
							}
							else if (e2.IsDeviceInUse)
							{
								Trace.Write("DeviceService_CreateConnection() Gerät ist momentan bereits verbunden" + e1.Message);
								strErrorMessageBox += "  > " + itfNetProp.GetDisplayName() +
									":" + PlugInModule.Translate("DeviceManager.ConnectErr17", 
									" konnte nicht verbunden werden, das Geräte bereits mit einem anderen Benutzer verbunden ist.\r\n");
							}
							try
							{
								oConnection.DisConnect_AfterSecurityException();
							}
							catch (Exception e3)
							{
								Trace.Write("AddDevice_Worker() DisConnect_AfterSecurityException throw: " + e3.Message);
							}
						}
						else
						{
							strErrorMessageBox += "  - " + PlugInModule.Translate("DeviceManager.ConnectErr9", 
								" Daten konnten nicht ausgetauscht werden auf Grund von Kommunikationsproblemen");

							Trace.Write("DeviceService_CreateConnection konnte Send_Login nicht ausführen" + e1.Message);
							try
							{
								oConnection.DisConnect();
							}
							catch (Exception e3)
							{
								Trace.Write("AddDevice_Worker() DisConnect throw: " + e3.Message);
							}
						}
						oConnection = null;
					}
				}
				#endregion try to connect to the device and submit password
				if (! bTerminate && oConnection != null)
					return oConnection;
			}
			catch (Exception e1)
			{
				Trace.WriteLine("DeviceService_ChangePassword: " + e1.Message);
			}
			// release device if any
			if (oConnection != null)
			{
				try
				{
					oConnection.DisConnect();
				}
				catch {}
				oConnection = null;
			}
			// send errors messages
			if (bTerminate) 
				System.Windows.Forms.MessageBox.Show(strErrorMessageBox, PlugInModule.Translate("DialogTitle.Error", "Fehler"), 
					System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error);
			return null;
		}


        /// <summary>
        /// test if device is in network
        /// </summary>
        /// <param name="itfNetProp"></param>
        /// <returns></returns>
		public bool DeviceService_PingForDevice(IDevice_NetworkProperties itfNetProp)
		{
			if (itfNetProp == null) return false;
			
			#region connect and wipe-out progress indicator
			// create modal dialog to indicate progress of the connection
			ProgressWindow		oProgressWindow = new ProgressWindow( this, this);
			oProgressWindow.Text = PlugInModule.Translate("DeviceManager.PingForDevice1", "Prüfung der Verbindung");
			oProgressWindow.AllowAbort = false;
			oProgressWindow.ProcessData = itfNetProp;
			oProgressWindow.StartThread_DoWork(new DelegateProgressWindowThread(DeviceService_PingForDevice_Worker), 
				ThreadPriority.Normal, "DeviceService_PingForDevice_Worker");

			bool		bDeviceConnected = false;
			if (oProgressWindow.ProcessResult is bool && ((bool) oProgressWindow.ProcessResult) ) bDeviceConnected=true;
			#endregion connect and progress indicator display

			return bDeviceConnected;
        }

		/// <summary>
		/// Worker dialog to test the reachablity of the device
		/// </summary>
		/// <returns></returns>
		protected object DeviceService_PingForDevice_Worker(IProgressCallback itfProgressCallback, object oProcessData)
		{
			object					oValue = false;

			try
			{
				IDevice_NetworkProperties	itfNetProp = oProcessData as IDevice_NetworkProperties;
				if (itfNetProp == null) 
				{
					oValue = false;
					if (itfProgressCallback != null)
						itfProgressCallback.ProcessResult = oValue;
					return oValue;
				}

				if (itfProgressCallback != null)
				{
					itfProgressCallback.Begin(0, 5);
					itfProgressCallback.SetInfoText(PlugInModule.Translate("DeviceManager.PingForDevice2", "Prüfe..."));
				}
				#region try to connect to device
				bool			bDeviceFailedToConnect = false;
				string			strErrorMessageBox = string.Format(PlugInModule.Translate("DeviceManager.ConnectErr16", "Bei der Prüfung der Verbindung zu Gerät {0} traten folgende Fehler auf:\r\n"), itfNetProp.DeviceNetwork_Address);
				DeviceManager_Communicator_TCPIP	oConnection = null;

				// create a connection using the required communication protocol
				if (! bDeviceFailedToConnect)
				{
					switch (itfNetProp.NetworkType)
					{
						case 1: 
						{
							try
							{
								if (itfProgressCallback != null)
									itfProgressCallback.Increment(1);
								oConnection = new DeviceManager_Communicator_TCPIP(this, itfNetProp);
								if (itfProgressCallback != null)
									itfProgressCallback.Increment(1);
							}
							catch (Exception e1)
							{
								Trace.Write("SetNetworkOnline_CheckAssemblyVersion konnte DeviceManager_Communicator_TCPIP nicht erzeugen" + e1.Message);
								bDeviceFailedToConnect = true;
								strErrorMessageBox += "  - " + PlugInModule.Translate("DeviceManager.ConnectErr8", " konnte nicht verbunden werden, da für IP-Adresse oder Datenport des Gerätes ungültige Werte verwendet wurden.\r\n");
							}
							break;
						}
						default: 
						{
							break;
						}
					}
				}

				#region try to connect to the device and submit password
				if (! bDeviceFailedToConnect && oConnection != null)
				{
					try
					{
						if (itfProgressCallback != null)
							itfProgressCallback.Increment(1);
						if (! oConnection.Connect())		// IP address, IP port/open device comm.
						{
							// Login failed, for any reason
							bDeviceFailedToConnect = true;
							strErrorMessageBox += "  - " + PlugInModule.Translate("DeviceManager.ConnectErr8", " konnte nicht ververbunden werden, da für IP-Adresse oder Datenport des Gerätes ungültige Werte verwendet wurden.\r\n");
							oConnection.DisConnect();
						}
						if (itfProgressCallback != null)
								itfProgressCallback.Increment(2);
					}
					catch (Exception e1)
					{
						oConnection.DisConnect();
						Trace.Write("AddDevice_Worker konnte kein Connect ausführen" + e1.Message);
						bDeviceFailedToConnect = true;
						strErrorMessageBox += "  - " + PlugInModule.Translate("DeviceManager.ConnectErr8", " konnte nicht ververbunden werden, da für IP-Adresse oder Datenport des Gerätes ungültige Werte verwendet wurden.\r\n");
					}
				}
				#endregion try to connect to the device and submit password
				#endregion connect and progress indicator

				#region free resource and show error message
				if (oConnection != null)
				{
					try
					{
						oConnection.DisConnect();
					}
					catch
					{}
					oConnection = null;
				}

				if (bDeviceFailedToConnect)
				{	// inform user about the failed connection
					strErrorMessageBox += PlugInModule.Translate("DeviceManager.Error_ToDo_Device", "\r\nVerbindung prüfen, und gegebenenfalls folgende Schritte ausführen:\r\n- Netzwerkverbindungen prüfen,\r\n- Gerät(e) neu starten");
					System.Windows.Forms.MessageBox.Show(strErrorMessageBox, PlugInModule.Translate("DialogTitle.Error", "Fehler"), 
						System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error);
				}
				oValue = ! bDeviceFailedToConnect;
				if (itfProgressCallback != null)
					itfProgressCallback.ProcessResult = oValue;
				#endregion release resources and show error message
			}
			catch (Exception e1)
			{
				Trace.WriteLine("DeviceService_PingForDevice_Worker: " + e1.Message);
				oValue = false;
				if (itfProgressCallback != null)
					itfProgressCallback.ProcessResult = oValue;
			}
			finally
			{
				if (itfProgressCallback != null)
					itfProgressCallback.End();
			}
			return oValue;
		}


        /// <summary>
        /// change device password 
        /// </summary>
        /// <param name="itfNetProp"></param>
        /// <returns></returns>
		public bool DeviceService_ChangePassword(IDevice_NetworkProperties itfNetProp)
		{
			#region first try open connection
			DeviceManager_Communicator_TCPIP									oConnection = null;

			try
			{
				oConnection = DeviceService_CreateConnection(itfNetProp);
				if (oConnection == null) return false;
			}
			catch (Exception e1)
			{
				oConnection.DisConnect();
				throw e1;
			}
			#endregion


			#region indicate user request for password
			// prompt for password and new password
			string		strPassword="";
			string		strPassword2="";
			Device_ChangePassword_Dlg	oDialog = new Device_ChangePassword_Dlg(itfNetProp, this);
			// ensure that _zero_ lenth passwords are not alloed.
			bool		bStorePassword = false;
			while ( (strPassword == null) || (strPassword2 == null)
				|| (strPassword.Length<=0) || (strPassword2.Length<=0) )

			{
				oDialog.m_bStorePassword = true;
				if (oDialog.ShowDialog() != DialogResult.OK)
				{	//don't allow empty passwords
					oConnection.DisConnect();
					return false;
				}
				strPassword = oDialog.m_strCurrentPassword;
				strPassword2 = oDialog.m_strNewPassword;
				bStorePassword = oDialog.m_bStorePassword;
			}
			#endregion

			#region try to pass new password to  device
			byte[] baPassword = EnterEncodeDevicePassword(strPassword, itfNetProp, false);
			byte[] baPassword2 = EnterEncodeDevicePassword(strPassword2, itfNetProp, bStorePassword);

			try
			{
				//  change password on device
				if (! oConnection.SendPassword(baPassword, baPassword2))
				{
					oConnection.DisConnect();
					return false;
				}
			}
			catch (Exception e1)
			{
				oConnection.DisConnect();
                // forget the stored password of the device
				if (e1 is SecurityException)
					KnownDevices_DeleteDevicePassword(itfNetProp);
				throw e1;
			}

			#endregion try to pass new password to target


			
			oConnection.DisConnect();
			
			return true;
		}


        /// <summary>
        /// change device network parameters
        /// </summary>
        /// <param name="itfNetProp"></param>
        /// <returns></returns>
		public bool DeviceService_ChangeNetworkSettings(IDevice_NetworkProperties itfNetProp)
		{
			if (itfNetProp == null || itfNetProp.DeviceUniqueID.Length==0) return false;
			Device_ChangeNetworkSettings_Dlg	oDialog = new Device_ChangeNetworkSettings_Dlg(itfNetProp, this);
			if (oDialog.ShowDialog() != DialogResult.OK) return false;


			try
			{
				#region try to pass new setting to the device
				IPAddress		oMulticastAddress = IPAddress.Parse(NetworkDiscoveryProperties.DeviceNetwork_Search_Address);
				DeviceManager_Communicator_Multicast		oMulticastCommunicator = new DeviceManager_Communicator_Multicast(
					this, 
					oMulticastAddress, 
					NetworkDiscoveryProperties.DeviceNetwork_Search_Port,
					NetworkDiscoveryProperties.DeviceNetwork_Search_TTL);

				if (! oMulticastCommunicator.ChangeDeviceNetworkSettings(itfNetProp))
				{
					KnownDevices_DeleteDevice(itfNetProp);
					return false;
				}
				#endregion try to pass new settings to the target

				// get the stored setting of the edited device and update
				KnownDevices_Update(itfNetProp);
			}
			catch (Exception e1)
			{
				throw new DeviceException(null, "Could not Change Network Settings at Device Service", e1);
			}
			return true;
		}



        /// <summary>
        /// upload a new firmware image to the device
        /// </summary>
        /// <param name="itfNetProp"></param>
        /// <returns></returns>
		public bool DeviceService_ChangeFirmware(IDevice_NetworkProperties itfNetProp)
		{
			if (itfNetProp == null) 
				return false;
			Device_ChangeFirmware_Dlg	oDialog = new Device_ChangeFirmware_Dlg(itfNetProp, this);
			if (oDialog.ShowDialog() != DialogResult.OK) return false;
			return true;
		}
		#endregion network discovery and device services

		
		#region IHelp_Provider / Translation_provider
		/// <summary>
		/// the host providing help support
		/// </summary>
		public IHelp_Host HelpHost
		{
			get
			{
				if (m_oMultiSequenz == null) return null;
				return m_oMultiSequenz.PlugInModule;
			}
		}
		
		/// <summary>
		/// method to register objects for automatic help support
		/// </summary>
		/// <param name="oObject"></param>
		public void AddHelpSupport(object oObject)
		{
			if (PlugInModule != null && oObject != null)
				((IHelp_Provider) PlugInModule).AddHelpSupport(oObject);
		}
		
		/// <summary>
		/// the host translating objects strings
		/// </summary>
		public ITranslation_Host Translation_Host
		{
			get
			{
				return PlugInModule;
			}
		}
		/// <summary>
		/// method to translate a string by its id
		/// </summary>
		/// <param name="strID"></param>
		/// <returns></returns>
		public string Translate(string strID)
		{
			if (PlugInModule != null)
				return ((ITranslation_Provider) PlugInModule).Translate(strID); 
			return "";
		}
		/// <summary>
		/// conevienece method to check strings not to be null or empty
		/// </summary>
		/// <param name="strID"></param>
		/// <param name="strDefault"></param>
		/// <returns></returns>
		public string Translate(string strID, string strDefault)
		{
			if (strID == null) return strDefault;
			if (Translation_Host == null) return strDefault;

			string		strValue = Translate(strID);
			if ( strValue == null)
			{
				Trace.Write("Translate: String not found " + strID + "\r\n");
				return strDefault;
			}
			return strValue;
		}
		#endregion IHelp_Provider / Translation_provider


		#region Shorthand Properties of the Device Manager
		/// <summary>
		/// return the assembly version number of the executing assembyl
		/// </summary>
		public System.Version ExecutingAssemblyVersion
		{
			get
			{
				if (m_oMultiSequenz != null && m_oMultiSequenz.PlugInModule != null)
					return m_oMultiSequenz.PlugInModule.ExecutingAssemblyVersion;
				return null;
			}
		}

		/// <summary>
		/// Project Path
		/// </summary>
		public string ProjectPath
		{
			get
			{
				if (m_oMultiSequenz != null && m_oMultiSequenz.PlugInModule != null)
					return m_oMultiSequenz.PlugInModule.ProjectPath;
				return "";
			}
		}

		/// <summary>
		/// retrieve the assembly root path
		/// </summary>
		public string FamilyPath
		{
			get
			{
				if (m_oMultiSequenz != null && m_oMultiSequenz.PlugInModule != null)
					return m_oMultiSequenz.PlugInModule.FamilyPath;
				return "";
			}
		}
		#endregion Shorthand
	}
}
