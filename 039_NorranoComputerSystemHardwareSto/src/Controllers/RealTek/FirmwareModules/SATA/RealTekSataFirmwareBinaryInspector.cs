using System;
using System.IO;
using System.Linq;
using System.Text;

namespace Norrano.ComputerSystemHardware.Storage.Controllers.RealTek.FirmwareModules.SATA
{
	/// <summary>
	/// Realtek SATA firmware binary input
	/// </summary>
	internal static class RealTekSataFirmwareBinaryInspector
	{
		/// <summary>
		/// Check if binary file is suitable for the firmware
		/// </summary>
		/// <param name="sourceChipModel"></param>
		/// <param name="currentFirmwareRevision"></param>
		/// <param name="newBinaryFilePath"></param>
		/// <returns></returns>
		public static bool IsSameModel(RealTekControllerChipModels sourceChipModel, string currentFirmwareRevision, string newBinaryFilePath)
		{
			bool result = false;            
			RealTekSataFirmwareVersion currentChipInfo = null;
			RealTekSataFirmwareVersion newChipInfo = null;

			if (string.IsNullOrEmpty(currentFirmwareRevision) || string.IsNullOrWhiteSpace(currentFirmwareRevision))
			{
				return result;
			}

			if (string.IsNullOrEmpty(newBinaryFilePath) || string.IsNullOrWhiteSpace(newBinaryFilePath))
			{
				return result;
			}

			if (sourceChipModel == RealTekControllerChipModels.Unknown)
			{
				return result;
			}

			// A revision that parses to an Unknown model gives null here, and the check fails.
			RealTekSataNamingRuler.To(currentFirmwareRevision, out currentChipInfo);
			if (currentChipInfo == null)
			{
				return result;
			}

			// The image's revision is read from inside the file, not from its name.
			ExtractFirmwareInfoFromFilePath(newBinaryFilePath, out newChipInfo);
			if (newChipInfo == null)
			{
				return result;
			}

			// Just check general Model
			if (currentChipInfo.Model != newChipInfo.Model)
			{
				return result;
			}

			// Only the major version has to match, so a different minor version in the image is
			// accepted.
			if (currentChipInfo.FirmwareVersion.Major != newChipInfo.FirmwareVersion.Major)
			{
				return result;
			}

			result = true;

			return result;
		}

		/// <summary>
		/// Check if file name conform the FW model naming ruler 
		/// </summary>
		/// <param name="sourceBinaryFilePath"></param>
		/// <param name="destinationInfo"></param>
		public static void ExtractFirmwareInfoFromFilePathName(string sourceBinaryFilePath, out RealTekSataFirmwareVersion destinationInfo)
		{
			string splitedFolderNameText = string.Empty;
			string splitedFileNameText = string.Empty;
			string splitedExtensioniNameText = string.Empty;

			// Nothing beyond this guard runs, so destinationInfo always ends up null.
			destinationInfo = null;

			if (string.IsNullOrEmpty(sourceBinaryFilePath) || string.IsNullOrWhiteSpace(sourceBinaryFilePath))
			{
				return;
			}
		}

		/// <summary>
		/// Extract FW revision from binary file.
		/// </summary>
		/// <param name="sourceBinaryFilePath"></param>
		/// <param name="destinationInfo"></param>
		public static void ExtractFirmwareInfoFromFilePath(string sourceBinaryFilePath, out RealTekSataFirmwareVersion destinationInfo)
		{
			string rawFirmwareRevision = string.Empty;
			string splitedFolderNamePath = string.Empty;
			string splitedFileName = string.Empty;

			destinationInfo = null;

			// 如果輸入的路徑為空值或是空字串，則回傳
			if (string.IsNullOrEmpty(sourceBinaryFilePath) || string.IsNullOrWhiteSpace(sourceBinaryFilePath))
			{
				return;
			}

			// 如果檔案不存在，則回傳
			if (!File.Exists(sourceBinaryFilePath))
			{
				return;
			}

			// The file is opened for reading only and shared, so a read-only file or a file held
			// open by another process can still be read.
			using (var binaryRader = new BinaryReader(File.Open(sourceBinaryFilePath, FileMode.Open, FileAccess.Read, FileShare.ReadWrite)))
			{
				// 如果檔案存在，但是檔案內容是空的，則回傳
				if (binaryRader.BaseStream.Length <= 0)
				{
					return;
				}

				// The 8-byte revision string is read at a fixed offset of 344000 in SATA images. A
				// shorter file gives fewer than 8 bytes and fails the length check below.
				binaryRader.BaseStream.Seek(344000, SeekOrigin.Begin);
				var tempValueBytes = binaryRader.ReadBytes(8);

				// 如果長度足夠的話...
				if (tempValueBytes.Count() == 8)
				{
					// The bytes are decoded as ASCII, so any non-ASCII byte becomes '?' and the
					// revision is unlikely to parse.
					RealTekSataNamingRuler.To(Encoding.ASCII.GetString(tempValueBytes), out destinationInfo);
				}
			}
		}
	}
}
