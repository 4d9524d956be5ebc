namespace Norrano.VeldeNo.Overclock.Memory;

using System;
using System.Collections.ObjectModel;

/// <summary>
/// The memory information collection.
/// </summary>
public class MemoryInfoCollection : ObservableCollection<MemoryInfo>
{
}

/// <summary>
/// The memory information.
/// </summary>
public class MemoryInfo
{
    /// <summary>
    /// Gets or sets the title.
    /// </summary>
    public string Title
    {
        // All fields are strings meant for display, not for arithmetic.
        get;
        set;
    }

    /// <summary>
    /// Gets or sets the capacity.
    /// </summary>
    public string Capacity
    {
        get;
        set;
    }

    /// <summary>
    /// Gets or sets the date.
    /// </summary>
    public string Date
    {
        // Holds text as given. No date parsing is done here.
        get;
        set;
    }

    /// <summary>
    /// Gets or sets the manufacture.
    /// </summary>
    public string Manufacture
    {
        get;
        set;
    }

    /// <summary>
    /// Gets or sets the max frequency.
    /// </summary>
    public string MaxFrequency
    {
        get;
        set;
    }
        
    /// <summary>
    /// Gets or sets the type.
    /// </summary>
    public string Type
    {
        get;
        set;
    }
}
