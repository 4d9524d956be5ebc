/*
 * Maps a numeric health number to a motherboard form factor (ATX, MicroATX or MiniITX) and a group
 * identification description, with one overload each for the Intel and AMD description types. The
 * checked To overloads look the number up through a vendor group parser. They then map the parsed
 * group identification through a fixed switch, and fall back to a rule based on the description's
 * temperature input count for any group the switch does not list. The ToWithoutCheck overloads
 * skip the switch: they build a description from a shared basic parser, add the running
 * processor's code name and socket type, and apply the same temperature-count fallback. Every
 * public method starts its outputs at null and ATX, so an unknown or zero group leaves the caller
 * with ATX.
 */
using Norrano.EnvironmentControl.Common.Mainboard.GroupNumber;
using Norrano.EnvironmentControl.Common.Mainboard.GroupNumber.Amd;
using Norrano.EnvironmentControl.Common.Mainboard.GroupNumber.Intel;
using Norrano.Processor;
using Norrano.Processor.Amd;
using Norrano.Processor.Intel;

namespace Norrano.EnvironmentControl.Common.Mainboard
{
	/// <summary>
	/// Holds no fields of its own; every member is static and hands results back through out
	/// parameters rather than return values.
	/// </summary>
	public static class MotherboardFormFactorConverter
	{
		/// <summary>
		/// Intel form-factor lookup built from two lookups on the same health number.
		/// GetDescription supplies the description that is passed out, and its
		/// TemperatureInputCount drives the fallback. MotherboardGroupParser.To supplies the
		/// identification the switch matches on. For example, a number parsed as MGID_30020407
		/// yields MiniITX. A number parsed as an identification no case lists, with a temperature
		/// input count of 3, yields MicroATX through the generic Intel rule.
		/// </summary>
		public static void To(ulong targetHealthNumber, out MotherboardGroupIdentificationDescription pCurrentGroupIdentificationDescription, out MotherboardFormFactors pCurrentFormFactor)
		{
			// This starting value only matters if both table checks fail; once they pass it is
			// replaced by the parser's result.
			var currentGroupIdentification = MotherboardGroupIdentification.MGID_Unknown;
			pCurrentGroupIdentificationDescription = null;
			// ATX is the result on every early return below, so a number with no table entry still
			// produces a form factor. Callers can tell this case apart only by the description
			// being null or carrying GroupNumber 0.
			pCurrentFormFactor = MotherboardFormFactors.ATX;

			// 檢查「Norrano ON/OFF（Health數字、晶片數、基板型態）」表格。
			MotherboardGroupParser.GetDescription(targetHealthNumber, out pCurrentGroupIdentificationDescription);
			// A missing table entry ends the lookup here, leaving a null description and ATX.
			if (pCurrentGroupIdentificationDescription == null)
			{
				return;
			}
			// A zero group number ends the lookup like a missing entry, but the description from
			// GetDescription is still passed out. Callers must therefore check GroupNumber rather
			// than only testing for null.
			if (pCurrentGroupIdentificationDescription.GroupNumber == 0ul)
			{
				return;
			}

			// Only reached with a non-null description whose group number is non-zero. The
			// identification is parsed separately from the same health number rather than read
			// from the description.
			currentGroupIdentification = MotherboardGroupParser.To(targetHealthNumber);
			switch (currentGroupIdentification)
			{
				// Each case group fixes the form factor for its identifications regardless of
				// temperature input count. Order among the groups does not matter, because each
				// label matches one exact value and C# rejects a value listed twice in a switch. A
				// new identification therefore belongs to exactly one group.
				case MotherboardGroupIdentification.MGID_10020407:
				case MotherboardGroupIdentification.MGID_10030407:
					pCurrentFormFactor = MotherboardFormFactors.MicroATX;
					break;

				// Assigning ATX again still has an effect: listing these identifications keeps
				// them out of the default branch. There, a temperature input count of 1 to 4 would
				// turn them into MicroATX, so removing such a case changes the result for those
				// boards.
				case MotherboardGroupIdentification.MGID_10040607:
				case MotherboardGroupIdentification.MGID_10050607:
				case MotherboardGroupIdentification.MGID_1006090B:
				case MotherboardGroupIdentification.MGID_1008090B:
					pCurrentFormFactor = MotherboardFormFactors.ATX;
					break;

				case MotherboardGroupIdentification.MGID_20050809:
				case MotherboardGroupIdentification.MGID_2005080B:
				case MotherboardGroupIdentification.MGID_2008090B:
				case MotherboardGroupIdentification.MGID_2108090B:
				case MotherboardGroupIdentification.MGID_2208090B:
					pCurrentFormFactor = MotherboardFormFactors.ATX;
					break;

				case MotherboardGroupIdentification.MGID_2308090B:
				case MotherboardGroupIdentification.MGID_2408090B:
					pCurrentFormFactor = MotherboardFormFactors.ATX;
					break;

				case MotherboardGroupIdentification.MGID_30020407:
				case MotherboardGroupIdentification.MGID_30030407:
					// MiniITX is produced only by explicit cases like this one; the generic
					// temperature-count rules never return it.
					pCurrentFormFactor = MotherboardFormFactors.MiniITX;
					break;

				case MotherboardGroupIdentification.MGID_30040607:
					pCurrentFormFactor = MotherboardFormFactors.MicroATX;
					break;

				case MotherboardGroupIdentification.MGID_30050607:
				case MotherboardGroupIdentification.MGID_3008090B:
					pCurrentFormFactor = MotherboardFormFactors.ATX;
					break;

				case MotherboardGroupIdentification.MGID_31020407:
					pCurrentFormFactor = MotherboardFormFactors.MiniITX;
					break;

				case MotherboardGroupIdentification.MGID_31050607:
				case MotherboardGroupIdentification.MGID_3108090B:
				case MotherboardGroupIdentification.MGID_32050607:
					pCurrentFormFactor = MotherboardFormFactors.ATX;
					break;

				case MotherboardGroupIdentification.MGID_40030307:
					pCurrentFormFactor = MotherboardFormFactors.MiniITX;
					break;

				case MotherboardGroupIdentification.MGID_41030607:
					pCurrentFormFactor = MotherboardFormFactors.MicroATX;
					break;

				case MotherboardGroupIdentification.MGID_5008090A:
				case MotherboardGroupIdentification.MGID_5108090A:
					pCurrentFormFactor = MotherboardFormFactors.ATX;
					break;

				case MotherboardGroupIdentification.MGID_60020407:
				case MotherboardGroupIdentification.MGID_60040607:
				case MotherboardGroupIdentification.MGID_61020407:
				case MotherboardGroupIdentification.MGID_63030607:
					pCurrentFormFactor = MotherboardFormFactors.MicroATX;
					break;

				case MotherboardGroupIdentification.MGID_60030407:
				case MotherboardGroupIdentification.MGID_60040407:
					pCurrentFormFactor = MotherboardFormFactors.MiniITX;
					break;

				case MotherboardGroupIdentification.MGID_60050607:
				case MotherboardGroupIdentification.MGID_6008090B:
				case MotherboardGroupIdentification.MGID_61050607:
				case MotherboardGroupIdentification.MGID_6108090A:
				case MotherboardGroupIdentification.MGID_6208090B:
				case MotherboardGroupIdentification.MGID_6306090B:
				case MotherboardGroupIdentification.MGID_6308090B:
				case MotherboardGroupIdentification.MGID_6406090B:
				case MotherboardGroupIdentification.MGID_6508090B:
					pCurrentFormFactor = MotherboardFormFactors.ATX;
					break;

				case MotherboardGroupIdentification.MGID_70020407:
				case MotherboardGroupIdentification.MGID_70040607:
					pCurrentFormFactor = MotherboardFormFactors.MicroATX;
					break;

				case MotherboardGroupIdentification.MGID_70030407:
				case MotherboardGroupIdentification.MGID_70030607:
				case MotherboardGroupIdentification.MGID_70040407:
					pCurrentFormFactor = MotherboardFormFactors.MiniITX;
					break;

				case MotherboardGroupIdentification.MGID_70050607:
				case MotherboardGroupIdentification.MGID_70060607:
				case MotherboardGroupIdentification.MGID_7008090B:
				case MotherboardGroupIdentification.MGID_7106090B:
				case MotherboardGroupIdentification.MGID_7108090B:
				case MotherboardGroupIdentification.MGID_710A090A:
				case MotherboardGroupIdentification.MGID_710A090B:
				case MotherboardGroupIdentification.MGID_72050607:
				case MotherboardGroupIdentification.MGID_7208090B:
				case MotherboardGroupIdentification.MGID_720A090B:
				case MotherboardGroupIdentification.MGID_7308090B:
				case MotherboardGroupIdentification.MGID_730A090B:
					pCurrentFormFactor = MotherboardFormFactors.ATX;
					break;

				// The MicroATX and ATX groups that follow are the longest Intel lists. Moving an
				// identification between them changes only its form factor, not its description.
				case MotherboardGroupIdentification.MGID_80020406:
				case MotherboardGroupIdentification.MGID_80020407:
				case MotherboardGroupIdentification.MGID_80030406:
				case MotherboardGroupIdentification.MGID_80030407:
				case MotherboardGroupIdentification.MGID_80040606:
				case MotherboardGroupIdentification.MGID_80040607:
				case MotherboardGroupIdentification.MGID_81030407:
				case MotherboardGroupIdentification.MGID_81040606:
				case MotherboardGroupIdentification.MGID_81040607:
					pCurrentFormFactor = MotherboardFormFactors.MicroATX;
					break;

				case MotherboardGroupIdentification.MGID_80050606:
				case MotherboardGroupIdentification.MGID_80050607:
				case MotherboardGroupIdentification.MGID_80060606:
				case MotherboardGroupIdentification.MGID_80060607:
				case MotherboardGroupIdentification.MGID_8008090A:
				case MotherboardGroupIdentification.MGID_8008090B:
				case MotherboardGroupIdentification.MGID_800A0909:
				case MotherboardGroupIdentification.MGID_800A090A:
				case MotherboardGroupIdentification.MGID_81050607:
				case MotherboardGroupIdentification.MGID_8108090A:
				case MotherboardGroupIdentification.MGID_810A090A:
					pCurrentFormFactor = MotherboardFormFactors.ATX;
					break;

				case MotherboardGroupIdentification.MGID_90030406:
				case MotherboardGroupIdentification.MGID_90030407:
				case MotherboardGroupIdentification.MGID_90040606:
				case MotherboardGroupIdentification.MGID_90040607:
				case MotherboardGroupIdentification.MGID_91030406:
				case MotherboardGroupIdentification.MGID_91030407:
				case MotherboardGroupIdentification.MGID_91040606:
					pCurrentFormFactor = MotherboardFormFactors.MicroATX;
					break;

				case MotherboardGroupIdentification.MGID_90050606:
				case MotherboardGroupIdentification.MGID_90050607:
				case MotherboardGroupIdentification.MGID_90060606:
				case MotherboardGroupIdentification.MGID_90060607:
				case MotherboardGroupIdentification.MGID_9008090A:
				case MotherboardGroupIdentification.MGID_9008090B:
				case MotherboardGroupIdentification.MGID_900A0909:
				case MotherboardGroupIdentification.MGID_900A090A:
				case MotherboardGroupIdentification.MGID_91050606:
				case MotherboardGroupIdentification.MGID_91060606:
				case MotherboardGroupIdentification.MGID_91060607:
				case MotherboardGroupIdentification.MGID_9108090A:
				case MotherboardGroupIdentification.MGID_910A090A:
					pCurrentFormFactor = MotherboardFormFactors.ATX;
					break;

				case MotherboardGroupIdentification.MGID_A0020407:
				case MotherboardGroupIdentification.MGID_A0030407:
				case MotherboardGroupIdentification.MGID_A0030607:
				case MotherboardGroupIdentification.MGID_A0040607:
					pCurrentFormFactor = MotherboardFormFactors.MicroATX;
					break;

				case MotherboardGroupIdentification.MGID_A0050607:
				case MotherboardGroupIdentification.MGID_A0060607:
				case MotherboardGroupIdentification.MGID_A008090B:
				case MotherboardGroupIdentification.MGID_A009090B:
				case MotherboardGroupIdentification.MGID_A00A080B:
				case MotherboardGroupIdentification.MGID_A00A090B:
				case MotherboardGroupIdentification.MGID_A00B090B:
					pCurrentFormFactor = MotherboardFormFactors.ATX;
					break;

				case MotherboardGroupIdentification.MGID_A1020407:
				case MotherboardGroupIdentification.MGID_A1030607:
				case MotherboardGroupIdentification.MGID_A1040607:
					pCurrentFormFactor = MotherboardFormFactors.MicroATX;
					break;

				case MotherboardGroupIdentification.MGID_A1060607:
				case MotherboardGroupIdentification.MGID_A108090B:
				case MotherboardGroupIdentification.MGID_A10A090B:
					pCurrentFormFactor = MotherboardFormFactors.ATX;
					break;

				case MotherboardGroupIdentification.MGID_A2030607:
					pCurrentFormFactor = MotherboardFormFactors.MicroATX;
					break;

				case MotherboardGroupIdentification.MGID_B0030607:
					pCurrentFormFactor = MotherboardFormFactors.MicroATX;
					break;

				case MotherboardGroupIdentification.MGID_B0060607:
				case MotherboardGroupIdentification.MGID_B008090B:
				case MotherboardGroupIdentification.MGID_B00A090B:
				case MotherboardGroupIdentification.MGID_B00B090B:
				case MotherboardGroupIdentification.MGID_B108090B:
					pCurrentFormFactor = MotherboardFormFactors.ATX;
					break;

				default:
					{
						// Any identification not listed above, including MGID_Unknown if the
						// parser returns it, falls back to the Intel rule on the description's
						// temperature input count. A count of 1 to 4 gives MicroATX; any other
						// value, 0 and 5 or more included, leaves ATX.
						RetrieveFormFactor4Generic4Intel(pCurrentGroupIdentificationDescription.TemperatureInputCount, out pCurrentFormFactor);
						break;
					}
			}
		}

