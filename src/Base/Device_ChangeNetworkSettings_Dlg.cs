/*
 * Shows a modal Windows Forms dialog that edits one device's network settings, which are held in
 * an IDevice_NetworkProperties object: addressing mode (DHCP or static), IP address, mask,
 * gateway, message and data ports, and a multicast search TTL chosen from five levels. The
 * constructor takes that properties object and an IDeviceManager, which supplies help support and
 * every translated text. Translate replaces the designer texts and list items before Load copies
 * the stored values into the controls. The Propose button asks WMI for this PC's IPv4 adapters and
 * probes candidate addresses with SendARP and a ping until one gets no answer, then fills the
 * address boxes with it. The Validate button parses the boxes and checks them with NetworkUtils.
 * The OK button parses the boxes, writes each value that passes into the properties object, and
 * closes only when every check succeeded.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Net;
using System.Management;    // ManagammentClass

using Zallevia.FCT.PlugInImplementation.SBOX_M.Interfaces;

namespace Zallevia.FCT.PlugInImplementation.SBOX_M.Base
{
	/// <summary>
	/// Zusammenfassung für Device_ChangeNetworkSettings_Dlg.
	/// </summary>
	public class Device_ChangeNetworkSettings_Dlg : System.Windows.Forms.Form
	{
        #region Unit Methode for ARP-Abfrage
        /// <summary>
        /// This is SendARP from iphlpapi.dll. It returns 0 when a MAC address was resolved, and
        /// PhyAddrLen carries the buffer size in and the MAC length out.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("iphlpapi.dll", EntryPoint = "SendARP", ExactSpelling = true)]
        public static extern int SendARP(
        int DestIP,
        int SrcIP,
        [System.Runtime.InteropServices.Out]byte[] pMacAddr,
         ref int PhyAddrLen);
        #endregion

        #region controls
		/// <summary>
		/// The address, mask and gateway boxes are enabled only while static addressing is
		/// selected. No shown code ever disables the two port boxes, so they stay editable in both
		/// modes.
		/// </summary>
		private System.Windows.Forms.TextBox  m_oTbDeviceNetwork_MessagePort;
		private System.Windows.Forms.TextBox  m_oTbDeviceNetwork_IPAddress;
		private System.Windows.Forms.TextBox  m_oTbDeviceNetwork_DataPort;
		private System.Windows.Forms.TextBox  m_oTbDeviceNetwork_SubnetMask;
		private System.Windows.Forms.TextBox  m_oTbDeviceNetwork_Gateway;
		private System.Windows.Forms.Label  m_oTbInfo;
		private System.Windows.Forms.Label  m_oLblDeviceNetwork_MessagePort;
		private System.Windows.Forms.Label  m_oLblDeviceNetwork_DataPort;
		private System.Windows.Forms.Label  m_oLblDeviceNetwork_Search_TTL;
		private System.Windows.Forms.Label  m_oLblDeviceNetwork_Gateway;
		private System.Windows.Forms.Label  m_oLblDeviceNetwork_IPAddressTitle;
		private System.Windows.Forms.Label  m_oLblDeviceNetwork_SubnetMaskTitle;
		
		/// <summary>
		/// The DropDownList style lets the user pick only one of the listed levels and never type a
		/// value, so SelectedIndex is always a list position or -1.
		/// </summary>
		private System.Windows.Forms.ComboBox  m_oCoBDeviceNetwork_MulticastTTL;

		/// <summary>
		/// Both radio buttons sit directly on the form, so WinForms unchecks one when the other is
		/// checked. Each has its own CheckedChanged handler, and both handlers set the same
		/// controls.
		/// </summary>
		private System.Windows.Forms.RadioButton m_oRaBNetworkAddress_Dynamic;
		private System.Windows.Forms.RadioButton m_oRaBNetworkAddress_Static;

		/// <summary>
		/// Propose and Validate work only on the static address boxes, and they are enabled and
		/// disabled together with those boxes.
		/// </summary>
		private System.Windows.Forms.Button m_oBtnPropose;
		private System.Windows.Forms.Button m_oBtnValidate;
		private System.Windows.Forms.Button m_oBtnDefaultValues;
		/// <summary>
		/// OK is the form's AcceptButton, so Enter also runs its click handler. It has no
		/// DialogResult of its own, so the form stays open until that handler sets one.
		/// </summary>
		private System.Windows.Forms.Button m_oBtnOKClose;
		/// <summary>
		/// Cancel carries DialogResult.Cancel and is the CancelButton, so a click or Escape closes
		/// the dialog without running any handler in this class.
		/// </summary>
		private System.Windows.Forms.Button m_oBtnCancel;
		private System.Windows.Forms.Label  m_oLblDeviceNameTitle;
		private System.Windows.Forms.Label  m_oLblDeviceName;
		private System.Windows.Forms.Label m_oLblDeviceNetwork_AddressSettings;
		private System.Windows.Forms.Label  m_oLblDeviceNetwork_AddressTitle;
		private System.Windows.Forms.Label  m_oLblDeviceNetwork_Address;
        #endregion

        #region member
        /// <summary>
        /// Load reads the current settings from this object and the OK handler writes the edited
        /// settings back into it. Propose only fills text boxes and never writes to it.
        /// </summary>
        Zallevia.FCT.PlugInImplementation.SBOX_M.Interfaces.IDevice_NetworkProperties m_itfNetworkProp = null;
        /// <summary>
        /// Supplies every translated label, button and message text, and the constructor refuses
        /// null, so handlers call it without a null check.
        /// </summary>
        IDeviceManager m_itfDeviceManager = null;
        #endregion

		/// <summary>
		/// Erforderliche Designervariable.
		/// </summary>
		private System.ComponentModel.Container components = null;

        #region Constructor
        /// <summary>
        /// Both interfaces are required, and a null for either throws before any control is
        /// created. The dialog writes the edited values straight into itfNetworkProp.
        /// </summary>
        public Device_ChangeNetworkSettings_Dlg(Zallevia.FCT.PlugInImplementation.SBOX_M.Interfaces.IDevice_NetworkProperties itfNetworkProp, IDeviceManager itfDeviceManager)
        {
            if (itfNetworkProp == null) throw new ArgumentNullException("IDevice_NetworkProperties itfNetworkProp", "Device_ChangeNetworkSettings_Dlg(): Contructor was called with null reference");
            if (itfDeviceManager == null) throw new ArgumentNullException("IDeviceManager itfDeviceManager", "Device_ChangeNetworkSettings_Dlg(): Contructor was called with null reference");

            // Both references are stored before InitializeComponent, so the designer code and the
            // Translate call that follows can already reach them.
            m_itfNetworkProp = itfNetworkProp;
            m_itfDeviceManager = itfDeviceManager;

            //
            // Erforderlich für die Windows Form-Designerunterstützung
            //
            InitializeComponent();
            
            // Setup HelpProvider (Press F1 on control -> help is displayed)
            if (m_itfDeviceManager != null) m_itfDeviceManager.AddHelpSupport(this);

            // This runs after InitializeComponent so the translated texts replace the designer's
            // German defaults, and before Load so the list already holds the translated items.
            Translate();
        }
        #endregion

        #region Dispose
        /// <summary>
        /// Die verwendeten Ressourcen bereinigen.
        /// </summary>
        protected override void Dispose( bool disposing )
        {
            // disposing is true only for an explicit Dispose call. In that case the designer's
            // component container is released before the base Form cleans up its controls and
            // window handle.
            if( disposing )
            {
                if (components != null) 
                {
                    components.Dispose();
                }
            }
            base.Dispose( disposing );
        }
        #endregion
		#region Vom Windows Form-Designer generierter Code

		/// <summary>
		/// Erforderliche Methode für die Designerunterstützung. 
		/// Der Inhalt der Methode darf nicht mit dem Code-Editor geändert werden.
		/// </summary>
		private void InitializeComponent()
		{
            System.Resources.ResourceManager resources = new global::System.Resources.ResourceManager(typeof(Device_ChangeNetworkSettings_Dlg));
            this.m_oBtnDefaultValues = new System.Windows.Forms.Button();
            this.m_oTbInfo = new System.Windows.Forms.Label();
            this.m_oBtnOKClose = new System.Windows.Forms.Button();
            this.m_oBtnCancel = new System.Windows.Forms.Button();
            this.m_oLblDeviceNetwork_AddressSettings = new System.Windows.Forms.Label();
            this.m_oLblDeviceNetwork_MessagePort = new System.Windows.Forms.Label();
            this.m_oTbDeviceNetwork_MessagePort = new System.Windows.Forms.TextBox();
            this.m_oLblDeviceNetwork_DataPort = new System.Windows.Forms.Label();
            this.m_oTbDeviceNetwork_IPAddress = new System.Windows.Forms.TextBox();
            this.m_oTbDeviceNetwork_DataPort = new System.Windows.Forms.TextBox();
            this.m_oRaBNetworkAddress_Dynamic = new System.Windows.Forms.RadioButton();
            this.m_oRaBNetworkAddress_Static = new System.Windows.Forms.RadioButton();
            this.m_oCoBDeviceNetwork_MulticastTTL = new System.Windows.Forms.ComboBox();
            this.m_oLblDeviceNetwork_Search_TTL = new System.Windows.Forms.Label();
            this.m_oLblDeviceNetwork_IPAddressTitle = new System.Windows.Forms.Label();
            this.m_oTbDeviceNetwork_SubnetMask = new System.Windows.Forms.TextBox();
            this.m_oLblDeviceNetwork_SubnetMaskTitle = new System.Windows.Forms.Label();
            this.m_oTbDeviceNetwork_Gateway = new System.Windows.Forms.TextBox();
            this.m_oLblDeviceNetwork_Gateway = new System.Windows.Forms.Label();
            this.m_oBtnPropose = new System.Windows.Forms.Button();
            this.m_oBtnValidate = new System.Windows.Forms.Button();
            this.m_oLblDeviceNetwork_AddressTitle = new System.Windows.Forms.Label();
            this.m_oLblDeviceNetwork_Address = new System.Windows.Forms.Label();
            this.m_oLblDeviceNameTitle = new System.Windows.Forms.Label();
            this.m_oLblDeviceName = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // m_oBtnDefaultValues
            // 
            this.m_oBtnDefaultValues.Location = new System.Drawing.Point(188, 480);
            this.m_oBtnDefaultValues.Name = "m_oBtnDefaultValues";
            this.m_oBtnDefaultValues.Size = new System.Drawing.Size(112, 24);
            this.m_oBtnDefaultValues.TabIndex = 23;
            this.m_oBtnDefaultValues.Text = "Standardwerte";
            this.m_oBtnDefaultValues.Click += new System.EventHandler(this.m_oBtnDefaultValues_Click);
            // 
            // m_oTbInfo
            // 
            this.m_oTbInfo.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.m_oTbInfo.Dock = System.Windows.Forms.DockStyle.Top;
            this.m_oTbInfo.Location = new System.Drawing.Point(0, 0);
            this.m_oTbInfo.Name = "m_oTbInfo";
            this.m_oTbInfo.Size = new System.Drawing.Size(488, 112);
            this.m_oTbInfo.TabIndex = 0;
            this.m_oTbInfo.Text = "Hier ändern Sie die Netzwerk-Einstellungen des Gerätes. Diese müssen sich unter U" +
                "mständen auch an den Eigenschaften Ihres Netzwerks orientieren. IP-Einstellungen" +
                " können automatisch zugewiesen werden, wenn das Netzwerk diese Funktion unterstü" +
                "tzt. Wenden Sie sich andernfalls an den Netzwerkadministrator, um die geeigneten" +
                " IP-Einstellungnen zu beziehen. Die Sichtbarkeit bei Suchanfragen entscheidet da" +
                "rüber, ob das Gerät auch aus einer größeren Distanz gefunden werden kann. Beacht" +
                "en Sie hierzu auch die Sicherheitsrichtlinien Ihrer Organisation bzw. kontaktier" +
                "en Sie gegebenenfalls Ihren Netzwerkadministrator. ";
            this.m_oTbInfo.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // m_oBtnOKClose
            // 
            this.m_oBtnOKClose.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.m_oBtnOKClose.Location = new System.Drawing.Point(60, 480);
            this.m_oBtnOKClose.Name = "m_oBtnOKClose";
            this.m_oBtnOKClose.Size = new System.Drawing.Size(112, 24);
            this.m_oBtnOKClose.TabIndex = 22;
            this.m_oBtnOKClose.Text = "OK";
            this.m_oBtnOKClose.Click += new System.EventHandler(this.m_oBtnOKClose_Click);
            // 
            // m_oBtnCancel
            // 
            this.m_oBtnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.m_oBtnCancel.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.m_oBtnCancel.Location = new System.Drawing.Point(316, 480);
            this.m_oBtnCancel.Name = "m_oBtnCancel";
            this.m_oBtnCancel.Size = new System.Drawing.Size(112, 24);
            this.m_oBtnCancel.TabIndex = 24;
            this.m_oBtnCancel.Text = "Abbrechen";
            // 
            // m_oLblDeviceNetwork_AddressSettings
            // 
            this.m_oLblDeviceNetwork_AddressSettings.Location = new System.Drawing.Point(8, 200);
            this.m_oLblDeviceNetwork_AddressSettings.Name = "m_oLblDeviceNetwork_AddressSettings";
            this.m_oLblDeviceNetwork_AddressSettings.Size = new System.Drawing.Size(168, 20);
            this.m_oLblDeviceNetwork_AddressSettings.TabIndex = 5;
            this.m_oLblDeviceNetwork_AddressSettings.Text = "Netzwerkadresseinstellungen";
            this.m_oLblDeviceNetwork_AddressSettings.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // m_oLblDeviceNetwork_MessagePort
            // 
            this.m_oLblDeviceNetwork_MessagePort.Location = new System.Drawing.Point(8, 368);
            this.m_oLblDeviceNetwork_MessagePort.Name = "m_oLblDeviceNetwork_MessagePort";
            this.m_oLblDeviceNetwork_MessagePort.Size = new System.Drawing.Size(168, 20);
            this.m_oLblDeviceNetwork_MessagePort.TabIndex = 16;
            this.m_oLblDeviceNetwork_MessagePort.Text = "Nachrichtenport";
            this.m_oLblDeviceNetwork_MessagePort.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // m_oTbDeviceNetwork_MessagePort
            // 
            this.m_oTbDeviceNetwork_MessagePort.Location = new System.Drawing.Point(192, 368);
            this.m_oTbDeviceNetwork_MessagePort.Name = "m_oTbDeviceNetwork_MessagePort";
            this.m_oTbDeviceNetwork_MessagePort.Size = new System.Drawing.Size(128, 20);
            this.m_oTbDeviceNetwork_MessagePort.TabIndex = 17;
            this.m_oTbDeviceNetwork_MessagePort.Text = "DeviceNetwork_MessagePort";
            // 
            // m_oLblDeviceNetwork_DataPort
            // 
            this.m_oLblDeviceNetwork_DataPort.Location = new System.Drawing.Point(8, 400);
            this.m_oLblDeviceNetwork_DataPort.Name = "m_oLblDeviceNetwork_DataPort";
            this.m_oLblDeviceNetwork_DataPort.Size = new System.Drawing.Size(168, 20);
            this.m_oLblDeviceNetwork_DataPort.TabIndex = 18;
            this.m_oLblDeviceNetwork_DataPort.Text = "Datenport";
            this.m_oLblDeviceNetwork_DataPort.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // m_oTbDeviceNetwork_IPAddress
            // 
            this.m_oTbDeviceNetwork_IPAddress.Location = new System.Drawing.Point(352, 280);
            this.m_oTbDeviceNetwork_IPAddress.Name = "m_oTbDeviceNetwork_IPAddress";
            this.m_oTbDeviceNetwork_IPAddress.Size = new System.Drawing.Size(128, 20);
            this.m_oTbDeviceNetwork_IPAddress.TabIndex = 11;
            this.m_oTbDeviceNetwork_IPAddress.Text = "DeviceNetwork_Address";
            // 
            // m_oTbDeviceNetwork_DataPort
            // 
            this.m_oTbDeviceNetwork_DataPort.Location = new System.Drawing.Point(192, 400);
            this.m_oTbDeviceNetwork_DataPort.Name = "m_oTbDeviceNetwork_DataPort";
            this.m_oTbDeviceNetwork_DataPort.Size = new System.Drawing.Size(128, 20);
            this.m_oTbDeviceNetwork_DataPort.TabIndex = 19;
            this.m_oTbDeviceNetwork_DataPort.Text = "DeviceNetwork_DataPort";
            // 
            // m_oRaBNetworkAddress_Dynamic
            // 
            this.m_oRaBNetworkAddress_Dynamic.Location = new System.Drawing.Point(192, 192);
            this.m_oRaBNetworkAddress_Dynamic.Name = "m_oRaBNetworkAddress_Dynamic";
            this.m_oRaBNetworkAddress_Dynamic.Size = new System.Drawing.Size(288, 32);
            this.m_oRaBNetworkAddress_Dynamic.TabIndex = 6;
            this.m_oRaBNetworkAddress_Dynamic.Text = "IP-Adresse automatisch beziehen (benötigt einen DHCP Server im Netzwerk)";
            this.m_oRaBNetworkAddress_Dynamic.CheckedChanged += new System.EventHandler(this.m_oRaBNetworkAddress_Dynamic_CheckedChanged);
            // 
            // m_oRaBNetworkAddress_Static
            // 
            this.m_oRaBNetworkAddress_Static.Location = new System.Drawing.Point(192, 224);
            this.m_oRaBNetworkAddress_Static.Name = "m_oRaBNetworkAddress_Static";
            this.m_oRaBNetworkAddress_Static.Size = new System.Drawing.Size(288, 24);
            this.m_oRaBNetworkAddress_Static.TabIndex = 7;
            this.m_oRaBNetworkAddress_Static.Text = "Folgende feste IP-Adresse verwenden";
            this.m_oRaBNetworkAddress_Static.CheckedChanged += new System.EventHandler(this.m_oRaBNetworkAddress_Static_CheckedChanged);
            // 
            // m_oCoBDeviceNetwork_MulticastTTL
            // 
            this.m_oCoBDeviceNetwork_MulticastTTL.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.m_oCoBDeviceNetwork_MulticastTTL.Items.AddRange(new object[] {
            "Lokal (1 Router)",
            "Nahbereich (2 Router)",
            "Firmenweit",
            "Landesweit",
            "Weltweit"});
            this.m_oCoBDeviceNetwork_MulticastTTL.Location = new System.Drawing.Point(192, 440);
            this.m_oCoBDeviceNetwork_MulticastTTL.Name = "m_oCoBDeviceNetwork_MulticastTTL";
            this.m_oCoBDeviceNetwork_MulticastTTL.Size = new System.Drawing.Size(128, 21);
            this.m_oCoBDeviceNetwork_MulticastTTL.TabIndex = 21;
            // 
            // m_oLblDeviceNetwork_Search_TTL
            // 
            this.m_oLblDeviceNetwork_Search_TTL.Location = new System.Drawing.Point(8, 440);
            this.m_oLblDeviceNetwork_Search_TTL.Name = "m_oLblDeviceNetwork_Search_TTL";
            this.m_oLblDeviceNetwork_Search_TTL.Size = new System.Drawing.Size(168, 21);
            this.m_oLblDeviceNetwork_Search_TTL.TabIndex = 20;
            this.m_oLblDeviceNetwork_Search_TTL.Text = "Sichtbarkeit bei Suchanfragen";
            this.m_oLblDeviceNetwork_Search_TTL.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // m_oLblDeviceNetwork_IPAddressTitle
            // 
            this.m_oLblDeviceNetwork_IPAddressTitle.Location = new System.Drawing.Point(208, 280);
            this.m_oLblDeviceNetwork_IPAddressTitle.Name = "m_oLblDeviceNetwork_IPAddressTitle";
            this.m_oLblDeviceNetwork_IPAddressTitle.Size = new System.Drawing.Size(128, 20);
            this.m_oLblDeviceNetwork_IPAddressTitle.TabIndex = 10;
            this.m_oLblDeviceNetwork_IPAddressTitle.Text = "IP-Adresse";
            this.m_oLblDeviceNetwork_IPAddressTitle.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.m_oLblDeviceNetwork_IPAddressTitle.Click += new System.EventHandler(this.m_oLblDeviceNetwork_AddressTitle_Click);
            // 
            // m_oTbDeviceNetwork_SubnetMask
            // 
            this.m_oTbDeviceNetwork_SubnetMask.Location = new System.Drawing.Point(352, 304);
            this.m_oTbDeviceNetwork_SubnetMask.Name = "m_oTbDeviceNetwork_SubnetMask";
            this.m_oTbDeviceNetwork_SubnetMask.Size = new System.Drawing.Size(128, 20);
            this.m_oTbDeviceNetwork_SubnetMask.TabIndex = 13;
            this.m_oTbDeviceNetwork_SubnetMask.Text = "128.0.0.0";
            // 
            // m_oLblDeviceNetwork_SubnetMaskTitle
            // 
            this.m_oLblDeviceNetwork_SubnetMaskTitle.Location = new System.Drawing.Point(208, 304);
            this.m_oLblDeviceNetwork_SubnetMaskTitle.Name = "m_oLblDeviceNetwork_SubnetMaskTitle";
            this.m_oLblDeviceNetwork_SubnetMaskTitle.Size = new System.Drawing.Size(128, 20);
            this.m_oLblDeviceNetwork_SubnetMaskTitle.TabIndex = 12;
            this.m_oLblDeviceNetwork_SubnetMaskTitle.Text = "Netzmaske";
            this.m_oLblDeviceNetwork_SubnetMaskTitle.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.m_oLblDeviceNetwork_SubnetMaskTitle.Click += new System.EventHandler(this.m_oLblDeviceNetwork_SubnetMaskTitle_Click);
            // 
            // m_oTbDeviceNetwork_Gateway
            // 
            this.m_oTbDeviceNetwork_Gateway.Location = new System.Drawing.Point(352, 328);
            this.m_oTbDeviceNetwork_Gateway.Name = "m_oTbDeviceNetwork_Gateway";
            this.m_oTbDeviceNetwork_Gateway.Size = new System.Drawing.Size(128, 20);
            this.m_oTbDeviceNetwork_Gateway.TabIndex = 15;
            this.m_oTbDeviceNetwork_Gateway.Text = "";
            // 
            // m_oLblDeviceNetwork_Gateway
            // 
            this.m_oLblDeviceNetwork_Gateway.Location = new System.Drawing.Point(208, 328);
            this.m_oLblDeviceNetwork_Gateway.Name = "m_oLblDeviceNetwork_Gateway";
            this.m_oLblDeviceNetwork_Gateway.Size = new System.Drawing.Size(128, 20);
            this.m_oLblDeviceNetwork_Gateway.TabIndex = 14;
            this.m_oLblDeviceNetwork_Gateway.Text = "Gateway";
            this.m_oLblDeviceNetwork_Gateway.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.m_oLblDeviceNetwork_Gateway.Click += new System.EventHandler(this.m_oLblDeviceNetwork_Gateway_Click);
            // 
            // m_oBtnPropose
            // 
            this.m_oBtnPropose.Location = new System.Drawing.Point(208, 248);
            this.m_oBtnPropose.Name = "m_oBtnPropose";
            this.m_oBtnPropose.Size = new System.Drawing.Size(128, 24);
            this.m_oBtnPropose.TabIndex = 8;
            this.m_oBtnPropose.Text = "Vorschlagen";
            this.m_oBtnPropose.Click += new System.EventHandler(this.m_oBtnPropose_Click);
            // 
            // m_oBtnValidate
            // 
            this.m_oBtnValidate.Location = new System.Drawing.Point(352, 248);
            this.m_oBtnValidate.Name = "m_oBtnValidate";
            this.m_oBtnValidate.Size = new System.Drawing.Size(128, 24);
            this.m_oBtnValidate.TabIndex = 9;
            this.m_oBtnValidate.Text = "Prüfen";
            this.m_oBtnValidate.Click += new System.EventHandler(this.m_oBtnValidate_Click);
            // 
            // m_oLblDeviceNetwork_AddressTitle
            // 
            this.m_oLblDeviceNetwork_AddressTitle.Location = new System.Drawing.Point(8, 144);
            this.m_oLblDeviceNetwork_AddressTitle.Name = "m_oLblDeviceNetwork_AddressTitle";
            this.m_oLblDeviceNetwork_AddressTitle.Size = new System.Drawing.Size(128, 20);
            this.m_oLblDeviceNetwork_AddressTitle.TabIndex = 3;
            this.m_oLblDeviceNetwork_AddressTitle.Text = "Netzwerkadresse";
            this.m_oLblDeviceNetwork_AddressTitle.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // m_oLblDeviceNetwork_Address
            // 
            this.m_oLblDeviceNetwork_Address.Location = new System.Drawing.Point(192, 144);
            this.m_oLblDeviceNetwork_Address.Name = "m_oLblDeviceNetwork_Address";
            this.m_oLblDeviceNetwork_Address.Size = new System.Drawing.Size(288, 20);
            this.m_oLblDeviceNetwork_Address.TabIndex = 4;
            this.m_oLblDeviceNetwork_Address.Text = "Adresse";
            this.m_oLblDeviceNetwork_Address.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // m_oLblDeviceNameTitle
            // 
            this.m_oLblDeviceNameTitle.Location = new System.Drawing.Point(8, 120);
            this.m_oLblDeviceNameTitle.Name = "m_oLblDeviceNameTitle";
            this.m_oLblDeviceNameTitle.Size = new System.Drawing.Size(128, 20);
            this.m_oLblDeviceNameTitle.TabIndex = 1;
            this.m_oLblDeviceNameTitle.Text = "Gerätename";
            this.m_oLblDeviceNameTitle.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // m_oLblDeviceName
            // 
            this.m_oLblDeviceName.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.m_oLblDeviceName.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.m_oLblDeviceName.Location = new System.Drawing.Point(192, 120);
            this.m_oLblDeviceName.Name = "m_oLblDeviceName";
            this.m_oLblDeviceName.Size = new System.Drawing.Size(288, 20);
            this.m_oLblDeviceName.TabIndex = 2;
            this.m_oLblDeviceName.Text = "Name";
            this.m_oLblDeviceName.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // Device_ChangeNetworkSettings_Dlg
            // 
            this.AcceptButton = this.m_oBtnOKClose;
            this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
            this.CancelButton = this.m_oBtnCancel;
            this.ClientSize = new System.Drawing.Size(488, 509);
            this.Controls.Add(this.m_oLblDeviceNetwork_AddressTitle);
            this.Controls.Add(this.m_oLblDeviceNetwork_Address);
            this.Controls.Add(this.m_oLblDeviceNameTitle);
            this.Controls.Add(this.m_oLblDeviceName);
            this.Controls.Add(this.m_oBtnPropose);
            this.Controls.Add(this.m_oLblDeviceNetwork_IPAddressTitle);
            this.Controls.Add(this.m_oTbDeviceNetwork_MessagePort);
            this.Controls.Add(this.m_oTbDeviceNetwork_IPAddress);
            this.Controls.Add(this.m_oTbDeviceNetwork_DataPort);
            this.Controls.Add(this.m_oTbDeviceNetwork_SubnetMask);
            this.Controls.Add(this.m_oTbDeviceNetwork_Gateway);
            this.Controls.Add(this.m_oCoBDeviceNetwork_MulticastTTL);
            this.Controls.Add(this.m_oLblDeviceNetwork_Search_TTL);
            this.Controls.Add(this.m_oRaBNetworkAddress_Dynamic);
            this.Controls.Add(this.m_oBtnDefaultValues);
            this.Controls.Add(this.m_oBtnOKClose);
            this.Controls.Add(this.m_oBtnCancel);
            this.Controls.Add(this.m_oLblDeviceNetwork_AddressSettings);
            this.Controls.Add(this.m_oLblDeviceNetwork_MessagePort);
            this.Controls.Add(this.m_oLblDeviceNetwork_DataPort);
            this.Controls.Add(this.m_oRaBNetworkAddress_Static);
            this.Controls.Add(this.m_oLblDeviceNetwork_SubnetMaskTitle);
            this.Controls.Add(this.m_oLblDeviceNetwork_Gateway);
            this.Controls.Add(this.m_oBtnValidate);
            this.Controls.Add(this.m_oTbInfo);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Name = "Device_ChangeNetworkSettings_Dlg";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Netzwerkeinstellungen des Gerätes ändern";
            this.Load += new System.EventHandler(this.Device_ChangeNetworkSettings_Dlg_Load);
            this.ResumeLayout(false);

        }
		#endregion

        #region Properties
        /// <summary>
        /// Get-Property: Write access to network properties that should be changed
        /// </summary>
        public Zallevia.FCT.PlugInImplementation.SBOX_M.Interfaces.IDevice_NetworkProperties NetworkProperties {
            // The caller can read the edited settings back through this property after ShowDialog
            // returns.
            get {return m_itfNetworkProp;}
        }

        /// <summary>
        /// Get-Property: Access to the device manager
        /// </summary>
        public IDeviceManager DeviceManager {
            get {return m_itfDeviceManager;}
        }
        #endregion

        #region Protected Methods
        /// <summary>
        /// Rewrites every visible text through DeviceManager.Translate. Each call passes a key and
        /// the same German text that the designer set. When DeviceManager is null nothing changes,
        /// and the designer texts and the designer's five list items stay.
        /// </summary>
        protected void Translate()
        {
            if (this.DeviceManager != null)
            {
                // Keys starting with this dialog's name are specific to it. CommonTitle and
                // DialogTitle keys are shared captions.
                this.Text = this.DeviceManager.Translate("Device_ChangeNetworkSettings_Dlg.Title", "Netzwerkeinstellungen des Gerätes ändern");

                m_oTbInfo.Text = this.DeviceManager.Translate("Device_ChangeNetworkSettings_Dlg.m_oTbInfo", "Hier ändern Sie die Netzwerk-Einstellungen des Gerätes. Diese müssen sich unter Umständen auch an den Eigenschaften Ihres Netzwerks orientieren. IP-Einstellungen können automatisch zugewiesen werden, wenn das Netzwerk diese Funktion unterstützt. Wenden Sie sich andernfalls an den Netzwerkadministrator, um die geeigneten IP-Einstellungnen zu beziehen. Die Sichtbarkeit bei Suchanfragen entscheidet darüber, ob das Gerät auch aus einer größeren Distanz gefunden werden kann. Beachten Sie hierzu auch die Sicherheitsrichtlinien Ihrer Organisation bzw. kontaktieren Sie gegebenenfalls Ihren Netzwerkadministrator. ");

                m_oLblDeviceNetwork_AddressTitle.Text = this.DeviceManager.Translate("CommonTitle.Address","Netzwerkadresse");
                m_oLblDeviceNameTitle.Text = this.DeviceManager.Translate("CommonTitle.DeviceName","Gerätename");
                m_oLblDeviceNetwork_AddressSettings.Text = this.DeviceManager.Translate("Device_ChangeNetworkSettings_Dlg.m_oLblDeviceNetwork_AddressSettings","Netzwerkadresseinstellungen");
                m_oLblDeviceNetwork_MessagePort.Text = this.DeviceManager.Translate("CommonTitle.MessagePort","Nachrichtenport");
                m_oLblDeviceNetwork_DataPort.Text = this.DeviceManager.Translate("CommonTitle.DataPort","Datenport");
                m_oLblDeviceNetwork_Search_TTL.Text = this.DeviceManager.Translate("CommonTitle.MulticastReplyTTL","Sichtbarkeit bei Suchanfragen");
                m_oLblDeviceNetwork_Gateway.Text = this.DeviceManager.Translate("CommonTitle.Gateway","Gateway");
                m_oLblDeviceNetwork_IPAddressTitle.Text = this.DeviceManager.Translate("CommonTitle.IPAddress","IP-Adresse");
                m_oLblDeviceNetwork_SubnetMaskTitle.Text = this.DeviceManager.Translate("CommonTitle.SubnetMask","Netzmaske");
                m_oRaBNetworkAddress_Dynamic.Text = this.DeviceManager.Translate("Device_ChangeNetworkSettings_Dlg.m_oRaBNetworkAddress_Dynamic","IP-Adresse automatisch beziehen (benötigt einen DHCP Server im Netzwerk)");
                m_oRaBNetworkAddress_Static.Text = this.DeviceManager.Translate("Device_ChangeNetworkSettings_Dlg.m_oRaBNetworkAddress_Static","Folgende feste IP-Adresse verwenden");
                m_oBtnPropose.Text = this.DeviceManager.Translate("Device_ChangeNetworkSettings_Dlg.m_oBtnPropose","Vorschlagen");
                m_oBtnValidate.Text = this.DeviceManager.Translate("Device_ChangeNetworkSettings_Dlg.m_oBtnValidate","Prüfen");
                // The designer items are replaced, so the list order here defines the indexes used
                // when loading and saving the TTL.
                m_oCoBDeviceNetwork_MulticastTTL.Items.Clear();
                m_oCoBDeviceNetwork_MulticastTTL.Items.Add(this.DeviceManager.Translate("Device_ChangeNetworkSettings_Dlg.m_oCoBDeviceNetwork_MulticastTTL_Item1","Lokal (1 Router)"));
                m_oCoBDeviceNetwork_MulticastTTL.Items.Add(this.DeviceManager.Translate("Device_ChangeNetworkSettings_Dlg.m_oCoBDeviceNetwork_MulticastTTL_Item2","Nahbereich (2 Router)"));
                m_oCoBDeviceNetwork_MulticastTTL.Items.Add(this.DeviceManager.Translate("Device_ChangeNetworkSettings_Dlg.m_oCoBDeviceNetwork_MulticastTTL_Item3","Firmenweit"));
                m_oCoBDeviceNetwork_MulticastTTL.Items.Add(this.DeviceManager.Translate("Device_ChangeNetworkSettings_Dlg.m_oCoBDeviceNetwork_MulticastTTL_Item4","Landesweit"));
                m_oCoBDeviceNetwork_MulticastTTL.Items.Add(this.DeviceManager.Translate("Device_ChangeNetworkSettings_Dlg.m_oCoBDeviceNetwork_MulticastTTL_Item5","Weltweit"));

                // The address value label first gets the same text as its title. Load then
                // replaces it with the device's display address.
                m_oLblDeviceNetwork_Address.Text = this.DeviceManager.Translate("CommonTitle.Address","Netzwerkadresse");
                m_oBtnDefaultValues.Text = this.DeviceManager.Translate("DialogTitle.Default","Standardwert");
                m_oBtnOKClose.Text = this.DeviceManager.Translate("DialogTitle.OK", "OK");
                m_oBtnCancel.Text = this.DeviceManager.Translate("DialogTitle.Cancel","Abbrechen");
            }
        }
        #endregion

        /// <summary>
        /// Runs once when the form is first shown, which is after the constructor's Translate call,
        /// so the list already holds its five translated items when SelectedIndex is set below.
        /// Both ports are shown with ToString, so the port boxes always start with plain decimal
        /// numbers that the OK handler can read back.
        /// </summary>
        private void Device_ChangeNetworkSettings_Dlg_Load(object sender, System.EventArgs e)
        {
            m_oLblDeviceName.Text = NetworkProperties.DeviceName;
            // The display address is read-only text for orientation. The editable box below holds
            // DeviceNetwork_Address, which is the value the OK handler writes back.
            m_oLblDeviceNetwork_Address.Text = NetworkProperties.GetDisplayAddress();            
            m_oTbDeviceNetwork_IPAddress.Text = m_itfNetworkProp.DeviceNetwork_Address;
            m_oTbDeviceNetwork_MessagePort.Text = m_itfNetworkProp.DeviceNetwork_MessagePort.ToString();
            m_oTbDeviceNetwork_DataPort.Text = m_itfNetworkProp.DeviceNetwork_DataPort.ToString();
            m_oTbDeviceNetwork_SubnetMask.Text = m_itfNetworkProp.DeviceNetwork_Mask;
            m_oTbDeviceNetwork_Gateway.Text = m_itfNetworkProp.DeviceNetwork_Gateway;
            // Any mode other than Static is shown as automatic. Setting Checked here raises the
            // CheckedChanged handlers, and those also set whether Propose and Validate are
            // enabled.
            if (m_itfNetworkProp.DeviceNetwork_AddressSettings == (byte) Zallevia.FCT.PlugInImplementation.SBOX_M.Interfaces.ENetworkAddressingModes.Static) 
            {
                m_oRaBNetworkAddress_Dynamic.Checked = false;
                m_oRaBNetworkAddress_Static.Checked = true;
                m_oTbDeviceNetwork_IPAddress.Enabled = true;
                m_oTbDeviceNetwork_SubnetMask.Enabled = true;
                m_oTbDeviceNetwork_Gateway.Enabled = true;
            } 
            else 
            {
                // Checking Dynamic here raises its CheckedChanged handler, which disables Propose
                // and Validate together with the address boxes.
                m_oRaBNetworkAddress_Dynamic.Checked = true;
                m_oRaBNetworkAddress_Static.Checked = false;
                m_oTbDeviceNetwork_IPAddress.Enabled = false;
                m_oTbDeviceNetwork_SubnetMask.Enabled = false;
                m_oTbDeviceNetwork_Gateway.Enabled = false;
            }
            int selIndex = 0;
            // This maps the stored TTL to a list index: 1, 2, 32, 64 and 255 map to indexes 0
            // through 4. Any other value shows as index 0, and it would be saved as 1 on OK.
            switch (m_itfNetworkProp.DeviceNetwork_Search_TTL) 
            {
                case 1:{selIndex = 0;break;}
                case 2:{selIndex = 1;break;}
                case 32:{selIndex = 2;break;}
                case 64:{selIndex = 3;break;}
                case 255:{selIndex = 4;break;}
                default:{selIndex = 0;break;}
            }
            // Indexes 0 to 4 are always valid here, because both the designer and Translate fill
            // the list with exactly five items.
            m_oCoBDeviceNetwork_MulticastTTL.SelectedIndex = selIndex;
        }

        /// <summary>
        /// Automatic addressing disables the address, mask and gateway boxes and both helper
        /// buttons. The Static handler below keeps the same set in the opposite state.
        /// </summary>
        private void m_oRaBNetworkAddress_Dynamic_CheckedChanged(object sender, System.EventArgs e)
        {
            // Called for both transitions of the Dynamic button. For example, switching from
            // automatic to static first raises this handler with Checked false and then the Static
            // handler with Checked true, and both leave the boxes enabled.
            if (m_oRaBNetworkAddress_Dynamic.Checked == true)
            {
                m_oTbDeviceNetwork_IPAddress.Enabled = false;
                m_oTbDeviceNetwork_SubnetMask.Enabled = false;
                m_oTbDeviceNetwork_Gateway.Enabled = false;
                m_oBtnPropose.Enabled = false;
                m_oBtnValidate.Enabled = false;
            } 
            else 
            {
                m_oTbDeviceNetwork_IPAddress.Enabled = true;
                m_oTbDeviceNetwork_SubnetMask.Enabled = true;
                m_oTbDeviceNetwork_Gateway.Enabled = true;
                m_oBtnPropose.Enabled = true;
                m_oBtnValidate.Enabled = true;
            }
        }

        /// <summary>
        /// This handler and the Dynamic handler always agree for a given selection, so the final
        /// enabled state does not depend on which handler runs last.
        /// </summary>
        private void m_oRaBNetworkAddress_Static_CheckedChanged(object sender, System.EventArgs e)
        {
            if (m_oRaBNetworkAddress_Static.Checked == true)
            {
                m_oTbDeviceNetwork_IPAddress.Enabled = true;
                m_oTbDeviceNetwork_SubnetMask.Enabled = true;
                m_oTbDeviceNetwork_Gateway.Enabled = true;
                m_oBtnPropose.Enabled = true;
                m_oBtnValidate.Enabled = true;
            } 
            else 
            {
                m_oTbDeviceNetwork_IPAddress.Enabled = false;
                m_oTbDeviceNetwork_SubnetMask.Enabled = false;
                m_oTbDeviceNetwork_Gateway.Enabled = false;
                m_oBtnPropose.Enabled = false;
                m_oBtnValidate.Enabled = false;
            }
        }

		/// <summary>
		/// Checks run in a fixed order: port parsing, port equality, addressing mode, then, in
		/// static mode only, address, mask and gateway, and finally the TTL. Every check that fails
		/// shows its own message, so one click can raise several message boxes before the dialog
		/// decides whether to close.
		/// </summary>
		private void m_oBtnOKClose_Click(object sender, System.EventArgs e)
		{
            // Despite its name, this flag is true while everything is fine. Any failed check sets
            // it to false, which keeps the dialog open.
            bool error = true;
            try 
            {
                // Convert.ToInt32 throws for empty, non-numeric or out-of-range text. If the
                // message port fails, the data port is not read.
                m_itfNetworkProp.DeviceNetwork_MessagePort = (int)Convert.ToInt32(m_oTbDeviceNetwork_MessagePort.Text);
                // If the data port box is valid but the message port box is not, neither port is
                // written, because the exception skips this line.
                m_itfNetworkProp.DeviceNetwork_DataPort = (int)Convert.ToInt32(m_oTbDeviceNetwork_DataPort.Text);
            } 
            catch (Exception)
            {
                System.Windows.Forms.MessageBox.Show(this.DeviceManager.Translate("Device_ChangeNetworkSettings_Dlg.SettingsErr1","Die angegebene Port-Nummer hat keine gültigen Werte"),this.DeviceManager.Translate("DialogTitle.Error","Fehler"),System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error);
                error = false;
            }
            // The ports must differ. This compares the values now in the properties, not the text
            // in the boxes.
            if (m_itfNetworkProp.DeviceNetwork_DataPort == m_itfNetworkProp.DeviceNetwork_MessagePort) {
                // Example: with 10000 in both boxes, both values are written, this message
                // appears, and the dialog stays open.
                System.Windows.Forms.MessageBox.Show(this.DeviceManager.Translate("Device_ChangeNetworkSettings_Dlg.SettingsErr2","Die angegebene Port-Nummer müssen unterschiedlich sein"),this.DeviceManager.Translate("DialogTitle.Error","Fehler"),System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error);
                error = false;
            }

            // Only the static branch reads the address, mask and gateway boxes. With DHCP
            // selected, their text is neither checked nor stored, and the stored address, mask and
            // gateway keep their earlier values.
            if (m_oRaBNetworkAddress_Dynamic.Checked == true)
            {
                try 
                {
                    m_itfNetworkProp.DeviceNetwork_AddressSettings = (byte) Zallevia.FCT.PlugInImplementation.SBOX_M.Interfaces.ENetworkAddressingModes.DHCP;
                } 
                catch (Exception)
                {
                    // A rejected addressing mode is ignored and does not block closing.
                    ;
                }
            } 
            else 
            {
                try 
                {
                    m_itfNetworkProp.DeviceNetwork_AddressSettings = (byte)Zallevia.FCT.PlugInImplementation.SBOX_M.Interfaces.ENetworkAddressingModes.Static;
                } 
                catch (Exception)
                {
                    ;
                }

                try 
                {
                    m_oTbDeviceNetwork_IPAddress.Text = m_oTbDeviceNetwork_IPAddress.Text.Replace(" ", "");
                    IPAddress adrs = IPAddress.Parse(m_oTbDeviceNetwork_IPAddress.Text);
                    if (adrs.ToString() != m_oTbDeviceNetwork_IPAddress.Text)
                    {
                        string msg = string.Format(this.DeviceManager.Translate("Device_ChangeNetworkSettings_Dlg.IPAddressConverted","Die angegebene IP Adresse / Netzwerk Maske&#13;'{0}' wurde in '{1}' umgewandelt.&#13;Es wurde eine unvollständige IP Adresse / Netzwerk Maske&#13;oder ein anderes Zahlensystem erkannt:&#13; - Oktales Zahlensystem ist gekennzeichnet durch eine führende '0'&#13; - Haxadezimales Zahlensystem ist gekennzeichnet durch ein führendes '0x'&#13;&#13;Bitte prüfen Sie die IP Adresse / Netzwerk Maske."), m_oTbDeviceNetwork_IPAddress.Text, adrs.ToString());
                        // The box is set to the normalized text before the notice is shown, so the
                        // user sees the value that a second OK would store.
                        m_oTbDeviceNetwork_IPAddress.Text = adrs.ToString();
                        System.Windows.Forms.MessageBox.Show(msg, this.DeviceManager.Translate("DialogTitle.Info","Hinweis"), System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Information);
                        // A value that Parse rewrote also keeps the dialog open. The user sees the
                        // normalized text and has to confirm it with a second OK.
                        error = false;
                    }
                    // The address is stored from the box text, which holds the normalized form
                    // whenever Parse rewrote it.
                    m_itfNetworkProp.DeviceNetwork_Address = m_oTbDeviceNetwork_IPAddress.Text;
                } 
                catch (Exception)
                {
                    // Any parse failure lands here, an empty box included, and the stored address
                    // keeps its earlier value.
                    System.Windows.Forms.MessageBox.Show(this.DeviceManager.Translate("Device_ChangeNetworkSettings_Dlg.SettingsErr3","Die angegebene Netzwerk Adresse ist keine gültige IP Adresse"),this.DeviceManager.Translate("DialogTitle.Error","Fehler"),System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error);
                    error = false;
                }
                try
                {
                    // The mask gets the same space removal, normalization and notice as the
                    // address. Parse only checks the dotted form here, not whether the bits form a
                    // contiguous mask.
                    m_oTbDeviceNetwork_SubnetMask.Text = m_oTbDeviceNetwork_SubnetMask.Text.Replace(" ", "");
                    IPAddress adrs =  IPAddress.Parse(m_oTbDeviceNetwork_SubnetMask.Text);
                    if (adrs.ToString() != m_oTbDeviceNetwork_SubnetMask.Text)
                    {
                        string msg = string.Format(this.DeviceManager.Translate("Device_ChangeNetworkSettings_Dlg.IPAddressConverted","Die angegebene IP Adresse / Netzwerk Maske&#13;'{0}' wurde in '{1}' umgewandelt.&#13;Es wurde eine unvollständige IP Adresse / Netzwerk Maske&#13;oder ein anderes Zahlensystem erkannt:&#13; - Oktales Zahlensystem ist gekennzeichnet durch eine führende '0'&#13; - Haxadezimales Zahlensystem ist gekennzeichnet durch ein führendes '0x'&#13;&#13;Bitte prüfen Sie die IP Adresse / Netzwerk Maske."), m_oTbDeviceNetwork_SubnetMask.Text, adrs.ToString());
                        m_oTbDeviceNetwork_SubnetMask.Text = adrs.ToString();
                        System.Windows.Forms.MessageBox.Show(msg, this.DeviceManager.Translate("DialogTitle.Info","Hinweis"), System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Information);
                        error = false;
                    }
                    // The mask is stored in its normalized form even when the notice above was
                    // shown.
                    m_itfNetworkProp.DeviceNetwork_Mask = adrs.ToString();
                } 
                catch (Exception)
                {
                    // The stored mask keeps its earlier value when parsing fails.
                    System.Windows.Forms.MessageBox.Show(this.DeviceManager.Translate("Device_ChangeNetworkSettings_Dlg.SettingsErr4","Die angegebene Netzwerk Maske ist keine gültige Maske"),this.DeviceManager.Translate("DialogTitle.Error","Fehler"),System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error);
                    error = false;
                }
                // An empty gateway box is accepted and stores an empty gateway. Only non-empty
                // text has to parse as an address.
                if (m_oTbDeviceNetwork_Gateway.Text.Length > 0) 
                {
                    try
                    {
                        m_oTbDeviceNetwork_Gateway.Text = m_oTbDeviceNetwork_Gateway.Text.Replace(" ","");
                        IPAddress adrs =  IPAddress.Parse(m_oTbDeviceNetwork_Gateway.Text);
                        if (adrs.ToString() != m_oTbDeviceNetwork_Gateway.Text)
                        {
                            string msg = string.Format(this.DeviceManager.Translate("Device_ChangeNetworkSettings_Dlg.IPAddressConverted","Die angegebene IP Adresse / Netzwerk Maske&#13;'{0}' wurde in '{1}' umgewandelt.&#13;Es wurde eine unvollständige IP Adresse / Netzwerk Maske&#13;oder ein anderes Zahlensystem erkannt:&#13; - Oktales Zahlensystem ist gekennzeichnet durch eine führende '0'&#13; - Haxadezimales Zahlensystem ist gekennzeichnet durch ein führendes '0x'&#13;&#13;Bitte prüfen Sie die IP Adresse / Netzwerk Maske."), m_oTbDeviceNetwork_Gateway.Text, adrs.ToString());
                            m_oTbDeviceNetwork_Gateway.Text = adrs.ToString();
                            System.Windows.Forms.MessageBox.Show(msg, this.DeviceManager.Translate("DialogTitle.Info","Hinweis"), System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Information);
                            error = false;
                        }
                        // As with the mask, the normalized text is stored even when the notice
                        // above kept the dialog open.
                        m_itfNetworkProp.DeviceNetwork_Gateway = adrs.ToString();
                    } 
                    catch (Exception)
                    {
                        System.Windows.Forms.MessageBox.Show(this.DeviceManager.Translate("Device_ChangeNetworkSettings_Dlg.SettingsErr5","Die angegebene Gateway Adresse ist keine gültige IP Adresse"),this.DeviceManager.Translate("DialogTitle.Error","Fehler"),System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error);
                        error = false;
                    }
                } 
                else m_itfNetworkProp.DeviceNetwork_Gateway = "";
            }


            int selIndex = m_oCoBDeviceNetwork_MulticastTTL.SelectedIndex;
            int selVal = 1;
            // These indexes must match the item order added in Translate and the reverse mapping
            // in the Load handler. Any unknown selection is saved as TTL 1.
            switch (selIndex) 
            {
                case 0: {selVal = 1; break;} // local network
                case 1: {selVal = 2; break;}  // local network + one router
                case 2: {selVal = 32; break;}  // site
                case 3: {selVal = 64; break;}  // region
                case 4: {selVal = 255; break;}  // world
                default: {selVal = 1; break;}
            }
            // The TTL is written whether or not earlier checks failed, so after any OK click the
            // stored TTL matches the current list selection.
            m_itfNetworkProp.DeviceNetwork_Search_TTL = selVal;

            // The warning covers 64 and 255. It is shown even when other checks failed, and it
            // never blocks closing.
            if (m_itfNetworkProp.DeviceNetwork_Search_TTL > 32) System.Windows.Forms.MessageBox.Show(this.DeviceManager.Translate("Device_ChangeNetworkSettings_Dlg.SettingsWarn1","Achtung:\nSicherheitshinweis:\nMit dieser Einstellung kann das Gerät auch von ausserhalb ihrer Firma/Organisation gefunden werden."),this.DeviceManager.Translate("DialogTitle.Warning","Warnung"),System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Exclamation);
            // The dialog closes only when no check failed. Values that passed are already written
            // to the properties either way.
            if (error == true) 
            {
                // Setting DialogResult on a form shown with ShowDialog already ends the modal
                // loop. Close follows it.
                this.DialogResult = DialogResult.OK;
                this.Close();
            }
		}

        /// <summary>
        /// Fills every field with fixed defaults but writes nothing to the properties object, so
        /// the user still has to press OK to keep them. Checking Static raises the CheckedChanged
        /// handlers, which enable the address boxes and both helper buttons before their text is
        /// set.
        /// </summary>
        private void m_oBtnDefaultValues_Click(object sender, System.EventArgs e)
        {
            m_oRaBNetworkAddress_Dynamic.Checked = false;
            m_oRaBNetworkAddress_Static.Checked = true;
            m_oTbDeviceNetwork_IPAddress.Text = "192.168.2.10";
            m_oTbDeviceNetwork_SubnetMask.Text = "255.255.0.0";
            m_oTbDeviceNetwork_Gateway.Text = "";
            m_oTbDeviceNetwork_MessagePort.Text = 10001.ToString();
            m_oTbDeviceNetwork_DataPort.Text = 10000.ToString();
            // On OK, index 2 is saved as TTL 32.
            m_oCoBDeviceNetwork_MulticastTTL.SelectedIndex = 2; // site
        }

        private void m_oLblDeviceNetwork_SubnetMaskTitle_Click(object sender, System.EventArgs e)
        {
        
        }

        private void m_oLblDeviceNetwork_Gateway_Click(object sender, System.EventArgs e)
        {
        
        }

        private void m_oLblDeviceNetwork_AddressTitle_Click(object sender, System.EventArgs e)
        {
        
        }

        /// <summary>
        /// Propose a free address in the local subnet by using subnet mask and host address
        /// in combination with ARP-test
        /// </summary>
        private void m_oBtnPropose_Click(object sender, System.EventArgs e)
        {
            // The wait cursor covers the WMI query and the ARP and ping probes. These run
            // synchronously on the UI thread, so the dialog does not respond until the search
            // returns or fails.
            Cursor oldCursor = System.Windows.Forms.Cursor.Current;
            System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.WaitCursor;
            try
            {
                bool stop = false;
                bool adrsOutsideRange = false;

                // Only adapters with IP enabled are read, in the order WMI returns them. The first
                // adapter that yields a free address wins.
                string query = "SELECT * FROM Win32_NetworkAdapterConfiguration WHERE IPEnabled = 'TRUE'";
                // Win32_NetworkAdapterConfiguration is the standard WMI class for adapter
                // settings. Its IPAddress, IPSubnet and DefaultIPGateway properties are string
                // arrays, and the code below casts them directly.
                ManagementObjectSearcher searcher = new ManagementObjectSearcher(query);
		
                ManagementObjectCollection queryCollection = searcher.Get();
                foreach ( ManagementObject mo in queryCollection ) ///Choosing the Correct index.
                {
                    string[] arrIpAdrresses = (string[])mo["IPAddress"];
                    // An adapter that reports no address list is treated as empty, so the loop
                    // below skips it.
                    if (arrIpAdrresses == null) arrIpAdrresses = new string[]{};

                    for (int index = 0; index < arrIpAdrresses.Length; index++)
                    {
                        // The range flag is reset for each adapter address, so a search that ran
                        // out of range on one address does not stop the next one.
                        adrsOutsideRange = false;
                        if ((arrIpAdrresses[index] != null) &&
                            (arrIpAdrresses[index].Length > 0))
                        {
                            IPAddress deviceAddr = IPAddress.Parse(arrIpAdrresses[index]);
                            // IPv6 entries can share the array with IPv4 entries. They are skipped
                            // because the masking and stepping below work on 32-bit addresses
                            // only.
                            if (deviceAddr.AddressFamily != System.Net.Sockets.AddressFamily.InterNetwork) continue;
                            IPAddress adrs = deviceAddr;
                            // Every address of an adapter is tried with every mask and every
                            // gateway of that adapter, not only with its paired entry.
                            string[] arrSubnetIP = (string[])mo["IPSubnet"];
                            if (arrSubnetIP == null)
                            {
                                // An adapter without a mask gets 0.0.0.0. Its network part is then
                                // zero, and the first candidate becomes 0.0.0.10.
                                arrSubnetIP = new string[1];
                                arrSubnetIP[0] = "0.0.0.0";
                            }
                            for (int indexSN = 0; indexSN < arrSubnetIP.Length; indexSN++)
                            {
                                IPAddress deviceSN = IPAddress.Parse(arrSubnetIP[indexSN]);
                                IPAddress sn = deviceSN;
                                string[] arrGateway = (string[])mo["DefaultIPGateway"];
                                if (arrGateway == null)
                                {
                                    // An adapter without a default gateway gets 0.0.0.0. This is
                                    // the value passed on to IsHostReachable and written to the
                                    // gateway box.
                                    arrGateway = new string[1];
                                    arrGateway[0] = "0.0.0.0";
                                }
                                for (int indexGW = 0; indexGW < arrGateway.Length; indexGW++)
                                {
                                    IPAddress deviceGW = IPAddress.Parse(arrGateway[indexGW]);
                                    // IPv6 gateways are skipped in the same way as IPv6 addresses.
                                    if (deviceGW.AddressFamily != System.Net.Sockets.AddressFamily.InterNetwork) continue;
                                    IPAddress gw = deviceGW;

                                    // mask ip-address. get ip and mask it with subnetmask
                                    // so we know how many bits of the address is used for netid and for hostid
                                    adrs.Address = deviceAddr.Address & deviceSN.Address;

                                    int newHA = (int)adrs.Address;
                                    newHA = IPAddress.HostToNetworkOrder(newHA);
                                    // jump to proposal adress - 10 upper from current address
									newHA += 10;

                                    newHA = IPAddress.NetworkToHostOrder(newHA);
                                    adrs = new IPAddress(newHA);

                                    // Each gateway starts a fresh probe loop at the tenth address
                                    // of the network, so an address rejected for one gateway is
                                    // probed again for the next.
                                    stop = false;
                                    do
                                    {
                                        byte[] macAddr = new byte[6];
                                        // macAddrLen goes in as the buffer size, six bytes.
                                        // SendARP may change it to the length of the MAC it found.
                                        int macAddrLen = (int) macAddr.Length;

									    // A zero result means some host answered ARP for this
									    // address, so it counts as taken and the search goes on.
									    // SrcIP 0 lets Windows pick the interface, and the buffer
									    // must hold at least six bytes for the MAC.
									    if(SendARP((int)adrs.Address, 0, macAddr, ref macAddrLen) == 0)
                                    	    stop = false;
									    else 
                                        {	//Verify that we don't use ping-reply. Only needed for backup-atempt 
                                            try 
                                            {
                                                Ping pingSender = new Ping();
                                                pingSender.Open();
                                                // Only a result of TimeSpan.MaxValue is taken as "no
                                                // reply". Any other result, or an exception from the
                                                // ping, keeps the address marked as taken.
                                                TimeSpan timeout = pingSender.Send(adrs.ToString(), new TimeSpan(0,0,2));
                                                if (timeout == TimeSpan.MaxValue) stop = true;
                                                else stop = false;
                                                pingSender.Close();
                                            }
                                            catch {stop = false;}
                                        }

                                       // A candidate that answered neither ARP nor ping is still
                                       // rejected unless NetworkUtils.IsHostReachable accepts it
                                       // with the adapter's mask and gateway.
                                       if (stop == true && NetworkUtils.IsHostReachable(deviceAddr, deviceSN, deviceGW, adrs, sn, gw) == false)
                                            stop = false;

                                        if (stop == false)
                                        {
                                            // A candidate that was taken or rejected is stepped by
                                            // one, using the same byte swap as the first step.
                                            newHA = (int)adrs.Address;
                                            newHA = IPAddress.HostToNetworkOrder(newHA);
                                            newHA += 1;
                                        
                                            newHA = IPAddress.NetworkToHostOrder(newHA);
									        adrs = new IPAddress(newHA);

                                            //Search upto Max
                                            adrsOutsideRange = ((sn.Address & adrs.Address) == 0) || ((sn.Address & adrs.Address) != (sn.Address & deviceAddr.Address));
                                        }
                                        else 
                                        {
                                            // The first free candidate fills the address, mask and
                                            // gateway boxes and ends the whole search. Nothing is
                                            // stored in the network properties until OK is
                                            // pressed.
                                            m_oTbDeviceNetwork_IPAddress.Text = adrs.ToString();
                                            m_oTbDeviceNetwork_SubnetMask.Text = sn.ToString();
											m_oTbDeviceNetwork_Gateway.Text = gw.ToString();
                                            return;
                                        }
                                    } while (stop == false && adrsOutsideRange == false);
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception e1) 
            {
                // Any exception in the search, such as a WMI value that cannot be parsed, ends the
                // whole proposal. It is only traced, and the boxes keep their old text.
                System.Diagnostics.Trace.WriteLine(" Propose Network Address: " + e1.Message);
            }
            finally
            {
                // This runs on every exit, including the early return, so the wait cursor never
                // stays on.
                System.Windows.Forms.Cursor.Current = oldCursor;
            }
        }

        /// <summary>
        /// Verify that ip-Address, subnetmask and gateway is a valid combination
        /// </summary>
        private void m_oBtnValidate_Click(object sender, System.EventArgs e)
        {
            // Unlike the OK handler, each parse failure here shows its message and returns at
            // once, so later boxes are not checked, and nothing is written to the address, mask or
            // port properties.
            IPAddress deviceAddr;
            // An address of 0 stands for "no gateway" and skips the gateway check below.
            IPAddress deviceGw = new IPAddress(0L);
            try
            {
                m_oTbDeviceNetwork_IPAddress.Text = m_oTbDeviceNetwork_IPAddress.Text.Replace(" ", "");
                IPAddress adrs = IPAddress.Parse(m_oTbDeviceNetwork_IPAddress.Text);
                // Unlike OK, a rewritten value here only shows the notice, and validation goes on
                // with the normalized value.
                if (adrs.ToString() != m_oTbDeviceNetwork_IPAddress.Text)
                {
                    string msg = string.Format(this.DeviceManager.Translate("Device_ChangeNetworkSettings_Dlg.IPAddressConverted","Die angegebene IP Adresse / Netzwerk Maske&#13;'{0}' wurde in '{1}' umgewandelt.&#13;Es wurde eine unvollständige IP Adresse / Netzwerk Maske&#13;oder ein anderes Zahlensystem erkannt:&#13; - Oktales Zahlensystem ist gekennzeichnet durch eine führende '0'&#13; - Haxadezimales Zahlensystem ist gekennzeichnet durch ein führendes '0x'&#13;&#13;Bitte prüfen Sie die IP Adresse / Netzwerk Maske."), m_oTbDeviceNetwork_IPAddress.Text, adrs.ToString());
                    m_oTbDeviceNetwork_IPAddress.Text = adrs.ToString();
                    System.Windows.Forms.MessageBox.Show(msg, this.DeviceManager.Translate("DialogTitle.Info","Hinweis"), System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Information);
                }
                // deviceAddr is assigned only on this path, and the catch below returns, so the
                // variable is always set when the checks further down use it.
                deviceAddr = adrs;
            } 
            catch (Exception)
            {
                System.Windows.Forms.MessageBox.Show(this.DeviceManager.Translate("Device_ChangeNetworkSettings_Dlg.SettingsErr3","Die angegebene Netzwerk Adresse ist keine gültige IP Adresse"),this.DeviceManager.Translate("DialogTitle.Error","Fehler"),System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error);
                return;
            }

            IPAddress deviceMask;
            try
            {
                m_oTbDeviceNetwork_SubnetMask.Text = m_oTbDeviceNetwork_SubnetMask.Text.Replace(" ", "");
                IPAddress adrs =  IPAddress.Parse(m_oTbDeviceNetwork_SubnetMask.Text);
                if (adrs.ToString() != m_oTbDeviceNetwork_SubnetMask.Text)
                {
                    string msg = string.Format(this.DeviceManager.Translate("Device_ChangeNetworkSettings_Dlg.IPAddressConverted","Die angegebene IP Adresse / Netzwerk Maske&#13;'{0}' wurde in '{1}' umgewandelt.&#13;Es wurde eine unvollständige IP Adresse / Netzwerk Maske&#13;oder ein anderes Zahlensystem erkannt:&#13; - Oktales Zahlensystem ist gekennzeichnet durch eine führende '0'&#13; - Haxadezimales Zahlensystem ist gekennzeichnet durch ein führendes '0x'&#13;&#13;Bitte prüfen Sie die IP Adresse / Netzwerk Maske."), m_oTbDeviceNetwork_SubnetMask.Text, adrs.ToString());
                    m_oTbDeviceNetwork_SubnetMask.Text = adrs.ToString();
                    System.Windows.Forms.MessageBox.Show(msg, this.DeviceManager.Translate("DialogTitle.Info","Hinweis"), System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Information);
                }
                // deviceMask is set under the same rule as deviceAddr, so the NetworkUtils calls
                // below never see an unassigned mask.
                deviceMask = adrs;
            } 
            catch (Exception)
            {
                System.Windows.Forms.MessageBox.Show(this.DeviceManager.Translate("Device_ChangeNetworkSettings_Dlg.SettingsErr4","Die angegebene Netzwerk Maske ist keine gültige Maske"),this.DeviceManager.Translate("DialogTitle.Error","Fehler"),System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error);
                return;
            }

            if (m_oTbDeviceNetwork_Gateway.Text.Length > 0) 
            {
                try
                {
                    m_oTbDeviceNetwork_Gateway.Text = m_oTbDeviceNetwork_Gateway.Text.Replace(" ","");
                    IPAddress adrs =  IPAddress.Parse(m_oTbDeviceNetwork_Gateway.Text);
                    if (adrs.ToString() != m_oTbDeviceNetwork_Gateway.Text)
                    {
                        string msg = string.Format(this.DeviceManager.Translate("Device_ChangeNetworkSettings_Dlg.IPAddressConverted","Die angegebene IP Adresse / Netzwerk Maske&#13;'{0}' wurde in '{1}' umgewandelt.&#13;Es wurde eine unvollständige IP Adresse / Netzwerk Maske&#13;oder ein anderes Zahlensystem erkannt:&#13; - Oktales Zahlensystem ist gekennzeichnet durch eine führende '0'&#13; - Haxadezimales Zahlensystem ist gekennzeichnet durch ein führendes '0x'&#13;&#13;Bitte prüfen Sie die IP Adresse / Netzwerk Maske."), m_oTbDeviceNetwork_Gateway.Text, adrs.ToString());
                        m_oTbDeviceNetwork_Gateway.Text = adrs.ToString();
                        System.Windows.Forms.MessageBox.Show(msg, this.DeviceManager.Translate("DialogTitle.Info","Hinweis"), System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Information);
                    }
                    deviceGw = adrs;
                } 
                catch (Exception)
                {
                    System.Windows.Forms.MessageBox.Show(this.DeviceManager.Translate("Device_ChangeNetworkSettings_Dlg.SettingsErr5","Die angegebene Gateway Adresse ist keine gültige IP Adresse"),this.DeviceManager.Translate("DialogTitle.Error","Fehler"),System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error);
                    return;
                }
            } 
            else m_itfNetworkProp.DeviceNetwork_Gateway = "";

            try
            {
                // The box may have been rewritten above, so it is parsed again from its normalized
                // text.
                if (m_oTbDeviceNetwork_Gateway.Text.Length > 0)
                    deviceGw = IPAddress.Parse(m_oTbDeviceNetwork_Gateway.Text);

                // Checks run in a fixed order: gateway against mask, then address against mask,
                // then reachability. The first failure shows its message and stops.
                if ((deviceGw.Address != 0) && (NetworkUtils.ValidateNetworkAddress(deviceGw, deviceMask) != true))
                {
                    System.Windows.Forms.MessageBox.Show(this.DeviceManager.Translate("Device_ChangeNetworkSettings_Dlg.ValidateNetworksettings_Err3","Das angegebene Gateway passt nicht zur angegebenen Netzmaske."),this.DeviceManager.Translate("DialogTitle.Error","Fehler"));
                    return;
                }

                if (NetworkUtils.ValidateNetworkAddress(deviceAddr, deviceMask) != true)
                {
                    System.Windows.Forms.MessageBox.Show(this.DeviceManager.Translate("Device_ChangeNetworkSettings_Dlg.ValidateNetworksettings_Err2","Die angegebene IP-Adresse passt nicht zur angegebenen Netzmaske."),this.DeviceManager.Translate("DialogTitle.Error","Fehler"));
                    return;
                }

                // This three-argument overload takes no candidate address, unlike the six-argument
                // call in Propose. Any exception thrown inside this try block is swallowed without
                // a message, so the user then sees no result at all.
                if (NetworkUtils.IsHostReachable(deviceAddr, deviceMask, deviceGw) == true)
                    System.Windows.Forms.MessageBox.Show(this.DeviceManager.Translate("Device_ChangeNetworkSettings_Dlg.ValidateNetworksettings_OK","Die gegebenen Netzwerkeinstellungen erlauben eine Verbindung zwischen Gerät und diesem PC."),this.DeviceManager.Translate("DialogTitle.Info","Hinweis"));
                else
                    System.Windows.Forms.MessageBox.Show(this.DeviceManager.Translate("Device_ChangeNetworkSettings_Dlg.ValidateNetworksettings_Err1","Mit den gegebenen Netzwerkeinstellungen kann keine Verbindung zu diesem PC aufgebaut werden."),this.DeviceManager.Translate("DialogTitle.Error","Fehler"));		
            }
            catch {}
        }

	}
}
