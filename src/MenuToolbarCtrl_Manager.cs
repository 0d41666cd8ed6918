/*
 * Builds and maintains the plug-in's network toggle button, a separator and two menu entries
 * inside a host-supplied frame menu and toolbar. The constructor subscribes to the module's
 * LanguageChanged event. InitializeMenuToolbarCtrl_Manager then creates the commands,
 * SetPluginActivationState adds them to or removes them from the host collections, and
 * DeleteMenuToolbarControls detaches and drops them. UpdateControls reads the module's
 * NetworkState to choose the button image, tooltip, menu text and enabled and pushed flags, then
 * raises DisplayUpdate. The button and the online menu entry switch the active device manager
 * online or offline, the options entry opens a modal dialog, and both then ask the module to
 * refresh its controls.
 */
using System;
using System.Drawing;
using System.Reflection;						// for EventInfo
using System.Windows.Forms;
using System.Resources;
using Zallevia.FCT.Interfaces.Gui;
using Zallevia.FCT.PlugInImplementation.SBOX_M.Interfaces;

namespace Zallevia.FCT.PlugInImplementation.SBOX_M
{
	//--------------------------------------------------------
	public class MenuToolbarCtrl_Manager
	{
		/// <summary>
		/// Owning module; it supplies the translations, the network state, the active device
		/// manager and the assembly that holds the button bitmaps. Only the finalizer clears it.
		/// </summary>
		PlugInModule_SBOX_M	  m_oPlugInModule   = null;


		//MenuCommands
		IMenuCommand		m_mcOnline              = null;
		IMenuCommand		m_mcPlugInOptions       = null;

		/// <summary>
		/// Holds two bitmaps: index 0 is shown while offline, and index 1 while online or while a
		/// connection attempt is running.
		/// </summary>
		ImageList			m_ilOnline              = null;
		/// <summary>
		/// Null until InitializeMenuToolbarCtrl_Manager runs and again after
		/// DeleteMenuToolbarControls; while it is null, UpdateControls returns at its first check.
		/// </summary>
		IButtonCommand		m_bcOnline              = null;

		ISeperatorCommand	m_scSeperator           = null;

		/// <summary>
		/// Host menu and toolbar that the commands are created from and inserted into; only
		/// InitializeMenuToolbarCtrl_Manager sets them, and SetPluginActivationState dereferences
		/// them.
		/// </summary>
		IMenuCommand		m_oFrameMenu            = null;
		IToolControl		m_oFrameToolbar         = null;

		#region MenuToolbarCtrl_Manager

		#region public MenuToolbarCtrl_Manager(PlugInModule_SBOX_M oPlugInModule)
		/// <summary>
		/// When the constructor calls Translate, no command exists yet, so Translate skips the
		/// options text and UpdateControls returns at its null check.
		/// </summary>
		public MenuToolbarCtrl_Manager(PlugInModule_SBOX_M oPlugInModule)
		{
			if (oPlugInModule==null)
				throw new ArgumentNullException("PlugInModule_SBOX_M oPlugInModule","MenuToolbarCtrl_Manager(): Contructor was called with null reference");

			m_oPlugInModule = oPlugInModule;

			m_oPlugInModule.LanguageChanged += new System.EventHandler(OnLanguageChanged);

			Translate();
		}
		#endregion


		#region ~MenuToolbarCtrl_Manager
		/// <summary>
		/// Unsubscribing with a new delegate for the same method works because event removal
		/// matches delegates by target and method.
		/// </summary>
		~MenuToolbarCtrl_Manager()
		{
			if (m_oPlugInModule != null)
				m_oPlugInModule.LanguageChanged -= new System.EventHandler(OnLanguageChanged);

			m_oPlugInModule = null;
		}
		#endregion

		#region public PlugInModule_SBOX_M PlugInModule
		public PlugInModule_SBOX_M PlugInModule
		{
			get
			{
				return m_oPlugInModule;
			}
		}
		#endregion


