/*
 * Holds one snapshot of three bridge register values, with a field-by-field copy and comparison.
 * The constructor always creates its own BIOSDecodeEnable object, which Clone fills in place so
 * that copies never share it.
 */
using System;

namespace Norrano.ComputerSystemHardware.PCI.ISABridge.Intel.LPCInterface
{
    public class IntelISABridgeConfigRegisterParameter : IEquatable<IntelISABridgeConfigRegisterParameter>
    {

        /// <summary>
        /// Constructor
        /// </summary>
        public IntelISABridgeConfigRegisterParameter()
        {
            // Starts as the Normal type with value zero; every instance owns this object, and
            // Clone depends on it already existing.
            BIOSDecodeEnable = new DecodeBitmaskValue<UInt16>() { ValueType = DecodeBitmaskValueTypes.Normal, Value = 0 };
            BIOSControl = 0;
            LPCGenericMemoryRange = 0;
        }

        /// <summary>
        /// BIOSDecodeEnable
        /// </summary>
        public DecodeBitmaskValue<UInt16> BIOSDecodeEnable
        {
            get;
            set;
        }

        /// <summary>
        /// BIOSControl
        /// </summary>
        public uint BIOSControl
        {
            get;
            set;
        }

        /// <summary>
        /// LPCGenericMemoryRange
        /// </summary>
        public uint LPCGenericMemoryRange
        {
            get;
            set;
        }

        /// <summary>
        /// Clone
        /// </summary>
        public object Clone()
        {
            // The nested initializer sets ValueType and Value on the new instance's own
            // BIOSDecodeEnable rather than assigning the source's object.
            return new IntelISABridgeConfigRegisterParameter()
                   {
                       BIOSDecodeEnable = { ValueType = this.BIOSDecodeEnable.ValueType, Value = this.BIOSDecodeEnable.Value },
                       LPCGenericMemoryRange = this.LPCGenericMemoryRange,
                       BIOSControl = this.BIOSControl,
                   };
        }

        /// <summary>
        /// implement IEquatable
        /// </summary>
        public bool Equals(IntelISABridgeConfigRegisterParameter other)
        {
            // Expects other to be non-null, since its BIOSDecodeEnable is read without a check;
            // the first differing field returns false.
            bool bRet = false;

            // Check value type
            if (this.BIOSDecodeEnable.ValueType != other.BIOSDecodeEnable.ValueType)
                return bRet;

            // Check value
            if (this.BIOSDecodeEnable.Value != other.BIOSDecodeEnable.Value)
                return bRet;

            if (this.BIOSControl != other.BIOSControl)
                return bRet;

            if (this.LPCGenericMemoryRange != other.LPCGenericMemoryRange)
                return bRet;

            bRet = true;

            return bRet;
        }

    }
}
