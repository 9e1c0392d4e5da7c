/*
 * Derives estimates from an age, namely weight, tube size and oral or nasal tube length, each by a
 * simple linear formula, and packages them as Result values that carry a name, a quantity and a
 * unit. Callers can use the numeric helpers directly, or use the function-valued properties, which
 * hand back shared functions from CalculationFunctions that take strings and doubles and return
 * doubles or Results. calcAll feeds one string through five such Result functions in a fixed
 * order, and resultToString renders a Result as name, quantity and unit. The nested FSharpFunc
 * subclasses are small closures that either bind one value (a name, a position, the input text) or
 * chain a string-to-double step into a second step. Result and TubePosition supply structural
 * equality, ordering and hashing.
 */
using System;
using System.Collections;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using App.TubeSizing;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;

namespace apls
{
  public static partial class Calculate
  {
    /// <summary>
    /// Formats name, quantity and unit separated by single spaces, using the F# printf pattern "%s
    /// %f %s". %f prints six decimal places, so Result("Weight", 16.0, "kg") becomes "Weight
    /// 16.000000 kg".
    /// </summary>
    public static string resultToString(Calculate.Result result)
    {
      // The fields are read first because the call below must pass them as name, quantity, unit to
      // match the placeholders. That differs from createResult's order of name, unit, quantity.
      string unit = result.Unit;
      double quantity = result.Quantity;
      string name = result.Name;
      FSharpFunc<string, FSharpFunc<double, FSharpFunc<string, string>>> printFormatToString = ExtraTopLevelOperators.PrintFormatToString(
          new PrintfFormat<FSharpFunc<string, FSharpFunc<double, FSharpFunc<string, string>>>, Unit, string, string, Tuple<string, double, string>>("%s %f %s"));

      // InvokeFast supplies all three arguments to the curried formatter. Each stage of
      // PartialFormatter only forwards to the next stage, so the text is exactly what
      // printFormatToString produces.
      return FSharpFunc<string, double>.InvokeFast<string, string>(new Calculate.PartialFormatter(printFormatToString), name, quantity, unit);
    }

    /// <summary>
    /// The parameter order is name, unit, quantity, while the Result constructor takes name,
    /// quantity, unit. The swap happens here, so callers and the ResultFactory closures pass the
    /// unit before the quantity.
    /// </summary>
    public static Calculate.Result createResult(string name, string unit, double quantity) => new Calculate.Result(name, quantity, unit);

    /// <summary>
    /// Weight in kg from age in years: (age + 4) x 2.
    /// </summary>
    public static double weightFromAge(double age) => (age + 4.0) * 2.0;

    /// <summary>
    /// Tube size (internal diameter, mm) from age in years: age / 4 + 4.
    /// </summary>
    public static double tubeSizeFromAge(double age) => age / 4.0 + 4.0;

    /// <summary>
    /// Tube length in cm from age in years: age / 2 + 12 oral, age / 2 + 15 nasal.
    /// </summary>
    public static double tubeLength(Calculate.TubePosition position, double age) =>
      position.IsNasal ? age / 2.0 + 15.0 : age / 2.0 + 12.0;

    /// <summary>
    /// This property and the ones below re-read the matching CalculationFunctions member on each
    /// access and return it unchanged. This curried shape takes a string, then a double, and yields
    /// a Result.
    /// </summary>
    public static FSharpFunc<string, FSharpFunc<double, Calculate.Result>> createResultAge =>
      CalculationFunctions.AgeResultFunction;

    public static FSharpFunc<string, FSharpFunc<double, Calculate.Result>> createResultWeight =>
      CalculationFunctions.WeightResultFunction;

    public static FSharpFunc<string, FSharpFunc<double, Calculate.Result>> createResultTubeSize =>
      CalculationFunctions.TubeSizeResultFunction;

    public static FSharpFunc<string, FSharpFunc<double, Calculate.Result>> createResultTubeLengthOral =>
      CalculationFunctions.OralTubeLengthResultFunction;

    public static FSharpFunc<string, FSharpFunc<double, Calculate.Result>> createResultTubeLengthNasal =>
      CalculationFunctions.NasalTubeLengthResultFunction;

