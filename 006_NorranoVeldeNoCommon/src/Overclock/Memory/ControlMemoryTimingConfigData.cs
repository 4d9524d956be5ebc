/*
 * Holds one memory timing as a pick list for a UI: Parameters carries the display strings,
 * CurrentIndex is the picked entry and ActiveIndex the entry last applied. Only CurrentIndex
 * raises PropertyChanged, so bindings hear about picks but not about changes to the other
 * properties. IsChanged and Undo compare and reset CurrentIndex against ActiveIndex, and Title
 * builds a label from the register and channel.
 */
namespace Norrano.VeldeNo.Common.Overclock.Memory
{
    using System;
    using System.Globalization;
    using System.ComponentModel;

    public class ControlMemoryTimingConfigData : INotifyPropertyChanged, IEquatable<ControlMemoryTimingConfigData>
    {
        /// <summary>
        /// Backing store for CurrentIndex, so the setter can skip notification when the value is
        /// unchanged.
        /// </summary>
        private int m_currentIndex = 0;

        public ControlMemoryTimingConfigData()
        {
            this.Channel = MemoryChannel.ChannelA;
            this.Register = MemoryTimingParameters.tCL;
            this.Parameters = new ParameterStringCollection();
            this.CurrentIndex = 0;
            this.ActiveIndex = 0;
            this.IsEditable = false;
            this.Type = 0;
        }

        /// <summary>
        /// Register name, then an underscore and a channel letter; for tCL on ChannelB this yields
        /// tCL_B, and a channel outside the five cases leaves the letter empty so only the register
        /// name is returned.
        /// </summary>
        public string Title
        {
            get
            {
                string _txt = string.Empty;
                string _title = string.Empty;

                switch (this.Channel)
                {
                    case MemoryChannel.ChannelA:
                        _txt = "A";
                        break;
                    case MemoryChannel.ChannelB:
                        _txt = "B";
                        break;
                    case MemoryChannel.ChannelC:
                        _txt = "C";
                        break;
                    case MemoryChannel.ChannelD:
                        _txt = "D";
                        break;
                    case MemoryChannel.ChannelMutual:
                        _txt = "M";
                        break;
                }

                if (string.IsNullOrEmpty(_txt) || string.IsNullOrWhiteSpace(_txt))
                {
                    _title = this.Register.ToString();
                }
                else
                {
                    _title = string.Format("{0}_{1}", this.Register.ToString(), _txt);
                }

                return _title;
            }
        }

        public MemoryChannel Channel { get; set; }

        public MemoryTimingParameters Register { get; set; }

        public ParameterStringCollection Parameters { get; set; }

        /// <summary>
        /// Setting the same value again raises nothing; a new value raises PropertyChanged with the
        /// name CurrentIndex.
        /// </summary>
        public int CurrentIndex
        {
            get
            {
                return this.m_currentIndex;
            }
            set
            {
                if (this.m_currentIndex != value)
                {
                    this.m_currentIndex = value;
                    this.onPropertyChanged(this, "CurrentIndex");
                }
            }
        }

        /// <summary>
        /// Index of the value currently in effect; setting it raises no notification.
        /// </summary>
        public int ActiveIndex { get; set; }

        /// <summary>
        /// Numeric tag; the converter sets 1 or 2 by channel group and leaves 0 for the unfiltered
        /// conversion.
        /// </summary>
        public int Type { get; set; }

        public bool IsEditable { get; set; }

        /// <summary>
        /// True whenever the picked index differs from the applied one, such as CurrentIndex 3
        /// against ActiveIndex 1.
        /// </summary>
        public bool IsChanged
        {
            get
            {
                if (this.CurrentIndex == this.ActiveIndex)
                {
                    return false;
                }
                else
                {
                    return true;
                }
            }
        }

        /// <summary>
        /// Restores the applied index; the explicit notification fires whether or not the setter
        /// raised one, so listeners hear of every Undo.
        /// </summary>
        public void Undo()
        {
            this.CurrentIndex = this.ActiveIndex;
            this.onPropertyChanged(this, "CurrentIndex");
        }

        /// <summary>
        /// Copies each property into a new instance; Parameters is assigned as is, with no new
        /// collection built.
        /// </summary>
        public object Clone()
        {
            return new ControlMemoryTimingConfigData
            {
                Channel = this.Channel,
                Register = this.Register,
                Parameters = this.Parameters,
                CurrentIndex = this.CurrentIndex,
                ActiveIndex = this.ActiveIndex,
                Type = this.Type,
                IsEditable = this.IsEditable
            };
        }

        /// <summary>
        /// Title is compared ignoring case under the invariant culture before the fields; every
        /// listed member must match for true.
        /// </summary>
        public bool Equals(ControlMemoryTimingConfigData other)
        {
            bool _result = false;

            if (String.Compare(this.Title, other.Title, true, CultureInfo.InvariantCulture) != 0) { return _result; }
            if (this.Channel != other.Channel) { return _result; }
            if (this.Register != other.Register) { return _result; }
            if (this.Parameters != other.Parameters) { return _result; }
            if (this.CurrentIndex != other.CurrentIndex) { return _result; }
            if (this.ActiveIndex != other.ActiveIndex) { return _result; }
            if (this.Type != other.Type) { return _result; }
            if (this.IsEditable != other.IsEditable) { return _result; }
            if (this.IsChanged != other.IsChanged) { return _result; }

            _result = true;

            return _result;
        }

        #region INotifyPropertyChanged 成員

        public event PropertyChangedEventHandler PropertyChanged;

        #endregion

        /// <summary>
        /// Raises PropertyChanged with the given sender only when a handler is attached.
        /// </summary>
        private void onPropertyChanged(object sender, string propertyName)
        {
            if (null != this.PropertyChanged) { this.PropertyChanged(sender, new PropertyChangedEventArgs(propertyName)); }
        }
    }
}
