/*
 * Builds the fixed table of SMBus power registers for X299-class Intel boards, adjusted by the
 * detected processor code name. Read only validates and clears the caller's list.
 * RetrievePowerRegisterObject then reads the code name again and appends one PowerRegister per
 * setting, each with its slave address, chip model, value range, formula type and the byte
 * addresses read and written for it. Code-name checks decide which entries exist and which titles
 * they carry; all other values are fixed.
 */
using System.Collections.Generic;
using Norrano.ComputerSystemHardware.PCI.BusProtocol.SystemManagementBus;
using Norrano.VeldeNo.PowerManagement.PowerRegisterFomular;
using Norrano.Processor;
using Norrano.Processor.Intel;

namespace Norrano.VeldeNo.PowerManagement.Voltage.Intel.BasinFalls
{
    internal class IntelX299SeriesPowerRegisterPlacementManagement : IntelBasePowerRegisterPlacementManagement
    {
        /// <summary>
        /// Slave addresses of the IR35201 and IR35204 regulators; several entries share one slave
        /// and differ only by byte address or mask.
        /// </summary>
        private const uint SLAVE_ADDRESS_VCORE = 0x74;
        private const uint SLAVE_ADDRESS_VCCSA = 0x76;
        private const uint SLAVE_ADDRESS_VCCIO = 0x78;
        private const uint SLAVE_ADDRESS_CHANNEL_AB_VDDQ_PLUS_VPP25 = 0x7A;
        private const uint SLAVE_ADDRESS_CHANNEL_CD_VDDQ_PLUS_VPP25 = 0x7E;

        /// <summary>
        /// Slave shared by the NCT3933 entries 85, 21 and 12, which sit at bytes 0x01, 0x02 and
        /// 0x03.
        /// </summary>
        private const uint SLAVE_ADDRESS_DRAM = 0x2A;

        /// <summary>
        /// Slave shared by the NCT3933 entries 0x73, 0x74 and 0x75.
        /// </summary>
        private const uint SLAVE_ADDRESS_VCC = 0x20;

        /// <summary>
        /// Returns false only for a null list; otherwise it empties the list and returns the result
        /// of RetrievePowerRegisterObject.
        /// </summary>
        public override bool Read(ref List<PowerRegister> pCurrentPowerRegisters)
        {
            bool bRet = false;

            if (pCurrentPowerRegisters == null)
            {
                return bRet;
            }

            if (pCurrentPowerRegisters.Count > 0)
            {
                pCurrentPowerRegisters.Clear();
            }

            bRet = RetrievePowerRegisterObject(ref pCurrentPowerRegisters);
            if (!bRet)
            {
                return bRet;
            }

            return bRet;
        }

