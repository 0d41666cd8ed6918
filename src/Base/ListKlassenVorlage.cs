/*
 * Typed wrapper around an ArrayList of KlassenVorlage entries that also carries one integer
 * parameter. Serialize writes both values under their field names, Deserialize reads them back,
 * and the serialization constructor rebuilds the object through Deserialize. The
 * p_iAbschnitt_Para1 setter only accepts values from 0 to 9999, but the public constructor stores
 * its argument without that check. Unlike DeviceList, no change raises any event.
 */
using System;
using System.Collections;
using System.Xml.Serialization;
using System.Runtime.Serialization;

namespace Zallevia.FCT.PlugInImplementation.SBOX_M.Base
{
    /// <summary>
    /// Zusammenfassung für ListKlassenVorlage.
    /// </summary>
    [Serializable]
	public class ListKlassenVorlage: ISerializable, ICollection, IEnumerable, ICloneable
	{
        private ArrayList m_oaArrayList;
        /// <summary>
        /// Integer parameter; 0 after a failed deserialization.
        /// </summary>
        private int       m_iAbschnitt_Para1;
        
		public ListKlassenVorlage(int iPara1)
		{
            m_oaArrayList       = new ArrayList();
            // No range check here, unlike the property setter, so e.g. -5 or 20000 are stored as
            // given.
            m_iAbschnitt_Para1  = iPara1;
		}

        protected ListKlassenVorlage(SerializationInfo oSerInfo, StreamingContext oStrmContext) 
        {
            m_oaArrayList = new ArrayList();
            // The success flag returned by Deserialize is discarded.
            Deserialize(oSerInfo, oStrmContext);
        }

        public void Dispose()
        {
            m_oaArrayList.Clear();
        }

        protected bool Deserialize(SerializationInfo oSerInfo, StreamingContext oStrmContext)
        {
            // Reads each key in its own try block so one missing entry does not prevent reading
            // the other; any missing key makes the result false.
            bool bReturnVal = true;
			
            // Deserialize class members
            try
            {
                m_iAbschnitt_Para1 = oSerInfo.GetInt32("m_iAbschnitt_Para1");
            }
            catch (SerializationException oSerEx)
            {
                // A missing parameter key falls back to 0.
                m_iAbschnitt_Para1 = 0;
                bReturnVal = false;
            }

            try
            {
                m_oaArrayList = (ArrayList)oSerInfo.GetValue("m_oaArrayList", typeof(ArrayList));
            }
            catch (SerializationException oSerEx)
            {
                // The empty list created by the constructor stays in place.
                bReturnVal = false;
            }
			
            return(bReturnVal);
        }

        protected void Serialize(SerializationInfo oSerInfo, StreamingContext oStrmContext)
        {
            // Serialize class members
            oSerInfo.AddValue("m_iAbschnitt_Para1"	, m_iAbschnitt_Para1);
            // Key names here must match the strings Deserialize reads.
            oSerInfo.AddValue("m_oaArrayList"		, m_oaArrayList);
        }

        public virtual void GetObjectData(SerializationInfo oSerInfo, StreamingContext oStrmContext)
        {
            this.Serialize(oSerInfo, oStrmContext);
        }

        #region IList Members

        public int Count 
        {
            get{return(m_oaArrayList.Count);}
        }


        public bool IsReadOnly 
        {
            get{return(m_oaArrayList.IsReadOnly);}
        }

        public KlassenVorlage this[int index] 
        {
            get
            {
                // Casts the stored object to KlassenVorlage; any other type throws
                // InvalidCastException.
                return((KlassenVorlage)m_oaArrayList[index]);
            }
            set
            {
                m_oaArrayList[index] = value;
            }
        }

        public void RemoveAt(int index)
        {
            m_oaArrayList.RemoveAt(index);
        }

        public void Insert(int index, KlassenVorlage value)
        {
            m_oaArrayList.Insert(index, value);
        }

        public void Remove(KlassenVorlage value)
        {
            m_oaArrayList.Remove(value);
        }

        public bool Contains(KlassenVorlage value)
        {
            return(m_oaArrayList.Contains(value));
        }

        public void Clear()
        {
            m_oaArrayList.Clear();
        }

        public int IndexOf(KlassenVorlage value)
        {
            return(m_oaArrayList.IndexOf(value));
        }

        public int Add(KlassenVorlage value)
        {
            // Returns the index of the new entry, equal to the Count before the call; duplicates
            // are allowed.
            return(m_oaArrayList.Add(value));
        }

        #endregion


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
		
        #endregion


        #region IEnumerable Members


        /// <summary>
        /// "Foreach" implementation
        /// </summary>
        /// <returns>IEnumerator-Interface</returns>
        public IEnumerator GetEnumerator()
        {
            return(m_oaArrayList.GetEnumerator());
        }
        

        #endregion
        #region ICloneable Members

		/// <summary>
		/// Returns a shallow ArrayList copy, not a ListKlassenVorlage, so the integer parameter is
		/// not part of the clone.
		/// </summary>
		public object Clone()
		{
                // flache Kopie => Wertetypen müssen intern geklont werden
			return(m_oaArrayList.Clone());
		}

        #endregion


        #region Abschnitt
        public int p_iAbschnitt_Para1
        {
            get
            {
                return(m_iAbschnitt_Para1);
            }
            set 
            {
                // Out-of-range values are ignored without an error: 9999 is stored, while 10000 or
                // -1 leave the previous value.
                if ((value>=0) && (value<10000))
                {
                    m_iAbschnitt_Para1 = value;
                }
            }
        }

        /// <summary>
        /// ggf. spezifische  Funktion
        /// </summary>
        /// <param name="iPara1"></param>
        /// <returns></returns>
        public bool Abschnitt_Func(int iPara1)
        {
            // Returns false for every argument; iPara1 is not read.
            return(false);
        }

        #endregion
	}
}