    /// <summary>
    /// String-in, Result-out functions like this one are the shape calcAll maps over. ageResult is
    /// first in that list, so its Result comes first in the output.
    /// </summary>
    public static FSharpFunc<string, Calculate.Result> ageResult => CalculationFunctions.AgeResult;

    /// <summary>
    /// Returns a bare double rather than a Result, for callers that need only the number derived
    /// from the text.
    /// </summary>
    public static FSharpFunc<string, double> weightFromAgeString => CalculationFunctions.WeightFromAgeString;

    public static FSharpFunc<string, Calculate.Result> weightFromAgeResult => CalculationFunctions.WeightResult;

    public static FSharpFunc<string, double> tubeSizeFromAgeString => CalculationFunctions.TubeSizeFromAgeString;

    public static FSharpFunc<string, Calculate.Result> tubeSizeFromAgeResult => CalculationFunctions.TubeSizeResult;

    /// <summary>
    /// Takes the age as a number, so no text parsing is involved. tubeLengthOralFromAgeString is
    /// the variant that starts from text.
    /// </summary>
    public static FSharpFunc<double, double> tubeLengthOralFromAge => CalculationFunctions.OralTubeLengthFromAge;

    public static FSharpFunc<string, double> tubeLengthOralFromAgeString => CalculationFunctions.OralTubeLengthFromAgeString;

    public static FSharpFunc<string, Calculate.Result> tubeLengthOralFromAgeResult => CalculationFunctions.OralTubeLengthResult;

    /// <summary>
    /// Numeric nasal counterpart of tubeLengthOralFromAge; for the same age its result is 3 higher,
    /// because 15 replaces 12 in tubeLength.
    /// </summary>
    public static FSharpFunc<double, double> tubeLengthNasalFromAge => CalculationFunctions.NasalTubeLengthFromAge;

    public static FSharpFunc<string, double> tubeLengthNasalFromAgeString => CalculationFunctions.NasalTubeLengthFromAgeString;

    public static FSharpFunc<string, Calculate.Result> tubeLengthNasalFromAgeResult => CalculationFunctions.NasalTubeLengthResult;

    /// <summary>
    /// Applies the age text to each result function in turn: age, weight, tube size, then oral and
    /// nasal tube length.
    /// </summary>
    public static FSharpList<Calculate.Result> calcAll(string s) =>
      ListModule.Map(new Calculate.ResultApplier(s), ListModule.OfArray(new FSharpFunc<string, Calculate.Result>[] { ageResult, weightFromAgeResult, tubeSizeFromAgeResult, tubeLengthOralFromAgeResult, tubeLengthNasalFromAgeResult }));

    // Define a type to store our results with units
    [Serializable]
    public sealed class Result : IEquatable<Calculate.Result>, IStructuralEquatable, IComparable<Calculate.Result>, IComparable, IStructuralComparable
    {
      /// <summary>
      /// Comparison, equality and hashing all read these three fields directly rather than going
      /// through the properties.
      /// </summary>
      internal string NameText;
      internal double QuantityValue;
      internal string UnitText;

      /// <summary>
      /// Stores the values as given. Null names or units are accepted; equality then compares them
      /// with string.Equals, and hashing counts a null string as 0.
      /// </summary>
      public Result(string name, double quantity, string unit)
      {
        this.NameText = name;
        this.QuantityValue = quantity;
        this.UnitText = unit;
      }

      public string Name => this.NameText;

      public double Quantity => this.QuantityValue;

      public string Unit => this.UnitText;

      /// <summary>
      /// Orders by &lt; and &gt;, and returns 0 for equal values. Only when none of these holds,
      /// which for doubles means at least one value is NaN, does it defer to F# generic comparison
      /// with the supplied comparer. So the position of NaN depends on that comparer.
      /// </summary>
      private static int CompareQuantity(double left, double right, IComparer comp)
      {
        if (left < right)
          return -1;
        if (left > right)
          return 1;
        if (left == right)
          return 0;

        return LanguagePrimitives.HashCompare.GenericComparisonWithComparerIntrinsic<double>(comp, left, right);
      }

