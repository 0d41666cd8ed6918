// Stand-in for the host configuration tool's GUI interfaces (Zallevia.FCT.Interfaces.Gui), which
// cannot be had. Only the members the plug-in uses.
using System;
using System.Collections;
using System.Drawing;
using System.Windows.Forms;

namespace Zallevia.FCT.Interfaces.Gui
{
	/// <summary>SelectionChanging: before the switch; SelectionChanged: after it.</summary>
	public delegate void SelectTabHandler(ITabControl sender, ITabPage oldPage, ITabPage newPage);

	public enum ButtonStyle
	{
		PushButton,
		Toggle
	}

	public interface ITabPageCollection
	{
		ITabPage this[int iIndex] { get; }
		int Count { get; }
		void Add(ITabPage itfTabPage);
		void Remove(ITabPage itfTabPage);
		bool Contains(ITabPage itfTabPage);
	}

	/// <summary>A tab control of the host (main area or output area).</summary>
	public interface ITabControl
	{
		Control Control { get; }
		ITabPageCollection TabPages { get; }
		ITabPage SelectedTab { get; set; }
		ITabPage CreateTabPage();
		event SelectTabHandler SelectionChanging;
		event SelectTabHandler SelectionChanged;
	}

	/// <summary>A page created by ITabControl.CreateTabPage.</summary>
	public interface ITabPage : IDisposable
	{
		Control Control { get; }
		Control.ControlCollection Controls { get; }
		string Name { set; }
		string AccessibleName { set; }
		string Title { set; }
		/// <summary>Index into the page's own ImageList.</summary>
		int ImageIndex { set; }
		ImageList ImageList { get; set; }
		bool Selected { get; set; }
		bool Visible { get; }
		bool IsDisposed { get; }
		void SuspendLayout();
		void ResumeLayout();
	}

	/// <summary>A menu entry; MenuCommands holds its sub entries (IMenuCommand).</summary>
	public interface IMenuCommand
	{
		string Text { set; }
		bool Enabled { set; }
		IList MenuCommands { get; }
		IMenuCommand CreateMenuCommand(string strText, EventHandler oClick);
	}

	public interface IButtonCommand
	{
		ButtonStyle ButtonStyle { set; }
		bool Enabled { set; }
		Image Image { set; }
		bool Pushed { set; }
		string Tooltip { set; }
	}

	public interface ISeperatorCommand
	{
	}

	/// <summary>A toolbar; Commands holds its IButtonCommand and ISeperatorCommand entries.</summary>
	public interface IToolControl
	{
		IList Commands { get; }
		IButtonCommand CreateButtonCommand(Image oImage, string strText, string strTooltip, EventHandler oClick);
		ISeperatorCommand CreateSeperatorCommand();
	}
}
