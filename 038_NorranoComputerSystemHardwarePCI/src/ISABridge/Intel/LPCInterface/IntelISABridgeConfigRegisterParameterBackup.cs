using System;

namespace Norrano.ComputerSystemHardware.PCI.ISABridge.Intel.LPCInterface
{
    public class IntelISABridgeConfigRegisterParameterBackup
    {
        public IntelISABridgeConfigRegisterParameterBackup()
        {
            KeepFlag = false;
            Parameter = new IntelISABridgeConfigRegisterParameter();
        }

        /// <summary>
        /// KeepFlag
        /// </summary>
        public bool KeepFlag
        {
            get;
            set;
        }

        /// <summary>
        /// IntelISABridgeConfigRegisterParameter
        /// </summary>
        public IntelISABridgeConfigRegisterParameter Parameter
        {
            get;
            set;
        }

        /// <summary>
        /// Clone
        /// </summary>
        public object Clone()
        {
            // Parameter here is filled in on the new instance's own Parameter. BIOSDecodeEnable is
            // copied into the new instance's own object, so the clone does not share it with the source.
            return new IntelISABridgeConfigRegisterParameterBackup()
                    {
                        KeepFlag = this.KeepFlag,
                        Parameter = 
                        { 
                            BIOSDecodeEnable =
                            {
                                ValueType = this.Parameter.BIOSDecodeEnable.ValueType,
                                Value = this.Parameter.BIOSDecodeEnable.Value
                            },
                            LPCGenericMemoryRange = this.Parameter.LPCGenericMemoryRange,
                            BIOSControl = this.Parameter.BIOSControl
                        },
                    };
        }

        /// <summary>
        /// Reset
        /// </summary>
        public void Reset()
        {
            // BIOSControl is not cleared here and keeps its previous value.
            this.KeepFlag = false;
            // Reset changes the existing BIOSDecodeEnable object in place; a clone holds its own
            // copy and is not affected.
            this.Parameter.BIOSDecodeEnable.ValueType = DecodeBitmaskValueTypes.Normal;
            this.Parameter.BIOSDecodeEnable.Value = 0;
            this.Parameter.LPCGenericMemoryRange = 0;
        }
    }
}
