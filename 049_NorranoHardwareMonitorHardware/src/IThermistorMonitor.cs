/*
 * Internal contract for a polling thermistor reader: Start and Stop drive what Status and Interval
 * describe, and readings arrive through DataAvailable or an explicit Read.
 */
using System;
using System.Collections.Generic;

namespace Norrano.HardwareMonitor.Hardware
{
    internal interface IThermistorMonitor
    {
        event EventHandler<TemperatureSensorDataAvailableEventArgs> DataAvailable;

        HardwareMonitorTimerStatus Status { get; }
        double Interval { get; set; }

        Boolean Start();
        void Stop();
        Boolean IsRunning();

        void Read(ref List<TemperatureSensorData> pCurrentTemperatureSensorDatas);
    }
}
