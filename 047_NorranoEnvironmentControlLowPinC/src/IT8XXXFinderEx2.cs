/*
 * Extends IT8XXXFinderEx to read firmware and smart fan versions and to build fan, fan-stop and
 * OLED controller objects. Each public method takes the shared m_findLock, asks for special
 * address port entry 1, and reads that port's secondary environment controller configuration. It
 * then maps the configuration's chip number to a ChipModels value. The private FindIT8790H2RAM
 * overloads apply the same port, configuration and chip checks before constructing anything. They
 * pick an EC IO port class or an H2RAM class from the port type, and for IT57xx targets they pick
 * a V0100-style or V0200 class from the smart fan major version. Every failure leaves the output
 * null or the version at 0.0.
 */
namespace Norrano.EnvironmentControl.LowPinCount.ITE
{
    using System;

    using Norrano.EnvironmentControl.LowPinCount.ITE.IT87xxModel;
    using Norrano.EnvironmentControl.LowPinCount.ITE.IT87xxModel.H2RAM;
    using Norrano.EnvironmentControl.LowPinCount.ITE.IT87xxModel.H2RAM.Fan.CoordinateSystem;
    using Norrano.EnvironmentControl.LowPinCount.ITE.IT87xxModel.H2RAM.Screen;
    using Norrano.Processor;

    /// <summary>
    /// ITE デバイスを検索し、特定のインターフェースインスタンスを構築するクラス！V2！です。
    /// </summary>
    public class IT8XXXFinderEx2 : IT8XXXFinderEx
    {
        /// <summary>
        /// 初期化。
        /// </summary>
        public IT8XXXFinderEx2()
            : base()
        {

        }

        #region ファームウェアバージョンの取得

        /// <summary>
        /// ファームウェアバージョンを取得します。
        /// </summary>
        /// <param name="majorVersion">メイン バージョンです。</param>
        /// <param name="minorVersion">サブ バージョンです。</param>
        public override void GetFirmwareVersion(out int majorVersion,out int minorVersion)
        {
            // Only the IT8795E branch below creates this reader; other chips go to the base class.
            ITH2RamBinFirmwareVersion87952 tempComparator = null;
            var chipModel = ChipModels.Unknown;
            IT8XXXConfiguration tempConfiguration = null;
            SpecialAddressPort targetAddressPort = null;

            // Zeroed before the lock, so each early return below reports version 0.0.
            majorVersion = 0;
            minorVersion = 0;

            // Serializes access to the special address port with the other Find and version
            // methods, since each of them probes the same hardware registers.
            lock (this.m_findLock)
            {
                // Entry 1 is the port the whole class works through. A null result means no such
                // port, and the method returns 0.0.
                this.RetrieveSpecialAddressPort(1,out targetAddressPort);

                if (null == targetAddressPort)
                {
                    return;
                }

                // A failed read and a null configuration are both treated as "no device", leaving
                // 0.0.
                if (false == this.RetrieveConfigurationRegistrer4SecondaryEnvironmentController(targetAddressPort,out tempConfiguration))
                {
                    return;
                }

                if (null == tempConfiguration)
                {
                    return;
                }

                chipModel = IT8XXXDecodeRange.AlternateConfiguration(tempConfiguration.Global.ChipNumber);

                // Unmapped chip numbers are rejected unless they are 0 or 0xFFFF. For example, an
                // unmapped 0x1234 returns here with 0.0. An unmapped 0xFFFF goes on with chipModel
                // still Unknown, and so falls to the base implementation below.
                if ((ChipModels.Unknown == chipModel) && (0 != tempConfiguration.Global.ChipNumber) && 0xffff != tempConfiguration.Global.ChipNumber)
                {
                    return;
                }

                if (ChipModels.IT8795E == chipModel)
                {
                    // The firmware version for IT8795E is read through the H2RAM base address and
                    // the chip's Version byte from the global configuration.
                    tempComparator = new ITH2RamBinFirmwareVersion87952(chipModel,tempConfiguration.SMFI.H2RamBaseAddress,tempConfiguration.Global.Version);
                    majorVersion = tempComparator.FirmwareVersion.Main;
                    minorVersion = tempComparator.FirmwareVersion.Sub;
                }
                else
                {
                    // Every model other than IT8795E, including an accepted Unknown, defers to the
                    // base class while this lock is still held.
                    base.GetFirmwareVersion(out majorVersion,out minorVersion);
                }
            }
        }

        #endregion ファームウェアバージョンの取得

        #region スマート ファンのバージョンの取得

