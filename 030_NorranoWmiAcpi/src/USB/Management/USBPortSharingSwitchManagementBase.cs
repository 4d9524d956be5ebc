using System;

namespace Norrano.WmiAcpi.USB.Management
{
	/// <summary>
	/// USB port sharing switch Management base: common contract of the GAS1 and OCPanel
	/// switch managers.
	/// </summary>
	public abstract class USBPortSharingSwitchManagementBase : IDisposable
	{
		/// <summary>
		/// Constructor & Destructor declaration
		/// </summary>
		protected USBPortSharingSwitchManagementBase()
		{
		}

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
		// Method: Enable USB function
		//
		public abstract bool EnableUSB(bool bEnable);
		//
		// Method: Retrieve status of USB Switch
		//
		public abstract bool IsEnableUSB();
		#endregion

		#region Interface:IDisposable member method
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
			if (!IsDisposed)
			{
				// We are disposed.
				IsDisposed = true;
			}
		}
		#endregion
	}
}
