/*
 * Shows the devices of the active multi-sequence's camera network in a list view, with a toolbar
 * to connect or disconnect the network, add, rename, open and delete devices, and open the device
 * manager dialog. User actions call DeviceManager methods and then PlugInModule.UpdateControls().
 * Events from the device manager and the multi-sequence, which may arrive on other threads, are
 * routed to DisplayUpdateControls. That method marshals to the UI thread and sets each button's
 * Enabled state from the network state, the recording state and the selection count, then rebuilds
 * the known-device drop-down menu and syncs the list rows. The objects the control subscribed to
 * are kept in fields so the handlers can be detached when the active multi-sequence changes;
 * subscriptions start in the Load handler.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;
using System.Resources;

using Zallevia.FCT.PlugInImplementation.SBOX_M.Base;
using Zallevia.FCT.PlugInImplementation.SBOX_M.Interfaces;


namespace Zallevia.FCT.PlugInImplementation.SBOX_M
{
	/// <summary>
	/// Tab page for the device network; the SingleSequenz stored in each list row's Tag is the link
	/// back to the device it shows.
	/// </summary>
	public class Device_NetworkCtrl : TabPage_BasicCtrl
	{	
		/// <summary>
		/// Owns both ImageLists, which are created with it, so disposing it in Dispose(true)
		/// releases them.
		/// </summary>
		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.ImageList m_oImgLstToolbar;
		private System.Windows.Forms.ToolBar m_oToolBar;
		private System.Windows.Forms.ColumnHeader m_oColDeviceName;
		private System.Windows.Forms.ColumnHeader m_oColIP_Address;
		private System.Windows.Forms.ColumnHeader m_oColStatus;
		private System.Windows.Forms.ImageList m_oImgLstItemState;
		private System.Windows.Forms.ColumnHeader m_oColApplicationVersion;
		private System.Windows.Forms.ColumnHeader m_oColApplicationTypeName;
		/// <summary>
		/// Drop-down of the Add button; UpdateKnownDevicMenu_Worker rebuilds it from the
		/// preference's known devices that are not yet in the network.
		/// </summary>
		private System.Windows.Forms.ContextMenu m_oMnuKnownDeviceList;
		private ListView m_oLstVDeviceList;
		private ToolBarButton_Named m_oBtnOnlineOfflineDevice;
		private ToolBarButton_Named m_oBtnAddDevice;
		private ToolBarButton_Named m_oBtnRenameDevice;
		private ToolBarButton_Named m_oBtnEditDevice;
		private ToolBarButton_Named m_oBtnDeleteDevice;
		private ToolBarButton_Named m_oBtnDeleteAllDevices;
		private ToolBarButton_Named m_oBtnDeviceManager;

		/// <summary>
		/// The exact instances this control subscribed to, so RemoveEventHandlers detaches from
		/// them even after ActiveDeviceManager or ActiveMultiSequenz already returns a different
		/// object.
		/// </summary>
		private DeviceManager m_oDeviceManager_UsedForEvents = null;
		private MultiSequenz  m_oMultiSequenz_UsedForEvents = null;

		/// <summary>
		/// Re-entrancy guard for the list sync: it is set while UpdateLstbDeviceList_Worker runs
		/// and is checked by both the wrapper and the worker.
		/// </summary>
		protected bool m_bUpdateLstb_InProgress = false;

		/// <summary>
		/// Serialises OnNetworkCommunicationError across the threads that may raise it.
		/// </summary>
		private readonly object m_oNetworkCommunicationErrorLock = new object();

		//******************************************
		//* Constructor / Destructor / Dispose 
		//******************************************
		public Device_NetworkCtrl(PlugInModule_SBOX_M oPlugInModule):base()
		{
			// Rejects a null module before anything is stored or subscribed, because the
			// constructor dereferences it right after.
			if (oPlugInModule == null)
				throw new ArgumentNullException("PlugInModule_SBOX_M oPlugInModule",
					"Device_NetworkCtrl(): Contructor was called with null reference");
				
			m_oPlugInModule	= oPlugInModule;
			// Must run before the Name assignments below, because the buttons are created inside
			// InitializeComponent.
			InitializeComponent();


			// InitializeComponent leaves each button's Name empty, so the names are set here once
			// it has run.
			m_oBtnOnlineOfflineDevice.Name	= "m_oBtnOnlineOfflineDevice";
			m_oBtnAddDevice.Name			= "m_oBtnAddDevice";
			m_oBtnRenameDevice.Name			= "m_oBtnRenameDevice";
			m_oBtnEditDevice.Name			= "m_oBtnEditDevice";
			m_oBtnDeleteDevice.Name			= "m_oBtnDeleteDevice";
			m_oBtnDeleteAllDevices.Name		= "m_oBtnDeleteAllDevices";
			m_oBtnDeviceManager.Name			= "m_oBtnDeviceManager";

			// The two module subscriptions made here are removed again in Dispose.
			m_oPlugInModule.AddHelpSupport(this);
			m_oPlugInModule.LanguageChanged += new EventHandler(OnLanguageChanged);
			m_oPlugInModule.ActiveMultiSequenzChanged += new EventHandler(OnActiveMultiSequenzChanged);
		}	//	public Device_NetworkCtrl(...)
		~Device_NetworkCtrl()
		{
			Dispose();
		}	//	~Device_NetworkCtrl()

		/// <summary>
		/// Detaches the device-manager, multi-sequence and parent handlers first, then the module
		/// ones. Removing with a new delegate works because delegate equality compares target and
		/// method. Child components are disposed only when disposing is true.
		/// </summary>
		protected override void Dispose(bool disposing)
		{	
			RemoveEventHandlers();
			if (m_oPlugInModule != null)
			{
				m_oPlugInModule.LanguageChanged -= new EventHandler(OnLanguageChanged);
				m_oPlugInModule.ActiveMultiSequenzChanged -= new EventHandler(OnActiveMultiSequenzChanged);
			}
					
			if( disposing )
			{
				if( components != null ) 
					components.Dispose();
			}

			base.Dispose(disposing);

			// Once this is cleared, LoadPreferences and SavePreferences skip their work through
			// their null checks.
			m_oPlugInModule = null;
				
		}	//	protected override void Dispose(bool disposing)
		//******************************************
		//* Methods
		//******************************************
		#region Methods
		/// <summary>
		/// InitializeComponent ist eine für die automatische Aktualisierung des Composite-Widget-Designs
		/// benötigte Methode - verändern Sie die Methode nicht.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(Device_NetworkCtrl));
			this.m_oImgLstToolbar = new System.Windows.Forms.ImageList(this.components);
			this.m_oToolBar = new System.Windows.Forms.ToolBar();
			this.m_oBtnOnlineOfflineDevice = new Zallevia.FCT.PlugInImplementation.SBOX_M.Base.ToolBarButton_Named();
			this.m_oBtnAddDevice = new Zallevia.FCT.PlugInImplementation.SBOX_M.Base.ToolBarButton_Named();
			this.m_oMnuKnownDeviceList = new System.Windows.Forms.ContextMenu();
			this.m_oBtnRenameDevice = new Zallevia.FCT.PlugInImplementation.SBOX_M.Base.ToolBarButton_Named();
			this.m_oBtnEditDevice = new Zallevia.FCT.PlugInImplementation.SBOX_M.Base.ToolBarButton_Named();
			this.m_oBtnDeleteDevice = new Zallevia.FCT.PlugInImplementation.SBOX_M.Base.ToolBarButton_Named();
			this.m_oBtnDeleteAllDevices = new Zallevia.FCT.PlugInImplementation.SBOX_M.Base.ToolBarButton_Named();
			this.m_oBtnDeviceManager = new Zallevia.FCT.PlugInImplementation.SBOX_M.Base.ToolBarButton_Named();
			this.m_oLstVDeviceList = new System.Windows.Forms.ListView();
			this.m_oColDeviceName = new System.Windows.Forms.ColumnHeader();
			this.m_oColIP_Address = new System.Windows.Forms.ColumnHeader();
			this.m_oColStatus = new System.Windows.Forms.ColumnHeader();
			this.m_oColApplicationTypeName = new System.Windows.Forms.ColumnHeader();
			this.m_oColApplicationVersion = new System.Windows.Forms.ColumnHeader();
			this.m_oImgLstItemState = new System.Windows.Forms.ImageList(this.components);
			this.SuspendLayout();
			// 
			// m_oImgLstToolbar
			// 
			this.m_oImgLstToolbar.ImageSize = new System.Drawing.Size(40, 25);
			this.m_oImgLstToolbar.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("m_oImgLstToolbar.ImageStream")));
			this.m_oImgLstToolbar.TransparentColor = System.Drawing.Color.White;
			this.m_oToolBar.Appearance = System.Windows.Forms.ToolBarAppearance.Flat;
			this.m_oToolBar.Buttons.AddRange(new System.Windows.Forms.ToolBarButton[] {
																						  this.m_oBtnOnlineOfflineDevice,
																						  this.m_oBtnAddDevice,
																						  this.m_oBtnRenameDevice,
																						  this.m_oBtnEditDevice,
																						  this.m_oBtnDeleteDevice,
																						  this.m_oBtnDeleteAllDevices,
																						  this.m_oBtnDeviceManager});
			this.m_oToolBar.ButtonSize = new System.Drawing.Size(100, 45);
			this.m_oToolBar.Divider = false;
			this.m_oToolBar.DropDownArrows = true;
			this.m_oToolBar.ImageList = this.m_oImgLstToolbar;
			this.m_oToolBar.Location = new System.Drawing.Point(0, 0);
			this.m_oToolBar.Name = "m_oToolBar";
			this.m_oToolBar.ShowToolTips = true;
			this.m_oToolBar.Size = new System.Drawing.Size(992, 49);
			this.m_oToolBar.TabIndex = 0;
			this.m_oToolBar.ButtonClick += new System.Windows.Forms.ToolBarButtonClickEventHandler(this.m_oToolBar_ButtonClick);
			// 
			// m_oBtnOnlineOfflineDevice
			// 
			this.m_oBtnOnlineOfflineDevice.ImageIndex = 7;
			this.m_oBtnOnlineOfflineDevice.Name = "";
			this.m_oBtnOnlineOfflineDevice.Pushed = true;
			this.m_oBtnOnlineOfflineDevice.Style = System.Windows.Forms.ToolBarButtonStyle.ToggleButton;
			this.m_oBtnOnlineOfflineDevice.Text = "Netzwerk verbinden";
			// 
			// m_oBtnAddDevice
			// 
			this.m_oBtnAddDevice.DropDownMenu = this.m_oMnuKnownDeviceList;
			this.m_oBtnAddDevice.ImageIndex = 0;
			this.m_oBtnAddDevice.Name = "";
			this.m_oBtnAddDevice.Style = System.Windows.Forms.ToolBarButtonStyle.DropDownButton;
			this.m_oBtnAddDevice.Text = "Hinzufügen";
			// 
			// m_oBtnRenameDevice
			// 
			this.m_oBtnRenameDevice.ImageIndex = 4;
			this.m_oBtnRenameDevice.Name = "";
			this.m_oBtnRenameDevice.Text = "Umbenennen";
			// 
			// m_oBtnEditDevice
			// 
			this.m_oBtnEditDevice.ImageIndex = 1;
			this.m_oBtnEditDevice.Name = "";
			this.m_oBtnEditDevice.Text = "Einstellen";
			// 
			// m_oBtnDeleteDevice
			// 
			this.m_oBtnDeleteDevice.ImageIndex = 2;
			this.m_oBtnDeleteDevice.Name = "";
			this.m_oBtnDeleteDevice.Text = "Löschen";
			// 
			// m_oBtnDeleteAllDevices
			// 
			this.m_oBtnDeleteAllDevices.ImageIndex = 3;
			this.m_oBtnDeleteAllDevices.Name = "";
			this.m_oBtnDeleteAllDevices.Text = "Alle löschen";
			// 
			// m_oBtnDeviceManager
			// 
			this.m_oBtnDeviceManager.ImageIndex = 6;
			this.m_oBtnDeviceManager.Name = "";
			this.m_oBtnDeviceManager.Text = "Gerätemanager";
			// 
			// m_oLstVDeviceList
			// 
			this.m_oLstVDeviceList.AllowColumnReorder = true;
			this.m_oLstVDeviceList.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
																								this.m_oColDeviceName,
																								this.m_oColIP_Address,
																								this.m_oColStatus,
																								this.m_oColApplicationTypeName,
																								this.m_oColApplicationVersion});
			this.m_oLstVDeviceList.Dock = System.Windows.Forms.DockStyle.Fill;
			this.m_oLstVDeviceList.FullRowSelect = true;
			this.m_oLstVDeviceList.GridLines = true;
			this.m_oLstVDeviceList.HideSelection = false;
			this.m_oLstVDeviceList.Location = new System.Drawing.Point(0, 49);
			this.m_oLstVDeviceList.Name = "m_oLstVDeviceList";
			this.m_oLstVDeviceList.Size = new System.Drawing.Size(992, 391);
			this.m_oLstVDeviceList.StateImageList = this.m_oImgLstItemState;
			this.m_oLstVDeviceList.TabIndex = 1;
			this.m_oLstVDeviceList.View = System.Windows.Forms.View.Details;
			this.m_oLstVDeviceList.SelectedIndexChanged += new System.EventHandler(this.m_oLstVDeviceList_SelectedIndexChanged);
			this.m_oLstVDeviceList.DoubleClick += new System.EventHandler(this.m_oLstVDeviceList_DoubleClick);
			this.m_oLstVDeviceList.KeyUp += new System.Windows.Forms.KeyEventHandler(this.m_oLstVDeviceList_KeyUp);
			this.m_oColDeviceName.Text = "Gerätename";
			this.m_oColDeviceName.Width = 180;
			this.m_oColIP_Address.Text = "Netzwerkadresse";
			this.m_oColIP_Address.Width = 160;
			this.m_oColStatus.Text = "Status";
			this.m_oColStatus.Width = 160;
			this.m_oColApplicationTypeName.Text = "Bezeichnung";
			this.m_oColApplicationTypeName.Width = 160;
			this.m_oColApplicationVersion.Text = "Firmware";
			this.m_oColApplicationVersion.Width = 160;
			// 
			// m_oImgLstItemState
			// 
			this.m_oImgLstItemState.ImageSize = new System.Drawing.Size(48, 16);
			this.m_oImgLstItemState.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("m_oImgLstItemState.ImageStream")));
			this.m_oImgLstItemState.TransparentColor = System.Drawing.Color.White;
			// 
			// Device_NetworkCtrl
			// 
			this.AutoScroll = true;
			this.Controls.Add(this.m_oLstVDeviceList);
			this.Controls.Add(this.m_oToolBar);
			this.Name = "Device_NetworkCtrl";
			this.Size = new System.Drawing.Size(992, 440);
			this.Load += new System.EventHandler(this.Device_NetworkCtrl_Load);
			this.VisibleChanged += new System.EventHandler(this.Device_NetworkCtrl_VisibleChanged);
			this.ResumeLayout(false);

		}
		#endregion
		//******************************************
		private void m_oToolBar_ButtonClick(object sender, ToolBarButtonClickEventArgs e)
		{

			// Every button acts on the device manager, so with none active the click is ignored.
			DeviceManager oDeviceManager = ActiveDeviceManager;
			if (oDeviceManager == null)
				return;

			if (e.Button == m_oBtnOnlineOfflineDevice)
			{
				// The previous cursor is saved and restored after the network switch, which can
				// take a while.
				System.Windows.Forms.Cursor oWaitCursor = Cursor.Current;
				Cursor.Current = Cursors.WaitCursor;

				// Only Online and Offline trigger a switch. In InProgress nothing is changed, but
				// UpdateControls below still runs.
				if (oDeviceManager.NetworkState == eDeviceManager_NetworkState.Online)
				{
					if (oDeviceManager.SetNetworkOffline(false) == false)
					{
					}
				}
				else if (oDeviceManager.NetworkState == eDeviceManager_NetworkState.Offline)
				{
					// Going online always uses SyncedByThisDeviceManager as the synchronisation
					// type.
					eSynchronisationType eSyncType = eSynchronisationType.SyncedByThisDeviceManager;
					if (oDeviceManager.SetNetworkOnline(eSyncType) == false)
					{
					}
				}

				// Called after the state change so the module can refresh its controls, including
				// this one.
				PlugInModule.UpdateControls();

				Cursor.Current = oWaitCursor;

			}	//	if (e.Button == m_oBtnOnlineOfflineDevice)
			else if (e.Button == m_oBtnAddDevice)
			{

				//	V0100
				//	Änderung:
				//	alten Dialog zum Hinzufügen eines Geräts / Devices in
				//	das Netzwerk nutzen
				oDeviceManager.ShowNetworkAdd_Dialog();

				PlugInModule.UpdateControls();
				
			} //	else if (e.Button == m_oBtnAddDevice)
			else if (e.Button == m_oBtnEditDevice)
			{

				// Only the first selected row is used. DisplayUpdateControls enables this button
				// only when exactly one row is selected and no recording is running.
				if (m_oLstVDeviceList.SelectedItems.Count > 0)
				{
					//	eigentlich wird nur das erste ListView Item der Sammlung benötigt
					ListViewItem oItem = m_oLstVDeviceList.SelectedItems[0];
					if (oItem != null)
						if (oItem.Tag != null)
							if (oItem.Tag is SingleSequenz)
								PlugInModule.TabCtrl_Manager.SelectPage((SingleSequenz)oItem.Tag);
				}

			} //	else if (e.Button == m_oBtnEditDevice)
			else if (e.Button == m_oBtnRenameDevice)
			{

				// Renames every selected device in turn. A failure on one device is shown in a
				// message box and the loop goes on with the next.
				foreach(ListViewItem oItem in m_oLstVDeviceList.SelectedItems)
				{
					if (oItem != null)
						if (oItem.Tag != null)
							if (oItem.Tag is SingleSequenz)
							{
								SingleSequenz oSingleSeq = (SingleSequenz)oItem.Tag;									

								try
								{
									// The new name is pushed to the module and to the known-device
									// list only when ChangeDeviceName reports true.
									if (oSingleSeq.Device.ChangeDeviceName() == true)
									{
										// Both calls cast Device to IDevice_NetworkProperties. A
										// device that does not implement it throws
										// InvalidCastException, which the catch below shows.
										PlugInModule.SetDeviceName( 
											oSingleSeq, 
											((Zallevia.FCT.PlugInImplementation.SBOX_M.Interfaces.IDevice_NetworkProperties)oSingleSeq.Device).DeviceName);

										oDeviceManager.KnownDevices_Update( ((Zallevia.FCT.PlugInImplementation.SBOX_M.Interfaces.IDevice_NetworkProperties)oSingleSeq.Device) );
									}
								}
								catch (Exception oEx)
								{
									MessageBox.Show(oEx.Message);
								}
							}
				}

				PlugInModule.UpdateControls();

			} //	else if (e.Button == m_oBtnRenameDevice)
			else if (e.Button == m_oBtnDeleteDevice)
			{

				// Nothing is deleted unless the user confirms with Yes.
				DialogResult enuDlgResult = MessageBox.Show(this, 
					PlugInModule.Translate("Device_NetworkCtrl.DlgText1","Gerät(e) und die damit verbundenen Daten wirklich löschen ?"),
					PlugInModule.Translate("Device_NetworkCtrl.DlgTitle1","Gerät aus Kamera-Netzwerk entfernen"),
					MessageBoxButtons.YesNo);

				if (enuDlgResult == DialogResult.Yes)
				{
					System.Windows.Forms.Cursor oWaitCursor = Cursor.Current;
					Cursor.Current = Cursors.WaitCursor;

					// Enumerates a copy of the selection. If DeleteDevice raises
					// DeviceRemovedFromNetwork, OnDeviceRemovedFromNetwork removes rows from the
					// list view, which would otherwise change the collection being enumerated.
					foreach(ListViewItem oItem in new System.Collections.ArrayList(m_oLstVDeviceList.SelectedItems))
					{
						// Rows whose Tag is not a SingleSequenz are skipped silently.
						SingleSequenz oSingleSeq = oItem.Tag as SingleSequenz;
						if (oSingleSeq != null)
						{
							try
							{
								// Each device is deleted in its own try block, so one failure does
								// not stop the remaining deletions.
								oDeviceManager.DeleteDevice(oSingleSeq.Device);
							}
							catch
							{
								string strError = String.Format(PlugInModule.Translate("Device_NetworkCtrl.RemoveErr1","Beim Entfernen des Geräts {0}&#13;aus dem Kamera-Netzwerk trat ein Fehler auf."),((IDevice_NetworkProperties)oSingleSeq.Device).GetDisplayName());
								MessageBox.Show(this, strError, PlugInModule.Translate("DialogTitle.Error","Fehler"), MessageBoxButtons.OK,MessageBoxIcon.Error);
							}
						}
					}

					PlugInModule.UpdateControls();

					Cursor.Current = oWaitCursor;
				}	//	if (enuDlgResult == DialogResult.Yes)
				else
				{
					// On No the handler leaves without the cursor change or UpdateControls.
					return;
				}
			}
			else if (e.Button == m_oBtnDeleteAllDevices)
			{

				// Same flow as Delete, but over every row in the list regardless of the selection.
				DialogResult enuDlgResult = MessageBox.Show(this, 
					PlugInModule.Translate("Device_NetworkCtrl.DlgText1","Gerät(e) und die damit verbundenen Daten wirklich löschen ?"),
					PlugInModule.Translate("Device_NetworkCtrl.DlgTitle1","Gerät aus Kamera-Netzwerk entfernen"),
					MessageBoxButtons.YesNo);

				if (enuDlgResult == DialogResult.Yes)
				{
					System.Windows.Forms.Cursor oWaitCursor = Cursor.Current;
					Cursor.Current = Cursors.WaitCursor;

					// Copied for the same reason as with the selection: deleting may remove rows
					// during the loop.
					foreach(ListViewItem oItem in new System.Collections.ArrayList(m_oLstVDeviceList.Items))
					{
						SingleSequenz oSingleSeq = oItem.Tag as SingleSequenz;
						if (oSingleSeq != null)
						{
							try
							{
								oDeviceManager.DeleteDevice(oSingleSeq.Device);
							}
							catch (Exception)
							{
								string strError = String.Format(PlugInModule.Translate("Device_NetworkCtrl.RemoveErr1","Beim Entfernen des Geräts {0}&#13;aus dem Kamera-Netzwerk trat ein Fehler auf."),((IDevice_NetworkProperties)oSingleSeq.Device).GetDisplayName());
								MessageBox.Show(this, strError, PlugInModule.Translate("DialogTitle.Error","Fehler"), MessageBoxButtons.OK,MessageBoxIcon.Error);
							}
						}
					}

					PlugInModule.UpdateControls();

					Cursor.Current = oWaitCursor;
				}	//	if (enuDlgResult == DialogResult.Yes)
				else
				{
					return;
				}
			}
			else if (e.Button == m_oBtnDeviceManager)
			{
				// UpdateControls afterwards picks up anything the dialog changed.
				oDeviceManager.ShowDeviceManager_Dialog();

				PlugInModule.UpdateControls();
			}

		}	//	private void m_oToolBar_ButtonClick(object sender, ToolBarButtonClickEventArgs e)
		//******************************************
		private void m_oLstVDeviceList_KeyUp(object sender, KeyEventArgs oKeyEventArgs)
		{
			// Delete key on the list: the same confirm-and-delete flow as the Delete button.
			DeviceManager oDeviceManager = ActiveDeviceManager;
			if (oDeviceManager == null)
				return;

			// Ignored when another handler already set Handled, and while the active
			// multi-sequence is recording, matching the disabled Delete button. The selection
			// count is not checked here, so with no row selected the dialog still appears but the
			// loop deletes nothing.
			if (oKeyEventArgs != null)
				if (!oKeyEventArgs.Handled)
					if ((oKeyEventArgs.KeyCode == Keys.Delete)
						&& !((ActiveMultiSequenz != null) && ActiveMultiSequenz.IsMultiSequenzRecording))
					{
						DialogResult enuDlgResult = MessageBox.Show(this, 
							PlugInModule.Translate("Device_NetworkCtrl.DlgText1","Gerät(e) und die damit verbundenen Daten wirklich löschen ?"),
							PlugInModule.Translate("Device_NetworkCtrl.DlgTitle1","Gerät aus Kamera-Netzwerk entfernen"),
							MessageBoxButtons.YesNo);

						if (enuDlgResult == DialogResult.Yes)
						{

							System.Windows.Forms.Cursor oWaitCursor = Cursor.Current;
							Cursor.Current = Cursors.WaitCursor;

							foreach(ListViewItem oItem in new System.Collections.ArrayList(m_oLstVDeviceList.SelectedItems))
							{
								SingleSequenz oSingleSeq = oItem.Tag as SingleSequenz;
								if (oSingleSeq != null)
								{
									try
									{
										oDeviceManager.DeleteDevice(oSingleSeq.Device);
									}
									catch
									{
										string strError = String.Format(PlugInModule.Translate("Device_NetworkCtrl.RemoveErr1","Beim Entfernen des Geräts {0}&#13;aus dem Kamera-Netzwerk trat ein Fehler auf."),((IDevice_NetworkProperties)oSingleSeq.Device).GetDisplayName());
										MessageBox.Show(this, strError, PlugInModule.Translate("DialogTitle.Error","Fehler"), MessageBoxButtons.OK,MessageBoxIcon.Error);
									}
								}
							}

							PlugInModule.UpdateControls();

							Cursor.Current = oWaitCursor;

						}	//	if (enuDlgResult == DialogResult.Yes)
						else
						{
							return;
						}
					}
		}
		//******************************************
		public override void LoadPreferences(string strFamilyPath)
		{
			// strFamilyPath is not used; the five column widths come from the module's Preferences
			// object.
			if (m_oPlugInModule != null)
			{
				Preferences oPref = m_oPlugInModule.Preferences;
				if (oPref != null)
				{
					m_oColDeviceName.Width			= oPref.Device_NetworkCtrl_ColDeviceName_Width;
					m_oColIP_Address.Width			= oPref.Device_NetworkCtrl_ColIP_Address_Width;
					m_oColStatus.Width				= oPref.Device_NetworkCtrl_ColStatus_Width;
					m_oColApplicationVersion.Width	= oPref.Device_NetworkCtrl_ColApplicationVersion_Width;
					m_oColApplicationTypeName.Width	= oPref.Device_NetworkCtrl_ColApplicationTypeName_Width;

				}	//	if (Prefs != null)
			}	//	if(m_oPlugInModule != null)
		}	//	public override void LoadPreferences(string strFamilyPath)
		//******************************************
		public override void SavePreferences(string strFamilyPath)
		{
			// Mirror of LoadPreferences: the current widths are written back under the same five
			// preference properties.
			if (m_oPlugInModule != null)
			{
				Preferences oPref = m_oPlugInModule.Preferences;
				if (oPref != null)
				{
					oPref.Device_NetworkCtrl_ColDeviceName_Width			= m_oColDeviceName.Width;
					oPref.Device_NetworkCtrl_ColIP_Address_Width			= m_oColIP_Address.Width;
					oPref.Device_NetworkCtrl_ColStatus_Width				= m_oColStatus.Width;
					oPref.Device_NetworkCtrl_ColApplicationVersion_Width	= m_oColApplicationVersion.Width;
					oPref.Device_NetworkCtrl_ColApplicationTypeName_Width	= m_oColApplicationTypeName.Width;
				}	//	if (Prefs != null)
			}	//	if(m_oPlugInModule != null)
		}	//	public override void SavePreferences(string strFamilyPath)
		//******************************************
		public virtual void OnActiveMultiSequenzChanged(object sender, EventArgs oEventArgs)
		{
			// Re-subscribes so the events come from the device manager and multi-sequence that are
			// now active.
			RemoveEventHandlers();
			AddEventHandlers();
		}	//	public virtual void OnActiveMultiSequenzChanged(object sender, EventArgs oEventArgs)
		//******************************************
		public void AddEventHandlers()
		{
			// Detaching first means repeated calls never leave a handler attached twice.
			RemoveEventHandlers();

			if (ActiveDeviceManager != null)
			{
				// Stored so the same instance is used for unsubscribing later.
				m_oDeviceManager_UsedForEvents = ActiveDeviceManager;

				m_oDeviceManager_UsedForEvents.NetworkCommunicationError += 
					new DeviceManagerEventHandler(OnNetworkCommunicationError);
				m_oDeviceManager_UsedForEvents.NetworkListChanged += 
					new DeviceManagerEventHandler(OnNetworkListChanged);
				m_oDeviceManager_UsedForEvents.DeviceRemovedFromNetwork += 
					new DeviceManagerEventHandler(OnDeviceRemovedFromNetwork);
				m_oDeviceManager_UsedForEvents.DeviceAddedToNetwork += 
					new DeviceManagerEventHandler(OnDeviceAddedToNetwork);

				//	OnDeviceStatusChanged handles the device status changed event
				m_oDeviceManager_UsedForEvents.DeviceStatusChanged += 
					new DeviceManagerEventHandler(OnDeviceStatusChanged);
			}

			// Recording-state changes matter because most buttons are disabled while recording.
			if (ActiveMultiSequenz != null)
			{
				m_oMultiSequenz_UsedForEvents = ActiveMultiSequenz;

				m_oMultiSequenz_UsedForEvents.RecordingStateChanged += 
					new System.EventHandler(OnMultiSequenzRecordingState_Changed);
			}

			if (Parent != null)
			{
				// The parent's events are looked up by name through reflection, so any parent type
				// exposing events with these names is hooked; a missing event is skipped.
				EventInfo evSelectedIndexChanged = Parent.GetType().GetEvent("SelectedIndexChanged");
				if (evSelectedIndexChanged != null)
					evSelectedIndexChanged.AddEventHandler(Parent, new System.EventHandler(OnSelectedIndexChanged));
			
				EventInfo evTabPageSelected = Parent.GetType().GetEvent("TabPageSelected");
				if (evTabPageSelected != null)
					evTabPageSelected.AddEventHandler(Parent, new System.EventHandler(OnTabPageSelected));
			
				EventInfo evTabPageDeSelected = Parent.GetType().GetEvent("TabPageDeSelected");
				if (evTabPageDeSelected != null)
					evTabPageDeSelected.AddEventHandler(Parent, new System.EventHandler(OnTabPageDeSelected));
			}
		
		}	//	public void AddEventHandlers()
		//******************************************
		public void RemoveEventHandlers()
		{

			// Uses the stored instance, not ActiveDeviceManager, and clears it so a second call
			// does nothing.
			if (m_oDeviceManager_UsedForEvents != null)
			{
				m_oDeviceManager_UsedForEvents.NetworkCommunicationError -= 
					new DeviceManagerEventHandler(OnNetworkCommunicationError);
				m_oDeviceManager_UsedForEvents.DeviceRemovedFromNetwork -= 
					new DeviceManagerEventHandler(OnDeviceRemovedFromNetwork);
				m_oDeviceManager_UsedForEvents.DeviceAddedToNetwork -= 
					new DeviceManagerEventHandler(OnDeviceAddedToNetwork);
				m_oDeviceManager_UsedForEvents.NetworkListChanged -= 
					new DeviceManagerEventHandler(OnNetworkListChanged);

				//	OnDeviceStatusChanged handles the device status changed event
				m_oDeviceManager_UsedForEvents.DeviceStatusChanged -= 
					new DeviceManagerEventHandler(OnDeviceStatusChanged);

				m_oDeviceManager_UsedForEvents = null;
			}

			if (m_oMultiSequenz_UsedForEvents != null)
			{
				m_oMultiSequenz_UsedForEvents.RecordingStateChanged -= 
					new System.EventHandler(OnMultiSequenzRecordingState_Changed);
				m_oMultiSequenz_UsedForEvents = null;
			}


			// Parent handlers are removed from the current Parent with the same name lookup used
			// in AddEventHandlers.
			if (Parent != null)
			{
				EventInfo evInfo1 = Parent.GetType().GetEvent("SelectedIndexChanged");
				if (evInfo1 != null)
					evInfo1.RemoveEventHandler(Parent, new System.EventHandler(OnSelectedIndexChanged));

				EventInfo evInfo2 = Parent.GetType().GetEvent("TabPageSelected");
				if (evInfo2 != null)
					evInfo2.RemoveEventHandler(Parent, new System.EventHandler(OnTabPageSelected));
			
				EventInfo evInfo3 = Parent.GetType().GetEvent("TabPageDeSelected");
				if (evInfo3 != null)
					evInfo3.RemoveEventHandler(Parent, new System.EventHandler(OnTabPageDeSelected));
			}
			
		}	//	public void RemoveEventHandlers()
		//******************************************
		protected void OnMultiSequenzRecordingState_Changed(object sender, System.EventArgs oEventArgs)
		{
			// A recording change triggers a full refresh because the Add, Rename, Edit, Delete and
			// Delete-all states depend on it.
			DisplayUpdateControls();
		}	//	protected void OnMultiSequenzRecordingState_Changed(object sender, System.EventArgs oEventArgs)
		//******************************************
		public override void DisplayUpdateControls()
		{
			// Invoke blocks the calling thread until the UI thread has run the worker, so callers
			// on other threads see the refresh as finished when it returns.
			if (InvokeRequired)
				this.Invoke(new MethodInvoker(DisplayUpdateControls_Worker));
			else
				DisplayUpdateControls_Worker();
			
		}	//	public override void DisplayUpdateControls()
		//******************************************
		protected void DisplayUpdateControls_Worker()
		{
				DeviceManager oDeviceManager = ActiveDeviceManager;
				MultiSequenz oMultiSequenz = ActiveMultiSequenz;

				// Without both a device manager and a multi-sequence nothing is refreshed, and the
				// DisplayUpdate event is not raised either.
				if ((oDeviceManager == null) || (oMultiSequenz == null))
					return;

				SuspendLayout();

				// Read once so every button rule below sees the same selection count.
				int iSelLstbDeviceList_ItemCount = m_oLstVDeviceList.SelectedItems.Count;


				// Online and Offline set the toggle's Pushed, Text and image. InProgress disables
				// the toggle and leaves those three unchanged. Offline does not touch the Add
				// button, so it keeps its previous state.
				switch (oDeviceManager.NetworkState)
				{
					case eDeviceManager_NetworkState.Online:
					{
						// The parent tab gets image 1 for Online and InProgress, and image 2 for
						// Offline.
						if (Parent is TabPage)
							((TabPage)Parent).ImageIndex = 1;

						m_oBtnOnlineOfflineDevice.Enabled	= true;
						m_oBtnOnlineOfflineDevice.Pushed	= true;
						m_oBtnOnlineOfflineDevice.Text = PlugInModule.Translate("CommonTitle.Disconnect","Netzwerk trennen");
						// Toolbar image 7 is used when online and 8 when offline;
						// InitializeComponent starts the toggle at 7 and pushed.
						m_oBtnOnlineOfflineDevice.ImageIndex = 7;

						// Add and Rename are offered only when not recording; Rename also needs at
						// least one selected row.
						if (oMultiSequenz.IsMultiSequenzRecording == false)
						{
							m_oBtnAddDevice.Enabled = true;
							if (iSelLstbDeviceList_ItemCount >= 1)
								m_oBtnRenameDevice.Enabled = true;
							else
								m_oBtnRenameDevice.Enabled = false;
						}
						else
						{
							m_oBtnAddDevice.Enabled = false;
							m_oBtnRenameDevice.Enabled = false;
						}
					}
						break;

					case eDeviceManager_NetworkState.Offline:
					{
						if (Parent is TabPage)
							((TabPage)Parent).ImageIndex = 2;

						m_oBtnOnlineOfflineDevice.Enabled = true;
						m_oBtnOnlineOfflineDevice.Pushed = false;
						m_oBtnOnlineOfflineDevice.Text = PlugInModule.Translate("CommonTitle.Connect","Netzwerk verbinden");
						m_oBtnOnlineOfflineDevice.ImageIndex = 8;

						m_oBtnRenameDevice.Enabled = false;
					}
						break;

					case eDeviceManager_NetworkState.InProgress:
					{
						if (Parent is TabPage)
							((TabPage)Parent).ImageIndex = 1;
						
						m_oBtnOnlineOfflineDevice.Enabled = false;
						m_oBtnAddDevice.Enabled = true;
						m_oBtnRenameDevice.Enabled = false;
					}
						break;
				}

				// Edit needs exactly one row, Delete at least one and Delete-all a non-empty list,
				// all only while not recording. Example: two rows selected and not recording gives
				// Edit off, Delete on.
				if ((iSelLstbDeviceList_ItemCount == 1) 
					&& (oMultiSequenz.IsMultiSequenzRecording == false))
				{
					m_oBtnEditDevice.Enabled =  true;
				}
				else
				{
					m_oBtnEditDevice.Enabled = false;
				}

				if ((iSelLstbDeviceList_ItemCount >= 1) && (oMultiSequenz.IsMultiSequenzRecording == false))
				{
					m_oBtnDeleteDevice.Enabled =  true;
				}
				else
				{
					m_oBtnDeleteDevice.Enabled = false;
				}

				if ((m_oLstVDeviceList.Items.Count > 0) && (oMultiSequenz.IsMultiSequenzRecording == false))
				{
					m_oBtnDeleteAllDevices.Enabled = true;
				}
				else
				{
					m_oBtnDeleteAllDevices.Enabled = false;
				}

				// The menu and the list are synced after the rules above, so those rules use the
				// row counts from before this sync.
				UpdateKnownDevicMenu();
				UpdateLstbDeviceList();

				// Layout resumes before Update() repaints, and only then is DisplayUpdate raised
				// to listeners.
				ResumeLayout();
				Update();

			//	calls an event for FormOfTabCtrl-Class about changed display-status:
			//	+ to update statusbar
			//	+ to update the menue-panel
			//	+ to update all other widgets when displaying a new tab-widget
			if(m_oDisplayUpdate != null)
				m_oDisplayUpdate(this, null);

		}	//	protected void DisplayUpdateControls_Worker()
		//******************************************
		private System.EventHandler m_oDisplayUpdate;
			/// <summary>
			/// The Synchronized accessors lock on this instance for add and remove; raising the
			/// event in the worker reads the field without that lock.
			/// </summary>
			public event System.EventHandler DisplayUpdate
			{
				[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
				add{ m_oDisplayUpdate += value;}
				[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
				remove{ m_oDisplayUpdate -= value;}
			}
		//******************************************
		protected void UpdateKnownDevicMenu()
		{
			// Same marshalling as DisplayUpdateControls: the worker always runs on the UI thread.
			if (InvokeRequired)
				this.Invoke(new MethodInvoker(UpdateKnownDevicMenu_Worker));
			else
				UpdateKnownDevicMenu_Worker();

		}	//	protected void UpdateKnownDevicMenu()
		//******************************************
		protected void UpdateKnownDevicMenu_Worker()
		{
			// The menu is rebuilt from scratch, so the duplicate search below only sees entries
			// added in this pass.
			if (m_oMnuKnownDeviceList != null)
			{
				string strName = "";
				bool bWasFound;
				MenuItem oItemFound = null;

				// Each distinct display name of a known device that is not in the network ends up
				// once in the menu.
				m_oMnuKnownDeviceList.MenuItems.Clear();

				foreach (IDevice_NetworkProperties oDevice in m_oPlugInModule.Preferences.KnownDeviceList)
				{
					bool bIsActive = false;

					// With no active multi-sequence, every known device counts as not in the
					// network.
					MultiSequenz oMultiSeq = ActiveMultiSequenz;
					if (oMultiSeq != null)
						bIsActive = oMultiSeq.DeviceManager.IsDeviceInNetwork(oDevice);

					strName = oDevice.GetDisplayName();
					bWasFound = false;
					foreach (MenuItem oItem in m_oMnuKnownDeviceList.MenuItems)
					{
						if (oItem != null)
						{
							if (oItem.Text == strName)
							{
								bWasFound = true;
								oItemFound = oItem;
							}
						}
					}

					// A name is removed again if a later known device with the same display name
					// is in the network. Example: [A not in network, A in network] first adds A,
					// then removes it, leaving the menu empty.
					if ((bIsActive == false) && (bWasFound == false))
					{
						MenuItem oItemNew = new MenuItem(strName);
						oItemNew.Click += new EventHandler(OnAddKnownDevice);
						m_oMnuKnownDeviceList.MenuItems.Add(oItemNew);
					}
					else if (bIsActive == true)
					{
						if (bWasFound == true)
						{
							if (oItemFound != null)
								m_oMnuKnownDeviceList.MenuItems.Remove(oItemFound);
						}
					}
				}

				// The drop-down arrow appears only when there is something to pick; otherwise Add
				// is a plain push button.
				if (m_oMnuKnownDeviceList.MenuItems.Count > 0)
					m_oBtnAddDevice.Style = ToolBarButtonStyle.DropDownButton;
				else
					m_oBtnAddDevice.Style = ToolBarButtonStyle.PushButton;
			}

		}	//	protected void UpdateKnownDevicMenu_Worker()
		//******************************************
		private void OnAddKnownDevice(object sender, System.EventArgs oEventArgs)
		{
			// Handler of the menu entries created in UpdateKnownDevicMenu_Worker.
			if (sender is MenuItem)
			{
				MultiSequenz oMultiSequenz = ActiveMultiSequenz;
				if (oMultiSequenz != null)
				{
					//	V0100
					//	Änderung:
					//	Das selektierte Gerät am Netz vom OnClick Event holen
					//	und mit der Methode AddDevice(...) hinzufügen

					System.Windows.Forms.Cursor oWaitCursor = Cursor.Current;
					Cursor.Current = Cursors.WaitCursor;

					MenuItem oItem = (MenuItem)sender;
					bool bWasFound = false;


					// Finds the known device by comparing the menu text with display names, so
					// with duplicate names the first match is used; the loop stops after the first
					// match.
					for (int indDev=0; !bWasFound && indDev < m_oPlugInModule.Preferences.KnownDeviceList.Count; indDev++)
					{
						IDevice_NetworkProperties oDevice = m_oPlugInModule.Preferences.KnownDeviceList[indDev];
						string strName = oDevice.GetDisplayName();

						if (strName == oItem.Text)
						{
							// The device is added to the active multi-sequence's device manager,
							// not through ActiveDeviceManager.
							bWasFound = true;

							//	Das Gerät wird jetzt gleich mit seiner 
							//	aktuellen Adresse hinzugefügt,
							//	so dass eine Online-Schaltung dieses Geräts möglich ist.
							//	Die IP kann nachträglich immer noch geändert werden
							if(!(oMultiSequenz.DeviceManager.AddDevice(oDevice)))
							{
							}

							// UpdateControls runs only when a match was found.
							PlugInModule.UpdateControls();
						}
					}

					Cursor.Current = oWaitCursor;

					
				}	//	if (oMultiSequenz != null)
			}	//	if (sender is (MenuItem))

		}	//	private void OnAddKnownDevice(object sender, System.EventArgs oEventArgs)
		//******************************************
		private void UpdateLstbDeviceList()
		{
			// Returns when a sync is already running. Because Invoke runs the worker synchronously
			// on the UI thread, this covers a refresh triggered from inside the sync.
			if (m_bUpdateLstb_InProgress)
				return;

			if (InvokeRequired)
				this.Invoke(new MethodInvoker(UpdateLstbDeviceList_Worker));
			else
				UpdateLstbDeviceList_Worker();

		}	//	private void UpdateLstbDeviceList()
		//******************************************
		protected void UpdateLstbDeviceList_Worker()
		{
			// The list mirrors ActiveMultiSequenz.SingleSequenzList; with none active, the rows
			// are left as they are.
			MultiSequenz oMultiSequenz = ActiveMultiSequenz;
			if (oMultiSequenz == null)
				return;

			if (m_bUpdateLstb_InProgress)
				return;

			m_bUpdateLstb_InProgress = true;
			m_oLstVDeviceList.SuspendLayout();

			bool bInvalidateLstB = false;

			// First pass, from the end so that removing row i does not shift rows not yet visited:
			// drop rows whose Tag is no longer in SingleSequenzList, compared by reference.
			int iLstBItemsCount = m_oLstVDeviceList.Items.Count - 1;
			for (int i=iLstBItemsCount; i>=0; i--)
			{
				ListViewItem oLstBItem = m_oLstVDeviceList.Items[i];
				if (oLstBItem != null)
				{
					bool bFoundIt = false;
					int iCount = oMultiSequenz.SingleSequenzList.Count;
					for (int ii=0; (bFoundIt == false) && (ii < iCount); ii++)
					{
						if (oLstBItem.Tag == oMultiSequenz.SingleSequenzList[ii])
						{
							bFoundIt = true;
						}
					}

					if ((bFoundIt == false) && (m_oLstVDeviceList.Items.Contains(oLstBItem)))
					{
						m_oLstVDeviceList.Items.Remove(oLstBItem);
						bInvalidateLstB = true;
					}
				}
			}

			
			// Second pass: update or add one row per sequence, in list order for new rows.
			int iCount2 = oMultiSequenz.SingleSequenzList.Count;

			for (int i = 0; i < iCount2; i++)
			{
				SingleSequenz oSingleSeq = oMultiSequenz.SingleSequenzList[i];
				if (oSingleSeq != null)
				{
					// Sequences without a Device get no new row; an existing row for them survives
					// the first pass and keeps its old text.
					bool bNoAccess = false;

					if (oSingleSeq.Device != null)
						bNoAccess = false;
					else
						bNoAccess = true;

					if (bNoAccess == false)
					{
						IDevice oDevice = oSingleSeq.Device;

						// Offline devices show the translated disconnected text. Online devices
						// show their status string, followed by the error-code text in parentheses
						// unless the status is Standby. Example: status text S with error text E
						// gives "S (E)".
						string strDeviceStatus = "";
						if (oDevice.DeviceOnline == false)
						{
							// With no module, the status text stays empty.
							if (PlugInModule != null)
								strDeviceStatus = PlugInModule.Translate("Status.Disconneced","Getrennet");
						}
						else
						{
							strDeviceStatus = oDevice.DeviceStatus_GetString(oDevice.DeviceStatus);

							if (oDevice.DeviceStatus != Zallevia.FCT.PlugInImplementation.SBOX_M.Interfaces.eDevice_DeviceStatus.Standby)
								strDeviceStatus += " (" + oDevice.DeviceStatus_ErrorCode_GetString(oDevice.DeviceStatus_ErrorCode) + ")";
						}

						// Rows are matched to sequences by reference on Tag.
						bool bFoundIt = false;
						int iCountLstViItems = m_oLstVDeviceList.Items.Count;
						for (int ii=0; ii < iCountLstViItems; ii++)
						{
							ListViewItem oItem = m_oLstVDeviceList.Items[ii];
							if (oItem.Tag == oSingleSeq)
							{
								bFoundIt = true;

								{
									// State image 0 marks an online device and 1 an offline one,
									// taken from m_oImgLstItemState.
									if (oDevice.DeviceOnline)
										oItem.StateImageIndex = 0;
									else
										oItem.StateImageIndex = 1;

									// Subitems map to the columns as 0 name, 1 address, 2 status,
									// 3 type name, 4 firmware. Each is written only if its text
									// differs, so unchanged rows do not set the repaint flag.
									// Missing subitems are appended, which assumes the earlier
									// ones exist.
									if (oItem.SubItems.Count > 0)
									{
										if (oItem.SubItems[0].Text != ((IDevice_NetworkProperties)oDevice).DeviceName)
										{
											oItem.SubItems[0].Text = ((IDevice_NetworkProperties)oDevice).DeviceName;
											bInvalidateLstB = true;
										}
									}
									else
									{
										oItem.SubItems.Add(((IDevice_NetworkProperties)oDevice).DeviceName);
										bInvalidateLstB = true;
									}
								
									if (oItem.SubItems.Count > 1)
									{
										if (oItem.SubItems[1].Text != ((IDevice_NetworkProperties)oDevice).GetDisplayAddress())
										{
											oItem.SubItems[1].Text = ((IDevice_NetworkProperties)oDevice).GetDisplayAddress();
											bInvalidateLstB = true;
										}
									}
									else
									{
										oItem.SubItems.Add(((IDevice_NetworkProperties)oDevice).GetDisplayAddress());
										bInvalidateLstB = true;
									}
							
									if (oItem.SubItems.Count > 2)
									{
										if (oItem.SubItems[2].Text != strDeviceStatus)
										{
											oItem.SubItems[2].Text = strDeviceStatus;
											bInvalidateLstB = true;
										}
									}
									else
									{
										oItem.SubItems.Add(strDeviceStatus);
										bInvalidateLstB = true;
									}

									if (oItem.SubItems.Count > 3)
									{
										if (oItem.SubItems[3].Text != ((IDevice_NetworkProperties)oDevice).ApplicationTypeName)
										{
											oItem.SubItems[3].Text = ((IDevice_NetworkProperties)oDevice).ApplicationTypeName;
											bInvalidateLstB = true;
										}
									}
									else
									{
										oItem.SubItems.Add(((IDevice_NetworkProperties)oDevice).ApplicationTypeName);
										bInvalidateLstB = true;
									}

									if (oItem.SubItems.Count > 4)
									{
										if (oItem.SubItems[4].Text != ((IDevice_NetworkProperties)oDevice).GetApplicationVersion())
										{
											oItem.SubItems[4].Text = ((IDevice_NetworkProperties)oDevice).GetApplicationVersion();
											bInvalidateLstB = true;
										}
									}
									else
									{
										oItem.SubItems.Add(((IDevice_NetworkProperties)oDevice).GetApplicationVersion());
										bInvalidateLstB = true;
									}
								}
							}
						}

						// New rows keep the Tag to the sequence so later passes, the buttons and
						// double-click can find it.
						if (bFoundIt == false)
						{
							ListViewItem oItem = new ListViewItem(((IDevice_NetworkProperties)oDevice).DeviceName);
							oItem.Tag = oSingleSeq;

							if (oSingleSeq.Device.DeviceOnline)
								oItem.StateImageIndex = 0;
							else
								oItem.StateImageIndex = 1;

							oItem.SubItems.Add(((IDevice_NetworkProperties)oDevice).GetDisplayAddress());
							oItem.SubItems.Add(strDeviceStatus);
							oItem.SubItems.Add(((IDevice_NetworkProperties)oDevice).ApplicationTypeName);
							oItem.SubItems.Add(((IDevice_NetworkProperties)oDevice).GetApplicationVersion());

							m_oLstVDeviceList.Items.Add(oItem);
							bInvalidateLstB = true;
						}
					}
				}
			}

			// Update() repaints only when a row was added, removed or changed.
			m_oLstVDeviceList.ResumeLayout();
			if (bInvalidateLstB)
				m_oLstVDeviceList.Update();

			// Cleared last, so the wrapper and the worker accept the next sync request.
			m_bUpdateLstb_InProgress = false;
		}	//	protected void UpdateLstbDeviceList_Worker()
		//******************************************
		private void Device_NetworkCtrl_VisibleChanged(object sender, System.EventArgs e)
		{
			// Refreshes whenever the page becomes visible, since events may have been missed or
			// deferred while it was hidden.
			if(Visible == true)
				DisplayUpdateControls();
		}	//	private void Device_NetworkCtrl_VisibleChanged(object sender, System.EventArgs e)
		//******************************************
		private void Device_NetworkCtrl_Load(object sender, System.EventArgs e)
		{
			// Translate already calls DisplayUpdateControls. The second call runs once the
			// handlers are attached, so the page reflects the state at that point.
			Translate();
			AddEventHandlers();
			DisplayUpdateControls();
		}	//	private void Device_NetworkCtrl_Load(object sender, System.EventArgs e)
		//******************************************
		protected virtual void OnNetworkCommunicationError(object sender, DeviceManager_EventArgs oEventArgs)
		{
			//	Check for MultiDevice
			lock(m_oNetworkCommunicationErrorLock)
			{
				// The device manager may raise this event from a worker thread, so the work is
				// marshalled to the UI thread with a blocking Invoke. A private lock is held
				// across that Invoke, so concurrent error reports are handled one at a time.
				try
				{

					if (InvokeRequired == true)
					{
						// Invoke needs a delegate matching NetworkCommunicationError's single
						// argument, hence the delegate type declared below.
						NetworkCommunicationErrorInvoker arg = new NetworkCommunicationErrorInvoker(this.NetworkCommunicationError);
						base.Invoke(arg, new Object[] { oEventArgs });
					}
					else
					{
						NetworkCommunicationError(oEventArgs);
					}

				}	//	try
				catch (Exception oEx)
				{
				System.Diagnostics.Trace.WriteLine("OnNetworkCommunicationError: " + oEx.Message);
				}
			}
		}	//	protected virtual void OnNetworkCommunicationError(object sender, DeviceManager_EventArgs oEventArgs)
		//******************************************
		delegate void NetworkCommunicationErrorInvoker(DeviceManager_EventArgs e);
		/// <summary>
		/// Runs on the UI thread. It calls the tab manager to select the network page, shows the
		/// error, then forces the whole network offline. Any exception is only written to Trace.
		/// </summary>
		private void NetworkCommunicationError(DeviceManager_EventArgs e)
		{
			string strIP = "";
			try
			{
				// With null event args, the address placeholder in the message stays empty.
				if (e != null)
					strIP = ((IDevice_NetworkProperties)e.Device).GetDisplayAddress();

				PlugInModule.TabCtrl_Manager.SelectTabPage_NetworkManager();
				
				//	Error Communication
				string strError = String.Format(PlugInModule.Translate("DeviceManager.Error_Communication",
					"Die Kommunikation mit dem Gerät {0} ist gestört,\r\ndas gesamte Kamera-Netzwerk wird getrennt."), strIP);
					strError += PlugInModule.Translate("DeviceManager.Error_ToDo_Network",
					"Verbindung prüfen, und gegebenenfalls folgende Schritte ausführen\r\n;- Netzwerk trennen,\r\n- Gerät(e) neu starten\r\n- Netzwerk wieder verbinden");


				// The modal box blocks until it is dismissed, so going offline waits for the user.
				// Meanwhile the caller still holds m_oNetworkCommunicationErrorLock.
				MessageBox.Show(strError,  PlugInModule.Translate("DialogTitle.Error","Fehler"));
				System.Windows.Forms.Cursor oWaitCursor = Cursor.Current;
				Cursor.Current = Cursors.WaitCursor;

				// Unlike the toolbar toggle, which passes false, this passes true; it acts on
				// ActiveDeviceManager, not on the sender.
				ActiveDeviceManager.SetNetworkOffline(true);
				PlugInModule.UpdateControls();
				

				Cursor.Current = oWaitCursor;
			}
			catch (Exception oEx)
			{
				System.Diagnostics.Trace.WriteLine("NetworkCommunicationError: " + oEx.Message);
			}
		}	//	private void NetworkCommunicationError(DeviceManager_EventArgs e)
		//******************************************
		public override void OnDeviceAddedToNetwork(object sender, DeviceManager_EventArgs oEventArgs)
		{
			// Add and remove events resync only the rows; the button states are recomputed on the
			// next DisplayUpdateControls.
			UpdateLstbDeviceList();
		}	//	public override void OnDeviceAddedToNetwork(object sender, DeviceManager_EventArgs oEventArgs)
		//******************************************
		public override void OnNetworkListChanged(object sender, DeviceManager_EventArgs oEventArgs)
		{
			// List changes and status changes trigger a full refresh: buttons, known-device menu
			// and rows.
			DisplayUpdateControls();
		}	//	public override void OnNetworkListChanged(object sender, DeviceManager_EventArgs oEventArgs)
		//******************************************
		public void OnDeviceStatusChanged(object sender, DeviceManager_EventArgs oEventArgs)
		{
			DisplayUpdateControls();
		}	//	public void OnDeviceStatusChanged(object sender, DeviceManager_EventArgs oEventArgs)
		//******************************************
		public override void OnDeviceRemovedFromNetwork(object sender, DeviceManager_EventArgs oEventArgs)
		{
			UpdateLstbDeviceList();
		}	//	public override void OnDeviceRemovedFromNetwork(object sender, DeviceManager_EventArgs oEventArgs)
		//******************************************
		private void m_oLstVDeviceList_SelectedIndexChanged(object sender, System.EventArgs oEventArgs)
		{
			// Button availability depends on the selection count, so every selection change
			// refreshes.
			DisplayUpdateControls();
		}	//	private void m_oLstVDeviceList_SelectedIndexChanged(object sender, System.EventArgs oEventArgs)
		//******************************************
		private void m_oLstVDeviceList_DoubleClick(object sender, System.EventArgs oEventArgs)
		{
			// Unlike the Edit button, double-click opens the page of every selected sequence, not
			// only the first one.
			foreach(ListViewItem oItem in m_oLstVDeviceList.SelectedItems)
				if (oItem != null)
					if (oItem.Tag != null)
						if (oItem.Tag is SingleSequenz)
							m_oPlugInModule.TabCtrl_Manager.SelectPage((SingleSequenz)oItem.Tag);
		}	//	private void m_oLstVDeviceList_DoubleClick(object sender, System.EventArgs oEventArgs)
		//******************************************
		//******************************************
		#region Language
		/// <summary>
		/// PlugIn ruft diese Methode nach erfolgter Sprachumschaltung auf um Ressourcen neu zu laden
		/// </summary>
		public virtual void OnLanguageChanged(object sender, System.EventArgs oEventArgs)
		{
			// Re-applies all texts after a language switch.
			Translate();
		}	//	public virtual void OnLanguageChanged(object sender, System.EventArgs oEventArgs)
		//******************************************
		/// <summary>
		/// Diese Methode setzt Texte von Controls entsprechend ihrer im ResourceFile
		/// hinterlegten ID. Die ID ergibt sich aus u.a. dem Namen des PlugIns 
		/// und der Klasse des Basis-Controls.
		/// </summary>
		protected void Translate()
		{
			if (PlugInModule != null)
			{
				// Always set to the Connect text; the DisplayUpdateControls call at the end
				// replaces it with Disconnect when the network is online.
				m_oBtnOnlineOfflineDevice.Text	= PlugInModule.Translate("CommonTitle.Connect","Netzwerk verbinden");

				m_oBtnAddDevice.Text	= PlugInModule.Translate("Device_NetworkCtrl.m_oBtnAddDevice","Hinzufügen");
				m_oBtnRenameDevice.Text	= PlugInModule.Translate("Device_NetworkCtrl.m_oBtnRenameDevice","Umbenennen");
				m_oBtnEditDevice.Text	= PlugInModule.Translate("Device_NetworkCtrl.m_oBtnEditDevice","Einstellen");
				m_oBtnDeleteDevice.Text		= PlugInModule.Translate("Device_NetworkCtrl.m_oBtnDeleteDevice","Löschen");
				m_oBtnDeleteAllDevices.Text		= PlugInModule.Translate("Device_NetworkCtrl.m_oBtnDeleteAllDevices","Alle löschen");
				m_oBtnDeviceManager.Text			= PlugInModule.Translate("Device_NetworkCtrl.m_oBtnDeviceManager","Gerätemanager");

				m_oColDeviceName.Text	= PlugInModule.Translate("CommonTitle.DeviceName","Gerätename");
				m_oColIP_Address.Text	= PlugInModule.Translate("CommonTitle.Address","Netzwerkadresse");
				m_oColStatus.Text		= PlugInModule.Translate("CommonTitle.Status","Status");
				m_oColApplicationTypeName.Text		= PlugInModule.Translate("CommonTitle.ApplicationTypeName","Bezeichnung");
				m_oColApplicationVersion.Text		= PlugInModule.Translate("CommonTitle.ApplicationVersion","Firmware");

				// Refreshes so state-dependent texts and the translated status strings in the rows
				// follow the new language.
				DisplayUpdateControls();
			}

	
		}	//	protected void Translate()
		#endregion Language
	}
	//**********************************************
}	//	namespace Zallevia.FCT.PlugInImplementation.SBOX_M