        /// <summary>
        /// スマート ファンのバージョンを取得します。
        /// </summary>
        /// <param name="majorVersion">メイン バージョンです。</param>
        /// <param name="minorVersion">サブ バージョンです。</param>
        public override void GetSmartFanVersion(out int majorVersion,out int minorVersion)
        {
            var chipModel = ChipModels.Unknown;
            IT8XXXConfiguration tempConfiguration = null;
            SpecialAddressPort targetAddressPort = null;

            // Zeroed first, so every early return, and any model that none of the readers below
            // handle, reports 0.0.
            majorVersion = 0;
            minorVersion = 0;

            lock (this.m_findLock)
            {
                this.RetrieveSpecialAddressPort(1,out targetAddressPort);

                if (false == this.RetrieveConfigurationRegistrer4SecondaryEnvironmentController(targetAddressPort,out tempConfiguration))
                {
                    return;
                }

                if (null == tempConfiguration)
                {
                    return;
                }

                // Same chip check as GetFirmwareVersion: unmapped numbers other than 0 and 0xFFFF
                // end the method with 0.0.
                chipModel = IT8XXXDecodeRange.AlternateConfiguration(tempConfiguration.Global.ChipNumber);

                if ((ChipModels.Unknown == chipModel) && (0 != tempConfiguration.Global.ChipNumber) && 0xffff != tempConfiguration.Global.ChipNumber)
                {
                    return;
                }

                // IT8795E takes priority over the port type. For other chips the port type comes
                // straight from IT879xInfoParser.ToPortType here, not from the vendor-dependent
                // ToPortTypeByCPUVendor that the FindIT8790H2RAM helpers use.
                if (ChipModels.IT8795E == chipModel)
                {
                    this.RetrieveSmartFanVersion4IT8795E(chipModel,tempConfiguration,out majorVersion,out minorVersion);
                }
                else if (IT879xInfoParser.ToPortType(tempConfiguration) == LPCCommunicationPortTypes.IOFDC0)
                {
                    // The EC IO port reader only fills in a version for IT5701, IT5711 and
                    // IT8791E, and only when the SMFI block is not active. Any other model reaches
                    // here and comes back 0.0.
                    this.RetrieveSmartFanVersion4EcIoPort(chipModel,tempConfiguration,out majorVersion,out minorVersion);
                }
                else
                {
                    base.GetSmartFanVersion(out majorVersion,out minorVersion);
                }
            }
        }

        #endregion スマート ファンのバージョンの取得

        #region 環境コントローラーの抽出

        /// <summary>
        /// IT879x デバイスから防音性で冷却する為のアルゴリズムのインスタンスを抽出します。
        /// </summary>
        /// <param name="pEnvironmentController">防音性で冷却する為のアルゴリズムのインスタンスです。</param>
        /// <param name="majorVersion">メジャー バージョンです。</param>
        /// <param name="minorVersion">マイナー バージョンです。</param>
        /// <returns>見つかった場合は true、見つからない場合は false です。</returns>
        public virtual bool Find(out ITH2RamSmartFanCoordinateSystemV0100 pEnvironmentController,out int majorVersion,out int minorVersion)
        {
            // Gated form of the V0100 lookup. The controller is only looked for when the reported
            // smart fan version is exactly 1.0. The version outputs are filled whether or not a
            // controller is found.
            var result = false;
            ITH2RamSmartFanCoordinateSystemV0100 tempController = null;

            pEnvironmentController = null;

            majorVersion = 0;
            minorVersion = 0;

            // GetSmartFanVersion takes m_findLock itself and releases it. The Find call below
            // takes it again, so the version check and the controller construction are two
            // separate probes.
            this.GetSmartFanVersion(out majorVersion,out minorVersion);

            // For example, version 1.0 goes on to the lookup, while 1.1 or 2.0 returns false with
            // the read version still in the outputs.
            if ((1 == majorVersion) && (0 == minorVersion))
            {
                result = this.Find(out tempController);

                if (result)
                {
                    pEnvironmentController = tempController;
                }
            }

            return result;
        }

        /// <summary>
        /// IT879x デバイスから防音性で冷却する為のアルゴリズムのインスタンスを抽出します。
        /// </summary>
        /// <param name="pEnvironmentController">防音性で冷却する為のアルゴリズムのインスタンスです。</param>
        /// <returns>見つかった場合は true、見つからない場合は false です。</returns>
        public virtual bool Find(out ITH2RamSmartFanCoordinateSystemV0100 pEnvironmentController)
        {
            // Ungated lookup of the V0100 smart fan controller. It returns true only when a
            // non-null instance was built.
            var result = false;
            SpecialAddressPort targetAddressPort = null;

            pEnvironmentController = null;

            lock (this.m_findLock)
            {
                this.RetrieveSpecialAddressPort(1,out targetAddressPort);

                if (null == targetAddressPort)
                {
                    return result;
                }

                // Any exception thrown while probing or constructing is swallowed. The output is
                // reset to null, so callers only ever see false rather than an exception.
                try
                {
                    this.FindIT8790H2RAM(targetAddressPort,out pEnvironmentController);
                    // The helper returns nothing, so success is judged only by whether it assigned
                    // an instance.
                    result = (null != pEnvironmentController);
                }
                catch
                {
                    pEnvironmentController = null;
                }
            }

            return result;
        }