		/// <summary>
		/// AMD counterpart of the Intel overload, with the same early returns and the same two
		/// lookups, here through AmdMotherboardGroupParser. It has its own identification set and
		/// the AMD fallback, which treats up to 5 temperature inputs as MicroATX. A name found in
		/// both enums need not map the same way: MGID_30040607 is MicroATX on the Intel path but
		/// ATX here.
		/// </summary>
		public static void To(ulong targetHealthNumber, out AmdMotherboardGroupIdentificationDescription pCurrentGroupIdentificationDescription, out MotherboardFormFactors pCurrentFormFactor)
		{
			var currentGroupIdentification = AmdMotherboardGroupIdentification.MGID_Unknown;
			pCurrentGroupIdentificationDescription = null;
			pCurrentFormFactor = MotherboardFormFactors.ATX;

			// 檢查「Norrano ON/OFF（Health數字、晶片數、基板型態）」表格。
			AmdMotherboardGroupParser.GetDescription(targetHealthNumber, out pCurrentGroupIdentificationDescription);
			// As on the Intel path, a missing entry returns null and ATX. A zero group number
			// returns the looked-up description together with ATX.
			if (pCurrentGroupIdentificationDescription == null)
			{
				return;
			}
			if (pCurrentGroupIdentificationDescription.GroupNumber == 0ul)
			{
				return;
			}

			// Only reached for a non-null description with a non-zero group number. The switch
			// then decides the form factor, or the default branch does if no case lists the
			// identification.
			currentGroupIdentification = AmdMotherboardGroupParser.To(targetHealthNumber);
			switch (currentGroupIdentification)
			{
				// Same layout as the Intel switch: each identification appears in exactly one case
				// group, and explicit ATX groups keep their identifications away from the
				// temperature-count fallback.
				case AmdMotherboardGroupIdentification.MGID_10020507:
				case AmdMotherboardGroupIdentification.MGID_10030507:
					pCurrentFormFactor = MotherboardFormFactors.MicroATX;
					break;

				case AmdMotherboardGroupIdentification.MGID_10040607:
				case AmdMotherboardGroupIdentification.MGID_10050607:
				case AmdMotherboardGroupIdentification.MGID_1008090B:
				case AmdMotherboardGroupIdentification.MGID_11050607:
					pCurrentFormFactor = MotherboardFormFactors.ATX;
					break;

				case AmdMotherboardGroupIdentification.MGID_12020507:
					pCurrentFormFactor = MotherboardFormFactors.MicroATX;
					break;

				case AmdMotherboardGroupIdentification.MGID_2008090D:
				case AmdMotherboardGroupIdentification.MGID_2108090D:
				case AmdMotherboardGroupIdentification.MGID_2208090D:
					pCurrentFormFactor = MotherboardFormFactors.ATX;
					break;

				case AmdMotherboardGroupIdentification.MGID_30020507:
				case AmdMotherboardGroupIdentification.MGID_30030507:
					pCurrentFormFactor = MotherboardFormFactors.MicroATX;
					break;

				case AmdMotherboardGroupIdentification.MGID_30040607:
				case AmdMotherboardGroupIdentification.MGID_30050607:
				case AmdMotherboardGroupIdentification.MGID_30080907:
				case AmdMotherboardGroupIdentification.MGID_3008090B:
					pCurrentFormFactor = MotherboardFormFactors.ATX;
					break;

				case AmdMotherboardGroupIdentification.MGID_31020507:
				case AmdMotherboardGroupIdentification.MGID_31030507:
				case AmdMotherboardGroupIdentification.MGID_31040607:
					pCurrentFormFactor = MotherboardFormFactors.MicroATX;
					break;

				case AmdMotherboardGroupIdentification.MGID_31050607:
				case AmdMotherboardGroupIdentification.MGID_3108090B:
					pCurrentFormFactor = MotherboardFormFactors.ATX;
					break;

				case AmdMotherboardGroupIdentification.MGID_32020507:
				case AmdMotherboardGroupIdentification.MGID_32030507:
					pCurrentFormFactor = MotherboardFormFactors.MicroATX;
					break;

				case AmdMotherboardGroupIdentification.MGID_32040607:
				case AmdMotherboardGroupIdentification.MGID_32050607:
					pCurrentFormFactor = MotherboardFormFactors.ATX;
					break;

				case AmdMotherboardGroupIdentification.MGID_40030407:
					pCurrentFormFactor = MotherboardFormFactors.MicroATX;
					break;

				case AmdMotherboardGroupIdentification.MGID_40050607:
				case AmdMotherboardGroupIdentification.MGID_4008090A:
				case AmdMotherboardGroupIdentification.MGID_4008090B:
				case AmdMotherboardGroupIdentification.MGID_4108090B:
				case AmdMotherboardGroupIdentification.MGID_4208090B:
				case AmdMotherboardGroupIdentification.MGID_4308090B:
					pCurrentFormFactor = MotherboardFormFactors.ATX;
					break;

				case AmdMotherboardGroupIdentification.MGID_5008090B:
				case AmdMotherboardGroupIdentification.MGID_5108090B:
				case AmdMotherboardGroupIdentification.MGID_5108090A:
				case AmdMotherboardGroupIdentification.MGID_5208090B:
					pCurrentFormFactor = MotherboardFormFactors.ATX;
					break;

				case AmdMotherboardGroupIdentification.MGID_60030507:
				case AmdMotherboardGroupIdentification.MGID_61020507:
				case AmdMotherboardGroupIdentification.MGID_61030507:
				case AmdMotherboardGroupIdentification.MGID_61040507:
					pCurrentFormFactor = MotherboardFormFactors.MicroATX;
					break;

				case AmdMotherboardGroupIdentification.MGID_60050607:
				case AmdMotherboardGroupIdentification.MGID_6008090B:
				case AmdMotherboardGroupIdentification.MGID_61050607:
				case AmdMotherboardGroupIdentification.MGID_6108090B:
					pCurrentFormFactor = MotherboardFormFactors.ATX;
					break;

				case AmdMotherboardGroupIdentification.MGID_70020507:
				case AmdMotherboardGroupIdentification.MGID_70030507:
				case AmdMotherboardGroupIdentification.MGID_71020507:
				case AmdMotherboardGroupIdentification.MGID_71030507:
					pCurrentFormFactor = MotherboardFormFactors.MicroATX;
					break;

				case AmdMotherboardGroupIdentification.MGID_70050607:
				case AmdMotherboardGroupIdentification.MGID_71050607:
					pCurrentFormFactor = MotherboardFormFactors.ATX;
					break;

				case AmdMotherboardGroupIdentification.MGID_80030407:
					pCurrentFormFactor = MotherboardFormFactors.MicroATX;
					break;

				case AmdMotherboardGroupIdentification.MGID_80060607:
				case AmdMotherboardGroupIdentification.MGID_8008090A:
				case AmdMotherboardGroupIdentification.MGID_800A090A:
				case AmdMotherboardGroupIdentification.MGID_8108090A:
					pCurrentFormFactor = MotherboardFormFactors.ATX;
					break;

				case AmdMotherboardGroupIdentification.MGID_90030406:
				case AmdMotherboardGroupIdentification.MGID_90030506:
				case AmdMotherboardGroupIdentification.MGID_90030606:
					pCurrentFormFactor = MotherboardFormFactors.MicroATX;
					break;

				case AmdMotherboardGroupIdentification.MGID_90040507:
					pCurrentFormFactor = MotherboardFormFactors.MicroATX;
					break;

				case AmdMotherboardGroupIdentification.MGID_90040606:
				case AmdMotherboardGroupIdentification.MGID_90050506:
				case AmdMotherboardGroupIdentification.MGID_90050606:
				case AmdMotherboardGroupIdentification.MGID_90060507:
				case AmdMotherboardGroupIdentification.MGID_90060606:
				case AmdMotherboardGroupIdentification.MGID_90080909:
				case AmdMotherboardGroupIdentification.MGID_90090909:
				case AmdMotherboardGroupIdentification.MGID_900A0909:
					pCurrentFormFactor = MotherboardFormFactors.ATX;
					break;

				case AmdMotherboardGroupIdentification.MGID_91030506:
					pCurrentFormFactor = MotherboardFormFactors.MicroATX;
					break;

				// On this path MiniITX comes only from this identification and the next one.
				// Anything reaching the default branch becomes MicroATX or ATX.
				case AmdMotherboardGroupIdentification.MGID_91040606:
					pCurrentFormFactor = MotherboardFormFactors.MiniITX;
					break;

				case AmdMotherboardGroupIdentification.MGID_92040606:
					pCurrentFormFactor = MotherboardFormFactors.MiniITX;
					break;

				case AmdMotherboardGroupIdentification.MGID_9A0A0908:
				case AmdMotherboardGroupIdentification.MGID_9A0B0908:
				case AmdMotherboardGroupIdentification.MGID_910A0909:
					pCurrentFormFactor = MotherboardFormFactors.ATX;
					break;

				case AmdMotherboardGroupIdentification.MGID_A0030506:
				case AmdMotherboardGroupIdentification.MGID_A0030507:
				case AmdMotherboardGroupIdentification.MGID_A0030607:
				case AmdMotherboardGroupIdentification.MGID_A0040507:
				case AmdMotherboardGroupIdentification.MGID_A0040607:
					pCurrentFormFactor = MotherboardFormFactors.MicroATX;
					break;

				case AmdMotherboardGroupIdentification.MGID_A0050507:
				case AmdMotherboardGroupIdentification.MGID_A0050607:
				case AmdMotherboardGroupIdentification.MGID_A0060507:
				case AmdMotherboardGroupIdentification.MGID_A0060607:
				case AmdMotherboardGroupIdentification.MGID_A0080908:
				case AmdMotherboardGroupIdentification.MGID_A008090A:
				case AmdMotherboardGroupIdentification.MGID_A00A0908:
				case AmdMotherboardGroupIdentification.MGID_A00A090A:
				case AmdMotherboardGroupIdentification.MGID_A00B090A:
				case AmdMotherboardGroupIdentification.MGID_A00C0908:
				case AmdMotherboardGroupIdentification.MGID_A00C090A:
					pCurrentFormFactor = MotherboardFormFactors.ATX;
					break;

				case AmdMotherboardGroupIdentification.MGID_A1030507:
				case AmdMotherboardGroupIdentification.MGID_A1040507:
					pCurrentFormFactor = MotherboardFormFactors.MicroATX;
					break;

				case AmdMotherboardGroupIdentification.MGID_A108090A:
				case AmdMotherboardGroupIdentification.MGID_A10A090A:
				case AmdMotherboardGroupIdentification.MGID_A208090A:
				case AmdMotherboardGroupIdentification.MGID_A20A090A:
					pCurrentFormFactor = MotherboardFormFactors.ATX;
					break;

				case AmdMotherboardGroupIdentification.MGID_A3080908:
				case AmdMotherboardGroupIdentification.MGID_A308090A:
				case AmdMotherboardGroupIdentification.MGID_A408090A:
					pCurrentFormFactor = MotherboardFormFactors.ATX;
					break;

				default:
					{
						// Fallback for AMD identifications not listed above: a temperature input
						// count of 1 to 5 gives MicroATX, and anything else keeps ATX. For
						// example, a count of 5 gives MicroATX here but would give ATX on the
						// Intel path.
						RetrieveFormFactor4Generic4Amd(pCurrentGroupIdentificationDescription.TemperatureInputCount, out pCurrentFormFactor);
						break;
					}
			}
		}

