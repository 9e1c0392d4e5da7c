using System;
using System.Diagnostics;
using Microsoft.FSharp.Core;


namespace App.TubeSizing
{
  /// <summary>
  /// Holds curried F# functions that turn an age string into a labelled Result for age, weight,
  /// tube size and oral and nasal tube length; all are built once in the static constructor.
  /// </summary>
  internal static class TubeCalculator
  {
    /// <summary>
    /// Curried: first the string to split, then the separator characters.
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      internal static readonly FSharpFunc<string, FSharpFunc<char[], string[]>> SplitWords;

    /// <summary>
    /// Curried label then value; the label strings bound below ("age", "weight", "tube size", "tube
    /// length oral", "tube length nasal") are the names shown on each result.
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

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      internal static readonly FSharpFunc<string, global::Script.Calculate.Result> AgeReport;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      internal static readonly FSharpFunc<string, double> WeightFromAge;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      internal static readonly FSharpFunc<string, global::Script.Calculate.Result> WeightReport;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      internal static readonly FSharpFunc<string, double> TubeSizeFromAge;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      internal static readonly FSharpFunc<string, global::Script.Calculate.Result> TubeSizeReport;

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

    /// <summary>
    /// Not assigned in the static constructor, so it starts at zero.
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    internal static int PendingCount;

