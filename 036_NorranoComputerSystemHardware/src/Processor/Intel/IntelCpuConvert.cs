/*
 * Converts strings and numbers to IntelCodeNames and IntelSocketTypes values, with Unknown as the
 * fallback. Strings are matched case-insensitively against the name each enum value prints as, and
 * numbers are cast directly once they pass a bound check.
 */
namespace Norrano.ComputerSystemHardware.Processor.Intel
{
	using System;
	using Norrano.Processor.Intel;

    public static class IntelCpuConvert
    {
        public static IntelCodeNames ToCodeName(String value)
        {
            IntelCodeNames pCodeName = IntelCodeNames.Unknown;
            
            if(value.Length == 0)
			{
				return pCodeName;
			}

			foreach (IntelCodeNames item in Enum.GetValues(typeof(IntelCodeNames)))
			{
				
				// An empty string has already returned Unknown. "Haswell-E/EP" is also accepted as
				// HaswellE, and the first value in enum order that matches wins.
				if (String.Compare(value, item.ToString(), true) == 0 || 
                    (item == IntelCodeNames.HaswellE && String.Compare(value, "Haswell-E/EP", true)==0))
				{
                    pCodeName = item;
					break;
				}
			}

			
			return pCodeName;
        }
        public static IntelCodeNames ToCodeName(UInt32 value)
        {
			int count = 0;
            IntelCodeNames pCodeName = IntelCodeNames.Unknown;
			count = Enum.GetNames(typeof( IntelCodeNames)).Length;

			// A value at or above the count of declared names gives Unknown. Below that count the
			// number is cast unchanged, so 10 gives Skylake.
			if(value >= count )
			{
				return pCodeName;
			}
			
			pCodeName =(IntelCodeNames)value;

			return pCodeName;


        }


		public static IntelSocketTypes ToSocket(String value)
		{
            IntelSocketTypes pSocket = IntelSocketTypes.Unknown;

			if(value.Length == 0)
			{
				return pSocket;
			}

			// This is the same case-insensitive match as the string ToCodeName, without the extra
			// spelling, and no match leaves Unknown.
			foreach (IntelSocketTypes item in Enum.GetValues(typeof(IntelSocketTypes)))
			{
				if (String.Compare(value, item.ToString(), true) == 0)
				{
					pSocket = item;
					break;
				}
			}

			
			return pSocket;
		}
		public static IntelSocketTypes ToSocket(UInt32 value)
		{
			int count = 0;
            IntelSocketTypes pSocket = IntelSocketTypes.Unknown;
			count = Enum.GetNames(typeof(IntelSocketTypes)).Length;

			// This uses the same bound by name count as the numeric code-name overload.
			if(value >= count)
			{
				return pSocket;
			}
			
			pSocket =(IntelSocketTypes)value;

			return pSocket;
		}
    }
}
