/*
 * Stores one text in several languages, one entry per language index, and returns the entry for
 * the current index. Changing the index raises TextChanged only when the resulting text differs,
 * so listeners rewrite their target just when needed.
 */
using System;
using System.Collections.Specialized;

namespace Zallevia.FCT.PlugInImplementation.SBOX_M.Base.Translation
{
	public class TranslationItem
	{
		private int m_CurrentLanguage;
		private string m_ID;
		private StringCollection m_Messages;
		private string[] m_Parameters;

		/// <summary>
		/// The first message doubles as the ID, so the array must hold at least one entry.
		/// </summary>
		public TranslationItem(string[] messages)
		{
			m_Messages = new StringCollection();
			m_Messages.AddRange(messages);
			m_ID = messages[0];
		}

		public TranslationItem(string[] messages, string[] parameters) : this(messages)
		{
			m_Parameters = parameters;
		}

		public TranslationItem(string[] messages, string id)
		{
			m_Messages = new StringCollection();
			m_Messages.AddRange(messages);
			m_ID = id;
		}

		public TranslationItem(string[] messages, string id, string[] parameters) : this (messages, id)
		{
			m_Parameters = parameters;
		}

		public TranslationItem(string[] messages, ctTranslationItem item) : this (messages)
		{
			m_ID = item.ID;

			if(item.Parameter != null)
			{
				m_Parameters = new string[item.Parameter.Length];

				int count = item.Parameter.Length;
				// Each parameter is stored at its own Index rather than in list order, so every
				// Index must lie between zero and the parameter count minus one.
				for(int i = 0; i < count; ++i)
					m_Parameters[item.Parameter[i].Index] = item.Parameter[i].Ref;
			}
		}

		public StringCollection Messages
		{
			get{ return m_Messages; }
		}

		public string ID
		{
			get{ return m_ID; }
		}

		public virtual string TranslatedMsg
		{
			get
			{
				// An index past the last message, for example 3 with two messages, yields the
				// fixed fallback text instead of throwing.
				if(m_CurrentLanguage < m_Messages.Count)
					return m_Messages[m_CurrentLanguage];
				else
					return "No translation entry!!!";
			}
		}

		protected string[] Parameters
		{
			get{ return m_Parameters; }
		}

		public event EventHandler TextChanged;

		public int CurrentLanguage
		{
			get{ return m_CurrentLanguage; }
			set
			{ 
				// The old text is read before the index changes so both texts can be compared.
				string msg = this.TranslatedMsg;
				m_CurrentLanguage = value;

				if(msg != TranslatedMsg)
					OnTextChanged(EventArgs.Empty);
			}
		}

		public bool Contains(string msg)
		{
			return m_Messages.Contains(msg);
		}

		protected virtual void OnTextChanged(EventArgs e)
		{
			EventHandler handler = TextChanged;
			if(handler != null) handler(this, e);
		}
	}
}
