using System;

namespace Norrano.Processor.Amd
{
    /// <summary>
    /// Names an AMD processor, and its socket, from its signature (CPUID leaf 1 EAX) by family and
    /// model.
    /// </summary>
    public static class AmdCPUParser
    {
        /// <summary>
        /// Anything not listed is Unknown. For example 0x00800F11 (family 0x17, model 0x01) gives
        /// SummitRidge and 0x00A20F10 (family 0x19, model 0x21) Vermeer. Threadripper 3000 (family
        /// 0x17, model 0x31) is Vermer_Threadripper2; the first Threadrippers share Summit Ridge's and
        /// Pinnacle Ridge's family and model and read as those.
        /// </summary>
        public static void ToCodeName(UInt32 processorSignature, out AmdCodeNames pCodeName)
        {
            UInt32 extFamily, extModel, stepping, model, family;

            pCodeName = AmdCodeNames.Unknown;
            ProcessorInterpretor.ToIdentifiers(processorSignature, out extFamily, out extModel, out stepping, out model, out family);

            switch (family)
            {
                case 0x10:
                    if (model == 0x04)
                    {
                        pCodeName = AmdCodeNames.Deneb;
                    }
                    break;

                case 0x15:
                    if (model == 0x01)
                    {
                        pCodeName = AmdCodeNames.Zambezi;
                    }
                    else if (model == 0x10)
                    {
                        pCodeName = AmdCodeNames.Trinity;
                    }
                    else if (model == 0x13)
                    {
                        pCodeName = AmdCodeNames.Richland;
                    }
                    else if (model >= 0x30 && model <= 0x3F)
                    {
                        pCodeName = AmdCodeNames.Kaveri;
                    }
                    else if (model >= 0x60 && model <= 0x64)
                    {
                        pCodeName = AmdCodeNames.Carrizo;
                    }
                    else if (model >= 0x65 && model <= 0x6F)
                    {
                        pCodeName = AmdCodeNames.BristolRidge;
                    }
                    break;

                case 0x17:
                    switch (model)
                    {
                        case 0x01:
                            pCodeName = AmdCodeNames.SummitRidge;
                            break;
                        case 0x08:
                            pCodeName = AmdCodeNames.PinnacleRidge;
                            break;
                        case 0x11:
                            pCodeName = AmdCodeNames.RavenRidge;
                            break;
                        case 0x18:
                            pCodeName = AmdCodeNames.Picasso;
                            break;
                        case 0x31:
                            pCodeName = AmdCodeNames.Vermer_Threadripper2;
                            break;
                        case 0x60:
                            pCodeName = AmdCodeNames.Renoir;
                            break;
                        case 0x71:
                            pCodeName = AmdCodeNames.Matisse;
                            break;
                    }
                    break;

                case 0x19:
                    switch (model)
                    {
                        case 0x11:
                            pCodeName = AmdCodeNames.Genoa;
                            break;
                        case 0x18:
                            pCodeName = AmdCodeNames.StormPeak;
                            break;
                        case 0x21:
                            pCodeName = AmdCodeNames.Vermeer;
                            break;
                        case 0x44:
                            pCodeName = AmdCodeNames.Rembrandt;
                            break;
                        case 0x50:
                            pCodeName = AmdCodeNames.Cezanne;
                            break;
                        case 0x61:
                            pCodeName = AmdCodeNames.Raphael;
                            break;
                    }
                    break;

                case 0x1A:
                    if (model == 0x44)
                    {
                        pCodeName = AmdCodeNames.GraniteRidge;
                    }
                    break;
            }
        }

        public static void ToCodeName(UInt32 processorSignature, out AmdCodeNames pCodeName, out AmdSocketTypes pSocketType)
        {
            ToCodeName(processorSignature, out pCodeName);

            switch (pCodeName)
            {
                case AmdCodeNames.Deneb:
                    pSocketType = AmdSocketTypes.AM3;
                    break;
                case AmdCodeNames.Zambezi:
                    pSocketType = AmdSocketTypes.AM3Plus;
                    break;
                case AmdCodeNames.Trinity:
                case AmdCodeNames.Richland:
                    pSocketType = AmdSocketTypes.FM2;
                    break;
                case AmdCodeNames.Kaveri:
                case AmdCodeNames.Carrizo:
                    pSocketType = AmdSocketTypes.FM2Plus;
                    break;
                case AmdCodeNames.BristolRidge:
                case AmdCodeNames.SummitRidge:
                case AmdCodeNames.PinnacleRidge:
                case AmdCodeNames.RavenRidge:
                case AmdCodeNames.Picasso:
                case AmdCodeNames.Matisse:
                case AmdCodeNames.Renoir:
                case AmdCodeNames.Vermeer:
                case AmdCodeNames.Cezanne:
                    pSocketType = AmdSocketTypes.AM4;
                    break;
                case AmdCodeNames.Raphael:
                case AmdCodeNames.GraniteRidge:
                    pSocketType = AmdSocketTypes.AM5;
                    break;
                case AmdCodeNames.Vermer_Threadripper2:
                    pSocketType = AmdSocketTypes.Socket_sTRX4;
                    break;
                default:
                    pSocketType = AmdSocketTypes.Unknown;
                    break;
            }
        }
    }
}
