/*
 * Contract for an NFC reader: one awaited scan through ScanAsync, or a start/stop listening mode
 * that reports results through Scanned.
 */
using System;
using System.Threading.Tasks;
using seldeDor.ErrorManagment;

namespace seldeDor.DependencyServices
{
    public interface INFC
    {
        event EventHandler<NFCResult> Scanned;
        bool IsAvailable { get; }
        bool ISEnabled { get; }
        Task<NFCResult> ScanAsync();
        void StartListening(out ZalnolixTemplate_Error error);
        void StopListening();
    }
}
