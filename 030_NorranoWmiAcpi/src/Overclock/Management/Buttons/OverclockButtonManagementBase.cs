using System;
using Norrano.WmiAcpi.Overclock.Buttons;

namespace Norrano.WmiAcpi.Overclock.Management.Buttons
{
	/// <summary>
	/// OverclockButton Management base
	/// </summary>
	public abstract class OverclockButtonManagementBase : IDisposable
	{

		/// <summary>
		/// Constructor & Destructor declaration
		/// </summary>
		protected OverclockButtonManagementBase()
		{
		}



		#region Overclock Event member
		// Eco button clicked event
		public event EventHandler EcoButtonClick;
		// Turbo button clicked event
		public event EventHandler TurboButtonClick;
		// Normal button clicked event
		public event EventHandler NormalButtonClick;
		#endregion



		#region Public Properties of the class
		//
		// Check function availability.
		//
		public bool IsSupported
		{
			get;
			protected set;
		}
		//
		// ACPI Type
		//
		public ACPIMethodTypes MethodType
		{
			get;
			protected set;
		}
		//
		// Dispose flag
		//
		public bool IsDisposed
		{
			get;
			protected set;
		}
		#endregion



		#region Public Methods of the class
		//
		// Method: Enable End user button
		//
		public abstract bool Enable(bool bEnable);
		//
		// Method: Retrieve Mode from BIOS
		//
		public abstract bool ReadMode(out EcoTurboModes pCurrentMode);
		//
		// Method: Update new Mode to BIOS
		//
		public abstract bool WriteMode(EcoTurboModes newMode);
		#endregion



		#region Interface:IDisposable member method

		//
		// The Dispose pattern is described at:
		// http://msdn.microsoft.com/en-us/library/b1yfkh5e%28VS.80%29.aspx
		//
		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}


		//
		// Method: Free Clean-up
		//
		protected virtual void Dispose(bool disposing)
		{
			// Only sets the flag; derived classes release what they own before the flag is set.
			if (!IsDisposed)
			{
				// We are disposed.
				IsDisposed = true;
			}
		}
		#endregion



		#region Protected Overclock Event member
		//
		// EcoButtonClick event member
		//
		/// <summary>
		/// OnEcoButtonClick change event
		/// </summary>
		protected void OnEcoButtonClick(object sender, EventArgs e)
		{
			// Skips the call when no handler is attached.
			if (EcoButtonClick == null)
			{
				return;
			}
			// Handler exceptions propagate to the raising device event.
			EcoButtonClick(sender, e);
		}
		//
		// TurboButtonClick event member
		//
		/// <summary>
		/// OnTurboButtonClick change event
		/// </summary>
		protected void OnTurboButtonClick(object sender, EventArgs e)
		{
			if (TurboButtonClick == null)
			{
				return;
			}
			// Handler exceptions propagate to the raising device event.
			TurboButtonClick(sender, e);
		}
		//
		// Normal event member
		//
		/// <summary>
		/// OnNormalButtonClick change event
		/// </summary>
		protected void OnNormalButtonClick(object sender, EventArgs e)
		{
			if (NormalButtonClick == null)
			{
				return;
			}
			// Handler exceptions propagate to the raising device event.
			NormalButtonClick(sender, e);
		}
		#endregion
	}
}