      /// <summary>
      /// Orders by name using ordinal character codes, then by quantity, then by unit, stopping at
      /// the first difference. For example, ("Age", 5) sorts before ("Weight", 1) whatever the
      /// quantities. A null argument sorts before this instance, so the result is 1.
      /// </summary>
      public int CompareTo(Calculate.Result obj)
      {
        if (this == null)
          return obj != null ? -1 : 0;
        if (obj == null)
          return 1;

        int nameComparison = string.CompareOrdinal(this.NameText, obj.NameText);
        if (nameComparison != 0)
          return nameComparison;

        // The NaN fallback here uses the F# generic comparer; the IComparer overload below passes
        // its caller's comparer instead.
        int quantityComparison = CompareQuantity(this.QuantityValue, obj.QuantityValue, LanguagePrimitives.GenericComparer);
        if (quantityComparison != 0)
          return quantityComparison;

        return string.CompareOrdinal(this.UnitText, obj.UnitText);
      }

      /// <summary>
      /// A non-Result argument makes the cast throw InvalidCastException. A null argument casts to
      /// null and yields 1.
      /// </summary>
      public int CompareTo(object obj) => this.CompareTo((Calculate.Result) obj);

      /// <summary>
      /// Same name, quantity, unit ordering as CompareTo(Result); the only difference is which
      /// comparer reaches CompareQuantity.
      /// </summary>
      public int CompareTo(object obj, IComparer comp)
      {
        Calculate.Result other = (Calculate.Result) obj;
        if (this == null)
          return other != null ? -1 : 0;
        if (other == null)
          return 1;

        int nameComparison = string.CompareOrdinal(this.NameText, other.NameText);
        if (nameComparison != 0)
          return nameComparison;

        int quantityComparison = CompareQuantity(this.QuantityValue, other.QuantityValue, comp);
        if (quantityComparison != 0)
          return quantityComparison;

        return string.CompareOrdinal(this.UnitText, other.UnitText);
      }

      /// <summary>
      /// Folds in the unit, the quantity and then the name. Each step adds the field's hash, a
      /// constant, and the running value shifted left 6 and right 2. Null strings contribute 0, and
      /// the quantity's hash goes through the supplied comparer.
      /// </summary>
      public int GetHashCode(IEqualityComparer comp)
      {
        if (this == null)
          return 0;

        int hash = 0;
        hash = -1640531527 + ((this.UnitText != null ? this.UnitText.GetHashCode() : 0) + ((hash << 6) + (hash >> 2)));
        hash = -1640531527 + (LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<double>(comp, this.QuantityValue) + ((hash << 6) + (hash >> 2)));
        hash = -1640531527 + ((this.NameText != null ? this.NameText.GetHashCode() : 0) + ((hash << 6) + (hash >> 2)));

        return hash;
      }

      /// <summary>
      /// Uses the overload above with the F# generic equality comparer, so the default hash follows
      /// the same unit, quantity, name mix.
      /// </summary>
      public sealed override int GetHashCode() => this.GetHashCode(LanguagePrimitives.GenericEqualityComparer);

      /// <summary>
      /// Uses ordinal string equality and == on quantities, and never consults the comparer. Under
      /// this overload, two NaN quantities make results unequal, unlike Equals(Result) below. Any
      /// object that is not a Result returns false.
      /// </summary>
      public bool Equals(object obj, IEqualityComparer comp)
      {
        if (this == null)
          return obj == null;

        Calculate.Result other = obj as Calculate.Result;
        if (other == null)
          return false;

        return string.Equals(this.NameText, other.NameText)
          && this.QuantityValue == other.QuantityValue
          && string.Equals(this.UnitText, other.UnitText);
      }

      public bool Equals(Calculate.Result obj)
      {
        if (this == null)
          return obj == null;
        if (obj == null)
          return false;
        if (!string.Equals(this.NameText, obj.NameText))
          return false;

        double quantity = this.QuantityValue;
        double otherQuantity = obj.QuantityValue;
        // NaN never equals itself under ==, so the explicit IsNaN pair lets two NaN quantities
        // count as equal here. 0.0 and -0.0 also count as equal, through ==.
        bool sameQuantity = (double.IsNaN(quantity) && double.IsNaN(otherQuantity)) || quantity == otherQuantity;
        if (!sameQuantity)
          return false;

        return string.Equals(this.UnitText, obj.UnitText);
      }

