using Norrano.NativeAPI;

namespace Norrano.SystemInformation.Mainboard
{
	/// <summary>
	/// To mark this object as a singleton. The board's group numbers come from its firmware: a
	/// software SMI CMD_GET_MB_GROUPID (0xB300 + function) with the SMI port in EDX; function 100
	/// is the smart-fan group number, 101 the LED group number.
	/// </summary>
	public class MotherboardGroupNumber
	{
		private static MotherboardGroupNumber m_instance;

		public MotherboardGroupNumber()
		{
			GroupNumber = 0;
			LedNumber = 0;
		}

		public static MotherboardGroupNumber Instance
		{
			// Lazily created without locking, so two threads reaching this first may each build a
			// separate instance and cache.
			get { return m_instance ?? (m_instance = new MotherboardGroupNumber()); }
		}

		public ulong GroupNumber { get; set; }

		public ulong LedNumber { get; set; }

		public void GetGroupNumber(out ulong pGroupNumber)
		{
			pGroupNumber = 0;
			// Zero doubles as "not yet read", so a board that reports group 0 is asked the
			// firmware again on every call.
			if (GroupNumber != 0)
			{
				pGroupNumber = GroupNumber;
				return;
			}

			// On failure the out value stays 0 and nothing is cached, so a later call retries.
			if (!RetrieveGroupNumber(0xB364, out pGroupNumber))
			{
				return;
			}

			GroupNumber = pGroupNumber;
		}

		/// <summary>
		/// The LED group number (SMI function 101), cached as GetGroupNumber caches the fan group.
		/// </summary>
		public void GetLedNumber(out ulong pLedNumber)
		{
			pLedNumber = 0;
			if (LedNumber != 0)
			{
				pLedNumber = LedNumber;
				return;
			}

			if (!RetrieveGroupNumber(0xB365, out pLedNumber))
			{
				return;
			}

			LedNumber = pLedNumber;
		}

		private bool RetrieveGroupNumber(uint command, out ulong pGroupNumber)
		{
			var result = false;
			uint eax = 0;
			uint ebx = 0;
			uint ecx = 0;
			uint edx = 0;
			uint esi = 0;
			uint edi = 0;
			uint flag = 0;
			pGroupNumber = 0;

			try
			{
				eax = command; /// #define CMD_GET_MB_GROUPID 0xB364
				edx = 178;
				ecx = 0;
				ebx = 0;
				esi = 0;
				edi = 0;
				flag = 0;

				var ret = NativeYccMethods.SMICmd(
					ref eax, ref ebx, ref ecx, ref edx,
					ref esi, ref edi, ref flag);
				if (!ret)
				{
					return result;
				}

				// The firmware reports status back in eax; only 0 means the group number in ebx is
				// valid.
				if (eax != 0)
				{
					return result;
				}

				pGroupNumber = ebx;
				result = true;
			}
			catch
			{
				result = false;
			}

			return result;
		}
	}
}
