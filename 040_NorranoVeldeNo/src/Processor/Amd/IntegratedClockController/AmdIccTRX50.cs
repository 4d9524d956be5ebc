/*
 * Drives the TRX50 base clock through a Renesas RC26008A programmable clock generator at address
 * 210 on SMBus, with the same structure as AmdIccAM5. The AmdIcc constructor runs first and sets
 * the chipset clock mode. This constructor then probes the generator and derives IsClockDisabled
 * and DeltaBaseClockInterval. SetBaseClock applies small changes live through the generator.
 * Changes beyond the interval, measured against the easy setup table's stored value, are written
 * to the table and set bRebootSystem.
 */
using System;

using Norrano.ComputerSystemHardware.PCI.BusProtocol.I2C;
using Norrano.VeldeNo.ClockGenerators;
using Norrano.VeldeNo.ClockGenerators.Renesas;
using Norrano.VeldeNo.Common;
using Norrano.VeldeNo.EasyFunctions;

namespace Norrano.VeldeNo.Processor.Amd.IntegratedClockController
{
	/// <summary>
	/// AMD TRX50 platform ICC class
	/// </summary>
	internal class AmdIccTRX50 : AmdIcc
	{
		/// <summary>
		/// Programmable clock generator object.
		/// </summary>
		private IProgrammableClock m_programmableClockMgr;

		/// <summary>
		/// Default Ctor.
		/// </summary>
		public AmdIccTRX50()
			: this(null)
		{
		}

		/// <summary>
		/// Override Ctor.
		/// </summary>
		/// <param name="oEasySetupTableManager"></param>
		public AmdIccTRX50(EasySetupTableManagement oEasySetupTableManager)
			: base(oEasySetupTableManager)
		{
			RenesasClockGeneratorModels currentClockGeneratorModel = RenesasClockGeneratorModels.Unknown;
			// This starting value is always replaced in the finally block below.
			DeltaBaseClockInterval = 3.0f;
			try
			{
				if (oEasySetupTableManager != null)
				{
					m_easySetupMgr = oEasySetupTableManager;
				}
				else
				{
					m_easySetupMgr = null;
				}
				//
				InitClockBufferObject(out currentClockGeneratorModel, out m_programmableClockMgr);
				//
				IsClockBufferSupported = (null != m_programmableClockMgr) && (m_programmableClockMgr.IsSupported);
				if (true == IsClockBufferSupported)
				{
					IsClockDisabled = false;
				}
				else
				{
					IsClockDisabled = true;
				}
			}
			catch
			{
				// An exception during the probe disables the clock, and the finally block then
				// sets the interval to 0.
				IsClockDisabled = true;
			}
			finally
			{
				if (false == IsClockDisabled)
				{
					double pNewDeltaBaseClockInterval = 0.0;
					RetrieveDeltaBaseClockInterval(currentClockGeneratorModel, out pNewDeltaBaseClockInterval);
					// The interval is 3.0 only for model RC26008A and 0 for any other model. With
					// 0, any nonzero change is treated as needing a reboot.
					DeltaBaseClockInterval = Math.Round(pNewDeltaBaseClockInterval, 1);
				}
				else
				{
					DeltaBaseClockInterval = 0f;
				}
			}
		}

		/// <summary>
		/// Delta of normal based clock, unit : MHz.
		/// </summary>
		public double DeltaBaseClockInterval { get; set; }
		#region ICC methods

		public override void GetBaseClock(out float pClockValue, out IccBaseClockRanges pClockRange)
		{
			uint bclkFrequency = 0;

			//output clock value.
			pClockValue = 100f;
			//output based clock range
			pClockRange = new IccBaseClockRanges();
			pClockRange.Precision = 2;

			// Returns the 100 default when the clock is disabled or in internal mode. Otherwise
			// the read's result is used without checking its bool.
			if (IsClockDisabled)
				return;

			if (InernalClockGen)
				return;

			try
			{
				RetrieveBaseClock4ExternalClockGen(out bclkFrequency);
				//
				pClockValue = bclkFrequency;
			}
			catch
			{
				throw;
			}
		}

		public override void SetBaseClock(float clockValue, out bool bRebootSystem)
		{
			bool bResult = false;

			bRebootSystem = false;

			// A request of exactly 0 does nothing; any exception in either path leaves
			// bRebootSystem false and is not rethrown.
			if (clockValue.Equals(0.00f))
				return;

			try
			{
				if (CheckReboot4BclkFrequencyWithEasySetupTabele(clockValue))
					UpdateBaseClockInEasySetupTable(clockValue, out bRebootSystem);
				else
					UpdateBaseClock(clockValue, out bResult);
			}
			catch
			{
				bRebootSystem = false;
			}
		}

		public override bool IsCauseSystemInstability(float clockValue)
		{
			return false;
		}

		public override bool IsRequireIncreaseDdrVoltage(float clockValue)
		{
			return false;
		}

