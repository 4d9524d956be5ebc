using System;

namespace Norrano.ComputerSystemHardware.Storage.Controllers
{
    /// <summary>
    /// Version 2 of the naming rules, the version every caller asks for. It adds no rule of its
    /// own: it keeps the version 1 rules (model prefix and "sn" serial format) in force unchanged
    /// and only reports itself as Version2.
    /// </summary>
    internal class ProductNamingConventionV2 : ProductNamingConventionV1
    {
        public ProductNamingConventionV2()
        {
            RuleVersion = ProductNamingRules.Version2;
        }
    }
}
