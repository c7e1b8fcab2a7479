using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Data;

namespace BriteMex.Plugin.Aud.UI {
/// <summary>
/// Makes it easier to concatenate Strings when using bindings
/// </summary>
public class StringConcatConverter : IMultiValueConverter
{
    private string _s0;

    /// <summary>
    /// A string that may be concatenated before the "alwaysPart" string
    /// </summary>
    public string S0 { get => _s0; set => _s0 = value; }

    private string _s1;
    /// <summary>
    /// A string that may be concatenated between the "alwaysPart" string and the "otherPart" string
    /// </summary>
    public string S1 { get => _s1; set => _s1 = value; }

    private string _s2;
    /// <summary>
    /// A string that may be concatenated between the "alwaysPart" string and the "probablyReplacedPart" string
    /// </summary>
    public string S2 { get => _s2; set => _s2 = value; }

    private string _s3;
    /// <summary>
    /// A string that may be concatenated after the "otherPart" string and the <see cref="S2"/> or <see cref="S2alternative"/>
    /// </summary>
    public string S3 { get => _s3; set => _s3 = value; }

    /// <summary>
    /// Reset on every Convert call and set to one more than the highest index among the non-empty S
    /// properties.
    /// </summary>
    private int _sPropertyMaxCount = 0;
    /// <summary>
    /// This is kept between calls. When the first value is not a bool, the choice made on the
    /// previous call still applies.
    /// </summary>
    private bool _useS2alternative;

    private string _s2alternative;
    public string S2alternative { get => _s2alternative; set => _s2alternative = value; }

    /// <summary>
    /// Concatenates a series of "string or null object" values
    /// </summary>
    /// <param name="values">
    /// The first value can be a boolean, that decides whether to use S2 or S2alternative as the S2 string.
    /// If this value (which must be a Boolean) is true, then <see cref="S2alternative"/> is used as the S2 value, otherwise <see cref="S2"/>
    /// is used as the S2 value.
    /// After that comes up to 4 objects that must all be strings (meaning<c>object o = "" or object o = "Hello"</c>, but not int, double, List etc.).
    /// </param>
    /// <param name="targetType">Should not be specified</param>
    /// <param name="parameter">A parameter for the value. Not used</param>
    /// <param name="culture">The culture used to make format strings</param>
    /// <returns>An string with the concatened strings or an empty string</returns>
    public object Convert(object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture) {
        if(values == null)
            throw new NullReferenceException("StringConcatConverter says: The input array is null");
        // An empty array gets past this check but then fails on values[0] in the next line.
        if(values.Length != 0 && values[0] == DependencyProperty.UnsetValue)
            throw new ArgumentOutOfRangeException("StringConcatConverter says: I cannot convert UnsetValue.");
        bool firstObjectIsBool = values[0] is bool;
        if(firstObjectIsBool)
            _useS2alternative = (bool)values[0];

        //Clone the list to lose the first element if the first element is used for something else
        object[] endValues = firstObjectIsBool ? CloneAllExceptFirst(values) : values;

        //We can only bind to objects, so cast our strings in the array into a string if they aren't
        var stringsInsideObjects = GetStringsFromObjectArray( endValues );

        //Figure out what objects will be added to the final string
        List<Tuple<int, string>> stringValuesForS0S1S2S3 = GetInfoFromS0S1AndSoOn();
        // One slot per non-empty input string plus slots up to the highest S property. Example:
        // only S0 and S3 set, with two inputs, gives 4 + 2 = 6 slots, and slots 1 and 2 are filled
        // by the inputs.
        int countProbablyEmptySpots = stringsInsideObjects.Count + _sPropertyMaxCount;
        if(countProbablyEmptySpots == 0)
            return "";

        // Slots taken by no S property or input stay null, and string.Join turns them into
        // nothing.
        var catenateThisString = new string[countProbablyEmptySpots];

        //Insert any known values first
        foreach (Tuple<int, string> knownValue in stringValuesForS0S1S2S3) {
            int index = knownValue.Item1;
            string value = knownValue.Item2;
            catenateThisString[index] = value;
        }

        // Inputs fill free slots in order, so they fall into the gaps between the S properties
        // before the slots that follow them.
        var inputValues = new List<string>( stringsInsideObjects );
        //Continue and fill the empty spots with whatever input values we can find
        for(int currentIndex = 0; currentIndex < countProbablyEmptySpots; currentIndex++) {
            //Is spot NOT taken already in it needs values filled?
            if(string.IsNullOrEmpty(catenateThisString[currentIndex]) && inputValues.Any()) {
                //Add and remove the objet at index 0
                catenateThisString[currentIndex] = inputValues.First();
                inputValues.RemoveRange(0, 1);
            }
        }

        //FInally return the result
        return string.Join( "", catenateThisString);
    }

    /// <summary>
    /// Only the first four values are read; the rest are dropped.
    /// </summary>
    private List<string> GetStringsFromObjectArray(object[] objects) {
        if(objects == null || objects.Length == 0)
            return new List<string>();
        
        var result = new List<string>();

        if(objects.Length >= 1)
            PossiblyAddObject(objects[0], result);
        if(objects.Length >= 2)
            PossiblyAddObject(objects[1], result);
        if(objects.Length >= 3)
            PossiblyAddObject(objects[2], result);
        if(objects.Length >= 4)
            PossiblyAddObject(objects[3], result);
        
        return result;
    }

    //Will throw an exception if the "object obj" is not a string
    private void PossiblyAddObject(object obj, List<string> target) {
        // Any non-string value makes this cast throw. Null and empty strings are skipped, so they
        // take no slot.
        string str = (string)obj;
        if(string.IsNullOrEmpty(str))
            return;
        target.Add(str);
    }

    private List<Tuple<int,string>> GetInfoFromS0S1AndSoOn() {
        _sPropertyMaxCount = 0;

        var stringValuesForS0S1S2S3 = new List<Tuple<int, string>>();
        if(!string.IsNullOrEmpty(S0)) {
            stringValuesForS0S1S2S3.Add(new Tuple<int, string>(0, S0));
            _sPropertyMaxCount = 1;
        }
        if(!string.IsNullOrEmpty(S1)) {
            stringValuesForS0S1S2S3.Add(new Tuple<int, string>(1, S1));
            _sPropertyMaxCount = 2;
        }
        // S2 and S2alternative share index 2, and only the one picked by the bool flag is used.
        if(!_useS2alternative && !string.IsNullOrEmpty(S2)) {
            stringValuesForS0S1S2S3.Add(new Tuple<int, string>(2, S2));
            _sPropertyMaxCount = 3;
        }
        if(_useS2alternative && !string.IsNullOrEmpty(S2alternative)) {
            stringValuesForS0S1S2S3.Add(new Tuple<int, string>(2, S2alternative));
            _sPropertyMaxCount = 3;
        }
        if(!string.IsNullOrEmpty(S3)) {
            stringValuesForS0S1S2S3.Add(new Tuple<int, string>(3, S3));
            _sPropertyMaxCount = 4;
        }
        return stringValuesForS0S1S2S3;
    }

    static private object[] CloneAllExceptFirst(object[] org) {
        // The caller only calls this when values[0] is a bool, so the length is at least 1 and the
        // new array is never negative.
        var lessCount = new object[org.Length - 1];
        Array.Copy(org, 1, lessCount, 0, lessCount.Length);
        return lessCount;
    }

    public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture) {
        throw new NotImplementedException();
    }
}
}
