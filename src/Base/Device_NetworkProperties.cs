/*
 * Holds the network identity and address settings of one device. The parameterless constructor
 * sets the defaults, and the same values are restored one by one when serialized data lacks a key.
 * Serialize and Deserialize use the same key names, so an instance round-trips through a formatter
 * only while both lists stay in step. Most values are plain get/set; the address-settings and TTL
 * setters check or clamp their input, and the two name setters truncate, store and then raise
 * change events synchronously. IsSame decides identity by unique ID first, then by MAC with ports,
 * then by IP with ports and network type, and CopyFrom overwrites every field from another
 * instance.
 */
using System;
using System.Xml.Serialization;
using System.Runtime.Serialization;
using System.Windows.Forms;

using Zallevia.FCT.PlugInImplementation.SBOX_M.Interfaces;



namespace Zallevia.FCT.PlugInImplementation.SBOX_M.Base
{
    /// <summary>
    /// Because the class implements ISerializable, a formatter calls GetObjectData to write it and
    /// the protected (SerializationInfo, StreamingContext) constructor to read it, rather than
    /// copying fields on its own.
    /// </summary>
    [Serializable]
    public class Device_NetworkProperties : IDevice_NetworkProperties, ISerializable
    {
        #region CONSTRUCTION

        /// <summary>
        /// Sets the defaults for a new instance. Several of them replace field initializers: the
        /// MAC initializer is overwritten with an empty string and the address with 192.168.2.10.
        /// The same values come back as fallbacks in Deserialize, so a changed default has to be
        /// changed in both places.
        /// </summary>
        public Device_NetworkProperties ()
        {
            m_iNetworkType = 1;
            m_strDeviceUniqueID = "";
            m_strDeviceNetwork_MAC_Address = "";
            m_iDeviceNetwork_AddressSettings = 0;
            m_strDeviceNetwork_Address = "192.168.2.10";
            m_iDeviceNetwork_DataPort = 10000;
            m_iDeviceNetwork_MessagePort = 10001;
            m_strDeviceNetwork_Mask = "255.255.0.0";
            m_strDeviceNetwork_Gateway = "";
            m_strDeviceNetwork_Search_Address = "239.255.2.3"; 
            m_iDeviceNetwork_Search_Port = 10002;
            m_iDeviceNetwork_Search_TTL = 32;
            m_bUseProxy = false;
            m_iTimeOut = 2000;
            m_bDeviceConnectable = true;
            m_strCompanyDefinedName = "";
            m_strHardwareVersion = "";
            m_uiApplicationTypeID = 1;
            m_strApplicationTypeName = "";
            m_uiApplicationVersion = 0;
            m_uiRequiredExecutingAssemblyVersion = 0;
            m_ulNetworkID = 0;
            m_strNetworkName = "";
            m_strDeviceName = "";
            // Tag and password start out empty; CopyFrom, the Tag property or the DevicePassword
            // setter fill them later.
            m_oTag = null;
            m_baDevicePassword = null;
        }



        #region ISerializable-Implementation

        /// <summary>
        /// The formatter calls this when reading. It does not chain to the parameterless
        /// constructor, so only the field initializers run before Deserialize assigns every field.
        /// The bool that Deserialize returns is not checked here.
        /// </summary>
        protected Device_NetworkProperties (SerializationInfo oSerInfo, StreamingContext oStrmContext)
        {
            Deserialize (oSerInfo, oStrmContext);
        }

        /// <summary>
        /// Entry point for writing under ISerializable; it only forwards to Serialize, which is
        /// protected so that a derived class can reuse it.
        /// </summary>
        public void GetObjectData (SerializationInfo oSerInfo, StreamingContext oStrmContext)
        {
            Serialize (oSerInfo, oStrmContext);
        }



