/*
 * Keeps a disk's media type both as the raw WMI text and as a DeviceMediaTypes value derived from
 * it. Assigning WmiMediaType is the only public way to change either, and it re-derives the enum
 * through ToMediaType, so the two stay in step. Clone copies only the text and lets the setter
 * recompute the enum.
 */
using System;
namespace Norrano.ComputerSystemHardware.Storage
{
	public class DeviceMediaInfo
	{
		private string m_mediaType;


		private DeviceMediaTypes m_eMediaType;


		public string WmiMediaType
		{
			get
			{
				return m_mediaType;
			}
			set
			{
				m_mediaType = value;
				m_eMediaType = ToMediaType(m_mediaType);
			}
		}


		public DeviceMediaTypes MediaType
		{
			get
			{
				return m_eMediaType;
			}
			private set
			{
				m_eMediaType = value;
			}
		}


		public DeviceMediaInfo()
		{
			m_mediaType = string.Empty;
			// Set directly rather than through WmiMediaType, so a new object starts as Unknown
			// with empty text.
			MediaType = DeviceMediaTypes.Unknown;
		}


		public virtual object Clone()
		{
			return new DeviceMediaInfo
			{
				WmiMediaType = WmiMediaType
			};
		}


		/// <summary>
		/// Matching is case-insensitive with invariant culture. For example, "removable MEDIA"
		/// yields RemovableMedia, and both "Fixed hard disk media" and "Fixed hard disk" yield
		/// FixedHardDisk. Null, whitespace or any other text yields Unknown.
		/// </summary>
		private DeviceMediaTypes ToMediaType(string mediaTypeText)
		{
			var enum_media_type = DeviceMediaTypes.Unknown;
			if (string.IsNullOrEmpty(mediaTypeText) || string.IsNullOrWhiteSpace(mediaTypeText)) {
				return enum_media_type;
			}

			if (string.Compare(mediaTypeText, @"External hard disk media", StringComparison.InvariantCultureIgnoreCase) == 0) {
				enum_media_type = DeviceMediaTypes.ExternalHardDiskMedia;
			}
			else if (string.Compare(mediaTypeText, @"Removable media", StringComparison.InvariantCultureIgnoreCase) == 0) {
				enum_media_type = DeviceMediaTypes.RemovableMedia;
			}
			else if (string.Compare(mediaTypeText, @"Fixed hard disk media", StringComparison.InvariantCultureIgnoreCase) == 0
				|| string.Compare(mediaTypeText, @"Fixed hard disk", StringComparison.InvariantCultureIgnoreCase) == 0) {
				enum_media_type = DeviceMediaTypes.FixedHardDisk;
			}

			return enum_media_type;
		}
	}
}
