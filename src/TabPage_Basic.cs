/*
 * Provides two tab page types that share one pattern for plugin GUIs. A refresh request goes down
 * to every direct child that implements ITabPage_BasicCtrl and then surfaces as a DisplayUpdate
 * event. Selection changes of the hosting control are turned into TabPageSelected and
 * TabPageDeSelected events for the page itself. Subscriptions are made by reflection on event
 * names, so the parent must be set before AddEventHandlers runs and still attached when
 * RemoveEventHandlers runs. TabPage_ArchiveRecord also carries a non-null MultiSequenz and
 * disposes its own child controls.
 */
using System;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

using Zallevia.Common;
using Zallevia.FCT.PlugInImplementation.SBOX_M.Base;
using Zallevia.FCT.PlugInImplementation.SBOX_M.Base.Interfaces;
using Zallevia.FCT.PlugInImplementation.SBOX_M.Interfaces;
using Zallevia.FCT.Interfaces.Gui.SchemaPlugin;
using Zallevia.FCT.Interfaces.Gui;
using Zallevia.FCT.Interfaces.PlugInInterface;
using Zallevia.Common.HelpSupport;
using System.Web;

namespace Zallevia.FCT.PlugInImplementation.SBOX_M
{
    /// <summary>
    /// Tab page without extra data; it supplies only the refresh cascade and the selection events.
    /// </summary>
    public class TabPage_Basic: TabPage, ITabPage_BasicCtrl
    {
        #region Private members / konstructor / destructor
        /// <summary>
        /// Remembers whether this page was the selected tab when its handlers were added or at the
        /// last index change, so transitions can be detected.
        /// </summary>
        protected bool m_bIsSelected = false;
        #endregion
        /// <summary>
        /// The same string becomes Name, the key of the page in its parent's Controls collection,
        /// and Text, the visible tab caption.
        /// </summary>
        public TabPage_Basic(string strTabName)
        {
            this.Name = strTabName;
            this.Text = strTabName;
        }
        /// <summary>
        /// Passing false skips RemoveEventHandlers in the override below, so only base cleanup runs
        /// on the finalizer path.
        /// </summary>
        ~TabPage_Basic()
        {
            this.Dispose(false);
        }
        protected override void Dispose(bool disposing)
        {
            // RemoveEventHandlers reaches the subscriptions through Parent; if the page was
            // already taken off its parent, Parent is null and nothing is unsubscribed.
            if (disposing)
                this.RemoveEventHandlers();
            base.Dispose(disposing);
        }

        /// <summary>
        /// Empty: this page keeps no preferences, so loading and saving do nothing.
        /// </summary>
        public void LoadPreferences(String strFamilyPath)
        { }
        public void SavePreferences(String strFamilyPath)
        { }

        /// <summary>
        /// Invoke is synchronous, so a caller on a worker thread waits until the UI thread has
        /// refreshed the children and raised DisplayUpdate.
        /// </summary>
        public virtual void DisplayUpdateControls()
        {
            if (this.InvokeRequired)
                this.Invoke(new MethodInvoker(DisplayUpdateControls_Worker));
            else
                DisplayUpdateControls_Worker();
        }
        /// <summary>
        /// Only direct children are visited, and those that do not implement ITabPage_BasicCtrl are
        /// skipped. Deeper levels are reached only if a child's own DisplayUpdateControls walks its
        /// children in turn.
        /// </summary>
        protected void DisplayUpdateControls_Worker()
        {
            int nCntChilds = this.Controls.Count;
            for (int nCntChild = 0; nCntChild < nCntChilds; nCntChild++)
            {
                ITabPage_BasicCtrl oChild = this.Controls[nCntChild] as ITabPage_BasicCtrl;
                if (oChild != null)
                    oChild.DisplayUpdateControls();
            }

            // Raised after all children are refreshed, with null EventArgs, so handlers must not
            // use e.
            if (DisplayUpdate != null)
                DisplayUpdate(this, null);
        }
        //event to notify, that the display has to be updated
        public event EventHandler DisplayUpdate;