        /// <summary>
        /// Writes each field under a fixed key. The key names and value types must match the Get
        /// calls in Deserialize, or reading falls back to defaults for the mismatched ones. The
        /// password bytes are stored under the key DeviceGUID, and Deserialize reads them back
        /// under that same name.
        /// </summary>
        protected void Serialize (SerializationInfo oSerInfo, StreamingContext oStrmContext)
        {
            oSerInfo.AddValue ("NetworkType", m_iNetworkType);
            oSerInfo.AddValue ("DeviceUniqueID", m_strDeviceUniqueID);
            oSerInfo.AddValue ("DeviceNetwork_MAC_Address", m_strDeviceNetwork_MAC_Address);
            oSerInfo.AddValue ("DeviceNetwork_AddressSettings", m_iDeviceNetwork_AddressSettings);
            oSerInfo.AddValue ("DeviceNetwork_Address", m_strDeviceNetwork_Address);
            oSerInfo.AddValue ("DeviceNetwork_DataPort", m_iDeviceNetwork_DataPort);
            oSerInfo.AddValue ("DeviceNetwork_MessagePort", m_iDeviceNetwork_MessagePort);
            oSerInfo.AddValue ("DeviceNetwork_Mask", m_strDeviceNetwork_Mask);
            oSerInfo.AddValue ("DeviceNetwork_Gateway", m_strDeviceNetwork_Gateway);
            oSerInfo.AddValue ("DeviceNetwork_Search_Address", m_strDeviceNetwork_Search_Address);
            oSerInfo.AddValue ("DeviceNetwork_Search_Port", m_iDeviceNetwork_Search_Port);
            oSerInfo.AddValue ("DeviceNetwork_Search_TTL", m_iDeviceNetwork_Search_TTL);
            oSerInfo.AddValue ("UseProxy", m_bUseProxy);
            oSerInfo.AddValue ("TimeOut", m_iTimeOut);
            oSerInfo.AddValue ("DeviceConnectable", m_bDeviceConnectable);
            oSerInfo.AddValue ("CompanyDefinedName", m_strCompanyDefinedName);
            oSerInfo.AddValue ("HardwareVersion", m_strHardwareVersion);
            oSerInfo.AddValue ("ApplicationTypeID", m_uiApplicationTypeID);
            oSerInfo.AddValue ("ApplicationTypeName", m_strApplicationTypeName);
            oSerInfo.AddValue ("ApplicationVersion", m_uiApplicationVersion);
            oSerInfo.AddValue ("RequiredExecutingAssemblyVersion", m_uiRequiredExecutingAssemblyVersion);
            oSerInfo.AddValue ("NetworkID", m_ulNetworkID);
            oSerInfo.AddValue ("NetworkName", m_strNetworkName);
            oSerInfo.AddValue ("DeviceName", m_strDeviceName);
            oSerInfo.AddValue ("DeviceGUID", m_baDevicePassword);
        }

