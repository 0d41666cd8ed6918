using System;
using System.Drawing;
using System.ComponentModel;
using Zallevia.FCT.PlugInImplementation.SBOX_M.Interfaces;
using Zallevia.FCT.PlugInImplementation.SBOX_M.Base.Interfaces;
using System.Windows.Forms;
using System.Net;

namespace Zallevia.FCT.PlugInImplementation.SBOX_M.Base
{
	/// <summary>
	/// Summary description for Device_NetworkProperty_Dlg.
	/// </summary>
	public class Device_NetworkProperty_Dlg : System.Windows.Forms.Form
	{

		// --Class fields ________________________________________________________
		private System.Windows.Forms.Label m_oTbInfo;
		private System.Windows.Forms.TextBox m_oTbDeviceNetwork_IPAddress;
		private System.Windows.Forms.TextBox m_oTbDeviceNetwork_MessagePort;
		private System.Windows.Forms.TextBox m_oTbDeviceNetwork_DataPort;
		private System.Windows.Forms.Label m_oLblDeviceNetwork_Address;
		private System.Windows.Forms.Label m_oLblDeviceNetwork_MessagePort;
		private System.ComponentModel.Container components = null;
		private DeviceManager m_oDeviceManager = null;
		private System.Windows.Forms.Label m_oLblDeviceNetwork_DataPort;
		private System.Windows.Forms.Label m_oLblUseProxy;
		private System.Windows.Forms.CheckBox m_ChbUseProxy;
		/// <summary>
		/// Edited in place; the caller reads the accepted values from here after DialogResult.OK.
		/// </summary>
		public Device_NetworkProperties m_oDevice_NetworkProperties = null;
		private System.Windows.Forms.Button m_oBtnOKClose;
		private System.Windows.Forms.Button m_oBtnCancel;
		private System.Windows.Forms.Button m_oBtnDefaultValues;
		// --- EOF Class fields ___________________________________________________

		// --Constructors/Destructors _____________________________________________
		public Device_NetworkProperty_Dlg(DeviceManager oDeviceManager, Device_NetworkProperties oDevice_NetworkProperties)
		{
			if(oDeviceManager == null)
				throw new System.ArgumentNullException("DeviceManager oDeviceManager", "Device_NetworkDiscoveryProperties_Dlg(): Contructor was called with null reference");
			m_oDeviceManager = oDeviceManager;

			if(oDevice_NetworkProperties == null)
				throw new System.ArgumentNullException("Device_NetworkProperties oDevice_NetworkProperties", "Device_NetworkProperty_Dlg(): Contructor was called with null reference");
			m_oDevice_NetworkProperties = oDevice_NetworkProperties;

			// Controls must exist before Translate writes their texts, and m_oDeviceManager must
			// already be set because Translate reads it.
			InitializeComponent();

			m_oDeviceManager.AddHelpSupport(this);
			Translate();
		}
		// --- EOF Constructors/Destructors __________________________________________