        //Methods for TabPageSelected/TabPageDeSelected Event handling
        public void AddEventHandlers()
        {
            // Clearing first makes repeated calls harmless; otherwise each call would add another
            // copy of every handler, and each event would fire once per call.
            RemoveEventHandlers();
            if (this.Parent != null)
            {
                System.Reflection.EventInfo eventInfo = null;

                // Looked up by name, so any parent type exposing an event of this name works. A
                // parent without it (GetEvent returns null) is simply not subscribed. An event
                // whose delegate type is not compatible with EventHandler makes AddEventHandler
                // throw.
                eventInfo = this.Parent.GetType().GetEvent("SelectedIndexChanged");
                if (eventInfo != null)
                    eventInfo.AddEventHandler(this.Parent, new EventHandler(this.OnSelectedIndexChanged));

                // If the parent offers its own selection events, they are forwarded straight to
                // this page's events, apart from the index-change tracking.
                eventInfo = this.Parent.GetType().GetEvent("TabPageSelected");
                if (eventInfo != null)
                    eventInfo.AddEventHandler(this.Parent, new EventHandler(this.OnTabPageSelected));

                eventInfo = this.Parent.GetType().GetEvent("TabPageDeSelected");
                if (eventInfo != null)
                    eventInfo.AddEventHandler(this.Parent, new EventHandler(this.OnTabPageDeSelected));

                // A page that is already the selected tab (the first page added) counts as selected,
                // so leaving it raises deselected.
                m_bIsSelected = (this.Parent is TabControl) && ((TabControl)this.Parent).SelectedTab == this;
            }
        }
        public void RemoveEventHandlers()
        {
            if (this.Parent != null)
            {
                // New delegates over the same target and method compare equal to the ones added,
                // so removal finds them. It needs the same parent used at subscription, because a
                // former parent keeps its handlers.
                System.Reflection.EventInfo eventInfo = this.Parent.GetType().GetEvent("SelectedIndexChanged");
                if (eventInfo != null)
                    eventInfo.RemoveEventHandler(this.Parent, new EventHandler(this.OnSelectedIndexChanged));
                eventInfo = this.Parent.GetType().GetEvent("TabPageSelected");
                if (eventInfo != null)
                    eventInfo.RemoveEventHandler(this.Parent, new EventHandler(this.OnTabPageSelected));
                eventInfo = this.Parent.GetType().GetEvent("TabPageDeSelected");
                if (eventInfo != null)
                    eventInfo.RemoveEventHandler(this.Parent, new EventHandler(this.OnTabPageDeSelected));

            }
        }

        /// <summary>
        /// SelectedIndexChanged mirrors every parent index change; TabPageSelected and
        /// TabPageDeSelected fire only when this page's selection state changes.
        /// </summary>
        public event EventHandler SelectedIndexChanged;
        public event EventHandler TabPageSelected;
        public event EventHandler TabPageDeSelected;

        protected virtual void OnSelectedIndexChanged(object sender, EventArgs e)
        {
            // Listeners see the raw index change before any transition raised below.
            if (SelectedIndexChanged != null)
                SelectedIndexChanged(sender, e);
            // Tracking needs SelectedTab, so a sender that is not a TabControl gets only the
            // forwarded event.
            TabControl oTabControl = sender as TabControl;
            if (oTabControl != null)
            {
                // Example with pages A (selected), B and C when the user picks B: A sees
                // SelectedTab != A with the flag true, so it clears the flag and raises
                // deselected. B sees SelectedTab == B with the flag false, so it sets the flag and
                // raises selected. A later switch from B to C deselects B and leaves A silent.
                if (oTabControl.SelectedTab == this)
                {
                    if (!m_bIsSelected)
                    {
                        // The flag is set before raising, so a handler that causes another index
                        // change sees the new state and the transition is not reported twice.
                        m_bIsSelected = true;
                        OnTabPageSelected(sender, e);
                    }
                }
                else
                {
                    if (m_bIsSelected)
                    {
                        m_bIsSelected = false;
                        OnTabPageDeSelected(sender, e);
                    }
                }
            }
        }
        /// <summary>
        /// Also the target of the parent's own TabPageSelected event when one exists, so both paths
        /// end here.
        /// </summary>
        protected virtual void OnTabPageSelected(object sender, EventArgs e)
        {
            if (this.TabPageSelected != null)
                this.TabPageSelected(sender, e);
        }
        protected virtual void OnTabPageDeSelected(object sender, EventArgs e)
        {
            if (this.TabPageDeSelected != null)
                this.TabPageDeSelected(sender, e);
        }
    }
    
