using System;
using System.Resources;
using System.Windows.Forms;

namespace Zallevia.FCT.PlugInImplementation.SBOX_M.Base
{
	/// <summary>
	/// Summary description for DeviceManager_Dlg.
	/// </summary>
	public class DeviceManager_Dlg : System.Windows.Forms.Form
	{
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components;

		private System.Windows.Forms.ToolBar m_oToolBar;
		private Zallevia.FCT.PlugInImplementation.SBOX_M.Base.ToolBarButton_Named m_oBtnChangePassword;
		private Zallevia.FCT.PlugInImplementation.SBOX_M.Base.ToolBarButton_Named m_oBtnChangeNetwork;
		private Zallevia.FCT.PlugInImplementation.SBOX_M.Base.ToolBarButton_Named m_oBtnChangeFirmware;
		private Zallevia.FCT.PlugInImplementation.SBOX_M.Base.ToolBarButton_Named m_oBtnFindAddDevice;
		private Zallevia.FCT.PlugInImplementation.SBOX_M.Base.ToolBarButton_Named m_oBtnAddDeviceManually;
		private Zallevia.FCT.PlugInImplementation.SBOX_M.Base.ToolBarButton_Named m_oBtnFindAddDeviceProperties;
		private Zallevia.FCT.PlugInImplementation.SBOX_M.Base.ToolBarButton_Named m_oBtnSeparator1;
		private Zallevia.FCT.PlugInImplementation.SBOX_M.Base.ToolBarButton_Named m_oBtnSeparator2;
		private System.Windows.Forms.Label m_oLblInfo;
		private System.Windows.Forms.CheckBox m_oCBDisplayAll;
		private System.Windows.Forms.ColumnHeader m_oColStatus;
		private System.Windows.Forms.ColumnHeader m_oColApplicationVersion;
		private System.Windows.Forms.ColumnHeader m_oColApplicationTypeName;
		private System.Windows.Forms.ColumnHeader m_oColNetworkName;
		private System.Windows.Forms.ColumnHeader m_oColDeviceName;
		private System.Windows.Forms.ColumnHeader m_oColIP_Address;
		private System.Windows.Forms.Button m_oBtnOKClose;
		private System.Windows.Forms.ListView m_oLstVNetworkList;
		private System.Windows.Forms.ImageList m_oImgListToolbar;
		private System.Windows.Forms.Panel m_oPnlNetworkList;
		private System.Windows.Forms.Panel m_oPnlButtons;

