using System;
using System.Collections;
using System.Management;
using Zallevia.FCT.PlugInImplementation.SBOX_M.Base.Interfaces;
using System.Runtime.Serialization;

namespace Zallevia.FCT.PlugInImplementation.SBOX_M.Base
{
	/// <summary>
	/// Summary description for MultiSequenzList.
	/// </summary>
	/// <remarks>
	/// Access to the list can be synchronized through the SyncRoot object.
	/// </remarks>
	[Serializable]
	public class MultiSequenzList : ISerializable, System.Collections.ICollection, System.Collections.IEnumerable, ICloneable
	{
		#region Events
		#region public event EventHandle ListContentChanged
		private EventHandler m_EH_ListContentChanged;
		/// <summary>
		/// Event raised when list is modified.
		/// </summary>
		public event EventHandler ListContentChanged
		{
			// Synchronized on an instance accessor locks the list object itself, so adding and
			// removing handlers is serialized per instance.
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
			add{m_EH_ListContentChanged += value;}
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
			remove{m_EH_ListContentChanged -= value;}
		}
		#endregion
		/// <summary>
		/// Raises ListContentChanged event when list is changed.
		/// </summary>
		protected virtual void ListContentChanged_Raise()
		{
			// The event is raised with null EventArgs, so handlers must not read e.
			if (m_EH_ListContentChanged != null)
				m_EH_ListContentChanged(this, null);
		}
		#endregion
		#region Data properties

		#region private int SelectedMultiSequenz;
		/// <summary>
		/// Starts at 0 even for an empty list. The getter clamps it on read.
		/// </summary>
		private int m_iSelectedMultiSequenz;
		#endregion
		#region	private IDevicePlugInModule_SBOX_M m_itfPlugInModule
		/// <summary>
		/// Interface to master PlugIn of device.
		/// </summary>
		private IDevicePlugInModule_SBOX_M m_itfPlugInModule = null;
		#endregion
		// Retained for internal use, don't make it public!
		#region	private ArrayList m_oaMultiSequenzArrayList;
		private ArrayList m_oaMultiSequenzArrayList = null;
		#endregion
		#region private bool m_bModifiedFlag = false;
		/// <summary>
		/// Flag that Mutisequenz list was modified.
		/// </summary>
		private bool m_bModifiedFlag = false;
		#endregion
		#endregion
		#region public event System.EventHandler SelectedMultiSequenzChanged
		#region private System.EventHandler m_EH_SelectedMultiSequenzChanged;
		private System.EventHandler m_EH_SelectedMultiSequenzChanged;
		#endregion
		/// <summary>
		/// Event which will be raised when current selected MultiSequenz changed!
		/// </summary>
		public event System.EventHandler SelectedMultiSequenzChanged
		{
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
			add {m_EH_SelectedMultiSequenzChanged += value;}
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
			remove {m_EH_SelectedMultiSequenzChanged -= value;}
		}
		#endregion

		#region Constructors
		/// <summary>
		/// Constructor
		/// </summary>
		public MultiSequenzList(IDevicePlugInModule_SBOX_M itfPlugInModule)
		{
			m_itfPlugInModule = itfPlugInModule;
			m_oaMultiSequenzArrayList = new ArrayList();
		}
		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="oSerInfo"></param>
		/// <param name="oStrmContext"></param>
		protected MultiSequenzList(SerializationInfo oSerInfo, StreamingContext oStrmContext)
		{
			// The list must exist before Deserialize, because Deserialize calls Clear, which
			// enumerates it.
			m_oaMultiSequenzArrayList = new ArrayList();
			Deserialize (oSerInfo, oStrmContext);
		}
		/// <summary>
		/// Destructor
		/// </summary>
		~MultiSequenzList()
		{
			// Runs on the finalizer thread. Dispose clears the list, disposing the remaining items
			// and raising ListContentChanged from that thread.
			Dispose();
			m_oaMultiSequenzArrayList = null;
			m_itfPlugInModule = null;
		}
		/// <summary>
		/// Disposes the List
		/// </summary>
		public void Dispose()
		{
			if (m_oaMultiSequenzArrayList != null)
				Clear();
		}
		#endregion

