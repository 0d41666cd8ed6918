/*
 * Keeps an ordered ArrayList of IDevice objects for one DeviceManager. It raises
 * ListContentChanged after Add, Insert, Remove, RemoveAt, Clear and deserialization, while the
 * indexer raises it only when null is assigned. Serialize stores just the inner list under
 * "m_oaArrayList". The manager is never stored, so the standard serialization constructor leaves
 * it null. Contains also matches same-type devices whose network properties agree, whereas IndexOf
 * and Remove rely on equality alone.
 */
using System;
using System.Collections;
using System.Xml.Serialization;
using System.Runtime.Serialization;

using Zallevia.FCT.PlugInImplementation.SBOX_M.Interfaces;


namespace Zallevia.FCT.PlugInImplementation.SBOX_M.Base
{
    /// <summary>
    /// Summary description for DeviceList.
    /// </summary>
    [Serializable]
    public class DeviceList: ISerializable, ICollection, IEnumerable, ICloneable
    {
        #region Data
        /// <summary>
        /// Backing store; each read through the indexer casts the element to IDevice.
        /// </summary>
        private ArrayList       m_oaArrayList = null;
        private DeviceManager   m_oDeviceManager = null;
        #endregion Data


        #region Constructors
        public DeviceList(DeviceManager oDeviceManagerRef)
        {
            if (oDeviceManagerRef == null)
            {
                throw new ArgumentNullException("DeviceList oDeviceManagerRef", 
                    "DeviceList(): Contructor was called with null reference");            // Ausnahme generieren
            }

            m_oDeviceManager = oDeviceManagerRef;
            m_oaArrayList    = new ArrayList();

        }

        protected DeviceList(DeviceManager oDeviceManagerRef, SerializationInfo oSerInfo, StreamingContext oStrmContext) 
        {
            if (oDeviceManagerRef == null)
            {
                throw new ArgumentNullException("DeviceList oDeviceManagerRef", 
                    "DeviceList(): Contructor was called with null reference");            // Ausnahme generieren
            }

            m_oDeviceManager = oDeviceManagerRef;
            m_oaArrayList    = new ArrayList();

            // Deserialize raises ListContentChanged, but no handler can be attached before the
            // constructor returns, so that raise reaches nobody.
            Deserialize(oSerInfo, oStrmContext);
        }

        /// <summary>
        /// Standard serialization constructor; the device manager is not part of the stored data
        /// and stays unset here.
        /// </summary>
        protected DeviceList(SerializationInfo oSerInfo, StreamingContext oStrmContext)
        {
            m_oaArrayList    = new ArrayList();

            Deserialize(oSerInfo, oStrmContext);
        }
        #endregion Constructors


        #region Destructors
        ~DeviceList()
        {
            // Clear inside Dispose raises ListContentChanged, so handlers still subscribed run on
            // the finalizer thread.
            Dispose(); 
            m_oDeviceManager = null;
            m_oaArrayList    = null;
        }
        
        public void Dispose()
        {
            // Skips clearing when the field is null, which a deserialized null list leaves behind.
            if (m_oaArrayList != null)
            {
                Clear();                                                                            // Alle Eintrag aus der Liste entfernen
            }
        }
        #endregion Destructors


        #region Serialize/Deserialize
        /// <summary>
        /// Returns false when the key is missing, because GetValue throws SerializationException
        /// then and the empty list from the constructor stays; the event is raised in both cases.
        /// </summary>
        protected bool Deserialize(SerializationInfo oSerInfo, StreamingContext oStrmContext)
        {
            bool bReturnVal = true;
          
            try
            {
                m_oaArrayList = (ArrayList)oSerInfo.GetValue("m_oaArrayList", typeof(ArrayList));
            }
            catch (SerializationException oSerEx)
            {
                bReturnVal = false;
            }
            
            this.ListContentChanged_Raise();
            
            return(bReturnVal);
        }

        protected void Serialize(SerializationInfo oSerInfo, StreamingContext oStrmContext)
        {
            oSerInfo.AddValue("m_oaArrayList", m_oaArrayList);
        }

        /// <summary>
        /// Virtual so a derived class can add its own values; here it only delegates to Serialize.
        /// </summary>
        public virtual void GetObjectData(SerializationInfo oSerInfo, StreamingContext oStrmContext)
        {
            this.Serialize(oSerInfo, oStrmContext);
        }
        #endregion Serialize/Deserialize

        
        #region Klassen-Events
        /// <summary>
        /// ListContentChanged event declaration.
        /// </summary>
        public event EventHandler ListContentChanged;