		/// <summary>
		/// 遇到「PlatformNumber（平臺號碼）與SpecialCaseNumber（特殊案例號碼）」以下狀況時，要停用檢查，並直接回傳學表格資料。
		/// 1、特殊案例號碼為「2」：因為該「規則參照項次」沒有用到「其他類型」的「規則」。
		/// </summary>
		/// <param name="targetHealthNumber"></param>
		/// <param name="pCurrentGroupIdentificationDescription"></param>
		/// <param name="pCurrentFormFactor"></param>
		public static void ToWithoutCheck(ulong targetHealthNumber, out MotherboardGroupIdentificationDescription pCurrentGroupIdentificationDescription, out MotherboardFormFactors pCurrentFormFactor)
		{
			// Intel form factor without the per-group mapping. The health number goes through
			// MotherboardGroupBasicParser instead of the Intel group parser, and the basic fields
			// are copied into a new Intel description. The current processor's code name and
			// socket type are added, and only the generic temperature-count rule sets the form
			// factor. Since no identification switch runs, a board the checked overload would
			// classify as MiniITX comes out as MicroATX or ATX here.
			MotherboardGroupIdentificationBasicDescription currentBasicGroupIdentificationDescription = null;
			uint signature = 0u;
			IntelCodeNames intelCodeName = IntelCodeNames.Unknown;
			IntelSocketTypes intelSocketType = IntelSocketTypes.Unknown;
			pCurrentGroupIdentificationDescription = null;
			// Same defaults as the checked overload, returned unchanged if either table check
			// below fails.
			pCurrentFormFactor = MotherboardFormFactors.ATX;

			// 查詢「Norrano ON/OFF（Health數字、晶片數、基板型態）」表格。
			MotherboardGroupBasicParser.ToDescription(targetHealthNumber, out currentBasicGroupIdentificationDescription);

			if (currentBasicGroupIdentificationDescription == null)
			{
				return;
			}
			// Unlike the checked overload, a zero group number returns a null description here,
			// because the Intel description is built only after both checks pass.
			if (currentBasicGroupIdentificationDescription.GroupNumber == 0ul)
			{
				return;
			}

			// 建置「Intel Motherboard Group Identification Description（Intel主機板組別鑑別描述）」
			// 的實體。
			pCurrentGroupIdentificationDescription = new MotherboardGroupIdentificationDescription
			{
				GroupNumber = currentBasicGroupIdentificationDescription.GroupNumber,
				PlatformNumber = currentBasicGroupIdentificationDescription.PlatformNumber,
				SpecialCaseNumber = currentBasicGroupIdentificationDescription.SpecialCaseNumber,
				FanControlCount = currentBasicGroupIdentificationDescription.FanControlCount,
				TemperatureInputCount = currentBasicGroupIdentificationDescription.TemperatureInputCount,
				VoltageInputCount = currentBasicGroupIdentificationDescription.VoltageInputCount,
			};

			// 依照晶片數來分出主機板型態。
			RetrieveIntelCPUInfo(out signature, out intelCodeName, out intelSocketType);
			// The CPU query runs only after the table checks pass, so a failed lookup never reads
			// processor information. Code name and socket type describe the processor the program
			// runs on, not anything derived from the health number.
			pCurrentGroupIdentificationDescription.CodeName = intelCodeName;
			pCurrentGroupIdentificationDescription.SocketType = intelSocketType;

			// The form factor depends only on the TemperatureInputCount copied from the basic
			// entry: a count of 4 gives MicroATX and a count of 6 gives ATX.
			RetrieveFormFactor4Generic4Intel(pCurrentGroupIdentificationDescription.TemperatureInputCount, out pCurrentFormFactor);
		}

