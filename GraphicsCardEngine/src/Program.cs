using System;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.Remoting;
using System.Runtime.Remoting.Channels;
using System.Runtime.Remoting.Channels.Ipc;
using System.Runtime.Serialization.Formatters;
using System.Threading;

using Norrano.GraphicsCard;
using Norrano.GraphicsCard.Amd;
using Norrano.GraphicsCard.Nvidia;

namespace GraphicsCardEngine
{
    /// <summary>
    /// Registers the IPC port the client modules of Norrano.Engine.GraphicsCard connect to and
    /// publishes the cards under the URIs they use: Management, Overclock/nv{i} and
    /// Overclock/amd{i}, i being the card's position in the lists Management returns. Runs until
    /// the process is ended (KillGraphicEngine).
    /// </summary>
    internal static class Program
    {
        internal const string PortName = "NorranoGraphicsCardEngine";

        private static void Main(string[] args)
        {
            BinaryServerFormatterSinkProvider serverProvider = new BinaryServerFormatterSinkProvider();
            // The client modules subscribe to Changed with their event proxies.
            serverProvider.TypeFilterLevel = TypeFilterLevel.Full;

            IDictionary properties = new Hashtable();
            properties["portName"] = PortName;
            properties["exclusiveAddressUse"] = false;

            ChannelServices.RegisterChannel(new IpcChannel(properties, new BinaryClientFormatterSinkProvider(), serverProvider), false);

            GraphicsCardControl control = new GraphicsCardControl();

            List<NvidiaGpu> nvidiaGpus = new List<NvidiaGpu>();
            control.GetObjects(ref nvidiaGpus);
            List<AmdRadeonGpu> amdRadeonGpus = new List<AmdRadeonGpu>();
            control.GetObjects(ref amdRadeonGpus);

            GraphicsCardControlWrapper management = new GraphicsCardControlWrapper(control);
            for (int i = 0; i < nvidiaGpus.Count; i++)
            {
                NvidiaGeForceGraphicsWrapper wrapper = new NvidiaGeForceGraphicsWrapper(nvidiaGpus[i]);
                RemotingServices.Marshal(wrapper, string.Format("Overclock/nv{0}", i));
                management.NvidiaGeForceGraphicsWrappers.Add(wrapper);
            }
            for (int i = 0; i < amdRadeonGpus.Count; i++)
            {
                AmdRadeonGraphicsWrapper wrapper = new AmdRadeonGraphicsWrapper(amdRadeonGpus[i]);
                RemotingServices.Marshal(wrapper, string.Format("Overclock/amd{0}", i));
                management.AmdRadeonGraphicsWrappers.Add(wrapper);
            }
            RemotingServices.Marshal(management, "Management");

            Console.WriteLine("{0}: {1} NVIDIA, {2} AMD graphics card(s) on ipc://{0}", PortName, nvidiaGpus.Count, amdRadeonGpus.Count);
            Thread.Sleep(Timeout.Infinite);
        }
    }
}
