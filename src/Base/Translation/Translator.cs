/*
 * Keeps one string property of an object, Text by default, filled with the translation stored
 * under a key in a translation table. Changing Enabled, TranslationKey or TransTable first
 * re-resolves the item and error flag, then rewrites the property, which reads what the first step
 * set. The table's LanguageChanged and the item's TextChanged trigger later rewrites. A key the
 * table cannot resolve sets TranslationError, shows an error icon on a Control target and writes
 * the raw key into the property.
 */
using System;
using System.Windows.Forms;
using System.ComponentModel;
using Zallevia.FCT.PlugInImplementation.SBOX_M.Base.Translation;
using System.Reflection;
using System.ComponentModel.Design.Serialization;
using System.CodeDom;

namespace Zallevia.FCT.PlugInImplementation.SBOX_M.Base.Translation
{
	[TypeConverter(typeof(ExpandableObjectConverter))]
	public class Translator : IDisposable
	{
		/// <summary>
		/// Both helpers ignore a null translator, so callers need no null check.
		/// </summary>
		public static void SetTranslationKey(Translator translator, string translationKey)
		{
			if(translator != null) translator.TranslationKey = translationKey;
		}

		public static void SetEnabled(Translator translator, bool enabled)
		{
			if(translator != null) translator.Enabled = enabled;
		}

		public event System.EventHandler TranslationErrorChanged;

		public Translator(object obj) : this(obj, "Text")
		{
		}

		public Translator(object obj, bool enabled) : this(obj)
		{
			this.Enabled = enabled;
		}

		private bool m_Enabled = true;
		[
		Browsable(true),
		DefaultValue(true)
		]
		public bool Enabled
		{
			get{ return m_Enabled; }
			set
			{
				m_Enabled = value;
				UpdateTranslationItem();
				UpdateTargetProperty();
			}
		}

#region private stuff
		private string m_TranslationKey;
		private ErrorIconAlignment m_ErrorIconAlignment = ErrorIconAlignment.MiddleLeft;
		
		private TranslationItem m_TransItem;
		private TranslationTable m_TransTable;
		private object m_Object;
		private PropertyInfo m_PropInfo;
		private bool m_TranslationError;
		private ErrorProvider m_ErrorProvider;

		private System.Delegate m_SetDelegate;
		private delegate void SetStringHandler(string val);

		public Translator(object obj, string propertyName)
		{
			m_Object = obj;
			// Non-public properties are found too, and the setter, public or not, is bound once so
			// it can later be marshalled to the UI thread; it must take a single string.
			m_PropInfo = obj.GetType().GetProperty(propertyName, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance);
			m_SetDelegate = Delegate.CreateDelegate(typeof(SetStringHandler), m_Object, m_PropInfo.GetSetMethod(true).Name);

		}
		public Translator(object obj, string propertyName, bool enabled) : this(obj, propertyName)
		{
			this.Enabled = enabled;
		}

		[Browsable(false)]
		public bool TranslationError
		{
			get{ return m_TranslationError; }
		}

		protected void SetTranslationError(bool translationError)
		{
			if(m_TranslationError != translationError)
			{
				m_TranslationError = translationError;
				OnTranslationErrorChanged(EventArgs.Empty);
			}
		}

		protected virtual void OnTranslationErrorChanged(EventArgs e)
		{
			if(TranslationErrorChanged != null) TranslationErrorChanged(this, e);
		}

#endregion private stuff
		