        /// <summary>
        /// Reads each key in its own try block, so one missing key resets only that field to its
        /// fallback while the rest still load. Only SerializationException is caught, which
        /// SerializationInfo raises for an unknown name; any other exception leaves the method.
        /// Returns true only if every key was found.
        /// </summary>
        protected bool Deserialize (SerializationInfo oSerInfo, StreamingContext oStrmContext)
        {
            bool bRetVal = true;

            try
            {
                m_iNetworkType = oSerInfo.GetInt32 ("NetworkType");
            }
            catch (SerializationException)
            {
                // Der angefragte Daten-Bereich kann nicht geliefert werden
                m_iNetworkType = 1;
                // Each catch restores the value the parameterless constructor would set and clears
                // bRetVal; every later block follows the same pattern.
                bRetVal = false;
            }


            try
            {
                m_strDeviceUniqueID = oSerInfo.GetString ("DeviceUniqueID");
            }
            catch (SerializationException)
            {
                // Der angefragte Daten-Bereich kann nicht geliefert werden
                m_strDeviceUniqueID = "";
                bRetVal = false;
            }

            try
            {
                m_strDeviceNetwork_MAC_Address = oSerInfo.GetString ("DeviceNetwork_MAC_Address");
            }
            catch (SerializationException)
            {
                // Der angefragte Daten-Bereich kann nicht geliefert werden
                m_strDeviceNetwork_MAC_Address = "";
                bRetVal = false;
            }

            try
            {
                m_iDeviceNetwork_AddressSettings = oSerInfo.GetInt32 ("DeviceNetwork_AddressSettings");
            }
            catch (SerializationException)
            {
                // Der angefragte Daten-Bereich kann nicht geliefert werden
                m_iDeviceNetwork_AddressSettings = 0;
                bRetVal = false;
            }

            try
            {
                m_strDeviceNetwork_Address = oSerInfo.GetString ("DeviceNetwork_Address");
            }
            catch (SerializationException)
            {
                // Der angefragte Daten-Bereich kann nicht geliefert werden
                m_strDeviceNetwork_Address = "192.168.2.10";
                bRetVal = false;
            }

            try
            {
                m_iDeviceNetwork_DataPort = oSerInfo.GetInt32 ("DeviceNetwork_DataPort");
            }
            catch (SerializationException)
            {
                // Der angefragte Daten-Bereich kann nicht geliefert werden
                m_iDeviceNetwork_DataPort = 10000;
                bRetVal = false;
            }

            try
            {
                m_iDeviceNetwork_MessagePort = oSerInfo.GetInt32 ("DeviceNetwork_MessagePort");
            }
            catch (SerializationException)
            {
                // Der angefragte Daten-Bereich kann nicht geliefert werden
                m_iDeviceNetwork_MessagePort = 10001;
                bRetVal = false;
            }

            try
            {
                m_strDeviceNetwork_Mask = oSerInfo.GetString ("DeviceNetwork_Mask");
            }
            catch (SerializationException)
            {
                // Der angefragte Daten-Bereich kann nicht geliefert werden
                m_strDeviceNetwork_Mask = "255.255.0.0";
                bRetVal = false;
            }

            try
            {
                m_strDeviceNetwork_Gateway = oSerInfo.GetString ("DeviceNetwork_Gateway");
            }
            catch (SerializationException)
            {
                // Der angefragte Daten-Bereich kann nicht geliefert werden
                m_strDeviceNetwork_Gateway = "";
                bRetVal = false;
            }

            try
            {
                m_strDeviceNetwork_Search_Address = oSerInfo.GetString ("DeviceNetwork_Search_Address");
            }
            catch (SerializationException)
            {
                // Der angefragte Daten-Bereich kann nicht geliefert werden
                m_strDeviceNetwork_Search_Address = "239.255.2.3";
                bRetVal = false;
            }

            try
            {
                m_iDeviceNetwork_Search_Port = oSerInfo.GetInt32 ("DeviceNetwork_Search_Port");
            }
            catch (SerializationException)
            {
                // Der angefragte Daten-Bereich kann nicht geliefert werden
                m_iDeviceNetwork_Search_Port = 10002;
                bRetVal = false;
            }

            try
            {
                m_iDeviceNetwork_Search_TTL = oSerInfo.GetInt32 ("DeviceNetwork_Search_TTL");
            }
            catch (SerializationException)
            {
                // Der angefragte Daten-Bereich kann nicht geliefert werden
                m_iDeviceNetwork_Search_TTL = 32;
                bRetVal = false;
            }

            try
            {
                m_bUseProxy = oSerInfo.GetBoolean ("UseProxy");
            }
            catch (SerializationException)
            {
                // Der angefragte Daten-Bereich kann nicht geliefert werden
                m_bUseProxy = false;
                bRetVal = false;
            }

            try
            {
                m_iTimeOut = oSerInfo.GetInt32 ("TimeOut");
            }
            catch (SerializationException)
            {
                // Der angefragte Daten-Bereich kann nicht geliefert werden
                m_iTimeOut = 2000;
                bRetVal = false;
            }

            try
            {
                // DeviceConnectable falls back to true, so data without this key marks the device
                // as connectable.
                m_bDeviceConnectable = oSerInfo.GetBoolean ("DeviceConnectable");
            }
            catch (SerializationException)
            {
                // Der angefragte Daten-Bereich kann nicht geliefert werden
                m_bDeviceConnectable = true;
                bRetVal = false;
            }

            try
            {
                m_strCompanyDefinedName = oSerInfo.GetString ("CompanyDefinedName");
            }
            catch (SerializationException)
            {
                // Der angefragte Daten-Bereich kann nicht geliefert werden
                m_strCompanyDefinedName = "";
                bRetVal = false;
            }

            try
            {
                m_strHardwareVersion = oSerInfo.GetString ("HardwareVersion");
            }
            catch (SerializationException)
            {
                // Der angefragte Daten-Bereich kann nicht geliefert werden
                m_strHardwareVersion = "";
                bRetVal = false;
            }

            try
            {
                // The uint fields are read with GetUInt32 to match the uint values that Serialize
                // wrote.
                m_uiApplicationTypeID = oSerInfo.GetUInt32 ("ApplicationTypeID");
            }
            catch (SerializationException)
            {
                // Der angefragte Daten-Bereich kann nicht geliefert werden
                m_uiApplicationTypeID = 0;
                bRetVal = false;
            }

            try
            {
                m_strApplicationTypeName = oSerInfo.GetString ("ApplicationTypeName");
            }
            catch (SerializationException)
            {
                // Der angefragte Daten-Bereich kann nicht geliefert werden
                m_strApplicationTypeName = "";
                bRetVal = false;
            }

            try
            {
                m_uiApplicationVersion = oSerInfo.GetUInt32 ("ApplicationVersion");
            }
            catch (SerializationException)
            {
                // Der angefragte Daten-Bereich kann nicht geliefert werden
                m_uiApplicationVersion = 0;
                bRetVal = false;
            }

            try
            {
                m_uiRequiredExecutingAssemblyVersion = oSerInfo.GetUInt32 ("RequiredExecutingAssemblyVersion");
            }
            catch (SerializationException)
            {
                // Der angefragte Daten-Bereich kann nicht geliefert werden
                m_uiRequiredExecutingAssemblyVersion = 0;
                bRetVal = false;
            }

            try
            {
                // NetworkID was written as a ulong, so it is read back with GetUInt64.
                m_ulNetworkID = oSerInfo.GetUInt64 ("NetworkID");
            }
            catch (SerializationException)
            {
                // Der angefragte Daten-Bereich kann nicht geliefert werden
                m_ulNetworkID = 0;
                bRetVal = false;
            }

            try
            {
                m_strNetworkName = oSerInfo.GetString ("NetworkName");
            }
            catch (SerializationException)
            {
                // Der angefragte Daten-Bereich kann nicht geliefert werden
                m_strNetworkName = "";
                bRetVal = false;
            }

            try
            {
                m_strDeviceName = oSerInfo.GetString ("DeviceName");
            }
            catch (SerializationException)
            {
                // Der angefragte Daten-Bereich kann nicht geliefert werden
                m_strDeviceName = "";
                bRetVal = false;
            }

            try
            {
                // The byte array is read through GetValue with an explicit type and cast; a
                // missing key leaves the password null.
                m_baDevicePassword = (byte[]) oSerInfo.GetValue ("DeviceGUID", typeof (byte[]));
            }
            catch (SerializationException)
            {
                // Der angefragte Daten-Bereich kann nicht geliefert werden
                m_baDevicePassword = null;
                bRetVal = false;
            }
    

            // A false result means at least one field now holds a fallback value rather than
            // stored data.
            return (bRetVal);
        }
        #endregion

