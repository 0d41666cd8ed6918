/*
 * Shows a modal dialog that asks for a device password. The caller builds it with a DeviceManager,
 * fills the public name, address and store-choice fields, then shows it. Load copies those fields
 * into the controls. OK accepts only a non-empty password, writes the password and store choice
 * back, and closes with DialogResult.OK. Cancel closes through its preset DialogResult and leaves
 * the fields as the caller set them. When the manager has a plug-in module, Translate swaps the
 * German designer texts for translated ones by key.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using Zallevia.FCT.PlugInImplementation.SBOX_M.Interfaces;



namespace Zallevia.FCT.PlugInImplementation.SBOX_M.Base
{
	/// <summary>
	/// Summary description for Device_EnterPassword_Dlg.
	/// </summary>
	public class Device_EnterPassword_Dlg : System.Windows.Forms.Form
	{
		// Variable and constant definitions
		public string m_strDisplayNetwork_Address;
		/// <summary>
		/// The caller sets the name, address and initial store choice before showing the dialog.
		/// Load copies them into the controls.
		/// </summary>
		public string m_strDeviceName;
		/// <summary>
		/// Written only by the OK handler, so after Cancel it holds whatever the caller assigned,
		/// or null.
		/// </summary>
		public string m_strPassword ;
		/// <summary>
		/// Defaults to true, so the checkbox starts checked unless the caller clears it first.
		/// </summary>
		public bool m_bStorePassword = true ;

		// Control definitions
		private System.Windows.Forms.Label m_oTbInfo;
		private System.Windows.Forms.Button m_oBtnOKClose;
		private System.Windows.Forms.Button m_oBtnCancel;
		private System.Windows.Forms.CheckBox m_oChBStorePassword;
		private System.Windows.Forms.Label m_oLblPassword;
		private System.Windows.Forms.TextBox m_oTbPassword;
		private System.Windows.Forms.Label m_oLblDeviceNetwork_AddressTitle;
		private System.Windows.Forms.Label m_oLblDeviceNetwork_Address;
		private System.Windows.Forms.Label m_oLblDeviceNameTitle;
		private System.Windows.Forms.Label m_oLblDeviceName;
		private System.ComponentModel.Container components = null;

		/////////////////////////////////////////////////////////////////////////////
		DeviceManager m_oDeviceManager = null ;
		/////////////////////////////////////////////////////////////////////////////
		public Device_EnterPassword_Dlg(DeviceManager oDeviceManagerRef)
		{
			// Rejected here because AddHelpSupport and Translate use the manager straight away in
			// this constructor.
			if( oDeviceManagerRef == null )
				throw new System.ArgumentNullException( "DeviceManager oDeviceManagerRef", "Device_EnterPassword_Dlg(): Contructor was called with null reference" );

			// Stored first because AddHelpSupport and Translate both reach the plug-in module
			// through this field.
			m_oDeviceManager = oDeviceManagerRef ;
			// Required for Windows Form Designer support
			InitializeComponent();
			// Runs after InitializeComponent because help support and translation work on controls
			// that must already exist.
			m_oDeviceManager.AddHelpSupport( this );
			Translate();
		}

		protected override void Dispose( bool disposing )
		{
			// Only an explicit Dispose releases the designer container; the finalizer path skips
			// it and goes straight to the base class.
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}
		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(Device_EnterPassword_Dlg));
			this.m_oTbInfo = new System.Windows.Forms.Label();
			this.m_oTbPassword = new System.Windows.Forms.TextBox();
			this.m_oLblPassword = new System.Windows.Forms.Label();
			this.m_oBtnOKClose = new System.Windows.Forms.Button();
			this.m_oBtnCancel = new System.Windows.Forms.Button();
			this.m_oChBStorePassword = new System.Windows.Forms.CheckBox();
			this.m_oLblDeviceNetwork_AddressTitle = new System.Windows.Forms.Label();
			this.m_oLblDeviceNetwork_Address = new System.Windows.Forms.Label();
			this.m_oLblDeviceNameTitle = new System.Windows.Forms.Label();
			this.m_oLblDeviceName = new System.Windows.Forms.Label();
			this.SuspendLayout();
			// 
			// m_oTbInfo
			// 
			this.m_oTbInfo.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this.m_oTbInfo.Dock = System.Windows.Forms.DockStyle.Top;
			this.m_oTbInfo.Location = new System.Drawing.Point(0, 0);
			this.m_oTbInfo.Name = "m_oTbInfo";
			this.m_oTbInfo.Size = new System.Drawing.Size(384, 80);
			this.m_oTbInfo.TabIndex = 0;
			this.m_oTbInfo.Text = "Für den Verbindungsaufbau wird ein Passwort benötigt. Das Gerätepasswort dient zum" +
				" Schutz vor unberechtigten Zugriffen. Geben Sie das Passwort des Gerätes ein. Das" +
				" Passwort kann gepeichert werden; damit entfällt die Passworteingabe bei der näch" +
				"sten Verbindung. ";
			this.m_oTbInfo.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// m_oTbPassword
			// 
			this.m_oTbPassword.Location = new System.Drawing.Point(168, 160);
			this.m_oTbPassword.MaxLength = 255;
			this.m_oTbPassword.Name = "m_oTbPassword";
			this.m_oTbPassword.PasswordChar = '*';
			this.m_oTbPassword.Size = new System.Drawing.Size(208, 20);
			this.m_oTbPassword.TabIndex = 6;
			this.m_oTbPassword.Text = "";
			// 
			// m_oLblPassword
			// 
			this.m_oLblPassword.Location = new System.Drawing.Point(8, 160);
			this.m_oLblPassword.Name = "m_oLblPassword";
			this.m_oLblPassword.Size = new System.Drawing.Size(128, 16);
			this.m_oLblPassword.TabIndex = 5;
			this.m_oLblPassword.Text = "Passwort";
			this.m_oLblPassword.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// m_oBtnOKClose
			// 
			this.m_oBtnOKClose.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			this.m_oBtnOKClose.Location = new System.Drawing.Point(56, 240);
			this.m_oBtnOKClose.Name = "m_oBtnOKClose";
			this.m_oBtnOKClose.Size = new System.Drawing.Size(104, 24);
			this.m_oBtnOKClose.TabIndex = 8;
			this.m_oBtnOKClose.Text = "OK";
			this.m_oBtnOKClose.Click += new System.EventHandler(this.m_oBtnOKClose_Click);
			// 
			// m_oBtnCancel
			// 
			this.m_oBtnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.m_oBtnCancel.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			this.m_oBtnCancel.Location = new System.Drawing.Point(208, 240);
			this.m_oBtnCancel.Name = "m_oBtnCancel";
			this.m_oBtnCancel.Size = new System.Drawing.Size(104, 24);
			this.m_oBtnCancel.TabIndex = 9;
			this.m_oBtnCancel.Text = "Abbrechen";
			// 
			// m_oChBStorePassword
			// 
			this.m_oChBStorePassword.CheckAlign = System.Drawing.ContentAlignment.MiddleRight;
			this.m_oChBStorePassword.Location = new System.Drawing.Point(8, 192);
			this.m_oChBStorePassword.Name = "m_oChBStorePassword";
			this.m_oChBStorePassword.Size = new System.Drawing.Size(176, 32);
			this.m_oChBStorePassword.TabIndex = 7;
			this.m_oChBStorePassword.Text = "Passwort für nächsten Verbindungsaubau merken";
			// 
			// m_oLblDeviceNetwork_AddressTitle
			// 
			this.m_oLblDeviceNetwork_AddressTitle.Location = new System.Drawing.Point(8, 112);
			this.m_oLblDeviceNetwork_AddressTitle.Name = "m_oLblDeviceNetwork_AddressTitle";
			this.m_oLblDeviceNetwork_AddressTitle.Size = new System.Drawing.Size(128, 20);
			this.m_oLblDeviceNetwork_AddressTitle.TabIndex = 3;
			this.m_oLblDeviceNetwork_AddressTitle.Text = "Netzwerkadresse";
			this.m_oLblDeviceNetwork_AddressTitle.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// m_oLblDeviceNetwork_Address
			// 
			this.m_oLblDeviceNetwork_Address.Location = new System.Drawing.Point(168, 112);
			this.m_oLblDeviceNetwork_Address.Name = "m_oLblDeviceNetwork_Address";
			this.m_oLblDeviceNetwork_Address.Size = new System.Drawing.Size(208, 20);
			this.m_oLblDeviceNetwork_Address.TabIndex = 4;
			this.m_oLblDeviceNetwork_Address.Text = "Adresse";
			this.m_oLblDeviceNetwork_Address.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// m_oLblDeviceNameTitle
			// 
			this.m_oLblDeviceNameTitle.Location = new System.Drawing.Point(8, 88);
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
			this.m_oLblDeviceName.Location = new System.Drawing.Point(168, 88);
			this.m_oLblDeviceName.Name = "m_oLblDeviceName";
			this.m_oLblDeviceName.Size = new System.Drawing.Size(208, 20);
			this.m_oLblDeviceName.TabIndex = 2;
			this.m_oLblDeviceName.Text = "Name";
			this.m_oLblDeviceName.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// Device_EnterPassword_Dlg
			// 
			this.AcceptButton = this.m_oBtnOKClose;
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.CancelButton = this.m_oBtnCancel;
			this.ClientSize = new System.Drawing.Size(384, 269);
			this.Controls.Add(this.m_oLblDeviceNetwork_AddressTitle);
			this.Controls.Add(this.m_oLblDeviceNetwork_Address);
			this.Controls.Add(this.m_oLblDeviceNameTitle);
			this.Controls.Add(this.m_oLblDeviceName);
			this.Controls.Add(this.m_oChBStorePassword);
			this.Controls.Add(this.m_oTbInfo);
			this.Controls.Add(this.m_oTbPassword);
			this.Controls.Add(this.m_oLblPassword);
			this.Controls.Add(this.m_oBtnOKClose);
			this.Controls.Add(this.m_oBtnCancel);
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.Name = "Device_EnterPassword_Dlg";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "Passwort des Geräts eingeben";
			this.Load += new System.EventHandler(this.Device_EnterPassword_Dlg_Load);
			this.ResumeLayout(false);

		}
		#endregion
		/////////////////////////////////////////////////////////////////////////////
		public Zallevia.FCT.PlugInImplementation.SBOX_M.Base.Interfaces.IDevicePlugInModule_SBOX_M PlugInModule
		{
			// Returns null when there is no manager. Translate checks the manager's module itself
			// and then calls through this property.
			get
			{
				if( m_oDeviceManager == null )
					return( null );
				return( m_oDeviceManager.PlugInModule );
			}
		}
		/////////////////////////////////////////////////////////////////////////////
		protected void Translate()
		{
			// Without a plug-in module, the German designer texts stay as they are.
			if( m_oDeviceManager.PlugInModule != null )
			{
				this.Text = PlugInModule.Translate( "Device_EnterPassword_Dlg.Title", this.Text );
				// Unlike the other controls, the fallback here is a literal text rather than the
				// control's current Text.
				m_oTbInfo.Text = PlugInModule.Translate( "Device_EnterPassword_Dlg.m_oTbInfo", 
					"Für den Verbindungsaufbau wird ein Passwort benötigt. Das Gerätepasswort dient zum Schutz vor unberechtigten Zugriffen. Geben Sie das Passwort des Gerätes ein. Das Passwort kann gepeichert werden; damit entfällt die Passworteingabe bei der nächsten Verbindung." );
				m_oChBStorePassword.Text = PlugInModule.Translate( "Device_EnterPassword_Dlg.m_oChBStorePassword", m_oChBStorePassword.Text );
				m_oLblPassword.Text = PlugInModule.Translate( "Device_EnterPassword_Dlg.m_oLblPassword", m_oLblPassword.Text );

				// These two labels and the buttons use general keys, not keys prefixed with this
				// dialog's name.
				m_oLblDeviceNetwork_AddressTitle.Text = PlugInModule.Translate( "CommonTitle.Address", m_oLblDeviceNetwork_AddressTitle.Text );
				m_oLblDeviceNameTitle.Text = PlugInModule.Translate( "CommonTitle.DeviceName", m_oLblDeviceNameTitle.Text );

				m_oBtnOKClose.Text = PlugInModule.Translate( "DialogTitle.OK", m_oBtnOKClose.Text );
				m_oBtnCancel.Text = PlugInModule.Translate( "DialogTitle.Cancel", m_oBtnCancel.Text );
			}
		}
		/////////////////////////////////////////////////////////////////////////
		private void m_oBtnOKClose_Click(object sender, System.EventArgs e)
		{
			bool bValid = true ;

			// Only the length is tested, so a password of a single space (length 1) passes.
			if( m_oTbPassword.Text.Length == 0 )
			{
				System.Windows.Forms.MessageBox.Show("Bitte Passwort eingeben") ;
				bValid = false ;
			}
			// When validation fails, no DialogResult is set and the dialog stays open for another
			// try.
			if( bValid == true )
			{
				m_strPassword = m_oTbPassword.Text ;
				// Both values are written only on OK. After Cancel they keep whatever the caller
				// set.
				m_bStorePassword = m_oChBStorePassword.Checked ;

				// The factory default password is still accepted. The user only gets a warning,
				// and the dialog then closes with OK.
				if( "Zallevia" == m_strPassword )
					System.Windows.Forms.MessageBox.Show( 
						m_oDeviceManager.Translate( "Device_EnterPassword_Dlg.Warning1", 
							"Achtung: Sie verwenden das Auslieferungspasswort, dies stellt ein Sicherheitsrisiko dar. Bitte ändern Sie das Passwort des Gerätes umgehend !" ), 
						m_oDeviceManager.Translate( "DialogTitle.Warning", "Warnung" ), 
						MessageBoxButtons.OK,
						MessageBoxIcon.Warning ) ;

				// The OK button has no DialogResult of its own, so the dialog closes with OK only here.
				this.DialogResult = DialogResult.OK;
				// DialogResult is set before Close, so ShowDialog returns OK to the caller.
				this.Close();
			}
		}
		/////////////////////////////////////////////////////////////////////////
		private void Device_EnterPassword_Dlg_Load(object sender, System.EventArgs e)
		{
			// Load runs after the caller has filled the public fields, so values set after
			// construction still appear.
			m_oLblDeviceName.Text = m_strDeviceName ;
			m_oLblDeviceNetwork_Address.Text = m_strDisplayNetwork_Address ;
			// With the field's default of true, the box starts checked unless the caller cleared
			// the field before showing the dialog.
			m_oChBStorePassword.Checked = m_bStorePassword ;
		}
		/////////////////////////////////////////////////////////////////////////
	}
}
