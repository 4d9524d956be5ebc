/*
 * A bindable setting for a control. It keeps a list of option strings in Parameters and indexes
 * into that list: CurrentIndex is the option being edited, ActiveIndex the applied one and
 * DefaultIndex the default. Setting either of the first two raises PropertyChanged for that index
 * and for the derived IsChanged, so a bound view can track pending edits, and Undo returns
 * CurrentIndex to ActiveIndex. Clone gives the copy the same Parameters collection object.
 */
namespace Norrano.VeldeNo.Common
{
	using System.ComponentModel;
	using System.Globalization;

	public class ControlConfigData : INotifyPropertyChanged, System.IEquatable<ControlConfigData>, System.ICloneable
	{
		/// <summary>
		/// Indexes start at -1, meaning no option is picked; CurrentIndex and ActiveIndex are both
		/// -1, so IsChanged starts false.
		/// </summary>
		public ControlConfigData()
		{
			ApplicationId = -1;
			ApplicationId4Relative = -1;
			Type = TuningConfigDataType.None;
			Parameters = new ParameterStringCollection();
			CurrentIndex = -1;
			DefaultIndex = -1;
			ActiveIndex = -1;
			IsEditable = true;
		}

		public string Title { get; set; }

		public string Hint { get; set; }

		public int ApplicationId { get; set; }

		public int ApplicationId4Relative { get; set; }

		public TuningConfigDataType Type { get; set; }

		public ParameterStringCollection Parameters { get; set; }

		public int CurrentIndex
		{
			get { return m_currentIndex; }
			set
			{
				// No event is raised when the value is unchanged. IsChanged is raised as well
				// because it is computed from this index.
				if (m_currentIndex != value)
				{
					m_currentIndex = value;

					onPropertyChanged(this, "CurrentIndex");
					onPropertyChanged(this, "IsChanged");
				}
			}
		}

		public int ActiveIndex
		{
			get { return m_activeIndex; }
			set
			{
				if (m_activeIndex != value)
				{
					m_activeIndex = value;

					onPropertyChanged(this, "ActiveIndex");
					onPropertyChanged(this, "IsChanged");
				}
			}
		}

		public int DefaultIndex { get; set; }

		public bool IsEditable
		{
			get { return m_bEditable; }
			set
			{
				if (m_bEditable != value)
				{
					m_bEditable = value;

					onPropertyChanged(this, "IsEditable");
				}
			}
		}

		/// <summary>
		/// Computed on each read and not stored; for example, CurrentIndex 2 with ActiveIndex 0
		/// gives true.
		/// </summary>
		public bool IsChanged
		{
			get { return (CurrentIndex == ActiveIndex) ? false : true; }
		}

		public void Undo()
		{
			CurrentIndex = ActiveIndex;

			// Raised even when the setter raised nothing, so listeners refresh CurrentIndex after
			// every Undo.
			onPropertyChanged(this, "CurrentIndex");
		}

		public virtual object Clone()
		{
			return new ControlConfigData
			{
				Title = Title,
				Hint = Hint,
				ApplicationId = ApplicationId,
				ApplicationId4Relative = ApplicationId4Relative,
				Type = Type,
				Parameters = Parameters,
				CurrentIndex = CurrentIndex,
				ActiveIndex = ActiveIndex,
				DefaultIndex = DefaultIndex,
				IsEditable = IsEditable
			};
		}

		public event PropertyChangedEventHandler PropertyChanged;

		private void onPropertyChanged(object sender, string propertyName)
		{
			if (PropertyChanged != null)
			{
				PropertyChanged(sender, new PropertyChangedEventArgs(propertyName));
			}
		}

		/// <summary>
		/// Title and Hint compare without case. other must not be null. Parameters must be the very
		/// same collection object, so two collections with equal contents don't count as equal.
		/// </summary>
		public bool Equals(ControlConfigData other)
		{
			var bResult = false;

			if (string.Compare(Title, other.Title, true, CultureInfo.InvariantCulture) != 0)
				return bResult;

			if (string.Compare(Hint, other.Hint, true, CultureInfo.InvariantCulture) != 0)
				return bResult;

			if (ApplicationId != other.ApplicationId)
				return bResult;

			if (ApplicationId4Relative != other.ApplicationId4Relative)
				return bResult;

			if (Type != other.Type)
				return bResult;

			if (Parameters != other.Parameters)
				return bResult;

			if (CurrentIndex != other.CurrentIndex)
				return bResult;

			if (ActiveIndex != other.ActiveIndex)
				return bResult;

			if (DefaultIndex != other.DefaultIndex)
				return bResult;

			if (IsEditable != other.IsEditable)
				return bResult;

			bResult = true;

			return bResult;
		}

		private bool m_bEditable;

		private int m_currentIndex;

		private int m_activeIndex;
	}
}
