/*
 * Contract for an archive-and-record tab page: base control members, disposal and a settable Text
 * caption.
 */
using System;

using Zallevia.FCT.PlugInImplementation.SBOX_M.Interfaces;

namespace Zallevia.FCT.PlugInImplementation.SBOX_M.Base.Interfaces
{
    public interface ITabPage_ArchiveRecord
        : ITabPage_BasicCtrl, IDisposable
    {
        string Text { get; set; }
    }
}
