/*
 * Converts free-text ages such as "18 months" into years, and holds the shared function objects
 * that the age-based calculations are built from. parseAgeFromString splits its input through
 * String.splitAtSpace, which reads the curried split function in CalculationFunctions.SplitWords.
 * That function is a CurriedSplit wrapping a SplitFactory: giving it a string yields a
 * SplitOnChars holding the text, and giving that the separators runs string.Split.
 * CalculationFunctions builds each of its function objects once, in static readonly fields, by
 * combining parser, converter and result objects from apls.Calculate with labels such as "age" or
 * "kg".
 */
using System;
using Microsoft.FSharp.Core;

namespace apls {
[Microsoft.FSharp.Core.CompilationMappingAttribute(Microsoft.FSharp.Core.SourceConstructFlags.Module)]
public static class Parse
{

  /// <summary>
  /// Reads the leading number of an age string and returns it in years, turning months, weeks or
  /// days named by a second word into years. It throws when the text
  /// splits into more than two space-separated tokens.
  /// </summary>
  public static double parseAgeFromString(System.String s) {
      // Split keeps empty parts, so a doubled or trailing space adds a token: "2  months" gives
      // three tokens and ends in the failure below. Split never returns an empty array, so one of
      // the branches below always applies.
      string[] list = String.splitAtSpace(s) ;
      if (list.Length == 1)
      {
          // A bare number is taken as years. With the invariant culture the decimal separator is
          // always '.', so "1.5" means one and a half years. The Float style also accepts a sign
          // and an exponent such as "1e1".
          return Double.Parse(list[0], System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture) ;
      }
      else
      {
          // With two tokens the second names the unit: "2 years" yields 2 and "2 months" 2 / 12.
          if (list.Length == 2)
          {
              double age = Double.Parse(list[0], System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture) ;
              // The unit is compared lower-cased, so "Months" matches too. Each unit divides by a
              // fixed count per year: "6 weeks" gives 6 / 52 ≈ 0.115, and "73 days" gives 73 / 365
              // = 0.2. Any other word, including a misspelling, falls to the default and leaves
              // the number unchanged.
              switch (list[1].ToLowerInvariant())
              {
                  case "month": case "months": return age / 12.0 ;
                  case "week": case "weeks": return age / 52.0 ;
                  case "day": case "days": return age / 365.0 ;
                  default: return age ;
              }
          }
          else
          {
              // FailWith throws an exception carrying this message and never returns; its type
              // argument only has to match the method's return type.
              return Operators.FailWith<System.Double>("Could not parse age") ;
          }
      }
  }
}

[Microsoft.FSharp.Core.CompilationMappingAttribute(Microsoft.FSharp.Core.SourceConstructFlags.Module)]
public static partial class String
{

  /// <summary>
  /// Returns the shared curried split function from CalculationFunctions.SplitWords, which takes
  /// the text first and the separators second, each through its own Invoke.
  /// </summary>
  [Microsoft.FSharp.Core.CompilationMappingAttribute(Microsoft.FSharp.Core.SourceConstructFlags.Value)]
  public static Microsoft.FSharp.Core.FSharpFunc<System.String, Microsoft.FSharp.Core.FSharpFunc<System.Char[], System.String[]>> split{get{return App.TubeSizing.CalculationFunctions.SplitWords;}}

  /// <summary>
  /// Splits on single spaces through split, keeping empty parts.
  /// </summary>
  public static System.String[] splitAtSpace(System.String s) {
      // Invoking with the text yields a function bound to that text; invoking that function with
      // the one-space array performs the split.
      return String.split.Invoke(s).Invoke(new System.Char[] { ' ' }) ;
  }

  /// <summary>
  /// Calls f with s and returns its result; CurriedSplit uses this to forward each text to its
  /// inner function.
  /// </summary>
  public static T apply<T>(Microsoft.FSharp.Core.FSharpFunc<System.String, T> f, System.String s) {
      return f.Invoke(s) ;
  }

  /// <summary>
  /// Second stage of the curried split: it holds the text captured in the first stage and splits it
  /// on whatever separators it is given later, so one instance can be reused with different
  /// separator sets.
  /// </summary>
  [System.Serializable]
  internal class SplitOnChars : Microsoft.FSharp.Core.FSharpFunc<char[], string[]>
  {
    [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
    public string text;

    internal SplitOnChars(string text)
    {
      this.text = text;
    }

    /// <summary>
    /// string.Split with a char array splits on any of those chars and keeps an empty entry between
    /// adjacent separators; a null or empty array would make it split on white space instead.
    /// </summary>
    public override string[] Invoke(char[] separators)
    {
      return text.Split(separators);
    }
  }

