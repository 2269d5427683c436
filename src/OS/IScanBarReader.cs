/*
 * Contract for a platform scanner: start it, stop it, and read Result after ScanBarCompleted
 * fires.
 */
using System;

namespace CastNet2App.OS
{
    public interface IScanBarReader
    {
        event EventHandler ScanBarCompleted;
        string Result { get; }
        void StartScanBar();
        void StopScanBar();
    }
}