		// --Methods ______________________________________________________________	
		protected override void Dispose( bool disposing )
		{
			if( disposing )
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
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(Device_NetworkProperty_Dlg));
			this.m_oTbDeviceNetwork_IPAddress = new System.Windows.Forms.TextBox();
			this.m_oTbDeviceNetwork_MessagePort = new System.Windows.Forms.TextBox();
			this.m_oTbDeviceNetwork_DataPort = new System.Windows.Forms.TextBox();
			this.m_oLblDeviceNetwork_Address = new System.Windows.Forms.Label();
			this.m_oLblDeviceNetwork_MessagePort = new System.Windows.Forms.Label();
			this.m_oLblDeviceNetwork_DataPort = new System.Windows.Forms.Label();
			this.m_oBtnOKClose = new System.Windows.Forms.Button();
			this.m_oBtnCancel = new System.Windows.Forms.Button();
			this.m_ChbUseProxy = new System.Windows.Forms.CheckBox();
			this.m_oLblUseProxy = new System.Windows.Forms.Label();
			this.m_oTbInfo = new System.Windows.Forms.Label();
			this.m_oBtnDefaultValues = new System.Windows.Forms.Button();
			this.SuspendLayout();
			//
			// m_oTbDeviceNetwork_IPAddress
			//
			this.m_oTbDeviceNetwork_IPAddress.Location = new System.Drawing.Point(184, 88);
			this.m_oTbDeviceNetwork_IPAddress.Name = "m_oTbDeviceNetwork_IPAddress";
			this.m_oTbDeviceNetwork_IPAddress.Size = new System.Drawing.Size(176, 20);
			this.m_oTbDeviceNetwork_IPAddress.TabIndex = 2;
			this.m_oTbDeviceNetwork_IPAddress.Text = "DeviceNetwork_Address";
			//
			// m_oTbDeviceNetwork_MessagePort
			//
			this.m_oTbDeviceNetwork_MessagePort.Location = new System.Drawing.Point(184, 120);
			this.m_oTbDeviceNetwork_MessagePort.Name = "m_oTbDeviceNetwork_MessagePort";
			this.m_oTbDeviceNetwork_MessagePort.Size = new System.Drawing.Size(72, 20);
			this.m_oTbDeviceNetwork_MessagePort.TabIndex = 4;
			this.m_oTbDeviceNetwork_MessagePort.Text = "DeviceNetwork_MessagePort";
			//
			// m_oTbDeviceNetwork_DataPort
			//
			this.m_oTbDeviceNetwork_DataPort.Location = new System.Drawing.Point(184, 152);
			this.m_oTbDeviceNetwork_DataPort.Name = "m_oTbDeviceNetwork_DataPort";
			this.m_oTbDeviceNetwork_DataPort.Size = new System.Drawing.Size(72, 20);
			this.m_oTbDeviceNetwork_DataPort.TabIndex = 6;
			this.m_oTbDeviceNetwork_DataPort.Text = "DeviceNetwork_DataPort";
			//
			// m_oLblDeviceNetwork_Address
			//
			this.m_oLblDeviceNetwork_Address.Location = new System.Drawing.Point(8, 88);
			this.m_oLblDeviceNetwork_Address.Name = "m_oLblDeviceNetwork_Address";
			this.m_oLblDeviceNetwork_Address.Size = new System.Drawing.Size(168, 16);
			this.m_oLblDeviceNetwork_Address.TabIndex = 1;
			this.m_oLblDeviceNetwork_Address.Text = "Netzwerkadresse";
			this.m_oLblDeviceNetwork_Address.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			//
			// m_oLblDeviceNetwork_MessagePort
			//
			this.m_oLblDeviceNetwork_MessagePort.Location = new System.Drawing.Point(8, 120);
			this.m_oLblDeviceNetwork_MessagePort.Name = "m_oLblDeviceNetwork_MessagePort";
			this.m_oLblDeviceNetwork_MessagePort.Size = new System.Drawing.Size(168, 16);
			this.m_oLblDeviceNetwork_MessagePort.TabIndex = 3;
			this.m_oLblDeviceNetwork_MessagePort.Text = "Nachrichtenport";
			this.m_oLblDeviceNetwork_MessagePort.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			//
			// m_oLblDeviceNetwork_DataPort
			//
			this.m_oLblDeviceNetwork_DataPort.Location = new System.Drawing.Point(8, 152);
			this.m_oLblDeviceNetwork_DataPort.Name = "m_oLblDeviceNetwork_DataPort";
			this.m_oLblDeviceNetwork_DataPort.Size = new System.Drawing.Size(168, 16);
			this.m_oLblDeviceNetwork_DataPort.TabIndex = 5;
			this.m_oLblDeviceNetwork_DataPort.Text = "Datenport";
			this.m_oLblDeviceNetwork_DataPort.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			//
			// m_oBtnOKClose
			//
			this.m_oBtnOKClose.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			this.m_oBtnOKClose.Location = new System.Drawing.Point(8, 232);
			this.m_oBtnOKClose.Name = "m_oBtnOKClose";
			this.m_oBtnOKClose.Size = new System.Drawing.Size(112, 24);
			this.m_oBtnOKClose.TabIndex = 9;
			this.m_oBtnOKClose.Text = "OK";
			this.m_oBtnOKClose.Click += new System.EventHandler(this.m_oBtnOKClose_Click);
			//
			// m_oBtnCancel
			//
			this.m_oBtnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.m_oBtnCancel.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			this.m_oBtnCancel.Location = new System.Drawing.Point(248, 232);
			this.m_oBtnCancel.Name = "m_oBtnCancel";
			this.m_oBtnCancel.Size = new System.Drawing.Size(112, 24);
			this.m_oBtnCancel.TabIndex = 11;
			this.m_oBtnCancel.Text = "Abbrechen";
			this.m_oBtnCancel.Click += new System.EventHandler(this.m_oBtnCancel_Click);
			//
			// m_ChbUseProxy
			//
			this.m_ChbUseProxy.Location = new System.Drawing.Point(184, 184);
			this.m_ChbUseProxy.Name = "m_ChbUseProxy";
			this.m_ChbUseProxy.Size = new System.Drawing.Size(176, 16);
			this.m_ChbUseProxy.TabIndex = 8;
			//
			// m_oLblUseProxy
			//
			this.m_oLblUseProxy.Location = new System.Drawing.Point(8, 184);
			this.m_oLblUseProxy.Name = "m_oLblUseProxy";
			this.m_oLblUseProxy.Size = new System.Drawing.Size(168, 16);
			this.m_oLblUseProxy.TabIndex = 7;
			this.m_oLblUseProxy.Text = "Proxy-Server verwenden";
			this.m_oLblUseProxy.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			//
			// m_oTbInfo
			//
			this.m_oTbInfo.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this.m_oTbInfo.Dock = System.Windows.Forms.DockStyle.Top;
			this.m_oTbInfo.Location = new System.Drawing.Point(0, 0);
			this.m_oTbInfo.Name = "m_oTbInfo";
			this.m_oTbInfo.Size = new System.Drawing.Size(367, 80);
			this.m_oTbInfo.TabIndex = 0;
			this.m_oTbInfo.Text = "Um eine Verbindung zu einem Gerät aufzubauen, welches nicht über die Such-Funktion gefunden wurde, müssen die folgenden Angaben korrekt, also entsprechend den tatsächlichen Geräteeinstellungen, eingegeben werden.";
			this.m_oTbInfo.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			//
			// m_oBtnDefaultValues
			//
			this.m_oBtnDefaultValues.Location = new System.Drawing.Point(128, 232);
			this.m_oBtnDefaultValues.Name = "m_oBtnDefaultValues";
			this.m_oBtnDefaultValues.Size = new System.Drawing.Size(112, 24);
			this.m_oBtnDefaultValues.TabIndex = 10;
			this.m_oBtnDefaultValues.Text = "Standardwerte";
			this.m_oBtnDefaultValues.Click += new System.EventHandler(this.m_oBtnDefaultValues_Click);
			//
			// Device_NetworkProperty_Dlg
			//
			this.AcceptButton = this.m_oBtnOKClose;
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.CancelButton = this.m_oBtnCancel;
			this.ClientSize = new System.Drawing.Size(367, 260);
			this.Controls.Add(this.m_oBtnDefaultValues);
			this.Controls.Add(this.m_oTbInfo);
			this.Controls.Add(this.m_oBtnOKClose);
			this.Controls.Add(this.m_oBtnCancel);
			this.Controls.Add(this.m_oLblDeviceNetwork_Address);
			this.Controls.Add(this.m_oLblDeviceNetwork_MessagePort);
			this.Controls.Add(this.m_ChbUseProxy);
			this.Controls.Add(this.m_oTbDeviceNetwork_MessagePort);
			this.Controls.Add(this.m_oTbDeviceNetwork_IPAddress);
			this.Controls.Add(this.m_oTbDeviceNetwork_DataPort);
			this.Controls.Add(this.m_oLblUseProxy);
			this.Controls.Add(this.m_oLblDeviceNetwork_DataPort);
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.Name = "Device_NetworkProperty_Dlg";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "Gerät manuell vorgeben";
			this.Load += new System.EventHandler(this.Device_NetworkProperty_Dlg_Load);
			this.ResumeLayout(false);

		}
		#endregion

