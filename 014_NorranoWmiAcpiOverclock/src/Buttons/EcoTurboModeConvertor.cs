/*
 * Translates between EcoTurboModes and the raw values of the BIOS mode calls: 1 is ECO, 2 is
 * Turbo, 0 is Normal. Any other raw value reads as Normal, and any other mode writes as 0.
 */
namespace Norrano.WmiAcpi.Overclock.Buttons {

	public static class EcoTurboModeConvertor {
        public static EcoTurboModes ToMode(uint sourceModeValue) {
            switch (sourceModeValue) {
                case 1:
                return EcoTurboModes.ECO;
                case 2:
                return EcoTurboModes.Turbo;
                default:
                return EcoTurboModes.Normal;
            }
        }

        public static uint ToValue(EcoTurboModes sourceMode) {
            switch (sourceMode) {
                case EcoTurboModes.ECO:
                return 1;
                case EcoTurboModes.Turbo:
                return 2;
                default:
                return 0;
            }
        }
    }
}