		/// <summary>
		/// 遇到「PlatformNumber（平臺號碼）與SpecialCaseNumber（特殊案例號碼）」以下狀況時，要停用檢查，並直接回傳學表格資料。
		/// 1、特殊案例號碼為「2」：因為該「規則參照項次」沒有用到「其他類型」的「規則」。
		/// </summary>
		/// <param name="targetHealthNumber"></param>
		/// <param name="pCurrentGroupIdentificationDescription"></param>
		/// <param name="pCurrentFormFactor"></param>
		public static void ToWithoutCheck(ulong targetHealthNumber, out AmdMotherboardGroupIdentificationDescription pCurrentGroupIdentificationDescription, out MotherboardFormFactors pCurrentFormFactor)
		{
			// AMD variant of the unchecked lookup. The same MotherboardGroupBasicParser table as
			// the Intel variant supplies the basic fields. These are copied into a new AMD
			// description along with the AMD code name and socket type, and the AMD
			// temperature-count rule decides the form factor.
			MotherboardGroupIdentificationBasicDescription currentBasicGroupIdentificationDescription = null;
			uint signature = 0u;
			AmdCodeNames amdCodeName = AmdCodeNames.Unknown;
			AmdSocketTypes amdSocketType = AmdSocketTypes.Unknown;
			pCurrentGroupIdentificationDescription = null;
			pCurrentFormFactor = MotherboardFormFactors.ATX;

			// 查詢「Norrano ON/OFF（Health數字、晶片數、基板型態）」表格。
			MotherboardGroupBasicParser.ToDescription(targetHealthNumber, out currentBasicGroupIdentificationDescription);

			if (currentBasicGroupIdentificationDescription == null)
			{
				return;
			}
			// A zero group number also returns a null description here, since the AMD description
			// is created only after this check.
			if (currentBasicGroupIdentificationDescription.GroupNumber == 0ul)
			{
				return;
			}

			// 建置「AMD Motherboard Group Identification Description（AMD主機板組別鑑別描述）」的實
			// 體。
			pCurrentGroupIdentificationDescription = new AmdMotherboardGroupIdentificationDescription
			{
				GroupNumber = currentBasicGroupIdentificationDescription.GroupNumber,
				PlatformNumber = currentBasicGroupIdentificationDescription.PlatformNumber,
				SpecialCaseNumber = currentBasicGroupIdentificationDescription.SpecialCaseNumber,
				FanControlCount = currentBasicGroupIdentificationDescription.FanControlCount,
				TemperatureInputCount = currentBasicGroupIdentificationDescription.TemperatureInputCount,
				VoltageInputCount = currentBasicGroupIdentificationDescription.VoltageInputCount,
			};

			// 依照晶片數來分出主機板型態。
			RetrieveAmdCPUInfo(out signature, out amdCodeName, out amdSocketType);
			// Code name and socket type come from decoding the running processor's signature with
			// the AMD parser, independent of the health number.
			pCurrentGroupIdentificationDescription.CodeName = amdCodeName;
			pCurrentGroupIdentificationDescription.SocketType = amdSocketType;

			// For the same basic entry, a temperature input count of 5 gives MicroATX here, where
			// the Intel variant would give ATX.
			RetrieveFormFactor4Generic4Amd(pCurrentGroupIdentificationDescription.TemperatureInputCount, out pCurrentFormFactor);
		}

