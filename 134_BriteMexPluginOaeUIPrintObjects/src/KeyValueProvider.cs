/*
 * Turns stored OAE measurement actions into text values that a print layout requests by key. A
 * caller first sets Data and ViewOptions, then calls GetValue with a two-column array of attribute
 * name/value pairs, from which KeyValueProviderUtility reads the "Key" and "Binaural" entries. For
 * table keys, SelectData pulls the left and right ear curve dictionaries out of Data into shared
 * fields. GetValue then passes them, with the view options, to PointData, TeData or SOaeData and
 * returns that object serialized as indented XML with no declaration. The two plot-position keys
 * only read the presented DP type from the view options.
 */
using System;
using System.Collections.Generic;
using System.IO;
using NorsaVel.BinarySerializer;
using IxbeVel.MeasurementMetaData.Interface;
using NorsaVel.NoahDataTypeCodes;
using BriteMex.LowLevelUtility;
using BriteMex.Plugin.Oae.Common.OaeConfiguration;
using BriteMex.Plugin.Oae.Common.Types;
using System.Xml;
using System.Xml.Serialization;


namespace BriteMex.Plugin.Oae.UI.PrintObjects
{
    /// <summary>
    /// Holds per-request state in fields: SelectData fills the ear dictionaries and GetValue reads
    /// them right after, so calls on one instance must not overlap.
    /// </summary>
    public class KeyValueProvider : IKeyValueProvider, IViewOptionEx
    {
        private IEnumerable<IAction> data;
        /// <summary>
        /// Left and right DP curve dictionaries, used for both the DP-gram and the DP I/O tables;
        /// each table request reloads them.
        /// </summary>
        private Dictionary<int, DpCurve> dpDataLeft;
        private Dictionary<int, DpCurve> dpDataRight;
        /// <summary>
        /// Left and right dictionaries shared by the TE and SOAE tables; each table request reloads
        /// them.
        /// </summary>
        private Dictionary<int, TeSeOaeData> teSeDataLeft;
        private Dictionary<int, TeSeOaeData> teSeDataRight;
        /// <summary>
        /// These five option objects are dereferenced in GetValue and stay null until the
        /// ViewOptions setter runs, so that setter must be called before any key is requested.
        /// </summary>
        private OaeViewOptions oaeViewOptions;
        private DpOaeViewOptions dpOaeViewOptions;
        private DpIoViewOptions dpIoViewOptions;
        private TeViewOptions teViewOptions;
        private SeViewOptions seViewOptions;

        public IEnumerable<IAction> Data
        {
            get { return data; }
            // Cached ear dictionaries are dropped only when a different collection reference is
            // assigned; reassigning the same instance keeps them.
            set
            {
                if (data != value)
                {
                    data = value;
                    dpDataLeft = null;
                    dpDataRight = null;
                    teSeDataLeft = null;
                    teSeDataRight = null;
                }
            }
        }
        /// <summary>
        /// The names of these members are the accepted values of the "Key" attribute, and
        /// SupportedKeys publishes them in this declaration order.
        /// </summary>
        private enum ValueKeys
        {
            DpOaeBinauralTable,
            DpPlotPositionDp1,
            DpPlotPositionDp2,
            DpIoBinauralTable,
            TeBinauralTable,
            SOaeBinauralTable
        }