        /// <summary>
        /// IT879x デバイスから防音性で冷却する為のアルゴリズムのインスタンスを抽出します。
        /// </summary>
        /// <param name="pITH2RamSmartFanAutoStopManager">防音性で冷却する為のアルゴリズムのインスタンスです。</param>
        /// <returns>見つかった場合は true、見つからない場合は false です。</returns>
        public virtual bool Find(out ITH2RamSmartFanCoordinateSystemFanStop pITH2RamSmartFanAutoStopManager)
        {
            // Fan-stop counterpart of the ungated lookup. It uses the same lock, port entry 1 and
            // exception handling, and dispatches to the FanStop helper overload.
            var result = false;
            SpecialAddressPort targetAddressPort = null;

            pITH2RamSmartFanAutoStopManager = null;

            lock (this.m_findLock)
            {
                this.RetrieveSpecialAddressPort(1,out targetAddressPort);

                if (null == targetAddressPort)
                {
                    return result;
                }

                try
                {
                    this.FindIT8790H2RAM(targetAddressPort,out pITH2RamSmartFanAutoStopManager);
                    result = (null != pITH2RamSmartFanAutoStopManager);
                }
                catch
                {
                    pITH2RamSmartFanAutoStopManager = null;
                }
            }

            return result;
        }

        /// <summary>
        /// IT879x デバイスから防音性で冷却する為のアルゴリズムのインスタンスを抽出します。
        /// </summary>
        /// <param name="pITH2RamSmartFanAutoStopManager">防音性で冷却する為のアルゴリズムのインスタンスです。</param>
        /// <returns>見つかった場合は true、見つからない場合は false です。</returns>
        public virtual bool Find(out ITH2RamSmartFanCoordinateSystemIT57xxFanStop pITH2RamSmartFanAutoStopManager)
        {
            // IT57xx fan-stop lookup. The helper chooses the concrete class from the smart fan
            // major version, so false also covers major versions other than 1 and 2.
            var result = false;
            SpecialAddressPort targetAddressPort = null;

            pITH2RamSmartFanAutoStopManager = null;

            lock (this.m_findLock)
            {
                this.RetrieveSpecialAddressPort(1,out targetAddressPort);

                if (null == targetAddressPort)
                {
                    return result;
                }

                try
                {
                    this.FindIT8790H2RAM(targetAddressPort,out pITH2RamSmartFanAutoStopManager);
                    result = (null != pITH2RamSmartFanAutoStopManager);
                }
                catch
                {
                    pITH2RamSmartFanAutoStopManager = null;
                }
            }

            return result;
        }

        /// <summary>
        /// IT879x デバイスから防音性で冷却する為のアルゴリズムのインスタンスを抽出します。
        /// </summary>
        /// <param name="pEnvironmentController">防音性で冷却する為のアルゴリズムのインスタンスです。</param>
        /// <param name="majorVersion">メジャー バージョンです。</param>
        /// <param name="minorVersion">マイナー バージョンです。</param>
        /// <returns>見つかった場合は true、見つからない場合は false です。</returns>
        public virtual bool Find(out ITH2RamSmartFanCoordinateSystemIT57xxV0100 pEnvironmentController,out int majorVersion,out int minorVersion)
        {
            // Gated IT57xx lookup. This method's version gate uses GetSmartFanVersion, while the
            // helper reached through Find reads the version again by the IT5701 path and picks the
            // class from its own result.
            var result = false;
            ITH2RamSmartFanCoordinateSystemIT57xxV0100 tempController = null;

            pEnvironmentController = null;

            majorVersion = 0;
            minorVersion = 0;

            this.GetSmartFanVersion(out majorVersion,out minorVersion);

            // Only an exact 1.0 from GetSmartFanVersion lets the lookup run. Any other value
            // returns false with that version in the outputs.
            if ((1 == majorVersion) && (0 == minorVersion))
            {
                result = this.Find(out tempController);

                if (result)
                {
                    pEnvironmentController = tempController;
                }
            }

            return result;
        }

        /// <summary>
        /// IT879x デバイスから防音性で冷却する為のアルゴリズムのインスタンスを抽出します。
        /// </summary>
        /// <param name="pEnvironmentController">防音性で冷却する為のアルゴリズムのインスタンスです。</param>
        /// <returns>見つかった場合は true、見つからない場合は false です。</returns>
        public virtual bool Find(out ITH2RamSmartFanCoordinateSystemIT57xxV0100 pEnvironmentController)
        {
            // Ungated IT57xx lookup. Depending on the helper's version read it can yield the V0100
            // class, the V0200 class or nothing.
            var result = false;
            SpecialAddressPort targetAddressPort = null;

            pEnvironmentController = null;

            lock (this.m_findLock)
            {
                this.RetrieveSpecialAddressPort(1,out targetAddressPort);

                if (null == targetAddressPort)
                {
                    return result;
                }

                try
                {
                    this.FindIT8790H2RAM(targetAddressPort,out pEnvironmentController);
                    result = (null != pEnvironmentController);
                }
                catch
                {
                    pEnvironmentController = null;
                }
            }

            return result;
        }

