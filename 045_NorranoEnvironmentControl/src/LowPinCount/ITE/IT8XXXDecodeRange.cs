/*
 * Maps a numeric chip ID to a ChipModels value using two separate tables: MajorConfiguration knows
 * four IDs and AlternateConfiguration knows two. Both return ChipModels.Unknown for any other ID
 * rather than throwing.
 */
namespace Norrano.EnvironmentControl.LowPinCount.ITE
{
    internal static class IT8XXXDecodeRange
    {
        public static ChipModels MajorConfiguration(uint targetChipID)
        {
            ChipModels newModels = ChipModels.Unknown;

            switch (targetChipID)
            {
                case (uint)0x8620:
                    newModels = ChipModels.IT8620E;
                    break;

                case (uint)0x8628:
                    newModels = ChipModels.IT8628E;
                    break;

                case (uint)0x8728:
                    newModels = ChipModels.IT8728F;
                    break;

                case (uint)0x8686:
                    newModels = ChipModels.IT8686E;
                    break;

                default:
                    newModels = ChipModels.Unknown;
                    break;
            }

            return newModels;
        }

        public static ChipModels AlternateConfiguration(uint targetChipID)
        {
            ChipModels newModels = ChipModels.Unknown;

            switch (targetChipID)
            {
                // ID 0x8733 maps to IT8791E; the two models in this table are the only chips
                // ITH2RamColorControl accepts.
                case (uint)0x8733:
                    newModels = ChipModels.IT8791E;
                    break;

                case (uint)0x8790:
                    newModels = ChipModels.IT8790F;
                    break;

                default:
                    newModels = ChipModels.Unknown;
                    break;
            }

            return newModels;
        }
    }
}