		protected override bool RetrieveBaseClock4ExternalClockGen(out uint pBclkFrequency)
		{
			const float CLOCK_BUFFER_DESIRED_CLOCK_FREQUENCY = 100.0f;
			bool bResult = false;
			float localValue = CLOCK_BUFFER_DESIRED_CLOCK_FREQUENCY;

			// 100 is returned when there is no clock buffer or Initialize fails. A read value is
			// rounded to the nearest whole number, ties to even.
			pBclkFrequency = (uint)CLOCK_BUFFER_DESIRED_CLOCK_FREQUENCY;
			
			// Check to see if we have a clock buffer first
			if (IsClockBufferSupported && (null != m_programmableClockMgr) && (m_programmableClockMgr.IsSupported))
			{
				if (!m_programmableClockMgr.IsInitialize)
				{
					bResult = m_programmableClockMgr.Initialize();
					if (!bResult)
						return bResult;
				}

				m_programmableClockMgr.GetClock(out localValue);

				pBclkFrequency = System.Convert.ToUInt32(localValue);
				bResult = true;
			}
			// If there is no clock buffer then nothing to do
			else
			{
				bResult = true;
			}

			return bResult;
		}

		protected override bool UpdateBaseClock4ExternalClockGen(uint nBclkFrequency)
		{
			bool bResult = false;

			if (IsClockBufferSupported && (null != m_programmableClockMgr) && (m_programmableClockMgr.IsSupported))
			{
				if (!m_programmableClockMgr.IsInitialize)
				{
					// The generator is initialised lazily on first use; a failed Initialize
					// returns false before SetClock.
					bResult = m_programmableClockMgr.Initialize();
					if (!bResult)
						return bResult;
				}

				bResult = m_programmableClockMgr.SetClock(nBclkFrequency);
			}
			else
			{
				// If there is no clock buffer then nothing to do
				bResult = true;
			}

			return bResult;
		}

		private bool InitClockBufferObject(out RenesasClockGeneratorModels pCurrentClockGeneratorModel, out IProgrammableClock pNewProgrammableClock)
		{
			const byte DefaultRenesasClkGenAddress = 210;
			bool bResult = false;

			pCurrentClockGeneratorModel = RenesasClockGeneratorModels.Unknown;
			pNewProgrammableClock = null;
			//
			try
			{
				// 210 equals the 0xD2 device address the base class uses on SMBus.
				pNewProgrammableClock = new RenesasRC26008A(I2CControllerLocation.SMBus, DefaultRenesasClkGenAddress);
				bResult = (pNewProgrammableClock != null);
				//
				if (bResult && pNewProgrammableClock.IsSupported)
				{
					pCurrentClockGeneratorModel = RenesasClockGeneratorModels.RC26008A;
				}
			}
			catch
			{
				bResult = false;
			}

			return bResult;
		}

		private void RetrieveBaseClockInEasySetupTable(out float clockValue)
		{
			TuningConfigData pTuningConfigData = null;
			float nTmpValue = 0;
			float divisor = 0;
			//
			clockValue = 0.0f;
			try
			{
				//
				if (null == m_easySetupMgr)
				{
					m_easySetupMgr = EasySetupTableManagement.Instance;
				}
				m_easySetupMgr.GetBaseClock(out pTuningConfigData);
				// A positive CurrentValue is used, otherwise DefaultValue, and it is divided by
				// ValueRanges[0].Precision. For example, 10050 over 100 gives 100.5, matching the
				// hundredths that UpdateBaseClockInEasySetupTable stores.
				nTmpValue = (pTuningConfigData.CurrentValue > 0) ? pTuningConfigData.CurrentValue : pTuningConfigData.DefaultValue;
				divisor = pTuningConfigData.ValueRanges[0].Precision;
				//
				clockValue = nTmpValue / divisor;
			}
			catch
			{
				clockValue = 0.0f;
			}
		}

		private void RetrieveDeltaBaseClockInterval(RenesasClockGeneratorModels currentClockGeneratorModel, out double pNewDeltaBaseClockInterval)
		{
			pNewDeltaBaseClockInterval = 0.00d;
			//
			if (currentClockGeneratorModel == RenesasClockGeneratorModels.RC26008A)
			{
				// Only RC26008A has a nonzero interval.
				pNewDeltaBaseClockInterval = 3.00d;
			}
		}
		#endregion ICC methods

		#region Private methods
		private bool CheckReboot4BclkFrequencyWithEasySetupTabele(float clockValue)
		{
			bool bMustReboot = false;
			float prevClockValue = 0;
			float deltaValue = 0.000f;
			//
			try
			{
				RetrieveBaseClockInEasySetupTable(out prevClockValue);

				deltaValue = Math.Abs(prevClockValue - clockValue);

				if (deltaValue == 0.000f)
				{
					bMustReboot = false;
				}
				else
				{
					// For example, with 100.0 stored and an interval of 3.0, a request of 103
					// differs by exactly 3.0 and is written live, while 103.5 exceeds it and needs
					// a reboot. Any exception forces the reboot path.
					bMustReboot = (Math.Round(deltaValue, 3) > Math.Round(this.DeltaBaseClockInterval, 1));
				}
			}
			catch
			{
				bMustReboot = true;
			}
			//
			return bMustReboot;
		}

		private void UpdateBaseClock(float clockValue, out bool bRebootSystem)
		{
			bRebootSystem = false;
			
			// Check to see if we have a clock buffer first
			if (IsClockBufferSupported && (null != m_programmableClockMgr) && (m_programmableClockMgr.IsSupported))
			{
				if (!m_programmableClockMgr.IsInitialize)
				{
					// The result of Initialize is ignored and SetClock receives the unrounded
					// float; this path never asks for a reboot.
					m_programmableClockMgr.Initialize();
				}

				m_programmableClockMgr.SetClock(clockValue);
			}
		}
		#endregion Private methods
	}// internal class AmdIccTRX50 : AmdIcc
}