        #endregion 環境コントローラーの抽出

        #region OLED コントローラーの抽出

        /// <summary>
        /// OLED デバイスを制御する為のインスタンスを抽出します。
        /// </summary>
        /// <param name="pOLEDController">OLED を制御する為のインスタンスです。</param>
        /// <returns>見つかった場合は true、見つからない場合は false です。</returns>
        public virtual bool Find(out ITH2RamOLedIT57xxV0100 pOLEDController)
        {
            // OLED lookup for the V0100 layout. It uses the same lock, port entry 1 and catch-all
            // handling as the fan lookups.
            var result = false;
            SpecialAddressPort targetAddressPort = null;

            pOLEDController = null;

            lock (this.m_findLock)
            {
                this.RetrieveSpecialAddressPort(1,out targetAddressPort);

                if (null == targetAddressPort)
                {
                    return result;
                }

                try
                {
                    this.FindIT8790H2RAM(targetAddressPort,out pOLEDController);
                    result = (null != pOLEDController);
                }
                catch
                {
                    pOLEDController = null;
                }
            }

            return result;
        }

        /// <summary>
        /// OLED デバイスを制御する為のインスタンスを抽出します。
        /// </summary>
        /// <param name="pOLEDController">OLED を制御する為のインスタンスです。</param>
        /// <returns>見つかった場合は true、見つからない場合は false です。</returns>
        public virtual bool Find(out ITH2RamOLedIT57xxV0200 pOLEDController)
        {
            // OLED lookup for the V0200 layout. Apart from the output type it is identical to the
            // V0100 lookup.
            var result = false;
            SpecialAddressPort targetAddressPort = null;

            pOLEDController = null;

            lock (this.m_findLock)
            {
                this.RetrieveSpecialAddressPort(1,out targetAddressPort);

                if (null == targetAddressPort)
                {
                    return result;
                }

                try
                {
                    this.FindIT8790H2RAM(targetAddressPort,out pOLEDController);
                    result = (null != pOLEDController);
                }
                catch
                {
                    pOLEDController = null;
                }
            }

            return result;
        }

        #endregion OLED コントローラーの抽出

        #region サブ一式

        /// <summary>
        /// IT8790H2RAM デバイスから防音性で冷却する為のアルゴリズムのインスタンスを抽出します。
        /// </summary>
        /// <param name="targetAddressPort">対象アドレス ポートです。</param>
        /// <param name="pEnvironmentController">防音性で冷却する為のアルゴリズムのインスタンスです。</param>
        private void FindIT8790H2RAM(SpecialAddressPort targetAddressPort,out ITH2RamSmartFanCoordinateSystemV0100 pEnvironmentController)
        {
            // Builds the V0100 smart fan controller after the port, configuration and chip checks.
            // The caller must hold m_findLock and must pass a non-null port, because the port's
            // fields are read without a null check.
            var chipModel = ChipModels.Unknown;
            IT8XXXConfiguration tempConfiguration = null;

            pEnvironmentController = null;

            // Only the pair with address port 78 and data port 79 is accepted. Any other pair
            // leaves the output null.
            if ((78 != targetAddressPort.AddressPort) ||
                (79 != targetAddressPort.DataPort))
            {
                return;
            }

            if (false == this.RetrieveConfigurationRegistrer4SecondaryEnvironmentController(targetAddressPort,out tempConfiguration))
            {
                return;
            }

            if (null == tempConfiguration)
            {
                return;
            }

            chipModel = IT8XXXDecodeRange.AlternateConfiguration(tempConfiguration.Global.ChipNumber);

            // Same chip rule as the public methods: an unmapped number other than 0 and 0xFFFF
            // stops here with a null output.
            if ((ChipModels.Unknown == chipModel) && (0 != tempConfiguration.Global.ChipNumber) && 0xffff != tempConfiguration.Global.ChipNumber)
            {
                return;
            }

            // The port type depends on the CPU vendor, so this branch can only be taken on Intel.
            // The EC IO port class is stored in the H2RAM-typed output, which means callers see it
            // through the H2RAM type.
            if (LPCCommunicationPortTypes.IOFDC0 == this.ToPortTypeByCPUVendor(tempConfiguration))
            {
                pEnvironmentController = new ITEcIoPortSmartFanCoordinateSystemV0100
                    (
                        chipModel,
                        tempConfiguration.EnvironmentControler.BaseAddress,
                        tempConfiguration.SMFI.H2RamBaseAddress,
                        tempConfiguration.Global.Version
                    );
            }
            else
            {
                // All other port types, and every non-Intel CPU, get the H2RAM implementation
                // built from the same four configuration values.
                pEnvironmentController = new ITH2RamSmartFanCoordinateSystemV0100
                    (
                        chipModel,
                        tempConfiguration.EnvironmentControler.BaseAddress,
                        tempConfiguration.SMFI.H2RamBaseAddress,
                        tempConfiguration.Global.Version
                    );
            }
        }

