namespace Norrano.NativeFunctions
{
	/// <summary>
	/// Pairs a handle with a raw pointer; neither is owned or freed here.
	/// </summary>
	public class YCCPageAddress
	{
		/// <summary>
		/// The handle.
		/// </summary>
		public ulong dwHandle { get; set; }

		/// <summary>
		/// The p void.
		/// </summary>
		public System.IntPtr pVoid { get; set; }

		public YCCPageAddress()
		{
		}

	}
}
