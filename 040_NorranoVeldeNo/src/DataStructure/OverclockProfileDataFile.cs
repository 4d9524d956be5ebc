/*
 * Saves overclocking profiles as an XML file at FilePath and loads them back into per-category
 * lists. Write stamps the root with the profile index and the running processor's vendor, code
 * name and socket, appends one serialized element per list item, and swaps the result in through a
 * temporary file. Each Read overload forwards to one of two RetrieveConfigData variants. Each
 * variant clears the caller's lists, reads the root stamp, asks CheckRootAttribute whether it
 * matches the running processor, then sorts each child element into a list by its Type. The
 * four-list and five-list variants differ in how they report a missing file or a failed load.
 */
using Norrano.Processor;
using System;
using System.IO;
using System.Collections.Generic;
using System.Xml.Linq;

using Norrano.Xml;
using Norrano.ComputerSystemHardware.Processor;

namespace Norrano.VeldeNo.DataStructure
{
	/// <summary>
	/// The only state is FilePath; every read or write opens the file anew, so one instance can be
	/// reused for several loads and saves.
	/// </summary>
	public class OverclockProfileDataFile
	{
		protected const string STR_VENDOR_INTEL = "Intel";
		protected const string STR_VENDOR_AMD = "AMD";

		/// <summary>
		/// Write and RetriveRootAttribute share these names, so renaming one makes files that are
		/// already saved unreadable as far as the stamp goes.
		/// </summary>
		protected const string XML_ELEMENT_ROOT = "OverclockProfileDatas";
		protected const string XML_ATTRIBUTE_PROFILE_INDEX = "ProfileIndex";
        protected const string XML_ATTRIBUTE_PROFILE_VERSION = "ProfileVersion";
		protected const string XML_ATTRIBUTE_PROCESSOR_VENDOR = "CpuVendor";
		protected const string XML_ATTRIBUTE_PROCESSOR_CODENAME = "CpuCodeName";
		protected const string XML_ATTRIBUTE_PROCESSOR_SOCKET = "CpuSocket";

		/// <summary>
		/// Leaves FilePath empty, which makes Exists false and makes Write and the four-list load
		/// throw FileNotFoundException until a path is assigned.
		/// </summary>
		public OverclockProfileDataFile()
		{
			this.FilePath = string.Empty;
		}
		public OverclockProfileDataFile(string filePath)
		{
			this.FilePath = filePath;
		}

		public string FilePath
		{
			get;
			set;
		}
		/// <summary>
		/// An empty path reports false without reaching the file system.
		/// </summary>
		public bool Exists
		{
			get
			{
				if (this.FilePath.Length == 0)
					return false;

				return File.Exists(this.FilePath);
			}
		}
		#region Public Method
		/// <summary>
		/// Loads whatever the file holds: passes true to skip the compatibility check and drops the
		/// result, so a profile saved on another processor still fills the lists. A missing file
		/// throws, since this goes through the four-list variant.
		/// </summary>
		public void Read(ref List<OverclockProfileData>	pCoresDatas,
						 ref List<OverclockProfileData> pFrequencyDatas,
						 ref List<OverclockProfileData> pGraphicDatas,
						 ref List<OverclockProfileData> pVoltageDatas)
		{
			bool bCompatibleProfile = false;

			this.RetrieveConfigData(ref pCoresDatas,
									ref pFrequencyDatas,
									ref pGraphicDatas,
									ref pVoltageDatas,
									true, out bCompatibleProfile);

		}
		/// <summary>
		/// Same as the four-list load with the check skipped, but through the five-list variant,
		/// which leaves the lists as they were when the file is missing instead of throwing.
		/// </summary>
		public void Read(ref List<OverclockProfileData> pCoresDatas,
						 ref List<OverclockProfileData> pFrequencyDatas,
						 ref List<OverclockProfileData> pGraphicDatas,
						 ref List<OverclockProfileData> pVoltageDatas,
						 ref List<OverclockProfileData> pPowerDatas)
		{
			bool bCompatibleProfile = false;

			this.RetrieveConfigData(ref pCoresDatas,
									ref pFrequencyDatas,
									ref pGraphicDatas,
									ref pVoltageDatas,
									ref pPowerDatas,
									true, out bCompatibleProfile);
		}