		#region	Member methods

		#region Serialize / Deserialize

		#region protected bool Deserialize (SerializationInfo oSerInfo, StreamingContext oStrmContext)
		/// <summary>
		/// Deserialization of MultiSequenz list
		/// </summary>
		/// <param name="oSerInfo"></param>
		/// <param name="oStrmContext"></param>
		/// <returns></returns>
		protected bool Deserialize (SerializationInfo oSerInfo, StreamingContext oStrmContext)
		{
			bool bRetC = true;
			// The plug-in reference is not serialized. It stays null until Initialize is called.
			m_itfPlugInModule = null;
			try
			{
				// Clear sets m_bModifiedFlag, so a freshly deserialized list reports ModifiedFlag
				// true until it is reset.
				Clear ();
				// On SerializationException the empty list is kept and false is returned.
				m_oaMultiSequenzArrayList = (ArrayList) oSerInfo.GetValue("MultiSequenzArrayList", typeof(ArrayList));
			}
			catch (SerializationException)
			{
				bRetC = false;
			}
			return bRetC;
		}
		#endregion
		#region public void Initialize (IDevicePlugInModule_SBOX_M itfPlugInModule)
		/// <summary>
		/// Initializes the reference of the DevSetup to the deserialized objects
		/// </summary>
		/// <param name="itfPlugInModule"></param>
		public void Initialize (IDevicePlugInModule_SBOX_M itfPlugInModule)
		{
			if (itfPlugInModule == null)
				throw new System.ArgumentNullException
					("IDevicePlugInModule_SBOX_M itfPlugInModule", "MultiSequenzList(): Initialize was called with null reference");
			m_itfPlugInModule = itfPlugInModule;
			foreach (MultiSequenz oMultiSequence in this.m_oaMultiSequenzArrayList)
				oMultiSequence.Initialize (itfPlugInModule, false);
		}
		#endregion
		#region protected void Serialize (SerializationInfo oSerInfo, StreamingContext oStrmContext)
		/// <summary>
		/// Serializes own data into 'oSerInfo'
		/// </summary>
		protected void Serialize (SerializationInfo oSerInfo, StreamingContext oStrmContext)
		{
			// The key must match the one read in Deserialize. Selection, modified flag and plug-in
			// reference are not stored.
			oSerInfo.AddValue("MultiSequenzArrayList", m_oaMultiSequenzArrayList);
		}
		#endregion
		#region public virtual void GetObjectData (SerializationInfo oSerInfo, StreamingContext oStrmContext)
		/// <summary>
		/// Interface ISerializable Implementation
		/// </summary>
		public virtual void GetObjectData (SerializationInfo oSerInfo, StreamingContext oStrmContext)	
		{
			Serialize (oSerInfo, oStrmContext);
		}
		#endregion

		#endregion

			#region public IDevicePlugInModule_SBOX_M PlugInModule
		/// <summary>
		/// Gets Reference of IPlugInModule.
		/// </summary>
		public IDevicePlugInModule_SBOX_M PlugInModule 
		{ 
			get 
			{ 
				return m_itfPlugInModule; 
			} 
		}
		#endregion

		#region IList Member

		public int Count 
		{
			get
			{
				return m_oaMultiSequenzArrayList.Count;
			}
		}
		
		public bool IsReadOnly 
		{
			get
			{
				return m_oaMultiSequenzArrayList.IsReadOnly;
			}
		}

		public MultiSequenz this[int index] 
		{
			get
			{
				return (MultiSequenz)m_oaMultiSequenzArrayList[index];
			}
			set
			{
				// Compares references, so assigning the same object changes nothing. A replaced
				// item is not disposed, unlike in RemoveAt.
				if (m_oaMultiSequenzArrayList[index] != value)
				{
					m_bModifiedFlag = true;
					m_oaMultiSequenzArrayList[index] = value;
					ListContentChanged_Raise();
				}
			}
		}
		
