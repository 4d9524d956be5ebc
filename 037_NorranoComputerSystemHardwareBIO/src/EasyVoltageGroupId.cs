/*
 * Probes whether firmware exposes the EasyVoltage table and how many device descriptors it holds,
 * and publishes the result through a wrapper with a lazily created shared instance. The probe runs
 * once per EasyVoltageGroupId construction; the wrapper's properties only read the stored results.
 */
namespace Norrano.ComputerSystemHardware.BIOS.EasyMethods
{
    #region EasyVoltageGroupId...

    internal class EasyVoltageGroupId : EasyFunctionHeader
    {
        private const uint CMD_INDEX_EZVOLT = 98;
        private const string STR_EZVOLT_SIGNATURE = "$EZVOLT$";

        /// <summary>
        /// Gets SwSmiPort and the buffer address in one of two ways: through RetrieveSmiPort and
        /// RetrieceAttribute when m_smiDataParser has no file, or from the SmiData entry matching
        /// the signature when it has one. A zero address ends the probe. GroupNumber is set to the
        /// header's descriptor count only when the header is read and its revision is at least
        /// 0x30; otherwise it stays 0. Any exception sets Supported to false.
        /// </summary>
        public EasyVoltageGroupId()
        {
            int iPort      = 0;
            ulong ulAddr   = 0;

            this.Supported = false;
            this.GroupNumber = 0;

            try
            {
                if (!m_smiDataParser.FileExists)
                {
                    if (!RetrieveSmiPort(out iPort))
                    {
                        return;
                    }
                    this.SwSmiPort = iPort;
                    this.Supported = false;

                    if (!RetrieceAttribute(CMD_INDEX_EZVOLT, this.SwSmiPort, out ulAddr))
                    {
                        return;
                    }

                    this.BufferPhysicalAddress = ulAddr;
                    this.Supported = ulAddr != 0;
                }
                else
                {
                    SmiDataCollection oSmiDataCollection = new SmiDataCollection();
                    SmiData oSmiData = new SmiData();

                    m_smiDataParser.Read(ref oSmiDataCollection);
                    RetrieveSmiData(STR_EZVOLT_SIGNATURE, ref oSmiDataCollection, ref oSmiData);

                    this.SwSmiPort = oSmiData.Port;
                    this.Supported = (oSmiData.BufferPhysicalAddress != 0);
                    this.BufferPhysicalAddress = oSmiData.BufferPhysicalAddress;
                }

                if (!this.Supported)
                {
                    return;
                }

                if (!this.RetrieveHeaderInfo(CMD_INDEX_EZVOLT, this.SwSmiPort, this.BufferPhysicalAddress, STR_EZVOLT_SIGNATURE, out this.m_ezsHeader))
                {
                    return;
                }

                if (this.m_ezsHeader.revision < 0x30)
                {
                    return;
                }

                this.Supported = true;
                this.GroupNumber = this.m_ezsHeader.deviceDescriptorCount;
            }
            catch { this.Supported = false; }
        }

        #region Public properties...

        public uint GroupNumber { get; protected set; }
        #endregion
    }

    public class EasyVoltageGroupNumberComWrapper
    {
        #region Private Fields...
        private static EasyVoltageGroupNumberComWrapper m_instance;

        private EasyVoltageGroupId m_easyVoltageGroupIdReader;

        #endregion
        #region Public constructors...

        public EasyVoltageGroupNumberComWrapper()
        {
            this.m_easyVoltageGroupIdReader = new EasyVoltageGroupId();
        }

		public static EasyVoltageGroupNumberComWrapper Instance
		{
			// Created on first access. The public constructor still allows separate instances,
			// each running its own probe.
			get { return m_instance ?? (m_instance = new EasyVoltageGroupNumberComWrapper()); }
		}
		#endregion

        #region Public properties...

        public bool IsSupported
        {
            get
            {
                // The null guard returns false here, and GroupNumber returns 0 the same way.
                if(this.m_easyVoltageGroupIdReader == null)
				{
					return false;
				}
                return this.m_easyVoltageGroupIdReader.Supported;
            }
        }

        public uint GroupNumber
        {
            get
            {
                if(this.m_easyVoltageGroupIdReader == null)
				{
					return 0;
				}
                return this.m_easyVoltageGroupIdReader.GroupNumber;
            }
        }
        #endregion
    }

    #endregion
}
