using System;
using System.Linq;

namespace Norrano.ComputerSystemHardware.Storage.Controllers.RealTek.FirmwareModules
{
	/// <summary>
	/// Realtek firmware version base
	/// </summary>
	internal class RealTekFirmwareVersionBase
	{
		/// <summary>
		/// Default Firmware image binary file length
		/// </summary>
		protected const int VAL_DEFAULT_LENGTH = 8;

		/// <summary>
		/// Firmware revision
		/// </summary>
		protected string m_firmwareRevisionText;

		/// <summary>
		/// Constructor
		/// </summary>
		public RealTekFirmwareVersionBase()
		{
			// A default instance has empty text, an Unknown model and version 0.0. The naming
			// rulers treat Unknown as a parse failure.
			m_firmwareRevisionText = string.Empty;
			Model = RealTekControllerChipModels.Unknown;
			FirmwareVersion = new Version();
		}

		/// <summary>
		/// Text
		/// </summary>
		public string Text
		{
			get
			{
				return m_firmwareRevisionText;
			}
			set
			{
				m_firmwareRevisionText = value;
			}
		}

		/// <summary>
		/// Model
		/// </summary>
		public virtual RealTekControllerChipModels Model
		{
			get;
			protected set;
		}

		/// <summary>
		/// Firmware version picked from FW revision
		/// </summary>
		public virtual Version FirmwareVersion
		{
			get;
			protected set;
		}
	}
}