      /// <summary>
      /// Null or non-Result arguments return false before the typed overload runs.
      /// </summary>
      public sealed override bool Equals(object obj)
      {
        Calculate.Result result;
        if ((result = obj as Calculate.Result) == null)
          return false;

        return this.Equals(result);
      }
    }

    /// <summary>
    /// Last stage of the formatter chain in resultToString. It receives the unit string and returns
    /// the finished text from the inner function.
    /// </summary>
    [Serializable]
    internal sealed class ApplyStringFunc : FSharpFunc<string, string>
    {
      public readonly FSharpFunc<string, string> InnerFunc;

      public ApplyStringFunc(FSharpFunc<string, string> innerFunc) => this.InnerFunc = innerFunc;

      public override string Invoke(string value) => this.InnerFunc.Invoke(value);
    }

    [Serializable]
    internal sealed class PartialDoubleFormatter : FSharpFunc<double, FSharpFunc<string, string>>
    {
      public readonly FSharpFunc<double, FSharpFunc<string, string>> InnerFunc;

      public PartialDoubleFormatter(FSharpFunc<double, FSharpFunc<string, string>> innerFunc) => this.InnerFunc = innerFunc;

      /// <summary>
      /// Middle stage: applies the quantity, then wraps the remaining unit-taking stage in
      /// ApplyStringFunc.
      /// </summary>
      public override FSharpFunc<string, string> Invoke(double value)
      {
        FSharpFunc<string, string> innerFunc = this.InnerFunc.Invoke(value);

        return new Calculate.ApplyStringFunc(innerFunc);
      }
    }

    [Serializable]
    internal sealed class PartialFormatter : FSharpFunc<string, FSharpFunc<double, FSharpFunc<string, string>>>
    {
      public readonly FSharpFunc<string, FSharpFunc<double, FSharpFunc<string, string>>> InnerFunc;

      public PartialFormatter(FSharpFunc<string, FSharpFunc<double, FSharpFunc<string, string>>> innerFunc) => this.InnerFunc = innerFunc;

      /// <summary>
      /// First stage: applies the name and wraps what is left in PartialDoubleFormatter. The three
      /// stages together pass name, quantity and unit through to the printf function in that order.
      /// </summary>
      public override FSharpFunc<double, FSharpFunc<string, string>> Invoke(string value)
      {
        FSharpFunc<double, FSharpFunc<string, string>> innerFunc = this.InnerFunc.Invoke(value);

        return new Calculate.PartialDoubleFormatter(innerFunc);
      }
    }

    /// <summary>
    /// Fixes a name so that a later call needs only a unit and a quantity. As a two-argument
    /// optimized closure, it can take both in one Invoke. ResultFactoryTwo through
    /// ResultFactoryFive below have identical bodies.
    /// </summary>
    [Serializable]
    internal sealed class ResultFactoryOne : OptimizedClosures.FSharpFunc<string, double, Calculate.Result>
    {
      public readonly string BoundName;

      public ResultFactoryOne(string boundName) => this.BoundName = boundName;

      /// <summary>
      /// Passes the unit before the quantity to match createResult's parameter order, not the
      /// Result constructor's.
      /// </summary>
      public override Calculate.Result Invoke(string unit, double quantity) => Calculate.createResult(this.BoundName, unit, quantity);
    }

    [Serializable]
    internal sealed class ResultFactoryTwo : OptimizedClosures.FSharpFunc<string, double, Calculate.Result>
    {
      public readonly string BoundName;

      public ResultFactoryTwo(string boundName) => this.BoundName = boundName;

      public override Calculate.Result Invoke(string unit, double quantity) => Calculate.createResult(this.BoundName, unit, quantity);
    }

    [Serializable]
    internal sealed class ResultFactoryThree : OptimizedClosures.FSharpFunc<string, double, Calculate.Result>
    {
      public readonly string BoundName;

