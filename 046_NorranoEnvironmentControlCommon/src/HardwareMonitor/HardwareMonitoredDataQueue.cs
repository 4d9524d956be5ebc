/*
 * Smooths sound readings by remembering the last three or four samples and judging the newest by
 * which of them are exactly zero. A newest value that breaks an established pattern is replaced by
 * an earlier sample carrying the newest timestamp, while readings of other types pass through as
 * clones. The queue, its capacity and the checks share one lock object, taken by Enqueue and by
 * the Capacity setter.
 */
namespace Norrano.EnvironmentControl.Common.HardwareMonitor
{
	#region ... Using ...

	using System;
	using System.Collections.Generic;
	using System.Linq;

	#endregion ~Using ...

	public class HardwareMonitoredDataQueue
	{
		/// <summary>
		/// Stays null when the constructor rejects the capacity; Count, the Capacity setter and
		/// Enqueue each test for that.
		/// </summary>
		private Queue<HardwareMonitoredData> m_queue = null;
		private object m_queueLocker = null;

		private int m_capacity = 0;

		public HardwareMonitoredDataQueue() : this(capacity: 4) { }

		/// <summary>
		/// Only 3 or 4 are accepted; any other value leaves the object unsupported with no queue
		/// and a capacity of 0, and its Enqueue then always outputs null.
		/// </summary>
		public HardwareMonitoredDataQueue(int capacity)
		{
			m_queue = null;
			m_queueLocker = null;

			m_capacity = 0;

			this.IsSupported = false;

			switch (capacity)
			{
				case 3:
				case 4:
					this.IsSupported = true;
					break;
			}

			if (!this.IsSupported)
			{
				return;
			}

			m_queue = new Queue<HardwareMonitoredData>(capacity);
			m_queueLocker = new object();

			this.Capacity = capacity;
		}

		public bool IsSupported
		{
			get;
			private set;
		}

		public int Count
		{
			get
			{
				if (m_queue == null)
				{
					return 0;
				}

				return m_queue.Count;
			}
		}

		public int Capacity
		{
			get
			{
				return m_capacity;
			}
			// Shrinking a full queue drops the oldest samples first: with four stored and a new
			// capacity of 3, one is dequeued. Growing the capacity removes nothing.
			set
			{
				var originCapacity = 0;
				var totalRemove = 0;

				if (m_queue == null)
				{
					m_capacity = value;

					return;
				}

				lock (m_queueLocker)
				{
					originCapacity = m_capacity;
					m_capacity = value;

					if (m_queue.Count == 0)
					{
						return;
					}

					if (value >= originCapacity)
					{
						return;
					}

					if (m_queue.Count == originCapacity)
					{
						totalRemove = (originCapacity - value);

						for (
							var removalIndex = 0;
							removalIndex < totalRemove;
							removalIndex++)
						{
							m_queue.Dequeue();
						}
					}
				}
			}
		}

		public void Enqueue(HardwareMonitoredData sourceData, out HardwareMonitoredData destinationData)
		{
			var isValid = false;

			var indexOfReference = 0;
			var indexOfLatest = 0;

			destinationData = null;

			if (m_queue == null)
			{
				return;
			}

			// Non-sound readings are cloned straight to the output and never queued.
			if (sourceData.Type != SensorTypes.Sound || !this.IsSupported)
			{
				destinationData = (HardwareMonitoredData)sourceData.Clone();

				return;
			}

			// The oldest sample is dropped when the queue is full, the clone is appended, and a
			// snapshot ordered oldest to newest is judged by the check for the current capacity;
			// any other capacity counts as valid.
			lock (m_queueLocker)
			{
				if (m_queue.Count == this.Capacity)
				{
					m_queue.Dequeue();
				}

				m_queue.Enqueue((HardwareMonitoredData)sourceData.Clone());

				switch (this.Capacity)
				{
					case 3:
						// ToList copies the sequence but not the readings, so values a check
						// writes into list items also change the queued samples.
						isValid = this.CheckUsingCurrentValue4Capacity3(sourceData: m_queue.ToList(), pReferenceDataIndex: out indexOfReference);
						break;
					case 4:
						isValid = this.CheckUsingCurrentValue4Capacity4(sourceData: m_queue.ToList(), pReferenceDataIndex: out indexOfReference);
						break;
					default:
						isValid = true;
						break;
				}

				if (isValid)
				{
					destinationData = (HardwareMonitoredData)sourceData.Clone();
				}
                else
                {
					// When rejected, the output copies the reference sample the check chose but
					// takes the newest sample's detection time, so the stream keeps advancing in
					// time while repeating the earlier value.
					indexOfLatest = (m_queue.Count - 1);

					destinationData = (HardwareMonitoredData)m_queue.ElementAt<HardwareMonitoredData>(indexOfReference).Clone();
					destinationData.DetectionTime = m_queue.ElementAt<HardwareMonitoredData>(indexOfLatest).DetectionTime;
				}
			}
		}

