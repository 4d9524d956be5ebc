/*
 * Decides, for ITE Super I/O chips found on the LPC bus, which BIOS decode usage applies and
 * builds the ISA bridge manager that goes with it. Each public entry point creates its own
 * IT8XXXFinder and returns false when the finder cannot be created. It then combines chip
 * presence, the chip model and whether the main controller's ECHWMM MMIO is enabled. The usage
 * queries return true once the chips are found even when the chosen usage is None, so callers must
 * read the out value as well as the result. The manager queries take a base address either from
 * the IT8688E's EC MMIO register or from the H2RAM smart fan curve.
 */
using DPCI = Norrano.ComputerSystemHardware.PCI.ISABridge;
using ITHSF = Norrano.EnvironmentControl.LowPinCount.ITE.IT87xxModel.H2RAM.Fan;

namespace Norrano.EnvironmentControl.LowPinCount.ITE
{
	internal static class IT8XXXLPCBIOSDecodeFinder
    {
		// Find
		public static bool Find(
			LPCBIOSDecodeDeviceTypes superIoDeviceType,
			out LPCBIOSDecodeUsages pBIOSDecodeUsage
			)
		{
			bool res = false;
			pBIOSDecodeUsage = LPCBIOSDecodeUsages.None;

			// The finder created here is only checked for null; the per-chip helpers below create
			// their own Third-version finders, so this one is not passed on.
			IT8XXXFinder v_Finder = IT8XXXFinder.CreateInstance(IT8XXXFinderVersionTypes.Second);
			if (
				v_Finder == null
                )
            {
				return res;
            }

			switch (superIoDeviceType)
            {
				case LPCBIOSDecodeDeviceTypes.SuperIO1st:
					{
						res = Find4SuperIO1st(
							out pBIOSDecodeUsage
							);
						break;
					}
				case LPCBIOSDecodeDeviceTypes.SuperIO2nd:
					{
						res = Find4SuperIO2nd(
							out pBIOSDecodeUsage
							);
						break;
					}
				// Any other device type, including the default enum value, yields false with usage
				// None.
				default:
					{
						res = false;
						break;
					}
            }

			return res;
		}

		public static bool Find(
			LPCBIOSDecodeDeviceTypes superIoDeviceType, 
			out DPCI.ISABridgeSwitchManagement pISABridgeManager
			)
		{
			bool res = false;
			bool isWantIdentifyMainController = false;
			IT8XXXFinder v_Finder = null;

			Norrano.EnvironmentControl.LowPinCount.ITE.IT8XXXBase v_IT8XXX = null;

			Norrano.EnvironmentControl.LowPinCount.ITE.IT86xxModel.MMIO.IT8688ECMMIO v_IT8688ECMMIO = null;

			// Decode
			DPCI.LPCDeviceTypes v_LPCDeviceTypes = default(DPCI.LPCDeviceTypes);

			// IT87xx
			ITHSF.MultiCurves.ITH2RamSmartFanMultiCurve v_ITH2RamSmartFanMultiCurve = null;

			int v_FunctionStartAddress = 0;
			int v_FunctionEndAddress = 0;

			pISABridgeManager = null;

			// The default enum value names no device, so no manager is built and false is
			// returned.
			if (
				superIoDeviceType == default(LPCBIOSDecodeDeviceTypes)
				)
            {
				return res;
            }

			// Only SuperIO1st takes the main-controller path; every other non-default value, such
			// as SuperIO2nd, takes the H2RAM path below.
			isWantIdentifyMainController = superIoDeviceType == LPCBIOSDecodeDeviceTypes.SuperIO1st;

			// The cast keeps the underlying numeric value, so the two enums must give their device
			// types matching values.
			v_LPCDeviceTypes = (DPCI.LPCDeviceTypes)superIoDeviceType;

			v_Finder = IT8XXXFinder.CreateInstance(IT8XXXFinderVersionTypes.Second);
			if (
				v_Finder == null
				)
            {
				return res;
            }

			// Both paths need ECHWMM MMIO enabled on the main controller; without it no switch
			// manager is made and false is returned.
			if (
				!v_Finder.IsMainControllerECHWMMMIOEnable()
				)
            {
				return res;
            }

			if(isWantIdentifyMainController)
            {
				res = v_Finder.Find(
					isWantIdentifyMainController,
					out v_IT8XXX
					);
				if (
					!res
					)
                {
					return res;
                }

				if (
					v_IT8XXX == null
					)
				{
					res = false;
					return res;
				}

				// Only an IT8688E yields a manager; for any other model res stays true while
				// pISABridgeManager stays null, so callers should check both.
				switch (v_IT8XXX.ChipModel)
				{
					case ChipModels.IT8688E:
						{
							v_IT8688ECMMIO = (Norrano.EnvironmentControl.LowPinCount.ITE.IT86xxModel.MMIO.IT8688ECMMIO)v_IT8XXX;

							if (
								v_IT8688ECMMIO != null
								)
							{
								pISABridgeManager = DPCI.ISABridgeSwitchManagement.CreateInstance(
									v_LPCDeviceTypes,
									(uint)v_IT8688ECMMIO.ECMMIO.RegisterValue
									);
							}
							break;
						}
				}
			}
            else
            {
				// H2RAM path: the smart fan multi-curve found here supplies the H2RAM base address
				// that the switch manager is built from.
				res = v_Finder.Find(
					out v_ITH2RamSmartFanMultiCurve,
					out v_FunctionStartAddress,
					out v_FunctionEndAddress
					);
				if (
					res
					)
				{
					pISABridgeManager = DPCI.ISABridgeSwitchManagement.CreateInstance(
						v_LPCDeviceTypes,
						v_ITH2RamSmartFanMultiCurve.H2RAMBaseAddressSet.RegisterValue.Value
						);
				}
			}

			return res;
		}

