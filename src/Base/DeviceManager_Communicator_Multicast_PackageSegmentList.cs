/*
 * Reassembles a multi-segment packet from byte buffers that each carry a fixed header starting
 * with the ASCII text SBOMCAST. AddSegment parses one buffer with a little-endian BinaryReader.
 * The first buffer it accepts fixes the segment count, packet ID, unique ID and password, and
 * every later segment must match them. Accepted payloads go into an array slot chosen by the
 * segment index, so segments may arrive in any order.
 */
using System;
using System.Text;
using System.IO;

namespace Zallevia.FCT.PlugInImplementation.SBOX_M.Base
{
    public class DeviceManager_Communicator_Multicast_PackageSegmentList
    {
        /// <summary>
        /// Stays true until a segment is accepted; while it is true, the next valid segment sets up
        /// the array and the identity fields below.
        /// </summary>
        bool m_bIsVirgin = true;
        byte[][] m_oaSegmentArray = new byte[][] { };
        int m_iPacketID = int.MaxValue;
        byte[] m_baUniqueID = null;
        byte[] m_baPassword = null; 

        public bool AddSegment(byte[] baData)
        {
            bool bRetVal = false;

            byte[] baSerializeHeader = new byte[8]; //"SBOMCAST"
            UInt32 uiFlags = 0;
            Int32 iPackageID = 0;
            UInt32 uiPackageSegment = 0;
            UInt32 uiPackageSegments = 0;
            byte[] baUniqueID = new byte[6];
            byte[] baPassword = new byte[] { };
            byte[] baSegment = new byte[] { };

            // The fixed header is 8 + 4×4 + 6 + 4 = 34 bytes, so a buffer must hold at least one
            // byte beyond it; shorter buffers fall through with bRetVal false.
            if (baData.Length > 26 + 8)
            {
                MemoryStream oMemoryStream = null;
                BinaryReader oBinaryReader = null;
                oMemoryStream = new MemoryStream(baData, 0, baData.Length);
                oBinaryReader = new BinaryReader(oMemoryStream);

                //Deserialize Header?
                baSerializeHeader = oBinaryReader.ReadBytes(8);
                // Each header byte becomes one char, so the comparison below is a byte-wise match
                // against the ASCII text.
                StringBuilder oBuilder = new StringBuilder("-_______");
                for (int i = 0; (i < 8) && (i < baSerializeHeader.Length); i++)
                    oBuilder[i] = (char)baSerializeHeader[i];
                string strSerializeHeader = oBuilder.ToString(0, 8);

                if (strSerializeHeader == "SBOMCAST")
                {
                    uiFlags = oBinaryReader.ReadUInt32();
                    iPackageID = oBinaryReader.ReadInt32();
                    uiPackageSegment = oBinaryReader.ReadUInt32();
                    uiPackageSegments = oBinaryReader.ReadUInt32();
                    baUniqueID = oBinaryReader.ReadBytes(6);
                    Int32 iPasswordLen = oBinaryReader.ReadInt32();
                    if ((iPasswordLen > 0) && (iPasswordLen < (baData.Length - 6)))
                        baPassword = oBinaryReader.ReadBytes(iPasswordLen);
                    // Everything after the password, up to the end of the buffer, is the segment
                    // payload.
                    baSegment = oBinaryReader.ReadBytes((int)(oBinaryReader.BaseStream.Length - oBinaryReader.BaseStream.Position));

                    bRetVal = true;
                }
            }

            if (m_bIsVirgin)
            {
                // A rejected first buffer leaves the object untouched, so a later buffer can still
                // start the packet; a segment count of 0 rejects every index, since 0 >= 0.
                if ((!bRetVal) || (uiPackageSegment >= uiPackageSegments))
                    return false;

                m_bIsVirgin = false;
                m_oaSegmentArray = new byte[uiPackageSegments][];

                m_iPacketID = iPackageID;
                m_baUniqueID = baUniqueID;
                m_baPassword = baPassword;
            }
            else
            {
                // Each mismatch only clears bRetVal; the remaining checks still run, but nothing
                // gets stored.
                if (uiPackageSegments != m_oaSegmentArray.GetLength(0))
                    bRetVal = false;

                if (uiPackageSegment >= uiPackageSegments)
                    bRetVal = false;

                if (m_iPacketID != iPackageID)
                    bRetVal = false;
                if (m_baUniqueID.Length != baUniqueID.Length)
                    bRetVal = false;
                else
                {
                    for (int i = 0; (i < m_baUniqueID.Length) && (i < baUniqueID.Length); i++)
                    {
                        if (m_baUniqueID[i] != baUniqueID[i])
                            bRetVal = false;
                    }
                }
                if (m_baPassword.Length != baPassword.Length)
                    bRetVal = false;
                else
                {
                    for (int i = 0; (i < m_baPassword.Length) && (i < baPassword.Length); i++)
                    {
                        if (m_baPassword[i] != baPassword[i])
                            bRetVal = false;
                    }
                }
            }

            // Storing by index lets a repeated index overwrite the earlier payload; with 3
            // segments, index 2 fills the last slot while index 3 is rejected.
            if (bRetVal && (uiPackageSegment < (UInt32)m_oaSegmentArray.Length))
            {
                m_oaSegmentArray[uiPackageSegment] = baSegment;
            }
            else
            {
                bRetVal = false;
            }

            return bRetVal;
        }

        public bool IsComplete()
        {
            bool bRetVal = false;

            return bRetVal;
        }

        public byte[] GetCompletePackage()
        {
            if (false == IsComplete())
                return null;

            Int32 iCompletePackageLen = 0;
            byte[] baRetVal = new byte[iCompletePackageLen];

            return baRetVal;
        }
    }
}