        #endregion



        #region IDevice_NetworkProperties-Implementation

        /// <summary>
        /// Read-only from outside. It changes only through the constructors, Deserialize and
        /// CopyFrom, and IsSame compares it only in its IP branch.
        /// </summary>
        public int NetworkType
        {
            get { return (m_iNetworkType); }
        }


        /// <summary>
        /// Eindeutige ID des Produktes
        /// </summary>
        public string DeviceUniqueID
        {
            get { return (m_strDeviceUniqueID); }
        }

        /// <summary>
        /// Eindeutige Device-ID (= MAC-Address), dient der sicheren Identifizierung der Geräte.
        /// </summary>
        public string DeviceNetwork_MAC_Address
        {
            get { return (m_strDeviceNetwork_MAC_Address); }
        }


        /// <summary>
        /// Gibt an, wie die aktuell verwendete IP-Adresse bestimmt wurde. 0=DHCP, 1=AutoIP
        /// </summary>
        public int DeviceNetwork_AddressSettings
        {
            get { return (m_iDeviceNetwork_AddressSettings); }
            // Accepts only 0 or 1; any other value throws a plain Exception and leaves the stored
            // value unchanged. CopyFrom and Deserialize write the field directly and never pass
            // through this check.
            set
            {
                if ( (value == 0)
                  || (value == 1)
                   )
                {
                    m_iDeviceNetwork_AddressSettings = value;
                }
                else
                {
                    Exception exi = new Exception ("Invalid DeviceNetwork_AddressSettings value");
                    throw exi;
                }
            }
        }


        /// <summary>
        /// Lokale IP-Adresse
        /// </summary>
        public string DeviceNetwork_Address
        {
            // Stored without any format check; IsSame uses the address only when it is longer than
            // 5 characters on both sides.
            get { return (m_strDeviceNetwork_Address); }
            set { m_strDeviceNetwork_Address = value; }
        }

        /// <summary>
        /// Protokoll-Port über den Nutzdaten übertragen werden.
        /// </summary>
        public int DeviceNetwork_DataPort
        {
            // Ports are stored without a range check. IsSame requires both the data port and the
            // message port to be equal in its MAC and IP branches.
            get { return (m_iDeviceNetwork_DataPort); }
            set { m_iDeviceNetwork_DataPort = value; }
        }


        /// <summary>
        /// Protokoll-Port über der Steuernachrichten übertragen werden.
        /// </summary>
        public int DeviceNetwork_MessagePort
        {
            get { return (m_iDeviceNetwork_MessagePort); }
            set { m_iDeviceNetwork_MessagePort = value; }
        }

        /// <summary>
        /// Netzwerk-Maske wird benötigt, um innerhalb und außerhalb des lokalen Netzes zu unterscheiden.
        /// </summary>
        public string DeviceNetwork_Mask
        {
            get { return (m_strDeviceNetwork_Mask); }
            set { m_strDeviceNetwork_Mask = value; }
        }

        /// <summary>
        /// Router zum internen Netz - falls vorhanden!
        /// </summary>
        public string DeviceNetwork_Gateway
        {
            get {return (m_strDeviceNetwork_Gateway);}
            set {m_strDeviceNetwork_Gateway = value;}
        }


        /// <summary>
        /// Standardmäßig 239.255.2.3 - IP-Adresse unter der der Suchdienst erreichbar ist.
        /// </summary>
        public string DeviceNetwork_Search_Address
        {
            get {return (m_strDeviceNetwork_Search_Address);}
            set {m_strDeviceNetwork_Search_Address = value;}
        }

        /// <summary>
        /// Standardmäßig 10002 - Zugangsport des Suchdienstes.
        /// </summary>
        public int DeviceNetwork_Search_Port
        {
            // Stored as given, with no range limit, unlike the TTL below.
            get {return (m_iDeviceNetwork_Search_Port);}
            set {m_iDeviceNetwork_Search_Port = value;}
        }

