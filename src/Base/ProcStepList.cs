/*
 * Holds an ordered list of ProcStep objects in an ArrayList together with one integer parameter,
 * shaped like ListKlassenVorlage. Serialize writes the parameter and the list under the keys
 * "m_iAbschnitt_Para1" and "m_oaArrayList". The protected serialization constructor reads them
 * back via Deserialize, resetting whatever key is missing. The Abschnitt_Para1 property limits
 * later assignments to 0 through 9999, while the int constructor accepts any value. The list
 * operations delegate directly to ArrayList and raise no notifications.
 */
using System;
using System.Collections;
using System.Xml.Serialization;
using System.Runtime.Serialization;

namespace Zallevia.FCT.PlugInImplementation.SBOX_M.Base
{
    /// <summary>
    /// Summary description for ProcStepList.
    /// </summary>
    [Serializable]
    public class ProcStepList: ISerializable, ICollection, IEnumerable, ICloneable
    {
        /// <summary>
        /// Parameter kept next to the list; set to 0 when deserialization cannot find it.
        /// </summary>
        private int m_iAbschnitt_Para1;
        private ArrayList m_oaArrayList = null;

        public ProcStepList(int iPara1)
        {
            m_oaArrayList       = new ArrayList();
            // Stored without the 0 to 9999 check the property applies.
            m_iAbschnitt_Para1  = iPara1;
        }

        protected ProcStepList(SerializationInfo oSerInfo, StreamingContext oStrmContext) 
        {
            m_oaArrayList = new ArrayList();
            // The bool result of Deserialize is not checked, so a stream lacking either key still
            // yields an object.
            Deserialize(oSerInfo, oStrmContext);
        }

        public void Dispose()
        {
            m_oaArrayList.Clear();
        }

        /// <summary>
        /// Deserialize data
        /// </summary>
        /// <param name="oSerInfo"></param>
        /// <param name="oStrmContext"></param>
        /// <returns>Successful (1)? or not successful (0)?</returns>
        protected bool Deserialize(SerializationInfo oSerInfo, StreamingContext oStrmContext)
        {
            // Starts true and is cleared by either failing read, so true means both keys were
            // present.
            bool bReturnVal = true;
			
            // Deserialize class members
            try
            {
                m_iAbschnitt_Para1 = oSerInfo.GetInt32("m_iAbschnitt_Para1");
            }
            catch (SerializationException oSerEx)
            {
                m_iAbschnitt_Para1 = 0;
                bReturnVal = false;
            }

            try
            {
                // On failure the field keeps the empty list from the constructor, so Count is 0.
                m_oaArrayList = (ArrayList)oSerInfo.GetValue("m_oaArrayList", typeof(ArrayList));
            }
            catch (SerializationException oSerEx)
            {
                bReturnVal = false;
            }
			
            return(bReturnVal);
        }

        /// <summary>
        /// Serialize data
        /// </summary>
        /// <param name="oSerInfo"></param>
        /// <param name="oStrmContext"></param>
        protected void Serialize(SerializationInfo oSerInfo, StreamingContext oStrmContext)
        {
            // Serialize class members
            oSerInfo.AddValue("m_iAbschnitt_Para1"	, m_iAbschnitt_Para1);
            // Must use the same key strings as Deserialize.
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

        public ProcStep this[int index] 
        {
            get
            {
                // Cast to ProcStep; an entry of another type throws InvalidCastException.
                return((ProcStep)m_oaArrayList[index]);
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

        public void Insert(int index, ProcStep value)
        {
            m_oaArrayList.Insert(index, value);
        }

        public void Remove(ProcStep value)
        {
            // Removes only the first equal entry; does nothing when none is equal.
            m_oaArrayList.Remove(value);
        }

        public bool Contains(ProcStep value)
        {
            return(m_oaArrayList.Contains(value));
        }

        public void Clear()
        {
            m_oaArrayList.Clear();
        }

        public int IndexOf(ProcStep value)
        {
            return(m_oaArrayList.IndexOf(value));
        }

        public int Add(ProcStep value)
        {
            // No duplicate check; the returned index is the old Count, e.g. 0 for the first step.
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
            // Adding or removing steps during enumeration makes the next MoveNext throw
            // InvalidOperationException.
            return(m_oaArrayList.GetEnumerator());
        }

	

        #endregion
        #region ICloneable Members

		/// <summary>
		/// Result is an ArrayList sharing the same ProcStep references; the integer parameter is
		/// dropped.
		/// </summary>
		public object Clone()
		{
                // flache Kopie => Wertetypen müssen intern geklont werden
			return(m_oaArrayList.Clone());
		}

        #endregion


        #region Abschnitt_001
        public int Abschnitt_Para1
        {
            get
            {
                return(m_iAbschnitt_Para1);
            }
            set 
            {
                // Values outside 0..9999 are dropped silently, e.g. setting 12000 keeps the old
                // value.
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
            // Returns false whatever iPara1 is.
            return(false);
        }

        #endregion
    }
}
