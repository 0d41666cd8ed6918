// Stand-in for the host configuration tool's menu and toolbar behind IMenuCommand / IToolControl,
// which cannot be had: ToolStripMenuItem, ToolStrip, ToolStripButton and ToolStripSeparator.
using System;
using System.Collections;
using System.Drawing;
using System.Windows.Forms;

using Zallevia.FCT.Interfaces.Gui;

namespace Zallevia.FCT.Host
{
	/// <summary>A command that shows as a ToolStripItem.</summary>
	internal interface ICommandItem
	{
		ToolStripItem Item { get; }
	}

	/// <summary>Command list that adds and removes its commands' items in a ToolStripItemCollection.</summary>
	internal class CCommandList : CollectionBase
	{
		private ToolStripItemCollection m_oItems;

		public CCommandList(ToolStripItemCollection oItems) { m_oItems = oItems; }

		protected override void OnValidate(object oValue)
		{
			if (!(oValue is ICommandItem)) throw new ArgumentException("Not a command of this host", "oValue");
		}

		protected override void OnInsertComplete(int iIndex, object oValue) { m_oItems.Add(((ICommandItem)oValue).Item); }

		protected override void OnRemoveComplete(int iIndex, object oValue) { m_oItems.Remove(((ICommandItem)oValue).Item); }

		protected override void OnSetComplete(int iIndex, object oOldValue, object oNewValue)
		{
			m_oItems.Remove(((ICommandItem)oOldValue).Item);
			m_oItems.Add(((ICommandItem)oNewValue).Item);
		}

		protected override void OnClear()
		{
			foreach (ICommandItem itfCommand in InnerList) m_oItems.Remove(itfCommand.Item);
		}
	}

	/// <summary>IMenuCommand over a ToolStripMenuItem; MenuCommands are its drop-down items.</summary>
	public class CMenuCommand : IMenuCommand, ICommandItem
	{
		private ToolStripMenuItem	m_oMenuItem;
		private CCommandList		m_oMenuCommands;

		public CMenuCommand(ToolStripMenuItem oMenuItem)
		{
			if (oMenuItem == null) throw new ArgumentNullException("oMenuItem");
			m_oMenuItem = oMenuItem;
			m_oMenuCommands = new CCommandList(m_oMenuItem.DropDownItems);
		}

		public CMenuCommand(string strText, EventHandler oClick) : this(new ToolStripMenuItem(strText))
		{
			if (oClick != null) m_oMenuItem.Click += oClick;
		}

		public string Text { set { m_oMenuItem.Text = value; } }

		public bool Enabled { set { m_oMenuItem.Enabled = value; } }

		public IList MenuCommands { get { return m_oMenuCommands; } }

		public IMenuCommand CreateMenuCommand(string strText, EventHandler oClick) { return new CMenuCommand(strText, oClick); }

		ToolStripItem ICommandItem.Item { get { return m_oMenuItem; } }
	}

	/// <summary>IToolControl over a ToolStrip; Commands are its items.</summary>
	public class CToolControl : IToolControl
	{
		private ToolStrip		m_oToolStrip;
		private CCommandList	m_oCommands;

		public CToolControl(ToolStrip oToolStrip)
		{
			if (oToolStrip == null) throw new ArgumentNullException("oToolStrip");
			m_oToolStrip = oToolStrip;
			m_oCommands = new CCommandList(m_oToolStrip.Items);
		}

		public IList Commands { get { return m_oCommands; } }

		public IButtonCommand CreateButtonCommand(Image oImage, string strText, string strTooltip, EventHandler oClick)
		{
			return new CButtonCommand(oImage, strText, strTooltip, oClick);
		}

		public ISeperatorCommand CreateSeperatorCommand() { return new CSeperatorCommand(); }
	}

	/// <summary>IButtonCommand as a ToolStripButton; Toggle style: the button stays pushed (Checked).</summary>
	public class CButtonCommand : IButtonCommand, ICommandItem
	{
		private ToolStripButton m_oButton;

		public CButtonCommand(Image oImage, string strText, string strTooltip, EventHandler oClick)
		{
			m_oButton = new ToolStripButton(strText, oImage, oClick);
			m_oButton.ImageScaling = ToolStripItemImageScaling.None;
			if (strTooltip != null) m_oButton.ToolTipText = strTooltip;
		}

		public ButtonStyle ButtonStyle { set { m_oButton.CheckOnClick = (value == ButtonStyle.Toggle); } }

		public bool Enabled { set { m_oButton.Enabled = value; } }

		public Image Image { set { m_oButton.Image = value; } }

		public bool Pushed { set { m_oButton.Checked = value; } }

		public string Tooltip { set { m_oButton.ToolTipText = value; } }

		ToolStripItem ICommandItem.Item { get { return m_oButton; } }
	}

	/// <summary>ISeperatorCommand as a ToolStripSeparator.</summary>
	public class CSeperatorCommand : ISeperatorCommand, ICommandItem
	{
		private ToolStripSeparator m_oSeparator = new ToolStripSeparator();

		ToolStripItem ICommandItem.Item { get { return m_oSeparator; } }
	}
}
