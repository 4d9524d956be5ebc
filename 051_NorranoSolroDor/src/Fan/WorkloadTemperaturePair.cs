/*
 * Pairs a workload with a temperature and raises PropertyChanged only when either value actually
 * changes, in the same way as the fan-speed pair. Clone and Equals cover both values.
 */
using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace Norrano.SolroDor.Fan
{
  public class WorkloadTemperaturePair : INotifyPropertyChanged, IEquatable<WorkloadTemperaturePair>
  {
    private double m_workload;
    private double m_temperature;

    public WorkloadTemperaturePair()
      : this(0.0, 0.0)
    {
    }

    /// <summary>
    /// Temperature comes first, so new WorkloadTemperaturePair(60.0, 0.5) gives Temperature 60 and
    /// Workload 0.5, the reverse of the fan-speed pair's argument order.
    /// </summary>
    public WorkloadTemperaturePair(double newTemperature, double newWorkload)
    {
      this.Temperature = newTemperature;
      this.Workload = newWorkload;
    }

    public event PropertyChangedEventHandler PropertyChanged;

    public double Workload
    {
      get
      {
        return this.m_workload;
      }
      set
      {
        if (this.m_workload == value)
          return;
        this.m_workload = value;
        this.NotifyPropertyChanged(nameof (Workload));
      }
    }

    public double Temperature
    {
      get
      {
        return this.m_temperature;
      }
      set
      {
        if (this.m_temperature == value)
          return;
        this.m_temperature = value;
        this.NotifyPropertyChanged(nameof (Temperature));
      }
    }

    public object Clone()
    {
      return new WorkloadTemperaturePair()
      {
        Temperature = Temperature,
        Workload = Workload
      };
    }

    /// <summary>
    /// Both values must match exactly with no tolerance, so a workload computed as 0.1 + 0.2 does
    /// not equal one set to 0.3.
    /// </summary>
    public bool Equals(WorkloadTemperaturePair other)
    {
      if (this.Workload != other.Workload)
        return false;
      if (this.Temperature != other.Temperature)
        return false;
      return true;
    }

    /// <summary>
    /// Returns quietly when no handler is attached, as is always the case while a constructor runs.
    /// </summary>
    private void NotifyPropertyChanged([CallerMemberName] string propertyName = "")
    {
      if (this.PropertyChanged == null)
        return;
      this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
    }
  }
}