        /// <summary>
        /// Standardmäßig 32, begrenzt auf 1 bis 255.
        /// </summary>
        public int DeviceNetwork_Search_TTL
        {
            get {return (m_iDeviceNetwork_Search_TTL);}
            // Clamps instead of rejecting: 0 or -5 becomes 1, 300 becomes 255, and 32 stays 32.
            // Deserialize and CopyFrom write the field directly and bypass the clamp.
            set
            {
                if (value < 1)
                    value = 1;
                if (value > 255)
                    value = 255;

                m_iDeviceNetwork_Search_TTL = value;
            }
        }

        /// <summary>
        /// Gibt an, ob ein Proxy-Server verwendet wird.
        /// </summary>
        public bool UseProxy
        {
            get {return (m_bUseProxy);}
            set {m_bUseProxy = value;}
        }

        /// <summary>
        /// Zeitlimit für Aktionen, die über das Netzwerk laufen.
        /// </summary>
        public int TimeOut
        {
            get {return (m_iTimeOut);}
            set {m_iTimeOut = value;}
        }


        /// <summary>
        /// Gibt an, ob das Gerät verbindbar ist.
        /// </summary>
        public bool IsDeviceConnectable ()
        {
            return (m_bDeviceConnectable);
        }

        /// <summary>
        /// Hersteller- und Produktinformation ProdID = Platform ProdX1
        /// </summary>
        /// 
        public string CompanyDefinedName
        {
            get {return (m_strCompanyDefinedName);}
            set {m_strCompanyDefinedName = value;}
        }

        /// <summary>
        /// Hersteller- und Produktinformation HwV = Platform Hw
        /// </summary>
        /// 
        public string HardwareVersion
        {
            get {return (m_strHardwareVersion);}
            set {m_strHardwareVersion = value;}
        }

        /// <summary>
        /// Hersteller- und Produktinformation AppT = Platform SwRawConfiguration Byte 5
        /// </summary>
        /// 
        public uint ApplicationTypeID
        {
            get {return (m_uiApplicationTypeID);}
            set {m_uiApplicationTypeID = value;}
        }

        public string ApplicationTypeName
        {
            get {return (m_strApplicationTypeName);}
            set {m_strApplicationTypeName = value;}
        }

        /// <summary>
        /// Hersteller- und Produktinformation AppS = Platform SwConfiguration
        /// </summary>
        public uint ApplicationVersion
        {
            get {return (m_uiApplicationVersion);}
            set {m_uiApplicationVersion = value;}
        }

        public string GetApplicationVersion ()
        {
            byte v3 = (byte) ( (m_uiApplicationVersion >> 24) & 0xFF);
            byte v2 = (byte) ( (m_uiApplicationVersion >> 16) & 0xFF);
            byte v1 = (byte) ( (m_uiApplicationVersion >> 8) & 0xFF);
            byte v0 = (byte) ( (m_uiApplicationVersion >> 0) & 0xFF);
            return (string.Format ("V {0}.{1}.{2}.{3}", v3, v2, v1, v0));
        }

        public uint RequiredExecutingAssemblyVersion
        {
            get {return (m_uiRequiredExecutingAssemblyVersion);}
            set {m_uiRequiredExecutingAssemblyVersion = value;}
        }

        public string GetRequiredExecutingAssemblyVersion ()
        {
            byte v3 = (byte) ( (m_uiRequiredExecutingAssemblyVersion >> 24) & 0xFF);
            byte v2 = (byte) ( (m_uiRequiredExecutingAssemblyVersion >> 16) & 0xFF);
            byte v1 = (byte) ( (m_uiRequiredExecutingAssemblyVersion >> 8) & 0xFF);
            byte v0 = (byte) ( (m_uiRequiredExecutingAssemblyVersion >> 0) & 0xFF);
            return (string.Format ("V {0}.{1}.{2}.{3}", v3, v2, v1, v0));
        }

        /// <summary>
        /// Has no setter; SetNetworkName changes it, always together with the name.
        /// </summary>
        public ulong NetworkID
        {
            get {return (m_ulNetworkID);}
        }

        /// <summary>
        /// Frei wählbarer Netzwerk-Name.
        /// </summary>
        public string NetworkName
        {
            get {return (m_strNetworkName);}
        }

