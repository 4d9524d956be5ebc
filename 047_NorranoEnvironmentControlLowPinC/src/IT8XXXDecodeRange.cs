/*
 * Maps a chip ID to a ChipModels value. It first uses the bits above the low eight (ID >> 8) to
 * choose the 0x86 or 0x87 family, then matches the full ID. MajorConfiguration and
 * AlternateConfiguration use separate ID tables. An ID known only to one of them therefore gives
 * Unknown in the other, except that an unlisted 0x86 ID in the major table gives IT8620E.
 */
using System;

namespace Norrano.EnvironmentControl.LowPinCount.ITE
{
    internal static class IT8XXXDecodeRange
    {
        /// <summary>
        /// Example: 0x8728 &gt;&gt; 8 = 0x87, so the 0x87 parser returns IT8728F. 0x8733 takes the
        /// same path but gives Unknown, since only AlternateConfiguration lists it.
        /// </summary>
        public static ChipModels MajorConfiguration(UInt32 targetChipID)
        {
            ChipModels model = ChipModels.Unknown;
            UInt32 hightByte = 0;

            // The shift keeps every bit above the low eight, not just one byte. An ID above
            // 0xFFFF, such as 0x18620, gives 0x186, hits the default case and returns Unknown.
            hightByte = targetChipID >> 8;

            switch (hightByte)
            {
                case 0x86:  //IT86XX
                    model = ParseMajorConfiguration4IT86XX(targetChipID);
                    break;
                case 0x87:  //IT87XX
                    model = ParseMajorConfiguration4IT87XX(targetChipID);
                    break;
                default:
                    model = ChipModels.Unknown;
                    break;
            }
            return model;
        }

        /// <summary>
        /// Recognises IDs that the major tables do not list. Any other ID in these families, and
        /// every other family, keeps the initial Unknown.
        /// </summary>
        public static ChipModels AlternateConfiguration(UInt32 targetChipID)
        {
            ChipModels model = ChipModels.Unknown;
            UInt32 hightByte = 0;

            hightByte = targetChipID >> 8;

            switch (hightByte)
            {
                case 0x87:
                {
                    switch (targetChipID)
                    {
                        case 0x8733:    //0x8733: IT8791E 
                            model = ChipModels.IT8791E;
                            break;
                        case 0x8790:    //0x8790: IT8790F
                            model = ChipModels.IT8790F;
                            break;
                        default:
                            model = ChipModels.Unknown;
                            break;
                    }
                    break;
                }
                case 0x86:
                {
                    switch (targetChipID)
                    {
                        case 0x8695:    //0x8695: IT8795E
                            model = ChipModels.IT8795E;
                            break;
                        default:
                            model = ChipModels.Unknown;
                            break;
                    }
                    break;
                }
                // No assignment is needed here: model already holds Unknown from its
                // initialisation.
                default:
                    break;
            }    
            return model;
        }
        
        /// <summary>
        /// Unlike the 0x87 parser, this one never returns Unknown, because of its default case.
        /// </summary>
        private static ChipModels ParseMajorConfiguration4IT86XX(UInt32 targetChipID)
        {
            ChipModels model = ChipModels.Unknown;
            switch (targetChipID)
            {
                case 0x8620:    //0x8620: IT8620 {Default}
                    model = ChipModels.IT8620E;
                    break;
                case 0x8628:    //0x8628: IT8628 
                    model = ChipModels.IT8628E;
                    break;
                case 0x8686:    //0x8686: IT8686 
                    model = ChipModels.IT8686E;
                    break;
                case 0x8688:    //0x8688: IT8688 
                    model = ChipModels.IT8688E;
                    break;
                case 0x8689:    //0x8689: IT8689 
                    model = ChipModels.IT8689E;
                    break;
                case 0x8696:    //0x8696: IT8696 
                    model = ChipModels.IT8696E;
                    break;
                case 0x8698:    //0x8698: IT8698 
                    model = ChipModels.IT8698E;
                    break;
                // Fallback for unlisted IDs in the 0x86 family. For example, 0x8695 returns
                // IT8620E here, even though AlternateConfiguration maps it to IT8795E.
                default:
                    model = ChipModels.IT8620E;
                    break;
            }
            return model;
        }

        /// <summary>
        /// Only 0x8728 is recognised; every other ID in the 0x87 family gives Unknown.
        /// </summary>
        private static ChipModels ParseMajorConfiguration4IT87XX(UInt32 targetChipID)
        {
            ChipModels model = ChipModels.Unknown;
            switch (targetChipID)
            {
                case 0x8728:    //0x8728: IT8728F
                    model = ChipModels.IT8728F;
                    break;
                default:
                    model = ChipModels.Unknown;
                    break;
            }
            return model;
        }
    }
}
