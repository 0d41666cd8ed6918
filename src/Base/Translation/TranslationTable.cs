using System;
using System.Collections;
using System.IO;
using System.Xml.Serialization;

namespace Zallevia.FCT.PlugInImplementation.SBOX_M.Base.Translation
{
	/// <summary>
	/// The translation table file (see Translation.cs): its items by ID, each holding one message a
	/// language in the order the table lists the languages. A language a item has no text for
	/// gives null, so the caller's default text stands.
	/// </summary>
	public class TranslationTable
	{
		private Hashtable m_Items = new Hashtable();
		private ArrayList m_Languages = new ArrayList();
		private int m_CurrentLanguage;

		public event EventHandler LanguageChanged;

		public TranslationTable(string path)
		{
			ctTranslationTable table;
			using (FileStream stream = File.OpenRead(path))
				table = (ctTranslationTable)new XmlSerializer(typeof(ctTranslationTable)).Deserialize(stream);

			if (table.Language != null)
				foreach (ctLanguage language in table.Language)
					m_Languages.Add(language.ID);

			if (table.Item != null)
				foreach (ctTranslationItem item in table.Item)
				{
					string[] messages = new string[m_Languages.Count];
					if (item.Translation != null)
						foreach (ctTranslation translation in item.Translation)
						{
							int index = m_Languages.IndexOf(translation.Language);
							if (index >= 0)
								messages[index] = translation.Content;
						}
					m_Items[item.ID] = new TranslationItem(messages, item);
				}
		}

		public TranslationItem this[string key]
		{
			get { return (TranslationItem)m_Items[key]; }
		}

		/// <summary>
		/// A language the table does not list leaves the current one.
		/// </summary>
		public void SetLanguage(string language)
		{
			int index = m_Languages.IndexOf(language);
			if (index < 0 || index == m_CurrentLanguage)
				return;

			m_CurrentLanguage = index;
			foreach (TranslationItem item in m_Items.Values)
				item.CurrentLanguage = index;

			if (LanguageChanged != null)
				LanguageChanged(this, EventArgs.Empty);
		}

		public string Translate(string id)
		{
			TranslationItem item = this[id];
			return item == null ? null : item.TranslatedMsg;
		}
	}
}
