using System;
using System.Collections.Generic;
using System.Text;
using Norrano.GraphicsCard.Common;

namespace Norrano.GraphicsCard.Nvidia
{
    /// <summary>
    /// Finds the NVIDIA adapters through the NVIDIA library: one library instance is created for
    /// the search and released on Dispose, as AmdGpuFinder does with ADL.
    /// </summary>
    internal class NvidiaGpuFinder : IDisposable
    {
        private IntPtr m_instance;

        public NvidiaGpuFinder()
        {
            Supported = false;
            IsDisposed = false;

            m_instance = NvApiWrapper.NvCreateInstance();
            if (m_instance == IntPtr.Zero) return;

            Supported = true;
        }

        public bool Supported { get; protected set; }

        public bool IsDisposed { get; protected set; }

        public int GetGraphicsCardCount()
        {
            if (!Supported) return 0;

            int count = NvApiWrapper.NvGetPhyGpuCount(m_instance);
            return count < 0 ? 0 : count;
        }

        /// <summary>
        /// Fills the list with one entry per physical GPU: its name, its index in the library and
        /// its PCI bus. A PCIe GPU is the endpoint behind its own port, so device and function are 0.
        /// </summary>
        public void GetGraphicsCardInfo(ref List<GraphicsAdapterInfo> pGraphicsAdapterInfos)
        {
            if (pGraphicsAdapterInfos == null) return;
            if (pGraphicsAdapterInfos.Count > 0) pGraphicsAdapterInfos.Clear();
            if (!Supported) return;

            int count = GetGraphicsCardCount();
            for (int adapterIndex = 0; adapterIndex < count; adapterIndex++)
            {
                StringBuilder name = new StringBuilder(255);
                if (NvApiWrapper.NvGetGpuName(m_instance, adapterIndex, name, name.Capacity) != (int)NvAPI_Status.NVAPI_OK) continue;

                pGraphicsAdapterInfos.Add(new GraphicsAdapterInfo()
                {
                    AdapterName = name.ToString(),
                    AdapterIndex = adapterIndex,
                    BusNumber = NvApiWrapper.NvGetBusId(m_instance, adapterIndex),
                    DeviceNumber = 0,
                    FunctionNumber = 0,
                });
            }
        }

        public void Dispose()
        {
            if (IsDisposed) return;

            if (m_instance != IntPtr.Zero)
            {
                NvApiWrapper.NvDisposeInstance(m_instance);
                m_instance = IntPtr.Zero;
            }

            IsDisposed = true;
        }
    }
}