		public IDevicePlugInModule_SBOX_M PlugInModule
		{
			get
			{
				if(m_oDeviceManager == null)
					return null;
				else
					return m_oDeviceManager.PlugInModule;
			}
		}


		/// <summary>
		/// Without a plug-in module the German designer texts stay in place.
		/// </summary>
		protected void Translate()
		{
			if(this.PlugInModule != null)
			{
				this.Text =
					this.PlugInModule.Translate(
						"Device_NetworkProperty_Dlg.Title",
						"Gerät manuell vorgeben");

				this.m_oTbInfo.Text =
					this.PlugInModule.Translate(
					"Device_NetworkProperty_Dlg.m_oTbInfo",
					"Um eine Verbindung zu einem Gerät aufzubauen, welches nicht über die Such-Funktion gefunden wurde, müssen die folgenden Angaben korrekt, also entsprechend den tatsächlichen Geräteeinstellungen, eingegeben werden.");

				this.m_oLblDeviceNetwork_Address.Text =
					this.PlugInModule.Translate(
						"CommonTitle.Address",
						"Netzwerkadresse");

				this.m_oLblDeviceNetwork_MessagePort.Text =
					this.PlugInModule.Translate(
						"CommonTitle.MessagePort",
						"Nachrichtenport");

				this.m_oLblDeviceNetwork_DataPort.Text =
					this.PlugInModule.Translate(
						"CommonTitle.DataPort",
						"Datenport");

				this.m_oLblUseProxy.Text =
					this.PlugInModule.Translate(
						"Device_NetworkProperty_Dlg.m_oLblUseProxy",
						"Proxy-Server verwenden");

				this.m_oBtnDefaultValues.Text =
					this.PlugInModule.Translate(
						"DialogTitle.Default",
						"Standardwert");

				this.m_oBtnOKClose.Text =
					this.PlugInModule.Translate(
						"DialogTitle.OK",
						"OK");

				this.m_oBtnCancel.Text =
					this.PlugInModule.Translate(
						"DialogTitle.Cancel",
						"Abbrechen");
			}
		}

