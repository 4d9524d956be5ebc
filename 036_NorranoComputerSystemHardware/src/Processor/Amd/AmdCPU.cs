/*
 * Identifies an AMD processor and reads its package temperature. On construction it takes the
 * signature from the base class, or from WMI if the base has none, and turns that signature into a
 * die code name and socket type with AmdCPUParser. GetPackageTemperature splits the signature into
 * identifiers and sends families 0x15 and 0x17 to their SMU temperature readers.
 */
using System;
using System.Management;

using Norrano.Win32.YCC;
using Norrano.Utilities;
using Norrano.Processor;
using Norrano.Processor.Amd;
using Norrano.ComputerSystemHardware.Processor.Amd.SystemManagementUnit;

namespace Norrano.ComputerSystemHardware.Processor.Amd
{
    public class AmdCPU : GenericCPU
    {
        #region Construct and Destuct
        public AmdCPU()
        {
            UInt32 processorSignature = 0;
            UInt32 processorFeatureFlags = 0;
            AmdCodeNames codeName = AmdCodeNames.Unknown;
            AmdSocketTypes socketType = AmdSocketTypes.Unknown;

            // A zero signature means the base class supplied none, so it is read through WMI and
            // stored before code-name parsing.
            if (this.ProcessorSignature == 0)
            {
                this.RetrieveProcessorSignatureByWmi(out processorSignature, out processorFeatureFlags);
                this.ProcessorSignature = processorSignature;
            }
            else
            {
                processorSignature = this.ProcessorSignature;
            }

            AmdCPUParser.ToCodeName(processorSignature, out codeName, out socketType);
            this.DieCodeName = codeName;
            this.SocketType = socketType;
        }
        #endregion

        #region Public properties
        public AmdCodeNames DieCodeName { get; set; }

        public AmdSocketTypes SocketType { get; set; }
        #endregion

        #region Public methods
        public void GetPackageTemperature(ref float pPackageTemperature)
        {
            UInt32 extFamily = 0;
            UInt32 extModel = 0;
            UInt32 family = 0;
            UInt32 model = 0;
            UInt32 stepping = 0;

            pPackageTemperature = 0;

            // The out order here is extFamily, extModel, stepping, model, family. Only the value
            // that comes back in family is used for dispatch.
            ProcessorInterpretor.ToIdentifiers(this.ProcessorSignature, out extFamily, out extModel, out stepping, out model, out family);
            // Any family other than 0x15 and 0x17 leaves the temperature at 0. The readers'
            // success flags are not passed back, so a failed read also gives 0.
            switch(family)
            {
                case 0x15:
                    this.RetrieveCoreTemperature4Family15(out pPackageTemperature);
                    break;

                case 0x17:
                    this.RetrieveCoreTemperature4Family17(out pPackageTemperature);
                    break;
              
                default:
                    break;
            }
        }
        #endregion

        #region Private methods
        /// <summary>
        /// Hands off to the shared Family 15h SMU instance, which holds the PCI mutex during the
        /// read.
        /// </summary>
        private bool RetrieveCoreTemperature4Family15(out float pCurrentTemperatureValue)
        {
            pCurrentTemperatureValue = 0;
            return AmdSMUExtFamily15h.Instance.ReadTemperature(out pCurrentTemperatureValue);
        }

        /// <summary>
        /// Hands off to the shared Family 17h SMU instance in the same way.
        /// </summary>
        private bool RetrieveCoreTemperature4Family17(out float pCurrentTemperatureValue)
        {
            pCurrentTemperatureValue = 0;
            return AmdSMUExtFamily17h.Instance.ReadTemperature(out pCurrentTemperatureValue);
        }
        #endregion
    }
}