    /// <summary>
    /// Tab page bound to one MultiSequenz, reachable through the property and the public field;
    /// otherwise it mirrors TabPage_Basic.
    /// </summary>
    public class TabPage_ArchiveRecord : TabPage, ITabPage_ArchiveRecord
    {
        #region Private members / konstructor / destructor
        protected bool m_bIsSelected = false;
        public MultiSequenz m_oMultiSequenz = null;
        #endregion
        public TabPage_ArchiveRecord(string strTabName, MultiSequenz oMultiSequenz)
        {
            // A null sequence is rejected here, so the property starts out non-null.
            if(oMultiSequenz == null)
                throw new System.ArgumentNullException(
                    "MultiSequenz oMultiSequenz", 
                    "TabPage_ArchiveRecord(): Contructor was called with null reference");
            this.Name = strTabName;
            this.Text = strTabName;
            m_oMultiSequenz = oMultiSequenz;
        }
        ~TabPage_ArchiveRecord()
        {
            // This class does not override Dispose(bool), so this reaches the base implementation;
            // the reference is cleared afterwards.
            this.Dispose(false);
            m_oMultiSequenz = null;
        }

        /// <summary>
        /// Declared without override, this hides Component.Dispose. A call through a TabPage or
        /// Control reference runs the base Dispose and skips the child and handler cleanup below.
        /// </summary>
        public void Dispose()
        {
            int nCntChilds = this.Controls.Count;
            // Walks from the last index down, so a child that removes itself from Controls on
            // disposal does not shift the indices still to visit.
            for (int nCntChild = nCntChilds - 1; nCntChild >= 0; nCntChild--)
            {
                // Only children implementing ITabPage_BasicCtrl are disposed here; base.Dispose
                // handles the rest.
                ITabPage_BasicCtrl oChild = this.Controls[nCntChild] as ITabPage_BasicCtrl;
                if (oChild != null)
                    ((IDisposable)oChild).Dispose();
            }
            // Must precede base.Dispose, which detaches the page from its parent; afterwards
            // Parent is null and the subscriptions could not be found.
            this.RemoveEventHandlers();
            base.Dispose();
        }
        #region Implementation of ITabPage_ArchiveRecord
        /// <summary>
        /// Read-only view of the sequence given to the constructor.
        /// </summary>
        public MultiSequenz MultiSequenz
        {
            get { return m_oMultiSequenz; }           
        }
        #endregion
        #region Implementation of ITabPage_BasicCtrl
        /// <summary>
        /// Empty: no preferences are kept for this page.
        /// </summary>
        public void LoadPreferences(String strFamilyPath)
        { }
        public void SavePreferences(String strFamilyPath)
        { }

        /// <summary>
        /// Same synchronous UI-thread marshalling as in TabPage_Basic.
        /// </summary>
        public virtual void DisplayUpdateControls()
        {
            if (this.InvokeRequired)
                this.Invoke(new MethodInvoker(DisplayUpdateControls_Worker));
            else
                DisplayUpdateControls_Worker();
        }
        /// <summary>
        /// Refreshes direct children implementing ITabPage_BasicCtrl, then raises DisplayUpdate
        /// with null EventArgs.
        /// </summary>
        protected void DisplayUpdateControls_Worker()
        {
            int nCntChilds = this.Controls.Count;
            for (int nCntChild = 0; nCntChild < nCntChilds; nCntChild++)
            {
                ITabPage_BasicCtrl oChild = this.Controls[nCntChild] as ITabPage_BasicCtrl;
                if (oChild != null)
                    oChild.DisplayUpdateControls();
            }

            if (DisplayUpdate != null)
                DisplayUpdate(this, null);
        }
        //event to notify, that the display has to be updated
        public event EventHandler DisplayUpdate;