  /// <summary>
  /// First stage of the curried split: it carries no state and makes a fresh SplitOnChars for each
  /// text passed in.
  /// </summary>
  [System.Serializable]
  internal class SplitFactory : Microsoft.FSharp.Core.FSharpFunc<string, Microsoft.FSharp.Core.FSharpFunc<char[], string[]>>
  {
    internal SplitFactory()
    {
    }

    public override Microsoft.FSharp.Core.FSharpFunc<char[], string[]> Invoke(string s)
    {
      return new String.SplitOnChars(s);
    }
  }

  /// <summary>
  /// Wraps another curried split function and forwards each text to it through String.apply, so its
  /// result is whatever the inner function returns; SplitWords wraps a SplitFactory in it.
  /// </summary>
  [System.Serializable]
  internal class CurriedSplit : Microsoft.FSharp.Core.FSharpFunc<string, Microsoft.FSharp.Core.FSharpFunc<char[], string[]>>
  {
    [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
    public Microsoft.FSharp.Core.FSharpFunc<string, Microsoft.FSharp.Core.FSharpFunc<char[], string[]>> Inner;

    internal CurriedSplit(Microsoft.FSharp.Core.FSharpFunc<string, Microsoft.FSharp.Core.FSharpFunc<char[], string[]>> inner)
    {
      this.Inner = inner;
    }

    public override Microsoft.FSharp.Core.FSharpFunc<char[], string[]> Invoke(string s)
    {
      return String.apply<Microsoft.FSharp.Core.FSharpFunc<char[], string[]>>(Inner, s);
    }
  }
}

}


namespace App.TubeSizing
{
  /// <summary>
  /// Static field initializers run in the order written, so SplitWords, which String.split returns,
  /// is set before the fields after it. Every field is built once and then shared.
  /// </summary>
  internal static class CalculationFunctions
  {