        /// <summary>
        /// IT8790H2RAM デバイスから防音性で冷却する為のアルゴリズムのインスタンスを抽出します。
        /// </summary>
        /// <param name="targetAddressPort">対象アドレス ポートです。</param>
        /// <param name="pEnvironmentController">防音性で冷却する為のアルゴリズムのインスタンスです。</param>
        private void FindIT8790H2RAM(SpecialAddressPort targetAddressPort,out ITH2RamSmartFanCoordinateSystemFanStop pEnvironmentController)
        {
            // Fan-stop variant of the V0100 helper. Its address and data port checks are written
            // as two separate returns but accept the same 78/79 pair.
            var chipModel = ChipModels.Unknown;
            IT8XXXConfiguration tempConfiguration = null;

            pEnvironmentController = null;

            if (targetAddressPort.AddressPort != 78)
            {
                return;
            }

            if (targetAddressPort.DataPort != 79)
            {
                return;
            }

            if (false == this.RetrieveConfigurationRegistrer4SecondaryEnvironmentController(targetAddressPort,out tempConfiguration))
            {
                return;
            }

            if (null == tempConfiguration)
            {
                return;
            }

            chipModel = IT8XXXDecodeRange.AlternateConfiguration(tempConfiguration.Global.ChipNumber);

            if ((ChipModels.Unknown == chipModel) && (0 != tempConfiguration.Global.ChipNumber) && 0xffff != tempConfiguration.Global.ChipNumber)
            {
                return;
            }

            // The output type is the H2RAM fan-stop class, so the EC IO variant built in the first
            // branch is stored through that type.
            if (LPCCommunicationPortTypes.IOFDC0 == this.ToPortTypeByCPUVendor(tempConfiguration))
            {
                pEnvironmentController = new ITEcIoPortSmartFanCoordinateSystemFanStop
                    (
                        chipModel,
                        tempConfiguration.EnvironmentControler.BaseAddress,
                        tempConfiguration.SMFI.H2RamBaseAddress,
                        tempConfiguration.Global.Version
                    );
            }
            else
            {
                pEnvironmentController = new ITH2RamSmartFanCoordinateSystemFanStop
                    (
                        chipModel,
                        tempConfiguration.EnvironmentControler.BaseAddress,
                        tempConfiguration.SMFI.H2RamBaseAddress,
                        tempConfiguration.Global.Version
                    );
            }
        }

        /// <summary>
        /// IT8790H2RAM デバイスから防音性で冷却する為のアルゴリズムのインスタンスを抽出します。
        /// </summary>
        /// <param name="targetAddressPort">対象アドレス ポートです。</param>
        /// <param name="pEnvironmentController">防音性で冷却する為のアルゴリズムのインスタンスです。</param>
        private void FindIT8790H2RAM(SpecialAddressPort targetAddressPort,out ITH2RamSmartFanCoordinateSystemIT57xxFanStop pEnvironmentController)
        {
            var chipModel = ChipModels.Unknown;
            IT8XXXConfiguration tempConfiguration = null;
            // The version below is always read as if the chip were an IT5701, whatever chipModel
            // was decoded. The decoded chipModel is still the one passed to the constructed
            // controller.
            var tempIT5701Model = ChipModels.IT5701;
            var majorVersion = 0;
            var minorVersion = 0;

            pEnvironmentController = null;

            if ((78 != targetAddressPort.AddressPort) ||
                (79 != targetAddressPort.DataPort))
            {
                return;
            }

            if (false == this.RetrieveConfigurationRegistrer4SecondaryEnvironmentController(targetAddressPort,out tempConfiguration))
            {
                return;
            }

            if (null == tempConfiguration)
            {
                return;
            }

            chipModel = IT8XXXDecodeRange.AlternateConfiguration(tempConfiguration.Global.ChipNumber);

            if ((ChipModels.Unknown == chipModel) && (0 != tempConfiguration.Global.ChipNumber) && 0xffff != tempConfiguration.Global.ChipNumber)
            {
                return;
            }

            if (LPCCommunicationPortTypes.IOFDC0 == this.ToPortTypeByCPUVendor(tempConfiguration))
            {
                // When SMFI is active, this read leaves 0.0, which falls to the default case, so
                // no controller is built.
                this.RetrieveSmartFanVersion4EcIoPort(tempIT5701Model,tempConfiguration,out majorVersion,out minorVersion);

                // Major version 1 selects the original IT57xx fan-stop class and 2 selects the
                // V0200 class. Any other value, including 0 from a failed read, leaves the output
                // null. The minor version is read but takes no part in the choice.
                switch (majorVersion)
                {
                    case 0x0001:
                        pEnvironmentController = new ITEcIoPortSmartFanCoordinateSystemIT57xxFanStop
                            (
                                chipModel,
                                tempConfiguration.EnvironmentControler.BaseAddress,
                                tempConfiguration.SMFI.H2RamBaseAddress,
                                tempConfiguration.Global.Version
                            );
                        break;
                    case 0x0002:
                        pEnvironmentController = new ITEcIoPortSmartFanCoordinateSystemIT57xxV0200FanStop
                            (
                                chipModel,
                                tempConfiguration.EnvironmentControler.BaseAddress,
                                tempConfiguration.SMFI.H2RamBaseAddress,
                                tempConfiguration.Global.Version
                            );
                        break;
                    default:
                        break;
                }
            }
            else
            {
                // With IT5701 as the target model, the five-argument reader uses the IT57xx
                // version class, constructed with the decoded chipModel as its handle model.
                this.RetrieveSmartFanVersion4IT8795E(chipModel,tempIT5701Model,tempConfiguration,out majorVersion,out minorVersion);

                // Same version mapping as the EC IO branch, but with the H2RAM classes.
                switch (majorVersion)
                {
                    case 0x0001:
                        pEnvironmentController = new ITH2RamSmartFanCoordinateSystemIT57xxFanStop
                            (
                                chipModel,
                                tempConfiguration.EnvironmentControler.BaseAddress,
                                tempConfiguration.SMFI.H2RamBaseAddress,
                                tempConfiguration.Global.Version
                            );
                        break;
                    case 0x0002:
                        pEnvironmentController = new ITH2RamSmartFanCoordinateSystemIT57xxV0200FanStop
                            (
                                chipModel,
                                tempConfiguration.EnvironmentControler.BaseAddress,
                                tempConfiguration.SMFI.H2RamBaseAddress,
                                tempConfiguration.Global.Version
                            );
                        break;
                    default:
                        break;
                }
            }
        }