		/// <summary>
		/// （Intel平臺，通用規則）透過晶片數，判斷主機板型態。
		/// </summary>
		/// <param name="targetTemperatureInputCount"></param>
		/// <param name="pCurrentFormFactor"></param>
		private static void RetrieveFormFactor4Generic4Intel(int targetTemperatureInputCount, out MotherboardFormFactors pCurrentFormFactor)
		{
			// Generic Intel rule: the result starts at ATX and switches to MicroATX only for a
			// temperature input count of 1, 2, 3 or 4. Zero, negative counts and counts of 5 or
			// more stay ATX, and MiniITX is never returned.
			pCurrentFormFactor = MotherboardFormFactors.ATX;

			switch (targetTemperatureInputCount)
			{
				case 1:
				case 2:
				case 3:
				case 4:
					pCurrentFormFactor = MotherboardFormFactors.MicroATX;
					break;
			}
		}

		/// <summary>
		/// （AMD平臺，通用規則）透過晶片數，判斷主機板型態。
		/// </summary>
		/// <param name="targetTemperatureInputCount"></param>
		/// <param name="pCurrentFormFactor"></param>
		private static void RetrieveFormFactor4Generic4Amd(int targetTemperatureInputCount, out MotherboardFormFactors pCurrentFormFactor)
		{
			// Generic AMD rule: like the Intel rule, but the MicroATX range extends to 5. So a
			// count of 5 is MicroATX here and ATX on the Intel side, while 0, negatives and 6 or
			// more stay ATX.
			pCurrentFormFactor = MotherboardFormFactors.ATX;

			switch (targetTemperatureInputCount)
			{
				case 1:
				case 2:
				case 3:
				case 4:
				case 5:
					pCurrentFormFactor = MotherboardFormFactors.MicroATX;
					break;
			}
		}

