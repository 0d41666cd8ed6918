/*
 * Declares a delegate for progress-window work that takes an IProgressCallback and a free-form
 * data object and returns an object.
 */
using System.Xml.Serialization;

using Zallevia.FCT.PlugInImplementation.SBOX_M.Interfaces;

namespace Zallevia.FCT.PlugInImplementation.SBOX_M.Base
{
    public delegate object DelegateProgressWindowThread (IProgressCallback itfProgressCallback, object ProcessData);
}
