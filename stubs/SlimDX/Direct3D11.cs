// Stand-in for SlimDX.Direct3D11: the device only hands out the swap chain that the System.Drawing renderer draws into.
using System;
using SlimDX.DXGI;

namespace SlimDX.Direct3D11
{
    public enum DriverType { Hardware }

    [Flags]
    public enum DeviceCreationFlags { None = 0, BgraSupport = 32 }

    public class Device : IDisposable
    {
        public static void CreateWithSwapChain(DriverType driverType, DeviceCreationFlags flags, SwapChainDescription swapChainDescription, out Device device, out SwapChain swapChain)
        {
            device = new Device();
            swapChain = new SwapChain(swapChainDescription);
        }

        public void Dispose()
        {
        }
    }
}
