/*
 * Runs a modal dialog that replaces the firmware of a networked device, with an optional backup of
 * the current firmware first. On load it builds a FirmwareList from the device's unique ID and
 * reloads the last used firmware file. It asks the device to reset over a short-lived TCP/IP
 * connection, or tells the user to power-cycle it, and then connects through a worker run under a
 * ProgressWindow. UpdateData rebuilds the labels and button states from the FirmwareList after
 * each change of file or backup option. The start button may write a backup, then downloads the
 * most suitable firmware item and disconnects; the slow device steps go through
 * ProgressWindow.StartThread_DoWork and are judged by its ProcessResult.
 */
using System;
using System.IO;
using System.Drawing;
using System.Windows.Forms;
using System.Diagnostics;
using System.Threading;

using Zallevia.FCT.PlugInImplementation.SBOX_M.Firmware;
using Zallevia.FCT.PlugInImplementation.SBOX_M.Interfaces;

namespace Zallevia.FCT.PlugInImplementation.SBOX_M.Base
{
	public class Device_ChangeFirmware_Dlg : System.Windows.Forms.Form
	{
		private System.Windows.Forms.Label m_oTbInfo;
		private System.Windows.Forms.Button m_oBtnOKClose;
		private System.Windows.Forms.Button m_oBtnCancel;
		private System.Windows.Forms.Label m_oLblCurrentFirmwareTitle;
		private System.Windows.Forms.Label m_oLblCurrentFirmware;
		private System.Windows.Forms.Label m_oLblNewFirmwareTitle;
		private System.Windows.Forms.TextBox m_oTbNewFirmware;
		private System.Windows.Forms.Button m_oBtnBrowseFirmwareFile;
		private System.Windows.Forms.CheckBox m_oChBBackupCurrentFirmware;
		private System.Windows.Forms.ContextMenu m_oMnuStartMenu;
		private System.Windows.Forms.MenuItem m_oMnuItemStartConsole;
		private System.Windows.Forms.MenuItem m_oMnuItemStartTransfer;
		private System.Windows.Forms.Label m_oLblDeviceNetwork_AddressTitle;
		private System.Windows.Forms.Label m_oLblDeviceNetwork_Address;
		private System.Windows.Forms.Label m_oLblDeviceNameTitle;
		private System.Windows.Forms.Label m_oLblDeviceName;
		private System.Windows.Forms.Button m_oBtnNewFirmware_Info;
		private System.Windows.Forms.Label m_oLblNewFirmware;
		private System.Windows.Forms.Label m_oLblNewFirmware_Info;

		private System.ComponentModel.Container components = null;

		#region declarations
		private IDevice_NetworkProperties	m_itfNetworkProp = null;
		/// <summary>
		/// Network properties of the target device, given to the constructor; Load reads its
		/// DeviceUniqueID and uses it to open the reset connection.
		/// </summary>
		private IDevice_NetworkProperties	m_itfNetProp = null;
		/// <summary>
		/// Supplies translations, the translation host, the reset connection and the preferences
		/// chain behind MostRecentFirmwareFile.
		/// </summary>
		private DeviceManager				m_oDeviceManager = null;
		/// <summary>
		/// Created in Load and null before that, which is why the handlers test it first; it holds
		/// both the loaded firmware items and the connection to the device.
		/// </summary>
		private FirmwareList				m_oFirmwareList = null; 
		#endregion

