/*
 * Shows a checkable list of camera devices so the user can pick which ones to add to the camera
 * network, using a DeviceManager for search, support and membership checks. The constructor seeds
 * m_oNetworkPropertyList from the manager's devices. On Load, FindAdd replaces that list with the
 * results of a fresh network search, and UpdateLstbDeviceList rebuilds the rows from it. Each row
 * is tagged with its IDevice_NetworkProperties object, gets a status text and is pre-checked only
 * when the device counts as connectable. Toolbar buttons rerun the search, change discovery
 * settings or add a device by hand, and the ItemCheck handler refuses checks on devices that
 * cannot be added.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

using Zallevia.FCT.PlugInImplementation.SBOX_M.Interfaces;
using Zallevia.Common.HelpSupport;

//==============================================================================	=

namespace Zallevia.FCT.PlugInImplementation.SBOX_M.Base {
	/// <summary>
	// Formular zum Anzeigen der Kameras auf dem Netzwerk und deren Verwaltung d.h. Ändern von Netzwerk-Eigenschaften.
	/// </summary>
	public class Device_NetworkAdd_Dlg : 
		System.Windows.Forms.Form {


#region -- windows form designer controls --

		// form designer erfordernis
		private System.ComponentModel.IContainer components; 

		// form deisgner funktion
		private System.Windows.Forms.ToolBar m_oToolBar;
		private ToolBarButton_Named m_oBtnFindAddDevice;
		private ToolBarButton_Named m_oBtnAddDeviceManually;
		private ToolBarButton_Named m_oBtnFindAddDeviceProperties;
		private ToolBarButton_Named m_oSeperator1;
		private System.Windows.Forms.Label m_oLblInfo;
		private System.Windows.Forms.Button m_oBtnOKClose;
		private System.Windows.Forms.Button m_oBtnCancel;
		private System.Windows.Forms.CheckBox m_oCBDisplayAll;
		private System.Windows.Forms.ColumnHeader m_oColStatus;
		private System.Windows.Forms.ColumnHeader m_oColApplicationVersion;
		private System.Windows.Forms.ColumnHeader m_oColApplicationTypeName;
		private System.Windows.Forms.ColumnHeader m_oColNetworkName;
		private System.Windows.Forms.ColumnHeader m_oColDeviceName;
		private System.Windows.Forms.ColumnHeader m_oColIP_Address;
		/// <summary>
		/// Each row's Tag holds the IDevice_NetworkProperties object it was built from; the
		/// ItemCheck handler and the rebuild logic find rows by comparing against that Tag.
		/// </summary>
		public  System.Windows.Forms.ListView m_oLstVNetworkList;
		private System.Windows.Forms.ImageList m_oImgListToolbar;
		private System.Windows.Forms.Panel m_oPnlButtons;
		private System.Windows.Forms.Panel m_oPnlNetworkList;
#endregion

		/// <summary>
		/// Set once in the constructor and never null afterwards, because a null argument throws
		/// there.
		/// </summary>
		private DeviceManager	m_oDeviceManager		= null;
		/// <summary>
		/// The devices the list view is built from. The constructor fills it from the manager,
		/// FindAdd replaces its contents, and a manual add appends to it.
		/// </summary>
		private Device_NetworkPropertyList m_oNetworkPropertyList;
		/// <summary>
		/// Guard flag: while a rebuild runs, further calls to UpdateLstbDeviceList return at once
		/// instead of nesting.
		/// </summary>
		protected bool m_bUpdateLstb_InProgress = false;


//==============================================================================	=

		/// <summary>
		/// Standard Konstruktor.
		/// </summary>
		public Device_NetworkAdd_Dlg(DeviceManager oDeviceManagerRef) {
			// Rejects a missing manager before any control exists, so every later member can use
			// m_oDeviceManager without checking it.
			if(oDeviceManagerRef == null)
				throw new System.ArgumentNullException(
					"DeviceManager oDeviceManagerRef", 
					"Device_NetworkAdd_Dlg(): Contructor was called with null reference");

			// member initialisieren
			 m_oDeviceManager	= oDeviceManagerRef;
			 m_oNetworkPropertyList = new Device_NetworkPropertyList();

			// controls für das formular initialisieren
			InitializeComponent();
			// The designer code sets these button names to empty strings, so the real names must
			// be assigned after InitializeComponent or they would be blanked again.
			m_oBtnFindAddDevice.Name                   = "m_oBtnFindAddDevice";
			m_oBtnAddDeviceManually.Name               = "m_oBtnAddDeviceManually";
			m_oBtnFindAddDeviceProperties.Name         = "m_oBtnFindAddDeviceProperties";
			m_oSeperator1.Name                         = "m_oSeperator1";

			m_oDeviceManager.AddHelpSupport(this);
			// Runs after InitializeComponent because it writes the text of controls that only
			// exist from that point.
			Translate();

			//-- Alle Geräte im DeviceManager übernehmen
			int iDeviceCount = m_oDeviceManager.Count;
			// Seeds the list with the devices already held by the manager, skipping empty slots.
			// On Load, FindAdd clears these entries once its search succeeds, so they survive only
			// if the search throws.
			for(int i=0; i<iDeviceCount; i++) {
				IDevice oDevice = m_oDeviceManager.DeviceFromIndex(i);
				if(oDevice == null) {
					continue;
				}
				if(oDevice != null) {
					m_oNetworkPropertyList.Add(oDevice);
				}
			}
		}


//==============================================================================	=

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing) {
			// components owns the toolbar image list, so disposing it here also releases the
			// images.
			if(disposing && (components != null) ) {
				components.Dispose();
			}
			base.Dispose(disposing);
		}


		#region -- Windows Form Designer generated code --
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent() {
			this.components = new System.ComponentModel.Container();
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(Device_NetworkAdd_Dlg));
			this.m_oLblInfo = new System.Windows.Forms.Label();
			this.m_oToolBar = new System.Windows.Forms.ToolBar();
			this.m_oBtnFindAddDevice = new Zallevia.FCT.PlugInImplementation.SBOX_M.Base.ToolBarButton_Named();
			this.m_oBtnFindAddDeviceProperties = new Zallevia.FCT.PlugInImplementation.SBOX_M.Base.ToolBarButton_Named();
			this.m_oSeperator1 = new Zallevia.FCT.PlugInImplementation.SBOX_M.Base.ToolBarButton_Named();
			this.m_oBtnAddDeviceManually = new Zallevia.FCT.PlugInImplementation.SBOX_M.Base.ToolBarButton_Named();
			this.m_oImgListToolbar = new System.Windows.Forms.ImageList(this.components);
			this.m_oBtnOKClose = new System.Windows.Forms.Button();
			this.m_oBtnCancel = new System.Windows.Forms.Button();
			this.m_oPnlButtons = new System.Windows.Forms.Panel();
			this.m_oLstVNetworkList = new System.Windows.Forms.ListView();
			this.m_oColDeviceName = new System.Windows.Forms.ColumnHeader();
			this.m_oColIP_Address = new System.Windows.Forms.ColumnHeader();
			this.m_oColStatus = new System.Windows.Forms.ColumnHeader();
			this.m_oColNetworkName = new System.Windows.Forms.ColumnHeader();
			this.m_oColApplicationTypeName = new System.Windows.Forms.ColumnHeader();
			this.m_oColApplicationVersion = new System.Windows.Forms.ColumnHeader();
			this.m_oPnlNetworkList = new System.Windows.Forms.Panel();
			this.m_oCBDisplayAll = new System.Windows.Forms.CheckBox();
			this.m_oPnlButtons.SuspendLayout();
			this.m_oPnlNetworkList.SuspendLayout();
			this.SuspendLayout();
			// 
			// m_oLblInfo
			// 
			this.m_oLblInfo.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.m_oLblInfo.Dock = System.Windows.Forms.DockStyle.Top;
			this.m_oLblInfo.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			this.m_oLblInfo.Location = new System.Drawing.Point(0, 0);
			this.m_oLblInfo.Name = "m_oLblInfo";
			this.m_oLblInfo.Size = new System.Drawing.Size(768, 64);
			this.m_oLblInfo.TabIndex = 0;
			this.m_oLblInfo.Text = "Hier können Sie Geräte festlegen, die dem Kamera-Netzwerk hinzugefügt werden sol" +
				"len. Markieren Sie dazu die gewünschten Geräte mit einem Häkchen. Ist Ihr gesuch" +
				"tes Gerät nicht in der Auswahlliste enthalten, so starten Sie eine neue Suche be" +
				"zw. geben Sie die Eigenschaften des Gerätes manuell vor.";
			this.m_oLblInfo.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// m_oToolBar
			// 
			this.m_oToolBar.Appearance = System.Windows.Forms.ToolBarAppearance.Flat;
			this.m_oToolBar.Buttons.AddRange(new System.Windows.Forms.ToolBarButton[] {
																						   this.m_oBtnFindAddDevice,
																						   this.m_oBtnFindAddDeviceProperties,
																						   this.m_oSeperator1,
																						   this.m_oBtnAddDeviceManually});
			this.m_oToolBar.ButtonSize = new System.Drawing.Size(100, 45);
			this.m_oToolBar.Divider = false;
			this.m_oToolBar.DropDownArrows = true;
			this.m_oToolBar.ImageList = this.m_oImgListToolbar;
			this.m_oToolBar.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			this.m_oToolBar.Location = new System.Drawing.Point(0, 64);
			this.m_oToolBar.Name = "m_oToolBar";
			this.m_oToolBar.ShowToolTips = true;
			this.m_oToolBar.Size = new System.Drawing.Size(768, 49);
			this.m_oToolBar.TabIndex = 1;
			this.m_oToolBar.ButtonClick += new System.Windows.Forms.ToolBarButtonClickEventHandler(this.m_oToolBar_ButtonClick);
			// 
			// m_oBtnFindAddDevice
			// 
			this.m_oBtnFindAddDevice.ImageIndex = 0;
			this.m_oBtnFindAddDevice.Name = "";
			this.m_oBtnFindAddDevice.Text = "Suchen";
			// 
			// m_oBtnFindAddDeviceProperties
			// 
			this.m_oBtnFindAddDeviceProperties.ImageIndex = 0;
			this.m_oBtnFindAddDeviceProperties.Name = "";
			this.m_oBtnFindAddDeviceProperties.Text = "Einstellungen";
			// 
			// m_oSeperator1
			// 
			this.m_oSeperator1.Name = "";
			this.m_oSeperator1.Style = System.Windows.Forms.ToolBarButtonStyle.Separator;
			// 
			// m_oBtnAddDeviceManually
			// 
			this.m_oBtnAddDeviceManually.ImageIndex = 1;
			this.m_oBtnAddDeviceManually.Name = "";
			this.m_oBtnAddDeviceManually.Text = "Manuell";
			// 
			// m_oImgListToolbar
			// 
			this.m_oImgListToolbar.ImageSize = new System.Drawing.Size(40, 25);
			this.m_oImgListToolbar.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("m_oImgListToolbar.ImageStream")));
			this.m_oImgListToolbar.TransparentColor = System.Drawing.Color.White;
			// 
			// m_oBtnOKClose
			// 
			this.m_oBtnOKClose.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.m_oBtnOKClose.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			this.m_oBtnOKClose.Location = new System.Drawing.Point(528, 8);
			this.m_oBtnOKClose.Name = "m_oBtnOKClose";
			this.m_oBtnOKClose.Size = new System.Drawing.Size(112, 24);
			this.m_oBtnOKClose.TabIndex = 0;
			this.m_oBtnOKClose.Text = "OK";
			this.m_oBtnOKClose.Click += new System.EventHandler(this.m_oBtnOKClose_Click);
			// 
			// m_oBtnCancel
			// 
			this.m_oBtnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.m_oBtnCancel.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			this.m_oBtnCancel.Location = new System.Drawing.Point(648, 8);
			this.m_oBtnCancel.Name = "m_oBtnCancel";
			this.m_oBtnCancel.Size = new System.Drawing.Size(112, 24);
			this.m_oBtnCancel.TabIndex = 1;
			this.m_oBtnCancel.Text = "Abbrechen";
			// 
			// m_oPnlButtons
			// 
			this.m_oPnlButtons.Controls.Add(this.m_oBtnOKClose);
			this.m_oPnlButtons.Controls.Add(this.m_oBtnCancel);
			this.m_oPnlButtons.Dock = System.Windows.Forms.DockStyle.Bottom;
			this.m_oPnlButtons.Location = new System.Drawing.Point(0, 389);
			this.m_oPnlButtons.Name = "m_oPnlButtons";
			this.m_oPnlButtons.Size = new System.Drawing.Size(768, 40);
			this.m_oPnlButtons.TabIndex = 3;
			// 
			// m_oLstVNetworkList
			// 
			this.m_oLstVNetworkList.AllowColumnReorder = true;
			this.m_oLstVNetworkList.CheckBoxes = true;
			this.m_oLstVNetworkList.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
																								 this.m_oColDeviceName,
																								 this.m_oColIP_Address,
																								 this.m_oColStatus,
																								 this.m_oColNetworkName,
																								 this.m_oColApplicationTypeName,
																								 this.m_oColApplicationVersion});
			this.m_oLstVNetworkList.Dock = System.Windows.Forms.DockStyle.Fill;
			this.m_oLstVNetworkList.FullRowSelect = true;
			this.m_oLstVNetworkList.GridLines = true;
			this.m_oLstVNetworkList.Location = new System.Drawing.Point(0, 32);
			this.m_oLstVNetworkList.Name = "m_oLstVNetworkList";
			this.m_oLstVNetworkList.Size = new System.Drawing.Size(768, 244);
			this.m_oLstVNetworkList.TabIndex = 1;
			this.m_oLstVNetworkList.View = System.Windows.Forms.View.Details;
			this.m_oLstVNetworkList.ItemCheck += new System.Windows.Forms.ItemCheckEventHandler(this.m_oLstVNetworkList_ItemCheck);
			// 
			// m_oColDeviceName
			// 
			this.m_oColDeviceName.Text = "Gerätename";
			this.m_oColDeviceName.Width = 160;
			// 
			// m_oColIP_Address
			// 
			this.m_oColIP_Address.Text = "Netzwerkadresse";
			this.m_oColIP_Address.Width = 160;
			// 
			// m_oColStatus
			// 
			this.m_oColStatus.Text = "Status";
			this.m_oColStatus.Width = 160;
			// 
			// m_oColNetworkName
			// 
			this.m_oColNetworkName.Text = "Zugehörig zu Kamera-Netzwerk";
			this.m_oColNetworkName.Width = 160;
			// 
			// m_oColApplicationTypeName
			// 
			this.m_oColApplicationTypeName.Text = "Bezeichnung";
			this.m_oColApplicationTypeName.Width = 160;
			// 
			// m_oColApplicationVersion
			// 
			this.m_oColApplicationVersion.Text = "Firmware";
			this.m_oColApplicationVersion.Width = 160;
			// 
			// m_oPnlNetworkList
			// 
			this.m_oPnlNetworkList.Controls.Add(this.m_oLstVNetworkList);
			this.m_oPnlNetworkList.Controls.Add(this.m_oCBDisplayAll);
			this.m_oPnlNetworkList.Dock = System.Windows.Forms.DockStyle.Fill;
			this.m_oPnlNetworkList.Location = new System.Drawing.Point(0, 113);
			this.m_oPnlNetworkList.Name = "m_oPnlNetworkList";
			this.m_oPnlNetworkList.Size = new System.Drawing.Size(768, 276);
			this.m_oPnlNetworkList.TabIndex = 2;
			// 
			// m_oCBDisplayAll
			// 
			this.m_oCBDisplayAll.Checked = true;
			this.m_oCBDisplayAll.CheckState = System.Windows.Forms.CheckState.Checked;
			this.m_oCBDisplayAll.Dock = System.Windows.Forms.DockStyle.Top;
			this.m_oCBDisplayAll.Location = new System.Drawing.Point(0, 0);
			this.m_oCBDisplayAll.Name = "m_oCBDisplayAll";
			this.m_oCBDisplayAll.Size = new System.Drawing.Size(768, 32);
			this.m_oCBDisplayAll.TabIndex = 0;
			this.m_oCBDisplayAll.Text = "Alle Geräte anzeigen (auch die, die bereits im Kamera-Netzwerk sind oder zu dene" +
				"n eine Verbindung besteht)";
			this.m_oCBDisplayAll.CheckedChanged += new System.EventHandler(this.m_oCBDisplayAll_CheckedChanged);
			// 
			// Device_NetworkAdd_Dlg
			// 
			this.AcceptButton = this.m_oBtnOKClose;
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.CancelButton = this.m_oBtnCancel;
			this.ClientSize = new System.Drawing.Size(768, 429);
			this.Controls.Add(this.m_oPnlNetworkList);
			this.Controls.Add(this.m_oToolBar);
			this.Controls.Add(this.m_oLblInfo);
			this.Controls.Add(this.m_oPnlButtons);
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.Name = "Device_NetworkAdd_Dlg";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "Geräte hinzufügen";
			this.Load += new System.EventHandler(this.Device_NetworkAdd_Dlg_Load);
			this.m_oPnlButtons.ResumeLayout(false);
			this.m_oPnlNetworkList.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion


//==============================================================================	=
	/// <summary>
	/// Liefert einen Device Zugriff auf das PlugInMdoul, wenn möglich. andernfall Null.
	/// </summary>
	public Zallevia.FCT.PlugInImplementation.SBOX_M.Base.Interfaces.IDevicePlugInModule_SBOX_M PlugInModule {
		// Device Zugriff auf PlugInModule (wenn möglich)
		get {
			// Returns null instead of throwing, which lets Translate fall back to the designer
			// texts.
			if(DeviceManager == null)
				return null;

			return DeviceManager.PlugInModule;
		}

	}


//==============================================================================	=

		private DeviceManager DeviceManager {
			get {
				return m_oDeviceManager;
			}
		}


//==============================================================================	=

		/// <summary>
		/// Passt alle Controls des Formulars dynamisch an eine neue Sprache an.
		/// </summary>
		protected void Translate() {
			// Without a plug-in module every control keeps the German text set by the designer
			// code; each key is passed with that same text as its default.
			if(PlugInModule != null) {
				this.Text										= PlugInModule.Translate("Device_NetworkAdd_Dlg.Title", "Geräte hinzufügen");
				m_oBtnFindAddDevice.Text                        = PlugInModule.Translate("Device_NetworkAdd_Dlg.m_oBtnFindAddDevice", "Suchen");
				m_oBtnAddDeviceManually.Text                    = PlugInModule.Translate("Device_NetworkAdd_Dlg.m_oBtnAddDeviceManually", "Manuell");
				m_oBtnFindAddDeviceProperties.Text              = PlugInModule.Translate("Device_NetworkAdd_Dlg.m_oBtnFindAddDeviceProperties", "Einstellungen");
				m_oLblInfo.Text                                 = PlugInModule.Translate("Device_NetworkAdd_Dlg.m_oLblInfo", "Hier können Sie Geräte festlegen, die dem Kamera-Netzwerk hinzugefügt werden sollen. Markieren Sie dazu die gewünschten Geräte mit einem Häkchen. Ist Ihr gesuchtes Gerät nicht in der Auswahlliste enthalten, so starten Sie eine neue Suche bzw. geben Sie die Eigenschaften des Gerätes manuell vor.");
				m_oCBDisplayAll.Text                            = PlugInModule.Translate("Device_NetworkAdd_Dlg.m_oCBDisplayAll", "Alle Geräte anzeigen (auch die, die bereits im Kamera-Netzwerk sind oder zu denen eine Verbindung besteht)");
				m_oColStatus.Text                               = PlugInModule.Translate("CommonTitle.Status", "Status");
				m_oColApplicationTypeName.Text                  = PlugInModule.Translate("CommonTitle.ApplicationTypeName", "Bezeichnung");
				m_oColApplicationVersion.Text                   = PlugInModule.Translate("CommonTitle.ApplicationVersion", "Firmware");
				m_oColNetworkName.Text                          = PlugInModule.Translate("CommonTitle.NetworkName", "Zugehörig zu Kamera-Netzwerk");
				m_oColDeviceName.Text                           = PlugInModule.Translate("CommonTitle.DeviceName", "Gerätename");
				m_oColIP_Address.Text                           = PlugInModule.Translate("CommonTitle.Address", "Netzwerkadresse");
				m_oBtnOKClose.Text                              = PlugInModule.Translate("DialogTitle.OK", "OK");
				m_oBtnCancel.Text                               = PlugInModule.Translate("DialogTitle.Cancel", "Abbrechen");
			}
		}


//==============================================================================	=

      /// <summary>
      /// Eventhandler for 'Load' event of the form.
      /// </summary>
      private void Device_NetworkAdd_Dlg_Load(object sender, System.EventArgs e) {
         // The search runs before the first rebuild, so the dialog opens showing freshly found
         // devices rather than only the ones seeded by the constructor.
         FindAdd();
			UpdateLstbDeviceList();
      }     



      // Netzwerkliste aktualisieren
		private void UpdateLstbDeviceList() {
			// Rebuilds every row from m_oNetworkPropertyList. Setting the flag here makes
			// re-entrant calls, such as one triggered from an event while rows are being filled,
			// return without doing anything.
			if(m_bUpdateLstb_InProgress == true)
				return;
			m_bUpdateLstb_InProgress = true;

			bool bNewItem;
			//--
			// m_oLstVNetworkList.Clear(); bewirkt auch löschen des Kopf
			m_oLstVNetworkList.Items.Clear();

			// Each device starts out as connectable, supported and not yet in the network; any
			// failed check clears bConnectable.
			foreach(IDevice_NetworkProperties curDevice_NetworkProperties in m_oNetworkPropertyList) {
				bool bDisplayItem				= true;
				bool bConnectable				= true;
				bool bSupported					= true;
				bool bInNetwork					= false;
				bool bAddressOK					= true;
				// The catch below also covers the first three checks, so an exception thrown there
				// leaves the flags set so far as they are and marks the address as bad.
				try {
					if(curDevice_NetworkProperties.IsDeviceConnectable(			)==false) bConnectable	= false;
					if(this.DeviceManager.IsDeviceSupported(curDevice_NetworkProperties	)==false) {
						bSupported = false;
						bConnectable = false;
					}
					if(this.DeviceManager.IsDeviceInNetwork(curDevice_NetworkProperties	)==true) {
						bConnectable = false;
						bInNetwork = true;
					}

					// Prüfen ob Adresse gültig
					bAddressOK = false;
					// An empty gateway string becomes 0.0.0.0. A null or malformed address or mask
					// makes Parse throw, and the catch turns that into bAddressOK = false.
					System.Net.IPAddress oAddress, oMask, oGateway;
					oAddress					= System.Net.IPAddress.Parse(curDevice_NetworkProperties.DeviceNetwork_Address);
					oMask						= System.Net.IPAddress.Parse(curDevice_NetworkProperties.DeviceNetwork_Mask);
					oGateway					= new System.Net.IPAddress(0);
					if(curDevice_NetworkProperties.DeviceNetwork_Gateway.Length > 0)
						oGateway				= System.Net.IPAddress.Parse(curDevice_NetworkProperties.DeviceNetwork_Gateway);
					if(NetworkUtils.IsHostReachable(oAddress, oMask, oGateway)==true)
						bAddressOK = true;
				} catch {
					bAddressOK = false;
				}
				if(bAddressOK==false) bConnectable = false;

				// Picks a single status by priority: connectable, then unsupported, then already
				// in the network, then bad address, else in use. For example, a supported device
				// that is already in the network and also has a bad address is shown as "Bereits
				// im Kamera-Netzwerk".
				string sStatus = "";
				if(bConnectable == true)
					sStatus = DeviceManager.Translate("Status.Connectable", "Verbindbar");
				else if(bSupported == false)
					sStatus = DeviceManager.Translate("Status.NotSupported","Gerät wird nicht unterstützt");
				else if(bInNetwork == true)
					sStatus	= DeviceManager.Translate("Status.InNetwork", "Bereits im Kamera-Netzwerk");
				else if(bAddressOK==false)
					sStatus = DeviceManager.Translate("Status.NotConnectable_NetworkSettings", "Nicht verbindbar (keine passende oder gültige Netzwerkeinstellungen)");
				else 
					sStatus = DeviceManager.Translate("Status.NotConnectable_DeviceInUse", "Nicht verbindbar (Verbunden mit anderem Benutzer)");


				// With "display all" unchecked, only connectable devices are listed; every other
				// device falls through to the removal branch.
				if(m_oCBDisplayAll.Checked==false && bConnectable==false)
					bDisplayItem = false;
	
				if(bDisplayItem == true) {
					// Add new list view item if no item has the same tag
					bNewItem = true;
					ListViewItem oListViewItem = null;
					// Matches by reference on Tag and keeps scanning, so if several rows share the
					// same tag, the last one found is the one reused.
					foreach(ListViewItem curListViewItem in m_oLstVNetworkList.Items) if(curListViewItem.Tag == curDevice_NetworkProperties) {
						bNewItem = false;
						oListViewItem = curListViewItem;
					}
					if(bNewItem == true) {
						// Add new item
						ListViewItem oNewListViewItem;
						oNewListViewItem = new ListViewItem(curDevice_NetworkProperties.DeviceName);
						oNewListViewItem.Tag = curDevice_NetworkProperties;
						oNewListViewItem.SubItems.Add(curDevice_NetworkProperties.GetDisplayAddress());
						oNewListViewItem.SubItems.Add(sStatus);
						oNewListViewItem.SubItems.Add(curDevice_NetworkProperties.NetworkName);
						oNewListViewItem.SubItems.Add(curDevice_NetworkProperties.ApplicationTypeName);
						oNewListViewItem.SubItems.Add(curDevice_NetworkProperties.GetApplicationVersion());
						// Connectable devices appear checked in normal text; all others appear
						// unchecked and greyed. The item is not yet in the list view at this
						// point, so setting Checked here does not raise ItemCheck.
						if(bConnectable==true) {
							oNewListViewItem.ForeColor	= Color.FromKnownColor(KnownColor.ControlText);
							oNewListViewItem.Checked	= true;
						} else {
							oNewListViewItem.ForeColor	= Color.FromKnownColor(KnownColor.GrayText);
							oNewListViewItem.Checked	= false;
						}
						if(bSupported==false)
							oNewListViewItem.Text		= oNewListViewItem.Text + " (" + DeviceManager.Translate("Device_NetworkAdd_Dlg.NotSupported", "Gerät wird nicht vom Plugin unterstützt") + ")";


						m_oLstVNetworkList.Items.Add(oNewListViewItem);
					} else if(bNewItem==false && oListViewItem != null) { // Existing ListViewItem modifizieren
						// Clearing SubItems also removes the first sub-item, so the text is set
						// again before the five columns are re-added in header order.
						oListViewItem.SubItems.Clear();
						oListViewItem.Text				= curDevice_NetworkProperties.DeviceName;
						oListViewItem.SubItems.Add(curDevice_NetworkProperties.GetDisplayAddress());
						oListViewItem.SubItems.Add(sStatus);
						oListViewItem.SubItems.Add(curDevice_NetworkProperties.NetworkName);
						oListViewItem.SubItems.Add(curDevice_NetworkProperties.ApplicationTypeName);
						oListViewItem.SubItems.Add(curDevice_NetworkProperties.GetApplicationVersion());
						// This item is already in the list view, so changing Checked raises
						// ItemCheck, and the handler applies its own connectability checks.
						if(bConnectable==true) {
							oListViewItem.ForeColor	= Color.FromKnownColor(KnownColor.ControlText);
							oListViewItem.Checked	= true;
						} else {
							oListViewItem.ForeColor	= Color.FromKnownColor(KnownColor.GrayText);
							oListViewItem.Checked	= false;
						}
						if(bSupported==false)
							oListViewItem.Text		= oListViewItem.Text + " (" + DeviceManager.Translate("Device_NetworkAdd_Dlg.NotSupported", "Gerät wird nicht vom Plugin unterstützt") + ")";

					} // if(bNewItem == true)
				} else {
					// Entfernen nicht gewünscht Items
					ListViewItem oRemoveItem = null;
					// The loop stops at the first row whose Tag is this device; the Contains check
					// guards the Remove call.
					int iCount = m_oLstVNetworkList.Items.Count;
					for(int i=0; i<iCount && oRemoveItem==null; i++) {
						ListViewItem oItem = m_oLstVNetworkList.Items[i];
						if(oItem != null && oItem.Tag==curDevice_NetworkProperties)
							oRemoveItem = oItem;
					}
					if(oRemoveItem != null && m_oLstVNetworkList.Items.Contains(oRemoveItem))
						m_oLstVNetworkList.Items.Remove(oRemoveItem);
				} // if(bDisplayItem == true)
								

			} // Alle Devices im Netzwerk


			m_bUpdateLstb_InProgress = false;
		}


		private void FindAdd() {
			// The wait cursor is restored in finally, so it is reset even when the search throws.
			Cursor oSaveCursor = Cursor.Current;
			Cursor.Current = Cursors.WaitCursor;
			try {
				Device_NetworkPropertyList oDeviceNetworkPropertyList = new Device_NetworkPropertyList();
				// Searches into a separate list first, so the current list is cleared only after
				// DeviceFind returns. A failing search therefore keeps the previous entries and
				// reports the error in a message box.
				m_oDeviceManager.DeviceFind(oDeviceNetworkPropertyList);
				int iCount = oDeviceNetworkPropertyList.Count;

				// Alte Einträge löschen und nur aktuell gefundene übernehmen
				m_oNetworkPropertyList.Clear();

				// Alle gefundenen Items in die Liste übernehmen, ohne Duplikate.
				for(int i=0; i<iCount; i++) {
					IDevice_NetworkProperties oDeviceNetworkProperties = oDeviceNetworkPropertyList[i];
					if(oDeviceNetworkProperties == null)
						continue;

					// Null entries are skipped, and Contains keeps duplicates out when the search
					// reports the same device more than once.
					if(m_oNetworkPropertyList.Contains(oDeviceNetworkProperties)==false)
						m_oNetworkPropertyList.Add(oDeviceNetworkProperties);
				}

			} catch(Exception eException) {
				MessageBox.Show(PlugInModule.Translate("Device_NetworkAdd_Dlg.FindAddErr1", "Fehler bei Gerätesuche: ") + eException.Message, PlugInModule.Translate("DialogTitle.Error", "Fehler"), MessageBoxButtons.OK, MessageBoxIcon.Error);
			} finally {
				Cursor.Current = oSaveCursor;
			}
		}



		/// <summary>
		/// Eventhandler for 'Click' event of the button.
		/// </summary>
		private void m_oBtnOKClose_Click(object sender, System.EventArgs e) {
 		}



		private void m_oToolBar_ButtonClick(object sender, ToolBarButtonClickEventArgs e) {
			if (e.Button == m_oBtnFindAddDevice) { // Suchen nach Geräten im Netzwerk
				FindAdd();
				UpdateLstbDeviceList();
			} else if (e.Button == m_oBtnFindAddDeviceProperties) {
				// The search is repeated only when the settings dialog reports a change (returns
				// true); otherwise the list stays as it is.
				if(m_oDeviceManager.NetworkDiscovery_ChangeProperties() == true) {
					FindAdd();
					UpdateLstbDeviceList();
				}
			} else if (e.Button == m_oBtnAddDeviceManually) {
				Device_NetworkProperties oDevice_NetworkProperties = new Device_NetworkProperties();
				// Proposes a numbered default name from the manager's device count plus the
				// current row count. For example, 2 managed devices and 3 rows give "SBO..-M 6".
				oDevice_NetworkProperties.SetDeviceName("SBO..-M " + (this.DeviceManager.Count+m_oLstVNetworkList.Items.Count+1));
				Device_NetworkProperty_Dlg oDevice_NetworkProperty_Dlg = new Device_NetworkProperty_Dlg(this.DeviceManager, oDevice_NetworkProperties);
				if(DialogResult.OK == oDevice_NetworkProperty_Dlg.ShowDialog()) {
					// A device is added only when it is not already in the list and the manager's
					// ping for it returns true. A failed ping adds nothing and shows no message.
					if(m_oNetworkPropertyList.Contains(oDevice_NetworkProperty_Dlg.m_oDevice_NetworkProperties)==false) {
						if(m_oDeviceManager.DeviceService_PingForDevice(oDevice_NetworkProperty_Dlg.m_oDevice_NetworkProperties)==true) {
							m_oNetworkPropertyList.Add(oDevice_NetworkProperty_Dlg.m_oDevice_NetworkProperties);
						}
					} else
						MessageBox.Show(PlugInModule.Translate("Device_NetworkAdd_Dlg.AddManuallyErr1", "Gerät ist bereits in der Liste enthalten\noder ist belegt"), PlugInModule.Translate("DialogTitle.Error", "Fehler"), MessageBoxButtons.OK, MessageBoxIcon.Error);
				}
				// Rebuilds the list whether or not the property dialog was confirmed.
				UpdateLstbDeviceList();
			}
		}



		/// <summary>
		/// Runs for both checking and unchecking. It repeats the connectable, supported and
		/// not-in-network checks, but not the address check used in UpdateLstbDeviceList. It vetoes
		/// the change by forcing NewValue to Unchecked and showing an error.
		/// </summary>
		private void m_oLstVNetworkList_ItemCheck(object sender, System.Windows.Forms.ItemCheckEventArgs eItemCheckEventArgs) {
			if(eItemCheckEventArgs != null) {
				if(eItemCheckEventArgs.Index>=0) {
					ListViewItem oListViewItem = m_oLstVNetworkList.Items[eItemCheckEventArgs.Index];
					if(oListViewItem.Tag != null && oListViewItem.Tag is IDevice_NetworkProperties) {
						IDevice_NetworkProperties oDeviceNetworkProperties = (IDevice_NetworkProperties)oListViewItem.Tag;
						bool bConnectable = true;
						if(oDeviceNetworkProperties.IsDeviceConnectable()==false) bConnectable	= false;
						if(this.DeviceManager.IsDeviceSupported(oDeviceNetworkProperties)==false) bConnectable = false;
						if(this.DeviceManager.IsDeviceInNetwork(oDeviceNetworkProperties)==true) bConnectable = false;
						if(bConnectable==false) {
							MessageBox.Show(PlugInModule.Translate("Device_NetworkAdd_Dlg.AddErr1", "Dieses Gerät kann nicht hinzugefügt werden."), PlugInModule.Translate("DialogTitle.Error", "Fehler"), MessageBoxButtons.OK, MessageBoxIcon.Error);
							eItemCheckEventArgs.NewValue = CheckState.Unchecked;
						}
					}
				}
			}						
		}

		/// <summary>
		/// Rebuilds the list so the new filter takes effect at once; rows are not removed or added
		/// directly here.
		/// </summary>
		private void m_oCBDisplayAll_CheckedChanged(object sender, System.EventArgs e) {
			UpdateLstbDeviceList();
		}

	} // public class Device_NetworkAdd_Dlg : System.Windows.Forms.Form
}
