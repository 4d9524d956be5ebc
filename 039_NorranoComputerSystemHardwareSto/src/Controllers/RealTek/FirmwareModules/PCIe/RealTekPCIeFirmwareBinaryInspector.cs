/*
 * Decides whether a firmware image file is for the same PCIe controller model as the firmware now
 * running. IsSameModel parses the current revision string through RealTekPCIeNamingRuler.To. It
 * then reads an 8-byte ASCII revision from a fixed offset in the image with
 * ExtractFirmwareInfoFromFilePath, parses that revision the same way, and compares only the two
 * Model values. Any of these give false: blank input, an Unknown source model, a revision that
 * cannot be parsed, or a missing, empty or too short file.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;

namespace Norrano.ComputerSystemHardware.Storage.Controllers.RealTek.FirmwareModules.PCIe
{
	/// <summary>
	/// Realtek PCIe firmware binary input
	/// </summary>
	internal static class RealTekPCIeFirmwareBinaryInspector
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
			RealTekPCIeFirmwareVersion currentChipInfo = null;
			RealTekPCIeFirmwareVersion newChipInfo = null;

			if (string.IsNullOrEmpty(currentFirmwareRevision) || string.IsNullOrWhiteSpace(currentFirmwareRevision))
			{
				return result;
			}

			if (string.IsNullOrEmpty(newBinaryFilePath) || string.IsNullOrWhiteSpace(newBinaryFilePath))
			{
				return result;
			}

			// sourceChipModel is only checked against Unknown here; the match itself uses the
			// models parsed from the two revision strings.
			if (sourceChipModel == RealTekControllerChipModels.Unknown)
			{
				return result;
			}

			RealTekPCIeNamingRuler.To(currentFirmwareRevision, out currentChipInfo);
			// The naming ruler leaves its output null both for a revision it cannot parse and for
			// one whose model comes out Unknown, so this one check covers both cases.
			if (currentChipInfo == null)
			{
				return result;
			}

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

			// Firmware version numbers are not compared on this path, so an older or newer image
			// of the same model also passes.
			result = true;

			return result;
		}

		/// <summary>
		/// Check if file name conform the FW model naming ruler 
		/// </summary>
		/// <param name="sourceBinaryFilePath"></param>
		/// <param name="destinationInfo"></param>
		public static void ExtractFirmwareInfoFromFilePathName(string sourceBinaryFilePath, out RealTekPCIeFirmwareVersion destinationInfo)
		{
			string splitedFolderNameText = string.Empty;
			string splitedFileNameText = string.Empty;
			string splitedExtensioniNameText = string.Empty;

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
		public static void ExtractFirmwareInfoFromFilePath(string sourceBinaryFilePath, out RealTekPCIeFirmwareVersion destinationInfo)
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

			// The file is opened read-only with FileShare.ReadWrite, so it can be read even while
			// another handle has it open for writing.
			using (var binaryRader = new BinaryReader(File.Open(sourceBinaryFilePath, FileMode.Open, FileAccess.Read, FileShare.ReadWrite)))
			{
				// 如果檔案存在，但是檔案內容是空的，則回傳
				if (binaryRader.BaseStream.Length <= 0)
				{
					return;
				}

				// The revision sits at a fixed byte offset. Seeking past the end of a file stream
				// is allowed, and the read that follows then returns fewer than 8 bytes.
				binaryRader.BaseStream.Seek(1048512, SeekOrigin.Begin);
				var tempValueBytes = binaryRader.ReadBytes(8);

				// 如果長度足夠的話...
				if (tempValueBytes.Count() == 8)
				{
					// Only a full 8-byte read is decoded, so a file that ends before the offset
					// plus 8 leaves destinationInfo null.
					RealTekPCIeNamingRuler.To(Encoding.ASCII.GetString(tempValueBytes), out destinationInfo);
				}
			}
		}
	}
}
