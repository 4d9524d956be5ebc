/*
 * Holds one workload value paired with a fan speed and a flag marking the pair as reasonable,
 * raising PropertyChanged whenever any of the three actually changes so bound views can refresh.
 * Both shorter constructors pass through the three-argument one, which assigns through the
 * property setters; no handler can be attached yet, so nothing is raised then. Clone and Equals
 * work on all three values.
 */
using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace Norrano.SolroDor.Fan
{
  public class WorkloadFanSpeedPair : INotifyPropertyChanged, IEquatable<WorkloadFanSpeedPair>
  {
    private double m_workload;
    private double m_fanSpeed;
    private bool m_reasonableValue;

    public WorkloadFanSpeedPair()
      : this(0.0, 0.0, false)
    {
    }

    public WorkloadFanSpeedPair(double newWorkload, double newFanSpeed)
      : this(newWorkload, newFanSpeed, false)
    {
    }

    public WorkloadFanSpeedPair(double newWorkload, double newFanSpeed, bool bReasonableValue)
    {
      this.Workload = newWorkload;
      this.FanSpeed = newFanSpeed;
      this.IsReasonableValue = bReasonableValue;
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
        // The comparison is exact: assigning the current value raises nothing, but NaN never
        // equals itself, so assigning NaN raises the event every time.
        if (this.m_workload == value)
          return;
        this.m_workload = value;
        this.NotifyPropertyChanged(nameof (Workload));
      }
    }

    public double FanSpeed
    {
      get
      {
        return this.m_fanSpeed;
      }
      set
      {
        if (this.m_fanSpeed == value)
          return;
        this.m_fanSpeed = value;
        this.NotifyPropertyChanged(nameof (FanSpeed));
      }
    }

    public bool IsReasonableValue
    {
      get
      {
        return this.m_reasonableValue;
      }
      set
      {
        if (this.m_reasonableValue == value)
          return;
        this.m_reasonableValue = value;
        // The name is a literal here, so renaming the property means updating this string by hand.
        this.NotifyPropertyChanged("IsReasonableValue");
      }
    }

    /// <summary>
    /// Copies the three values into a fresh instance that has no subscribers; callers receive an
    /// object and must cast it back.
    /// </summary>
    public object Clone()
    {
      return new WorkloadFanSpeedPair()
      {
        Workload = this.Workload,
        FanSpeed = this.FanSpeed,
        IsReasonableValue = this.IsReasonableValue
      };
    }

    public bool Equals(WorkloadFanSpeedPair other)
    {
      if (this.Workload != other.Workload)
        return false;
      if (this.FanSpeed != other.FanSpeed)
        return false;
      if (this.IsReasonableValue != other.IsReasonableValue)
        return false;
      return true;
    }

    private void NotifyPropertyChanged([CallerMemberName] string propertyName = "")
    {
      if (this.PropertyChanged == null)
        return;
      this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
    }
  }
}