        /// <summary>
        /// The valueKeys array is read row by row as name/value pairs, for example
        /// {{"Key","TeBinauralTable"},{"Binaural","true"}}. If the key matches no case below, the
        /// method returns the empty string it started with.
        /// </summary>
        public string GetValue(string[,] valueKeys)
        {
            ValueKeys key;
            string value = string.Empty;
            // A request without a "Key" row passes an empty string to GetEnum here.
            key = KeyValueProviderUtility.GetEnum<ValueKeys>(KeyValueProviderUtility.GetAttribute("Key", valueKeys));

            switch (key)
            {
                case ValueKeys.DpOaeBinauralTable:
                    // SelectData must run before Initialize, because Initialize reads the
                    // dpDataRight and dpDataLeft fields that SelectData sets.
                    SelectData(valueKeys, key);
                    PointData pointData = new PointData();
                    // Right-ear data is passed before left-ear data, and the curve visibility
                    // flags come from the DP-gram options.
                    pointData.Initialize(dpDataRight, dpDataLeft, oaeViewOptions.DualGraphView, dpOaeViewOptions.CurveVisibilityLeft, dpOaeViewOptions.CurveVisibilityRight);
                    // XmlSerializer is built for the runtime type, so any subclass returned by
                    // GetType is serialized with its own members.
                    XmlSerializer pointSerializer = new XmlSerializer(pointData.GetType());
                    XmlWriterSettings pointSettings = new XmlWriterSettings();
                    pointSettings.Indent = true;
                    // OmitXmlDeclaration leaves out the <?xml ...?> line, so the returned fragment
                    // starts directly with the root element.
                    pointSettings.OmitXmlDeclaration = true;
                    // Mapping the empty prefix to the library namespace writes that namespace as
                    // the default xmlns instead of the standard xsi/xsd declarations.
                    XmlSerializerNamespaces ns = new XmlSerializerNamespaces();
                    ns.Add("", "http://schemas.hearingvendor.example/lib/");
                    StringWriter pointSwXml = new StringWriter();
                    // The XmlWriter is disposed before ToString is read, so all buffered output
                    // has reached the StringWriter by then.
                    using (XmlWriter pointXr = XmlWriter.Create(pointSwXml, pointSettings))
                    {
                        pointSerializer.Serialize(pointXr, pointData, ns);
                    }
                    value = pointSwXml.ToString();
                    pointSwXml.Close();
                    break;
                case ValueKeys.TeBinauralTable:
                    // Loads the TE or SOAE dictionaries, not the DP ones, because SelectData
                    // branches on the key.
                    SelectData(valueKeys, key);
                    TeData teData = new TeData();
                    // TeData receives the same right-then-left order as the DP tables, with the
                    // visibility flags from the TE options.
                    teData.Initialize(teSeDataRight, teSeDataLeft, oaeViewOptions.DualGraphView, teViewOptions.CurveVisibilityLeft, teViewOptions.CurveVisibilityRight);
                    XmlSerializer teSerializer = new XmlSerializer(teData.GetType());
                    XmlWriterSettings teSettings = new XmlWriterSettings();
                    teSettings.Indent = true;
                    teSettings.OmitXmlDeclaration = true;
                    XmlSerializerNamespaces tens = new XmlSerializerNamespaces();
                    tens.Add("", "http://schemas.hearingvendor.example/lib/");
                    StringWriter teSwXml = new StringWriter();
                    using (XmlWriter teXr = XmlWriter.Create(teSwXml, teSettings))
                    {
                        teSerializer.Serialize(teXr, teData, tens);
                    }
                    value = teSwXml.ToString();
                    teSwXml.Close();
                    break;
                case ValueKeys.SOaeBinauralTable:
                    SelectData(valueKeys, key);
                    SOaeData soaeData = new SOaeData();
                    // Uses the same TE/SE dictionaries as the TE table, but takes its visibility
                    // flags from the SE options and also passes the SOAE selection criteria.
                    soaeData.Initialize(teSeDataRight, teSeDataLeft, oaeViewOptions.DualGraphView, seViewOptions.CurveVisibilityLeft, seViewOptions.CurveVisibilityRight, seViewOptions.SoaeSelectCriteria);
                    XmlSerializer soaeSerializer = new XmlSerializer(soaeData.GetType());
                    XmlWriterSettings soaeSettings = new XmlWriterSettings();
                    soaeSettings.Indent = true;
                    soaeSettings.OmitXmlDeclaration = true;
                    XmlSerializerNamespaces soaens = new XmlSerializerNamespaces();
                    soaens.Add("", "http://schemas.hearingvendor.example/lib/");
                    StringWriter soaeSwXml = new StringWriter();
                    using (XmlWriter soaeXr = XmlWriter.Create(soaeSwXml, soaeSettings))
                    {
                        soaeSerializer.Serialize(soaeXr, soaeData, soaens);
                    }
                    value = soaeSwXml.ToString();
                    soaeSwXml.Close();
                    break;
                case ValueKeys.DpPlotPositionDp1:
                    // Returns "dp1" only when the presented DPs value equals Dp1 exactly; any
                    // other value gives an empty string. No measurement data is read.
                    if (oaeViewOptions.PresentedDPs == DpType.Dp1)
                        value = "dp1";
                    else
                        value = string.Empty;
                    break;
                case ValueKeys.DpPlotPositionDp2:
                    // Mirrors the DP1 case: "dp2" only when the presented DPs value equals Dp2.
                    if (oaeViewOptions.PresentedDPs == DpType.Dp2)
                        value = "dp2";
                    else
                        value = string.Empty;
                    break;
                case ValueKeys.DpIoBinauralTable:
                    // The DP I/O table reuses PointData and the same DP fields as the DP-gram
                    // table. Only the data types that GetMeasurementData picks and the DpIo
                    // visibility options differ.
                    SelectData(valueKeys, key);
                    PointData dpIoPointData = new PointData();
                    dpIoPointData.Initialize(dpDataRight, dpDataLeft, oaeViewOptions.DualGraphView, dpIoViewOptions.CurveVisibilityLeft, dpIoViewOptions.CurveVisibilityRight);
                    XmlSerializer dpIoPointSerializer = new XmlSerializer(dpIoPointData.GetType());
                    XmlWriterSettings dpIoPointSettings = new XmlWriterSettings();
                    dpIoPointSettings.Indent = true;
                    dpIoPointSettings.OmitXmlDeclaration = true;
                    XmlSerializerNamespaces dpIons = new XmlSerializerNamespaces();
                    dpIons.Add("", "http://schemas.hearingvendor.example/lib/");
                    StringWriter dpIoPointSwXml = new StringWriter();
                    using (XmlWriter dpIoPointXr = XmlWriter.Create(dpIoPointSwXml, dpIoPointSettings))
                    {
                        dpIoPointSerializer.Serialize(dpIoPointXr, dpIoPointData, dpIons);
                    }
                    value = dpIoPointSwXml.ToString();
                    dpIoPointSwXml.Close();
                    break;
            }
            valueKeys = null;
            return value;
        }

