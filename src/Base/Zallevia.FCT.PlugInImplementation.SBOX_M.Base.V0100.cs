/*
 * Defines three classes that share one namespace. A command package derives from
 * DeviceManager_DataPackage and keeps only a send command name; its request members do nothing. A
 * serializable template class stores one integer under a fixed key. A Windows Forms dialog asks
 * for the old password and for the new password twice, checks the new one, and passes the results
 * back to its caller through public fields. The dialog reads device data from
 * IDevice_NetworkProperties and gets its texts and help support from IDeviceManager.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Resources;
using System.Runtime.Serialization;
using System.Management;
using Zallevia.Common;
using Zallevia.Common.ArchivateSupport;
using Zallevia.FCT.PlugInImplementation.SBOX_M.Interfaces;
using Zallevia.FCT.PlugInImplementation.SBOX_M.Firmware;

namespace Zallevia.FCT.PlugInImplementation.SBOX_M.Base
{
   /// <summary>
   /// Package used only for sending a command; every request-side override returns an empty result
   /// or does nothing.
   /// </summary>
   public class DeviceManager_CommandPackage : DeviceManager_DataPackage
   {
      // - Constructor with Overloading -
      // --------------------------------
      // Send and Receive package 
      public DeviceManager_CommandPackage (string strPackageName)
      {
         // The send name is the given package name with "-C" in front, so "Reset" becomes
         // "-CReset"; the request name stays empty because this package is never requested.
         m_strCommandName_Send   = "-C" + strPackageName;
         m_strCommandName_Request   = "";

         m_usiVersionSend        = 0;
         m_usiVersionReceived    = 0;
         m_usiHeaderDataSend     = 0;
         m_usiHeaderDataReceived = 0;
         // Writes indexes 0 and 1 of the inherited array, so that array must already hold at least
         // two elements when this constructor runs.
         m_caErrorReply [0]      = 0;
         m_caErrorReply [1]      = 0;
      } // constructor: DeviceManager_CommandPackage (string strPackageName)

      /// <summary>
      /// Returns null, so callers get no request payload from a command package.
      /// </summary>
      public override byte [] GetRequestData ()
      {
         return null;
      } // GetRequestData ()

      /// <summary>
      /// Always reports failure without touching the communicator.
      /// </summary>
      public override bool RequestPackage (IDevice_Communicator itfDevice_Communicator)
      {
         return false;
      } // bool RequestPackage (itfDevice_Communicator)

      /// <summary>
      /// Empty on purpose: no completion event is passed on for this package type.
      /// </summary>
      public override void RequestPackageAsync_Ready_Raise (Object sender, RequestPackageAsync_Ready_EventArgs e)
      {
      } // RequestPackageAsync_Ready_Raise (sender, Error_EventArgs)

      /// <summary>
      /// Always returns false, so no asynchronous request is started and the ready handler above is
      /// never reached through this path.
      /// </summary>
      public override bool RequestPackageAsync (IDevice_Communicator itfDevice_Communicator)
      {
         return false;
      } // RequestPackageAsync (itfDevice_Communicator)
   } // class: DeviceManager_CommandPackage : DeviceManager_DataPackage
} // namespace: Zallevia.FCT.PlugInImplementation.SBOX_M.Base

namespace Zallevia.FCT.PlugInImplementation.SBOX_M.Base
{
   /// <summary>
   /// Holds one integer, which it writes to and reads from SerializationInfo under the key
   /// "m_iAbschnitt_Para1".
   /// </summary>
   [Serializable] 
	public class KlassenVorlage : ISerializable
	{
      // - Variables -
      // -------------
      private int m_iAbschnitt_Para1;

      // - Constructor -
      // ---------------
      public KlassenVorlage (int iPara1)
      {
         m_iAbschnitt_Para1 = iPara1;
      } // constructor: KlassenVorlage (...)

      // - Deserialization Constructor -
      // -------------------------------
      protected KlassenVorlage (SerializationInfo oSerInfo, StreamingContext oStrmContext)
      {
         // The success flag from Deserialize is thrown away; if the key is missing, the field is
         // simply left at 0.
         Deserialize (oSerInfo, oStrmContext);
      } // private constructor (deserialize): KlassenVorlage (...)

      // - Destructor: ~KlassenVorlage () -
      // ----------------------------------
      ~KlassenVorlage ()
      {
         // The finalizer calls Dispose, which is empty, so finalization releases nothing.
         Dispose ();
      } // destructor: ~KlassenVorlage ()

      public void Dispose ()
      {
      } // Dispose ()

      // - Serialization -
      // ------------------
      protected bool Deserialize (SerializationInfo oSerInfo, StreamingContext oStrmContext)
      {
         // Returns true when the value was read. A SerializationException, raised for example when
         // the key is missing, resets the field to 0 and returns false.
         bool bErrFlag = true;

         try
         {
            m_iAbschnitt_Para1 = oSerInfo.GetInt32 ("m_iAbschnitt_Para1");
         } // try ()
         catch (SerializationException)
         {
            m_iAbschnitt_Para1 = 0;

            bErrFlag = false;
         } // catch (SerializationException)

         return bErrFlag;
      } // Deserialize ()

      protected void Serialize (SerializationInfo oSerInfo, StreamingContext oStrmContext)
      {
         // This key must match the one Deserialize reads, or a round trip falls back to 0.
         oSerInfo.AddValue ("m_iAbschnitt_Para1", m_iAbschnitt_Para1);
      } // Serialize ()

      /// <summary>
      /// Virtual, so a derived class can add its own values; it should still call this base so the
      /// integer is written.
      /// </summary>
      public virtual void GetObjectData (SerializationInfo oSerInfo, StreamingContext oStrmContext)
      {
         Serialize (oSerInfo, oStrmContext);
      } // GetObjectData ()



      // - Properties -
      // --------------
      public int p_iAbschnitt_Para1
      {
         get
         {
            return m_iAbschnitt_Para1;
         } // get property: p_iAbschnitt_Para1

         set
         {
            // Values outside 0 to 9999 are ignored without notice: setting 10000 keeps the old
            // value. The constructor and Deserialize do not apply this range.
            if ((value >= 0) && (value < 10000))
            {
               m_iAbschnitt_Para1 = value;
            } // if (...)
         } // set property: p_iAbschnitt_Para1
      } // End Property: p_iAbschnitt_Para1

      // - Public Functions -
      // --------------------
      public bool Abschnitt_Func (int iPara1)
      {
         // Always returns false; the argument is not used.
         return false;
      } // Abschnitt_Func ()


   } // public class KlassenVorlage : ISerializable
} // namespace Zallevia.FCT.PlugInImplementation.SBOX_M.Base

namespace Zallevia.FCT.PlugInImplementation.SBOX_M.Base
{
	/// <summary>
	/// Summary description for Device_ChangePassword_Dlg.
	/// </summary>
	public class Device_ChangePassword_Dlg : System.Windows.Forms.Form
	{
		private System.Windows.Forms.TextBox m_oTbOldPassword;
		private System.Windows.Forms.TextBox m_oTbNewPassword;
		private System.Windows.Forms.TextBox m_oTbNewPassword2;
		private System.Windows.Forms.Label   m_oTbInfo;
		private System.Windows.Forms.Label   m_oLblOldPassword;
		private System.Windows.Forms.Label   m_oLblNewPassword;
		private System.Windows.Forms.Label   m_oLblNewPassword2;
      private System.Windows.Forms.Button  m_oBtnOKClose;
      private System.Windows.Forms.Button  m_oBtnCancel;
		private System.Windows.Forms.CheckBox m_oChBStorePassword;
		private System.Windows.Forms.Label  m_oLblDeviceNameTitle;
		private System.Windows.Forms.Label  m_oLblDeviceName;
		private System.Windows.Forms.Label  m_oLblDeviceNetwork_AddressTitle;
		private System.Windows.Forms.Label  m_oLblDeviceNetwork_Address;
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;
		private IDevice_NetworkProperties  m_itfNetworkProp = null;
		private IDeviceManager     m_itfDeviceManager = null;
		/// <summary>
		/// Both interfaces are required. A null argument throws ArgumentNullException before any
		/// control is created.
		/// </summary>
		public Device_ChangePassword_Dlg(IDevice_NetworkProperties itfNetworkProp, IDeviceManager itfDeviceManager)
		{
			if (itfNetworkProp == null)
				throw new ArgumentNullException ("IDevice_NetworkProperties itfNetworkProp", "Device_ChangePassword_Dlg(): Contructor was called with null reference");
			
			if (itfDeviceManager == null)
				throw new ArgumentNullException ("DeviceManager oDeviceManager", "Device_ChangePassword_Dlg(): Contructor was called with null reference");
			m_itfNetworkProp = itfNetworkProp;
			m_itfDeviceManager = itfDeviceManager;

			// Required for Windows Form Designer support
			InitializeComponent();
			// Must follow InitializeComponent, because help support is added to a form whose
			// controls already exist.
			this.DeviceManager.AddHelpSupport (this);

			// Replaces the German designer texts with translated ones; each German string is the
			// fallback passed to Translate.
			Translate ();
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if (disposing)
			{
				if (components != null)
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
         System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(Device_ChangePassword_Dlg));
			this.m_oBtnOKClose = new System.Windows.Forms.Button();
			this.m_oBtnCancel = new System.Windows.Forms.Button();
			this.m_oLblOldPassword = new System.Windows.Forms.Label();
			this.m_oLblNewPassword = new System.Windows.Forms.Label();
			this.m_oLblNewPassword2 = new System.Windows.Forms.Label();
			this.m_oTbOldPassword = new System.Windows.Forms.TextBox();
			this.m_oTbNewPassword = new System.Windows.Forms.TextBox();
			this.m_oTbNewPassword2 = new System.Windows.Forms.TextBox();
			this.m_oTbInfo = new System.Windows.Forms.Label();
			this.m_oChBStorePassword = new System.Windows.Forms.CheckBox();
			this.m_oLblDeviceNameTitle = new System.Windows.Forms.Label();
			this.m_oLblDeviceName = new System.Windows.Forms.Label();
			this.m_oLblDeviceNetwork_AddressTitle = new System.Windows.Forms.Label();
			this.m_oLblDeviceNetwork_Address = new System.Windows.Forms.Label();
			this.SuspendLayout();
			// 
		    // m_oBtnOKClose
		    // 
			this.m_oBtnOKClose.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			this.m_oBtnOKClose.Location = new System.Drawing.Point(64, 312);
			this.m_oBtnOKClose.Name = "m_oBtnOKClose";
			this.m_oBtnOKClose.Size = new System.Drawing.Size(104, 24);
			this.m_oBtnOKClose.TabIndex = 12;
			this.m_oBtnOKClose.Text = "OK";
			this.m_oBtnOKClose.Click += new System.EventHandler(this.m_oBtnOKClose_Click);
			// 
		    // m_oBtnCancel
		    // 
			this.m_oBtnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.m_oBtnCancel.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			this.m_oBtnCancel.Location = new System.Drawing.Point(216, 312);
			this.m_oBtnCancel.Name = "m_oBtnCancel";
			this.m_oBtnCancel.Size = new System.Drawing.Size(104, 24);
			this.m_oBtnCancel.TabIndex = 13;
			this.m_oBtnCancel.Text = "Abbrechen";
			// 
		    // m_oLblOldPassword
		    // 
			this.m_oLblOldPassword.Location = new System.Drawing.Point(8, 160);
			this.m_oLblOldPassword.Name = "m_oLblOldPassword";
			this.m_oLblOldPassword.Size = new System.Drawing.Size(128, 20);
			this.m_oLblOldPassword.TabIndex = 5;
			this.m_oLblOldPassword.Text = "Altes Passwort";
			this.m_oLblOldPassword.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
		    // m_oLblNewPassword
		    // 
			this.m_oLblNewPassword.Location = new System.Drawing.Point(8, 200);
			this.m_oLblNewPassword.Name = "m_oLblNewPassword";
			this.m_oLblNewPassword.Size = new System.Drawing.Size(128, 20);
			this.m_oLblNewPassword.TabIndex = 7;
			this.m_oLblNewPassword.Text = "Neues Passwort";
			this.m_oLblNewPassword.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
		    // m_oLblNewPassword2
		    // 
			this.m_oLblNewPassword2.Location = new System.Drawing.Point(8, 232);
			this.m_oLblNewPassword2.Name = "m_oLblNewPassword2";
			this.m_oLblNewPassword2.Size = new System.Drawing.Size(128, 24);
			this.m_oLblNewPassword2.TabIndex = 9;
			this.m_oLblNewPassword2.Text = "Neues Passwort (wiederholen)";
			this.m_oLblNewPassword2.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
		    // m_oTbOldPassword
		    // 
			this.m_oTbOldPassword.Location = new System.Drawing.Point(168, 160);
			this.m_oTbOldPassword.MaxLength = 255;
			this.m_oTbOldPassword.Name = "m_oTbOldPassword";
			this.m_oTbOldPassword.PasswordChar = '*';
			this.m_oTbOldPassword.Size = new System.Drawing.Size(208, 20);
			this.m_oTbOldPassword.TabIndex = 6;
			this.m_oTbOldPassword.Text = "";
			// 
		    // m_oTbNewPassword
		    // 
			this.m_oTbNewPassword.Location = new System.Drawing.Point(168, 200);
			this.m_oTbNewPassword.MaxLength = 255;
			this.m_oTbNewPassword.Name = "m_oTbNewPassword";
			this.m_oTbNewPassword.PasswordChar = '*';
			this.m_oTbNewPassword.Size = new System.Drawing.Size(208, 20);
			this.m_oTbNewPassword.TabIndex = 8;
			this.m_oTbNewPassword.Text = "";
			// 
		    // m_oTbNewPassword2
		    // 
			this.m_oTbNewPassword2.Location = new System.Drawing.Point(168, 232);
			this.m_oTbNewPassword2.MaxLength = 255;
			this.m_oTbNewPassword2.Name = "m_oTbNewPassword2";
			this.m_oTbNewPassword2.PasswordChar = '*';
			this.m_oTbNewPassword2.Size = new System.Drawing.Size(208, 20);
			this.m_oTbNewPassword2.TabIndex = 10;
			this.m_oTbNewPassword2.Text = "";
			// 
		    // m_oTbInfo
		    // 
			this.m_oTbInfo.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this.m_oTbInfo.Dock = System.Windows.Forms.DockStyle.Top;
			this.m_oTbInfo.Location = new System.Drawing.Point(0, 0);
			this.m_oTbInfo.Name = "m_oTbInfo";
			this.m_oTbInfo.Size = new System.Drawing.Size(384, 80);
			this.m_oTbInfo.TabIndex = 0;
			this.m_oTbInfo.Text = "Das Gerätepasswort dient zum Schutz vor unberechtigten Zugriffen. Wählen Sie das P" +
				"asswort entsprechend den Sicherheitsrichtlinien Ihrer Organisation. Achtung: Bei" +
				" Verlust des Passwortes gibt es keine Möglichkeit mehr sich mit dem Gerät zu ver" +
				"binden. Kontaktieren Sie in diesem Fall den Zallevia Service.";
			this.m_oTbInfo.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
		    // m_oChBStorePassword
		    // 
			this.m_oChBStorePassword.CheckAlign = System.Drawing.ContentAlignment.MiddleRight;
			this.m_oChBStorePassword.Location = new System.Drawing.Point(8, 264);
			this.m_oChBStorePassword.Name = "m_oChBStorePassword";
			this.m_oChBStorePassword.Size = new System.Drawing.Size(176, 32);
			this.m_oChBStorePassword.TabIndex = 11;
			this.m_oChBStorePassword.Text = "Passwort für nächsten Verbindungsaufbau merken";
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
			// Device_ChangePassword_Dlg
			// 
			this.AcceptButton = this.m_oBtnOKClose;
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.CancelButton = this.m_oBtnCancel;
			this.ClientSize = new System.Drawing.Size(384, 341);
			this.Controls.Add(this.m_oLblDeviceNetwork_AddressTitle);
			this.Controls.Add(this.m_oLblDeviceNetwork_Address);
			this.Controls.Add(this.m_oLblDeviceNameTitle);
			this.Controls.Add(this.m_oLblDeviceName);
			this.Controls.Add(this.m_oChBStorePassword);
			this.Controls.Add(this.m_oTbInfo);
			this.Controls.Add(this.m_oTbOldPassword);
			this.Controls.Add(this.m_oTbNewPassword);
			this.Controls.Add(this.m_oTbNewPassword2);
			this.Controls.Add(this.m_oLblOldPassword);
			this.Controls.Add(this.m_oBtnOKClose);
			this.Controls.Add(this.m_oBtnCancel);
			this.Controls.Add(this.m_oLblNewPassword);
			this.Controls.Add(this.m_oLblNewPassword2);
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.Name = "Device_ChangePassword_Dlg";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "Passwort des Geräts ändern";
			this.Load += new System.EventHandler(this.Device_ChangePassword_Dlg_Load);
			this.ResumeLayout(false);
		}
		#endregion

		/// Public Read-Only Properties
		public IDevice_NetworkProperties NetworkProperties
		{
			get
			{
				return m_itfNetworkProp;
			}
		}

		public IDeviceManager DeviceManager
		{
			get
			{
				return m_itfDeviceManager;
			}
		}


		protected void Translate ()
		{
			if (this.DeviceManager != null)
			{
				this.Text = this.DeviceManager.Translate ("Device_ChangePassword_Dlg.Title", "Passwort des Geräts ändern");
				m_oTbInfo.Text = this.DeviceManager.Translate ("Device_ChangePassword_Dlg.m_oTbInfo", "Das Gerätepasswort dient zum Schutz vor unberechtigten Zugriffen. Wählen Sie das Passwort entsprechend den Sicherheitsrichtlinien Ihrer Organisation. Achtung: Bei Verlust des Passwortes gibt es keine Möglichkeit mehr sich mit dem Gerät zu verbinden. Kontaktieren Sie in diesem Fall den Zallevia Service.");

				m_oLblDeviceNetwork_AddressTitle.Text = this.DeviceManager.Translate ("CommonTitle.Address", "Netzwerkadresse");
				m_oLblDeviceNameTitle.Text = this.DeviceManager.Translate ("CommonTitle.DeviceName", "Gerätename");
				m_oLblOldPassword.Text = this.DeviceManager.Translate ("Device_ChangePassword_Dlg.m_oLblOldPassword", "Altes Passwort");
				m_oLblNewPassword.Text = this.DeviceManager.Translate ("Device_ChangePassword_Dlg.m_oLblNewPassword", "Neues Passwort");
				m_oLblNewPassword2.Text = this.DeviceManager.Translate ("Device_ChangePassword_Dlg.m_oLblNewPassword2", "Neues Passwort (wiederholen)");
				m_oChBStorePassword.Text = this.DeviceManager.Translate ("Device_ChangePassword_Dlg.m_oChBStorePassword", "Passwort für nächsten Verbindungsaufbau merken");
				m_oBtnOKClose.Text = this.DeviceManager.Translate ("DialogTitle.OK", "OK");
				m_oBtnCancel.Text = this.DeviceManager.Translate ("DialogTitle.Cancel", "Abbrechen");
			}
		}

		/// <summary>
		/// Results the caller reads once ShowDialog returns OK. m_bStorePassword is also an input:
		/// Load copies it into the checkbox, so set it before showing the dialog.
		/// </summary>
		public string m_strCurrentPassword;
		public string m_strNewPassword;
		public bool   m_bStorePassword;
		private void m_oBtnOKClose_Click(object sender, System.EventArgs e)
		{
         bool bErrorFlag = true;

         // Checks run in order and only the first failure is reported. First the two new entries
         // must match, and on a mismatch both are cleared. Then the length must be 5 to 64
         // characters, so "abcd" is rejected. Last, no space, dot, semicolon, comma or tab is
         // allowed, so "ab cde" is rejected.
         if (m_oTbNewPassword.Text != m_oTbNewPassword2.Text)
         {
            System.Windows.Forms.MessageBox.Show (this.DeviceManager.Translate ("Device_ChangePassword_Dlg.PwdErr1", "Passwort Wiederholung stimmt nicht überein, bitte Passwörter erneut eingeben"), this.DeviceManager.Translate ("DialogTitle.Error", "Fehler"), System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error);
            m_oTbNewPassword.Text  = "";
            m_oTbNewPassword2.Text = "";
            bErrorFlag = false;
         }
         else if (m_oTbNewPassword.Text.Length < 5 || m_oTbNewPassword.Text.Length > 64)
         {
            System.Windows.Forms.MessageBox.Show (this.DeviceManager.Translate ("Device_ChangePassword_Dlg.PwdErr2", "Es wurde ein zu kurzes neues Passwort eingegeben, bitte Passwort mit mindestens 5 Zeichen eingeben."), this.DeviceManager.Translate ("DialogTitle.Error", "Fehler"), System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error);
            bErrorFlag = false;
         }
         else if (m_oTbNewPassword.Text.IndexOfAny (new char [] {' ', '.', ';', ',', '\t'}) >= 0)
         {
            System.Windows.Forms.MessageBox.Show (this.DeviceManager.Translate ("Device_ChangePassword_Dlg.PwdErr3", "Es wurden ungültige Zeichen für das neues Passwort eingegeben, bitte im Passwort keine Trennzeichen wie Komma, Leerzeichen, Tab etc. verwenden"), this.DeviceManager.Translate ("DialogTitle.Error", "Fehler"), System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error);
            bErrorFlag = false;
         }

         // On any failure the form stays open with no DialogResult set, so the user can correct
         // the input. The old password is copied as typed and is not checked here.
         if (bErrorFlag == true)
         {
            m_strCurrentPassword = m_oTbOldPassword.Text;
            m_strNewPassword     = m_oTbNewPassword.Text;
            m_bStorePassword     = m_oChBStorePassword.Checked;

            // An exact, case-sensitive match with this fixed literal only shows a warning; the
            // password is still accepted.
            if ("Zallevia" == m_strNewPassword)
               System.Windows.Forms.MessageBox.Show (this.DeviceManager.Translate ("Device_ChangePassword_Dlg.PwdErr4", "Achtung: Sie wollen das Auslieferungspasswort als neues Passwort verwenden, dies stellt ein Sicherheitsrisiko dar. Bitte ändern Sie das Passwort des Gerätes umgehend !"), this.DeviceManager.Translate ("DialogTitle.Warning", "Warnung"), System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Warning);

            // Setting DialogResult on a modal form ends ShowDialog with OK; Close then closes the
            // form.
            this.DialogResult = System.Windows.Forms.DialogResult.OK;
  			   this.Close ();
         }

		}

		/// <summary>
		/// Fills the device name and display address from the network properties when the form
		/// loads, and presets the checkbox from the field the caller set.
		/// </summary>
		private void Device_ChangePassword_Dlg_Load(object sender, System.EventArgs e)
		{
			m_oLblDeviceName.Text = NetworkProperties.DeviceName;
			m_oLblDeviceNetwork_Address.Text = NetworkProperties.GetDisplayAddress ();
			m_oChBStorePassword.Checked = m_bStorePassword;
		}
	} // class:  Device_ChangePassword_Dlg : System.Windows.Forms.Form
} // namespace Zallevia.FCT.PlugInImplementation.SBOX_M.Base
