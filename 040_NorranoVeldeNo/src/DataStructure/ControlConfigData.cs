/*
 * Holds the state of one tunable setting shown in the UI: its list of choice strings, the index
 * the user has picked (CurrentIndex) and the index last applied (ActiveIndex). Only the
 * CurrentIndex setter raises PropertyChanged, and it announces both CurrentIndex and IsChanged so
 * bound views can refresh a modified marker. Undo moves the pick back to ActiveIndex.
 */
using System;
using System.ComponentModel;

namespace Norrano.VeldeNo.DataStructure
{
    public class ControlConfigData : INotifyPropertyChanged
    {
        public ControlConfigData()
        {
            // Ids and indices start at -1, the same value FindData.IndexOf returns when nothing
            // matches, so an unset item reads the same as a failed lookup.
            this.ApplicationId = -1;
            this.ApplicationId4Relative = -1;
            this.Type = TuningConfigDataType.None;
            this.Parameters = new ParameterStringCollection();
            this.CurrentIndex = -1;
            this.DefaultIndex = -1;
            this.ActiveIndex = -1;
            this.IsStyleChanged = false;
            this.IsEditable = true;
        }

        #region Properties
        public string Title { get; set; }
        public string Hint { get; set; }
        public int ApplicationId { get; set; }
        public int ApplicationId4Relative { get; set; }
        public TuningConfigDataType Type { get; set; }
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
                // Setting the same value again raises no event, so re-assigning an unchanged index
                // causes no UI refresh.
                if (this.m_currentIndex != value)
                {
                    this.m_currentIndex = value;
                    this.onPropertyChanged(this, "CurrentIndex");
                    this.onPropertyChanged(this, "IsChanged");
                }
            }
        }
        public int ActiveIndex { get; set; }
        public int DefaultIndex { get; set; }
        public bool IsStyleChanged { get; set; }
        public bool IsEditable { get; set; }

        public bool IsChanged
        {
            get
            {
                bool bResult = false;
                // True whenever the pick differs from the applied index; with both at -1 it is
                // false.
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
            // When CurrentIndex already equals ActiveIndex the setter stays silent, and the next
            // call still raises CurrentIndex once.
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