        /// <summary>
        /// Fills the ear fields for one table key. Normally left gets Ear.Left and right gets
        /// Ear.Right. When "Binaural" parses as true and the dual graph view is RightLeft, the two
        /// are swapped.
        /// </summary>
        private void SelectData(string[,] valueKeys, ValueKeys key)
        {
            bool binaural;
            // bool.TryParse ignores case and surrounding white space, so "True" or " true " count.
            // A missing attribute returns an empty string, which fails to parse and falls through
            // to the normal order.
            if (bool.TryParse(KeyValueProviderUtility.GetAttribute("Binaural", valueKeys), out binaural))
            {
                if (binaural && oaeViewOptions.DualGraphView == DualGraphView.RightLeft)
                {
                    switch (key)
                    {
                        case ValueKeys.DpOaeBinauralTable:
                        case ValueKeys.DpIoBinauralTable:
                            // Swapped assignment: the field named left receives right-ear data.
                            // The return skips the normal switch below, which would otherwise
                            // overwrite it.
                            dpDataLeft = GetMeasurementData(Ear.Right, key);
                            dpDataRight = GetMeasurementData(Ear.Left, key);
                            return;
                        case ValueKeys.TeBinauralTable:
                        case ValueKeys.SOaeBinauralTable:
                            teSeDataLeft = GetTeMeasurementData(Ear.Right, key);
                            teSeDataRight = GetTeMeasurementData(Ear.Left, key);
                            return;
                        default:
                            break;
                    }
                }
            }
            // Reached when Binaural is absent, false or unparsable, or when the view is not
            // RightLeft. The plot-position keys hit the default case and change nothing.
            switch (key)
            {
                case ValueKeys.DpOaeBinauralTable:
                case ValueKeys.DpIoBinauralTable:
                    dpDataLeft = GetMeasurementData(Ear.Left, key);
                    dpDataRight = GetMeasurementData(Ear.Right, key);
                    break;
                case ValueKeys.TeBinauralTable:
                case ValueKeys.SOaeBinauralTable:
                    teSeDataLeft = GetTeMeasurementData(Ear.Left, key);
                    teSeDataRight = GetTeMeasurementData(Ear.Right, key);
                    break;
                default:
                    break;
            }
        }



        /// <summary>
        /// Gives the six enum member names as strings, in declaration order, for example
        /// "DpOaeBinauralTable" first.
        /// </summary>
        public IEnumerable<string> SupportedKeys
        {
            get
            {
                return Enum.GetNames(typeof(ValueKeys));
            }
        }

