/*
 * Builds, once at type initialization, a set of curried function values that turn an age given as
 * text into medical sizing results: the age itself, an estimated weight, a tube size, and oral and
 * nasal tube lengths. Each measure follows the same path. A parser turns the age text into a
 * number, a calculation maps that number to a double, and a report pairs the value with a unit to
 * produce a Script.Calculate.Result. The static constructor fills the fields in a fixed order and
 * ends by computing all results for the age "2" and formatting each one.
 */
using System;
using System.Diagnostics;
using Microsoft.FSharp.Core;


namespace App.TubeSizing
{
  /// <summary>
  /// The class is static, so its static constructor runs before the first access to any of its
  /// fields, and all readonly function fields below are assigned by then.
  /// </summary>
  internal static class TubeCalculator
  {
    /// <summary>
    /// Curried function that takes a string and then a character array, and returns a string array.
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      internal static readonly FSharpFunc<string, FSharpFunc<char[], string[]>> SplitWords;

    /// <summary>
    /// Function that takes a string and then a double and returns a Result, built around the name
    /// "age". The four factories below have the same shape, each built with its own name.
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      internal static readonly FSharpFunc<string, FSharpFunc<double, global::Script.Calculate.Result>> AgeResultFactory;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      internal static readonly FSharpFunc<string, FSharpFunc<double, global::Script.Calculate.Result>> WeightResultFactory;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      internal static readonly FSharpFunc<string, FSharpFunc<double, global::Script.Calculate.Result>> TubeSizeResultFactory;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      internal static readonly FSharpFunc<string, FSharpFunc<double, global::Script.Calculate.Result>> OralLengthResultFactory;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      internal static readonly FSharpFunc<string, FSharpFunc<double, global::Script.Calculate.Result>> NasalLengthResultFactory;

    /// <summary>
    /// Takes the raw age text and returns the parsed age as a Result.
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      internal static readonly FSharpFunc<string, global::Script.Calculate.Result> AgeReport;

    /// <summary>
    /// Maps age text straight to a weight as a bare double, with no name or unit attached.
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      internal static readonly FSharpFunc<string, double> WeightFromAge;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      internal static readonly FSharpFunc<string, global::Script.Calculate.Result> WeightReport;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      internal static readonly FSharpFunc<string, double> TubeSizeFromAge;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      internal static readonly FSharpFunc<string, global::Script.Calculate.Result> TubeSizeReport;

    /// <summary>
    /// Number-to-number function built with TubePosition.Oral. NasalPositionFunc has the same shape
    /// but is built with TubePosition.Nasal.
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      internal static readonly FSharpFunc<double, double> OralPositionFunc;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      internal static readonly FSharpFunc<string, double> OralLengthFromAge;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      internal static readonly FSharpFunc<string, global::Script.Calculate.Result> OralLengthReport;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      internal static readonly FSharpFunc<double, double> NasalPositionFunc;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      internal static readonly FSharpFunc<string, double> NasalLengthFromAge;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      internal static readonly FSharpFunc<string, global::Script.Calculate.Result> NasalLengthReport;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    internal static int PendingCount;

    /// <summary>
    /// Field order matters: each report pipeline reads Script.Calculate values
    /// (weightFromAgeString, tubeSizeFromAgeString and the rest), which return the fields assigned
    /// just above, so each report must be built after its field, and the final calcAll call must
    /// stay last.
    /// </summary>
    static TubeCalculator()
    {
      SplitWords = new global::Script.String.ApplySplitFunc(new global::Script.String.SplitFactory());

      AgeResultFactory = new global::Script.Calculate.NamedResultFactoryOne("age");

      WeightResultFactory = new global::Script.Calculate.NamedResultFactoryTwo("weight");

      TubeSizeResultFactory = new global::Script.Calculate.NamedResultFactoryThree("tube size");

      OralLengthResultFactory = new global::Script.Calculate.NamedResultFactoryFour("tube length oral");

      NasalLengthResultFactory = new global::Script.Calculate.NamedResultFactoryFive("tube length nasal");

      // Pairs the age parser with createResultAge, already given the unit "year", so the finished
      // function needs only the age text.
      AgeReport = new global::Script.Calculate.ParseAndCreateResultOne(new global::Script.Calculate.AgeStringParser(), global::Script.Calculate.createResultAge.Invoke("year"));

      // Composes a parser with the weight calculation. Each measure gets its own parser instance
      // rather than sharing one.
      WeightFromAge = new global::Script.Calculate.ParseThenWeight(new global::Script.Calculate.AgeStringParserTwo(), new global::Script.Calculate.WeightFromAgeFunc());

      // The report reads the WeightFromAge field assigned above through
      // Script.Calculate.weightFromAgeString.
      WeightReport = new global::Script.Calculate.ParseAndCreateResultTwo(global::Script.Calculate.weightFromAgeString, global::Script.Calculate.createResultWeight.Invoke("kg"));

      TubeSizeFromAge = new global::Script.Calculate.ParseThenTubeSize(new global::Script.Calculate.AgeStringParserThree(), new global::Script.Calculate.TubeSizeFromAgeFunc());

      // The tube size result is created with an empty unit string, unlike the others, which carry
      // "year", "kg" or "cm".
      // As with weight, this report reads the TubeSizeFromAge field through
      // Script.Calculate.tubeSizeFromAgeString.
      TubeSizeReport = new global::Script.Calculate.ParseAndCreateResultThree(global::Script.Calculate.tubeSizeFromAgeString, global::Script.Calculate.createResultTubeSize.Invoke(""));

      // Must be assigned before the oral length pipeline that follows.
      OralPositionFunc = new global::Script.Calculate.TubeLengthFunc(global::Script.Calculate.TubePosition.Oral);

      // Unlike weight and tube size, the calculation step here is the shared
      // Script.Calculate.tubeLengthOralFromAge value, not a freshly constructed function.
      OralLengthFromAge = new global::Script.Calculate.ParseThenTubeLength(new global::Script.Calculate.AgeStringParserFour(), global::Script.Calculate.tubeLengthOralFromAge);

      // Reads the OralLengthFromAge field through Script.Calculate.tubeLengthOralFromAgeString.
      OralLengthReport = new global::Script.Calculate.ParseAndCreateResultFour(global::Script.Calculate.tubeLengthOralFromAgeString, global::Script.Calculate.createResultTubeLengthOral.Invoke("cm"));

      NasalPositionFunc = new global::Script.Calculate.TubeLengthClosure(global::Script.Calculate.TubePosition.Nasal);

      // Same shape as the oral pipeline, using the nasal parser and
      // Script.Calculate.tubeLengthNasalFromAge.
      NasalLengthFromAge = new global::Script.Calculate.ParseThenTubeLengthTwo(new global::Script.Calculate.AgeStringParserFive(), global::Script.Calculate.tubeLengthNasalFromAge);

      // Reads the NasalLengthFromAge field through Script.Calculate.tubeLengthNasalFromAgeString.
      NasalLengthReport = new global::Script.Calculate.ParseAndCreateResultFive(global::Script.Calculate.tubeLengthNasalFromAgeString, global::Script.Calculate.createResultTubeLengthNasal.Invoke("cm"));

      // Runs calcAll on the age text "2" and maps ResultFormatter over the returned list of
      // Results. Any exception thrown here, or by the builders above, reaches callers as a
      // TypeInitializationException on their first use of the class.
      Microsoft.FSharp.Collections.ListModule.Map<global::Script.Calculate.Result, string>(new global::Script.ResultFormatter(), global::Script.Calculate.calcAll("2"));
    }
  }
}
