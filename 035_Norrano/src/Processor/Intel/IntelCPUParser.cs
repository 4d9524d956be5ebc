using System;

namespace Norrano.Processor.Intel
{
    /// <summary>
    /// Names an Intel processor from its signature (CPUID leaf 1 EAX) by family and model, and
    /// gives the socket of a code name.
    /// </summary>
    public static class IntelCPUParser
    {
        /// <summary>
        /// Family 6 models (and family 0x12 for Nova Lake); anything else is Unknown. Model 0x9E is
        /// Kaby Lake at stepping 9 and below and Coffee Lake above, e.g. 0x000906E9 gives KabyLake
        /// and 0x000906EA CoffeeLake. Tiger Lake: model 0x8C, its H parts 0x8D.
        /// </summary>
        public static void ToCodeName(UInt32 processorSignature, out IntelCodeNames pCodeName)
        {
            UInt32 extFamily, extModel, stepping, model, family;

            pCodeName = IntelCodeNames.Unknown;
            ProcessorInterpretor.ToIdentifiers(processorSignature, out extFamily, out extModel, out stepping, out model, out family);

            if (family == 0x12)
            {
                if (model == 0x01 || model == 0x03)
                {
                    pCodeName = IntelCodeNames.Novalake;
                }
                return;
            }

            if (family != 0x6)
            {
                return;
            }

            switch (model)
            {
                case 0x37: case 0x4A: case 0x4D: case 0x5A: case 0x5D:
                    pCodeName = IntelCodeNames.Silvermont;
                    break;
                case 0x2A:
                    pCodeName = IntelCodeNames.SandyBridge;
                    break;
                case 0x2D:
                    pCodeName = IntelCodeNames.SandyBridgeE;
                    break;
                case 0x3A:
                    pCodeName = IntelCodeNames.IvyBridge;
                    break;
                case 0x3E:
                    pCodeName = IntelCodeNames.IvyBridgeE;
                    break;
                case 0x3C: case 0x45: case 0x46:
                    pCodeName = IntelCodeNames.Haswell;
                    break;
                case 0x3F:
                    pCodeName = IntelCodeNames.HaswellE;
                    break;
                case 0x3D: case 0x47:
                    pCodeName = IntelCodeNames.Broadwell;
                    break;
                case 0x4F:
                    pCodeName = IntelCodeNames.BroadwellE;
                    break;
                case 0x4E: case 0x5E:
                    pCodeName = IntelCodeNames.Skylake;
                    break;
                case 0x55:
                    pCodeName = IntelCodeNames.SkylakeX;
                    break;
                case 0x8E:
                    pCodeName = IntelCodeNames.KabyLake;
                    break;
                case 0x9E:
                    pCodeName = (stepping <= 0x9) ? IntelCodeNames.KabyLake : IntelCodeNames.CoffeeLake;
                    break;
                case 0x8C:
                    pCodeName = IntelCodeNames.TigerLake;
                    break;
                case 0x8D:
                    pCodeName = IntelCodeNames.TigerLakeH;
                    break;
                case 0xA5: case 0xA6:
                    pCodeName = IntelCodeNames.CometLake;
                    break;
                case 0xA7:
                    pCodeName = IntelCodeNames.RocketLake;
                    break;
                case 0x97: case 0x9A:
                    pCodeName = IntelCodeNames.Alderlake;
                    break;
                case 0xB7: case 0xBA: case 0xBF:
                    pCodeName = IntelCodeNames.Raptorlake;
                    break;
                case 0xC5: case 0xC6:
                    pCodeName = IntelCodeNames.Arrowlake;
                    break;
            }
        }

        public static void ToCodeName(UInt32 processorSignature, out IntelCodeNames pCodeName, out IntelSocketTypes pSocketType)
        {
            ToCodeName(processorSignature, out pCodeName);
            ToSocketType(pCodeName, out pSocketType);
        }

        /// <summary>
        /// The desktop socket of a code name; Unknown where IntelSocketTypes has no member for it
        /// (e.g. LGA1200 of Comet Lake and Rocket Lake).
        /// </summary>
        public static void ToSocketType(IntelCodeNames codeName, out IntelSocketTypes pSocketType)
        {
            switch (codeName)
            {
                case IntelCodeNames.SandyBridge:
                case IntelCodeNames.IvyBridge:
                    pSocketType = IntelSocketTypes.LGA1155;
                    break;
                case IntelCodeNames.SandyBridgeE:
                case IntelCodeNames.IvyBridgeE:
                    pSocketType = IntelSocketTypes.LGA2011;
                    break;
                case IntelCodeNames.Haswell:
                case IntelCodeNames.Broadwell:
                    pSocketType = IntelSocketTypes.LGA1150;
                    break;
                case IntelCodeNames.HaswellE:
                case IntelCodeNames.BroadwellE:
                    pSocketType = IntelSocketTypes.LGA2011_3;
                    break;
                case IntelCodeNames.Skylake:
                case IntelCodeNames.KabyLake:
                case IntelCodeNames.CoffeeLake:
                    pSocketType = IntelSocketTypes.LGA1151;
                    break;
                case IntelCodeNames.SkylakeX:
                case IntelCodeNames.KabylakeX:
                    pSocketType = IntelSocketTypes.LGA2066;
                    break;
                case IntelCodeNames.Alderlake:
                case IntelCodeNames.Raptorlake:
                    pSocketType = IntelSocketTypes.LGA1700;
                    break;
                default:
                    pSocketType = IntelSocketTypes.Unknown;
                    break;
            }
        }
    }
}