        /// <summary>
        /// Truncates the name to 64 characters, stores it, and raises NetworkNameChanged only if
        /// the text differs from the stored one. It then stores the ID and returns true in every
        /// case. A null name throws when Length is read. Example: a 70-character name keeps its
        /// first 64 characters, and setting the same name again with a new ID updates the ID
        /// without raising an event.
        /// </summary>
        public bool SetNetworkName (string strNetworkName, ulong ulNetworkID)
        {
            if (strNetworkName.Length > 64)
                strNetworkName = strNetworkName.Substring (0, 64);

            bool bNotSame = false;
            // The != operator compares strings by value, ordinal and case-sensitive, so "Net" and
            // "net" count as different and raise the event.
            if (strNetworkName != m_strNetworkName)
                bNotSame = true;

            m_strNetworkName = strNetworkName;

            // The event fires before m_ulNetworkID is updated, so a handler that reads NetworkID
            // during the event still sees the previous ID.
            if (bNotSame)
                NetworkNameChanged_Raise ();

            m_ulNetworkID = ulNetworkID;

            return (true);
        }


        public event Zallevia.FCT.PlugInImplementation.SBOX_M.Interfaces.DeviceEventHandler NetworkNameChanged;
        /// <summary>
        /// Handlers run synchronously on the caller's thread; the event args carry null and the new
        /// network name.
        /// </summary>
        protected virtual void NetworkNameChanged_Raise ()
        {
            if (NetworkNameChanged != null)
            {
                Zallevia.FCT.PlugInImplementation.SBOX_M.Interfaces.DeviceEventArgs e = new Zallevia.FCT.PlugInImplementation.SBOX_M.Interfaces.DeviceEventArgs (null, m_strNetworkName);
                NetworkNameChanged (this, e);
            }
        }


        /// <summary>
        /// Frei wählbare Bezeichnung des Produktes.
        /// </summary>
        public string DeviceName
        {
            get {return (m_strDeviceName);}
        }


        /// <summary>
        /// Works like SetNetworkName but with a limit of 128 characters and no ID. A null name
        /// throws when Length is read, and the result is always true.
        /// </summary>
        public bool SetDeviceName (string strDeviceName)
        {
            if (strDeviceName.Length > 128)
                strDeviceName = strDeviceName.Substring (0, 128);

            bool bNotSame = false;
            if (strDeviceName != m_strDeviceName)
                bNotSame = true;

            m_strDeviceName = strDeviceName;


            if (bNotSame)
                DeviceNameChanged_Raise ();


            return (true);
            
        }


        public event Zallevia.FCT.PlugInImplementation.SBOX_M.Interfaces.DeviceEventHandler DeviceNameChanged;
        /// <summary>
        /// Handlers run synchronously and receive the new device name as the second DeviceEventArgs
        /// argument.
        /// </summary>
        protected virtual void DeviceNameChanged_Raise ()
        {
            if (DeviceNameChanged != null)
            {
                Zallevia.FCT.PlugInImplementation.SBOX_M.Interfaces.DeviceEventArgs e = new Zallevia.FCT.PlugInImplementation.SBOX_M.Interfaces.DeviceEventArgs (null, m_strDeviceName);
                DeviceNameChanged (this, e);
            }
        }


        /// <summary>
        /// Zum Verknüpfen des Device_NetworkProperties-Elements mit Zusatzinformationen.
        /// (z.B. einem Listeneintrag)
        /// </summary>
        public object Tag
        {
            get { return m_oTag; }
            set { m_oTag = value; }
        }

        public event Zallevia.FCT.PlugInImplementation.SBOX_M.Interfaces.DeviceEventHandler Device_NetworkPropertiesChanged;
        /// <summary>
        /// Raises Device_NetworkPropertiesChanged and passes the given object through as the second
        /// DeviceEventArgs argument.
        /// </summary>
        protected virtual void Device_NetworkPropertiesChanged_Raise (object oTag)
        {
            if (Device_NetworkPropertiesChanged != null)
            {
                Zallevia.FCT.PlugInImplementation.SBOX_M.Interfaces.DeviceEventArgs e = new Zallevia.FCT.PlugInImplementation.SBOX_M.Interfaces.DeviceEventArgs (null, oTag);
                Device_NetworkPropertiesChanged (this, e);
            }
        }


