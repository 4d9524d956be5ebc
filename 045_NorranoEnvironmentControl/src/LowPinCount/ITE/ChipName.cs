/*
 * Turns an ITE chip model value into its display name through a switch. Unknown and any model
 * without a case keep the initial "Unkown" text. The private constructor prevents instances, which
 * leaves only the static GetName to call.
 */
namespace Norrano.EnvironmentControl.LowPinCount.ITE
{
    internal class ChipName
    {
        private ChipName()
        {
        }

        public static string GetName(ChipModels chip)
        {
            string name = "Unkown";

            switch (chip)
            {
                case ChipModels.IT8620E:
                    name = "ITE IT8620E";
                    break;

                case ChipModels.IT8728F:
                    name = "ITE IT8728F";
                    break;

                case ChipModels.IT8790F:
                    name = "ITE IT8790F";
                    break;

                case ChipModels.IT8791E:
                    name = "ITE IT8791E";
                    break;

                case ChipModels.IT8686E:
                    name = "ITE IT8686E/AX";
                    break;

                case ChipModels.Unknown:
                    break;
            }

            return name;
        }
    }
}