		private DeviceManager m_oDeviceManager = null;
		protected bool m_bUpdateLstb_InProgress = false;
		private Device_NetworkPropertyList m_oNetworkPropertyList;

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(DeviceManager_Dlg));
			this.m_oLblInfo = new System.Windows.Forms.Label();
			this.m_oToolBar = new System.Windows.Forms.ToolBar();
			this.m_oBtnFindAddDevice = new Zallevia.FCT.PlugInImplementation.SBOX_M.Base.ToolBarButton_Named();
			this.m_oBtnFindAddDeviceProperties = new Zallevia.FCT.PlugInImplementation.SBOX_M.Base.ToolBarButton_Named();
			this.m_oBtnSeparator1 = new Zallevia.FCT.PlugInImplementation.SBOX_M.Base.ToolBarButton_Named();
			this.m_oBtnAddDeviceManually = new Zallevia.FCT.PlugInImplementation.SBOX_M.Base.ToolBarButton_Named();
			this.m_oBtnSeparator2 = new Zallevia.FCT.PlugInImplementation.SBOX_M.Base.ToolBarButton_Named();
			this.m_oBtnChangePassword = new Zallevia.FCT.PlugInImplementation.SBOX_M.Base.ToolBarButton_Named();
			this.m_oBtnChangeNetwork = new Zallevia.FCT.PlugInImplementation.SBOX_M.Base.ToolBarButton_Named();
			this.m_oBtnChangeFirmware = new Zallevia.FCT.PlugInImplementation.SBOX_M.Base.ToolBarButton_Named();
			this.m_oImgListToolbar = new System.Windows.Forms.ImageList(this.components);
			this.m_oBtnOKClose = new System.Windows.Forms.Button();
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
			this.m_oLblInfo.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this.m_oLblInfo.Dock = System.Windows.Forms.DockStyle.Top;
			this.m_oLblInfo.ImageAlign = System.Drawing.ContentAlignment.TopLeft;
			this.m_oLblInfo.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			this.m_oLblInfo.Location = new System.Drawing.Point(0, 0);
			this.m_oLblInfo.Name = "m_oLblInfo";
			this.m_oLblInfo.Size = new System.Drawing.Size(808, 51);
			this.m_oLblInfo.TabIndex = 0;
			this.m_oLblInfo.Text = "Im Gerätemanager können Sie Netzwerk- und Firmware nahe Eigenschaften des ausgewä" +
				"hlten Gerätes ändern. Beachten Sie, dass Ihre Änderungen unter Umständen weitre" +
				"ichende Auswirkungen haben.";
			this.m_oLblInfo.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// m_oToolBar
			// 
			this.m_oToolBar.Appearance = System.Windows.Forms.ToolBarAppearance.Flat;
			this.m_oToolBar.Buttons.AddRange(new System.Windows.Forms.ToolBarButton[] {
			this.m_oBtnFindAddDevice,
			this.m_oBtnFindAddDeviceProperties,
			this.m_oBtnSeparator1,
			this.m_oBtnAddDeviceManually,
			this.m_oBtnSeparator2,
			this.m_oBtnChangePassword,
			this.m_oBtnChangeNetwork,
			this.m_oBtnChangeFirmware});
			this.m_oToolBar.ButtonSize = new System.Drawing.Size(100, 45);
			this.m_oToolBar.Divider = false;
			this.m_oToolBar.DropDownArrows = true;
			this.m_oToolBar.ImageList = this.m_oImgListToolbar;
			this.m_oToolBar.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			this.m_oToolBar.Location = new System.Drawing.Point(0, 51);
			this.m_oToolBar.Name = "m_oToolBar";
			this.m_oToolBar.ShowToolTips = true;
			this.m_oToolBar.Size = new System.Drawing.Size(808, 49);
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
			// m_oBtnSeparator1
			// 
			this.m_oBtnSeparator1.Name = "";
			this.m_oBtnSeparator1.Style = System.Windows.Forms.ToolBarButtonStyle.Separator;
			// 
			// m_oBtnAddDeviceManually
			// 
			this.m_oBtnAddDeviceManually.ImageIndex = 1;
			this.m_oBtnAddDeviceManually.Name = "";
			this.m_oBtnAddDeviceManually.Text = "Manuell";
			// 
			// m_oBtnSeparator2
			// 
			this.m_oBtnSeparator2.Name = "";
			this.m_oBtnSeparator2.Style = System.Windows.Forms.ToolBarButtonStyle.Separator;
			// 
			// m_oBtnChangePassword
			// 
			this.m_oBtnChangePassword.ImageIndex = 3;
			this.m_oBtnChangePassword.Name = "";
			this.m_oBtnChangePassword.Text = "Passwort";
			// 
			// m_oBtnChangeNetwork
			// 
			this.m_oBtnChangeNetwork.ImageIndex = 4;
			this.m_oBtnChangeNetwork.Name = "";
			this.m_oBtnChangeNetwork.Text = "Netzwerk";
			// 
			// m_oBtnChangeFirmware
			// 
			this.m_oBtnChangeFirmware.ImageIndex = 5;
			this.m_oBtnChangeFirmware.Name = "";
			this.m_oBtnChangeFirmware.Text = "Firmware";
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
			this.m_oBtnOKClose.Location = new System.Drawing.Point(688, 8);
			this.m_oBtnOKClose.Name = "m_oBtnOKClose";
			this.m_oBtnOKClose.Size = new System.Drawing.Size(104, 24);
			this.m_oBtnOKClose.TabIndex = 0;
			this.m_oBtnOKClose.Text = "OK";
			// 
			// m_oPnlButtons
			// 
			this.m_oPnlButtons.Controls.Add(this.m_oBtnOKClose);
			this.m_oPnlButtons.Dock = System.Windows.Forms.DockStyle.Bottom;
			this.m_oPnlButtons.Location = new System.Drawing.Point(0, 421);
			this.m_oPnlButtons.Name = "m_oPnlButtons";
			this.m_oPnlButtons.Size = new System.Drawing.Size(808, 40);
			this.m_oPnlButtons.TabIndex = 3;
			// 
			// m_oLstVNetworkList
			// 
			this.m_oLstVNetworkList.AllowColumnReorder = true;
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
			this.m_oLstVNetworkList.MultiSelect = false;
			this.m_oLstVNetworkList.Name = "m_oLstVNetworkList";
			this.m_oLstVNetworkList.Size = new System.Drawing.Size(808, 289);
			this.m_oLstVNetworkList.TabIndex = 1;
			this.m_oLstVNetworkList.View = System.Windows.Forms.View.Details;
			this.m_oLstVNetworkList.SelectedIndexChanged += new System.EventHandler(this.m_oLstVNetworkList_SelectedIndexChanged);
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
			this.m_oPnlNetworkList.Location = new System.Drawing.Point(0, 100);
			this.m_oPnlNetworkList.Name = "m_oPnlNetworkList";
			this.m_oPnlNetworkList.Size = new System.Drawing.Size(808, 321);
			this.m_oPnlNetworkList.TabIndex = 2;
			// 
			// m_oCBDisplayAll
			// 
			this.m_oCBDisplayAll.Dock = System.Windows.Forms.DockStyle.Top;
			this.m_oCBDisplayAll.Location = new System.Drawing.Point(0, 0);
			this.m_oCBDisplayAll.Name = "m_oCBDisplayAll";
			this.m_oCBDisplayAll.Size = new System.Drawing.Size(808, 32);
			this.m_oCBDisplayAll.TabIndex = 0;
			this.m_oCBDisplayAll.Text = "Alle Geräte anzeigen (auch solche zu denen eine Verbindung besteht)";
			this.m_oCBDisplayAll.CheckedChanged += new System.EventHandler(this.m_oCBDisplayAll_CheckedChanged);
			// 
			// DeviceManager_Dlg
			// 
			this.AcceptButton = this.m_oBtnOKClose;
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(808, 461);
			this.Controls.Add(this.m_oPnlNetworkList);
			this.Controls.Add(this.m_oToolBar);
			this.Controls.Add(this.m_oLblInfo);
			this.Controls.Add(this.m_oPnlButtons);
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.Name = "DeviceManager_Dlg";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "Gerätemanager";
			this.Load += new System.EventHandler(this.DeviceManager_Dlg_Load);
			this.m_oPnlButtons.ResumeLayout(false);
			this.m_oPnlNetworkList.ResumeLayout(false);
			this.ResumeLayout(false);
		}

		#region Clean up

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if( components != null ) components.Dispose();
			}

			base.Dispose( disposing );
		}

		#endregion

		#region Properties

		private DeviceManager DeviceManager
		{
			get { return m_oDeviceManager; }
		}



		public Zallevia.FCT.PlugInImplementation.SBOX_M.Base.Interfaces.IDevicePlugInModule_SBOX_M PlugInModule
		{
			get
			{
				if (this.DeviceManager == null) return null;
				return this.DeviceManager.PlugInModule;
			}
		}
		#endregion

		#region translatable Strings

		protected void Translate()
		{
			if (PlugInModule != null) 
			{
				this.Text = PlugInModule.Translate ("DeviceManager_Dlg.Title","Gerätemanager");
				m_oBtnFindAddDevice.Text = PlugInModule.Translate ("DeviceManager_Dlg.m_oBtnFindAddDevice","Suchen");
				m_oBtnAddDeviceManually.Text = PlugInModule.Translate ("DeviceManager_Dlg.m_oBtnAddDeviceManually","Manuell");
				m_oBtnFindAddDeviceProperties.Text = PlugInModule.Translate ("DeviceManager_Dlg.m_oBtnFindAddDeviceProperties","Einstellungen");
				m_oLblInfo.Text = PlugInModule.Translate ("DeviceManager_Dlg.m_oLblInfo","Im Gerätemanager können Sie Netzwerk- und Firmware nahe Eigenschaften des ausgewählten Gerätes ändern. Beachten Sie, dass Ihre Änderungen unter Umständen weitreichende Auswirkungen haben.");
				m_oBtnChangePassword.Text = PlugInModule.Translate ("DeviceManager_Dlg.m_oBtnChangePassword","Passwort");
				m_oBtnChangeNetwork.Text = PlugInModule.Translate ("DeviceManager_Dlg.m_oBtnChangeNetwork","Netzwerk");
				m_oBtnChangeFirmware.Text = PlugInModule.Translate ("DeviceManager_Dlg.m_oBtnChangeFirmware","Firmware");
				m_oCBDisplayAll.Text = PlugInModule.Translate ("DeviceManager_Dlg.m_oCBDisplayAll","Alle Geräte anzeigen (auch die, die bereits im Kamera-Netzwerk sind oder zu denen eine Verbindung besteht)");
				m_oColStatus.Text = PlugInModule.Translate ("CommonTitle.Status","Status");
				m_oColApplicationTypeName.Text = PlugInModule.Translate ("CommonTitle.ApplicationTypeName","Bezeichnung");
				m_oColApplicationVersion.Text = PlugInModule.Translate ("CommonTitle.ApplicationVersion","Firmware");
				m_oColNetworkName.Text = PlugInModule.Translate ("CommonTitle.NetworkName","Zugehörig zu Kamera-Netzwerk");
				m_oColDeviceName.Text = PlugInModule.Translate ("CommonTitle.DeviceName","Gerätename");
				m_oColIP_Address.Text = PlugInModule.Translate ("CommonTitle.Address","Netzwerkadresse");
				m_oBtnOKClose.Text = PlugInModule.Translate ("DialogTitle.OK","OK");

			}

		}
		#endregion

		#region Public Method

		public DeviceManager_Dlg (DeviceManager oDeviceManager)
		{
			if (oDeviceManager == null) throw new ArgumentNullException("DeviceManager oDeviceManager", "DeviceManager_Dlg(): Contructor was called with null reference"); 
			m_oDeviceManager = oDeviceManager;
			m_oNetworkPropertyList = new Device_NetworkPropertyList();
			InitializeComponent();
			this.m_oBtnChangePassword.Name = "m_oBtnChangePassword";
			this.m_oBtnChangeNetwork.Name = "m_oBtnChangeNetwork";
			this.m_oBtnChangeFirmware.Name = "m_oBtnChangeFirmware";
			this.m_oBtnFindAddDevice.Name = "m_oBtnFindAddDevice";
			this.m_oBtnAddDeviceManually.Name = "m_oBtnAddDeviceManually";
			this.m_oBtnFindAddDeviceProperties.Name = "m_oBtnFindAddDeviceProperties";
			this.m_oBtnSeparator1.Name = "m_oBtnSeparator1";
			this.m_oBtnSeparator2.Name = "m_oBtnSeparator2";


			m_oDeviceManager.AddHelpSupport(this);
			Translate();
			UpdateControls(true);
		}
		#endregion

		#region Private methods

		private void DeviceManager_Dlg_Load(object sender, System.EventArgs e)
		{
			FindAdd ();
		}

		private void FindAdd()
		{
			Cursor oCursorSave = Cursor.Current;
			Cursor.Current = Cursors.WaitCursor;
			try 
			{
				Device_NetworkPropertyList oNetworkPropertyListTmp = new Device_NetworkPropertyList ();

				this.DeviceManager.DeviceFind (oNetworkPropertyListTmp);

				m_oNetworkPropertyList.Clear();
				foreach (Zallevia.FCT.PlugInImplementation.SBOX_M.Interfaces.IDevice_NetworkProperties oDevice_NetworkPropertiesTmp in oNetworkPropertyListTmp)
				{
					if (!m_oNetworkPropertyList.Contains(oDevice_NetworkPropertiesTmp))
					{
						m_oNetworkPropertyList.Add(oDevice_NetworkPropertiesTmp);
					}


				}
			}
			catch (Exception expError) 
			{
				MessageBox.Show (this.PlugInModule.Translate ("DeviceManager_Dlg.FindAddErr1", 
					"Fehler bei Gerätesuche")  + expError.Message, this.PlugInModule.Translate ("DialogTitle.Error", 
					"Fehler"), MessageBoxButtons.OK, MessageBoxIcon.Error);
			}

			finally
			{
				Cursor.Current = oCursorSave;
			}

			UpdateControls(true);
		}


		private void m_oToolBar_ButtonClick(object sender, ToolBarButtonClickEventArgs e)
		{
			//< find & add toolbar-button >
			if(e.Button == this.m_oBtnFindAddDevice)
			{
				FindAdd();
				UpdateLstbDeviceList();
			}
			//< change properties toolbar-button >
			else if(e.Button == this.m_oBtnFindAddDeviceProperties)
			{
				if (DeviceManager.NetworkDiscovery_ChangeProperties())
				{
					FindAdd();
					UpdateLstbDeviceList();
				}
			}
			//< add manually toolbar-button >
			else if(e.Button == m_oBtnAddDeviceManually)
			{
				Device_NetworkProperties oDevice_NetworkProperties = new Device_NetworkProperties();
				oDevice_NetworkProperties.SetDeviceName("SBO..-M " + (this.DeviceManager.Count + this.m_oLstVNetworkList.Items.Count +1).ToString()); 
					Device_NetworkProperty_Dlg oDeviceNetworkPropertyDlg = new Device_NetworkProperty_Dlg(DeviceManager,oDevice_NetworkProperties);
					if(DialogResult.OK == oDeviceNetworkPropertyDlg.ShowDialog())
					{
						if (!this.m_oNetworkPropertyList.Contains(oDeviceNetworkPropertyDlg.m_oDevice_NetworkProperties))
						{
							if (DeviceManager.DeviceService_PingForDevice(oDeviceNetworkPropertyDlg.m_oDevice_NetworkProperties))
							{
								m_oNetworkPropertyList.Add(oDeviceNetworkPropertyDlg.m_oDevice_NetworkProperties);
							}
						}
						else
						{
							MessageBox.Show(this.PlugInModule.Translate("DeviceManager_Dlg.DeviceInUseErr1", "Gerät ist bereits in der Liste enthalten\noder ist belegt"),
								this.PlugInModule.Translate("DialogTitle.Error", "Fehler"), MessageBoxButtons.OK, MessageBoxIcon.Error);
						}
					}

					UpdateLstbDeviceList();
				}
			//< change password toolbar-button >
			else if(e.Button == m_oBtnChangePassword)
			{
				Zallevia.FCT.PlugInImplementation.SBOX_M.Interfaces.IDevice_NetworkProperties oDevice_NetworkProperties = null;

				oDevice_NetworkProperties = null;
				if (this.m_oLstVNetworkList.SelectedItems != null && this.m_oLstVNetworkList.SelectedItems.Count > 0)
				{
					ListViewItem oListViewItemSelected = this.m_oLstVNetworkList.SelectedItems[0];
					if (oListViewItemSelected != null && oListViewItemSelected.Tag != null && 
						oListViewItemSelected.Tag is Zallevia.FCT.PlugInImplementation.SBOX_M.Interfaces.IDevice_NetworkProperties)
					{
						oDevice_NetworkProperties = (Zallevia.FCT.PlugInImplementation.SBOX_M.Interfaces.IDevice_NetworkProperties)oListViewItemSelected.Tag;
						if (!oDevice_NetworkProperties.IsDeviceConnectable())
						{
							MessageBox.Show(this.PlugInModule.Translate("DeviceManager_Dlg.DeviceInUseErr1", "Dieses Gerät ist bereits belegt. Dieser Vorgang kann nur mit Geräten gemacht werden, die noch nicht belegt sind"),
								this.PlugInModule.Translate("DialogTitle.Error", "Fehler"), MessageBoxButtons.OK, MessageBoxIcon.Error);
							return;
						}
					}
					
					try
					{
						if (DeviceManager.DeviceService_ChangePassword(oDevice_NetworkProperties))
						{
							MessageBox.Show(this.PlugInModule.Translate("DeviceManager_Dlg.PasswdOK", "Das Passwort wurde erfolgreich geändert."),
								this.PlugInModule.Translate("DialogTitle.Info", "Hinweis"), MessageBoxButtons.OK, MessageBoxIcon.Information);
						}
						else
						{
							MessageBox.Show(this.PlugInModule.Translate("DeviceManager_Dlg.PasswdErr1", "Das Passwort wurde nicht geändert."),
								this.PlugInModule.Translate("DialogTitle.Error", "Fehler"), MessageBoxButtons.OK, MessageBoxIcon.Error);
						}
					}
					catch(Exception expError)
					{
						string strMessage = this.PlugInModule.Translate("DeviceManager_Dlg.PasswdErr1", "Das Passwort wurde nicht geändert.");
						strMessage += "\r\n";
						if (expError is Zallevia.FCT.PlugInImplementation.SBOX_M.Interfaces.SecurityException)
						{
							System.Diagnostics.Trace.Write("DeviceService_ChangePassword ungültiges Passwort" + expError.Message);
							strMessage += "  - " + oDevice_NetworkProperties.GetDisplayName() + ": " + this.PlugInModule.Translate("Device_ChangePassword_Dlg.PwdErr5", "Das alte Passwort wurde nicht akzeptiert.");
						}
						else
						{
							strMessage += "  - " + oDevice_NetworkProperties.GetDisplayName() + ":" + this.PlugInModule.Translate("DeviceManager.ConnectErr2", " konnte nicht verbunden werden");
						}
						MessageBox.Show(strMessage,
							this.PlugInModule.Translate("DialogTitle.Error", "Fehler"), MessageBoxButtons.OK, MessageBoxIcon.Error);
					}
				}
			}
			//< change network settings toolbar-button >
			else if(e.Button == m_oBtnChangeNetwork)
			{
				Zallevia.FCT.PlugInImplementation.SBOX_M.Interfaces.IDevice_NetworkProperties oDevice_NetworkProperties = null;

				oDevice_NetworkProperties = null;
				if (this.m_oLstVNetworkList.SelectedItems != null && this.m_oLstVNetworkList.SelectedItems.Count > 0)
				{
					ListViewItem oListViewItemSelected = this.m_oLstVNetworkList.SelectedItems[0];
					if (oListViewItemSelected != null && oListViewItemSelected.Tag != null && 
						oListViewItemSelected.Tag is Zallevia.FCT.PlugInImplementation.SBOX_M.Interfaces.IDevice_NetworkProperties)
					{
						oDevice_NetworkProperties = (Zallevia.FCT.PlugInImplementation.SBOX_M.Interfaces.IDevice_NetworkProperties)oListViewItemSelected.Tag;
						if (!oDevice_NetworkProperties.IsDeviceConnectable())
						{
							MessageBox.Show(this.PlugInModule.Translate("DeviceManager_Dlg.DeviceInUseErr1", "Dieses Gerät ist bereits belegt. Dieser Vorgang kann nur mit Geräten gemacht werden, die noch nicht belegt sind"),
								this.PlugInModule.Translate("DialogTitle.Error", "Fehler"), MessageBoxButtons.OK, MessageBoxIcon.Error);
							return;
						}
					}

					try
					{
						if (DeviceManager.DeviceService_ChangeNetworkSettings(oDevice_NetworkProperties))
						{
						}
					}
					catch(Exception)
					{
						MessageBox.Show(this.PlugInModule.Translate("DeviceManager_Dlg.ChangeNetworkErr1", "Die Netzwerkeinstellungen konnten nicht geändert werden"),
							this.PlugInModule.Translate("DialogTitle.Error", "Fehler"), MessageBoxButtons.OK, MessageBoxIcon.Error);
					}
				}


				FindAdd();
				UpdateLstbDeviceList();
			}
			//< change firmware toolbar-button >
			else if(e.Button == m_oBtnChangeFirmware)
			{
				Zallevia.FCT.PlugInImplementation.SBOX_M.Interfaces.IDevice_NetworkProperties oDevice_NetworkProperties = null;

				oDevice_NetworkProperties = null;
				if (this.m_oLstVNetworkList.SelectedItems != null && this.m_oLstVNetworkList.SelectedItems.Count > 0)
				{
					ListViewItem oListViewItemSelected = this.m_oLstVNetworkList.SelectedItems[0];
					if (oListViewItemSelected != null && oListViewItemSelected.Tag != null && 
						oListViewItemSelected.Tag is Zallevia.FCT.PlugInImplementation.SBOX_M.Interfaces.IDevice_NetworkProperties)
					{
						oDevice_NetworkProperties = (Zallevia.FCT.PlugInImplementation.SBOX_M.Interfaces.IDevice_NetworkProperties)oListViewItemSelected.Tag;
						if (!oDevice_NetworkProperties.IsDeviceConnectable())
						{
							MessageBox.Show(this.PlugInModule.Translate("DeviceManager_Dlg.DeviceInUseErr1", "Dieses Gerät ist bereits belegt. Dieser Vorgang kann nur mit Geräten gemacht werden, die noch nicht belegt sind"),
								this.PlugInModule.Translate("DialogTitle.Error", "Fehler"), MessageBoxButtons.OK, MessageBoxIcon.Error);
							return;
						}
					}
				}
				else
				{
					if (DialogResult.Cancel == MessageBox.Show(this.PlugInModule.Translate("DeviceManager_Dlg.DeviceBootDetectStr1", "Es wurde kein Gerät aus der Liste ausgewählt.&#13;Wollen Sie ein Gerät durch dessen Boot-Vorgang auswählen ?&#13;Info:&#13;Beim Geräte-Neugestart (Boot-Vorgang) sendet ein Gerät Daten ins Netzwerk und kann damit identifiziert werden."),
						this.PlugInModule.Translate("DialogTitle.Confirm", "Bestätigen"), MessageBoxButtons.OKCancel, MessageBoxIcon.Question))
					{	
						return;
					}
					oDevice_NetworkProperties = new Device_NetworkProperties(); 
				}

				try
				{
					if (DeviceManager.DeviceService_ChangeFirmware(oDevice_NetworkProperties))
					{
					}
				}
				catch(Exception)
				{
					MessageBox.Show(this.PlugInModule.Translate("DeviceManager_Dlg.ChangeFirmwareErr1", "Die Firmware konnten nicht geändert werden"),
						this.PlugInModule.Translate("DialogTitle.Error", "Fehler"), MessageBoxButtons.OK, MessageBoxIcon.Error);
				}

				FindAdd();
				UpdateLstbDeviceList();
			}
		}

		public void UpdateControls(bool bUpdateList)
		{
			if (bUpdateList)
			{
				UpdateLstbDeviceList();
			}

			bool bIsConnectable = false;
			bool bIsPasswordChangeable = false;
			bool bIsFirmwareChangeable = false;
				bIsFirmwareChangeable = true;

			if (this.m_oLstVNetworkList.SelectedItems != null && this.m_oLstVNetworkList.SelectedItems.Count == 1)
			{
				ListViewItem oLstVNetworkListItem = this.m_oLstVNetworkList.SelectedItems[0];
				if (oLstVNetworkListItem != null && oLstVNetworkListItem.Tag != null && oLstVNetworkListItem.Tag is Zallevia.FCT.PlugInImplementation.SBOX_M.Interfaces.IDevice_NetworkProperties)
				{
					Zallevia.FCT.PlugInImplementation.SBOX_M.Interfaces.IDevice_NetworkProperties oDevice_NetworkProperties = (Zallevia.FCT.PlugInImplementation.SBOX_M.Interfaces.IDevice_NetworkProperties)oLstVNetworkListItem.Tag;

					if (!oDevice_NetworkProperties.IsDeviceConnectable())
					{
						bIsConnectable = false;
						bIsPasswordChangeable = false;
						bIsFirmwareChangeable = false;
					}
					else
					{
						bIsConnectable = true;
						if (oDevice_NetworkProperties.DeviceUniqueID.Length > 0)
						{
							bIsPasswordChangeable = true;
							bIsFirmwareChangeable = true;
						}
						else
						{
							bIsPasswordChangeable = false;
							bIsFirmwareChangeable = false;
						}
					}

					try
					{
						System.Net.IPAddress oIPAddress			  = System.Net.IPAddress.Parse(oDevice_NetworkProperties.DeviceNetwork_Address);
						System.Net.IPAddress oIPAddress_NetMask   = System.Net.IPAddress.Parse(oDevice_NetworkProperties.DeviceNetwork_Mask);
						System.Net.IPAddress oIPAddress_Gateway   = new System.Net.IPAddress(0);
						if (oDevice_NetworkProperties.DeviceNetwork_Gateway.Length > 0)   oIPAddress_Gateway   = System.Net.IPAddress.Parse(oDevice_NetworkProperties.DeviceNetwork_Gateway); 

						if (!NetworkUtils.IsHostReachable(oIPAddress,oIPAddress_NetMask,oIPAddress_Gateway))
						{
							bIsConnectable = false;
						}
					}
					catch 
					{
						bIsConnectable = false;
					}
				}
			}
				
			if (bIsConnectable)			m_oBtnChangePassword.Enabled = true;
			else						m_oBtnChangePassword.Enabled = false;
			if (bIsPasswordChangeable)	m_oBtnChangeNetwork.Enabled = true;
			else						m_oBtnChangeNetwork.Enabled = false;
			if (bIsFirmwareChangeable)	m_oBtnChangeFirmware.Enabled = true;
			else						m_oBtnChangeFirmware.Enabled = false;

		}




		public void UpdateLstbDeviceList()
		{
			if (m_bUpdateLstb_InProgress) return;
			m_bUpdateLstb_InProgress = true;

			this.m_oLstVNetworkList.Items.Clear();
			this.m_oLstVNetworkList.SelectedItems.Clear();

			foreach (Zallevia.FCT.PlugInImplementation.SBOX_M.Interfaces.IDevice_NetworkProperties oDevice_NetworkProperties in this.m_oNetworkPropertyList)	
			{
				bool bIsConnectable			= true;
				bool bIsReachable			= true;

				bool bIsConnectable_MacPing		= true;

				try
				{					 
					if (!oDevice_NetworkProperties.IsDeviceConnectable())
					{
						bIsConnectable			= false;
					}

					if (oDevice_NetworkProperties.DeviceUniqueID.Length == 0)
					{
						bIsConnectable_MacPing = false;
					}


					bIsReachable					= false;
					System.Net.IPAddress oIPAddress			= System.Net.IPAddress.Parse(oDevice_NetworkProperties.DeviceNetwork_Address);
					System.Net.IPAddress oIPAddress_NetMask = System.Net.IPAddress.Parse(oDevice_NetworkProperties.DeviceNetwork_Mask);
					System.Net.IPAddress oIPAddress_Gateway = new System.Net.IPAddress(0);
					if (oDevice_NetworkProperties.DeviceNetwork_Gateway.Length > 0)             oIPAddress_Gateway = System.Net.IPAddress.Parse(oDevice_NetworkProperties.DeviceNetwork_Gateway); 
					if (NetworkUtils.IsHostReachable(oIPAddress,oIPAddress_NetMask,oIPAddress_Gateway))
					{
						bIsReachable				= true;
					}

				}
				catch 
				{
					bIsReachable				= false;
				}


				if (bIsConnectable || this.m_oCBDisplayAll.Checked) 
				{
					//< test if item already exists >
					bool bItemExists = true;
					ListViewItem oListViewItemExists = null;

					foreach (ListViewItem oListViewItemTmp in this.m_oLstVNetworkList.Items)
					{
						if (oListViewItemTmp.Tag == oDevice_NetworkProperties)
						{
							bItemExists = false;
							oListViewItemExists = oListViewItemTmp;
						}
					}

					if (bItemExists)
					{
						ListViewItem oListViewItem = new ListViewItem(oDevice_NetworkProperties.DeviceName);
						oListViewItem.Tag = oDevice_NetworkProperties;

						oListViewItem.SubItems.Add(oDevice_NetworkProperties.GetDisplayAddress());


						if (bIsConnectable) 
						{
							if (bIsReachable && bIsConnectable_MacPing != false)
							{
								oListViewItem.SubItems.Add(PlugInModule.Translate("Status.Connectable", "Verbindbar"));
								oListViewItem.ForeColor = System.Drawing.Color.FromKnownColor(System.Drawing.KnownColor.Green);
							}
							else if (!bIsReachable && bIsConnectable_MacPing != false)
							{
								oListViewItem.SubItems.Add(PlugInModule.Translate("DeviceManager_Dlg.Connectable_NoPassword","Eingeschränkt verbindbar (nicht für Passwortänderung)"));
								oListViewItem.ForeColor = System.Drawing.Color.FromKnownColor(System.Drawing.KnownColor.Green);
							}
							else if (bIsReachable && bIsConnectable_MacPing == false)
							{
								oListViewItem.SubItems.Add(PlugInModule.Translate("DeviceManager_Dlg.Connectable_OnlyPassword", "Eingeschränkt verbindbar (nur für Passwortänderung)"));
								oListViewItem.ForeColor = System.Drawing.Color.FromKnownColor(System.Drawing.KnownColor.Green);
							}
							else
							{
								oListViewItem.SubItems.Add(PlugInModule.Translate("DeviceManager_Dlg.NotConnectable_NetworkSettings", "Nicht verbindbar (keine passende oder gültige Netzwerkeinstellungen)"));
								oListViewItem.ForeColor = System.Drawing.Color.FromKnownColor(System.Drawing.KnownColor.Red);
							}
						}
						else
						{
							oListViewItem.SubItems.Add(PlugInModule.Translate("Status.NotConnectable_DeviceInUse", "Nicht verbindbar (Verbunden mit anderem Benutzer)"));
							oListViewItem.ForeColor = System.Drawing.Color.FromKnownColor(System.Drawing.KnownColor.Red);
						}

						oListViewItem.SubItems.Add(oDevice_NetworkProperties.NetworkName);
						oListViewItem.SubItems.Add(oDevice_NetworkProperties.ApplicationTypeName);
						oListViewItem.SubItems.Add( oDevice_NetworkProperties.GetApplicationVersion());


						this.m_oLstVNetworkList.Items.Add(oListViewItem);
					}
					else if (!bItemExists && oListViewItemExists != null)
					{
						oListViewItemExists.SubItems.Clear();
						oListViewItemExists.Text	= oDevice_NetworkProperties.DeviceName;
						oListViewItemExists.SubItems.Add(oDevice_NetworkProperties.GetDisplayAddress());


						if (bIsConnectable)
						{
							oListViewItemExists.SubItems.Add(PlugInModule.Translate("Status.Connectable", "Verbindbar"));
							oListViewItemExists.ForeColor = System.Drawing.Color.FromKnownColor(System.Drawing.KnownColor.Green);
						}
						else
						{
							oListViewItemExists.SubItems.Add(PlugInModule.Translate("Status.NotConnectable_DeviceInUse", "Nicht verbindbar (Verbunden mit anderem Benutzer)"));
							oListViewItemExists.ForeColor = System.Drawing.Color.FromKnownColor(System.Drawing.KnownColor.Red);
						}

						oListViewItemExists.SubItems.Add(oDevice_NetworkProperties.NetworkName);
						oListViewItemExists.SubItems.Add(oDevice_NetworkProperties.ApplicationTypeName);
						oListViewItemExists.SubItems.Add( oDevice_NetworkProperties.GetApplicationVersion());
						
					}
				}
				else
				{
					ListViewItem oListViewItem= null; 

					for (int iIndex = 0; iIndex < m_oLstVNetworkList.Items.Count && oListViewItem == null; iIndex++)
					{
						ListViewItem oListViewItemTmp = m_oLstVNetworkList.Items[iIndex];
						if (oListViewItemTmp != null && oListViewItemTmp.Tag == oDevice_NetworkProperties)
						{
							oListViewItem = oListViewItemTmp;
						}
					}
					if (oListViewItem != null && m_oLstVNetworkList.Items.Contains(oListViewItem)) m_oLstVNetworkList.Items.Remove(oListViewItem);
				}
			}


			m_bUpdateLstb_InProgress = false;
		}

		#endregion

		private void m_oCBDisplayAll_CheckedChanged(object sender, System.EventArgs e)
		{
			UpdateControls(true);
		}

		private void m_oLstVNetworkList_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			UpdateControls(false);
		}
	}
}