        /// <summary>
        /// IT8790H2RAM デバイスから防音性で冷却する為のアルゴリズムのインスタンスを抽出します。
        /// </summary>
        /// <param name="targetAddressPort">対象アドレス ポートです。</param>
        /// <param name="pEnvironmentController">防音性で冷却する為のアルゴリズムのインスタンスです。</param>
        private void FindIT8790H2RAM(SpecialAddressPort targetAddressPort,out ITH2RamSmartFanCoordinateSystemIT57xxV0100 pEnvironmentController)
        {
            // Same structure as the IT57xx fan-stop helper, but building the IT57xx V0100 or V0200
            // coordinate-system controllers. The version read again assumes an IT5701.
            var chipModel = ChipModels.Unknown;
            IT8XXXConfiguration tempConfiguration = null;
            var tempIT5701Model = ChipModels.IT5701;
            var majorVersion = 0;
            var minorVersion = 0;

            pEnvironmentController = null;

            if ((78 != targetAddressPort.AddressPort) ||
                (79 != targetAddressPort.DataPort))
            {
                return;
            }

            if (false == this.RetrieveConfigurationRegistrer4SecondaryEnvironmentController(targetAddressPort,out tempConfiguration))
            {
                return;
            }

            if (null == tempConfiguration)
            {
                return;
            }

            chipModel = IT8XXXDecodeRange.AlternateConfiguration(tempConfiguration.Global.ChipNumber);

            if ((ChipModels.Unknown == chipModel) && (0 != tempConfiguration.Global.ChipNumber) && 0xffff != tempConfiguration.Global.ChipNumber)
            {
                return;
            }

            // On Intel with an IOFDC0 port type, the EC IO classes are chosen. Every other case
            // goes to the H2RAM branch.
            if (LPCCommunicationPortTypes.IOFDC0 == this.ToPortTypeByCPUVendor(tempConfiguration))
            {
                this.RetrieveSmartFanVersion4EcIoPort(tempIT5701Model,tempConfiguration,out majorVersion,out minorVersion);

                // For example, major 2 builds ITEcIoPortSmartFanCoordinateSystemIT57xxV0200. Major
                // 3 leaves the output null, so Find returns false.
                switch (majorVersion)
                {
                    case 0x0001:
                        pEnvironmentController = new ITEcIoPortSmartFanCoordinateSystemIT57xxV0100
                            (
                                chipModel,
                                tempConfiguration.EnvironmentControler.BaseAddress,
                                tempConfiguration.SMFI.H2RamBaseAddress,
                                tempConfiguration.Global.Version
                            );
                        break;
                    case 0x0002:
                        pEnvironmentController = new ITEcIoPortSmartFanCoordinateSystemIT57xxV0200
                            (
                                chipModel,
                                tempConfiguration.EnvironmentControler.BaseAddress,
                                tempConfiguration.SMFI.H2RamBaseAddress,
                                tempConfiguration.Global.Version
                            );
                        break;
                    default:
                        break;
                }
            }
            else
            {
                this.RetrieveSmartFanVersion4IT8795E(chipModel,tempIT5701Model,tempConfiguration,out majorVersion,out minorVersion);

                // H2RAM counterpart of the mapping above: 1 gives the V0100 class, 2 gives V0200,
                // and anything else gives null.
                switch (majorVersion)
                {
                    case 0x0001:
                        pEnvironmentController = new ITH2RamSmartFanCoordinateSystemIT57xxV0100
                            (
                                chipModel,
                                tempConfiguration.EnvironmentControler.BaseAddress,
                                tempConfiguration.SMFI.H2RamBaseAddress,
                                tempConfiguration.Global.Version
                            );
                        break;
                    case 0x0002:
                        pEnvironmentController = new ITH2RamSmartFanCoordinateSystemIT57xxV0200
                            (
                                chipModel,
                                tempConfiguration.EnvironmentControler.BaseAddress,
                                tempConfiguration.SMFI.H2RamBaseAddress,
                                tempConfiguration.Global.Version
                            );
                        break;
                    default:
                        break;
                }
            }
        }

