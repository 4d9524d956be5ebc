/*
 * Declares the contract for power supply management. It covers support and firmware version data,
 * an enable switch, and per-unit calls, addressed by powerSupplyUnitIndex, for manufacturer data,
 * monitored readings, page selection and clearing faults.
 */
#region Using Definition

using System.Collections.Generic;
using Norrano.EnvironmentControl.Common.HardwareMonitor;


#endregion

namespace Norrano.EnvironmentControl.Common.PowerManagementProtocol
{
    public interface IPowerSupplyManagement
    {
        bool IsSupported { get; }
        int FirmwareMainVersion { get; }
        int FirmwareSubVersion { get; }
        uint HealthNumber { get; }
        int PowerSupplyUnitCount { get; }
        int PowerSupplyUnitMaximumCount { get; }
        void Enable(bool bEnable);
        bool IsEnable();
        bool IsExist(int powerSupplyUnitIndex);
        /// <summary>
        /// This overload fills a list the caller passes by ref, while the next overload returns a
        /// single unit's information through an out parameter.
        /// </summary>
        void Get(ref List<ManufacturerInformation> pManufacturerInformations);
        void Get(int powerSupplyUnitIndex, out ManufacturerInformation pManufacturerInformation);
        void Get(int powerSupplyUnitIndex, ref HardwareMonitoredDataCollection pHardwareMonitoredDatas);
        void SetPage(int powerSupplyUnitIndex, byte newPageIndex);
        void GetPage(int powerSupplyUnitIndex, out byte pCurrentPageIndex);
        void ClearFaults(int powerSupplyUnitIndex);
    }
}
