/*
 * Declares the COM event interface of the caller-ID component: one event when a call comes in and
 * one when it ends, each with the same call details.
 */
using System.Runtime.InteropServices;

namespace ISDNCOMPONENTPRJLib
{
    /// <summary>The events of the caller-ID component.</summary>
    [ComVisible(true), Guid("5E0B7C1A-2F4D-4B8E-9A3C-6D1E8F2A4B70")]
    public interface ISDNEvents
    {
        void IncomingCall(int ControlerID, string caller, int TypeID, string Type, string CalledNumber);
        void EndCall(int ControlerID, string caller, int TypeID, string Type, string CalledNumber);
    }
}
