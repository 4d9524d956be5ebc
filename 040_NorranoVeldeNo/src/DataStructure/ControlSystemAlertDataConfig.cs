/*
 * Holds one control-system alert entry for binding: a title, sensor type, audio flag, parameter
 * strings and three indexes into those choices. CurrentIndex is the working selection, ActiveIndex
 * the committed one, and IsChanged compares the two. Undo copies ActiveIndex back into
 * CurrentIndex. Only EnableAudio and CurrentIndex raise PropertyChanged, so views bound to other
 * members are not refreshed by writes.
 */
using SENSOR_TYPE = Norrano.EnvironmentControl.Common.HardwareMonitor.SensorTypes;
using System;
using System.ComponentModel;

using Norrano.VeldeNo.HwMonitor;

namespace Norrano.VeldeNo.DataStructure
{
    public class ControlSystemAlertDataConfig : INotifyPropertyChanged
    {
        /// <summary>
        /// All three indexes start at -1, so CurrentIndex equals ActiveIndex and IsChanged reads
        /// false until CurrentIndex is moved.
        /// </summary>
        public ControlSystemAlertDataConfig()
        {
            Title = string.Empty;
            Type = SENSOR_TYPE.None;
            EnableAudio = false;
            Parameters = new ParameterStringCollection();
            CurrentIndex = -1;
            DefaultIndex = -1;
            ActiveIndex = -1;
            IsStyleChanged = false;
            IsEditable = true;
        }

        public string Title { get; set; }
        public SENSOR_TYPE Type { get; set; }
        private bool m_enableAudio;
        public bool EnableAudio
        {
            get { return m_enableAudio; }
            set
            {
                if (m_enableAudio != value)
                {
                    m_enableAudio = value;
                    onPropertyChanged(this, "EnableAudio");
                }

            }
        }

        public ParameterStringCollection Parameters { get; set; }
        private int m_currentIndex;
        /// <summary>
        /// Notifies only when the value really differs, so reassigning the same index raises
        /// nothing.
        /// </summary>
        public int CurrentIndex 
        {
            get { return m_currentIndex; }
            set
            {
                if (m_currentIndex != value)
                { 
                    m_currentIndex = value;
                    onPropertyChanged(this, "CurrentIndex");
                }
            }
        }
        public int ActiveIndex { get; set; }
        public int DefaultIndex { get; set; }
        public bool IsStyleChanged { get; set; }
        public bool IsEditable { get; set; }
        /// <summary>
        /// Reports a pending edit. For example, ActiveIndex 0 and CurrentIndex 2 give true.
        /// DefaultIndex plays no part.
        /// </summary>
        public bool IsChanged
        {
            get
            {
                bool bIsChanged = false;

                bIsChanged = (CurrentIndex == ActiveIndex) ? false : true;

                return bIsChanged;
            }
        }

        #region INotifyPropertyChanged
        public event PropertyChangedEventHandler PropertyChanged;
        private void onPropertyChanged(object sender, string propertyName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(sender, new PropertyChangedEventArgs(propertyName));
            }
        }
        #endregion

        #region public method
        public void Undo()
        {
            CurrentIndex = ActiveIndex;

            // This notification fires even when CurrentIndex already equalled ActiveIndex and the
            // setter stayed silent, so listeners are refreshed on every Undo. When the value did
            // differ, they receive CurrentIndex twice.
            onPropertyChanged(this, "CurrentIndex");
        }
        #endregion
    }
}
