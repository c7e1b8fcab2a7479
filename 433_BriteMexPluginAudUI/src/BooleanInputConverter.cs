using System;
using System.Globalization;
using System.Windows.Data;

namespace BriteMex.Plugin.Aud.UI {
/// <summary>
/// Makes it easier to bind to Boolean values (typcically from the view model) via bindings
/// </summary>
internal class BooleanInputConverter : IMultiValueConverter
{
    /// <summary>
    /// Each operator joins the running result with the next input, not just the two inputs its name
    /// lists.
    /// </summary>
    private BooleanOperation op12, op23, op34;
    private bool negateArg1, negateArg2, negateArg3, negateArg4;

    /// <summary>
    /// The value that should be returned if the input is False
    /// </summary>
    public object FalseValue { get; set; } = false;

    /// <summary>
    /// The value that should be returned if the input is True
    /// </summary>
    public object TrueValue { get; set; } = true;

    /// <summary>
    /// Describes how to combine input 1 and 2
    /// </summary>
    public BooleanOperation Op12 { get => op12; set => op12 = value; }

    /// <summary>
    /// Describes how to combine input 2 and 3
    /// </summary>
    public BooleanOperation Op23 { get => op23; set => op23 = value; }

    /// <summary>
    /// Describes how to combine input 3 and 4
    /// </summary>
    public BooleanOperation Op34 { get => op34; set => op34 = value; }

    /// <summary>
    /// If true, the the converter gets the NOT operation applied to input 1
    /// </summary>
    public bool NegateArg1 { get => negateArg1; set => negateArg1 = value; }
    
    /// <summary>
    /// If true, the the converter gets the NOT operation applied to input 2
    /// </summary>
    public bool NegateArg2 { get => negateArg2; set => negateArg2 = value; }

    /// <summary>
    /// If true, the the converter gets the NOT operation applied to input 3
    /// </summary>
    public bool NegateArg3 { get => negateArg3; set => negateArg3 = value; }

    /// <summary>
    /// If true, the the converter gets the NOT operation applied to input 4
    /// </summary>
    public bool NegateArg4 { get => negateArg4; set => negateArg4 = value; }

    /// <summary>
    /// <inheritdoc/>
    /// </summary>
    public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture) {
        //Apply the NOT operation on Arg 1?
        bool b1 = (values[0] is bool v1 && v1) != NegateArg1;
        // With a single input the raw bool is returned, not TrueValue or FalseValue, so a
        // one-binding setup ignores those two properties. An input that is not a bool, such as an
        // unset or null value, counts as false before negation.
        if(values.Length == 1)
            return b1;
        //Apply the NOT operation on Arg 2?
        bool b2 = (values[1] is bool v2 && v2) != NegateArg2;
        // Inputs fold left to right: ((a op12 b) op23 c) op34 d. Example with And, Or and a,b,c =
        // true,false,true gives (true And false) Or true = true.
        bool b12 = Apply(b1, b2, Op12);
        if(values.Length == 2)
            return b12 ? TrueValue : FalseValue;
        //Apply the NOT operation on Arg 3?
        bool b3 = (values[2] is bool v3 && v3) != NegateArg3;
        bool b123 = Apply(b12, b3, Op23);
        if(values.Length == 3)
            return b123 ? TrueValue : FalseValue;
        //Apply the NOT operation on Arg 4?
        bool b4 = (values[3] is bool v4 && v4) != NegateArg4;
        // Any inputs past the fourth are ignored.
        bool b1234 = Apply(b123, b4, Op34);
        return b1234 ? TrueValue : FalseValue;
    }

    /// <summary>
    /// An operation value outside And, Or and Xor falls back to And, so the default enum value
    /// behaves as And.
    /// </summary>
    private static bool Apply(bool b1, bool b2, BooleanOperation op) {
        switch (op) {
            case BooleanOperation.And:
                return b1 && b2;
            case BooleanOperation.Or:
                return b1 || b2;
            case BooleanOperation.Xor:
                return b1 != b2;
            default:
                return b1 && b2;
        }
    }

    /// <summary>
    /// <inheritdoc/>
    /// </summary>
    public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture) {
        throw new NotImplementedException();
    }

    /// <summary>
    /// Text used for debugging
    /// </summary>
    public string DebugString { get; set; }
}
}
