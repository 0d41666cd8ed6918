// Stand-in for the host configuration tool's tab control behind ITabControl / ITabPage, which
// cannot be had: a System.Windows.Forms.TabControl with pages from CreateTabPage.
using System;
using System.Drawing;
using System.Windows.Forms;

using Zallevia.FCT.Interfaces.Gui;

namespace Zallevia.FCT.Host
{
	/// <summary>
	/// ITabControl over a TabControl. Its pages must come from CreateTabPage (other pages of the
	/// TabControl are seen as null). SelectionChanging and SelectionChanged are raised, in this
	/// order, whenever the selected page changes: by the user, by SelectedTab / ITabPage.Selected,
	/// or by adding or removing pages.
	/// </summary>
	public class CTabControl : ITabControl
	{
		private TabControl			m_oTabControl;
		private CTabPageCollection	m_oTabPages;
		private ITabPage			m_itfSelectedTab = null;		// last page reported as selected

		public CTabControl() : this(new TabControl())
		{
		}

		public CTabControl(TabControl oTabControl)
		{
			if (oTabControl == null) throw new ArgumentNullException("oTabControl");
			m_oTabControl = oTabControl;
			if (m_oTabControl.ImageList == null) m_oTabControl.ImageList = new ImageList();
			m_oTabPages = new CTabPageCollection(this);
			m_itfSelectedTab = SelectedTab;
			m_oTabControl.SelectedIndexChanged += new EventHandler(OnSelectedIndexChanged);
		}

		public event SelectTabHandler SelectionChanging;
		public event SelectTabHandler SelectionChanged;

		public Control Control { get { return m_oTabControl; } }

		public ITabPageCollection TabPages { get { return m_oTabPages; } }

		public ITabPage SelectedTab
		{
			get { return m_oTabControl.SelectedTab as ITabPage; }
			set
			{
				TabPage oPage = (value != null) ? value.Control as TabPage : null;
				if ((oPage != null) && m_oTabControl.TabPages.Contains(oPage)) m_oTabControl.SelectedTab = oPage;
				CheckSelection();
			}
		}

		public ITabPage CreateTabPage() { return new CTabPage(); }

		private void OnSelectedIndexChanged(object sender, EventArgs e) { CheckSelection(); }

		private void CheckSelection()
		{
			ITabPage itfOldPage = m_itfSelectedTab;
			ITabPage itfNewPage = SelectedTab;
			if (itfOldPage == itfNewPage) return;
			if (SelectionChanging != null) SelectionChanging(this, itfOldPage, itfNewPage);
			m_itfSelectedTab = itfNewPage;
			if (SelectionChanged != null) SelectionChanged(this, itfOldPage, itfNewPage);
		}

		private class CTabPageCollection : ITabPageCollection
		{
			private CTabControl m_oOwner;

			public CTabPageCollection(CTabControl oOwner) { m_oOwner = oOwner; }

			public ITabPage this[int iIndex] { get { return m_oOwner.m_oTabControl.TabPages[iIndex] as ITabPage; } }

			public int Count { get { return m_oOwner.m_oTabControl.TabPages.Count; } }

			public void Add(ITabPage itfTabPage)
			{
				CTabPage oPage = itfTabPage as CTabPage;
				if (oPage == null) throw new ArgumentException("The page was not created by CreateTabPage", "itfTabPage");
				m_oOwner.m_oTabControl.TabPages.Add(oPage);
				oPage.m_oOwner = m_oOwner;
				oPage.UpdateImage();
				m_oOwner.CheckSelection();
			}

			public void Remove(ITabPage itfTabPage)
			{
				CTabPage oPage = itfTabPage as CTabPage;
				if ((oPage == null) || !m_oOwner.m_oTabControl.TabPages.Contains(oPage)) return;
				m_oOwner.m_oTabControl.TabPages.Remove(oPage);
				oPage.m_oOwner = null;
				m_oOwner.CheckSelection();
			}

			public bool Contains(ITabPage itfTabPage)
			{
				TabPage oPage = itfTabPage as TabPage;
				return (oPage != null) && m_oOwner.m_oTabControl.TabPages.Contains(oPage);
			}
		}
	}

	/// <summary>
	/// ITabPage as a TabPage. Title is the tab text; ImageList / ImageIndex name the tab's icon,
	/// which is copied into the tab control's ImageList.
	/// </summary>
	public class CTabPage : TabPage, ITabPage
	{
		internal CTabControl	m_oOwner = null;
		private ImageList		m_oImageList = null;
		private int				m_iImageIndex = -1;

		public Control Control { get { return this; } }

		public string Title { set { Text = value; } }

		public ImageList ImageList
		{
			get { return m_oImageList; }
			set { m_oImageList = value; UpdateImage(); }
		}

		int ITabPage.ImageIndex
		{
			set { m_iImageIndex = value; UpdateImage(); }
		}

		public bool Selected
		{
			get { return (m_oOwner != null) && (m_oOwner.SelectedTab == this); }
			set { if (value && (m_oOwner != null)) m_oOwner.SelectedTab = this; }
		}

		internal void UpdateImage()
		{
			TabControl oTabControl = Parent as TabControl;
			if ((oTabControl == null) || (m_oImageList == null) || (m_iImageIndex < 0) || (m_iImageIndex >= m_oImageList.Images.Count)) return;
			if (oTabControl.ImageList == null) oTabControl.ImageList = new ImageList();
			oTabControl.ImageList.Images.Add(m_oImageList.Images[m_iImageIndex]);
			ImageIndex = oTabControl.ImageList.Images.Count - 1;
		}
	}
}
