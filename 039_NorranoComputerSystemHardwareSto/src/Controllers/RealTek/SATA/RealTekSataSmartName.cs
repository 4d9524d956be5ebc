/*
 * Maps legacy SMART attribute IDs to the display names used for Realtek SATA drives. The chip
 * model is stored at construction, but neither Get override reads it, so every model gets the same
 * names. The single-string Get always yields an empty string. The list Get clears the caller's
 * list and fills it with the name or names for one ID.
 */
using System;
using System.Collections.Generic;

using Norrano.ComputerSystemHardware.Storage.Win32.SATA;

namespace Norrano.ComputerSystemHardware.Storage.Controllers.RealTek.SATA
{
    /// <summary>
    /// Names live only in the switch below, so renaming a label or supporting a new attribute ID
    /// means editing a case there.
    /// </summary>
    class RealTekSataSmartName : RealTekSataSmartNameBase
    {
        #region << 建構函式 (Construct) >>

        /// <summary>
        /// 使用指定的參數, 初始化 RealTekSataSmartName 類別的新執行個體。
        /// </summary>
        public RealTekSataSmartName(RealTekControllerChipModels sourceChipsetModel)
        {
            // Model is kept on the base class for callers to read. The name lookups below do not
            // depend on it.
            Model = sourceChipsetModel;
        }

        #endregion


        #region << 覆寫抽象類別 RealTekSataSmartNameBase >>

        /// <summary>
        /// 讀取指定的 Attribute ID 之 SMART 名稱。
        /// </summary>
        public override void Get(SmartLegacyAttributeIDs newSmartAttributeID, out string pSmartAttributeName)
        {
            // 預設值為空值。
            pSmartAttributeName = string.Empty;
        }