        /// <summary>
        /// Overwrites every field from the source by assigning the backing fields directly. As a
        /// result the setter checks and the TTL clamp are skipped, and no name-change event fires
        /// even when the names differ. A null source leaves this instance untouched.
        /// </summary>
        public void CopyFrom (IDevice_NetworkProperties itfNetProp)
        {
            if (itfNetProp != null)
            {
                m_iNetworkType = itfNetProp.NetworkType;
                m_strDeviceUniqueID = itfNetProp.DeviceUniqueID;
                m_strDeviceNetwork_MAC_Address = itfNetProp.DeviceNetwork_MAC_Address;
                m_iDeviceNetwork_AddressSettings = itfNetProp.DeviceNetwork_AddressSettings;
                m_strDeviceNetwork_Address = itfNetProp.DeviceNetwork_Address;
                m_iDeviceNetwork_DataPort = itfNetProp.DeviceNetwork_DataPort;
                m_iDeviceNetwork_MessagePort = itfNetProp.DeviceNetwork_MessagePort;
                m_strDeviceNetwork_Mask = itfNetProp.DeviceNetwork_Mask;
                m_strDeviceNetwork_Gateway = itfNetProp.DeviceNetwork_Gateway;
                m_strDeviceNetwork_Search_Address = itfNetProp.DeviceNetwork_Search_Address;
                m_iDeviceNetwork_Search_Port = itfNetProp.DeviceNetwork_Search_Port;
                m_iDeviceNetwork_Search_TTL = itfNetProp.DeviceNetwork_Search_TTL;
                m_bUseProxy = itfNetProp.UseProxy;
                m_iTimeOut = itfNetProp.TimeOut;
                m_bDeviceConnectable = itfNetProp.IsDeviceConnectable ();
                m_strCompanyDefinedName = itfNetProp.CompanyDefinedName;
                m_strHardwareVersion = itfNetProp.HardwareVersion;
                m_uiApplicationTypeID = itfNetProp.ApplicationTypeID;
                m_strApplicationTypeName = itfNetProp.ApplicationTypeName;
                m_uiApplicationVersion = itfNetProp.ApplicationVersion;
                m_uiRequiredExecutingAssemblyVersion = itfNetProp.RequiredExecutingAssemblyVersion;
                m_ulNetworkID = itfNetProp.NetworkID;
                m_strNetworkName = itfNetProp.NetworkName;
                m_strDeviceName = itfNetProp.DeviceName;
                // Tag is assigned by reference, so afterwards both instances point to the same
                // object.
                m_oTag = itfNetProp.Tag;
                // The password is taken over only when the source is a Device_NetworkProperties;
                // from any other implementation this instance keeps its current password. The
                // setter stores the same array reference, so both instances then share one array.
                if (itfNetProp is Device_NetworkProperties)
                    DevicePassword = ((Device_NetworkProperties) itfNetProp).DevicePassword;
            }
            
        }


        /// <summary>
        /// Chooses one comparison by which identifiers both sides carry, tested in order: unique
        /// IDs longer than 5 characters, then MACs longer than 5, then IPs longer than 5 with equal
        /// NetworkType. Only the first branch that applies decides the result, so two long but
        /// different unique IDs give false even when the MACs match. If no branch applies the
        /// result is false. The argument and every compared string must be non-null, since Length
        /// is read without a check.
        /// </summary>
        public bool IsSame (IDevice_NetworkProperties itfNetProp)
        {
            bool bRetVal = false;

            // Example for the MAC branch: both sides with MAC 00-0E-F0-01-00-01, data port 10000
            // and message port 10001 give true. The same MAC with message port 10005 on one side
            // gives false. An ID of 5 characters or fewer on either side skips to the MAC branch.
            if (   (itfNetProp.DeviceUniqueID.Length > 5)
                && (this.DeviceUniqueID.Length > 5)
               )
            {
                // es werden DeviceUniqueIDs verwendet
                if (itfNetProp.DeviceUniqueID.CompareTo (this.DeviceUniqueID) == 0)
                    bRetVal = true;
            }
            else if (   (itfNetProp.DeviceNetwork_MAC_Address.Length > 5)
                     && (this.DeviceNetwork_MAC_Address.Length > 5)
                   )
            {
                // es werden MACs verwendet
                if (   (itfNetProp.DeviceNetwork_MAC_Address.CompareTo (this.DeviceNetwork_MAC_Address) == 0)
                    && (itfNetProp.DeviceNetwork_DataPort == DeviceNetwork_DataPort)
                    && (itfNetProp.DeviceNetwork_MessagePort == DeviceNetwork_MessagePort)
                   )
                    bRetVal = true;
            }
            else if (   (itfNetProp.DeviceNetwork_Address.Length > 5)
                     && (this.DeviceNetwork_Address.Length > 5)
                     && (itfNetProp.NetworkType == this.NetworkType)
                    )
            {
                // es werden IPs für die Vergleichswertebildung verwendet
                if (   (itfNetProp.DeviceNetwork_Address.CompareTo (this.DeviceNetwork_Address) == 0)
                    && (itfNetProp.DeviceNetwork_DataPort == DeviceNetwork_DataPort)
                    && (itfNetProp.DeviceNetwork_MessagePort == DeviceNetwork_MessagePort)
                   )
                    bRetVal = true;
            }

            return (bRetVal);
        }


        public string GetDisplayName ()
        {
            return (DeviceName + " (" + DeviceNetwork_Address + " / " + DeviceNetwork_MAC_Address + ")");
        }

        /// <summary>
        /// Same address and MAC pair as GetDisplayName, without the device name or parentheses.
        /// </summary>
        public string GetDisplayAddress ()
        {
            return (DeviceNetwork_Address + " / " + DeviceNetwork_MAC_Address);
        }