        /// <summary>
        /// Shared OLED construction with the same port pair and chip checks as the fan helpers, but
        /// with no port-type branch, so the supplied H2RAM OLED constructor is always used. It
        /// returns false with a default (null) controller on any rejected check.
        /// </summary>
        private bool TryCreateOledController<T>(SpecialAddressPort targetAddressPort, Func<ChipModels, ushort, uint, byte, T> ctor, out T controller)
        {
            controller = default(T);

            if (targetAddressPort.AddressPort != 78 || targetAddressPort.DataPort != 79)
            {
                return false;
            }

            // The null check only runs when the read succeeded, because the or operator
            // short-circuits.
            if (!this.RetrieveConfigurationRegistrer4SecondaryEnvironmentController(targetAddressPort, out var tempConfig) || tempConfig == null)
            {
                return false;
            }

            var chipModel = IT8XXXDecodeRange.AlternateConfiguration(tempConfig.Global.ChipNumber);

            if (chipModel == ChipModels.Unknown && tempConfig.Global.ChipNumber != 0 && tempConfig.Global.ChipNumber != 0xFFFF)
            {
                return false;
            }

            // If the constructor delegate throws, the exception propagates to the public Find,
            // which catches it and reports false.
            controller = ctor(chipModel, tempConfig.EnvironmentControler.BaseAddress, tempConfig.SMFI.H2RamBaseAddress, tempConfig.Global.Version);
            return true;
        }


        /// <summary>
        /// IT8790H2RAM デバイスから OLED を制御する為のインスタンスを抽出します。
        /// </summary>
        /// <param name="targetAddressPort">対象アドレス ポートです。</param>
        /// <param name="pOLEDController">OLED を制御する為のインスタンスです。</param>
        private void FindIT8790H2RAM(SpecialAddressPort targetAddressPort, out ITH2RamOLedIT57xxV0100 pOLEDController)
        {
            // The bool result is discarded. The public Find decides success solely from whether
            // pOLEDController is non-null.
            TryCreateOledController<ITH2RamOLedIT57xxV0100>(
                targetAddressPort,
                (chip, baseAddr, h2ramAddr, ver) => new ITH2RamOLedIT57xxV0100(chip, baseAddr, h2ramAddr, ver),
                out pOLEDController);
        }

        /// <summary>
        /// IT8790H2RAM デバイスから OLED を制御する為のインスタンスを抽出します。
        /// </summary>
        /// <param name="targetAddressPort">対象アドレス ポートです。</param>
        /// <param name="pOLEDController">OLED を制御する為のインスタンスです。</param>
        private void FindIT8790H2RAM(SpecialAddressPort targetAddressPort, out ITH2RamOLedIT57xxV0200 pOLEDController)
        {
            // Same as the V0100 wrapper, with the V0200 OLED constructor.
            TryCreateOledController<ITH2RamOLedIT57xxV0200>(
                targetAddressPort,
                (chip, baseAddr, h2ramAddr, ver) => new ITH2RamOLedIT57xxV0200(chip, baseAddr, h2ramAddr, ver),
                out pOLEDController);
        }

        /// <summary>
        /// IT8XXXBank 経由で EC LDN デバイスからスマート ファンのバージョンを取得します。
        /// </summary>
        /// <param name="targetModel">目的の ITE IO チップの型です。</param>
        /// <param name="targetConfiguration">目的の ITE IO Complex の環境設定です。</param>
        /// <param name="pMajorVersion">メジャー バージョンを受け取る変数です。</param>
        /// <param name="pMminorVersion">マイナー バージョンを受け取る変数です。</param>
        private void RetrieveSmartFanVersion4IT8795E(ChipModels targetModel,IT8XXXConfiguration targetConfiguration,out int pMajorVersion,out int pMminorVersion)
        {
            // The same model is passed as both handle and target, so only IT5701, IT5711 and
            // IT8795E produce a version. Every other model yields 0.0.
            this.RetrieveSmartFanVersion4IT8795E(targetModel,targetModel,targetConfiguration,out pMajorVersion,out pMminorVersion);
        }

