namespace OcButtonService.Utilities
{
	/// <summary>
	/// To mark this object as a singleton.
	/// </summary>
	internal class MotherboardGroupNumber
	{
		private static MotherboardGroupNumber m_instance;

		public MotherboardGroupNumber()
		{
			GroupNumber = 0;
		}

		public static MotherboardGroupNumber Instance
		{
			// Lazily created without locking, so two threads reaching this first may each build a
			// separate instance and cache.
			get { return m_instance ?? (m_instance = new MotherboardGroupNumber()); }
		}

		public ulong GroupNumber { get; set; }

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
			if (!RetrieveGroupNumber(out pGroupNumber))
			{
				return;
			}

			GroupNumber = pGroupNumber;
		}

		private bool RetrieveGroupNumber(out ulong pGroupNumber)
		{
			var result = false;
			ulong eax = 0;
			ulong ebx = 0;
			ulong ecx = 0;
			ulong edx = 0;
			ulong esi = 0;
			ulong edi = 0;
			ulong flag = 0;
			pGroupNumber = 0;

			try
			{
				eax = 0xB364; /// #define CMD_GET_MB_GROUPID 0xB364
				edx = 178;
				ecx = 0;
				ebx = 0;
				esi = 0;
				edi = 0;
				flag = 0;

				var ret = NativeYccV2X86Methods.SMICmd(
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