		/// <summary>
		/// With bIgnoreCompatibleCheck false, an incompatible profile leaves the four lists cleared
		/// and empty; with true they are filled anyway. pbCompatibleProfile reports the match in
		/// both cases.
		/// </summary>
		public void Read(ref List<OverclockProfileData>	pCoresDatas,
						 ref List<OverclockProfileData> pFrequencyDatas,
						 ref List<OverclockProfileData> pGraphicDatas,
						 ref List<OverclockProfileData>	pVoltageDatas,
						 bool bIgnoreCompatibleCheck,
						 out bool pbCompatibleProfile)
		{
			this.RetrieveConfigData(ref pCoresDatas,
									ref pFrequencyDatas,
									ref pGraphicDatas,
									ref pVoltageDatas,
									bIgnoreCompatibleCheck, out pbCompatibleProfile);
		}

		public void Read(ref List<OverclockProfileData>	pCoresDatas,
						 ref List<OverclockProfileData> pFrequencyDatas,
						 ref List<OverclockProfileData> pGraphicDatas,
						 ref List<OverclockProfileData>	pVoltageDatas,
						 ref List<OverclockProfileData> pPowerDatas,
						 bool bIgnoreCompatibleCheck,
						 out bool pbCompatibleProfile)
		{
			this.RetrieveConfigData(ref pCoresDatas,
									ref pFrequencyDatas,
									ref pGraphicDatas,
									ref pVoltageDatas,
									ref pPowerDatas,
									bIgnoreCompatibleCheck, out pbCompatibleProfile);
		}

		/// <summary>
		/// Enforces the check by passing false, so a profile whose stamp does not match the running
		/// processor yields empty lists and pbCompatibleProfile false.
		/// </summary>
		public void Read(ref List<OverclockProfileData>	pCoresDatas,
						 ref List<OverclockProfileData> pFrequencyDatas,
						 ref List<OverclockProfileData> pGraphicDatas,
						 ref List<OverclockProfileData> pVoltageDatas,
						 out bool pbCompatibleProfile)
		{
			this.RetrieveConfigData(ref pCoresDatas,
									ref pFrequencyDatas,
									ref pGraphicDatas,
									ref pVoltageDatas,
									false, out pbCompatibleProfile);
		}


		/// <summary>
		/// Five-list form of the enforced check; power items are loaded only when the stamp
		/// matches.
		/// </summary>
		public void Read(ref List<OverclockProfileData>	pCoresDatas,
						 ref List<OverclockProfileData> pFrequencyDatas,
						 ref List<OverclockProfileData> pGraphicDatas,
						 ref List<OverclockProfileData>	pVoltageDatas,
						 ref List<OverclockProfileData> pPowerDatas,
						 out bool pbCompatibleProfile)
		{
			this.RetrieveConfigData(ref pCoresDatas,
									ref pFrequencyDatas,
									ref pGraphicDatas,
									ref pVoltageDatas,
									ref pPowerDatas,
									false, out pbCompatibleProfile);
		}

