/*
 * Defines the field layout of two consecutive 32-bit timing registers for another memory layout
 * and records base addresses for channels A and B. The constructor asks the inherited
 * RetrieveChannelAddress once per channel, A before B. The two read-only properties return those
 * stored values.
 */
using System;
using Norrano.VeldeNo.DataStructure;

// NativeFunctions
using Norrano.NativeFunctions;



namespace Norrano.VeldeNo.Overclock.Memory
{
    class PhysicalMemoryEx : PhysicalMemory 
    {        
        #region Constant Defination

        /// <summary>
        /// TC_DBP and TC_RAP are 4 bytes apart. Each field keeps the OFFSET, WIDTH, MASK scheme,
        /// where MASK = ((1 &lt;&lt; WIDTH) - 1) &lt;&lt; OFFSET; for example, tRAS is 0xFF
        /// &lt;&lt; 16 = 0xFF0000.
        /// </summary>
        private const uint TC_DBP = 0x4000;                        
        private const uint DBP_TRCD_OFFSET = 0;         
        private const uint DBP_TRCD_WIDTH = 4;        
        private const uint DBP_TRCD_MASK = 0xF;           
        /// <summary>
        /// The D4 values in this file are already shifted by their field's OFFSET and lie inside
        /// its MASK. For example, DBP_TRP_D4 is 0x60 = 6 &lt;&lt; 4.
        /// </summary>
        private const uint DBP_TRCD_D4 = 6;

        private const uint DBP_TRP_OFFSET = 4;         
        private const uint DBP_TRP_WIDTH = 4;        
        private const uint DBP_TRP_MASK = 0xF0;           
        private const uint DBP_TRP_D4 = 0x60;


        private const uint DBP_TCL_OFFSET = 8;         
        private const uint DBP_TCL_WIDTH = 4;        
        private const uint DBP_TCL_MASK = 0xF00;           
        private const uint DBP_TCL_D4 = 0x600;


        private const uint DBP_TWCL_OFFSET = 12;         
        private const uint DBP_TWCL_WIDTH = 4;        
        private const uint DBP_TWCL_MASK = 0xF000;           
        private const uint DBP_TWCL_D4 = 0x6000;


        private const uint DBP_TRAS_OFFSET = 16;         
        /// <summary>
        /// tRAS is eight bits wide, twice the width of the other DBP fields.
        /// </summary>
        private const uint DBP_TRAS_WIDTH = 8;        
        private const uint DBP_TRAS_MASK = 0xFF0000;           
        private const uint DBP_TRAS_D4 = 0x140000;



        private const uint TC_RAP = 0x4004;  
        private const uint RAP_TRRD_OFFSET = 0;         
        private const uint RAP_TRRD_WIDTH = 4;        
        private const uint RAP_TRRD_MASK = 0xF;           
        private const uint RAP_TRRD_D4 = 4;

        private const uint RAP_TRTP_OFFSET = 4;         
        private const uint RAP_TRTP_WIDTH = 4;        
        private const uint RAP_TRTP_MASK = 0xF0;           
        private const uint RAP_TRTP_D4 = 0x40;


        private const uint RAP_TCKE_OFFSET = 8;         
        private const uint RAP_TCKE_WIDTH = 4;        
        private const uint RAP_TCKE_MASK = 0xF00;           
        private const uint RAP_TCKE_D4 = 0x300;


        private const uint RAP_TWTR_OFFSET = 12;         
        private const uint RAP_TWTR_WIDTH = 4;        
        private const uint RAP_TWTR_MASK = 0xF000;           
        private const uint RAP_TWTR_D4 = 0x4000;


        private const uint RAP_TFAW_OFFSET = 16;         
        private const uint RAP_TFAW_WIDTH = 8;        
        private const uint RAP_TFAW_MASK = 0xFF0000;           
        private const uint RAP_TFAW_D4 = 0x100000;


        private const uint RAP_TWR_OFFSET = 24;         
        private const uint RAP_TWR_WIDTH = 5;        
        private const uint RAP_TWR_MASK = 0x1F000000;           
        private const uint RAP_TWR_D4 = 0x6000000;


        /// <summary>
        /// The two-bit CMD field fills bits 30..31, so its mask 0xC0000000 uses the top of the
        /// unsigned range.
        /// </summary>
        private const uint RAP_CMD_OFFSET = 30;         
        private const uint RAP_CMD_WIDTH = 2;        
        private const uint RAP_CMD_MASK = 0xC0000000;           
        private const uint RAP_CMD_D4 = 0x80000000;


        /// <summary>
        /// RFTP_TRFC is nine bits wide at offset 16: 0x1FF &lt;&lt; 16 = 0x1FF0000.
        /// </summary>
        private const uint RFTP_TRFC_OFFSET = 16;         
        private const uint RFTP_TRFC_WIDTH = 9;        
        private const uint RFTP_TRFC_MASK = 0x1FF0000;           
        private const uint RFTP_TRFC_D4 = 0xB40000;
        #endregion



        /// <summary>
        /// Assigned only in the constructor, so the properties report the addresses found at
        /// construction and are never refreshed.
        /// </summary>
        private uint m_channelAddressA;
        private uint m_channelAddressB;



        public PhysicalMemoryEx()
        {
            this.m_channelAddressA = 0;
            this.m_channelAddressB = 0;

            // Any exception from RetrieveChannelAddress escapes the constructor, and no object is
            // created.
            this.RetrieveChannelAddress(MemoryChannel.ChannelA, out m_channelAddressA);
            this.RetrieveChannelAddress(MemoryChannel.ChannelB, out m_channelAddressB);
        }




        /// <summary>
        /// read-only property to get channel address a
        /// </summary>
        public uint ChannelAddressA
        {
            get
            {
                // Returns the value stored at construction without calling RetrieveChannelAddress
                // again.
                return m_channelAddressA;
            }
        }

        /// <summary>
        /// read-only property to get channel address b
        /// </summary>
        public uint ChannelAddressB
        {
            get
            {
                // Like ChannelAddressA, this returns the stored channel B address without looking
                // it up again.
                return m_channelAddressB;
            }
        }
    } // class PhysicalMemoryEx
} // namespace Norrano.VeldeNo.Overclock.Memory
