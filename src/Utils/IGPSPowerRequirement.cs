using System;

namespace GpsCycleComputer.Utils
{
    /// <summary>
    /// Keeps the GPS powered while held; disposing it lets the device power the GPS down.
    /// </summary>
    public interface IGPSPowerRequirement : IDisposable
    {
    }
}
