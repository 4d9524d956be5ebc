using System;
using System.Collections.Generic;

using Norrano.ComputerSystemHardware.Storage.Win32.SATA;

namespace Norrano.ComputerSystemHardware.Storage.Controllers.RealTek.SATA
{
    /// <summary>
    /// Realtek SATA SMART Name 資料基底類別。
    /// </summary>
    abstract class RealTekSataSmartNameBase
    {
        /// <summary>
        /// 設定 Chipset Model (Realtek) 屬性。
        /// </summary>
        public RealTekControllerChipModels Model { get; set; }

        /// <summary>
        /// 讀取指定的 Attribute ID 之 SMART 名稱。
        /// </summary>
        public abstract void Get(SmartLegacyAttributeIDs newSmartAttributeID, out string pSmartAttributeName);

        /// <summary>
        /// 讀取指定的 Attribute ID 之 SMART 名稱。
        /// </summary>
        public abstract void Get(SmartLegacyAttributeIDs newSmartAttributeID, ref List<string> pSmartAttributeNameItems);
    }
}