		//--------------------------------------------------------
		#region public void InitializeMenuToolbarCtrl_Manager(IMenuCommand oFrameMenu, IToolControl oFrameToolbar)
		public void InitializeMenuToolbarCtrl_Manager(IMenuCommand oFrameMenu, IToolControl oFrameToolbar)
		{
			// Must run before SetPluginActivationState or DeleteMenuToolbarControls, because both
			// use these references without a null check.
			m_oFrameMenu = oFrameMenu;
			m_oFrameToolbar = oFrameToolbar;


			/////////////////////////////////
			// ToolbarCtrl's
			/////////////////////////////////

			// set image list for the bitmaps to display on the buttons
			m_ilOnline = new ImageList();
			// Each image is 48 pixels wide by 16 high, and white pixels are drawn transparent.
			m_ilOnline.ImageSize = new Size(48,16);
			// The order of the two Add calls fixes the indices that UpdateControls picks: online_0
			// becomes index 0 and online_1 becomes index 1.
			m_ilOnline.Images.Add(Image.FromStream(m_oPlugInModule.ExecutingAssembly.GetManifestResourceStream("Zallevia.FCT.PlugInImplementation.SBOX_M.EmbeddedResources.online_0.bmp")));
			m_ilOnline.Images.Add(Image.FromStream(m_oPlugInModule.ExecutingAssembly.GetManifestResourceStream("Zallevia.FCT.PlugInImplementation.SBOX_M.EmbeddedResources.online_1.bmp")));
			m_ilOnline.TransparentColor = Color.White;

			// create commands
			m_scSeperator= m_oFrameToolbar.CreateSeperatorCommand();

			// The button starts with the offline image and no text, and shares OnOnlineButton with
			// the online menu entry, so both trigger the same connect or disconnect action.
			m_bcOnline = m_oFrameToolbar.CreateButtonCommand(m_ilOnline.Images[0], "", 
				null,
				new EventHandler(this.OnOnlineButton));
			// Toggle style lets UpdateControls show the online state through Pushed.
			m_bcOnline.ButtonStyle = ButtonStyle.Toggle;
			// The tooltip and the menu text below assume the offline state until UpdateControls
			// runs.
			m_bcOnline.Tooltip = PlugInModule.Translate("CommonTitle.Connect","Netzwerk verbinden");

			/////////////////////////////////
			// MenuCommand's
			/////////////////////////////////

			// create commands
			m_mcOnline = m_oFrameMenu.CreateMenuCommand(PlugInModule.Translate("CommonTitle.Connect","Netzwerk verbinden"),
				new EventHandler(this.OnOnlineButton));

			// Translate sets this text again with the same key on every language change.
			m_mcPlugInOptions = m_oFrameMenu.CreateMenuCommand(PlugInModule.Translate("MenuToolbarCtrl_Manager.PlugInOptions","Optionen"),
				new EventHandler(this.OnPlugInOptions));
		}
		#endregion

		//--------------------------------------------------------
		#region public void DeleteMenuToolbarControls()
		public void DeleteMenuToolbarControls()
		{
			// The commands are removed from the host collections before the references are
			// dropped, because removal finds them by these same references.
			SetPluginActivationState(false);

			// Once the button and the online entry are null, UpdateControls returns early until
			// the commands are created again.
			m_scSeperator = null;

			m_bcOnline = null;
			m_mcOnline = null;
			m_mcPlugInOptions = null;
		}
		#endregion

		//--------------------------------------------------------
		#region public void SetPluginActivationState(bool bActivate)
		public void SetPluginActivationState(bool bActivate)
		{
			// Each add and remove is guarded by Contains, so repeating a call with the same flag
			// changes nothing; activating twice adds the button only once.
			if (bActivate)
			{
				if (m_oFrameToolbar.Commands.Contains(m_scSeperator) == false)
					m_oFrameToolbar.Commands.Add(m_scSeperator);


				if (m_oFrameToolbar.Commands.Contains(m_bcOnline) == false)
					this.m_oFrameToolbar.Commands.Add(m_bcOnline);


				if (m_oFrameMenu.MenuCommands.Contains(m_mcOnline) == false)
					this.m_oFrameMenu.MenuCommands.Add(m_mcOnline);


				if (m_oFrameMenu.MenuCommands.Contains(m_mcPlugInOptions) == false)
					this.m_oFrameMenu.MenuCommands.Add(m_mcPlugInOptions);
			}
			else
			{
				// Deactivation removes only the commands that are present, so it does nothing for
				// commands that were never added.
				if (m_oFrameToolbar.Commands.Contains(m_scSeperator))
					m_oFrameToolbar.Commands.Remove(m_scSeperator);


				if (m_oFrameToolbar.Commands.Contains(m_bcOnline))
					m_oFrameToolbar.Commands.Remove(m_bcOnline);


				if (m_oFrameMenu.MenuCommands.Contains(m_mcOnline))
					m_oFrameMenu.MenuCommands.Remove(m_mcOnline);

				
				if (m_oFrameMenu.MenuCommands.Contains(m_mcPlugInOptions))
					m_oFrameMenu.MenuCommands.Remove(m_mcPlugInOptions);
			}
		}
		#endregion


		//--------------------------------------------------------
		#region public virtual void OnLanguageChanged(object sender,EventArgs e)
		public virtual void OnLanguageChanged(object sender,EventArgs e)
		{
			this.Translate();
		}
		#endregion

		//--------------------------------------------------------
		#region protected void Translate()
		protected void Translate()
		{
			if (PlugInModule != null)
			{
				if (m_mcPlugInOptions != null)
					m_mcPlugInOptions.Text = PlugInModule.Translate("MenuToolbarCtrl_Manager.PlugInOptions","Benutzereinstellungen zurücksetzen");

				// The button and online-entry texts depend on the network state, so UpdateControls
				// re-translates them.
				UpdateControls();
			}
		}
		#endregion