        //Methods for TabPageSelected/TabPageDeSelected Event handling
        public void AddEventHandlers()
        {
            // Clearing first prevents duplicate subscriptions. Unlike TabPage_Basic, m_bIsSelected
            // is not read from the parent, so a page that is already selected when handlers are
            // added raises no TabPageDeSelected on the first change away.
            RemoveEventHandlers();
            if (this.Parent != null)
            {
                System.Reflection.EventInfo eventInfo = null;

                eventInfo = this.Parent.GetType().GetEvent("SelectedIndexChanged");
                if (eventInfo != null)
                    eventInfo.AddEventHandler(this.Parent, new EventHandler(this.OnSelectedIndexChanged));

                eventInfo = this.Parent.GetType().GetEvent("TabPageSelected");
                if (eventInfo != null)
                    eventInfo.AddEventHandler(this.Parent, new EventHandler(this.OnTabPageSelected));

                eventInfo = this.Parent.GetType().GetEvent("TabPageDeSelected");
                if (eventInfo != null)
                    eventInfo.AddEventHandler(this.Parent, new EventHandler(this.OnTabPageDeSelected));

            }
        }
        public void RemoveEventHandlers()
        {
            if (this.Parent != null)
            {
                // Uses the current parent; a parent the page left earlier keeps its handlers.
                System.Reflection.EventInfo eventInfo = this.Parent.GetType().GetEvent("SelectedIndexChanged");
                if (eventInfo != null)
                    eventInfo.RemoveEventHandler(this.Parent, new EventHandler(this.OnSelectedIndexChanged));
                eventInfo = this.Parent.GetType().GetEvent("TabPageSelected");
                if (eventInfo != null)
                    eventInfo.RemoveEventHandler(this.Parent, new EventHandler(this.OnTabPageSelected));
                eventInfo = this.Parent.GetType().GetEvent("TabPageDeSelected");
                if (eventInfo != null)
                    eventInfo.RemoveEventHandler(this.Parent, new EventHandler(this.OnTabPageDeSelected));

            }
        }

        public event EventHandler SelectedIndexChanged;
        public event EventHandler TabPageSelected;
        public event EventHandler TabPageDeSelected;

        /// <summary>
        /// Same transition logic as TabPage_Basic; because the flag starts false, the first time
        /// this page becomes selected raises TabPageSelected.
        /// </summary>
        protected virtual void OnSelectedIndexChanged(object sender, EventArgs e)
        {
            if (SelectedIndexChanged != null)
                SelectedIndexChanged(sender, e);
            TabControl oTabControl = sender as TabControl;
            if (oTabControl != null)
            {
                if (oTabControl.SelectedTab == this)
                {
                    if (!m_bIsSelected)
                    {
                        m_bIsSelected = true;
                        OnTabPageSelected(sender, e);
                    }
                }
                else
                {
                    if (m_bIsSelected)
                    {
                        m_bIsSelected = false;
                        OnTabPageDeSelected(sender, e);
                    }
                }
            }
        }
        protected virtual void OnTabPageSelected(object sender, EventArgs e)
        {
            if (this.TabPageSelected != null)
                this.TabPageSelected(sender, e);
        }
        /// <summary>
        /// Also the target of the parent's own TabPageDeSelected event when one exists.
        /// </summary>
        protected virtual void OnTabPageDeSelected(object sender, EventArgs e)
        {
            if (this.TabPageDeSelected != null)
                this.TabPageDeSelected(sender, e);
        }
        #endregion
    }
}