      public ResultFactoryThree(string boundName) => this.BoundName = boundName;

      public override Calculate.Result Invoke(string unit, double quantity) => Calculate.createResult(this.BoundName, unit, quantity);
    }

    [Serializable]
    internal sealed class ResultFactoryFour : OptimizedClosures.FSharpFunc<string, double, Calculate.Result>
    {
      public readonly string BoundName;

      public ResultFactoryFour(string boundName) => this.BoundName = boundName;

      public override Calculate.Result Invoke(string unit, double quantity) => Calculate.createResult(this.BoundName, unit, quantity);
    }

    [Serializable]
    internal sealed class ResultFactoryFive : OptimizedClosures.FSharpFunc<string, double, Calculate.Result>
    {
      public readonly string BoundName;

      public ResultFactoryFive(string boundName) => this.BoundName = boundName;

      public override Calculate.Result Invoke(string unit, double quantity) => Calculate.createResult(this.BoundName, unit, quantity);
    }

    [Serializable]
    internal sealed class AgeParserOne : FSharpFunc<string, double>
    {
      internal AgeParserOne() { }

      /// <summary>
      /// Wraps Parse.parseAgeFromString as a function value so it can be chained with a following
      /// step. What it returns or throws for text that is not an age is up to that method.
      /// AgeParserTwo through AgeParserFive do the same.
      /// </summary>
      public override double Invoke(string text) => Parse.parseAgeFromString(text);
    }

    /// <summary>
    /// Chains parsing and result building: the text goes through AgeParser, then the double goes
    /// through ResultBuilder. If AgeParser throws, ResultBuilder never runs.
    /// </summary>
    [Serializable]
    internal sealed class ComposedResultOne : FSharpFunc<string, Calculate.Result>
    {
      public readonly FSharpFunc<string, double> AgeParser;
      public readonly FSharpFunc<double, Calculate.Result> ResultBuilder;

      public ComposedResultOne(FSharpFunc<string, double> ageParser, FSharpFunc<double, Calculate.Result> resultBuilder)
      {
        this.AgeParser = ageParser;
        this.ResultBuilder = resultBuilder;
      }

      public override Calculate.Result Invoke(string x)
      {
        return this.ResultBuilder.Invoke(this.AgeParser.Invoke(x));
      }
    }

    [Serializable]
    internal sealed class AgeParserTwo : FSharpFunc<string, double>
    {
      internal AgeParserTwo() { }

      public override double Invoke(string text) => Parse.parseAgeFromString(text);
    }

    [Serializable]
    internal sealed class WeightFromAgeFunction : FSharpFunc<double, double>
    {
      internal WeightFromAgeFunction() { }

      /// <summary>
      /// Function-value form of weightFromAge; for example, an age of 4 gives (4 + 4) x 2 = 16.
      /// </summary>
      public override double Invoke(double age) => Calculate.weightFromAge(age);
    }

    /// <summary>
    /// Runs FirstStep on the text and SecondStep on its number. For example, a first step that
    /// yields 4, followed by WeightFromAgeFunction, gives 16.
    /// </summary>
    [Serializable]
    internal sealed class ComposedDoubleOne : FSharpFunc<string, double>
    {
      public readonly FSharpFunc<string, double> FirstStep;
      public readonly FSharpFunc<double, double> SecondStep;

      public ComposedDoubleOne(FSharpFunc<string, double> firstStep, FSharpFunc<double, double> secondStep)
      {
        this.FirstStep = firstStep;
        this.SecondStep = secondStep;
      }

      public override double Invoke(string x)
      {
        return this.SecondStep.Invoke(this.FirstStep.Invoke(x));
      }
    }

    /// <summary>
    /// Same parse-then-build chain as ComposedResultOne, holding its own pair of steps.
    /// </summary>
    [Serializable]
    internal sealed class ComposedResultTwo : FSharpFunc<string, Calculate.Result>
    {
      public readonly FSharpFunc<string, double> AgeParser;
      public readonly FSharpFunc<double, Calculate.Result> ResultBuilder;

