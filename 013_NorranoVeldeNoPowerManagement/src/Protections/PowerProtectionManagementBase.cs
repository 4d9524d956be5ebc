/*
 * Turns a power register and its raw register values, given as bytes or 16-bit words, into one
 * lookup-table tuning entry for protection settings. Read and Write here only return false and do
 * nothing else, so subclasses override them to reach real hardware. The two
 * GenerateVoltageProtectionTuningConfigData overloads run the same steps. They get default and
 * current lookup indexes from PowerRegisterFormulaCalculator and take the data type from the
 * placement table by application id. They then build a TuningConfigData whose value range spans
 * the lookup indexes and whose SpecialString comes from the register's lookup items.
 */
using System.Collections.Generic;
using Norrano.VeldeNo.Common;
using Norrano.VeldeNo.PowerManagement.PowerRegisterFomular;
using System;

namespace Norrano.VeldeNo.PowerManagement.Protections
{
    public class PowerProtectionManagementBase : PowerRegulatorBase
    {
        /// <summary>
        /// Reads the specified current tuning config datas.
        /// </summary>
        /// <param name="pCurrentTuningConfigDatas">The p current tuning config datas.</param>
        /// <returns></returns>
        public override bool Read(ref List<TuningConfigData> pCurrentTuningConfigDatas)
        {
            // Returns false without touching the list; a subclass must override this to read
            // anything.
            return false;
        }

        /// <summary>
        /// Writes the specified new save tuning config datas.
        /// </summary>
        /// <param name="newSaveTuningConfigDatas">The new save tuning config datas.</param>
        /// <returns></returns>
        public override bool Write(List<SaveTunningConfigData> newSaveTuningConfigDatas)
        {
            // Returns false without writing; a subclass must override this to write anything.
            return false;
        }

        /// <summary>
        /// Byte overload; the ushort overload below repeats every step, so a change here must be
        /// mirrored there.
        /// </summary>
        protected virtual bool GenerateVoltageProtectionTuningConfigData(PowerRegister sourcePowerRegister, List<byte> sourceRegisterValues, out TuningConfigData destinationConfigData)
        {
            bool blnRet = false;
            bool blnIsEditable = false;
            int intCurrentIndex = 0;
            int intDefaultIndex = 0;
            int intCount = 0;
            int intLookupitemCount = 0;
            int intMaxIndex = 0;
            TuningValueRange tuningValueRange = null;
            string strSpecialString = string.Empty;
            TuningConfigDataType tuningConfigDataType = TuningConfigDataType.None; ;

            // Assigned first so the out value is defined even if an exception is thrown before the
            // entry is built.
            destinationConfigData = null;

            try
            {
                intCount = sourceRegisterValues.Count;
                // An empty value list skips index calculation, leaving both indexes 0 and blnRet
                // false, so the entry is built but not editable.
                if (intCount > 0)
                {
                    if (sourceRegisterValues.Count == 1)
                    {
                        // One value goes to the single-value calculator; several go to the list
                        // form.
                        blnRet = PowerRegisterFormulaCalculator.CalculateIndex4LookupTable(sourcePowerRegister, sourceRegisterValues[0], out intDefaultIndex, out intCurrentIndex);
                    }
                    else if (sourceRegisterValues.Count > 1)
                    {
                        blnRet = PowerRegisterFormulaCalculator.CalculateIndex4LookupTable(sourcePowerRegister, sourceRegisterValues, out intDefaultIndex, out intCurrentIndex);
                    }
                }
                // Together with IsEditable = !blnIsEditable below, this makes IsEditable equal the
                // index calculation result.
                blnIsEditable = !blnRet;

                // A current index of -1 falls back to the default index, or to 0 if the default is
                // also negative. For example, default 3 and current -1 give current 3.
                if (intCurrentIndex == -1)
                {
                    intCurrentIndex = intDefaultIndex >= 0 ? intDefaultIndex : 0;
                }

                // Type comes from the placement table keyed by the register's application id.
                new GenericBasePowerRegisterPlacementManagement().
                    ReadDataType(Convert.ToUInt32(sourcePowerRegister.ApplicationId), out tuningConfigDataType);

                destinationConfigData = new TuningConfigData()
                {
                    ApplicationId = sourcePowerRegister.ApplicationId,
                    Title = sourcePowerRegister.Title,
                    Type = tuningConfigDataType,
                    CurrentValue = Convert.ToUInt32(intCurrentIndex),
                    DefaultValue = Convert.ToUInt32(intDefaultIndex),
                    ActiveValue = Convert.ToUInt32(intCurrentIndex),
                    IsEditable = !blnIsEditable
                };

                intLookupitemCount = sourcePowerRegister.Lookupitems.Count;

                if (intLookupitemCount > 0)
                {
                    // Four lookup items give a maximum index of 3; with no items the maximum stays
                    // 0, so the range is 0 to 0.
                    intMaxIndex = intLookupitemCount - 1;
                }

                // Builds one range that covers lookup indexes 0 through intMaxIndex with a step of
                // 1.
                blnRet = TuningValueRangeConvertor.ToTuningValueRange(0, intMaxIndex, 1, 1, out tuningValueRange);
                destinationConfigData.ValueRanges.Add(tuningValueRange);

                strSpecialString = PowerRegisterLookupItemConvertor.ToSpecialString(sourcePowerRegister.Lookupitems);
                destinationConfigData.SpecialString = strSpecialString;

                // Success here only means the entry was fully built; the earlier calculation
                // result affects only editability.
                blnRet = true;

            }
            catch
            {
                // Any exception returns false. destinationConfigData is still null if the failure
                // came before the entry was created, and is a partly filled entry if it came
                // after.
                blnRet = false;
            }

            return blnRet;
        }