		private void m_oBtnOKClose_Click(object sender, System.EventArgs e)
		{
			// Every check runs even after an earlier one fails, so several messages can appear;
			// the dialog closes only if none failed.
			bool bAllValuesOk = true;
			if(this.m_oTbDeviceNetwork_IPAddress.Text.Length>0)
			{
				// try parsing IP address ...
				try
				{
					// Spaces are stripped in the text box itself, so the string parsed and
					// compared below is the one the user sees.
					this.m_oTbDeviceNetwork_IPAddress.Text = this.m_oTbDeviceNetwork_IPAddress.Text.Replace(" ", "");		// remove spaces
					IPAddress oIPAddress = IPAddress.Parse(this.m_oTbDeviceNetwork_IPAddress.Text);
					if(oIPAddress.ToString() != this.m_oTbDeviceNetwork_IPAddress.Text)
					{
						string sMessage = String.Format(this.PlugInModule.Translate("Device_ChangeNetworkSettings_Dlg.IPAddressConverted",
						                                                             "Die angegebene IP Adresse / Netzwerk Maske&#13;"
						                                                             + "'{0}' wurde in '{1}' umgewandelt.&#13;"
						                                                             + "Es wurde eine unvollständige IP Adresse / Netzwerk Maske&#13;"
						                                                             + "oder ein anderes Zahlensystem erkannt:&#13;"
						                                                             + " - Oktales Zahlensystem ist gekennzeichnet durch eine führende '0'&#13;"
						                                                             + " - Haxadezimales Zahlensystem ist gekennzeichnet durch ein führendes '0x'&#13;"
						                                                             + "&#13;"
						                                                             + "Bitte prüfen Sie die IP Adresse / Netzwerk Maske."), this.m_oTbDeviceNetwork_IPAddress.Text, oIPAddress.ToString());
						this.m_oTbDeviceNetwork_IPAddress.Text = oIPAddress.ToString();
						MessageBox.Show(sMessage,
							this.PlugInModule.Translate(
								"DialogTitle.Info",
								"Hinweis"),
							MessageBoxButtons.OK,
							MessageBoxIcon.Information);
						bAllValuesOk = false;
					}
					else
						m_oDevice_NetworkProperties.DeviceNetwork_Address = this.m_oTbDeviceNetwork_IPAddress.Text;
				}
				catch(System.Exception oEx)	// catch format exception ...
				{
					// try reading out by host name ...
					try
					{
						// Text that is not an IP address is taken as a host name; the first
						// resolved address is stored and the typed name is kept as device name.
						IPHostEntry oHost = Dns.Resolve(this.m_oTbDeviceNetwork_IPAddress.Text);
						IPAddress[] oAddr = oHost.AddressList;
						// An empty address list fails without a message, as do the last two
						// catches below.
						if(oAddr.Length > 0)
						{
							m_oDevice_NetworkProperties.DeviceNetwork_Address = oAddr[0].ToString();
							m_oDevice_NetworkProperties.SetDeviceName(this.m_oTbDeviceNetwork_IPAddress.Text);
						}
						else
							bAllValuesOk = false;
					}
					catch(System.Net.Sockets.SocketException SocketEx)
					{
						MessageBox.Show(
							this.PlugInModule.Translate(
								"Device_NetworkProperty_Dlg.ConnectErr1",
								"Das Geräte konnte nicht mit den angegebene Netzwerkadresse bzw. -Ports verbunden werden.\n" +
								"Bitte prüfen Sie die folgenden Punkte:\n" +
								"     - Das Gerät ist betriebsbereit (siehe LED 'A' an der Geräterückseite).\n" +
								"     - Das Gerät ist mit dem Netzwerk verbunden.\n" +
								"     - Die angegebene Adresse und Ports sind korrekt.\n"+
								"     - Der PC ist mit dem Netzwerk verbunden.\n" +
								"     - Die Netzwerkeinstellungen des PC sind für diese Verbindung geeignet.\n" +
								"     - Die IP-Adresse und Netzwerkmaske des Gerätes und des PCs decken sich.\n\n"+
								"Mehr Information dazu finden Sie in der Bedienungsanleitung."
								)
							,
							this.PlugInModule.Translate(
								"DialogTitle.Error",
								"Fehler")
							);
						bAllValuesOk = false;
					}
					catch(System.ArgumentNullException argNullEx)
					{
						bAllValuesOk = false;
					}
					catch(System.Exception ex)
					{
						bAllValuesOk = false;
					}
				}
			}
			else
				bAllValuesOk = false;


			// check port assignments ...
			try
			{
				// Convert.ToInt32 throws on empty, non-numeric or out-of-range text; the catch
				// below rejects that without a message.
				int nMessagePort = System.Convert.ToInt32(this.m_oTbDeviceNetwork_MessagePort.Text);
				int nDataPort = System.Convert.ToInt32(this.m_oTbDeviceNetwork_DataPort.Text);
				// Both ports must lie in 1..65535 and differ from each other.
				if(nMessagePort == nDataPort || nMessagePort <= 0 || nMessagePort > UInt16.MaxValue || nDataPort <= 0 || nDataPort > UInt16.MaxValue)
				{
					MessageBox.Show(
						this.PlugInModule.Translate(
							"Device_NetworkProperty_Dlg.ConnectErr2", 
							"Ungültige Portnummer verwendet")
						,
						this.PlugInModule.Translate(
							"DialogTitle.Error",
							"Fehler")
						);
					bAllValuesOk = false;
				}
				else
				{
					// The properties object is edited in place as each check passes, so an address
					// written above stays even when the ports fail or the dialog is then
					// cancelled.
					m_oDevice_NetworkProperties.DeviceNetwork_MessagePort = nMessagePort;
					m_oDevice_NetworkProperties.DeviceNetwork_DataPort = nDataPort;
					m_oDevice_NetworkProperties.UseProxy = m_ChbUseProxy.Checked;
				}
			}
			catch(System.Exception ex)
			{
				bAllValuesOk = false;
			}


			if(bAllValuesOk)
			{
				// The OK button has no DialogResult of its own, so the dialog closes only here.
				this.DialogResult = DialogResult.OK;
				this.Close();
			}
		}

