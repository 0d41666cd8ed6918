using System;
using System.Runtime.Serialization;
using System.Collections;

namespace Zallevia.FCT.PlugInImplementation.SBOX_M.Base
{
	/// <summary>
	/// List of the network properties of known Devices
	/// </summary>
	[Serializable()]
	public class Device_NetworkPropertyList : System.Runtime.Serialization.ISerializable,  
												  System.Collections.ICollection, 
												  System.Collections.IEnumerable, 
												  System.ICloneable
	{

		/// <summary>
		/// Constructor
		/// </summary>
		public Device_NetworkPropertyList()
		{
			// All members delegate to this ArrayList, and elements are stored untyped.
			m_oaArrayList = new ArrayList();
		}

		/// <summary>
		/// Constructor for Deserialization
		/// </summary>
		/// <param name="oSerInfo"></param>
		/// <param name="oStrmContext"></param>
		protected Device_NetworkPropertyList(SerializationInfo oSerInfo, StreamingContext oStrmContext)
		{
			// The list is created before Deserialize. Because the catch there assigns nothing, a
			// missing entry leaves this empty list instead of null.
			m_oaArrayList = new ArrayList();
			Deserialize(oSerInfo, oStrmContext);
		}		

		/// <summary>
		/// Explicitly called Dispose
		/// </summary>
		public void Dispose()
		{
			// Dispose uses ArrayList.Clear directly, so it raises no ListContentChanged. The
			// instance stays usable afterwards.
			if (m_oaArrayList != null)
				m_oaArrayList.Clear();
		}

		#region Serialization,Deserialization



		/// <summary>
		/// Deserialization
		/// </summary>
		/// <param name="oSerInfo">Information Object per Deserialisation</param>
        /// <param name="oStrmContext">Streaming Context </param>		
		protected bool Deserialize(SerializationInfo oSerInfo, StreamingContext oStrmContext)
		{
			bool bAllOK = true;
			// On a missing entry, the empty list from the constructor is kept and false is
			// returned.
			try {m_oaArrayList						= (ArrayList)oSerInfo.GetValue("m_oaArrayList", typeof(ArrayList)); }			catch(System.Runtime.Serialization.SerializationException exc){ exc.ToString(); bAllOK = false; }
			return bAllOK;
		}


		/// <summary>
		/// Serialization
		/// </summary>
		/// <param name="oSerInfo">Information Object per Serialisation</param>
		/// <param name="oStrmContext">Streaming Context </param>
		protected void Serialize(SerializationInfo oSerInfo, StreamingContext oStrmContext) 
		{
			// The key must match the name read in Deserialize.
			oSerInfo.AddValue("m_oaArrayList", m_oaArrayList);
		}

		/// <summary>
		/// Serialization
		/// </summary>
		/// <param name="oSerInfo">Information Object per Serialisation</param>
		/// <param name="oStrmContext">Streaming Context </param>
		public virtual void GetObjectData(SerializationInfo oSerInfo, StreamingContext oStrmContext) 
		{
			Serialize(oSerInfo, oStrmContext);
		}

		#endregion

		/// <summary>
		/// ListContentChanged Event
		/// </summary>
		public event EventHandler ListContentChanged;
		/// <summary>
		/// ListContentChanged Event Handler
		/// </summary>
		protected void ListContentChanged_Raise()
		{
			// The event is raised only when there is at least one subscriber, always with null
			// EventArgs.
			if (ListContentChanged != null)
				{	ListContentChanged(this, null); }
		}
		

		/// <summary>
		/// Count Property
		/// </summary>
		public int Count
		{
			get	{ return m_oaArrayList.Count; }
		}
		/// <summary>
		/// IsReadOnly Property
		/// </summary>
		public bool IsReadOnly
		{
			get	{ return m_oaArrayList.IsReadOnly;}
		}
		/// <summary>
        /// Get or Set the value of an Element
        /// </summary>
        public Zallevia.FCT.PlugInImplementation.SBOX_M.Interfaces.IDevice_NetworkProperties this[int index]
		{
			get { return (Zallevia.FCT.PlugInImplementation.SBOX_M.Interfaces.IDevice_NetworkProperties)(m_oaArrayList[index]); }
			// != here compares object references, so assigning the same instance raises nothing.
			// An equal but distinct instance still raises the event.
			set { if (m_oaArrayList[index] != value) { m_oaArrayList[index] = value; ListContentChanged_Raise(); } }
		}
		/// <summary>
		/// Remove an Element at a given Index
		/// </summary>
		/// <param name="index">Index of Element to be deleted</param>
		public void RemoveAt(int index)
		{
			// An invalid index throws before the event, so listeners see only successful removals.
			m_oaArrayList.RemoveAt(index);
			ListContentChanged_Raise();
		}
		/// <summary>
		/// Insert an Element at a given Index
		/// </summary>
		/// <param name="index">Index of Element Postion</param>
		/// <param name="value">Value to be Inserted</param>
		public void Insert(int index, Zallevia.FCT.PlugInImplementation.SBOX_M.Interfaces.IDevice_NetworkProperties value)
		{
			m_oaArrayList.Insert(index, value); ListContentChanged_Raise();
		}
		/// <summary>
		/// Remove an Element with a given Value
		/// </summary>
		/// <param name="value">Value to be Removed</param>
		public void Remove(Zallevia.FCT.PlugInImplementation.SBOX_M.Interfaces.IDevice_NetworkProperties value)
		{
			// ArrayList.Remove ignores values it cannot find, yet the event is still raised in
			// that case.
			m_oaArrayList.Remove(value); ListContentChanged_Raise();
		}
		/// <summary>
		/// Check for Containing an given Element
		/// </summary>
		/// <param name="value">Value to be Checked</param>
		public Boolean Contains(Zallevia.FCT.PlugInImplementation.SBOX_M.Interfaces.IDevice_NetworkProperties value)
		{	
			// Contains first checks Equals, then IsSame on each element. It can therefore return
			// true for a value whose IndexOf is -1.
			if(m_oaArrayList.Contains(value))
				return true;
			else
			{
				foreach (Zallevia.FCT.PlugInImplementation.SBOX_M.Interfaces.IDevice_NetworkProperties oProps in m_oaArrayList)
					if (oProps.IsSame(value)) 
						return true;
				return false;
			}
		}
		/// <summary>
		/// Clear
		/// </summary>
		public void Clear()
		{
			m_oaArrayList.Clear(); ListContentChanged_Raise();
		}
		/// <summary>
		/// Get the Index of a given Element
		/// </summary>
		/// <param name="value">Value to be Check</param>
		/// <returns>the Index of a given element</returns>
		public int IndexOf(Zallevia.FCT.PlugInImplementation.SBOX_M.Interfaces.IDevice_NetworkProperties value)
		{
			// IndexOf uses Equals only, not IsSame.
			return m_oaArrayList.IndexOf(value);
		}
		/// <summary>
		/// Add an Element
		/// </summary>
		/// <param name="value">Value to be Added</param>
		/// <returns>the Index of a added element</returns>
		public int Add(Zallevia.FCT.PlugInImplementation.SBOX_M.Interfaces.IDevice_NetworkProperties value)
		{
			// The event is raised before the index is returned, so handlers already see the new
			// Count.
			int ind = m_oaArrayList.Add(value); ListContentChanged_Raise();
			return ind;
		}
		/// <summary>
		/// Is the List a fixed Size
		/// </summary>
		public bool IsFixedSize
		{
			get	{ return m_oaArrayList.IsFixedSize;}
		}
		/// <summary>
		/// Is the List Syncronized
		/// </summary>
		public bool IsSynchronized
		{
			get	{ return m_oaArrayList.IsSynchronized;}
		}
		/// <summary>
		/// Copy the array to a given array with a given index
		/// </summary>
		/// <param name="array">target array</param>
		/// <param name="index">Index in target Array</param>
		public void CopyTo(System.Array array, int index)
		{
			m_oaArrayList.CopyTo(array, index); 
		}
		/// <summary>
		/// Syncroot Property
		/// </summary>
		public object SyncRoot
		{
			get	{ return m_oaArrayList.SyncRoot; }
		}
		/// <summary>
		/// GetEnumerator
		/// </summary>
		/// <returns>Enumerator to Iterate thru the Collection</returns>
		public System.Collections.IEnumerator GetEnumerator()
		{
			return m_oaArrayList.GetEnumerator();
		}
		/// <summary>
		/// Clone the Collection
		/// </summary>
		/// <returns>cloned Collection</returns>
		public object Clone()
		{
			// Returns a shallow ArrayList copy, not a Device_NetworkPropertyList, so callers must
			// cast to ArrayList. Elements are shared with this list.
			return  m_oaArrayList.Clone();
		}

		#region private Fields

		/// <summary>
		///  "Internal" ArrayList which holds the elements
		/// </summary>
		private ArrayList	m_oaArrayList = null;

		#endregion

	}
}
