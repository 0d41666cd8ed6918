/*
 * Edits the reach (TTL) and duration of a network device search held in a
 * Device_NetworkDiscoveryProperties object. The constructor checks and stores the DeviceManager
 * and the properties object, builds the controls, adds help support and applies translated texts.
 * The Load handler then turns the stored TTL and milliseconds into list selections. The OK handler
 * maps the selections back and writes them into that same object, warning when the reach is beyond
 * TTL 32. Default values only reset the two selections.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

using Zallevia.FCT.PlugInImplementation.SBOX_M.Interfaces;

namespace Zallevia.FCT.PlugInImplementation.SBOX_M.Base
{
	/// <summary>
	/// Edits a Device_NetworkDiscoveryProperties object in place. Only OK writes back to it, so
	/// Cancel leaves it unchanged.
	/// </summary>
	public class Device_NetworkDiscoveryProperties_Dlg : System.Windows.Forms.Form
	{
		private System.Windows.Forms.Button m_oBtnOKClose;
		private System.Windows.Forms.Button m_oBtnCancel;
		private System.Windows.Forms.Label m_oLblDeviceNetwork_Search_TTL;
		private System.Windows.Forms.Button m_oBtnDefaultValues;
		private System.Windows.Forms.Label m_oTbInfo;
		private System.Windows.Forms.Label m_oLblDeviceNetwork_Search_Time;
        private System.Windows.Forms.ComboBox m_oCoBDeviceNetwork_Search_TTL;
		private System.Windows.Forms.ComboBox m_oCoBDeviceNetwork_Search_Time;

		/// <summary> 
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;
		/// <summary>
		/// The dialog writes its changes straight to this object, and because it is public, code
		/// holding the dialog can reach the same object.
		/// </summary>
		public Device_NetworkDiscoveryProperties m_oDevice_NetworkDiscoveryProperties = null;
		/// <summary>
		/// Supplies help support, the plug-in module used for translation, and the translation of
		/// the warning shown by the OK handler.
		/// </summary>
		DeviceManager m_oDeviceManager = null;

		public Device_NetworkDiscoveryProperties_Dlg(DeviceManager oDeviceManager,Device_NetworkDiscoveryProperties oDevice_NetworkDiscoveryProperties)
		{
			// Both null checks run before InitializeComponent, so a null argument fails before any
			// control is created.
			if (oDeviceManager == null) throw new ArgumentNullException("DeviceManager oDeviceManager", "Device_NetworkDiscoveryProperties_Dlg(): Contructor was called with null reference");
			m_oDeviceManager = oDeviceManager;
			if (oDevice_NetworkDiscoveryProperties == null ) throw new ArgumentNullException("Device_NetworkDiscoveryProperties oDevice_NetworkDiscoveryProperties", "Device_NetworkDiscoveryProperties_Dlg(): Contructor was called with null reference");
			m_oDevice_NetworkDiscoveryProperties = oDevice_NetworkDiscoveryProperties;

			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();

			// Controls must exist before help support and translation are applied, so
			// InitializeComponent comes first.
			m_oDeviceManager.AddHelpSupport(this);

			Translate();

		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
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
		/// Builds the controls with German designer texts and connects the Click and Load handlers.
		/// The TTL list order set here carries meaning, because the OK and Load handlers map list
		/// positions to TTL values.
		/// </summary>
		private void InitializeComponent() 
		{
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(Device_NetworkDiscoveryProperties_Dlg));
			m_oBtnOKClose = new System.Windows.Forms.Button();
			m_oBtnCancel = new System.Windows.Forms.Button();
			m_oLblDeviceNetwork_Search_TTL = new System.Windows.Forms.Label();
			m_oBtnDefaultValues = new System.Windows.Forms.Button();
			m_oTbInfo = new System.Windows.Forms.Label();
			m_oCoBDeviceNetwork_Search_TTL = new System.Windows.Forms.ComboBox();
			m_oLblDeviceNetwork_Search_Time = new System.Windows.Forms.Label();
			m_oCoBDeviceNetwork_Search_Time = new System.Windows.Forms.ComboBox();
			SuspendLayout();
			// 
			// m_oBtnOKClose
			// 
			m_oBtnOKClose.DialogResult = System.Windows.Forms.DialogResult.OK;
			m_oBtnOKClose.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			m_oBtnOKClose.Location = new System.Drawing.Point(8, 216);
			m_oBtnOKClose.Name = "m_oBtnOKClose";
			m_oBtnOKClose.Size = new System.Drawing.Size(112, 24);
			m_oBtnOKClose.TabIndex = 5;
			m_oBtnOKClose.Text = "OK";
			m_oBtnOKClose.Click += new System.EventHandler(m_oBtnOKClose_Click);
			// 
			// m_oBtnCancel
			// 
			m_oBtnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			m_oBtnCancel.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			m_oBtnCancel.Location = new System.Drawing.Point(248, 216);
			m_oBtnCancel.Name = "m_oBtnCancel";
			m_oBtnCancel.Size = new System.Drawing.Size(112, 24);
			m_oBtnCancel.TabIndex = 7;
			m_oBtnCancel.Text = "Abbrechen";
			// 
			// m_oLblDeviceNetwork_Search_TTL
			// 
			m_oLblDeviceNetwork_Search_TTL.Location = new System.Drawing.Point(8, 136);
			m_oLblDeviceNetwork_Search_TTL.Name = "m_oLblDeviceNetwork_Search_TTL";
			m_oLblDeviceNetwork_Search_TTL.Size = new System.Drawing.Size(152, 21);
			m_oLblDeviceNetwork_Search_TTL.TabIndex = 1;
			m_oLblDeviceNetwork_Search_TTL.Text = "Suchweite";
			m_oLblDeviceNetwork_Search_TTL.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// m_oBtnDefaultValues
			// 
			m_oBtnDefaultValues.Location = new System.Drawing.Point(128, 216);
			m_oBtnDefaultValues.Name = "m_oBtnDefaultValues";
			m_oBtnDefaultValues.Size = new System.Drawing.Size(112, 24);
			m_oBtnDefaultValues.TabIndex = 6;
			m_oBtnDefaultValues.Text = "Standardwert";
			m_oBtnDefaultValues.Click += new System.EventHandler(m_oBtnDefaultValues_Click);
			// 
			// m_oTbInfo
			// 
			m_oTbInfo.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			m_oTbInfo.Dock = System.Windows.Forms.DockStyle.Top;
			m_oTbInfo.Location = new System.Drawing.Point(0, 0);
			m_oTbInfo.Name = "m_oTbInfo";
			m_oTbInfo.Size = new System.Drawing.Size(367, 112);
			m_oTbInfo.TabIndex = 0;
			m_oTbInfo.Text = "Mit der Gerätesuche können alle mit der Software kompatiblen Geräte, die in ein " +
				"Ethernet-Netzwerk eingebunden sind gefunden werden. Die Reichweite der Suche wird" +
				" nur durch die Netzwerkkomponenten (z.B. Router, Firewalls etc.) sowie durch die" +
				" hier einstellbare Suchweite begrenzt. Ob Ihre Netzwerkkomponenten für eine sol" +
				"che Suche geeignet sind erfahren Sie von Ihrem Netzwerkadministrator. Detailliert" +
				"e Information finden Sie hierzu auch in der Bedienungsanleitung.";
			m_oTbInfo.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// m_oCoBDeviceNetwork_Search_TTL
			// 
			m_oCoBDeviceNetwork_Search_TTL.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			m_oCoBDeviceNetwork_Search_TTL.Items.AddRange(new object[] {
																		   "Lokal (1 Router)",
																		   "Nahbereich (2 Router)",
																		   "Firmenweit",
																		   "Landesweit",
																		   "Weltweit"});
			m_oCoBDeviceNetwork_Search_TTL.Location = new System.Drawing.Point(184, 136);
			m_oCoBDeviceNetwork_Search_TTL.Name = "m_oCoBDeviceNetwork_Search_TTL";
			m_oCoBDeviceNetwork_Search_TTL.Size = new System.Drawing.Size(176, 21);
			m_oCoBDeviceNetwork_Search_TTL.TabIndex = 2;
			// 
			// m_oLblDeviceNetwork_Search_Time
			// 
			m_oLblDeviceNetwork_Search_Time.Location = new System.Drawing.Point(8, 176);
			m_oLblDeviceNetwork_Search_Time.Name = "m_oLblDeviceNetwork_Search_Time";
			m_oLblDeviceNetwork_Search_Time.Size = new System.Drawing.Size(152, 21);
			m_oLblDeviceNetwork_Search_Time.TabIndex = 3;
			m_oLblDeviceNetwork_Search_Time.Text = "Suchdauer (sec)";
			m_oLblDeviceNetwork_Search_Time.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// m_oCoBDeviceNetwork_Search_Time
			// 
			m_oCoBDeviceNetwork_Search_Time.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			m_oCoBDeviceNetwork_Search_Time.Items.AddRange(new object[] {
																			"1",
																			"2",
																			"3",
																			"4",
																			"5",
																			"6",
																			"7",
																			"8",
																			"9",
																			"10"});
			m_oCoBDeviceNetwork_Search_Time.Location = new System.Drawing.Point(184, 176);
			m_oCoBDeviceNetwork_Search_Time.Name = "m_oCoBDeviceNetwork_Search_Time";
			m_oCoBDeviceNetwork_Search_Time.Size = new System.Drawing.Size(176, 21);
			m_oCoBDeviceNetwork_Search_Time.TabIndex = 4;
			// 
			// Device_NetworkDiscoveryProperties_Dlg
			// 
			AcceptButton = m_oBtnOKClose;
			AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			CancelButton = m_oBtnCancel;
			ClientSize = new System.Drawing.Size(367, 252);
			Controls.Add(m_oCoBDeviceNetwork_Search_TTL);
			Controls.Add(m_oTbInfo);
			Controls.Add(m_oBtnDefaultValues);
			Controls.Add(m_oBtnOKClose);
			Controls.Add(m_oBtnCancel);
			Controls.Add(m_oLblDeviceNetwork_Search_TTL);
			Controls.Add(m_oLblDeviceNetwork_Search_Time);
			Controls.Add(m_oCoBDeviceNetwork_Search_Time);
			Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			Name = "Device_NetworkDiscoveryProperties_Dlg";
			ShowInTaskbar = false;
			StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			Text = "Eigenschaften für Gerätesuche";
			Load += new System.EventHandler(Device_NetworkDiscoveryProperties_Dlg_Load);
			ResumeLayout(false);
		}
		#endregion

		/// <summary>
		/// Forwards the manager's module. The manager cannot be null after the constructor, but the
		/// module it returns can be, which is why Translate checks for null.
		/// </summary>
		public Interfaces.IDevicePlugInModule_SBOX_M PlugInModule
		{
			get
			{
				if (m_oDeviceManager == null) return null;
				return m_oDeviceManager.PlugInModule;
			}
		}

		/// <summary>
		/// Each Translate call passes a key and the German text the designer uses.
		/// </summary>
		protected void Translate()
		{
			// Without a plug-in module, the designer's German texts remain.
			if (PlugInModule != null)
			{
				Text = PlugInModule.Translate("Device_NetworkDiscoveryProperties_Dlg.Title" , "Eigenschaften für Gerätesuche");
				m_oLblDeviceNetwork_Search_TTL.Text = PlugInModule.Translate("Device_NetworkDiscoveryProperties_Dlg.m_oLblDeviceNetwork_Search_TTL" , "Suchweite");
				m_oTbInfo.Text = PlugInModule.Translate("Device_NetworkDiscoveryProperties_Dlg.m_oTbInfo" ,
					"Mit der Gerätesuche können alle mit der Software kompatiblen Geräte, die in ein Ethernet" +
						"-Netzwerk eingebunden sind gefunden werden. Die Reichweite der Suche wird nur durch di" +
						"e Netzwerkkomponenten (z.B. Router, Firewalls etc.) sowie durch die hier einstellbar" +
						"e Suchweite begrenzt. Ob Ihre Netzwerkkomponenten für eine solche Suche geeignet sin" +
						"d erfahren Sie von Ihrem Netzwerkadministrator. Detaillierte Information finden Sie " +
						"hierzu auch in der Bedienungsanleitung.");
                m_oLblDeviceNetwork_Search_Time.Text = PlugInModule.Translate("Device_NetworkDiscoveryProperties_Dlg.m_oLblDeviceNetwork_Search_Time" , "Suchdauer (sec)");
				// Rebuilding the items clears any selection. This runs from the constructor,
				// before Load sets the selection, so that order must be kept.
				m_oCoBDeviceNetwork_Search_TTL.Items.Clear();
				// The items are added in the same order as the designer list, because a position,
				// not the text, decides the TTL.
				m_oCoBDeviceNetwork_Search_TTL.Items.Add(PlugInModule.Translate("Device_NetworkDiscoveryProperties_Dlg.m_oCoBDeviceNetwork_Search_TTL_Item1" , "Lokal (1 Router)"));
				m_oCoBDeviceNetwork_Search_TTL.Items.Add(PlugInModule.Translate("Device_NetworkDiscoveryProperties_Dlg.m_oCoBDeviceNetwork_Search_TTL_Item2" , "Nahbereich (2 Router)"));
				m_oCoBDeviceNetwork_Search_TTL.Items.Add(PlugInModule.Translate("Device_NetworkDiscoveryProperties_Dlg.m_oCoBDeviceNetwork_Search_TTL_Item3" , "Firmenweit"));
				m_oCoBDeviceNetwork_Search_TTL.Items.Add(PlugInModule.Translate("Device_NetworkDiscoveryProperties_Dlg.m_oCoBDeviceNetwork_Search_TTL_Item4" , "Landesweit"));
				m_oCoBDeviceNetwork_Search_TTL.Items.Add(PlugInModule.Translate("Device_NetworkDiscoveryProperties_Dlg.m_oCoBDeviceNetwork_Search_TTL_Item5" , "Weltweit"));
				// The three buttons use shared DialogTitle keys rather than keys specific to this
				// dialog.
				m_oBtnDefaultValues.Text = PlugInModule.Translate("DialogTitle.Default" , "Standardwert");
				m_oBtnOKClose.Text = PlugInModule.Translate("DialogTitle.OK" , "OK");
				m_oBtnCancel.Text = PlugInModule.Translate("DialogTitle.Cancel" , "Abbrechen");
				}
		}

		private void m_oBtnOKClose_Click(object sender, System.EventArgs e)
		{
			// This runs before the form closes. The button's DialogResult is OK, so the form
			// closes with OK once this handler returns.
			int nIndex = m_oCoBDeviceNetwork_Search_TTL.SelectedIndex;
			int nTTL = 1;
	
			// Maps list position to TTL: 0→1, 1→2, 2→32, 3→64, 4→255. Keep this in step with the
			// reverse mapping in the Load handler and with the item order in Translate.
			switch (nIndex) 
			{
                case 0:
                    nTTL = 1;
                    break;
                case 1:
                    nTTL = 2;
                    break;
                case 2:
				    nTTL = 32;
				    break;
                case 3:
				    nTTL = 64;
				    break;		
                case 4:
                    nTTL = 255;
                    break;
                // SelectedIndex is -1 when nothing is selected, which falls back to TTL 1.
                default:
                    nTTL = 1;
                    break;
			}

			// The TTL is written on every OK, so with nothing selected the stored value becomes 1.
			m_oDevice_NetworkDiscoveryProperties.DeviceNetwork_Search_TTL = nTTL;
			// Only 64 and 255 trigger the warning. The value is already stored and the dialog
			// still closes with OK.
			if (m_oDevice_NetworkDiscoveryProperties.DeviceNetwork_Search_TTL > 32)
				System.Windows.Forms.MessageBox.Show(m_oDeviceManager.Translate("Device_NetworkDiscoveryProperties_Dlg.SecurityWarning" , "Achtung:\nSicherheitshinweis\nMit dieser Einstellung werden auch Geräte ausserhalb ihrer Firma/Organisation gefunden.") ,  m_oDeviceManager.Translate("DialogTitle.Warning" , "Warnung") , System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Warning);
			// The list holds whole seconds, stored as milliseconds, e.g. "3" becomes 3000.
			if (m_oCoBDeviceNetwork_Search_Time.SelectedIndex >= 0)
				m_oDevice_NetworkDiscoveryProperties.DeviceNetwork_Search_Time = (int) (1000.0 * System.Convert.ToDouble(m_oCoBDeviceNetwork_Search_Time.Text));

		}

		/// <summary>
		/// Load runs when the form is first shown, which is after the constructor's Translate has
		/// rebuilt the TTL items. That lets the selection made here survive.
		/// </summary>
		private void Device_NetworkDiscoveryProperties_Dlg_Load(object sender, System.EventArgs e)
		{
			// translate device netwwork search ttl
			int nIndex = 0;
			// Any TTL outside 1, 2, 32, 64 and 255 shows as the first entry, so pressing OK saves
			// it as 1.
			switch  (m_oDevice_NetworkDiscoveryProperties.DeviceNetwork_Search_TTL)
			{
                case 1:
                    nIndex = 0;
                    break;
                case 2:
                    nIndex = 1;
                    break;
                case 32:
                    nIndex = 2;
                    break;
                case 64:
                    nIndex = 3;
                    break;
                case 255:
                    nIndex = 4;
                    break;
                default:
                    nIndex = 0;
                    break;
			}
            // This only sets the display. Nothing is written to the properties object until OK.
            m_oCoBDeviceNetwork_Search_TTL.SelectedIndex = nIndex;
			string sText = "";
			// Milliseconds are rounded to whole seconds to match the list entries. Math.Round
			// rounds halves to even, so 2500 shows as "2" and 3500 as "4".
			double dTime = (double)m_oDevice_NetworkDiscoveryProperties.DeviceNetwork_Search_Time / 1000.0;
			// Setting Text on a DropDownList combo selects the entry whose text matches exactly. A
			// value outside 1 to 10, such as 15000 ms giving "15", matches nothing. SelectedIndex
			// then stays below 0, and OK leaves the stored time unchanged.
			sText = System.Convert.ToString((int)System.Math.Round(dTime));
			m_oCoBDeviceNetwork_Search_Time.Text = sText;
		}

		private void m_oBtnDefaultValues_Click(object sender, System.EventArgs e)
		{
			// Index 2 is TTL 32 and index 1 is 2 seconds. This changes only the controls; values
			// are stored on OK.
			m_oCoBDeviceNetwork_Search_TTL.SelectedIndex = 2;
			// Because these are positions, changing the item order in InitializeComponent or
			// Translate changes which defaults are set here.
			m_oCoBDeviceNetwork_Search_Time.SelectedIndex = 1;
		}

	}
    
}