    [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
    internal static readonly Microsoft.FSharp.Core.FSharpFunc<System.String, Microsoft.FSharp.Core.FSharpFunc<System.Char[], System.String[]>> SplitWords = new apls.String.CurriedSplit( new apls.String.SplitFactory(  ) );

    /// <summary>
    /// These five result functions each come from a different factory type, given the quantity's
    /// label. Each takes a string and then a double and yields an apls.Calculate.Result.
    /// </summary>
    [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
    internal static readonly Microsoft.FSharp.Core.FSharpFunc<System.String, Microsoft.FSharp.Core.FSharpFunc<System.Double, apls.Calculate.Result>> AgeResultFunction = new apls.Calculate.ResultFactoryOne( "age" ) ;

    [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
    internal static readonly Microsoft.FSharp.Core.FSharpFunc<System.String, Microsoft.FSharp.Core.FSharpFunc<System.Double, apls.Calculate.Result>> WeightResultFunction = new apls.Calculate.ResultFactoryTwo( "weight" ) ;

    [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
    internal static readonly Microsoft.FSharp.Core.FSharpFunc<System.String, Microsoft.FSharp.Core.FSharpFunc<System.Double, apls.Calculate.Result>> TubeSizeResultFunction = new apls.Calculate.ResultFactoryThree( "tube size" ) ;

    [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
    internal static readonly Microsoft.FSharp.Core.FSharpFunc<System.String, Microsoft.FSharp.Core.FSharpFunc<System.Double, apls.Calculate.Result>> OralTubeLengthResultFunction = new apls.Calculate.ResultFactoryFour( "tube length oral" ) ;

    [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
    internal static readonly Microsoft.FSharp.Core.FSharpFunc<System.String, Microsoft.FSharp.Core.FSharpFunc<System.Double, apls.Calculate.Result>> NasalTubeLengthResultFunction = new apls.Calculate.ResultFactoryFive( "tube length nasal" ) ;

    /// <summary>
    /// Composes an age parser with the age result builder, fixed to the unit "year", giving a
    /// function from age text to a Result.
    /// </summary>
    [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
    internal static readonly Microsoft.FSharp.Core.FSharpFunc<System.String, apls.Calculate.Result> AgeResult = new apls.Calculate.ComposedResultOne( new apls.Calculate.AgeParserOne(  ), apls.Calculate.createResultAge.Invoke( "year" ) ) ;

    /// <summary>
    /// Maps age text to a weight through an age parser and WeightFromAgeFunction; WeightResult
    /// below reads apls.Calculate.weightFromAgeString, not this field.
    /// </summary>
    [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
    internal static readonly Microsoft.FSharp.Core.FSharpFunc<System.String, System.Double> WeightFromAgeString = new apls.Calculate.ComposedDoubleOne( new apls.Calculate.AgeParserTwo(  ), new apls.Calculate.WeightFromAgeFunction(  ) ) ;

    [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
    internal static readonly Microsoft.FSharp.Core.FSharpFunc<System.String, apls.Calculate.Result> WeightResult = new apls.Calculate.ComposedResultTwo( apls.Calculate.weightFromAgeString, apls.Calculate.createResultWeight.Invoke( "kg" ) ) ;

    /// <summary>
    /// Same pattern as WeightFromAgeString, with the tube-size conversion in place of the weight
    /// one.
    /// </summary>
    [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
    internal static readonly Microsoft.FSharp.Core.FSharpFunc<System.String, System.Double> TubeSizeFromAgeString = new apls.Calculate.ComposedDoubleTwo( new apls.Calculate.AgeParserThree(  ), new apls.Calculate.TubeSizeFromAgeFunction(  ) ) ;

    /// <summary>
    /// Pairs apls.Calculate.tubeSizeFromAgeString with a tube size result builder, giving a
    /// function from text to a Result, as WeightResult does.
    /// </summary>
    [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
    internal static readonly Microsoft.FSharp.Core.FSharpFunc<System.String, apls.Calculate.Result> TubeSizeResult = new apls.Calculate.ComposedResultThree( apls.Calculate.tubeSizeFromAgeString, apls.Calculate.createResultTubeSize.Invoke( "" ) ) ;

    /// <summary>
    /// Fixes the tube position to Oral, leaving a function from an age given as a double to a
    /// length; NasalTubeLengthFromAge does the same for Nasal.
    /// </summary>
    [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
    internal static readonly Microsoft.FSharp.Core.FSharpFunc<System.Double, System.Double> OralTubeLengthFromAge = new apls.Calculate.TubeLengthAtPositionOne( apls.Calculate.TubePosition.Oral ) ;

    /// <summary>
    /// Runs age text through an age parser into apls.Calculate.tubeLengthOralFromAge; the result
    /// function below labels the value in "cm".
    /// </summary>
    [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
    internal static readonly Microsoft.FSharp.Core.FSharpFunc<System.String, System.Double> OralTubeLengthFromAgeString = new apls.Calculate.ComposedDoubleThree( new apls.Calculate.AgeParserFour(  ), apls.Calculate.tubeLengthOralFromAge ) ;

    [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
    internal static readonly Microsoft.FSharp.Core.FSharpFunc<System.String, apls.Calculate.Result> OralTubeLengthResult = new apls.Calculate.ComposedResultFour( apls.Calculate.tubeLengthOralFromAgeString, apls.Calculate.createResultTubeLengthOral.Invoke( "cm" ) ) ;

    [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
    internal static readonly Microsoft.FSharp.Core.FSharpFunc<System.Double, System.Double> NasalTubeLengthFromAge = new apls.Calculate.TubeLengthAtPositionTwo( apls.Calculate.TubePosition.Nasal ) ;

    /// <summary>
    /// Mirrors the oral chain above, with an age parser feeding
    /// apls.Calculate.tubeLengthNasalFromAge.
    /// </summary>
    [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
    internal static readonly Microsoft.FSharp.Core.FSharpFunc<System.String, System.Double> NasalTubeLengthFromAgeString = new apls.Calculate.ComposedDoubleFour( new apls.Calculate.AgeParserFive(  ), apls.Calculate.tubeLengthNasalFromAge ) ;

    [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
    internal static readonly Microsoft.FSharp.Core.FSharpFunc<System.String, apls.Calculate.Result> NasalTubeLengthResult = new apls.Calculate.ComposedResultFive( apls.Calculate.tubeLengthNasalFromAgeString, apls.Calculate.createResultTubeLengthNasal.Invoke( "cm" ) ) ;

    /// <summary>
    /// A static int with no initializer, so it starts at zero.
    /// </summary>
    [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
    internal static int Count ;
  }
}
