/*
 * Describes one tunable setting for XmlSerializer. TuningConfigData persists its value ranges,
 * default value, unit, special text and behaviour flags. Runtime members such as the current,
 * active and application values are marked XmlIgnore and never reach the XML. TuningValueRange
 * holds one range as four unsigned attributes. SaveTunningConfigData is a smaller record of id,
 * type, current value and editability.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using System.Xml.Schema;

namespace Norrano.VeldeNo.DataStructure
{
	/// <summary>
	/// Serialized on its own, a range uses the root name TuningConfigData; inside TuningConfigData
	/// it is an item of the ValueRanges array. All four values are unsigned, so negative bounds or
	/// steps cannot be expressed.
	/// </summary>
	[System.Xml.Serialization.XmlRootAttribute("TuningConfigData", IsNullable = false)]
	public class TuningValueRange
	{
		public TuningValueRange()
		{
		}
		[System.Xml.Serialization.XmlAttribute(AttributeName =TuningConfigDataXS.XML_ATTRIBUTE_PRECISION)]
		public UInt32 Precision
		{
			get;
			set;
		}
		[System.Xml.Serialization.XmlAttribute(AttributeName =TuningConfigDataXS.XML_ATTRIBUTE_BASE_VALUE)]
		public UInt32 BaseValue
		{
			get;
			set;
		}
		[System.Xml.Serialization.XmlAttribute(AttributeName =TuningConfigDataXS.XML_ATTRIBUTE_INCREMENT)]
		public UInt32 Increment
		{
			get;
			set;
		}
		[System.Xml.Serialization.XmlAttribute(AttributeName =TuningConfigDataXS.XML_ATTRIBUTE_MAXIMUM_VALUE)]
		public UInt32 MaximumValue
		{
			get;
			set;
		}
	}

	/// <summary>
	/// Only members without XmlIgnore are written: ValueRanges as a wrapper element, DefaultValue,
	/// Unit and SpecialString as child elements, and the six flags as attributes.
	/// </summary>
	[System.Xml.Serialization.XmlTypeAttribute(AnonymousType = true)]
	[System.Xml.Serialization.XmlRootAttribute(Namespace = "", IsNullable = false)]
	public class TuningConfigData
	{
		/// <summary>
		/// ValueRanges starts as an empty list rather than null. IsEditable defaults to true and
		/// every other flag to false. Title, Hint, Unit and SpecialString stay null, and null
		/// strings are left out when serialized.
		/// </summary>
		public TuningConfigData()
		{
			this.ApplicationId = 0;
			this.Type = TuningConfigDataType.None;
			this.ValueRanges = new List<TuningValueRange>();
			this.CurrentValue = 0;
			this.DefaultValue = 0;
			this.ActiveValue = 0;
			this.IsEditable = true;
			this.IsUsingFormula = false;
			this.IsSpecialIndexBase33MHZ = false;
			this.IsDVIDBaseValueExists = false;
			this.IsAutoOption = false;
			this.IsSignSymbol = false;
		}
		[System.Xml.Serialization.XmlIgnore]
		public string Title
		{
			get;
			set;
		}
		[System.Xml.Serialization.XmlIgnore]
		public string Hint
		{
			get;
			set;
		}
		[System.Xml.Serialization.XmlIgnore]
		public Int32 ApplicationId
		{
			get;
			set;
		}
		[System.Xml.Serialization.XmlIgnore]
		public Int32 ApplicationId4Relative
		{
			get;
			set;
		}
		[System.Xml.Serialization.XmlIgnore]
		public TuningConfigDataType Type
		{
			get;
			set;
		}
		[System.Xml.Serialization.XmlArrayAttribute(
				Form = XmlSchemaForm.Unqualified,
				ElementName = TuningConfigDataXS.XML_TAG_VALUE_RANGES)]
		public List<TuningValueRange> ValueRanges
		{
			get;
			set;
		}
		/// <summary>
		/// CurrentValue and ActiveValue are not stored, so a deserialized setting starts with both
		/// at 0 until code assigns them; only DefaultValue survives the round trip.
		/// </summary>
		[System.Xml.Serialization.XmlIgnore]
		public UInt32 CurrentValue
		{
			get;
			set;
		}
		[System.Xml.Serialization.XmlElementAttribute(
            ElementName = TuningConfigDataXS.XML_TAG_DEFAULT_VALUE)]
		public UInt32 DefaultValue
		{
			get;
			set;
		}
		[System.Xml.Serialization.XmlIgnore]
		public UInt32 ActiveValue
		{
			get;
			set;
		}
		[System.Xml.Serialization.XmlElementAttribute(
			ElementName = TuningConfigDataXS.XML_TAG_UNIT)]
		public string Unit
		{
			get;
			set;
		}
		[System.Xml.Serialization.XmlElementAttribute(ElementName = TuningConfigDataXS.XML_TAG_SPECIAL_STRING)]
		public string SpecialString
		{
			get;
			set;
		}
		[System.Xml.Serialization.XmlAttribute(AttributeName = TuningConfigDataXS.XML_ATTRIBUTE_IS_EDITABLE)]
		public bool IsEditable
		{
			get;
			set;
		}
		[System.Xml.Serialization.XmlAttribute(AttributeName = TuningConfigDataXS.XML_ATTRIBUTE_IS_USING_FORMULA)]
		public bool IsUsingFormula
		{
			get;
			set;
		}
		[System.Xml.Serialization.XmlAttribute(AttributeName = TuningConfigDataXS.XML_ATTRIBUTE_IS_SPECIAL_INDEX_BASE_33MHZ)]
		public bool IsSpecialIndexBase33MHZ
		{
			get;
			set;
		}
		[System.Xml.Serialization.XmlAttribute(AttributeName = TuningConfigDataXS.XML_ATTRIBUTE_IS_DVID_BASE_VALUE_EXISTS)]
		public bool IsDVIDBaseValueExists
		{
			get;
			set;
		}
		[System.Xml.Serialization.XmlAttribute(AttributeName = TuningConfigDataXS.XML_ATTRIBUTE_IS_AUTO_OPTION)]
		public bool IsAutoOption
		{
			get;
			set;
		}
		[System.Xml.Serialization.XmlAttribute(AttributeName = TuningConfigDataXS.XML_ATTRIBUTE_IS_SIGN_SYMBOL)]
		public bool IsSignSymbol
		{
			get;
			set;
		}
	}

	/// <summary>
	/// Carries no serialization attributes, no ranges and no flags besides IsEditable; its
	/// constructor uses the same defaults TuningConfigData gives these four members.
	/// </summary>
	public class SaveTunningConfigData
	{
		public SaveTunningConfigData()
		{
			this.ApplicationId = 0;
			this.Type = TuningConfigDataType.None;
			this.CurrentValue = 0;
			this.IsEditable = true;
		}
		public Int32 ApplicationId
		{
			get;
			set;
		}
		public TuningConfigDataType Type
		{
			get;
			set;
		}
		public UInt32 CurrentValue
		{
			get;
			set;
		}
		public bool IsEditable
		{
			get;
			set;
		}
	}
}