        /// <summary>
        /// Raises the ListContentChanged event.
        /// </summary>
        protected virtual void ListContentChanged_Raise()
        {
            if (ListContentChanged != null)
            {
                // EventArgs is passed as null, so handlers must not read it.
                ListContentChanged(this, null);
            }
        }
        #endregion Klassen-Events


        #region IList Members
        public int Count 
        {
           get{return(m_oaArrayList.Count);}
        }


        public bool IsReadOnly 
        {
            get{return(m_oaArrayList.IsReadOnly);}
        }


        public IDevice this[int index] 
        {
            get
            {
                return((IDevice)m_oaArrayList[index]);
            }
            set
            {
                m_oaArrayList[index] = value;

                // Replacing an entry with a non-null device sends no notification; only clearing a
                // slot to null does.
                if (value==null)
                {
                    this.ListContentChanged_Raise();
                }

            }
        }


        public void RemoveAt(int index)
        {
            // An index outside 0 to Count-1 throws from ArrayList before the event is raised.
            m_oaArrayList.RemoveAt(index);
            this.ListContentChanged_Raise();
        }


        public void Insert(int index, IDevice value)
        {
            m_oaArrayList.Insert(index, value);
            this.ListContentChanged_Raise();
        }


        public void Remove(IDevice value)
        {
            // The event is raised even when value was not in the list and nothing was removed.
            m_oaArrayList.Remove(value);
            this.ListContentChanged_Raise();
        }

        /// <summary>
        /// Checks if network properties matches: device type must be always the same anyway since results from same object
        /// </summary>
        /// <param name="value">the unique device to check</param>
        /// <returns>true if device has already been referenced in the database, false otherwise</returns>
        public bool Contains(IDevice value)
        {
            if (m_oaArrayList.Contains(value))
                return true;

            foreach (IDevice dev in m_oaArrayList)
            {
                // Only entries of exactly the same runtime type are compared, and both are then
                // cast to IDevice_NetworkProperties, so a device type without that interface
                // throws InvalidCastException; two separate objects of one class for which IsSame
                // returns true count as contained.
                if (dev.GetType() != value.GetType())
                    continue;
                if (((IDevice_NetworkProperties)dev).IsSame((IDevice_NetworkProperties)value))
                    return true;
            }
            return false;
        }


        public void Clear()
        {
            m_oaArrayList.Clear();
            this.ListContentChanged_Raise();
        }


        public int IndexOf(IDevice value)
        {
            // Uses equality only, so it can return -1 for a device that Contains reports via
            // IsSame.
            return(m_oaArrayList.IndexOf(value));
        }


        public int Add(IDevice value)
        {
            int iReturn;
            
            // Duplicates are not checked; ArrayList.Add returns the new index, which equals the
            // old Count, e.g. 3 when three entries were present.
            iReturn = m_oaArrayList.Add(value);
            
            this.ListContentChanged_Raise();
            
            return(iReturn);
        }
        #endregion IList Members


        #region ICollection Members
        public bool IsFixedSize 
        {
            get{return(m_oaArrayList.IsFixedSize);}
        }


        public bool IsSynchronized 
        {
            get{return(m_oaArrayList.IsSynchronized);}
        }
		

        public void CopyTo(Array array, int index)
        {
            m_oaArrayList.CopyTo(array, index);
        }


        public Object SyncRoot 
        {
            get{return(m_oaArrayList.SyncRoot);}
        }
        #endregion ICollection Members


        #region IEnumerable Members
        /// <summary>
        /// "Foreach" implementation
        /// </summary>
        /// <returns>IEnumerator-Interface</returns>
        public IEnumerator GetEnumerator()
        {
            return(m_oaArrayList.GetEnumerator());
        }
        #endregion IEnumerable Members


        #region ICloneable Members
		/// <summary>
		/// Returns a plain ArrayList holding the same device references, not a DeviceList, so the
		/// manager and event handlers are not carried over.
		/// </summary>
		public object Clone()
		{
                // flache Kopie => Wertetypen müssen intern geklont werden
			return(m_oaArrayList.Clone());
		}
        #endregion ICloneable Members
    }
}
