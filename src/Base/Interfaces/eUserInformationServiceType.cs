/*
 * Lists user-information service types; apart from Off (0), each value is a distinct multiple of
 * 8.
 */
using System.Resources;


namespace Zallevia.FCT.PlugInImplementation.SBOX_M.Base.Interfaces
{
    public enum eUserInformationServiceType
    {
        Off = 0,
        Recorded = 0x08,
        Error = 0x10,
        ProgramStartStop = 0x18,
        ProgramDiagnosis = 0x20,
    }
}