		//--------------------------------------------------------
		#region public void UpdateControls()
		public void UpdateControls()
		{
			if (this.m_oPlugInModule == null || 
				this.m_bcOnline == null || 
				this.m_mcOnline == null)
				return;


			// Example: Online shows image 1, the disconnect text and a pushed button, while
			// Offline shows image 0, the connect text and a released button. Any other value skips
			// the switch but still raises DisplayUpdate.
			switch(this.m_oPlugInModule.NetworkState)
			{
			//		//Online
			//		Disconnect				| != NULL			| true		| true	        
					case eDeviceManager_NetworkState.Online:
						// The count checks fall back to no image if too few bitmaps were loaded.
						if (this.m_ilOnline.Images.Count >= 2)
							m_bcOnline.Image = this.m_ilOnline.Images[1];
						else
							m_bcOnline.Image = null;

						m_bcOnline.Tooltip		= this.PlugInModule.Translate("CommonTitle.Disconnect","Netzwerk trennen");

						this.m_mcOnline.Text	= this.PlugInModule.Translate("CommonTitle.Disconnect","Netzwerk trennen");

						this.m_bcOnline.Enabled	= true;
						this.m_mcOnline.Enabled	= true;
						this.m_bcOnline.Pushed	= true;

						break;


			//		//Offline 
			//		Connect				| != NULL		| true			| false
					case eDeviceManager_NetworkState.Offline:
						if (this.m_ilOnline.Images.Count >= 1)
							this.m_bcOnline.Image = this.m_ilOnline.Images[0];
						else
							this.m_bcOnline.Image = null;

						this.m_bcOnline.Tooltip		= this.PlugInModule.Translate("CommonTitle.Connect","Netzwerk verbinden");

						this.m_mcOnline.Text	= this.PlugInModule.Translate("CommonTitle.Connect","Netzwerk verbinden");

						this.m_bcOnline.Enabled	= true;
						this.m_mcOnline.Enabled	= true;
						this.m_bcOnline.Pushed	= false;

						break;


			//		//Connect:Trying 
			//		Connect				| != NULL		| false		| false
					case eDeviceManager_NetworkState.InProgress:
						if (this.m_ilOnline.Images.Count >= 2)
							m_bcOnline.Image = this.m_ilOnline.Images[1];
						else
							m_bcOnline.Image = null;

						m_bcOnline.Tooltip		= this.PlugInModule.Translate("CommonTitle.Connect","Netzwerk verbinden");

						this.m_mcOnline.Text	= this.PlugInModule.Translate("CommonTitle.Connect","Netzwerk verbinden");

						// During a connection attempt both controls are disabled so the action
						// cannot be triggered again; Pushed keeps its previous value.
						this.m_bcOnline.Enabled	= false;
						this.m_mcOnline.Enabled	= false;

						break;

			}


			// Listeners receive null instead of an EventArgs instance.
			if (this.DisplayUpdate != null)
				this.DisplayUpdate(this, null);
		}
		#endregion

		//--------------------------------------------------------
		#region public event System.EventHandler DisplayUpdate
		public event System.EventHandler DisplayUpdate;
		#endregion



		//--------------------------------------------------------
		#region private void OnOnlineButton(object sender,EventArgs e)
		private void OnOnlineButton(object sender,EventArgs e)
		{
			// A click is ignored while there is no module or no active device manager.
			if (m_oPlugInModule == null) return;
			if (m_oPlugInModule.ActiveDeviceManager == null) return;


			eSynchronisationType oSynchronisationType = 
				eSynchronisationType.Synchonisation;



			// Uses the active device manager's own state, not the module's NetworkState that
			// UpdateControls reads: Offline starts a connection with synchronisation, Online
			// disconnects, and InProgress does nothing.
			switch(this.m_oPlugInModule.ActiveDeviceManager.NetworkState)
			{
				//Offline
				//Connect und abfragen
				case eDeviceManager_NetworkState.Offline:
				{
					if (this.m_oPlugInModule.ActiveDeviceManager.SetNetworkOnline(oSynchronisationType) == false)
					{
					}
					break;
				}


				//Online
				//abschalten
				case eDeviceManager_NetworkState.Online:
					if (this.m_oPlugInModule.ActiveDeviceManager.SetNetworkOffline(false) == false)
					{
					}
					break;


				//Connect:Trying oder OnlineTry oder OfflineTry
				case eDeviceManager_NetworkState.InProgress:
					break;

			}

			// The refresh is requested through the module rather than through this class's
			// UpdateControls.
			this.m_oPlugInModule.UpdateControls();
		}
		#endregion


		//--------------------------------------------------------
		#region private void OnPlugInOptions(object sender,EventArgs e)
		private void OnPlugInOptions(object sender,EventArgs e)
		{
			if (m_oPlugInModule == null) return;

			// The dialog is modal, so the refresh below runs only after it closes.
			PlugInModule_SBOX_M_Options_Dlg oPlugInModule_SBOX_M_Options_Dlg = new PlugInModule_SBOX_M_Options_Dlg(m_oPlugInModule);
			oPlugInModule_SBOX_M_Options_Dlg.ShowDialog();

			this.m_oPlugInModule.UpdateControls();
		}
		#endregion

		#endregion


			#region public void LoadPreferences(string strFamilyPath)
			public void LoadPreferences(string strFamilyPath)
			{
			}
			#endregion;

			#region public void SavePreferences(string strFamilyPath)
			public void SavePreferences(string strFamilyPath)
			{
			}
			#endregion;


	}
}