		/// <summary>
		/// 解析「Intel CPU（Intel中央處理器）」資訊。
		/// </summary>
		/// <param name="pSignature"></param>
		/// <param name="pCodeName"></param>
		/// <param name="pSocketType"></param>
		private static void RetrieveIntelCPUInfo(out uint pSignature, out IntelCodeNames pCodeName, out IntelSocketTypes pSocketType)
		{
			// Reads the running processor's signature through ProcessorInterpretor, then decodes
			// it with IntelCPUParser into a code name and socket type. The starting values are
			// always replaced, since both calls receive these variables as out arguments.
			var processorVendors = ProcessorVendors.Intel;
			pSignature = 0u;
			pCodeName = IntelCodeNames.Unknown;
			pSocketType = IntelSocketTypes.Unknown;

			ProcessorInterpretor.GetManuature(out processorVendors, out pSignature);

			IntelCPUParser.ToCodeName(pSignature, out pCodeName, out pSocketType);
		}

		/// <summary>
		/// 解析「AMD CPU（AMD中央處理器）」資訊。
		/// </summary>
		/// <param name="pSignature"></param>
		/// <param name="pCodeName"></param>
		/// <param name="pSocketType"></param>
		private static void RetrieveAmdCPUInfo(out uint pSignature, out AmdCodeNames pCodeName, out AmdSocketTypes pSocketType)
		{
			// Same two-step query as the Intel helper, except that AmdCPUParser decodes the
			// signature into an AMD code name and socket type. The starting values are replaced
			// because both calls take them as out arguments.
			var processorVendors = ProcessorVendors.Intel;
			pSignature = 0u;
			pCodeName = AmdCodeNames.Unknown;
			pSocketType = AmdSocketTypes.Unknown;

			ProcessorInterpretor.GetManuature(out processorVendors, out pSignature);

			AmdCPUParser.ToCodeName(pSignature, out pCodeName, out pSocketType);
		}
	}
}