        /// <summary>
        /// Entries are appended in a fixed order. For Skylake it is 0x0005, 9, 98, 84, 24, 89, 25,
        /// 85, 21, 12, 0x73, 0x74, 0x75; for KabyLake it is 0x0005, 6, 9, 98, 89, 25, 21, 12, 0x73,
        /// 0x74, 0x75. In both orders every IR35201 and IR35204 entry comes before the first
        /// NCT3933 entry. Any other code name still gets every entry not guarded by a Skylake or
        /// KabyLake check, starting at 9.
        /// </summary>
        private bool RetrievePowerRegisterObject(ref List<PowerRegister> pCurrentPowerRegisters)
        {
            bool bRet = false;

            ProcessorVendors vPUVendor = 0;
            uint vPUFamsMod = 0;
            IntelCodeNames vPUCodeName = IntelCodeNames.Skylake;

            // Variable suffixes are decimal ids: ApplicationId_0098 holds 98, while
            // ApplicationId_0115, ApplicationId_0116 and ApplicationId_0117 hold 0x73, 0x74 and
            // 0x75, which are 115, 116 and 117.
            PowerRegister ApplicationId_0005 = null;
            PowerRegister ApplicationId_0006 = null;
            PowerRegister ApplicationId_0009 = null;
            PowerRegister ApplicationId_0098 = null;

            PowerRegister ApplicationId_0084 = null;
            PowerRegister ApplicationId_0024 = null;
            PowerRegister ApplicationId_0089 = null;

            PowerRegister ApplicationId_0085 = null;
            PowerRegister ApplicationId_0021 = null;
            PowerRegister ApplicationId_0012 = null;
            PowerRegister ApplicationId_0115 = null;
            PowerRegister ApplicationId_0116 = null;
            PowerRegister ApplicationId_0117 = null;

            if (pCurrentPowerRegisters == null)
            {
                return bRet;
            }

            if (pCurrentPowerRegisters.Count > 0)
            {
                pCurrentPowerRegisters.Clear();
            }

            ProcessorInterpretor.GetProcessorManufacturerByPreparation(out vPUVendor, out vPUFamsMod);
            IntelCPUParser.ToCodeName(vPUFamsMod, out vPUCodeName);
            IntelCodeNames codeName = vPUCodeName;
            // Skylake and KabyLake give entry 0x0005 different titles and ranges at the same slave
            // and addresses: 1.2 to 2.7 in 0.01 steps (150 steps) for Skylake, and 0.5 to 1.8 in
            // 0.005 steps (260 steps) for KabyLake. Any other code name adds no 0x0005 entry.
            switch (codeName)
            {
                case IntelCodeNames.Skylake:
                    {
                        ApplicationId_0005 = new PowerRegister()
                        {
                            ApplicationId = 0x0005,
                            SlaveAddress = SLAVE_ADDRESS_VCORE,
                            ChipModel = PowerRegisterModels.IR35201,
                            Title = "CPU VRIN External Override",
                            IsReadOnly = false,
                            DefaultValue = 1.8,
                            MinimumValue = 1.2,
                            MaximumValue = 2.7,
                            StepValue = 0.01,
                            FormulaType = PowerRegisterFormulaTypes.LeftShift1bitFirstArrayAndAddTogether,
                        };
                        break;
                    }
                case IntelCodeNames.KabyLake:
                    {
                        ApplicationId_0005 = new PowerRegister()
                        {
                            ApplicationId = 0x0005,
                            SlaveAddress = SLAVE_ADDRESS_VCORE,
                            ChipModel = PowerRegisterModels.IR35201,
                            Title = "CPU Vcore",
                            IsReadOnly = false,
                            DefaultValue = 1.2,
                            MinimumValue = 0.5,
                            MaximumValue = 1.8,
                            StepValue = 0.005,
                            FormulaType = PowerRegisterFormulaTypes.LeftShift1bitFirstArrayAndAddTogether,
                        };
                        break;
                    }
            }

            // Both 0x0005 variants use byte 0xE3 with mask 0xFF and byte 0xE5 with mask 0x80, in
            // that order; the same two-address layout recurs for 9, 98, 84 and 89 on their own
            // slaves.
            if (ApplicationId_0005 != null)
            {
                ApplicationId_0005.SettingAddress.Add(new PowerRegisterAddressDescription
                {
                    Address = 0xE3,
                    ValueMask = 0xFF
                });
                ApplicationId_0005.SettingAddress.Add(new PowerRegisterAddressDescription
                {
                    Address = 0xE5,
                    ValueMask = 0x80
                });

                pCurrentPowerRegisters.Add(ApplicationId_0005);
            }

            // DVID entry 6 exists only on KabyLake. It shares the Vcore slave 0x74 but uses the
            // single byte 0xE1 and a TwoComplementForDecrementPowerValue table whose BaseValue
            // (0.0) differs from its DefaultValue (0.3).
            if (codeName == IntelCodeNames.KabyLake)
            {
                ApplicationId_0006 = new PowerRegister()
                {
                    ApplicationId = 0x0006,
                    SlaveAddress = SLAVE_ADDRESS_VCORE,
                    ChipModel = PowerRegisterModels.IR35201,
                    Title = "CPU DVID",
                    IsReadOnly = false,
                    IsDVIDExist = true,
                    DefaultValue = 0.3,
                    MinimumValue = 0.0,
                    MaximumValue = 0.7,
                    StepValue = 0.005,
                    FormulaType = PowerRegisterFormulaTypes.IndexNumericLookupTable,
                };

                ApplicationId_0006.IndexNumericLookupTable.BaseValue = 0.0;
                ApplicationId_0006.IndexNumericLookupTable.Type =
                    IndexNumericLookupTableTypes.TwoComplementForDecrementPowerValue;
                if (ApplicationId_0006 != null)
                {
                    ApplicationId_0006.SettingAddress.Add(new PowerRegisterAddressDescription
                    {
                        Address = 0xE1,
                        ValueMask = 0xFF
                    });

                    pCurrentPowerRegisters.Add(ApplicationId_0006);
                }
            }

            // System agent entry 9 is added for every code name, on slave 0x76.
            ApplicationId_0009 = new PowerRegister()
            {
                ApplicationId = 0x0009,
                SlaveAddress = SLAVE_ADDRESS_VCCSA,
                ChipModel = PowerRegisterModels.IR35204,
                Title = "CPU System Agent Voltage",
                IsReadOnly = false,
               DefaultValue = 1.05,
                MinimumValue = 0.80,
                MaximumValue = 1.3,
                StepValue = 0.005,
                FormulaType = PowerRegisterFormulaTypes.LeftShift1bitFirstArrayAndAddTogether,
            };

            ApplicationId_0009.SettingAddress.Add(new PowerRegisterAddressDescription
            {
                Address = 0xE3,
                ValueMask = 0xFF
            });
            ApplicationId_0009.SettingAddress.Add(new PowerRegisterAddressDescription
            {
                Address = 0xE5,
                ValueMask = 0x80
            });

            pCurrentPowerRegisters.Add(ApplicationId_0009);


            // VCCIO entry 98 on slave 0x78 is likewise added for every code name.
            ApplicationId_0098 = new PowerRegister()
            {
                ApplicationId = 98,
                SlaveAddress = SLAVE_ADDRESS_VCCIO,
                ChipModel = PowerRegisterModels.IR35204,
                Title = "CPU VCCIO",
                IsReadOnly = false,
                DefaultValue = 0.95,
                MinimumValue = 0.80,
                MaximumValue = 1.4,
                StepValue = 0.005,
                FormulaType = PowerRegisterFormulaTypes.LeftShift1bitFirstArrayAndAddTogether,
            };

            ApplicationId_0098.SettingAddress.Add(new PowerRegisterAddressDescription
            {
                Address = 0xE3,
                ValueMask = 0xFF
            });
            ApplicationId_0098.SettingAddress.Add(new PowerRegisterAddressDescription
            {
                Address = 0xE5,
                ValueMask = 0x80
            });

            pCurrentPowerRegisters.Add(ApplicationId_0098);


            // Channel A/B DRAM entries 84 and 24 exist only on Skylake and share slave 0x7A. Entry
            // 84 uses 0xE3 with mask 0x80 of 0xE5, and entry 24 uses 0xE4 with mask 0x40 of 0xE5,
            // so both settings share byte 0xE5 through different masks.
            if (codeName == IntelCodeNames.Skylake)
            {
                ApplicationId_0084 = new PowerRegister()
                {
                    ApplicationId = 84,
                    SlaveAddress = SLAVE_ADDRESS_CHANNEL_AB_VDDQ_PLUS_VPP25,
                    ChipModel = PowerRegisterModels.IR35204,
                    Title = "DRAM Voltage (CH A/B)",
                    IsReadOnly = false,
                    DefaultValue = 1.2,
                    MinimumValue = 1.0,
                    MaximumValue = 2.0,
                    StepValue = 0.005,
                    FormulaType = PowerRegisterFormulaTypes.LeftShift1bitFirstArrayAndAddTogether,
                };

                ApplicationId_0084.SettingAddress.Add(new PowerRegisterAddressDescription
                {
                    Address = 0xE3,
                    ValueMask = 0xFF
                });
                ApplicationId_0084.SettingAddress.Add(new PowerRegisterAddressDescription
                {
                    Address = 0xE5,
                    ValueMask = 0x80
                });

                pCurrentPowerRegisters.Add(ApplicationId_0084);


                ApplicationId_0024 = new PowerRegister()
                {
                    ApplicationId = 24,
                    SlaveAddress = SLAVE_ADDRESS_CHANNEL_AB_VDDQ_PLUS_VPP25,
                    ChipModel = PowerRegisterModels.IR35204,
                    Title = "DDRVPP CH(A/B) Voltage",
                    IsReadOnly = false,
                    DefaultValue = 2.5,
                    MinimumValue = 2.0,
                    MaximumValue = 3.0,
                    StepValue = 0.0125,
                    FormulaType = PowerRegisterFormulaTypes.LeftShift1bitFirstArrayAndAddTogether,
                };

                ApplicationId_0024.SettingAddress.Add(new PowerRegisterAddressDescription
                {
                    Address = 0xE4,
                    ValueMask = 0xFF
                });
                ApplicationId_0024.SettingAddress.Add(new PowerRegisterAddressDescription
                {
                    Address = 0xE5,
                    ValueMask = 0x40
                });

                pCurrentPowerRegisters.Add(ApplicationId_0024);
            }

            // Entry 89 on slave 0x7E is added for every code name. On Skylake its title is
            // switched to CH A/B, so on that platform entries 84 and 89 both carry the CH A/B
            // title while using slaves 0x7A and 0x7E.
            ApplicationId_0089 = new PowerRegister()
            {
                ApplicationId = 89,
                SlaveAddress = SLAVE_ADDRESS_CHANNEL_CD_VDDQ_PLUS_VPP25,
                ChipModel = PowerRegisterModels.IR35204,
                Title = "DRAM Voltage (CH C/D)",
                IsReadOnly = false,
                DefaultValue = 1.2,
                MinimumValue = 1.0,
                MaximumValue = 2.0,
                StepValue = 0.005,
                FormulaType = PowerRegisterFormulaTypes.LeftShift1bitFirstArrayAndAddTogether,
            };

            ApplicationId_0089.SettingAddress.Add(new PowerRegisterAddressDescription
            {
                Address = 0xE3,
                ValueMask = 0xFF
            });
            ApplicationId_0089.SettingAddress.Add(new PowerRegisterAddressDescription
            {
                Address = 0xE5,
                ValueMask = 0x80
            });

            if (codeName == IntelCodeNames.Skylake)
            {
                ApplicationId_0089.Title = "DRAM Voltage (CH A/B)";
            }

            pCurrentPowerRegisters.Add(ApplicationId_0089);


            // The ApplicationId_0089 variable is reused for entry 25; the entry 89 object is
            // already in the list, so reassigning the variable leaves it unchanged. Entry 25
            // mirrors entry 24 on slave 0x7E, with 0xE4 and mask 0x40 of 0xE5.
            ApplicationId_0089 = new PowerRegister()
            {
                ApplicationId = 25,
                SlaveAddress = SLAVE_ADDRESS_CHANNEL_CD_VDDQ_PLUS_VPP25,
                ChipModel = PowerRegisterModels.IR35204,
                Title = "DDRVPP CH(C/D) Voltage",
                IsReadOnly = false,
                DefaultValue = 2.5,
                MinimumValue = 2.0,
                MaximumValue = 3.0,
                StepValue = 0.0125,
                FormulaType = PowerRegisterFormulaTypes.LeftShift1bitFirstArrayAndAddTogether,
            };

            ApplicationId_0089.SettingAddress.Add(new PowerRegisterAddressDescription
            {
                Address = 0xE4,
                ValueMask = 0xFF
            });
            ApplicationId_0089.SettingAddress.Add(new PowerRegisterAddressDescription
            {
                Address = 0xE5,
                ValueMask = 0x40
            });

            if (codeName == IntelCodeNames.Skylake)
            {
                ApplicationId_0089.Title = "DDRVPP CH(A/B) Voltage";
            }

            pCurrentPowerRegisters.Add(ApplicationId_0089);


            // Termination entry 85 exists only on Skylake. Among the NCT3933 entries, 85 and 21
            // use RaiseBit7ForIncrementPowerValue while 12, 0x73, 0x74 and 0x75 use
            // RaiseBit7ForDecrementPowerValue; each uses a single byte address and a BaseValue
            // equal to its DefaultValue.
            if (codeName == IntelCodeNames.Skylake)
            {
                ApplicationId_0085 = new PowerRegister()
                {
                    ApplicationId = 85,
                    SlaveAddress = SLAVE_ADDRESS_DRAM,
                    ChipModel = PowerRegisterModels.NCT3933,
                    Title = "DRAM CH(A/B) Termination",
                    IsReadOnly = false,
                    DefaultValue = 0.6,
                    MinimumValue = 0.45,
                    MaximumValue = 1.0,
                    StepValue = 0.005,
                    FormulaType = PowerRegisterFormulaTypes.IndexNumericLookupTable,
                };
                ApplicationId_0085.IndexNumericLookupTable.BaseValue = 0.6;
                ApplicationId_0085.IndexNumericLookupTable.Type =
                    IndexNumericLookupTableTypes.RaiseBit7ForIncrementPowerValue;

                ApplicationId_0085.SettingAddress.Add(new PowerRegisterAddressDescription
                {
                    Address = 0x01,
                    ValueMask = 0xFF
                });

                pCurrentPowerRegisters.Add(ApplicationId_0085);
            }


            // Entry 21 is added for every code name at byte 0x02 of slave 0x2A, next to 85 at 0x01
            // and 12 at 0x03; on Skylake it is retitled to CH A/B in the same way as 89 and 25.
            ApplicationId_0021 = new PowerRegister()
            {
                ApplicationId = 21,
                SlaveAddress = SLAVE_ADDRESS_DRAM,
                ChipModel = PowerRegisterModels.NCT3933,
                Title = "DRAM CH(C/D) Termination",
                IsReadOnly = false,
                DefaultValue = 0.6,
                MinimumValue = 0.45,
                MaximumValue = 1.0,
                StepValue = 0.005,
                FormulaType = PowerRegisterFormulaTypes.IndexNumericLookupTable,
            };
            ApplicationId_0021.IndexNumericLookupTable.BaseValue = 0.6;
            ApplicationId_0021.IndexNumericLookupTable.Type =
                IndexNumericLookupTableTypes.RaiseBit7ForIncrementPowerValue;

            ApplicationId_0021.SettingAddress.Add(new PowerRegisterAddressDescription
            {
                Address = 0x02,
                ValueMask = 0xFF
            });

            if (codeName == IntelCodeNames.Skylake)
            {
                ApplicationId_0021.Title = "DRAM CH(A/B) Termination";
            }

            pCurrentPowerRegisters.Add(ApplicationId_0021);


            // PCH Core entry 12 spans 0.8 to 1.3 in 0.02 steps, which is 25 steps, and its table
            // counts from 1.0.
            ApplicationId_0012 = new PowerRegister()
            {
                ApplicationId = 12,
                SlaveAddress = SLAVE_ADDRESS_DRAM,
                ChipModel = PowerRegisterModels.NCT3933,
                Title = "PCH Core",
                IsReadOnly = false,
                DefaultValue = 1.0,
                MinimumValue = 0.8,
                MaximumValue = 1.3,
                StepValue = 0.02,
                FormulaType = PowerRegisterFormulaTypes.IndexNumericLookupTable,
            };
            ApplicationId_0012.IndexNumericLookupTable.BaseValue = 1.0;
            ApplicationId_0012.IndexNumericLookupTable.Type =
                IndexNumericLookupTableTypes.RaiseBit7ForDecrementPowerValue;

            ApplicationId_0012.SettingAddress.Add(new PowerRegisterAddressDescription
            {
                Address = 0x03,
                ValueMask = 0xFF
            });

            pCurrentPowerRegisters.Add(ApplicationId_0012);


            // Entries 0x73, 0x74 and 0x75 sit at bytes 0x01, 0x02 and 0x03 of slave 0x20, the same
            // byte addresses as 85, 21 and 12 on slave 0x2A, so only the slave address tells them
            // apart.
            ApplicationId_0115 = new PowerRegister()
            {
                ApplicationId = 0x0073,
                SlaveAddress = SLAVE_ADDRESS_VCC,
                ChipModel = PowerRegisterModels.NCT3933,
                Title = "VCC Substained",
                IsReadOnly = false,
                DefaultValue = 1.0,
                MinimumValue = 0.8,
                MaximumValue = 1.5,
                StepValue = 0.01,
                FormulaType = PowerRegisterFormulaTypes.IndexNumericLookupTable,
            };
            ApplicationId_0115.IndexNumericLookupTable.BaseValue = 1.0;
            ApplicationId_0115.IndexNumericLookupTable.Type =
                IndexNumericLookupTableTypes.RaiseBit7ForDecrementPowerValue;

            ApplicationId_0115.SettingAddress.Add(new PowerRegisterAddressDescription
            {
                Address = 0x01,
                ValueMask = 0xFF
            });

            pCurrentPowerRegisters.Add(ApplicationId_0115);


            ApplicationId_0116 = new PowerRegister()
            {
                ApplicationId = 0x0074,
                SlaveAddress = SLAVE_ADDRESS_VCC,
                ChipModel = PowerRegisterModels.NCT3933,
                Title = "VCCPLL",
                IsReadOnly = false,
                DefaultValue = 1.0,
                MinimumValue = 0.8,
                MaximumValue = 1.5,
                StepValue = 0.01,
                FormulaType = PowerRegisterFormulaTypes.IndexNumericLookupTable,
            };
            ApplicationId_0116.IndexNumericLookupTable.BaseValue = 1.0;
            ApplicationId_0116.IndexNumericLookupTable.Type =
                IndexNumericLookupTableTypes.RaiseBit7ForDecrementPowerValue;

            ApplicationId_0116.SettingAddress.Add(new PowerRegisterAddressDescription
            {
                Address = 0x02,
                ValueMask = 0xFF
            });

            pCurrentPowerRegisters.Add(ApplicationId_0116);


            // VCCPLL_OC has the widest NCT3933 range, 0.8 to 3.0 in 0.02 steps (110 steps), and
            // its table counts from 1.1.
            ApplicationId_0117 = new PowerRegister()
            {
                ApplicationId = 0x0075,
                SlaveAddress = SLAVE_ADDRESS_VCC,
                ChipModel = PowerRegisterModels.NCT3933,
                Title = "VCCPLL_OC",
                IsReadOnly = false,
                DefaultValue = 1.1,
                MinimumValue = 0.8,
                MaximumValue = 3.0,
                StepValue = 0.02,
                FormulaType = PowerRegisterFormulaTypes.IndexNumericLookupTable,
            };
            ApplicationId_0117.IndexNumericLookupTable.BaseValue = 1.1;
            ApplicationId_0117.IndexNumericLookupTable.Type =
                IndexNumericLookupTableTypes.RaiseBit7ForDecrementPowerValue;

            ApplicationId_0117.SettingAddress.Add(new PowerRegisterAddressDescription
            {
                Address = 0x03,
                ValueMask = 0xFF
            });

            pCurrentPowerRegisters.Add(ApplicationId_0117);


            // This line is reached for every code name once the null check passes, so an
            // unrecognised processor shows only as a shorter list, not as a false result.
            bRet = true;

            return bRet;
        }
    }
}
