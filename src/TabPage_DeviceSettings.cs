/*
 * Provides a tab page bound to one SingleSequenz that passes display refreshes down to its child
 * controls and reports when it gains or loses selection in its parent. AddEventHandlers hooks the
 * parent's SelectedIndexChanged, TabPageSelected and TabPageDeSelected events by name through
 * reflection, so it works with any parent type that exposes them. OnSelectedIndexChanged forwards
 * the change, then uses m_bIsSelected to raise TabPageSelected or TabPageDeSelected once per
 * transition. Dispose disposes the child controls, unhooks the parent events and then disposes the
 * page.
 */
using System;
using System.Reflection;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using System.ComponentModel;
using System.ComponentModel.Design;
using Zallevia.FCT.PlugInImplementation.SBOX_M.Interfaces;
using Zallevia.FCT.PlugInImplementation.SBOX_M.Base;
using Zallevia.FCT.PlugInImplementation.SBOX_M.Base.Interfaces;

namespace Zallevia.FCT.PlugInImplementation.SBOX_M
{
	//--------------------------------------------------------
	public class TabPage_DeviceSettings : 
		System.Windows.Forms.TabPage, 
		ITabPage_DeviceSettings,
		ITabPage_BasicCtrl,
		IDisposable
	{
		/// <summary>
		/// Set by the constructor, which rejects null; only the finalizer clears it.
		/// </summary>
		private SingleSequenz m_oSingleSequenz = null;

		/// <summary>
		/// Records whether the parent last had this page selected, so the selection and deselection
		/// events fire once per transition and not on every index change.
		/// </summary>
		protected bool m_bIsSelected = false;


		//--------------------------------------------------------
		public TabPage_DeviceSettings(string strTabName,
			SingleSequenz oSingleSequenz)
			: base()
		{
			if (oSingleSequenz == null)
				throw new ArgumentNullException("SingleSequenz oSingleSequenz", "TabPage_DeviceSettings(): Contructor was called with null reference");

			this.Name = strTabName;
			this.Text = strTabName;

			m_oSingleSequenz = oSingleSequenz;
		}

		//--------------------------------------------------------
		~TabPage_DeviceSettings()
		{
			// The finalizer runs on the finalizer thread, where touching Controls may be unsafe.
			// Only the non-managed path runs here; an explicit Dispose suppresses finalization.
			Dispose(false);
			m_oSingleSequenz = null;
		}

		//--------------------------------------------------------
		public void Dispose()
		{
			// Walks the children from the last index down, so if disposing a child removes it from
			// Controls, the indices still to visit stay valid. Each ITabPage_BasicCtrl child is
			// cast to IDisposable, so the cast throws if such a child does not also implement
			// IDisposable.
			int iCount = this.Controls.Count;
			for (int iIdx = iCount - 1; iIdx >= 0; iIdx--)
			{
				ITabPage_BasicCtrl oTabPage_BasicCtrl = this.Controls[iIdx] as ITabPage_BasicCtrl;

				if (oTabPage_BasicCtrl != null)
					((IDisposable)oTabPage_BasicCtrl).Dispose();
			}

			// Unhooking must come before base.Dispose because it needs Parent to find the events.
			RemoveEventHandlers();

			base.Dispose();
		}


		//--------------------------------------------------------
		#region Component Designer generated code

		#region private void InitializeComponent()
		private void InitializeComponent()
		{
			DisplayUpdateControls();
		}
		#endregion
		#endregion

		//--------------------------------------------------------
		public SingleSequenz SingleSequenz
		{
			get
			{
				return m_oSingleSequenz;
			}
		}
		//--------------------------------------------------------
		public void AddEventHandlers()
		{
			// Removing first means a repeated call leaves one handler per event instead of two.
			RemoveEventHandlers();

			// Without a parent nothing is hooked, so this has to run after the page is added to
			// its container.
			if (this.Parent != null)
			{
				// Events are looked up by name on the parent's runtime type, and any event the
				// parent lacks is skipped.
				EventInfo oEvent1 = this.Parent.GetType().GetEvent("SelectedIndexChanged");
				if (oEvent1 != null)
					oEvent1.AddEventHandler(this.Parent, new EventHandler(OnSelectedIndexChanged));


				EventInfo oEvent2 = this.Parent.GetType().GetEvent("TabPageSelected");
				if (oEvent2 != null)
					oEvent2.AddEventHandler(this.Parent, new EventHandler(OnTabPageSelected));


				EventInfo oEvent3 = this.Parent.GetType().GetEvent("TabPageDeSelected");
				if (oEvent3 != null)
					oEvent3.AddEventHandler(this.Parent, new EventHandler(OnTabPageDeSelected));
			}
		}

		//--------------------------------------------------------
		public void RemoveEventHandlers()
		{
			// Removing with a fresh delegate works because delegates compare equal by target and
			// method.
			if (this.Parent != null)
			{
				EventInfo oEvent1 = this.Parent.GetType().GetEvent("SelectedIndexChanged");
				if (oEvent1 != null)
					oEvent1.RemoveEventHandler(this.Parent, new EventHandler(OnSelectedIndexChanged));


				EventInfo oEvent2 = this.Parent.GetType().GetEvent("TabPageSelected");
				if (oEvent2 != null)
					oEvent2.RemoveEventHandler(this.Parent, new EventHandler(OnTabPageSelected));


				EventInfo oEvent3 = this.Parent.GetType().GetEvent("TabPageDeSelected");
				if (oEvent3 != null)
					oEvent3.RemoveEventHandler(this.Parent, new EventHandler(OnTabPageDeSelected));
			}
		}

		//--------------------------------------------------------
		public event System.EventHandler SelectedIndexChanged;
		public event System.EventHandler TabPageSelected;
		public event System.EventHandler TabPageDeSelected;


		//--------------------------------------------------------
		protected virtual void OnSelectedIndexChanged(object sender,EventArgs e)
		{
			if (this.SelectedIndexChanged != null)
				this.SelectedIndexChanged(sender,e);

			// Selection tracking needs a TabControl sender; any other sender only gets the
			// forwarding above.
			TabControl oTabControl = sender as TabControl;

			if (oTabControl != null)
			{
				//this page is selected
				if(oTabControl.SelectedTab == this)
				{
					// Example: switching from this page to another makes SelectedTab the other
					// page, so the else branch clears m_bIsSelected and raises TabPageDeSelected;
					// switching back raises TabPageSelected once.
					if (m_bIsSelected == false)
					{
						m_bIsSelected = true;
						OnTabPageSelected(sender,e);
					}
				}
					//this page is no longer selected
				else
				{
					if (m_bIsSelected)
					{
						m_bIsSelected = false;
						OnTabPageDeSelected(sender,e);
					}
				}
			}
		}

		//--------------------------------------------------------
		protected virtual void OnTabPageSelected(object sender,EventArgs e)
		{
			if (this.TabPageSelected != null)
				this.TabPageSelected(sender,e);
		}

		//--------------------------------------------------------
		protected virtual void OnTabPageDeSelected(object sender,EventArgs e)
		{
			if (this.TabPageDeSelected != null)
				this.TabPageDeSelected(sender,e);
		}

		//--------------------------------------------------------
		public  void LoadPreferences(string strFamilyPath)
		{
		}

		//--------------------------------------------------------
		public  void SavePreferences(string strFamilyPath)
		{
		}


		//--------------------------------------------------------
		virtual public void DisplayUpdateControls()
		{
			// When called off the UI thread, Invoke blocks until the UI thread has run the worker;
			// on the UI thread the worker runs directly.
			if (this.InvokeRequired)
				this.Invoke(new MethodInvoker(this.DisplayUpdateControls_Worker));
			else
				this.DisplayUpdateControls_Worker();
		}

		//--------------------------------------------------------
		protected void DisplayUpdateControls_Worker()
		{
			int iCount = this.Controls.Count;
			for (int iIdx = 0; iIdx < iCount; iIdx++)
			{
				ITabPage_BasicCtrl oTabPage_BasicCtrl = this.Controls[iIdx] as ITabPage_BasicCtrl;

				if (oTabPage_BasicCtrl != null)
					oTabPage_BasicCtrl.DisplayUpdateControls();
			}

			// Raised with null EventArgs after every qualifying child has refreshed.
			if (this.DisplayUpdate != null)
				this.DisplayUpdate(this, null);
		}

		//--------------------------------------------------------
		public event System.EventHandler DisplayUpdate;
	}
}
