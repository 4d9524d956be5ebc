using System;

namespace Norrano.VeldeNo.EasyFunctions
{
    /// <summary>
    /// The one Easy Setup table of the process (EasySetupTableManagement.Instance), shared by the
    /// overclock managers: read from the firmware when first asked for.
    /// </summary>
    public class EasySetupTableManagement : EasySetupTable
    {
        private static readonly Lazy<EasySetupTableManagement> s_instance = new Lazy<EasySetupTableManagement>(() => new EasySetupTableManagement());

        private EasySetupTableManagement()
            : base()
        {
        }

        public static EasySetupTableManagement Instance
        {
            get { return s_instance.Value; }
        }
    }
}
