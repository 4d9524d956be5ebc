/*
 * Abstract base for voltage readers. Subclasses set Supported and VoltageCount, give a display
 * name for each voltage index and fill a list of Single readings. The two protected IT87XX fields
 * are for their use.
 */
using System;
using System.Collections.Generic;
using Norrano.VeldeNo.Sensor;
using Norrano.VeldeNo.DataStructure;
using Norrano.VeldeNo.Fan;

namespace Norrano.VeldeNo.HwMonitor
{
    abstract class VoltageMeter
    {
        protected IT87XX m_iteMgr;
        protected IT87XX m_ite8790Mgr;

        public bool Supported
        {
            get;
            protected set;
        }
        public int VoltageCount
        {
            get;
            protected set;
        }
        public MotherboardHealthIdentification HealthId
        {
            get;
            set;
        }
        protected VoltageMeter()
        {
        }

        public abstract void GetDisplayName(Int32 voltageIndex, out String pDisplayName);
        public abstract void GetHardwareMonitorDatas(ref List<Single> pVoltageDatas);
    }
}