		public void RemoveAt(int index)
		{
			// The item is disposed before removal, so any outside reference to it now points to a
			// disposed object. The event fires after removal, so handlers see the new Count.
			if (m_oaMultiSequenzArrayList[index] != null && !((MultiSequenz)m_oaMultiSequenzArrayList[index]).IsDisposed)
				((MultiSequenz)m_oaMultiSequenzArrayList[index]).Dispose();
			m_oaMultiSequenzArrayList.RemoveAt (index);
			m_bModifiedFlag = true;
			ListContentChanged_Raise();
			GC.Collect();
		}
		
		public void Insert(int index, MultiSequenz value)
		{
			m_oaMultiSequenzArrayList.Insert (index, value);
			m_bModifiedFlag = true;
			ListContentChanged_Raise();
		}

		public void Remove(MultiSequenz value)
		{
			// An item not in the list is ignored: it is not disposed and no event is raised.
			if (this.Contains (value))
			{
				value.Dispose();
				m_oaMultiSequenzArrayList.Remove (value);
				value = null;
				GC.Collect();
				m_bModifiedFlag = true;
				ListContentChanged_Raise();
			}
		}
		
		public bool Contains(MultiSequenz value)
		{
			return m_oaMultiSequenzArrayList.Contains (value);
		}
		
		public void Clear()
		{
			// Null entries are tolerated, since Add and Insert accept null. The flag and event are
			// set even when the list was already empty.
			foreach (MultiSequenz oMultiSequence in m_oaMultiSequenzArrayList)
				if (oMultiSequence != null && !oMultiSequence.IsDisposed)
					oMultiSequence.Dispose();
			m_oaMultiSequenzArrayList.Clear();
			m_bModifiedFlag = true;
			ListContentChanged_Raise();
			GC.Collect();
		}
		
		public int IndexOf(MultiSequenz value)
		{
			return m_oaMultiSequenzArrayList.IndexOf (value);
		}
		
		public int Add(MultiSequenz value)
		{
			m_bModifiedFlag = true;
			int iResult =  m_oaMultiSequenzArrayList.Add (value);
			ListContentChanged_Raise();
			return iResult;
		}

		#endregion

		#region ICollection Member

		public bool IsFixedSize 
		{
			get
			{
				return m_oaMultiSequenzArrayList.IsFixedSize;
			}
		}
		
		public bool IsSynchronized 
		{
			get
			{
				return m_oaMultiSequenzArrayList.IsSynchronized;
			}
		}

		public void CopyTo(Array array, int index)
		{
			m_oaMultiSequenzArrayList.CopyTo (array, index);
		}

		public object SyncRoot 
		{
			get
			{
				return m_oaMultiSequenzArrayList.SyncRoot;
			}
		}

		#endregion

		#region IEnumerable Member
		
		public System.Collections.IEnumerator GetEnumerator()
		{
			// This is the inner ArrayList's enumerator. Changing the list while enumerating makes
			// MoveNext throw InvalidOperationException.
			return m_oaMultiSequenzArrayList.GetEnumerator();
		}
		
		#endregion
	
		#region ICloneable Member
		
		public object Clone()
		{
			// Returns a shallow ArrayList copy, not a MultiSequenzList. The items are shared with
			// this list.
			return m_oaMultiSequenzArrayList.Clone();
		}
	
		#endregion