      public ComposedResultTwo(FSharpFunc<string, double> ageParser, FSharpFunc<double, Calculate.Result> resultBuilder)
      {
        this.AgeParser = ageParser;
        this.ResultBuilder = resultBuilder;
      }

      public override Calculate.Result Invoke(string x)
      {
        return this.ResultBuilder.Invoke(this.AgeParser.Invoke(x));
      }
    }

    [Serializable]
    internal sealed class AgeParserThree : FSharpFunc<string, double>
    {
      internal AgeParserThree() { }

      public override double Invoke(string text) => Parse.parseAgeFromString(text);
    }

    [Serializable]
    internal sealed class TubeSizeFromAgeFunction : FSharpFunc<double, double>
    {
      internal TubeSizeFromAgeFunction() { }

      /// <summary>
      /// Function-value form of tubeSizeFromAge; for example, an age of 8 gives 8 / 4 + 4 = 6.
      /// </summary>
      public override double Invoke(double age) => Calculate.tubeSizeFromAge(age);
    }

    /// <summary>
    /// Same string-then-double chain as ComposedDoubleOne. Paired with TubeSizeFromAgeFunction, a
    /// first step that yields 8 gives 6.
    /// </summary>
    [Serializable]
    internal sealed class ComposedDoubleTwo : FSharpFunc<string, double>
    {
      public readonly FSharpFunc<string, double> FirstStep;
      public readonly FSharpFunc<double, double> SecondStep;

      public ComposedDoubleTwo(FSharpFunc<string, double> firstStep, FSharpFunc<double, double> secondStep)
      {
        this.FirstStep = firstStep;
        this.SecondStep = secondStep;
      }

      public override double Invoke(string x)
      {
        return this.SecondStep.Invoke(this.FirstStep.Invoke(x));
      }
    }

    /// <summary>
    /// Parse-then-build chain identical in shape to ComposedResultOne.
    /// </summary>
    [Serializable]
    internal sealed class ComposedResultThree : FSharpFunc<string, Calculate.Result>
    {
      public readonly FSharpFunc<string, double> AgeParser;
      public readonly FSharpFunc<double, Calculate.Result> ResultBuilder;

      public ComposedResultThree(FSharpFunc<string, double> ageParser, FSharpFunc<double, Calculate.Result> resultBuilder)
      {
        this.AgeParser = ageParser;
        this.ResultBuilder = resultBuilder;
      }

      public override Calculate.Result Invoke(string x)
      {
        return this.ResultBuilder.Invoke(this.AgeParser.Invoke(x));
      }
    }

    /// <summary>
    /// Two-case union: Oral has tag 0 and Nasal has tag 1. Each case is a single shared instance,
    /// and the constructor is internal, so outside code reaches the cases only through Oral and
    /// Nasal. Equality, hashing and ordering all reduce to the tag.
    /// </summary>
    [Serializable]
    [DebuggerDisplay("{__DebugDisplay(),nq}")]
    public class TubePosition : IEquatable<Calculate.TubePosition>, IComparable, IComparable<Calculate.TubePosition>, IStructuralEquatable, IStructuralComparable
    {
      /// <summary>
      /// The tag decides the case everywhere. tubeLength checks only IsNasal, so any tag other than
      /// 1 is treated as oral there.
      /// </summary>
      internal readonly int _tag;
      internal static readonly Calculate.TubePosition _unique_Oral = new Calculate.TubePosition(0);
      internal static readonly Calculate.TubePosition _unique_Nasal = new Calculate.TubePosition(1);

      [DebuggerNonUserCode]
      internal TubePosition(int _tag) => this._tag = _tag;

      [DebuggerNonUserCode]
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      [CompilationMapping(SourceConstructFlags.UnionCase, 0)]
      public static Calculate.TubePosition Oral => Calculate.TubePosition._unique_Oral;

      [DebuggerNonUserCode]
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public bool IsOral
      {
        [DebuggerNonUserCode] get => this.Tag == 0;
      }

      [DebuggerNonUserCode]
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      [CompilationMapping(SourceConstructFlags.UnionCase, 1)]
      public static Calculate.TubePosition Nasal => Calculate.TubePosition._unique_Nasal;