		/// <summary>
		/// Marks each sample zero or not, oldest first. With three samples the newest is accepted
		/// when it matches at least one of the two earlier ones and rejected only when both earlier
		/// samples agree and it differs, e.g. values 4, 4, 0, where the output repeats sample 1
		/// (4). With two samples any change falls back to sample 0; fewer than two are always
		/// accepted.
		/// </summary>
		private bool CheckUsingCurrentValue4Capacity3(List<HardwareMonitoredData> sourceData, out int pReferenceDataIndex)
		{
			var bRet = true;

			var isZero_0 = false;
			var isZero_1 = false;
			var isZero_2 = false;

			pReferenceDataIndex = -1;

			if (sourceData.Count == 0)
			{
				return bRet;
			}

			if (sourceData.Count == 1)
            {
				return bRet;
            }

			switch (sourceData.Count)
			{
				case 3:
					isZero_0 = (sourceData[0].Value == 0);
					isZero_1 = (sourceData[1].Value == 0);
					isZero_2 = (sourceData[2].Value == 0);

					if (
						(isZero_0 && isZero_1 && isZero_2) ||
						(!isZero_0 && !isZero_1 && !isZero_2) ||
						(isZero_0 && !isZero_1 && !isZero_2) ||
						(!isZero_0 && isZero_1 && !isZero_2) ||
						(isZero_0 && !isZero_1 && isZero_2) ||
						(!isZero_0 && isZero_1 && isZero_2)
						)
					{
						bRet = true;
						pReferenceDataIndex = 2;
					}
					else
					{
						bRet = false;
						pReferenceDataIndex = 1;
					}
					break;
				case 2:
					isZero_0 = (sourceData[0].Value == 0);
					isZero_1 = (sourceData[1].Value == 0);

					if (isZero_0 && isZero_1 || !isZero_0 && !isZero_1)
					{
						bRet = true;
						pReferenceDataIndex = 1;
					}
					else
					{
						bRet = false;
						pReferenceDataIndex = 0;
					}
					break;
				case 1:
				default:
					bRet = true;
					if (sourceData.Count > 0)
					{
						pReferenceDataIndex = (sourceData.Count - 1);
					}
					break;
			}

			return bRet;
		}