		/// <summary>
		/// Items are written in the fixed order cores, frequency, graphic, voltage under one root.
		/// Reading routes them back by each item's Type, so order matters only within a category.
		/// </summary>
		public void Write(int profileIndex,
						  ref List<OverclockProfileData>	coresDatas,
						  ref List<OverclockProfileData>	frequencyDatas,
						  ref List<OverclockProfileData>	graphicDatas,
						  ref List<OverclockProfileData>	voltageDatas)
		{
			GenericCPU			processor = null;
			XElement			xElementRoot = null;
			XElement			xElement = null;

			if (this.FilePath.Length == 0)
				throw new FileNotFoundException();
			// Graphic data may be empty, but a profile without cores, frequency or voltage entries
			// is refused before anything touches the disk.
			if (coresDatas.Count == 0 || frequencyDatas.Count == 0 || voltageDatas.Count == 0)
				throw new ArgumentException();

			try
			{
				// The stamp describes the processor this code runs on at save time, not anything
				// in the lists; CheckRootAttribute later compares a loaded stamp against the
				// processor running at that time.
				processor = new GenericCPU();

				xElementRoot = new XElement(XML_ELEMENT_ROOT,
										new XAttribute(XML_ATTRIBUTE_PROFILE_INDEX, profileIndex),
										new XAttribute(XML_ATTRIBUTE_PROCESSOR_VENDOR, processor.Vendor),
										new XAttribute(XML_ATTRIBUTE_PROCESSOR_CODENAME, processor.CodeName),
										new XAttribute(XML_ATTRIBUTE_PROCESSOR_SOCKET, processor.Socket));

				foreach (OverclockProfileData item in coresDatas)
				{
					xElement = XmlGenerater.ToXElement<OverclockProfileData>(item);
					xElementRoot.Add(xElement);
				}
				foreach (OverclockProfileData item in frequencyDatas)
				{
					xElement = XmlGenerater.ToXElement<OverclockProfileData>(item);
					xElementRoot.Add(xElement);
				}
				foreach (OverclockProfileData item in graphicDatas)
				{
					xElement = XmlGenerater.ToXElement<OverclockProfileData>(item);
					xElementRoot.Add(xElement);
				}
				foreach (OverclockProfileData item in voltageDatas)
				{
					xElement = XmlGenerater.ToXElement<OverclockProfileData>(item);
					xElementRoot.Add(xElement);
				}

				//	Save the new one first, then remove the file about the latest save.
				xElementRoot.Save(this.FilePath + ".tmp");
				// Example: for FilePath "oc.xml" the document goes to "oc.xml.tmp", the old
				// "oc.xml" is deleted, and the temp file is renamed into place. If Save throws,
				// the previous file is untouched. The delete is needed because File.Move throws
				// when the target already exists.
				if (File.Exists(this.FilePath))
					File.Delete(this.FilePath);
				File.Move(this.FilePath + ".tmp", this.FilePath);
			}
			catch
			{
				// Rethrows unchanged, so callers see the original exception and its stack trace.
				throw;
			}
		}
		/// <summary>
		/// Same as the four-list write, except that power items follow voltage; powerDatas, like
		/// graphicDatas, may be empty.
		/// </summary>
		public void Write(int profileIndex,
						  ref List<OverclockProfileData>	coresDatas,
						  ref List<OverclockProfileData>	frequencyDatas,
						  ref List<OverclockProfileData>	graphicDatas,
						  ref List<OverclockProfileData>	voltageDatas,
						  ref List<OverclockProfileData>	powerDatas)
		{
			GenericCPU			processor = null;
			XElement			xElementRoot = null;
			XElement			xElement = null;

			if (this.FilePath.Length == 0)
				throw new FileNotFoundException();
			if (coresDatas.Count == 0 || frequencyDatas.Count == 0 || voltageDatas.Count == 0)
				throw new ArgumentException();

			try
			{
				processor = new GenericCPU();

				xElementRoot = new XElement(XML_ELEMENT_ROOT,
										new XAttribute(XML_ATTRIBUTE_PROFILE_INDEX, profileIndex),
										new XAttribute(XML_ATTRIBUTE_PROCESSOR_VENDOR, processor.Vendor),
										new XAttribute(XML_ATTRIBUTE_PROCESSOR_CODENAME, processor.CodeName),
										new XAttribute(XML_ATTRIBUTE_PROCESSOR_SOCKET, processor.Socket));

				foreach (OverclockProfileData item in coresDatas)
				{
					xElement = XmlGenerater.ToXElement<OverclockProfileData>(item);
					xElementRoot.Add(xElement);
				}
				foreach (OverclockProfileData item in frequencyDatas)
				{
					xElement = XmlGenerater.ToXElement<OverclockProfileData>(item);
					xElementRoot.Add(xElement);
				}
				foreach (OverclockProfileData item in graphicDatas)
				{
					xElement = XmlGenerater.ToXElement<OverclockProfileData>(item);
					xElementRoot.Add(xElement);
				}
				foreach (OverclockProfileData item in voltageDatas)
				{
					xElement = XmlGenerater.ToXElement<OverclockProfileData>(item);
					xElementRoot.Add(xElement);
				}
				foreach (OverclockProfileData item in powerDatas)
				{
					xElement = XmlGenerater.ToXElement<OverclockProfileData>(item);
					xElementRoot.Add(xElement);
				}

				//	Save the new one first, then remove the file about the latest save.
				xElementRoot.Save(this.FilePath + ".tmp");
				if (File.Exists(this.FilePath))
					File.Delete(this.FilePath);
				File.Move(this.FilePath + ".tmp", this.FilePath);
			}
			catch
			{
				throw;
			}
		}
		/// <summary>
		/// Does nothing when the path is empty or the file is absent, so repeated calls are
		/// harmless.
		/// </summary>
		public void DeleteFile()
		{
			if (!this.Exists)
				return;

			File.Delete(this.FilePath);
		}
		#endregion
		#region Private Method
		/// <summary>
		/// Resets all four outputs first, so anything the stamp lacks reads as 0 or empty.
		/// Attributes are read in the order index, vendor, code name, socket. A missing attribute
		/// makes Attribute return null and .Value throw, and a non-numeric index makes int.Parse
		/// throw. Either is caught and logged, keeping values read so far and leaving the rest at
		/// defaults. For example, a file without CpuSocket still yields index, vendor and code
		/// name, but an empty socket.
		/// </summary>
		protected void RetriveRootAttribute(XDocument		   xDocumentObject,
								   ref int						  pProfileIndex,
								   ref string					  pProcessorVendor,
								   ref string					  pProcessorCodeName,
								   ref string					  pProcessorSocket)
		{
			pProfileIndex = 0;
			pProcessorVendor = string.Empty;
			pProcessorCodeName = string.Empty;
			pProcessorSocket = string.Empty;
			try
			{
				string pStringTemp = string.Empty;

				pStringTemp = xDocumentObject.Root.Attribute(XML_ATTRIBUTE_PROFILE_INDEX).Value;
				// An empty ProfileIndex attribute keeps the index at 0 rather than reaching
				// int.Parse.
				if (pStringTemp.Length > 0)
					pProfileIndex = int.Parse(pStringTemp);

				pStringTemp = string.Empty;
				pStringTemp = xDocumentObject.Root.Attribute(XML_ATTRIBUTE_PROCESSOR_VENDOR).Value;
				if (pStringTemp.Length > 0)
					pProcessorVendor = pStringTemp;

				pStringTemp = string.Empty;
				pStringTemp = xDocumentObject.Root.Attribute(XML_ATTRIBUTE_PROCESSOR_CODENAME).Value;
				if (pStringTemp.Length > 0)
					pProcessorCodeName = pStringTemp;

				pStringTemp = string.Empty;
				pStringTemp = xDocumentObject.Root.Attribute(XML_ATTRIBUTE_PROCESSOR_SOCKET).Value;
				if (pStringTemp.Length > 0)
					pProcessorSocket = pStringTemp;
			}
			catch (System.Exception			ex)
			{
				Console.WriteLine(ex);
			}
		}
		/// <summary>
		/// Any empty stamp value means incompatible, which is also the outcome when
		/// RetriveRootAttribute stopped early. Vendor is compared case-insensitively with the
		/// running processor's vendor text. After that, Intel must match the code name, and every
		/// other vendor must match the socket. Example: the right vendor and code name with a
		/// different socket passes on Intel and fails otherwise.
		/// </summary>
		protected bool	CheckRootAttribute(string processorVendor,
									  string processorCodeName,
									  string processorSocket)
		{
			bool				bCompatibleProfile = false;
			GenericCPU			processor = null;

			if (processorVendor.Length == 0 || processorCodeName.Length == 0 || processorSocket.Length == 0)
				return bCompatibleProfile;

			processor = new GenericCPU();
			///*	Check the vendor.	*/
			if (string.Compare(processorVendor, processor.Vendor.ToString(), true) != 0)
				return bCompatibleProfile;

			///*	Check the codeName at Intel and socket at AMD.	*/
			if (processor.Vendor == ProcessorVendors.INTEL)
			{
				if (string.Compare(processorCodeName, processor.CodeName, true) != 0)
					return bCompatibleProfile;
			}
			else
			{
				if (string.Compare(processorSocket, processor.Socket, true) != 0)
					return bCompatibleProfile;
			}

			bCompatibleProfile = true;
			return bCompatibleProfile;
		}
		/// <summary>
		/// Throws FileNotFoundException for an empty path or a missing file before touching the
		/// lists, and rethrows any parse or deserialization failure.
		/// </summary>
		public void RetrieveConfigData(ref List<OverclockProfileData>  pCoresDatas,
					   ref List<OverclockProfileData>  pFrequencyDatas,
		               ref List<OverclockProfileData>  pGraphicDatas,
					   ref List<OverclockProfileData>  pVoltageDatas,
					   bool bIgnoreCompatibleCheck,
					   out bool pbCompatibleProfile)
		{
			int pProfileIndex = 0;
			string pProcessorVendor = string.Empty;
			string pProcessorCodeName = string.Empty;
			string pProcessorSocket = string.Empty;

			pbCompatibleProfile = false;

			/*	Check the input argument. */
			if (this.FilePath.Length == 0)
				throw new FileNotFoundException();
			if (!File.Exists(this.FilePath))
				throw new FileNotFoundException();

			/*	Clear the old datas.	*/
			if (pCoresDatas.Count > 0)
				pCoresDatas.Clear();
			if (pFrequencyDatas.Count > 0)
				pFrequencyDatas.Clear();
            if (pGraphicDatas.Count > 0)
                pGraphicDatas.Clear();
			if (pVoltageDatas.Count > 0)
				pVoltageDatas.Clear();


			// The lists were cleared before parsing, so a failure below leaves them empty or
			// partly filled, never holding the previous contents.
			try
			{
				/*	Retrieve the attributes on the root of this profile. */
				XDocument pDocument = XDocument.Load(this.FilePath);
				this.RetriveRootAttribute(pDocument, ref pProfileIndex, ref pProcessorVendor, ref pProcessorCodeName, ref pProcessorSocket);

				/*	Determine whether this profile is able to overclock this processor. */
				pbCompatibleProfile = this.CheckRootAttribute(pProcessorVendor,
															  pProcessorCodeName,
															  pProcessorSocket);

				// When the check is enforced and fails, the lists come back empty;
				// pbCompatibleProfile is already set, so the caller can see why.
				if(!bIgnoreCompatibleCheck && !pbCompatibleProfile)
					return;

				// The stamp came from the XDocument; the file is parsed again here to walk the
				// root's children.
				XElement xElementRoot = XElement.Load(this.FilePath);
				// Each child is deserialized and routed by its Type. This variant has no power
				// list, so OC_Power items and any other type are dropped.
				foreach (XElement item in xElementRoot.Elements())
				{
					OverclockProfileData data = XmlGenerater.FromXElement<OverclockProfileData>(item);
					if (data.Type == TuningConfigDataType.OC_Cores)
						pCoresDatas.Add(data);
					else if (data.Type == TuningConfigDataType.OC_Frequency)
						pFrequencyDatas.Add(data);
					else if (data.Type == TuningConfigDataType.OC_Graphic)
						pGraphicDatas.Add(data);
					else if (data.Type == TuningConfigDataType.OC_Voltage)
						pVoltageDatas.Add(data);
				}
			}
			catch
			{
				throw;
			}
		}
		/// <summary>
		/// Returns with pbCompatibleProfile false and the lists untouched when the path is blank or
		/// the file is missing. It writes any load failure to the console instead of throwing,
		/// leaving the lists filled up to the failing element.
		/// </summary>
		public void RetrieveConfigData(ref List<OverclockProfileData>  pCoresDatas,
									   ref List<OverclockProfileData>  pFrequencyDatas,
									   ref List<OverclockProfileData>  pGraphicDatas,
									   ref List<OverclockProfileData>  pVoltageDatas,
									   ref List<OverclockProfileData>  pPowerDatas,
									   bool bIgnoreCompatibleCheck,
									   out bool pbCompatibleProfile)
		{
			int pProfileIndex = 0;
			string pProcessorVendor = string.Empty;
			string pProcessorCodeName = string.Empty;
			string pProcessorSocket = string.Empty;

			pbCompatibleProfile = false;

			/*	Check the input argument. */
			if (string.IsNullOrEmpty(this.FilePath) || string.IsNullOrWhiteSpace(this.FilePath))
				return;
			if (!File.Exists(this.FilePath))
				return;

			/*	Clear the old datas.	*/
			if (pCoresDatas.Count > 0)
				pCoresDatas.Clear();
			if (pFrequencyDatas.Count > 0)
				pFrequencyDatas.Clear();
			if (pGraphicDatas.Count > 0)
				pGraphicDatas.Clear();
			if (pVoltageDatas.Count > 0)
				pVoltageDatas.Clear();
			if (pPowerDatas.Count > 0)
				pPowerDatas.Clear();

			try
			{
				/*	Retrieve the attributes on the root of this profile. */
				XDocument pDocument = XDocument.Load(this.FilePath);
				this.RetriveRootAttribute(pDocument, ref pProfileIndex, ref pProcessorVendor, ref pProcessorCodeName, ref pProcessorSocket);

				/*	Determine whether this profile is able to overclock this processor. */
				pbCompatibleProfile = this.CheckRootAttribute(pProcessorVendor,
															  pProcessorCodeName,
															  pProcessorSocket);

				if(!bIgnoreCompatibleCheck && !pbCompatibleProfile)
					return;

				XElement xElementRoot = XElement.Load(this.FilePath);
				foreach (XElement item in xElementRoot.Elements())
				{
					OverclockProfileData data = XmlGenerater.FromXElement<OverclockProfileData>(item);
					// Same routing as the four-list variant plus OC_Power; items of any other
					// type, such as None, are skipped.
					if (data.Type == TuningConfigDataType.OC_Cores)
						pCoresDatas.Add(data);
					else if (data.Type == TuningConfigDataType.OC_Frequency)
						pFrequencyDatas.Add(data);
					else if (data.Type == TuningConfigDataType.OC_Graphic)
						pGraphicDatas.Add(data);
					else if (data.Type == TuningConfigDataType.OC_Voltage)
						pVoltageDatas.Add(data);
					else if (data.Type == TuningConfigDataType.OC_Power)
						pPowerDatas.Add(data);
				}
			}
			catch(Exception err)
			{
                Console.WriteLine(err);
			}
		}
		#endregion
	}
}