        /// <summary>
        /// Returns the stored array itself, so a caller that changes the returned bytes changes
        /// this instance's password; null means no password is set.
        /// </summary>
        public byte [] DevicePassword
        {
            get
            {
                if (m_baDevicePassword == null)
                {
                    return (null);
                }
                else
                {
                    try
                    {
                        byte [] baRetVal = m_baDevicePassword;
                        return (baRetVal);
                    }
                    catch (Exception)
                    {
                        return (null);
                    }
                }
            }

            // Stores the reference as given, null included; callers keep ownership of the array
            // they pass in.
            set
            {
                if (value == null)
                    m_baDevicePassword = null;
                else
                    m_baDevicePassword = value;

                // an der Stelle wird kein Event ausgelöst
            }
        }
        #endregion



        #region IPlaceholder_Identification-Implementation

        // Eindeutige ID des Produktes
        private string m_strDeviceUniqueID = "";

        // Eindeutige Device-ID (= MAC-Address)
        private string m_strDeviceNetwork_MAC_Address = "00-0E-F0-01-00-01";

        #endregion


        #region IPlaceholder_AddressSettings-Implementation

        // Art der Adressvergabe: 0=DHCP, 1=AutoIP
        private int m_iDeviceNetwork_AddressSettings = 0;

        // lokale IP im internen Netzwerk
        private string m_strDeviceNetwork_Address = "";

        /// <summary>
        /// Port des Datenkanals innerhalb des Netzes.
        /// </summary>
        private int m_iDeviceNetwork_DataPort = 0;

        /// <summary>
        /// Port des Befehlskanals (Steuersignale) innerhalb des Netzes.
        /// </summary>
        private int m_iDeviceNetwork_MessagePort = 0;

        // Netzmaske des internen Netzwerks
        private string m_strDeviceNetwork_Mask = "";

        // Router zum internen Netz - falls vorhanden!
        private string m_strDeviceNetwork_Gateway = "";

        /// <summary>
        /// Standardmäßig 239.255.2.3 - IP-Adresse unter der der Suchdienst erreichbar ist.
        /// </summary>
        private string m_strDeviceNetwork_Search_Address = "";

        /// <summary>
        /// Standardmäßig 10002 - Zugangsport des Suchdienstes.
        /// </summary>
        private int m_iDeviceNetwork_Search_Port;

        /// <summary>
        /// TTL: time to live des Suchdienstes, standardmäßig 32.
        /// </summary>
        private int m_iDeviceNetwork_Search_TTL;

        // Gibt an, ob ein Proxy-Server verwendet wird.
        private bool m_bUseProxy = false;

        // Zeitlimit für Verbindungsaufbau und Aktionen, die über das Netzwerk laufen.
        private int m_iTimeOut;

        #endregion


        #region IPlaceholder_DeviceInformation - Implementation

        /// <summary>
        /// Gibt Auskunft, ob das Gerät verbindbar ist.
        /// </summary>
        private bool m_bDeviceConnectable;

        // Hersteller- und Produktinformation ProdID = Platform ProdX1
        private string m_strCompanyDefinedName = "";

        // spezielle / eindeutige Hardwareversion
        private string m_strHardwareVersion;

        // Hersteller- und Produktinformation AppT = Platform SwRawConfiguration Byte 5
        private uint m_uiApplicationTypeID;

        /// <summary>
        /// Set through its property, serialized and copied, but not used by IsSame or the display
        /// strings.
        /// </summary>
        private string m_strApplicationTypeName = "";



        // Hersteller- und Produktinformation AppS = Platform SwConfiguration
        private uint m_uiApplicationVersion = 0;


        /// <summary>
        /// Packed like ApplicationVersion, four bytes from high to low, and formatted by
        /// GetRequiredExecutingAssemblyVersion.
        /// </summary>
        private uint m_uiRequiredExecutingAssemblyVersion = 0;

        
        // Hersteller- und Produktinformation FEId = Platform System-ID
        private ulong m_ulNetworkID = 0;


        // Freie Produktinformation PNm = Netzwerk-Name
        private string m_strNetworkName = "";



        // Freie Produktinformation PNm = Device-Name
        private string m_strDeviceName = "";
        #endregion

        /// <summary>
        /// Caller-owned link to extra data. It is not serialized, so a deserialized instance has
        /// null here.
        /// </summary>
        private object m_oTag;

        /// <summary>
        /// Serialized under the key DeviceGUID and exposed through DevicePassword; null when no
        /// password is set.
        /// </summary>
        private byte [] m_baDevicePassword;



        #region IPlaceholder_NetworkType-Implementation

        /// <summary>
        /// NetworkType, standardmäßig 1.
        /// </summary>
        private int m_iNetworkType;


        #endregion
    }
}
