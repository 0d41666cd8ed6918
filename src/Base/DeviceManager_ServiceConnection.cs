/*
 * Declares a public class in this namespace with no fields, methods or behavior.
 */
namespace Zallevia.FCT.PlugInImplementation.SBOX_M.Base
{
    public class DeviceManager_ServiceConnection
    {
    }
}