        /// <summary>
        /// IT8XXXBank 経由で EC LDN デバイスからスマート ファンのバージョンを取得します。
        /// </summary>
        /// <param name="handleModel">目的の ITE IO チップの型です。</param>
        /// <param name="targetModel">目的の ITE IO チップの型です。</param>
        /// <param name="targetConfiguration">目的の ITE IO Complex の環境設定です。</param>
        /// <param name="pMajorVersion">メジャー バージョンを受け取る変数です。</param>
        /// <param name="pMminorVersion">マイナー バージョンを受け取る変数です。</param>
        private void RetrieveSmartFanVersion4IT8795E(ChipModels handleModel,ChipModels targetModel,IT8XXXConfiguration targetConfiguration,out int pMajorVersion,out int pMminorVersion)
        {
            ITH2RamSmartFanCoordinateSystemVersion tempVersion = null;
            ITH2RamSmartFanCoordinateSystemIT57xxVersion tempIS8xxVersion = null;

            pMajorVersion = 0;
            pMminorVersion = 0;

            // The target model chooses which version reader is used. The handle model is only
            // passed on in the IT57xx case.
            switch (targetModel)
            {
                case ChipModels.IT5701:
                case ChipModels.IT5711:
                    // The IT57xx reader is built with handleModel. This lets the callers that fix
                    // the target to IT5701 still hand over the decoded chip model.
                    tempIS8xxVersion = new ITH2RamSmartFanCoordinateSystemIT57xxVersion(handleModel,targetConfiguration.EnvironmentControler.BaseAddress,targetConfiguration.SMFI.H2RamBaseAddress,targetConfiguration.Global.Version);
                    pMajorVersion = tempIS8xxVersion.ContentVersion.Major;
                    pMminorVersion = tempIS8xxVersion.ContentVersion.Minor;
                    break;
                case ChipModels.IT8795E:
                    // The IT8795E reader is built with targetModel. Here handleModel plays no
                    // part.
                    tempVersion = new ITH2RamSmartFanCoordinateSystemVersion(targetModel,targetConfiguration.EnvironmentControler.BaseAddress,targetConfiguration.SMFI.H2RamBaseAddress,targetConfiguration.Global.Version);
                    pMajorVersion = tempVersion.ContentVersion.Major;
                    pMminorVersion = tempVersion.ContentVersion.Minor;
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// EC IO エイリアス デバイスからスマート ファンのバージョンを取得します。
        /// </summary>
        /// <param name="targetModel">目的の ITE IO チップの型です。</param>
        /// <param name="targetConfiguration">目的の ITE IO Complex の環境設定です。</param>
        /// <param name="pMajorVersion">メジャー バージョンを受け取る変数です。</param>
        /// <param name="pMminorVersion">マイナー バージョンを受け取る変数です。</param>
        private void RetrieveSmartFanVersion4EcIoPort(ChipModels targetModel,IT8XXXConfiguration targetConfiguration,out int pMajorVersion,out int pMminorVersion)
        {
            pMajorVersion = 0;
            pMminorVersion = 0;

            // Versions are read through the EC IO port only while the SMFI block is inactive.
            // Otherwise both stay 0.
            if (!targetConfiguration.SMFI.Activate)
            {
                switch (targetModel)
                {
                    case ChipModels.IT5701:
                    case ChipModels.IT5711:
                        // IT5701 and IT5711 share the IT5701 parser call. IT8791E uses the general
                        // one, and any other model keeps 0.0.
                        ITEcIoPortInfoParser.GetFanVersionIT5701(out pMajorVersion, out pMminorVersion);
                        break;
                    case ChipModels.IT8791E:
                        ITEcIoPortInfoParser.GetFanVersion(out pMajorVersion, out pMminorVersion);
                        break;
                    default:
                        break;
                }
            }
        }

        /// <summary>
        /// 通信ポートの型を取得します。
        /// </summary>
        /// <param name="targetConfiguration">目的の IT8XXX Complex の環境設定です。</param>
        /// <returns>通信ポートの型です。</returns>
        private LPCCommunicationPortTypes ToPortTypeByCPUVendor(IT8XXXConfiguration targetConfiguration)
        {
            // Decides which communication path the helpers build for, based on the CPU vendor
            // reported by ProcessorInterpretor.
            var result = LPCCommunicationPortTypes.None;
            ProcessorVendors tempVendor = 0;
            uint tempCoreCount = 0;

            ProcessorInterpretor.GetManuature(out tempVendor, out tempCoreCount);

            switch (tempVendor)
            {
                case ProcessorVendors.Intel:
                    // Only on Intel is the port type taken from the configuration, and that can be
                    // IOFDC0.
                    result = IT879xInfoParser.ToPortType(targetConfiguration);
                    break;
                // AMD and any other vendor value fall through to H2Ram, so the EC IO port classes
                // are never chosen on them.
                case ProcessorVendors.AMD:
                default:
                    result = LPCCommunicationPortTypes.H2Ram;
                    break;
            }

            return result;
        }

        #endregion サブ一式
    }
}