        /// <summary>
        /// Same steps as the byte overload, but for 16-bit register values.
        /// </summary>
        protected virtual bool GenerateVoltageProtectionTuningConfigData(PowerRegister sourcePowerRegister, List<ushort> sourceRegisterValues, out TuningConfigData destinationConfigData)
        {
            bool blnRet = false;
            bool blnIsEditable = false;
            int intCurrentIndex = 0;
            int intDefaultIndex = 0;
            int intCount = 0;
            int intLookupitemCount = 0;
            int intMaxIndex = 0;
            TuningValueRange tuningValueRange = null;
            string strSpecialString = string.Empty;
            TuningConfigDataType tuningConfigDataType = TuningConfigDataType.None;

            destinationConfigData = null;

            try
            {
                intCount = sourceRegisterValues.Count;
                if (intCount > 0)
                {
                    if (sourceRegisterValues.Count == 1)
                    {
                        blnRet = PowerRegisterFormulaCalculator.CalculateIndex4LookupTable(sourcePowerRegister, sourceRegisterValues[0], out intDefaultIndex, out intCurrentIndex);
                    }
                    else if (sourceRegisterValues.Count > 1)
                    {
                        blnRet = PowerRegisterFormulaCalculator.CalculateIndex4LookupTable(sourcePowerRegister, sourceRegisterValues, out intDefaultIndex, out intCurrentIndex);
                    }
                }
                blnIsEditable = !blnRet;

                if (intCurrentIndex == -1)
                {
                    intCurrentIndex = intDefaultIndex >= 0 ? intDefaultIndex : 0;
                }

                new GenericBasePowerRegisterPlacementManagement().
                    ReadDataType(Convert.ToUInt32(sourcePowerRegister.ApplicationId), out tuningConfigDataType);

                destinationConfigData = new TuningConfigData()
                {
                    ApplicationId = sourcePowerRegister.ApplicationId,
                    Title = sourcePowerRegister.Title,
                    Type = tuningConfigDataType,
                    CurrentValue = Convert.ToUInt32(intCurrentIndex),
                    DefaultValue = Convert.ToUInt32(intDefaultIndex),
                    ActiveValue = Convert.ToUInt32(intCurrentIndex),
                    IsEditable = !blnIsEditable
                };

                intLookupitemCount = sourcePowerRegister.Lookupitems.Count;

                if (intLookupitemCount > 0)
                {
                    intMaxIndex = intLookupitemCount - 1;
                }

                blnRet = TuningValueRangeConvertor.ToTuningValueRange(0, intMaxIndex, 1, 1, out tuningValueRange);
                destinationConfigData.ValueRanges.Add(tuningValueRange);

                strSpecialString = PowerRegisterLookupItemConvertor.ToSpecialString(sourcePowerRegister.Lookupitems);
                destinationConfigData.SpecialString = strSpecialString;

                blnRet = true;

            }
            catch
            {
                blnRet = false;
            }

            return blnRet;
        }
    }
}
