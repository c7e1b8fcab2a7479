/*
 * Holds a journal entry's text for XML and binary serialization, and reports the text's length as
 * a derived field beside it.
 */
using System;
using System.ComponentModel;
using System.Xml.Serialization;

using NorsaVel.BinarySerializer;

namespace BriteMex.Data.JournalEntry100
{
  [XmlType(Namespace="urn:schemas-jaldera-com:journalentry200")]
  [XmlRoot(Namespace="urn:schemas-jaldera-com:journalentry200")]
  [BriteMex.Data.Common.ActionConverter(NorsaVel.NoahDataTypeCodes.DataType.JournalEntry, BriteMex.Data.Common.NoahDataPart.Public, 100, 0, 9651)]
  public class JournalEntry
  {
    public JournalEntry() {}

    public const string nameSpace = "urn:schemas-jaldera-com:journalentry200";

    /// <summary>
    /// Starts empty, so LenHIDescr reads 0 on a new instance.
    /// </summary>
    string text = String.Empty;

    [ConstantString(10617, System.Runtime.InteropServices.CharSet.Ansi)]
    [DefaultValue("")]
    public string Text
    {
        set{text = value;}
        get{return text;}
    }
    [DefaultValue((Int16)0)]
    public Int16 LenHIDescr
    {
        // Incoming values are discarded, so a deserialized length never overrides the one computed
        // from Text; for example, Text "abc" gives 3.
        set { }
        get { return (Int16)text.Length; }
    }
  }
}