		[
		DefaultValue(null),
		Browsable(true)
		]
		public string TranslationKey
		{
			get{ return m_TranslationKey; }
			set
			{
				// An empty key is stored as null, so both mean no key and clear any translation
				// error.
				if(value != null && value.Length == 0) value = null;
				m_TranslationKey = value;
				UpdateTranslationItem();
				UpdateTargetProperty();
			}
		}

		
		[Browsable(false),
		DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public TranslationTable TransTable
		{
			get{ return m_TransTable; }
			set
			{
				// Unsubscribing from the old table first keeps a replaced table from still driving
				// this translator.
				if(m_TransTable != null) m_TransTable.LanguageChanged -= new System.EventHandler(TransTable_LanguageOrTextChanged);
				m_TransTable = value;
				if(m_TransTable != null) m_TransTable.LanguageChanged += new System.EventHandler(TransTable_LanguageOrTextChanged);
				UpdateTranslationItem();
				UpdateTargetProperty();
			}
		}

		
		[
		Browsable(true),
		DefaultValue(ErrorIconAlignment.MiddleLeft)
		]
		public ErrorIconAlignment ErrorIconAlignment
		{
			get{ return m_ErrorIconAlignment; }
			set
			{
				m_ErrorIconAlignment = value;
				Control ctrl = m_Object as Control;
				if(ctrl != null && m_ErrorProvider != null) m_ErrorProvider.SetIconAlignment(ctrl, m_ErrorIconAlignment);
			}
		}

		
		[Browsable(false),
		DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public ErrorProvider ErrorProvider
		{
			get
			{
				return m_ErrorProvider;
			}
			set
			{
				Control ctrl = m_Object as Control;
				// The error text of the old provider is moved to the new one and cleared on the
				// old.
				string errorMessage = null;

				if(m_ErrorProvider != null && ctrl != null)
				{
					errorMessage = m_ErrorProvider.GetError(ctrl);
					m_ErrorProvider.SetError(ctrl, "");
				}
				
				m_ErrorProvider = value;

				if(m_ErrorProvider != null && ctrl != null)
				{
					m_ErrorProvider.SetError(ctrl, errorMessage);
				}

			}
		}

		/// <summary>
		/// The target references are cleared last, since the property setters above still use the
		/// control to clear its error icon.
		/// </summary>
		public void Reset()
		{
			TransTable = null;
			TranslationKey = null;
			Enabled = false;
			m_Object = null;
			m_PropInfo = null;
		}

		public override string ToString()
		{
			if(m_TranslationKey != null && m_TranslationKey.Length > 0)
			{
			// A set key is quoted and, when disabled, also wrapped in parentheses, for example
			// ('Title').
			string key = "'" + m_TranslationKey + "'";
			if(!m_Enabled) key = "(" + key + ")";
			return key;
			}
			else
				return "<key not set>";
		}

		private void UpdateTranslationItem()
		{
			Control ctrl = m_Object as Control;

			// The handler is removed before the item is replaced, so it is never left on an old
			// item or added twice to the same one.
			if(m_TransItem != null) m_TransItem.TextChanged -= new System.EventHandler(TransTable_LanguageOrTextChanged);

			if(m_TransTable != null && m_Enabled && m_TranslationKey != null && m_TranslationKey.Length > 0)
			{
				m_TransItem = m_TransTable[m_TranslationKey];
				// A null lookup for a non-empty key is the only case that sets the error.
				SetTranslationError(m_TransItem == null);
			}
			else
			{
				m_TransItem = null;
				SetTranslationError(false);
			}

			if(m_TransItem != null) m_TransItem.TextChanged += new System.EventHandler(TransTable_LanguageOrTextChanged);

			if(m_TranslationError)
			{
				if(ctrl != null)
				{
					// The error provider is created lazily, on the first error for a Control
					// target.
					if(m_ErrorProvider == null) m_ErrorProvider = new ErrorProvider ();
					m_ErrorProvider.SetError(ctrl, "Unable to translate '" + m_TranslationKey + "'");
					m_ErrorProvider.SetIconAlignment(ctrl, m_ErrorIconAlignment);
				}
			}
			else if(m_ErrorProvider != null && ctrl != null)
			{
				m_ErrorProvider.SetError(ctrl, String.Empty);
			}
		}

		private void UpdateTargetProperty()
		{
			// Without an item, or when disabled, the property keeps its value unless an error must
			// be shown, in which case the key itself is written.
			if(m_TransItem == null || !m_Enabled)
				if(!m_TranslationError) return;

			string val;
			Control ctrl = m_Object as Control;

			if(m_TransItem != null && m_Enabled)
				val = m_TransItem.TranslatedMsg;
			else
				val = m_TranslationKey;
            
			// Non-control objects and controls on their own thread are set directly; otherwise the
			// setter is queued with BeginInvoke and runs later on the control's thread.
			if (ctrl == null || !ctrl.InvokeRequired) 
				m_PropInfo.SetValue(m_Object, val, null);
			else
				ctrl.BeginInvoke(m_SetDelegate, new object[] { val });
		}

		private void TransTable_LanguageOrTextChanged(object sender, System.EventArgs e)
		{
			UpdateTargetProperty();
		}

		public void Dispose()
		{
			
			Control ctrl = m_Object as Control;
			
			// Setting TransTable to null also detaches from the item and table events.
			TransTable = null;
			if(m_ErrorProvider != null && ctrl != null) m_ErrorProvider.SetError(ctrl, null);
		}
	}

}
