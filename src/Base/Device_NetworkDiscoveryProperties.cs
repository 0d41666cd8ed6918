/*
 * Holds the settings for a multicast device search: group address, port, TTL and a search time,
 * plus an untyped Tag. The same defaults appear in the constructor and as per-key fallbacks in
 * Deserialize, so changing a default means changing both places. Through ISerializable, Serialize
 * writes the four settings and the protected constructor reads them back; Tag is neither
 * serialized nor cloned. The TTL and Time setters clamp their input, but the constructor and
 * Deserialize assign fields directly and bypass those limits.
 */
using System;
using System.Runtime.Serialization;
using System.Text;
using System.Windows.Forms;

namespace Zallevia.FCT.PlugInImplementation.SBOX_M.Base
{
    [Serializable]
    public class Device_NetworkDiscoveryProperties : ISerializable, ICloneable
    {
        public Device_NetworkDiscoveryProperties()
        {
            m_strDeviceNetwork_Search_Address = @"239.255.2.3";
            m_iDeviceNetwork_Search_Port = 10002;
            m_iDeviceNetwork_Search_TTL = 32;
            m_iDeviceNetwork_Search_Time = 2000;
            m_oTag = null;
        }

        #region ISerializable Members

        /// <summary>
        /// The runtime calls this when deserializing; it ignores the bool returned by Deserialize,
        /// so missing keys quietly fall back to defaults.
        /// </summary>
        protected Device_NetworkDiscoveryProperties(
        SerializationInfo oSerInfo, StreamingContext oStrmContext)
        {
            Deserialize(oSerInfo, oStrmContext);
        }

        public virtual void GetObjectData(
        SerializationInfo oSerInfo, StreamingContext oStrmContext)
        {
            Serialize(oSerInfo, oStrmContext);
        }

        /// <summary>
        /// Each key is read in its own try block, so one missing key does not stop the others from
        /// loading; the result is false if any fallback was used.
        /// </summary>
        protected bool Deserialize(
        SerializationInfo oSerInfo, StreamingContext oStrmContext)
        {
            bool bRetVal = true;

            try
            {
                m_strDeviceNetwork_Search_Address = oSerInfo.GetString("DeviceNetwork_Search_Address");
            }
            catch (SerializationException)
            {
                m_strDeviceNetwork_Search_Address = @"239.255.2.3";
                bRetVal = false;
            }

            try
            {
                m_iDeviceNetwork_Search_Port = oSerInfo.GetInt32("DeviceNetwork_Search_Port");
            }
            catch (SerializationException)
            {
                m_iDeviceNetwork_Search_Port = 10002;
                bRetVal = false;
            }

            try
            {
                m_iDeviceNetwork_Search_TTL = oSerInfo.GetInt32("DeviceNetwork_Search_TTL");
            }
            catch (SerializationException)
            {
                m_iDeviceNetwork_Search_TTL = 32;
                bRetVal = false;
            }

            try
            {
                m_iDeviceNetwork_Search_Time = oSerInfo.GetInt32("DeviceNetwork_Search_Time");
            }
            catch (SerializationException)
            {
                m_iDeviceNetwork_Search_Time = 2000;
                bRetVal = false;
            }

            return bRetVal;
        }

        protected void Serialize(
        SerializationInfo oSerInfo, StreamingContext oStrmContext)
        {
            oSerInfo.AddValue("DeviceNetwork_Search_Address", m_strDeviceNetwork_Search_Address);
            oSerInfo.AddValue("DeviceNetwork_Search_Port", m_iDeviceNetwork_Search_Port);
            oSerInfo.AddValue("DeviceNetwork_Search_TTL", m_iDeviceNetwork_Search_TTL);
            oSerInfo.AddValue("DeviceNetwork_Search_Time", m_iDeviceNetwork_Search_Time);
        }

        #endregion

        #region Class Members

        /// <summary>
        /// The initial empty string is always replaced by either constructor before use.
        /// </summary>
        private string m_strDeviceNetwork_Search_Address = "";
        private int m_iDeviceNetwork_Search_Port;
        private int m_iDeviceNetwork_Search_TTL;
        private int m_iDeviceNetwork_Search_Time;
        /// <summary>
        /// An object set by the caller and carried with the settings; no code here reads it.
        /// </summary>
        private object m_oTag;

        public string DeviceNetwork_Search_Address
        {
            get { return m_strDeviceNetwork_Search_Address; }
            set { m_strDeviceNetwork_Search_Address = value; }
        }
        public int DeviceNetwork_Search_Port
        {
            get { return m_iDeviceNetwork_Search_Port; }
            set { m_iDeviceNetwork_Search_Port = value; }
        }
        public int DeviceNetwork_Search_TTL
        {
            get { return m_iDeviceNetwork_Search_TTL; }
            set
            {
                // Clamped to 1..255, the range of an IP TTL byte: 0 becomes 1 and 300 becomes 255.
                if (value < 1)
                    value = 1;
                if (value > 255)
                    value = 255;
                m_iDeviceNetwork_Search_TTL = value;
            }
        }
        public int DeviceNetwork_Search_Time
        {
            get { return m_iDeviceNetwork_Search_Time; }
            set
            {
                // Clamped to 500..60000, so 100 is stored as 500 and 90000 as 60000.
                if (value < 500)
                    value = 500;
                if (value > 60000)
                    value = 60000;
                m_iDeviceNetwork_Search_Time = value;
            }
        }
        public object Tag
        {
            get { return m_oTag; }
            set { m_oTag = value; }
        }
        #endregion

        #region ICloneable Members

        public object Clone()
        {
            // Copying through the setters applies the clamps, so an out-of-range value that came
            // in through deserialization is clamped in the copy; Tag stays null.
            Device_NetworkDiscoveryProperties oCopy = new Device_NetworkDiscoveryProperties();
            oCopy.DeviceNetwork_Search_Address = this.DeviceNetwork_Search_Address;
            oCopy.DeviceNetwork_Search_Port = this.DeviceNetwork_Search_Port;
            oCopy.DeviceNetwork_Search_Time = this.DeviceNetwork_Search_Time;
            oCopy.DeviceNetwork_Search_TTL = this.DeviceNetwork_Search_TTL;
            return oCopy;
        }

        #endregion
    }
}