        /// <summary>
        /// Scans Data in order and returns the AllData dictionary of the first action whose data
        /// type matches both the ear and the key. Only DP-gram types match DpOaeBinauralTable, and
        /// only DP I/O types match DpIoBinauralTable. It returns null when nothing matches. Data
        /// must be set, because foreach enumerates it directly.
        /// </summary>
        private Dictionary<int, DpCurve> GetMeasurementData(Ear ear, ValueKeys key)
        {
            foreach (IAction md in Data)
            {
                // Actions of other data types fall through the switch and the scan moves on to the
                // next action.
                switch (md.ActionData.ActionId.DataType)
                {
                    case DataType.DPGram_L:
                        if ((ear == Ear.Left) && (key == ValueKeys.DpOaeBinauralTable))
                        {
                            // A PluginMeasurementData wrapper is unwrapped through its Cloneable
                            // member. Any other measurement object is used as it is.
                            PluginMeasurementData data = md.MeasurementData as PluginMeasurementData;
                            ICloneable temp = null;
                            if (data == null)
                            {
                                temp = md.MeasurementData;
                            }
                            else
                            {
                                temp = data.Cloneable;
                            }
                            if (temp != null)
                            {
                                return (temp as CurveContainer<DpCurve>).AllData;
                            }
                            else
                            {
                                // A matching action with no payload ends the search with null, and
                                // any later action of the same type is not examined.
                                return null;
                            }
                        }
                        break;
                    case DataType.DPGram_R:
                        if ((ear == Ear.Right) && (key == ValueKeys.DpOaeBinauralTable))
                        {
                            PluginMeasurementData data = md.MeasurementData as PluginMeasurementData;
                            ICloneable temp = null;
                            if (data == null)
                            {
                                temp = md.MeasurementData;
                            }
                            else
                            {
                                temp = data.Cloneable;
                            }
                            if (temp != null)
                            {
                                return (temp as CurveContainer<DpCurve>).AllData;
                            }
                            else
                            {
                                return null;
                            }
                        }
                        break;
                    case DataType.DPIOOAE_L:
                        if ((ear == Ear.Left) && (key == ValueKeys.DpIoBinauralTable))
                        {
                            PluginMeasurementData data = md.MeasurementData as PluginMeasurementData;
                            ICloneable temp = null;
                            if (data == null)
                            {
                                temp = md.MeasurementData;
                            }
                            else
                            {
                                temp = data.Cloneable;
                            }
                            if (temp != null)
                            {
                                return (temp as CurveContainer<DpCurve>).AllData;
                            }
                            else
                            {
                                return null;
                            }
                        }
                        break;
                    case DataType.DPIOOAE_R:
                        if ((ear == Ear.Right) && (key == ValueKeys.DpIoBinauralTable))
                        {
                            PluginMeasurementData data = md.MeasurementData as PluginMeasurementData;
                            ICloneable temp = null;
                            if (data == null)
                            {
                                temp = md.MeasurementData;
                            }
                            else
                            {
                                temp = data.Cloneable;
                            }
                            if (temp != null)
                            {
                                return (temp as CurveContainer<DpCurve>).AllData;
                            }
                            else
                            {
                                return null;
                            }
                        }
                        break;
                }
            }
            return null;
        }

        /// <summary>
        /// Works like GetMeasurementData, but for TeSeOaeData containers: TEOAE types serve
        /// TeBinauralTable and SOAE types serve SOaeBinauralTable. It returns the first match for
        /// the requested ear, or null.
        /// </summary>
        private Dictionary<int, TeSeOaeData> GetTeMeasurementData(Ear ear, ValueKeys key)
        {
            foreach (IAction md in Data)
            {
                switch (md.ActionData.ActionId.DataType)
                {
                    case DataType.TEOAE_L:
                        if ((ear == Ear.Left) && (key == ValueKeys.TeBinauralTable))
                        {
                            PluginMeasurementData data = md.MeasurementData as PluginMeasurementData;
                            ICloneable temp = null;
                            if (data == null)
                            {
                                temp = md.MeasurementData;
                            }
                            else
                            {
                                temp = data.Cloneable;
                            }
                            if (temp != null)
                            {
                                return (temp as CurveContainer<TeSeOaeData>).AllData;
                            }
                            else
                            {
                                return null;
                            }
                        }
                        break;
                    case DataType.TEOAE_R:
                        if ((ear == Ear.Right) && (key == ValueKeys.TeBinauralTable))
                        {
                            PluginMeasurementData data = md.MeasurementData as PluginMeasurementData;
                            ICloneable temp = null;
                            if (data == null)
                            {
                                temp = md.MeasurementData;
                            }
                            else
                            {
                                temp = data.Cloneable;
                            }
                            if (temp != null)
                            {
                                return (temp as CurveContainer<TeSeOaeData>).AllData;
                            }
                            else
                            {
                                return null;
                            }
                        }
                        break;
                    case DataType.SOAE_L:
                        if ((ear == Ear.Left) && (key == ValueKeys.SOaeBinauralTable))
                        {
                            PluginMeasurementData data = md.MeasurementData as PluginMeasurementData;
                            ICloneable temp = null;
                            if (data == null)
                            {
                                temp = md.MeasurementData;
                            }
                            else
                            {
                                temp = data.Cloneable;
                            }
                            if (temp != null)
                            {
                                return (temp as CurveContainer<TeSeOaeData>).AllData;
                            }
                            else
                            {
                                return null;
                            }
                        }
                        break;
                    case DataType.SOAE_R:
                        if ((ear == Ear.Right) && (key == ValueKeys.SOaeBinauralTable))
                        {
                            PluginMeasurementData data = md.MeasurementData as PluginMeasurementData;
                            ICloneable temp = null;
                            if (data == null)
                            {
                                temp = md.MeasurementData;
                            }
                            else
                            {
                                temp = data.Cloneable;
                            }
                            if (temp != null)
                            {
                                return (temp as CurveContainer<TeSeOaeData>).AllData;
                            }
                            else
                            {
                                return null;
                            }
                        }
                        break;
                }
            }
            return null;
        }