		/// <summary>
		/// Succeeds only when ECHWMM MMIO is disabled and a non-main controller is found, and then
		/// returns the static ISABridgeManagement.Instance.
		/// </summary>
		public static bool Find(out DPCI.ISABridgeManagement pISABridgeManager)
        {
			bool res = false;

			IT8XXXFinder v_Finder = null;

			Norrano.EnvironmentControl.LowPinCount.ITE.IT8XXXBase v_IT8XXX = null;

			pISABridgeManager = null;

			v_Finder = IT8XXXFinder.CreateInstance(IT8XXXFinderVersionTypes.Second);
			if (
				v_Finder == null
				)
			{
				return res;
			}

			// This is the opposite of the check in the switch overload: an enabled ECHWMM MMIO
			// makes this overload return false.
			if (
				v_Finder.IsMainControllerECHWMMMIOEnable()
				)
			{
				return res;
			}

			res = v_Finder.Find(
				false,
				out v_IT8XXX
				);
			if (
				!res
				)
			{
				return res;
			}

			if (
				v_IT8XXX == null
				)
			{
				res = false;
				return res;
			}

			pISABridgeManager = DPCI.ISABridgeManagement.Instance;

			return res;

		}

		// Find4CommonRule
		public static bool Find4CommonRule(
			out LPCBIOSDecodeUsages pBIOSDecodeUsage
			)
		{
			// Decides the usage from chip presence and ECHWMM state alone, without looking at chip
			// models.
			bool res = false;
			IT8XXXFinder v_Finder = null;

			bool v_Has1STChipExist = false;
			bool v_Has2NDChipExist = false;

			pBIOSDecodeUsage = LPCBIOSDecodeUsages.None;

			v_Finder = IT8XXXFinder.CreateInstance(IT8XXXFinderVersionTypes.Second);

			if (
				v_Finder == null
                )
            {
				return res;
            }

			v_Has1STChipExist = v_Finder.IsExist();
			v_Has2NDChipExist = v_Finder.IsSecondaryExist();

			// 檢查 1ST or 2ND SuperIO 的存在
			if (
				!v_Has1STChipExist
                )
            {
				return res;
            }

			if (
				!v_Has1STChipExist &&
				!v_Has2NDChipExist
				)
			{
				return res;
			}

			// From here the result is true even when the usage below ends up None.
			res = true;

			// 檢查 LPC ECHWMM 是否有被啟用
			if (
				v_Finder.IsMainControllerECHWMMMIOEnable()
				)
			{
				// The first chip is known to exist here, so with ECHWMM enabled the usage is
				// always SwitchECMMIO.
				if (
					(
						v_Has1STChipExist &&
						v_Has2NDChipExist
					)
					||
					(
						v_Has1STChipExist
					)
					)
				{
					pBIOSDecodeUsage = LPCBIOSDecodeUsages.SwitchECMMIO;
				}
				else
				{
					pBIOSDecodeUsage = LPCBIOSDecodeUsages.None;
				}
			}
            else // 未有 LPC ECHWMM
            {
				// Without ECHWMM, Switch needs both chips; for example, first chip present and
				// second absent gives true with usage None.
				if (
					(
						v_Has1STChipExist &&
						v_Has2NDChipExist
					)
				)
				{
					pBIOSDecodeUsage = LPCBIOSDecodeUsages.Switch;
				}
				else
				{
					pBIOSDecodeUsage = LPCBIOSDecodeUsages.None;
				}
			}

			return res;
		}