		/// <summary>
		/// The pattern notes read isZero_0 to isZero_3 left to right, oldest first, 1 meaning a
		/// zero value. With four samples, eight patterns accept the newest; 1100 and 0011 fall back
		/// to sample 1; 0001, 0101, 1010 and 1110 fall back to sample 2.
		/// </summary>
		private bool CheckUsingCurrentValue4Capacity4(List<HardwareMonitoredData> sourceData, out int pReferenceDataIndex)
		{
			var bRet = true;

			var isZero_0 = false;
			var isZero_1 = false;
			var isZero_2 = false;
			var isZero_3 = false;

			pReferenceDataIndex = -1;

			if (sourceData.Count == 0)
			{
				return bRet;
			}

			if (sourceData.Count == 1)
            {
				return bRet;
            }

			switch (sourceData.Count)
			{
				case 4:
					isZero_0 = (sourceData[0].Value == 0);
					isZero_1 = (sourceData[1].Value == 0);
					isZero_2 = (sourceData[2].Value == 0);
					isZero_3 = (sourceData[3].Value == 0);

					if (
						(isZero_0 && isZero_1 && isZero_2 && isZero_3) ||
						(!isZero_0 && !isZero_1 && !isZero_2 && !isZero_3) ||
						(isZero_0 && !isZero_1 && !isZero_2 && !isZero_3) ||
						(!isZero_0 && isZero_1 && !isZero_2 && !isZero_3) ||
						(!isZero_0 && !isZero_1 && isZero_2 && !isZero_3) ||
						(!isZero_0 && isZero_1 && isZero_2 && isZero_3) ||  // (0111)
						(isZero_0 && !isZero_1 && isZero_2 && isZero_3) ||  // (1011)
						(isZero_0 && isZero_1 && !isZero_2 && isZero_3)     // (1101)
						)
					{
						bRet = true;
						pReferenceDataIndex = 3;
					}
					else if (
						(isZero_0 && isZero_1 && !isZero_2 && !isZero_3) ||  // (1100)
						(!isZero_0 && !isZero_1 && isZero_2 && isZero_3)     // (0011)
						)
					{
						bRet = false;
						pReferenceDataIndex = 1;
					}
					else if (
						(isZero_0 && !isZero_1 && !isZero_2 && isZero_3) // (1001)
						)
					{
						// This pattern and 0110 below overwrite both middle samples with sample
						// 0's value and answer sample 0; e.g. 0, 5, 6, 0 becomes 0, 0, 0, 0 in the
						// queue and the output value is 0.
						bRet = false;

						sourceData[1].Value = sourceData[0].Value;
						sourceData[2].Value = sourceData[0].Value;

						pReferenceDataIndex = 0;
					}
					else if (
						(!isZero_0 && isZero_1 && isZero_2 && !isZero_3)  // (0110)
						)
					{
						bRet = false;

						sourceData[1].Value = sourceData[0].Value;
						sourceData[2].Value = sourceData[0].Value;

						pReferenceDataIndex = 0;
					}
					else
					{
						bRet = false;
						pReferenceDataIndex = 2;
					}
					break;
				// While the queue fills to three, 111, 000, 010 and 101 accept the newest; 100 and
				// 011 fall back to sample 0; 110 and 001 fall back to sample 1.
				case 3:
					isZero_0 = (sourceData[0].Value == 0);
					isZero_1 = (sourceData[1].Value == 0);
					isZero_2 = (sourceData[2].Value == 0);

					if (
						(isZero_0 && isZero_1 && isZero_2) || // (111)
						(!isZero_0 && !isZero_1 && !isZero_2) || // (000)
						(!isZero_0 && isZero_1 && !isZero_2) || // (010)
						(isZero_0 && !isZero_1 && isZero_2) // (101)
						)
					{
						bRet = true;

						pReferenceDataIndex = 2;
					}
					else if (
						(isZero_0 && !isZero_1 && !isZero_2) ||  // (100)
						(!isZero_0 && isZero_1 && isZero_2)     // (011)
						)
					{
						bRet = false;

						pReferenceDataIndex = 0;
					}
					else
					{
						bRet = false;

						pReferenceDataIndex = 1;
					}
					break;
				// With two samples, a change between them falls back to sample 0.
				case 2:
					isZero_0 = (sourceData[0].Value == 0);
					isZero_1 = (sourceData[1].Value == 0);

					if (isZero_0 && isZero_1 || !isZero_0 && !isZero_1)
					{
						bRet = true;

						pReferenceDataIndex = 1;
					}
					else
					{
						bRet = false;

						pReferenceDataIndex = 0;
					}
					break;
				case 1:
				default:
					bRet = true;
					pReferenceDataIndex = 0;
					break;
			}

			return bRet;
		}
	}
}
