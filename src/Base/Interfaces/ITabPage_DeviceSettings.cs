/*
 * Contract for a device-settings tab page: base control members, disposal and a settable Text
 * caption.
 */
using System;

using Zallevia.FCT.PlugInImplementation.SBOX_M.Interfaces;

namespace Zallevia.FCT.PlugInImplementation.SBOX_M.Base.Interfaces
{
    public interface ITabPage_DeviceSettings
        : ITabPage_BasicCtrl, IDisposable
    {
        string Text { get; set; }
    }
}