      [DebuggerNonUserCode]
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public bool IsNasal
      {
        [DebuggerNonUserCode] get => this.Tag == 1;
      }

      [DebuggerNonUserCode]
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public int Tag
      {
        [DebuggerNonUserCode] get => this._tag;
      }

      /// <summary>
      /// Backs the debugger view named in the DebuggerDisplay attribute, rendering the case with F#
      /// %A structured formatting.
      /// </summary>
      [SpecialName]
      [DebuggerNonUserCode]
      internal object __DebugDisplay() => ExtraTopLevelOperators.PrintFormatToString(
          new PrintfFormat<FSharpFunc<Calculate.TubePosition, string>, Unit, string, string, string>("%+0.8A")).Invoke(this);

      /// <summary>
      /// Orders by tag difference, so Oral (0) sorts before Nasal (1) and Oral.CompareTo(Nasal)
      /// returns -1. A null argument sorts first, giving 1.
      /// </summary>
      public int CompareTo(Calculate.TubePosition obj)
      {
        if (this == null)
          return obj == null ? 0 : -1;

        return obj != null ? this._tag - obj._tag : 1;
      }

      public int CompareTo(object obj) => this.CompareTo((Calculate.TubePosition) obj);

      /// <summary>
      /// The comparer is not used; the result matches CompareTo(TubePosition). A non-TubePosition
      /// argument makes the cast throw.
      /// </summary>
      public int CompareTo(object obj, IComparer comp)
      {
        Calculate.TubePosition tubePosition = (Calculate.TubePosition) obj;
        if (this != null)
          return obj != null ? this._tag - tubePosition._tag : 1;

        return obj != null ? -1 : 0;
      }

      /// <summary>
      /// The hash is the tag itself: 0 for Oral and 1 for Nasal.
      /// </summary>
      public int GetHashCode(IEqualityComparer comp)
      {
        if (this == null)
          return 0;

        if (this.Tag == 0)
          return 0;

        return 1;
      }

      public sealed override int GetHashCode() => this.GetHashCode(LanguagePrimitives.GenericEqualityComparer);

      /// <summary>
      /// Two positions are equal exactly when both are TubePositions with the same tag; the
      /// comparer is ignored.
      /// </summary>
      public bool Equals(object obj, IEqualityComparer comp)
      {
        if (this == null)
          return obj == null;
        if (!(obj is Calculate.TubePosition))
          return false;
        Calculate.TubePosition other = (Calculate.TubePosition) obj;

        return this._tag == other._tag;
      }

      public bool Equals(Calculate.TubePosition obj)
      {
        if (this == null)
          return obj == null;

        return obj != null && this._tag == obj._tag;
      }

      public sealed override bool Equals(object obj)
      {
        Calculate.TubePosition tubePosition;
        if ((tubePosition = obj as Calculate.TubePosition) == null)
          return false;

        return this.Equals(tubePosition);
      }
    }

    /// <summary>
    /// Fixes a position so tubeLength can serve as a one-argument function of age. With Oral, an
    /// age of 6 gives 6 / 2 + 12 = 15; with Nasal, it gives 6 / 2 + 15 = 18.
    /// </summary>
    [Serializable]
    internal sealed class TubeLengthAtPositionOne : FSharpFunc<double, double>
    {
      public readonly Calculate.TubePosition Position;

      public TubeLengthAtPositionOne(Calculate.TubePosition position) => this.Position = position;

      public override double Invoke(double age) => Calculate.tubeLength(this.Position, age);
    }

    [Serializable]
    internal sealed class AgeParserFour : FSharpFunc<string, double>
    {
      internal AgeParserFour() { }

      public override double Invoke(string text) => Parse.parseAgeFromString(text);
    }

    /// <summary>
    /// Same string-then-double chain as ComposedDoubleOne. Paired with a TubeLengthAtPosition
    /// closure, it turns text into a tube length.
    /// </summary>
    [Serializable]
    internal sealed class ComposedDoubleThree : FSharpFunc<string, double>
    {
      public readonly FSharpFunc<string, double> FirstStep;
      public readonly FSharpFunc<double, double> SecondStep;

