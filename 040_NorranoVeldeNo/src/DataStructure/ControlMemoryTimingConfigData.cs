/*
 * Holds one memory timing register as the UI sees it: Parameters lists the selectable values as
 * text, CurrentIndex is the picked entry and ActiveIndex the one last saved.
 * MemoryTimingConfigDataConverter fills it from raw register data and later reads CurrentIndex
 * back to store a value.
 */
using System;
using System.ComponentModel;

namespace Norrano.VeldeNo.DataStructure
{
    public class ControlMemoryTimingConfigData : INotifyPropertyChanged
    {
        public ControlMemoryTimingConfigData()
        {
            this.Parameters = new ParameterStringCollection();
            // Indices start at 0 rather than -1, and IsEditable starts false until a converter
            // copies the source flag.
            this.CurrentIndex = 0;
            this.ActiveIndex = 0;
            this.IsStyleChanged = false;
            this.IsEditable = false;
            this.Type = 0;
        }


        #region Properties
        public MemoryRegister Register { get; set; }
        public ParameterStringCollection Parameters { get; set; }

        private int m_currentIndex;
        public int CurrentIndex
        {
            get
            {
                return this.m_currentIndex;
            }
            set
            {
                // Unlike ControlConfigData, a change here raises only CurrentIndex, not IsChanged.
                if (this.m_currentIndex != value)
                {
                    this.m_currentIndex = value;
                    this.onPropertyChanged(this, "CurrentIndex");
                }
            }
        }
        public int ActiveIndex { get; set; }
        public int Type { get; set; }
        public bool IsStyleChanged { get; set; }
        public bool IsEditable { get; set; }

        public bool IsChanged
        {
            get
            {
                bool bResult = false;
                if (this.CurrentIndex == this.ActiveIndex)
                {
                    bResult = false;
                }
                else
                {
                    bResult = true;
                }

                return bResult;
            }
        }
        #endregion Properties

        #region Methods
        public void Undo()
        {
            // Restores the saved pick; the extra notification fires even when the index did not
            // change.
            this.CurrentIndex = this.ActiveIndex;
            this.onPropertyChanged(this, "CurrentIndex");
        }
        #endregion Methods
        #region INotifyPropertyChanged
        public event PropertyChangedEventHandler PropertyChanged;
        private void onPropertyChanged(object sender, String propertyName)
        {
            if (this.PropertyChanged != null)
                this.PropertyChanged(sender, new PropertyChangedEventArgs(propertyName));
        }
        #endregion INotifyPropertyChanged
    }
}
