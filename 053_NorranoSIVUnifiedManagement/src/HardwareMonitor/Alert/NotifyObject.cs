/*
 * Holds one alert row: a title, a message, and a sequence number used for ordering. Each setter
 * raises PropertyChanged when it changes a value, so a bound view can update.
 * NotifyObjectCollection is the list type that the alert checks fill and sort.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;

namespace Norrano.SIV.UnifiedManagement.HardwareMonitor.Alert
{
    public class NotifyObject : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;
        private string m_title; // Modify for the field item of warning
        private string m_message; // Modify for the field value of warning
        private int m_sequenceNumber; // Add for internal sequence number
        public NotifyObject()
        {
            m_message = string.Empty;
            m_title = string.Empty;
            m_sequenceNumber = 0;
        }

        /// <summary>
        /// Leaves SequenceNumber at 0, so such objects sort ahead of any with a positive sequence
        /// number.
        /// </summary>
        public NotifyObject(string message, string title)
        {
            m_message = message;
            m_title = title;

        }


        public string Title
        {
            get 
            { 
                return m_title; 
            }
            set 
            {
                // Assigning the same value returns early, so no PropertyChanged is raised.
                if (m_title == value)
                {
                    return;
                }

                m_title = value; 
                NotifyPropertyChanged("Title");
            }
        }

        public string Message
        {
            get 
            { 
                return m_message; 
            }
            set 
            {
                if (m_message == value)
                {
                    return;
                }

                m_message = value;
                NotifyPropertyChanged("Message");
            }
        }

        public int SequenceNumber
        {
            get
            {
                return m_sequenceNumber;
            }
            set
            {
                if (m_sequenceNumber == value)
                {
                    return;
                }

                m_sequenceNumber = value;
                NotifyPropertyChanged("SequenceNumber");
            }
        }


        /// <summary>
        /// The setters pass their property name explicitly, so CallerMemberName only supplies the
        /// name when the argument is omitted.
        /// </summary>
        private void NotifyPropertyChanged([System.Runtime.CompilerServices.CallerMemberName] String propertyName = "")
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

    }



    /// <summary>
    /// Adds no members. It gives List&lt;NotifyObject&gt; its own name, so it can be passed by ref
    /// and sorted with List.Sort.
    /// </summary>
    public class NotifyObjectCollection : System.Collections.Generic.List<NotifyObject>
    {

    }
}