      public ComposedDoubleThree(FSharpFunc<string, double> firstStep, FSharpFunc<double, double> secondStep)
      {
        this.FirstStep = firstStep;
        this.SecondStep = secondStep;
      }

      public override double Invoke(string x)
      {
        return this.SecondStep.Invoke(this.FirstStep.Invoke(x));
      }
    }

    /// <summary>
    /// Parse-then-build chain identical in shape to ComposedResultOne.
    /// </summary>
    [Serializable]
    internal sealed class ComposedResultFour : FSharpFunc<string, Calculate.Result>
    {
      public readonly FSharpFunc<string, double> AgeParser;
      public readonly FSharpFunc<double, Calculate.Result> ResultBuilder;

      public ComposedResultFour(FSharpFunc<string, double> ageParser, FSharpFunc<double, Calculate.Result> resultBuilder)
      {
        this.AgeParser = ageParser;
        this.ResultBuilder = resultBuilder;
      }

      public override Calculate.Result Invoke(string x)
      {
        return this.ResultBuilder.Invoke(this.AgeParser.Invoke(x));
      }
    }

    /// <summary>
    /// Same closure as TubeLengthAtPositionOne; the position given at construction decides between
    /// the oral and nasal formula.
    /// </summary>
    [Serializable]
    internal sealed class TubeLengthAtPositionTwo : FSharpFunc<double, double>
    {
      public readonly Calculate.TubePosition Position;

      public TubeLengthAtPositionTwo(Calculate.TubePosition position) => this.Position = position;

      public override double Invoke(double age) => Calculate.tubeLength(this.Position, age);
    }

    [Serializable]
    internal sealed class AgeParserFive : FSharpFunc<string, double>
    {
      internal AgeParserFive() { }

      public override double Invoke(string text) => Parse.parseAgeFromString(text);
    }

    /// <summary>
    /// Same string-then-double chain as ComposedDoubleOne, kept as a separate closure type.
    /// </summary>
    [Serializable]
    internal sealed class ComposedDoubleFour : FSharpFunc<string, double>
    {
      public readonly FSharpFunc<string, double> FirstStep;
      public readonly FSharpFunc<double, double> SecondStep;

      public ComposedDoubleFour(FSharpFunc<string, double> firstStep, FSharpFunc<double, double> secondStep)
      {
        this.FirstStep = firstStep;
        this.SecondStep = secondStep;
      }

      public override double Invoke(string x)
      {
        return this.SecondStep.Invoke(this.FirstStep.Invoke(x));
      }
    }

    /// <summary>
    /// Parse-then-build chain identical in shape to ComposedResultOne.
    /// </summary>
    [Serializable]
    internal sealed class ComposedResultFive : FSharpFunc<string, Calculate.Result>
    {
      public readonly FSharpFunc<string, double> AgeParser;
      public readonly FSharpFunc<double, Calculate.Result> ResultBuilder;

      public ComposedResultFive(FSharpFunc<string, double> ageParser, FSharpFunc<double, Calculate.Result> resultBuilder)
      {
        this.AgeParser = ageParser;
        this.ResultBuilder = resultBuilder;
      }

      public override Calculate.Result Invoke(string x)
      {
        return this.ResultBuilder.Invoke(this.AgeParser.Invoke(x));
      }
    }

    [Serializable]
    internal sealed partial class ResultApplier : FSharpFunc<FSharpFunc<string, Calculate.Result>, Calculate.Result>
    {
      /// <summary>
      /// calcAll creates one applier per call, so every function in its list receives this same
      /// text.
      /// </summary>
      public readonly string InputText;

      public ResultApplier(string inputText) => this.InputText = inputText;

      /// <summary>
      /// Applies the stored text to one result function. calcAll maps this over its list, so the
      /// output keeps the list's order: age, weight, tube size, oral length, nasal length.
      /// </summary>
      public override Calculate.Result Invoke(FSharpFunc<string, Calculate.Result> f) => f.Invoke(this.InputText);
    }
  }
}