        /// <summary>
        /// Five type names, the same count as the entries in the ViewOptions array.
        /// </summary>
        string[] optionTypes =
        {
            "BriteMex.Plugin.Oae.UI.KernelAdapter.PluginAdapter",
            "BriteMex.Plugin.Oae.UI.KernelAdapter.TestModalityAdapterDpOae",
            "BriteMex.Plugin.Oae.UI.KernelAdapter.TestModalityAdapterDpIo",
            "BriteMex.Plugin.Oae.UI.KernelAdapter.TestModalityAdapterTe",
            "BriteMex.Plugin.Oae.UI.KernelAdapter.TestModalityAdapterSe"
        };
        public string[] OptionTypes { get { return optionTypes; } }
        /// <summary>
        /// The getter returns a new array on each call, always ordered as general OAE, DP-gram, DP
        /// I/O, TE and SE options. The setter reads indexes 0 to 4 in that same order.
        /// </summary>
        public object[] ViewOptions
        {
            get
            {
                return new object[]
                {
                    oaeViewOptions,
                    dpOaeViewOptions,
                    dpIoViewOptions,
                    teViewOptions,
                    seViewOptions
                };
            }
            set
            {
                // A null entry is replaced by a new default options object, so after the setter
                // runs none of the five fields is null. A non-null entry of the wrong type makes
                // the cast throw InvalidCastException, and an array shorter than five entries
                // throws IndexOutOfRangeException.
                if (value[0] == null)
                    oaeViewOptions = new OaeViewOptions();
                else
                    oaeViewOptions = (OaeViewOptions)value[0];

                if (value[1] == null)
                    dpOaeViewOptions = new DpOaeViewOptions();
                else
                    dpOaeViewOptions = (DpOaeViewOptions)value[1];

                if (value[2] == null)
                    dpIoViewOptions = new DpIoViewOptions();
                else
                    dpIoViewOptions = (DpIoViewOptions)value[2];

                if (value[3] == null)
                    teViewOptions = new TeViewOptions();
                else
                    teViewOptions = (TeViewOptions)value[3];

                if (value[4] == null)
                    seViewOptions = new SeViewOptions();
                else
                    seViewOptions = (SeViewOptions)value[4];
            }
        }
    }

    public static class KeyValueProviderUtility
    {
        /// <summary>
        /// Converts an attribute string to a member of enum T by delegating to EnumTypeConverter.
        /// </summary>
        public static T GetEnum<T>(string name)
        {
            return EnumTypeConverter.GetEnum<T>(name);
        }

        /// <summary>
        /// Treats attributes as an n×2 table of name/value rows. Names are compared with ==, an
        /// ordinal and case-sensitive match, and the first matching row wins. For
        /// {{"Key","TeBinauralTable"}}, looking up "Key" returns "TeBinauralTable".
        /// </summary>
        public static string GetAttribute(string name, string[,] attributes)
        {
            if (attributes != null)
            {
                for (int i = 0; i < attributes.GetLength(0); i++)
                {
                    if (attributes[i, 0] == name)
                    {
                        return attributes[i, 1];
                    }
                }
            }
            // Returned both for a null table and for a name that is not found, so callers cannot
            // tell these cases from an explicit empty value.
            return string.Empty;
        }

    }

}
