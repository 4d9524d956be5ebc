using System;
using System.Collections.Generic;

using Norrano.GraphicsCard;
using Norrano.GraphicsCard.Common;
using Norrano.GraphicsCard.Common.Amd;
using Norrano.GraphicsCard.Common.Nvidia;

namespace GraphicsCardEngine
{
    /// <summary>
    /// The Management object: the card counts and driver versions of GraphicsCardControl, and the
    /// published per-card objects.
    /// </summary>
    internal class GraphicsCardControlWrapper : MarshalByRefObject, IGraphicsCardControlWrapper
    {
        private readonly GraphicsCardControl m_control;

        public GraphicsCardControlWrapper(GraphicsCardControl control)
        {
            m_control = control;
            NvidiaGeForceGraphicsWrappers = new List<INvidiaGeForceGraphicsWrapper>();
            AmdRadeonGraphicsWrappers = new List<IAmdRadeonGraphicsWrapper>();
        }

        public List<INvidiaGeForceGraphicsWrapper> NvidiaGeForceGraphicsWrappers { get; private set; }

        public List<IAmdRadeonGraphicsWrapper> AmdRadeonGraphicsWrappers { get; private set; }

        public bool Supported { get { return m_control.Supported; } }

        public int AmdGpuCount { get { return m_control.AmdGpuCount; } }

        public int NvidiaGpuCount { get { return m_control.NvidiaGpuCount; } }

        public void GetObjects(ref List<INvidiaGeForceGraphicsWrapper> pNvidiaGeForceGraphicsWrappers)
        {
            pNvidiaGeForceGraphicsWrappers = new List<INvidiaGeForceGraphicsWrapper>(NvidiaGeForceGraphicsWrappers);
        }

        public void GetObjects(ref List<IAmdRadeonGraphicsWrapper> pAmdRadeonGraphicsWrappers)
        {
            pAmdRadeonGraphicsWrappers = new List<IAmdRadeonGraphicsWrapper>(AmdRadeonGraphicsWrappers);
        }

        public void GetDriverVersion(GraphicsHardwareVendor vendor, out string pDriverVersion)
        {
            m_control.GetDriverVersion(vendor, out pDriverVersion);
        }

        // Published for the life of the engine.
        public override object InitializeLifetimeService()
        {
            return null;
        }
    }
}