        /// <summary>
        /// 讀取指定的 Attribute ID 之 SMART 名稱。
        /// </summary>
        public override void Get(SmartLegacyAttributeIDs newSmartAttributeID, ref List<string> pSmartAttributeNameItems)
        {
            // One variable is reused for every label. It is assigned just before each Add, so no
            // value carries over from one case to the next.
            string attributeName = string.Empty;
            
            // 如果屬性是 Null(不存在)。
            if (pSmartAttributeNameItems == null)
            {
                // A null list is ignored rather than rejected, and the caller gets no name back
                // and no error.
                return;
            }
            
            // 如果元件數量大於 0。
            if (pSmartAttributeNameItems.Count > 0)
            {
                // 清除集合元件。
                pSmartAttributeNameItems.Clear();
            }


            // The list was emptied above, so after the call it holds only the names for this ID.
            // There is one entry for every ID except MediaWearoutIndicator, which has two.
            switch (newSmartAttributeID)
            {
                // 讀取錯誤比率(%)。
                case SmartLegacyAttributeIDs.RawReadErrorRate:
                    // The label is "Raw Data Error Rate" even though the enum member is
                    // RawReadErrorRate, so a search for the display text should use the label.
                    attributeName = "Raw Data Error Rate";
                    pSmartAttributeNameItems.Add(attributeName);
                    break;
                // 置換副本磁區總數(個)。
                case SmartLegacyAttributeIDs.ReallocatedSectorsCount:
                    attributeName = "Reallocated Sectors Count";
                    pSmartAttributeNameItems.Add(attributeName);
                    break;
                // 儲存裝置已啟動工作時間(小時)。
                case SmartLegacyAttributeIDs.PowerOnHours:
                    attributeName = "Power-on Hours Count";
                    pSmartAttributeNameItems.Add(attributeName);
                    break;
                // 儲存裝置已啟動工作次數。
                case SmartLegacyAttributeIDs.PowerCycleCount:
                    attributeName = "Power Cycle Count";
                    pSmartAttributeNameItems.Add(attributeName);
                    break;
                // GDN is shown under its enum name unchanged.
                case SmartLegacyAttributeIDs.GDN:
                    attributeName = "GDN";
                    pSmartAttributeNameItems.Add(attributeName);
                    break;
                // 讀取已擦除之磁區清理計數總數。
                case SmartLegacyAttributeIDs.TotalEraseCount:
                    attributeName = "Total Erase Count";
                    pSmartAttributeNameItems.Add(attributeName);
                    break;
                // The label keeps the enum's abbreviation PE as it is.
                case SmartLegacyAttributeIDs.MaxPECycle:
                    attributeName = "Max PE Cycle";
                    pSmartAttributeNameItems.Add(attributeName);
                    break;
                // 讀取磁區清理計數平均值。
                case SmartLegacyAttributeIDs.AverageEraseCount:
                    attributeName = "Average Erase Count";
                    pSmartAttributeNameItems.Add(attributeName);
                    break;
                // 讀取不良區塊總數(個)。
                case SmartLegacyAttributeIDs.TotalBadBlockCount:
                    attributeName = "Total Bad Block Count";
                    pSmartAttributeNameItems.Add(attributeName);
                    break;
                // 讀取 SSD 保護模式。
                case SmartLegacyAttributeIDs.SSDProtectMode:
                    attributeName = "SSD Protect Mode";
                    pSmartAttributeNameItems.Add(attributeName);
                    break;
                // 讀取 SATA 實體層錯誤計數。
                case SmartLegacyAttributeIDs.PhysicalErrorCount:
                    // The display text names SATA PHY rather than matching the enum member
                    // PhysicalErrorCount.
                    attributeName = "SATA PHY Error Count";
                    pSmartAttributeNameItems.Add(attributeName);
                    break;
                // 讀取健康度值(%)。
                case SmartLegacyAttributeIDs.Health:
                    attributeName = "Percetage of SSD Life";
                    pSmartAttributeNameItems.Add(attributeName);
                    break;
                // 讀取程式化故障計數。
                case SmartLegacyAttributeIDs.SSDProgramFailCount:
                    attributeName = "Program Fail Count";
                    pSmartAttributeNameItems.Add(attributeName);
                    break;
                // 讀取擦除故障計數。
                case SmartLegacyAttributeIDs.SSDEraseFailCount:
                    attributeName = "Erase Fail Count";
                    pSmartAttributeNameItems.Add(attributeName);
                    break;
                // 讀取突發性斷電計數。
                case SmartLegacyAttributeIDs.UnexpectedPowerLossCountRts:
                    // The Rts suffix of the enum member is dropped from the display text.
                    attributeName = "Unexpected Power Loss Count";
                    pSmartAttributeNameItems.Add(attributeName);
                    break;
                // 讀取無法修復 ECC 錯誤計數。
                case SmartLegacyAttributeIDs.ECCFailCount:
                    attributeName = "ECC Fail Count";
                    pSmartAttributeNameItems.Add(attributeName);
                    break;
                // 讀取未對齊 LBA 512 Bytes 存取計數。
                case SmartLegacyAttributeIDs.Non4kAlignedAccessCount:
                    // The display label is "Unaligned Access Count", not the Non4kAligned wording
                    // of the enum member.
                    attributeName = "Unaligned Access Count";
                    pSmartAttributeNameItems.Add(attributeName);
                    break;
                // 無法修復的錯誤計數。
                case SmartLegacyAttributeIDs.ReportedUncorrectableErrors:
                    attributeName = "Reported Uncorrectable Errors";
                    pSmartAttributeNameItems.Add(attributeName);
                    break;
                // 讀取 SSD 溫度(攝氏度)。
                case SmartLegacyAttributeIDs.HDATemperature:
                    // HDATemperature is shown as "Enclosure Temperature"; the core temperature
                    // label comes from MediaWearoutIndicator instead.
                    attributeName = "Enclosure Temperature";
                    pSmartAttributeNameItems.Add(attributeName);
                    break;
                // 硬體ECC更正計數。
                case SmartLegacyAttributeIDs.HardwareECCRecovered:
                    // The label for HardwareECCRecovered reads "Cumulative Corrected ECC".
                    attributeName = "Cumulative Corrected ECC";
                    pSmartAttributeNameItems.Add(attributeName);
                    break;
                // 置換副本磁區總數(次)。
                case SmartLegacyAttributeIDs.ReallocationCount:
                    // ReallocationCount is labelled as an event count, unlike
                    // ReallocatedSectorsCount above, which counts sectors.
                    attributeName = "Reallocation Event Count";
                    pSmartAttributeNameItems.Add(attributeName);
                    break;
                // 讀取磁碟資料傳輸結果錯誤次數。
                case SmartLegacyAttributeIDs.UltraDmaCrcErrorCount:
                    attributeName = "Ultra DMA CRC Error Count";
                    pSmartAttributeNameItems.Add(attributeName);
                    break;
                // 讀取磁碟機最小清理次數。
                case SmartLegacyAttributeIDs.MinEraseCount:
                    attributeName = "Min. Erase Count";
                    pSmartAttributeNameItems.Add(attributeName);
                    break;
                // 讀取磁碟機最大清理次數。
                case SmartLegacyAttributeIDs.MaxEraseCount:
                    attributeName = "Max. Erase Count";
                    pSmartAttributeNameItems.Add(attributeName);
                    break;
                // 讀取剩餘之保留磁區容量空間。
                case SmartLegacyAttributeIDs.AvailableReservedSpace:
                    attributeName = "Available Reserved Space";
                    pSmartAttributeNameItems.Add(attributeName);
                    break;
                // 保留區塊剩餘比例(%)與核心溫度(攝氏度)。
                case SmartLegacyAttributeIDs.MediaWearoutIndicator:
                    // This ID adds two entries in a fixed order. A caller reading by position gets
                    // "Spare Block" at index 0 and "Core Temperature" at index 1.
                    attributeName = "Spare Block";
                    pSmartAttributeNameItems.Add(attributeName);
                    attributeName = "Core Temperature";
                    pSmartAttributeNameItems.Add(attributeName);
                    break;
                // 寫入容量(TB)。
                case SmartLegacyAttributeIDs.LifetimeWriteFromHost:
                    attributeName = "Write Life Time";
                    pSmartAttributeNameItems.Add(attributeName);
                    break;
                // 讀取容量(TB)。
                case SmartLegacyAttributeIDs.LifetimeReadFromHost:
                    attributeName = "Read Life Time";
                    pSmartAttributeNameItems.Add(attributeName);
                    break;
                // 已寫入 NAND 記憶體容量(GB)。
                case SmartLegacyAttributeIDs.NANDWrites1GB:
                    // Both NAND cases use GB labels and tell the flash types apart only by the TLC
                    // and SLC suffixes.
                    attributeName = "Total GB Written to NAND(TLC)";
                    pSmartAttributeNameItems.Add(attributeName);
                    break;
                // 已寫入 NAND(SLC) 記憶體容量(GB)。
                case SmartLegacyAttributeIDs.NANDReads1GB:
                    attributeName = "Total GB Written to NAND(SLC)";
                    pSmartAttributeNameItems.Add(attributeName);
                    break;
                // Any ID without a case above gets "Vendor Specific", so the list is never left
                // empty once the null check has passed.
                default:
                    attributeName = "Vendor Specific";
                    pSmartAttributeNameItems.Add(attributeName);
                    break;
            }
        }

        #endregion
    }
}