		/// <summary>
		/// The arguments are checked and stored before InitializeComponent; Translate must run
		/// after it because each lookup falls back to the text the designer code has just set.
		/// </summary>
		public Device_ChangeFirmware_Dlg(IDevice_NetworkProperties itfNetProp, DeviceManager oDeviceManager)
		{
            if (itfNetProp == null)
                throw new ArgumentNullException("DeviceManager oDeviceManager", "Device_ChangeFirmware_Dlg(): Contructor was called with null reference");
            if (oDeviceManager == null)
				throw new ArgumentNullException("DeviceManager oDeviceManager", "Device_ChangeFirmware_Dlg(): Contructor was called with null reference");
			
			m_itfNetProp = itfNetProp;
			m_oDeviceManager = oDeviceManager;

			InitializeComponent();
			DeviceManager.AddHelpSupport(this);
			Translate();
		}

		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null) 
					components.Dispose();
			}
			base.Dispose( disposing );
		}

		private void InitializeComponent()
		{
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(Device_ChangeFirmware_Dlg));
			this.m_oBtnOKClose = new System.Windows.Forms.Button();
			this.m_oMnuStartMenu = new System.Windows.Forms.ContextMenu();
			this.m_oMnuItemStartTransfer = new System.Windows.Forms.MenuItem();
			this.m_oMnuItemStartConsole = new System.Windows.Forms.MenuItem();
			this.m_oBtnCancel = new System.Windows.Forms.Button();
			this.m_oTbInfo = new System.Windows.Forms.Label();
			this.m_oLblCurrentFirmwareTitle = new System.Windows.Forms.Label();
			this.m_oLblCurrentFirmware = new System.Windows.Forms.Label();
			this.m_oLblNewFirmwareTitle = new System.Windows.Forms.Label();
			this.m_oTbNewFirmware = new System.Windows.Forms.TextBox();
			this.m_oBtnBrowseFirmwareFile = new System.Windows.Forms.Button();
			this.m_oChBBackupCurrentFirmware = new System.Windows.Forms.CheckBox();
			this.m_oLblDeviceNetwork_AddressTitle = new System.Windows.Forms.Label();
			this.m_oLblDeviceNetwork_Address = new System.Windows.Forms.Label();
			this.m_oLblDeviceNameTitle = new System.Windows.Forms.Label();
			this.m_oLblDeviceName = new System.Windows.Forms.Label();
			this.m_oBtnNewFirmware_Info = new System.Windows.Forms.Button();
			this.m_oLblNewFirmware = new System.Windows.Forms.Label();
			this.m_oLblNewFirmware_Info = new System.Windows.Forms.Label();
			this.SuspendLayout();
			// 
			// m_oBtnOKClose
			// 
			this.m_oBtnOKClose.ContextMenu = this.m_oMnuStartMenu;
			this.m_oBtnOKClose.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			this.m_oBtnOKClose.Location = new System.Drawing.Point(136, 424);
			this.m_oBtnOKClose.Name = "m_oBtnOKClose";
			this.m_oBtnOKClose.Size = new System.Drawing.Size(104, 24);
			this.m_oBtnOKClose.TabIndex = 14;
			this.m_oBtnOKClose.Text = "Starten";
			this.m_oBtnOKClose.Click += new System.EventHandler(this.m_oBtnOKClose_Click);
			// 
			// m_oMnuStartMenu
			// 
			this.m_oMnuStartMenu.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																							this.m_oMnuItemStartTransfer,
																							this.m_oMnuItemStartConsole});
			// 
			// m_oMnuItemStartTransfer
			// 
			this.m_oMnuItemStartTransfer.Index = 0;
			this.m_oMnuItemStartTransfer.Text = "Übertragung der neuen Firmware starten";
			this.m_oMnuItemStartTransfer.Click += new System.EventHandler(this.m_oMnuItemStartTransfer_Click);
			// 
			// m_oMnuItemStartConsole
			// 
			this.m_oMnuItemStartConsole.Index = 1;
			this.m_oMnuItemStartConsole.Text = "Zallevia Service-Console starten";
			this.m_oMnuItemStartConsole.Click += new System.EventHandler(this.m_oMnuItemStartConsole_Click);
			// 
			// m_oBtnCancel
			// 
			this.m_oBtnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.m_oBtnCancel.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			this.m_oBtnCancel.Location = new System.Drawing.Point(248, 424);
			this.m_oBtnCancel.Name = "m_oBtnCancel";
			this.m_oBtnCancel.Size = new System.Drawing.Size(104, 24);
			this.m_oBtnCancel.TabIndex = 15;
			this.m_oBtnCancel.Text = "Abbrechen";
			this.m_oBtnCancel.Click += new System.EventHandler(this.m_oBtnCancel_Click);
			// 
			// m_oTbInfo
			// 
			this.m_oTbInfo.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this.m_oTbInfo.Dock = System.Windows.Forms.DockStyle.Top;
			this.m_oTbInfo.Location = new System.Drawing.Point(0, 0);
			this.m_oTbInfo.Name = "m_oTbInfo";
			this.m_oTbInfo.Size = new System.Drawing.Size(472, 96);
			this.m_oTbInfo.TabIndex = 0;
			this.m_oTbInfo.Text = "Mit der Firmwareänderung kann das Gerät aktualisiert werden. Die Firmware definie" +
				"rt den Funktionsumfang des Gerätes. Das Ändern der Firmware ist ein systemkritis" +
				"cher Vorgang achten Sie deshalb darauf, dass die Übertragung nicht gestört wird." +
				" Wählen Sie zunächst eine zum Gerät passende Firmwaredatei aus. Mit \'Übertragen\'" +
				" startet dann die Änderung der Firmware des Gerätes. Neue Firmwaredateien können" +
				" von \'http://ftp.firmware.example\' heruntergeladen werden.";
			this.m_oTbInfo.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// m_oLblCurrentFirmwareTitle
			// 
			this.m_oLblCurrentFirmwareTitle.Location = new System.Drawing.Point(8, 184);
			this.m_oLblCurrentFirmwareTitle.Name = "m_oLblCurrentFirmwareTitle";
			this.m_oLblCurrentFirmwareTitle.Size = new System.Drawing.Size(128, 20);
			this.m_oLblCurrentFirmwareTitle.TabIndex = 5;
			this.m_oLblCurrentFirmwareTitle.Text = "Momentane Firmware";
			this.m_oLblCurrentFirmwareTitle.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// m_oLblCurrentFirmware
			// 
			this.m_oLblCurrentFirmware.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.m_oLblCurrentFirmware.Location = new System.Drawing.Point(136, 184);
			this.m_oLblCurrentFirmware.Name = "m_oLblCurrentFirmware";
			this.m_oLblCurrentFirmware.Size = new System.Drawing.Size(328, 56);
			this.m_oLblCurrentFirmware.TabIndex = 6;
			// 
			// m_oLblNewFirmwareTitle
			// 
			this.m_oLblNewFirmwareTitle.Location = new System.Drawing.Point(8, 280);
			this.m_oLblNewFirmwareTitle.Name = "m_oLblNewFirmwareTitle";
			this.m_oLblNewFirmwareTitle.Size = new System.Drawing.Size(128, 20);
			this.m_oLblNewFirmwareTitle.TabIndex = 8;
			this.m_oLblNewFirmwareTitle.Text = "Neue Firmware (Datei)";
			this.m_oLblNewFirmwareTitle.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// m_oTbNewFirmware
			// 
			this.m_oTbNewFirmware.Location = new System.Drawing.Point(136, 280);
			this.m_oTbNewFirmware.Name = "m_oTbNewFirmware";
			this.m_oTbNewFirmware.Size = new System.Drawing.Size(240, 20);
			this.m_oTbNewFirmware.TabIndex = 9;
			this.m_oTbNewFirmware.Text = "";
			this.m_oTbNewFirmware.Validated += new System.EventHandler(this.m_oTbNewFirmware_Validated);
			// 
			// m_oBtnBrowseFirmwareFile
			// 
			this.m_oBtnBrowseFirmwareFile.Location = new System.Drawing.Point(384, 280);
			this.m_oBtnBrowseFirmwareFile.Name = "m_oBtnBrowseFirmwareFile";
			this.m_oBtnBrowseFirmwareFile.Size = new System.Drawing.Size(80, 24);
			this.m_oBtnBrowseFirmwareFile.TabIndex = 10;
			this.m_oBtnBrowseFirmwareFile.Text = "öffnen...";
			this.m_oBtnBrowseFirmwareFile.Click += new System.EventHandler(this.m_oBtnBrowseFirmwareFile_Click);
			// 
			// m_oChBBackupCurrentFirmware
			// 
			this.m_oChBBackupCurrentFirmware.Location = new System.Drawing.Point(136, 240);
			this.m_oChBBackupCurrentFirmware.Name = "m_oChBBackupCurrentFirmware";
			this.m_oChBBackupCurrentFirmware.Size = new System.Drawing.Size(328, 24);
			this.m_oChBBackupCurrentFirmware.TabIndex = 7;
			this.m_oChBBackupCurrentFirmware.Text = "Sicherungsdatei des Gerätes anlegen.";
			this.m_oChBBackupCurrentFirmware.CheckedChanged += new System.EventHandler(this.m_oChBBackupCurrentFirmware_CheckedChanged);
			// 
			// m_oLblDeviceNetwork_AddressTitle
			// 
			this.m_oLblDeviceNetwork_AddressTitle.Location = new System.Drawing.Point(8, 136);
			this.m_oLblDeviceNetwork_AddressTitle.Name = "m_oLblDeviceNetwork_AddressTitle";
			this.m_oLblDeviceNetwork_AddressTitle.Size = new System.Drawing.Size(128, 20);
			this.m_oLblDeviceNetwork_AddressTitle.TabIndex = 3;
			this.m_oLblDeviceNetwork_AddressTitle.Text = "Netzwerkadresse";
			this.m_oLblDeviceNetwork_AddressTitle.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// m_oLblDeviceNetwork_Address
			// 
			this.m_oLblDeviceNetwork_Address.Location = new System.Drawing.Point(136, 136);
			this.m_oLblDeviceNetwork_Address.Name = "m_oLblDeviceNetwork_Address";
			this.m_oLblDeviceNetwork_Address.Size = new System.Drawing.Size(328, 20);
			this.m_oLblDeviceNetwork_Address.TabIndex = 4;
			this.m_oLblDeviceNetwork_Address.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// m_oLblDeviceNameTitle
			// 
			this.m_oLblDeviceNameTitle.Location = new System.Drawing.Point(8, 112);
			this.m_oLblDeviceNameTitle.Name = "m_oLblDeviceNameTitle";
			this.m_oLblDeviceNameTitle.Size = new System.Drawing.Size(128, 20);
			this.m_oLblDeviceNameTitle.TabIndex = 1;
			this.m_oLblDeviceNameTitle.Text = "Gerätename";
			this.m_oLblDeviceNameTitle.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// m_oLblDeviceName
			// 
			this.m_oLblDeviceName.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.m_oLblDeviceName.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
			this.m_oLblDeviceName.Location = new System.Drawing.Point(136, 112);
			this.m_oLblDeviceName.Name = "m_oLblDeviceName";
			this.m_oLblDeviceName.Size = new System.Drawing.Size(328, 20);
			this.m_oLblDeviceName.TabIndex = 2;
			this.m_oLblDeviceName.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// m_oBtnNewFirmware_Info
			// 
			this.m_oBtnNewFirmware_Info.Location = new System.Drawing.Point(384, 376);
			this.m_oBtnNewFirmware_Info.Name = "m_oBtnNewFirmware_Info";
			this.m_oBtnNewFirmware_Info.Size = new System.Drawing.Size(80, 24);
			this.m_oBtnNewFirmware_Info.TabIndex = 13;
			this.m_oBtnNewFirmware_Info.Text = "anzeigen...";
			this.m_oBtnNewFirmware_Info.Click += new System.EventHandler(this.m_oBtnNewFirmware_Info_Click);
			// 
			// m_oLblNewFirmware
			// 
			this.m_oLblNewFirmware.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.m_oLblNewFirmware.Location = new System.Drawing.Point(136, 312);
			this.m_oLblNewFirmware.Name = "m_oLblNewFirmware";
			this.m_oLblNewFirmware.Size = new System.Drawing.Size(328, 56);
			this.m_oLblNewFirmware.TabIndex = 11;
			// 
			// m_oLblNewFirmware_Info
			// 
			this.m_oLblNewFirmware_Info.Location = new System.Drawing.Point(136, 376);
			this.m_oLblNewFirmware_Info.Name = "m_oLblNewFirmware_Info";
			this.m_oLblNewFirmware_Info.Size = new System.Drawing.Size(240, 24);
			this.m_oLblNewFirmware_Info.TabIndex = 12;
			this.m_oLblNewFirmware_Info.Text = "Weitere Informationen zur neuen Firmware";
			this.m_oLblNewFirmware_Info.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// Device_ChangeFirmware_Dlg
			// 
			this.AcceptButton = this.m_oBtnBrowseFirmwareFile;
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.CancelButton = this.m_oBtnCancel;
			this.ClientSize = new System.Drawing.Size(472, 461);
			this.ContextMenu = this.m_oMnuStartMenu;
			this.Controls.Add(this.m_oLblNewFirmware_Info);
			this.Controls.Add(this.m_oLblNewFirmware);
			this.Controls.Add(this.m_oBtnNewFirmware_Info);
			this.Controls.Add(this.m_oLblDeviceNetwork_AddressTitle);
			this.Controls.Add(this.m_oLblDeviceNetwork_Address);
			this.Controls.Add(this.m_oLblDeviceNameTitle);
			this.Controls.Add(this.m_oLblDeviceName);
			this.Controls.Add(this.m_oChBBackupCurrentFirmware);
			this.Controls.Add(this.m_oBtnBrowseFirmwareFile);
			this.Controls.Add(this.m_oTbNewFirmware);
			this.Controls.Add(this.m_oTbInfo);
			this.Controls.Add(this.m_oBtnOKClose);
			this.Controls.Add(this.m_oBtnCancel);
			this.Controls.Add(this.m_oLblCurrentFirmwareTitle);
			this.Controls.Add(this.m_oLblCurrentFirmware);
			this.Controls.Add(this.m_oLblNewFirmwareTitle);
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.Name = "Device_ChangeFirmware_Dlg";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "Firmware des Geräts ändern";
			this.Load += new System.EventHandler(this.Device_ChangeFirmware_Dlg_Load);
			this.ResumeLayout(false);

		}

		/// <summary>
		/// Most of the class goes through this property, so m_oDeviceManager must stay non-null, as
		/// the constructor ensures.
		/// </summary>
		public DeviceManager DeviceManager { get { return m_oDeviceManager; } }
		private FirmwareList Firmware { get { return m_oFirmwareList; } }

		/// <summary>
		/// Each caption is replaced by the translation for its key, with the current German
		/// designer text as fallback; the browse and info buttons use fixed literals as fallback
		/// instead.
		/// </summary>
		protected void Translate()
		{
			if (DeviceManager != null)
			{
				Text = DeviceManager.Translate("Device_ChangeFirmware_Dlg.Title", this.Text);
				m_oTbInfo.Text = DeviceManager.Translate("Device_ChangeFirmware_Dlg.m_oTbInfo", m_oTbInfo.Text);
				m_oLblDeviceNetwork_AddressTitle.Text = DeviceManager.Translate("CommonTitle.Address", m_oLblDeviceNetwork_AddressTitle.Text);
				m_oLblDeviceNameTitle.Text = DeviceManager.Translate("CommonTitle.DeviceName", m_oLblDeviceNameTitle.Text);
				m_oLblCurrentFirmwareTitle.Text = DeviceManager.Translate("Device_ChangeFirmware_Dlg.m_oLblCurrentFirmwareTitle", m_oLblCurrentFirmwareTitle.Text);
				m_oLblNewFirmwareTitle.Text  = DeviceManager.Translate("Device_ChangeFirmware_Dlg.m_oLblNewFirmwareTitle", m_oLblNewFirmwareTitle.Text);
				m_oChBBackupCurrentFirmware.Text = DeviceManager.Translate("Device_ChangeFirmware_Dlg.m_oChBBackupCurrentFirmware",		m_oChBBackupCurrentFirmware.Text);
				m_oBtnBrowseFirmwareFile.Text = DeviceManager.Translate("Device_ChangeFirmware_Dlg.m_oBtnBrowseFirmwareFile", "öffnen..");
				m_oLblNewFirmware_Info.Text = DeviceManager.Translate("Device_ChangeFirmware_Dlg.m_oLblNewFirmware_Info",			m_oLblNewFirmware_Info.Text);
				m_oBtnNewFirmware_Info.Text = DeviceManager.Translate("Device_ChangeFirmware_Dlg.m_oBtnNewFirmware_Info", "anzeigen..");
				m_oMnuItemStartTransfer.Text = DeviceManager.Translate("Device_ChangeFirmware_Dlg.m_oMnuItemStartTransfer", m_oMnuItemStartTransfer.Text);
				m_oMnuItemStartConsole.Text = DeviceManager.Translate("Device_ChangeFirmware_Dlg.m_oMnuItemStartConsole", m_oMnuItemStartConsole.Text);
				m_oBtnOKClose.Text = DeviceManager.Translate("Device_ChangeFirmware_Dlg.m_oBtnOKClose", m_oBtnOKClose.Text);
				m_oBtnCancel.Text = DeviceManager.Translate("DialogTitle.Cancel", m_oBtnCancel.Text);
			}
		}

		
		#region Methods
		#region Page_Info Event Handler
		/// <summary>
		/// Both action buttons start disabled and are only enabled by UpdateData once a suitable
		/// firmware item is found for an online device.
		/// </summary>
		private void Device_ChangeFirmware_Dlg_Load(object sender, System.EventArgs e)
		{
			m_oBtnOKClose.Enabled = false;
			m_oBtnNewFirmware_Info.Enabled = false;
			
			long lUniqueID = 0;
			string strUniqueID = m_itfNetProp.DeviceUniqueID;
			// Only a unique ID of exactly 17 characters is converted, passing 6 to
			// Utils.FormatedHexToLong; any other length leaves lUniqueID at 0, which skips the
			// reset below and is handed to the connect worker as it is.
			if (strUniqueID.Length == 17)
				lUniqueID = Utils.FormatedHexToLong(strUniqueID, 6);

			m_oFirmwareList = new FirmwareList(lUniqueID, DeviceManager.Translation_Host);

			// When the preferences chain fails the getter returns "C:\\", a directory, so
			// FileInfo.Exists is false and no file is preloaded.
			String strFirmwarePath = MostRecentFirmwareFile;
			if (strFirmwarePath.Length > 0)
			{
				FileInfo fiFile = new FileInfo(strFirmwarePath);
				if (fiFile.Exists)
				{
					m_oFirmwareList.LoadFirmwareFile(strFirmwarePath, DeviceManager.Translation_Host);
					m_oTbNewFirmware.Text = strFirmwarePath;
				}
			}

			// assume that the device is in a correct state (a reboot was detected, needs to be reset)
			bool bSendReboot = false;
			DeviceManager_Communicator_TCPIP	oDeviceCommunicator = null;
			// The temporary communicator is only used to send the reset; if it cannot be created
			// or SendReset returns false, the user is asked below to restart the device by hand.
			if (lUniqueID != 0)
			{
				oDeviceCommunicator = DeviceManager.DeviceService_CreateConnection(m_itfNetProp);
                if (oDeviceCommunicator != null)
                    if (oDeviceCommunicator.SendReset(1, 3000))
                        bSendReboot = true;
            }
    
			if (bSendReboot == false)
				System.Windows.Forms.MessageBox.Show(DeviceManager.Translate("Device_ChangeFirmware_Dlg.RequestReboot", "Um diese Verbindung herzustellen, muss das Gerät neu gestartet werden.\r\nBestätigen Sie hierzu den Dialog mit 'OK' und führen danach einen Neustart des Gerät innerhalb 20sec. durch (Stromversorgung trennen und wieder verbinden)."), DeviceManager.Translate("DialogTitle.Info", "Hinweis"), System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Information);
    
			// When connecting fails, both the device link and the temporary communicator are
			// released before the error box and Close; execution still continues after Close, so
			// the lines below run as well.
			if (m_oFirmwareList.DeviceOnline == false)
			{
				if ((DoConnectDevice(lUniqueID) == false)) 
				{
					m_oFirmwareList.DisconnectDevice();
					if (oDeviceCommunicator != null)
						oDeviceCommunicator.DisConnect();
					System.Windows.Forms.MessageBox.Show(DeviceManager.Translate("Device_ChangeFirmware_Dlg.ConnectionFailed", "Die Verbindung konnte nicht hergestellt werden.\r\nZ.B. weil die maximale Verbindungswartezeit von 20 Sekunden überschritten wurde.\r\nVersuchen Sie es gegebenenfalls erneut."), DeviceManager.Translate("DialogTitle.Error", "Fehler"), System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error);
					Close();
				}
			}

			// Releases the reset connection on the normal path; the firmware list keeps its own
			// device connection.
			if (oDeviceCommunicator != null)
				oDeviceCommunicator.DisConnect();
			
			UpdateData();
		}

		/// <summary>
		/// Called after load, after each file change and after the backup checkbox toggles, so the
		/// labels and buttons always mirror the current FirmwareList and checkbox state.
		/// </summary>
		private void UpdateData()
		{
			m_oLblDeviceName.Text = "";
			m_oLblDeviceNetwork_Address.Text = "";
			m_oLblCurrentFirmware.Text = "";
			// The "no file" hint is the default and stays unless a compatible item is found for an
			// online device.
			m_oLblNewFirmware.Text = DeviceManager.Translate("Device_ChangeFirmware_Dlg.OpenFirmwareFile", "Keine Firmware-Datei geöffnet.\r\nBitte öffnen Sie eine entsprechende Datei.");
			if (m_oFirmwareList != null)
			{
				if (m_oFirmwareList.DeviceOnline)
				{
					m_oLblDeviceName.Text = m_oFirmwareList.ConnectedDevice_DeviceName;
					m_oLblDeviceNetwork_Address.Text = m_oFirmwareList.GetDisplayAddress();
					// Builds two lines, for example "Firmware <application name> V<version>" and
					// then "für Hardware Version <hardware version>" in German, with the prefixes
					// translated.
					string strCurrFirmwareInfo = DeviceManager.Translate("Device_ChangeFirmware_Dlg.CurrentFirmwareInfo1", "Firmware ")
						+ m_oFirmwareList.ConnectedDevice_ApplicationName + " V" +  m_oFirmwareList.ConnectedDevice_ApplicationVersion + "\r\n"
						+ DeviceManager.Translate("Device_ChangeFirmware_Dlg.CurrentFirmwareInfo2", "für Hardware Version ") + m_oFirmwareList.ConnectedDevice_HardwareVersion;
					m_oLblCurrentFirmware.Text = strCurrFirmwareInfo;
					// The item is chosen by the connected device's hardware version and the list's
					// ApplicationTypeID; the same call is repeated in the info and start handlers,
					// so all three pick the same item.
					int nSelected = m_oFirmwareList.GetMostSuitableFirmwareIndex(m_oFirmwareList.ConnectedDevice_HardwareVersion, m_oFirmwareList.ApplicationTypeID);
					// A negative index or one past the end counts as "no compatible firmware" and
					// goes to the else branch.
					if ((0 <= nSelected) && (nSelected < m_oFirmwareList.Count))
					{
						FirmwareItem oFirmwareItem = m_oFirmwareList[nSelected];
						if (oFirmwareItem != null)
						{
							if(DeviceManager != null)
							{
								// Only the exact language code "DE" gets the German short text;
								// every other language gets the English one.
								if(DeviceManager.Translation_Host.Language == "DE")
									m_oLblNewFirmware.Text = oFirmwareItem.ShortInfoText_DE;
								else
									m_oLblNewFirmware.Text = oFirmwareItem.ShortInfoText_EN;
							}
							else
								m_oLblNewFirmware.Text = oFirmwareItem.ShortInfoText_DE;
							m_oBtnOKClose.Enabled = true;
							m_oBtnNewFirmware_Info.Enabled = true;
						}
					}
					else
					{
						// With no compatible item, start is only allowed when the backup box is
						// checked, so that start then makes just the backup.
						m_oBtnNewFirmware_Info.Enabled = false;
						if (m_oChBBackupCurrentFirmware.Checked)
							m_oBtnOKClose.Enabled = true;
						else
							m_oBtnOKClose.Enabled = false;

						// No message is shown for an empty list (no file or a file that failed to
						// load); since UpdateData runs on every checkbox toggle, a loaded
						// incompatible file brings up one of these two messages each time the box
						// changes.
						if ((0 < m_oFirmwareList.Count) && (m_oChBBackupCurrentFirmware.Checked == false))
							System.Windows.Forms.MessageBox.Show(DeviceManager.Translate("Device_ChangeFirmware_Dlg.FirmwareNotCompatible", "Die Datei enthält keine zum Gerät kompatible Firmware, die übertragen werden kann."), DeviceManager.Translate("DialogTitle.Error", "Fehler"), System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error);
						else if ((0 < m_oFirmwareList.Count) && m_oChBBackupCurrentFirmware.Checked)
							System.Windows.Forms.MessageBox.Show(DeviceManager.Translate("Device_ChangeFirmware_Dlg.FirmwareNotCompatible_ButBackup", "Die Datei enthält keine zum Gerät kompatible Firmware, die übertragen werden kann.\r\n\r\nBei 'Starten' wird daher nur die Sicherungsdatei des Gerätes angelegt."), DeviceManager.Translate("DialogTitle.Info", "Hinweis"), System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Information);
					}
				}
			}
		}
		#endregion

		private void m_oMnuItemStartTransfer_Click(object sender, System.EventArgs e)
		{
		}

		private void m_oMnuItemStartConsole_Click(object sender, System.EventArgs e)
		{
		}

		/// <summary>
		/// Does nothing before Load has created the list; a cancelled file dialog leaves the
		/// current file and list unchanged.
		/// </summary>
		private void m_oBtnBrowseFirmwareFile_Click(object sender, System.EventArgs e)
		{
			if (m_oFirmwareList == null)
				return;

			System.Windows.Forms.OpenFileDialog oFileDialog = new System.Windows.Forms.OpenFileDialog();
			oFileDialog.DefaultExt = ".sbof";
			oFileDialog.AddExtension = true;
			oFileDialog.Filter = "Firmware (*.sbof)|*.sbof";
			oFileDialog.FilterIndex = 0;
			if (oFileDialog.ShowDialog() != System.Windows.Forms.DialogResult.OK)
				return;

			// A successful load updates the text box and stores the path as the most recent file;
			// a failed load empties the list and the box, so UpdateData falls back to the "no
			// file" hint.
			if (m_oFirmwareList.LoadFirmwareFile(oFileDialog.FileName, DeviceManager.Translation_Host))
			{
				m_oTbNewFirmware.Text = oFileDialog.FileName;
				MostRecentFirmwareFile = oFileDialog.FileName;
			}
			else
			{
				m_oFirmwareList.Clear();
				m_oTbNewFirmware.Text = "";
			}

			UpdateData();
		}

		/// <summary>
		/// Reloads whatever path was typed once the text box passes validation; a missing file, a
		/// failed load or any exception, such as the ArgumentException FileInfo raises for an empty
		/// path, clears the list and the box.
		/// </summary>
		private void m_oTbNewFirmware_Validated(object sender, System.EventArgs e)
		{
			bool bSucc = true;
			try
			{
				FileInfo fiTest = new FileInfo(m_oTbNewFirmware.Text);
				if (fiTest.Exists)
				{
					if (m_oFirmwareList.LoadFirmwareFile(fiTest.FullName, DeviceManager.Translation_Host))
					{
						m_oTbNewFirmware.Text = fiTest.FullName;
						MostRecentFirmwareFile = fiTest.FullName;
					}
					else
						bSucc = false;
				}
				else
					bSucc = false;
			}
			catch
			{
				bSucc = false;
			}
			if (bSucc == false)
			{
				m_oFirmwareList.Clear();
				m_oTbNewFirmware.Text = "";
			}

			UpdateData();
		}

		/// <summary>
		/// Only acts for an online device and a valid index, and shows the long description of the
		/// chosen item in the German or English form, by the same language rule as UpdateData.
		/// </summary>
		private void m_oBtnNewFirmware_Info_Click(object sender, System.EventArgs e)
		{
			if ((m_oFirmwareList == null) || (m_oFirmwareList.DeviceOnline == false))
				return;

			int nSelected = m_oFirmwareList.GetMostSuitableFirmwareIndex(m_oFirmwareList.ConnectedDevice_HardwareVersion, 
				m_oFirmwareList.ApplicationTypeID);
			if ((0 <= nSelected) && (nSelected < m_oFirmwareList.Count))
			{
				FirmwareItem oFirmwareItem = m_oFirmwareList[nSelected];
				if (oFirmwareItem != null)
				{
					if(DeviceManager != null)
					{
						if(DeviceManager.Translation_Host.Language == "DE")
							System.Windows.Forms.MessageBox.Show(oFirmwareItem.LongInfoText_DE, DeviceManager.Translate("DialogTitle.Info", "Hinweis"), System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Warning);
						else
							System.Windows.Forms.MessageBox.Show(oFirmwareItem.LongInfoText_EN, DeviceManager.Translate("DialogTitle.Info", "Hinweis"), System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Warning);
					}
					else
						System.Windows.Forms.MessageBox.Show(oFirmwareItem.LongInfoText_DE, DeviceManager.Translate("DialogTitle.Info", "Hinweis"), System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Warning);
				}
			}
		}

		/// <summary>
		/// Reads and writes the path through the plug-in preferences; any exception along that
		/// chain is written to Trace, so the getter then returns "C:\\" and the setter drops the
		/// value.
		/// </summary>
		public string MostRecentFirmwareFile
		{
			get
			{
				string result = "C:\\";
				try
				{
					result = DeviceManager.MultiSequenz.PlugInModule.Preferences.MostRecentFirmwareFile;
				}
				catch(Exception eX)
				{
					Trace.WriteLine("MostRecentFirmwareFile: " + eX.Message);
				}
				return result;
			}
			set
			{
				try
				{
					DeviceManager.MultiSequenz.PlugInModule.Preferences.MostRecentFirmwareFile = value;
				}
				catch(Exception eX)
				{
					Trace.WriteLine("MostRecentFirmwareFile: " + eX.Message);
				}
			}
		}

		/// <summary>
		/// Only runs when the firmware list reports state OK, meaning a connected device.
		/// </summary>
		private void m_oBtnOKClose_Click(object sender, System.EventArgs e)
		{
			if (m_oFirmwareList == null)
				return;
			if (m_oFirmwareList.State != EShell.eState.OK)
				return;

			if (m_oChBBackupCurrentFirmware.Checked)
			{
				// define pathname
				System.Windows.Forms.SaveFileDialog oFileDialog = new System.Windows.Forms.SaveFileDialog();
				oFileDialog.DefaultExt = ".sbof";
				oFileDialog.AddExtension = true;
				oFileDialog.Filter = "Firmware (*.sbof)|*.sbof";
				oFileDialog.FilterIndex = 0;
				// InitialDirectory --> MostRecentFirmwareFile
				string strMRFirmwareFile = MostRecentFirmwareFile;
				// An empty stored path is replaced by "C:\\" before its directory is taken.
				if (strMRFirmwareFile.Length == 0)
					strMRFirmwareFile = "C:\\";
				FileInfo fiDir = new FileInfo(strMRFirmwareFile);
				// The save dialog opens in the folder of the last used file; for example
				// "D:\\fw\\a.sbof" gives "D:\\fw".
				oFileDialog.InitialDirectory = fiDir.DirectoryName;

				if (oFileDialog.ShowDialog() != System.Windows.Forms.DialogResult.OK)
					return;

				// create backup
				string strBackupPathName = oFileDialog.FileName;
				// If the backup fails no message is shown and the transfer below still goes ahead;
				// if it succeeds, choosing Cancel in the confirmation returns with the dialog
				// still open.
				if (DoCreateDeviceBackup(strBackupPathName))
				{
					MostRecentFirmwareFile = strBackupPathName;
					if (System.Windows.Forms.DialogResult.OK != System.Windows.Forms.MessageBox.Show(DeviceManager.Translate("Device_ChangeFirmware_Dlg.FirmwareBackup_Succ1", "Das Erstellen der Geräte-Sicherungsdatei war erfolgreich.\r\nAls nächster Schritt wird die neue Firmware zum Gerät übertragen."), DeviceManager.Translate("DialogTitle.Info", "Hinweis"), System.Windows.Forms.MessageBoxButtons.OKCancel, System.Windows.Forms.MessageBoxIcon.Information))
						return;
				}
			}

			// begin new firmware transfer
			int nSelected = m_oFirmwareList.GetMostSuitableFirmwareIndex(m_oFirmwareList.ConnectedDevice_HardwareVersion, m_oFirmwareList.ApplicationTypeID);
			// In the backup-only case no index is found, so the device is just disconnected before
			// the dialog closes.
			if ((0 <= nSelected) && (nSelected < m_oFirmwareList.Count))
			{
				if (DoFirmwareDownload(nSelected))
				{
					m_oFirmwareList.DisconnectDevice();
					System.Windows.Forms.MessageBox.Show(DeviceManager.Translate("Device_ChangeFirmware_Dlg.FirmwareDownload_Succ1", "Die Übertragung der Firmware war erfolgreich.\r\nDas Gerät führt nun einen Neustart durch, um die Firmware zu übernehmen.\r\nSobald die LED 'A' am Gerät wieder Grün leuchtet drücken Sie hier den OK Knopf."), DeviceManager.Translate("DialogTitle.Info", "Hinweis"), System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Information);
				}
				else
				{
					m_oFirmwareList.DisconnectDevice();
					System.Windows.Forms.MessageBox.Show(DeviceManager.Translate("Device_ChangeFirmware_Dlg.FirmwareDownload_Err1", "Bei der Übertragung der Firmware trat ein Fehler auf.\r\nPrüfen Sie die Verbindung zum Gerät und versuchen Sie es gegebenenfalls noch einmal.\r\n\r\nFalls die Übertragung auch weiterhin nicht erfolgreich ist bzw.\r\ndas Gerät nicht funktionsfähig ist,\r\nso setzen Sie sich mit dem Zallevia Service in Verbindung."), DeviceManager.Translate("DialogTitle.Error", "Fehler"), System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error);
				}
			}
			else
				m_oFirmwareList.DisconnectDevice();
			
			// Every path that gets this far closes the dialog, whether the transfer succeeded or
			// not.
			Close();
		}

		/// <summary>
		/// Runs the chosen item's Download on a worker thread under a progress window that cannot
		/// be aborted; only a boxed bool true counts as success, and every path past the two guards
		/// disconnects the device.
		/// </summary>
		private bool DoFirmwareDownload(int iSelected)
		{
			if (m_oFirmwareList == null)
				return false;
			if (m_oFirmwareList.State != EShell.eState.OK)
				return false;
		
			if ((0 <= iSelected) && (iSelected < m_oFirmwareList.Count))
			{
				FirmwareItem oFirmwareItem = m_oFirmwareList[iSelected];
				if (oFirmwareItem != null)
				{
					ProgressWindow pwDlg = new ProgressWindow(null, DeviceManager.Translation_Host);
					pwDlg.Text = DeviceManager.Translate("Device_ChangeFirmware_Dlg.FirmwareDownload", "Übertragen der Firmware");
					pwDlg.AllowAbort = false;
					pwDlg.ProcessData = null;
					pwDlg.StartThread_DoWork(new DelegateProgressWindowThread(oFirmwareItem.Download), ThreadPriority.Normal, "oFirmware.Download");
					// analyse result
					if (pwDlg.ProcessResult is bool)
					{
						if ((bool)(pwDlg.ProcessResult) == true)
						{
							m_oFirmwareList.DisconnectDevice();
							return true;
						}
					}
				}
			}
			m_oFirmwareList.DisconnectDevice();
			return false;
		}

		/// <summary>
		/// Runs CreateDeviceBackup_Worker under a progress window; success means the worker
		/// returned a FirmwareItem, which is wrapped in a new FirmwareList with ID 0 and written to
		/// the chosen path.
		/// </summary>
		private bool DoCreateDeviceBackup(string strBackupPathName)
		{
			if (m_oFirmwareList == null)
				return false;
			if (m_oFirmwareList.State != EShell.eState.OK)
				return false;
		
			ProgressWindow pwDlg = new ProgressWindow(null, DeviceManager.Translation_Host);
			pwDlg.Text = DeviceManager.Translate("Device_ChangeFirmware_Dlg.FirmwareBackup", "Sicherungsdatei erstellen");
			pwDlg.AllowAbort = false;
			pwDlg.ProcessData = null;
			pwDlg.StartThread_DoWork(new DelegateProgressWindowThread(m_oFirmwareList.CreateDeviceBackup_Worker), ThreadPriority.Normal, "m_oFirmwareList.CreateDeviceBackup_Worker");
			// analyse result
			FirmwareItem oFirmwareItem = pwDlg.ProcessResult as FirmwareItem;
			if (oFirmwareItem != null)
			{
				// The result of SaveFirmwareFile is not checked, so true is returned once the save
				// call has been made.
				FirmwareList oFirmwareList = new FirmwareList(0, DeviceManager.Translation_Host);
				oFirmwareList.Add(oFirmwareItem);
				oFirmwareList.SaveFirmwareFile(strBackupPathName);
				return true;
			}
			return false;
		}

		/// <summary>
		/// An already connected list (state OK) returns true at once without starting a worker.
		/// </summary>
		private bool DoConnectDevice(long lUniqueID)
		{
			if (m_oFirmwareList == null)
				return false;
			if (m_oFirmwareList.State == EShell.eState.OK)
				return true;
		
			ProgressWindow pwDlg = new ProgressWindow(null, DeviceManager.Translation_Host);
			pwDlg.Text = DeviceManager.Translate("Device_ChangeFirmware_Dlg.ConnectDevice", "Verbindung herstellen");
			pwDlg.AllowAbort = false;
			// The numeric unique ID is passed to ConnectDevice_Worker as a boxed long through
			// ProcessData; as with the download, only a boxed bool true result means connected.
			pwDlg.ProcessData = lUniqueID;
			pwDlg.StartThread_DoWork(new DelegateProgressWindowThread(m_oFirmwareList.ConnectDevice_Worker), ThreadPriority.Normal, "m_oFirmwareList.ConnectDevice_Worker");
			// analyse result
			if (pwDlg.ProcessResult is bool)
			{
				if ((bool)(pwDlg.ProcessResult) == true)
					return true;
			}
			return false;
		}
		#endregion

		/// <summary>
		/// Also reached by Escape, since this button is the form's CancelButton; the device is
		/// disconnected first, and the user is told to wait until the device has restarted before
		/// confirming.
		/// </summary>
		private void m_oBtnCancel_Click(object sender, System.EventArgs e)
		{
			if (m_oFirmwareList != null)
				m_oFirmwareList.DisconnectDevice();
			System.Windows.Forms.MessageBox.Show(DeviceManager.Translate("Device_ChangeFirmware_Dlg.FirmwareDownload_Abort", "Das Gerät führt nun einen Neustart durch.\r\nSobald die LED 'A' am Gerät wieder Grün leuchtet drücken Sie hier den OK Knopf."), DeviceManager.Translate("DialogTitle.Info", "Hinweis"), System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Information);
			Close();
		}

		/// <summary>
		/// Re-evaluates the start button and the compatibility message, because the backup option
		/// alone is enough to enable start.
		/// </summary>
		private void m_oChBBackupCurrentFirmware_CheckedChanged(object sender, System.EventArgs e)
		{
			UpdateData();
		}
	}
}