		#region public int SelectedMultiSequenzIndex
		/// <summary>
		/// Gets/Sets current selected MultiSequenz index.
		/// </summary>
		public int SelectedMultiSequenzIndex
		{
			get
			{
				// Clamps and stores the index without raising SelectedMultiSequenzChanged. For
				// example, a stored 5 with Count 3 reads as 2, and any index with Count 0 reads as
				// -1.
				if (m_iSelectedMultiSequenz >= Count)
					m_iSelectedMultiSequenz = Count -1;

				return m_iSelectedMultiSequenz;
			}
			set
			{
				// Accepts -1 (no selection) up to Count-1. Values out of range, or equal to the
				// current one, are silently ignored.
				if (value >= -1 && value < Count && m_iSelectedMultiSequenz != value)
				{
					m_iSelectedMultiSequenz = value;
					// raise SelectedMultiSequenzChanged event
					if (m_EH_SelectedMultiSequenzChanged != null)
						m_EH_SelectedMultiSequenzChanged (this, null);
				}
			}
		}
		#endregion
		#region public MultiSequenz SelectedMultiSequenz
		/// <summary>
		/// Gets/Sets Reference on current selected MultiSequenz.
		/// </summary>
		/// <returns>Current selected MultiSequenz.</returns>
		public MultiSequenz SelectedMultiSequenz
		{
			get
			{
				if (m_oaMultiSequenzArrayList == null)
					return null;

				if (SelectedMultiSequenzIndex < 0 || SelectedMultiSequenzIndex >= m_oaMultiSequenzArrayList.Count)
					return null;

				return (MultiSequenz) m_oaMultiSequenzArrayList[SelectedMultiSequenzIndex];
			}

			set
			{
				// wird ein anderes MultiSequenz angezeigt ?
				if (m_oaMultiSequenzArrayList != null && m_oaMultiSequenzArrayList.Contains (value))
					SelectedMultiSequenzIndex = this.IndexOf (value);
				else
				{
					// A non-null object that is not in the list leaves the selection unchanged.
					if (value == null)
						SelectedMultiSequenzIndex = -1;
				}
			}
		}
		#endregion
		#region set/get for DeviceManager
		/// <summary>
		/// get the current DeviceManager of selected MultiSequnz!
		/// </summary>
		public Zallevia.FCT.PlugInImplementation.SBOX_M.Base.DeviceManager CurrentDeviceManager
		{
			get
			{
				MultiSequenz oCurrentMultiSequenz = this.SelectedMultiSequenz;
				if (oCurrentMultiSequenz == null)
					return null;
				return oCurrentMultiSequenz.DeviceManager;
			}
		}
		#endregion
		#region public void ClosePlugIn ()
		/// <summary>
		/// If a DevSetup is open call this function to close the DevSetup and all derived
		/// classes.
		/// </summary>
		public void ClosePlugIn ()
		{
			// Unlike Clear, this raises no ListContentChanged and does not touch m_bModifiedFlag.
			foreach (MultiSequenz oMs in m_oaMultiSequenzArrayList)
			{
				oMs.CloseMultiSequenz ();		
				oMs.Dispose();
			}
			m_oaMultiSequenzArrayList.Clear();

		}
		#endregion

		#region public bool ModifiedFlag
		/// <summary>
		/// Gets/sets modify flags.
		/// If value is false, all MultiSequenz modifications are cleared!
		/// </summary>
		/// <returns>True if DevSetup modified, false if not.</returns>
		public bool ModifiedFlag
		{
			get
			{
				// is one list modified
				bool bModified = false;
				// Once any item reports modified, true is latched into the list's own flag. It
				// stays true even if the item flag later clears, until the setter is called.
				foreach (MultiSequenz oMs in m_oaMultiSequenzArrayList)
					if (oMs.ModifiedFlag) bModified = true;
				// ok if one list modified, set ModifiedFlag
				if (bModified) m_bModifiedFlag = true;

				return m_bModifiedFlag;
			}
			set
			{
				// Setting false clears both the list's flag and every item's flag.
				m_bModifiedFlag = value;
				foreach (MultiSequenz oMs in m_oaMultiSequenzArrayList)
					oMs.ModifiedFlag = value;
			}
		}
		#endregion

		#endregion

	}
}