    /// <summary>
    /// Field order matters: each report pipeline reads Script.Calculate values
    /// (weightFromAgeString, tubeSizeFromAgeString and the rest) rather than the fields assigned
    /// just above, so reordering these blocks does not change what gets wired, but the final
    /// calcAll call must stay last.
    /// </summary>
    static TubeCalculator()
    {
      FSharpFunc<string, FSharpFunc<char[], string[]>> splitFactory = new global::Script.String.SplitFactory();

      global::Script.String.ApplySplitFunc splitFunc = new global::Script.String.ApplySplitFunc(splitFactory);

      global::App.TubeSizing.TubeCalculator.SplitWords = splitFunc;

      // These labels are passed to the result factories and appear in output; changing the text
      // changes what the user reads.
      string u = "age";

      global::Script.Calculate.NamedResultFactoryOne ageFactory = new global::Script.Calculate.NamedResultFactoryOne(u);

      global::App.TubeSizing.TubeCalculator.AgeResultFactory = ageFactory;

      string u1 = "weight";

      global::Script.Calculate.NamedResultFactoryTwo weightFactory = new global::Script.Calculate.NamedResultFactoryTwo(u1);

      global::App.TubeSizing.TubeCalculator.WeightResultFactory = weightFactory;

      string u2 = "tube size";

      global::Script.Calculate.NamedResultFactoryThree tubeSizeFactory = new global::Script.Calculate.NamedResultFactoryThree(u2);

      global::App.TubeSizing.TubeCalculator.TubeSizeResultFactory = tubeSizeFactory;

      string u3 = "tube length oral";

      global::Script.Calculate.NamedResultFactoryFour oralLengthFactory = new global::Script.Calculate.NamedResultFactoryFour(u3);

      global::App.TubeSizing.TubeCalculator.OralLengthResultFactory = oralLengthFactory;

      string u4 = "tube length nasal";

      global::Script.Calculate.NamedResultFactoryFive nasalLengthFactory = new global::Script.Calculate.NamedResultFactoryFive(u4);

      global::App.TubeSizing.TubeCalculator.NasalLengthResultFactory = nasalLengthFactory;

      // Each pipeline gets its own parser instance, so parsing behaviour can differ per result.
      FSharpFunc<string, double> ageParser = new global::Script.Calculate.AgeStringParser();

      FSharpFunc<double, global::Script.Calculate.Result> createResultAge = global::Script.Calculate.createResultAge.Invoke("year");

      global::Script.Calculate.ParseAndCreateResultOne ageReport = new global::Script.Calculate.ParseAndCreateResultOne(ageParser, createResultAge);

      global::App.TubeSizing.TubeCalculator.AgeReport = ageReport;

      FSharpFunc<string, double> weightAgeParser = new global::Script.Calculate.AgeStringParserTwo();

      FSharpFunc<double, double> weightFromAgeFunc = new global::Script.Calculate.WeightFromAgeFunc();

      // Composes parsing with the age-to-weight function: the string is parsed first and the
      // number passed on.
      global::Script.Calculate.ParseThenWeight weightFromAge = new global::Script.Calculate.ParseThenWeight(weightAgeParser, weightFromAgeFunc);

      global::App.TubeSizing.TubeCalculator.WeightFromAge = weightFromAge;

      FSharpFunc<string, double> weightFromAgeString = global::Script.Calculate.weightFromAgeString;

      FSharpFunc<double, global::Script.Calculate.Result> createResultWeight = global::Script.Calculate.createResultWeight.Invoke("kg");

      // The report is built from Script.Calculate.weightFromAgeString, not from the WeightFromAge
      // field assigned above; changing that field does not change what WeightReport computes.
      global::Script.Calculate.ParseAndCreateResultTwo weightReport = new global::Script.Calculate.ParseAndCreateResultTwo(weightFromAgeString, createResultWeight);

      global::App.TubeSizing.TubeCalculator.WeightReport = weightReport;

      FSharpFunc<string, double> tubeSizeAgeParser = new global::Script.Calculate.AgeStringParserThree();

      FSharpFunc<double, double> tubeSizeFromAgeFunc = new global::Script.Calculate.TubeSizeFromAgeFunc();

      global::Script.Calculate.ParseThenTubeSize tubeSizeFromAge = new global::Script.Calculate.ParseThenTubeSize(tubeSizeAgeParser, tubeSizeFromAgeFunc);

      global::App.TubeSizing.TubeCalculator.TubeSizeFromAge = tubeSizeFromAge;

      FSharpFunc<string, double> tubeSizeFromAgeString = global::Script.Calculate.tubeSizeFromAgeString;

      // The tube size result is created with an empty unit string, unlike the others, which carry
      // "year", "kg" or "cm".
      FSharpFunc<double, global::Script.Calculate.Result> createResultTubeSize = global::Script.Calculate.createResultTubeSize.Invoke("");

      // As with weight, this report uses Script.Calculate.tubeSizeFromAgeString rather than the
      // TubeSizeFromAge field.
      global::Script.Calculate.ParseAndCreateResultThree tubeSizeReport = new global::Script.Calculate.ParseAndCreateResultThree(tubeSizeFromAgeString, createResultTubeSize);

      global::App.TubeSizing.TubeCalculator.TubeSizeReport = tubeSizeReport;

      global::Script.Calculate.TubePosition position = global::Script.Calculate.TubePosition.Oral;

      // Oral and nasal lengths use different function types (TubeLengthFunc here,
      // TubeLengthClosure below), each fixed to one TubePosition at construction.
      global::Script.Calculate.TubeLengthFunc oralPositionFunc = new global::Script.Calculate.TubeLengthFunc(position);

      global::App.TubeSizing.TubeCalculator.OralPositionFunc = oralPositionFunc;

      FSharpFunc<string, double> oralAgeParser = new global::Script.Calculate.AgeStringParserFour();

      FSharpFunc<double, double> tubeLengthOralFromAge = global::Script.Calculate.tubeLengthOralFromAge;

      global::Script.Calculate.ParseThenTubeLength oralLengthFromAge = new global::Script.Calculate.ParseThenTubeLength(oralAgeParser, tubeLengthOralFromAge);

      global::App.TubeSizing.TubeCalculator.OralLengthFromAge = oralLengthFromAge;

      FSharpFunc<string, double> tubeLengthOralFromAgeString = global::Script.Calculate.tubeLengthOralFromAgeString;

      FSharpFunc<double, global::Script.Calculate.Result> createResultTubeLengthOral = global::Script.Calculate.createResultTubeLengthOral.Invoke("cm");

      // Uses Script.Calculate.tubeLengthOralFromAgeString, independent of the OralLengthFromAge
      // field.
      global::Script.Calculate.ParseAndCreateResultFour oralLengthReport = new global::Script.Calculate.ParseAndCreateResultFour(tubeLengthOralFromAgeString, createResultTubeLengthOral);

      global::App.TubeSizing.TubeCalculator.OralLengthReport = oralLengthReport;

      global::Script.Calculate.TubePosition position1 = global::Script.Calculate.TubePosition.Nasal;

      global::Script.Calculate.TubeLengthClosure nasalPositionFunc = new global::Script.Calculate.TubeLengthClosure(position1);

      global::App.TubeSizing.TubeCalculator.NasalPositionFunc = nasalPositionFunc;

      FSharpFunc<string, double> nasalAgeParser = new global::Script.Calculate.AgeStringParserFive();

      FSharpFunc<double, double> tubeLengthNasalFromAge = global::Script.Calculate.tubeLengthNasalFromAge;

      global::Script.Calculate.ParseThenTubeLengthTwo nasalLengthFromAge = new global::Script.Calculate.ParseThenTubeLengthTwo(nasalAgeParser, tubeLengthNasalFromAge);

      global::App.TubeSizing.TubeCalculator.NasalLengthFromAge = nasalLengthFromAge;

      FSharpFunc<string, double> tubeLengthNasalFromAgeString = global::Script.Calculate.tubeLengthNasalFromAgeString;

      FSharpFunc<double, global::Script.Calculate.Result> createResultTubeLengthNasal = global::Script.Calculate.createResultTubeLengthNasal.Invoke("cm");

      // Uses Script.Calculate.tubeLengthNasalFromAgeString, independent of the NasalLengthFromAge
      // field.
      global::Script.Calculate.ParseAndCreateResultFive nasalLengthReport = new global::Script.Calculate.ParseAndCreateResultFive(tubeLengthNasalFromAgeString, createResultTubeLengthNasal);

      global::App.TubeSizing.TubeCalculator.NasalLengthReport = nasalLengthReport;

      FSharpFunc<global::Script.Calculate.Result, string> formatter = new global::Script.ResultFormatter();

      // The mapped list of formatted results is discarded, so this runs calcAll("2") and the
      // formatter once during type initialization for their effects only; any exception here
      // surfaces as a TypeInitializationException on first use of TubeCalculator.
      Microsoft.FSharp.Collections.ListModule.Map<global::Script.Calculate.Result, string>(formatter, global::Script.Calculate.calcAll("2"));
    }
  }
}