		// Find4SuperIO1st
		public static bool Find4SuperIO1st(
			out LPCBIOSDecodeUsages pBIOSDecodeUsage
			)
		{
			// Identifies the main controller through a Third-version finder and picks a usage from
			// its chip model.
			bool res = false;

			IT8XXXFinder v_Finder = null;

			bool v_WantIdentifyMainController = false;

			Norrano.EnvironmentControl.LowPinCount.ITE.IT8XXXBase v_IT8XXX = null;

			pBIOSDecodeUsage = LPCBIOSDecodeUsages.None;

			v_Finder = IT8XXXFinder.CreateInstance(IT8XXXFinderVersionTypes.Third);

			if (
				v_Finder == null
                )
            {
				return res;
            }

			v_WantIdentifyMainController = true;

			res = v_Finder.Find(
				v_WantIdentifyMainController,
				out v_IT8XXX
				);

			if (
				!res
				)
			{
				return res;
			}

			res = true;
			switch(v_IT8XXX.ChipModel)
            {
				// IT8686E and IT8688E get SwitchECMMIO only when ECHWMM MMIO is enabled, and None
				// otherwise.
				case ChipModels.IT8686E:
				case ChipModels.IT8688E:
					{
						if (
							v_Finder.IsMainControllerECHWMMMIOEnable()
							)
						{
							if (
								res
								)
							{
								pBIOSDecodeUsage = LPCBIOSDecodeUsages.SwitchECMMIO;
							}
							else
							{
								pBIOSDecodeUsage = LPCBIOSDecodeUsages.None;
							}
						}
                        else
                        {
							pBIOSDecodeUsage = LPCBIOSDecodeUsages.None;
						}

						break;
					}
				// These listed models and any unknown model get None while the method still
				// returns true.
				case ChipModels.IT8689E:
				case ChipModels.IT8696E:
				case ChipModels.IT8698E:
				default:
                    {
						// IT8696E / IT8698E BIOS Decode fixed has conflict 2E/2F
						pBIOSDecodeUsage = LPCBIOSDecodeUsages.None;
						break;
                    }
            }

			return res;
		}

		// Find4SuperIO2nd
		private static bool Find4SuperIO2nd(out LPCBIOSDecodeUsages pBIOSDecodeUsage)
        {
			// Needs both the main controller and a second chip; the usage then depends only on the
			// second chip's model.
			bool res = false;

			IT8XXXFinder v_Finder = null;

			bool v_WantIdentifyMainController = false;

			Norrano.EnvironmentControl.LowPinCount.ITE.IT8XXXBase v_1STSuperIO = null;

			Norrano.EnvironmentControl.LowPinCount.ITE.IT8XXXBase v_2NDSuperIO = null;

			pBIOSDecodeUsage = LPCBIOSDecodeUsages.None;

			v_Finder = IT8XXXFinder.CreateInstance(IT8XXXFinderVersionTypes.Third);

			if (
				v_Finder == null
				)
			{
				return res;
			}

			// 先找 1ST 
			v_WantIdentifyMainController = true;

			// A missing main controller ends the search with false before the second chip is
			// looked up.
			res = v_Finder.Find(
				v_WantIdentifyMainController,
				out v_1STSuperIO
				);

			if (
				!res
				)
			{
				return res;
			}

			// 再找 2ND [目前 H2RAM SuperIO] 
			v_WantIdentifyMainController = false;

			res = v_Finder.Find(
				v_WantIdentifyMainController,
				out v_2NDSuperIO
				);

			if (
				!res
				)
			{
				return res;
			}

			res = true;

			// IT8790F, IT8791E and IT8795E get SwitchECMMIO when ECHWMM MMIO is enabled and Switch
			// when it is not; any other second chip gets None.
			switch (v_2NDSuperIO.ChipModel)
			{
				case ChipModels.IT8790F:
				case ChipModels.IT8791E:
				case ChipModels.IT8795E:
					{
						if (
							v_Finder.IsMainControllerECHWMMMIOEnable()
							)
						{
							if (
								res
								)
							{
								pBIOSDecodeUsage = LPCBIOSDecodeUsages.SwitchECMMIO;
							}
							else
							{
								pBIOSDecodeUsage = LPCBIOSDecodeUsages.None;
							}
						}
						else
						{
							if (
								res
								)
							{
								pBIOSDecodeUsage = LPCBIOSDecodeUsages.Switch;
							}
							else
							{
								pBIOSDecodeUsage = LPCBIOSDecodeUsages.None;
							}
						}
						break;
					}
				default:
					{
						pBIOSDecodeUsage = LPCBIOSDecodeUsages.None;
						break;
					}
			}

			return res;
		}
	}
}