		/// <summary>
		/// Replaces the designer placeholder texts with the current property values.
		/// </summary>
		private void Device_NetworkProperty_Dlg_Load(object sender, System.EventArgs e)
		{
			m_oTbDeviceNetwork_IPAddress.Text = m_oDevice_NetworkProperties.DeviceNetwork_Address;
			m_oTbDeviceNetwork_MessagePort.Text = m_oDevice_NetworkProperties.DeviceNetwork_MessagePort.ToString();
			m_oTbDeviceNetwork_DataPort.Text = m_oDevice_NetworkProperties.DeviceNetwork_DataPort.ToString();
			m_ChbUseProxy.Checked = m_oDevice_NetworkProperties.UseProxy;
		}

		/// <summary>
		/// Only fills the fields; nothing is stored until OK passes the checks.
		/// </summary>
		private void m_oBtnDefaultValues_Click(object sender, System.EventArgs e)
		{
			m_oTbDeviceNetwork_IPAddress.Text = "192.168.2.10";
			m_oTbDeviceNetwork_MessagePort.Text = 10001.ToString();
			m_oTbDeviceNetwork_DataPort.Text = 10000.ToString();
			m_ChbUseProxy.Checked = false;
		}

		/// <summary>
		/// Closing comes from the button's DialogResult.Cancel; values already written to the
		/// properties object are not restored.
		/// </summary>
		private void m_oBtnCancel_Click(object sender, System.EventArgs e)
		{
		}

	}

	// --- EOF Methods ________________________________________________________

} // --- EOF Namespace ___________________________________________________________
