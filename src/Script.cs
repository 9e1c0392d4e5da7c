/*
 * Turns an age written as text into years, then derives from it a weight, an internal tube
 * diameter and an oral or nasal tube length using fixed linear formulas. Each value goes into a
 * Result record of name, quantity and unit, and resultToString renders a record as one line.
 * Parsing lives in Parse and String: parseAgeFromString splits the text at spaces, reads the
 * number with invariant culture and rescales it by the unit word. The small FSharpFunc subclasses
 * turn these static methods into function values that can be composed, can capture an argument, or
 * can be passed to list functions. calcAll feeds one age text to five result functions held by
 * TubeCalculator and returns their results in a fixed order.
 */
using System;
using System.Collections;
using System.Diagnostics;
using System.Globalization;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using App.TubeSizing;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;

[CompilationMapping(SourceConstructFlags.Module)]
public static partial class Script
{
    /// <summary>
    /// Wraps resultToString as an F# function value, so a whole list of results can be turned into
    /// text with a list map. It keeps no state.
    /// </summary>
    [Serializable]
    internal class ResultFormatter : FSharpFunc<Script.Calculate.Result, string>
    {
        internal ResultFormatter()
        {
        }

        public override string Invoke(Script.Calculate.Result result)
        {
            // Delegates straight to resultToString, so a null result throws there when its Unit is
            // read.
            return Script.Calculate.resultToString(result);
        }
    }
    [CompilationMapping(SourceConstructFlags.Module)]
    public static partial class Calculate
    {
        /// <summary>
        /// Builds a "%s %f %s" formatter and applies it to Name, Quantity and Unit in that order. A
        /// record of Weight, 12, kg renders as "Weight 12.000000 kg", because %f prints six decimal
        /// places by default.
        /// </summary>
        public static string resultToString(Script.Calculate.Result result)
        {
            // The fields are read here in reverse order, but only the argument order in the
            // InvokeFast call below decides the output.
            string unit = result.Unit;
            double quantity = result.Quantity;
            string name = result.Name;
            // The formatter is curried: it takes the name, then the quantity, then the unit, and
            // returns the finished string only after the third argument.
            FSharpFunc<string, FSharpFunc<double, FSharpFunc<string, string>>> fmt = ExtraTopLevelOperators.PrintFormatToString<FSharpFunc<string, FSharpFunc<double, FSharpFunc<string, string>>>>(new PrintfFormat<FSharpFunc<string, FSharpFunc<double, FSharpFunc<string, string>>>, Unit, string, string, Tuple<string, double, string>>("%s %f %s"));
            // PartialNameFunc wraps the formatter, so each partial application passes through
            // PartialQuantityFunc and then PartialStringFunc. InvokeFast supplies all three
            // arguments in one call, and each wrapper only delegates, so the text matches a direct
            // application of the formatter.
            return FSharpFunc<string, double>.InvokeFast<string, string>(new Script.Calculate.PartialNameFunc(fmt), name, quantity, unit);
        }

        /// <summary>
        /// Takes the unit before the quantity, while the Result constructor wants the quantity
        /// before the unit, so the arguments are reordered here. createResult("Weight", "kg", 12.0)
        /// builds Name Weight, Quantity 12, Unit kg. Nothing is checked: null strings and NaN or
        /// negative quantities are stored as given.
        /// </summary>
        public static Script.Calculate.Result createResult(string name, string unit, double quantity)
        {
            return new Script.Calculate.Result(name, quantity, unit);
        }

        /// <summary>
        /// Weight in kg from age in years: (age + 4) x 2.
        /// </summary>
        public static double weightFromAge(double age)
        {
            // Example: age 2 gives (2 + 4) x 2 = 12, and an age of 0.5 from "6 months" gives 9.
            // There is no range check, so an age of -5 yields -2.
            return (age + 4.0) * 2.0;
        }

        /// <summary>
        /// Tube size (internal diameter, mm) from age in years: age / 4 + 4.
        /// </summary>
        public static double tubeSizeFromAge(double age)
        {
            // Example: age 8 gives 8 / 4 + 4 = 6, and age 0 gives 4. The result is not rounded to
            // any size step, so age 3 gives 4.75.
            return age / 4.0 + 4.0;
        }

        /// <summary>
        /// Tube length in cm from age in years: age / 2 + 12 oral, age / 2 + 15 nasal.
        /// </summary>
        public static double tubeLength(Script.Calculate.TubePosition position, double age)
        {
            // Only tag 1 (Nasal) takes this branch. Oral, and any position whose tag is not 1,
            // falls through to the oral formula.
            if (position.IsNasal)
            {
                // Example: age 6 nasal gives 6 / 2 + 15 = 18.
                return age / 2.0 + 15.0;
            }
            else
            {
                // Example: age 6 oral gives 6 / 2 + 12 = 15, which is always 3 less than the nasal
                // length for the same age.
                return age / 2.0 + 12.0;
            }
        }

        /// <summary>
        /// This and the four createResult properties below expose curried functions held by
        /// TubeCalculator. Each takes a string and then a quantity and returns a Result. The getter
        /// only reads the stored value and builds nothing itself.
        /// </summary>
        [CompilationMapping(SourceConstructFlags.Value)]
        public static FSharpFunc<string, FSharpFunc<double, Script.Calculate.Result>> createResultAge
        {
            get
            {
                return TubeCalculator.AgeResultFactory;
            }
        }

        [CompilationMapping(SourceConstructFlags.Value)]
        public static FSharpFunc<string, FSharpFunc<double, Script.Calculate.Result>> createResultWeight
        {
            get
            {
                return TubeCalculator.WeightResultFactory;
            }
        }

        [CompilationMapping(SourceConstructFlags.Value)]
        public static FSharpFunc<string, FSharpFunc<double, Script.Calculate.Result>> createResultTubeSize
        {
            get
            {
                return TubeCalculator.TubeSizeResultFactory;
            }
        }

        [CompilationMapping(SourceConstructFlags.Value)]
        public static FSharpFunc<string, FSharpFunc<double, Script.Calculate.Result>> createResultTubeLengthOral
        {
            get
            {
                return TubeCalculator.OralLengthResultFactory;
            }
        }

        [CompilationMapping(SourceConstructFlags.Value)]
        public static FSharpFunc<string, FSharpFunc<double, Script.Calculate.Result>> createResultTubeLengthNasal
        {
            get
            {
                return TubeCalculator.NasalLengthResultFactory;
            }
        }

        /// <summary>
        /// ageResult and the other four string-to-Result properties are the functions calcAll runs,
        /// in the order it lists them. What each one computes is set by the value TubeCalculator
        /// holds.
        /// </summary>
        [CompilationMapping(SourceConstructFlags.Value)]
        public static FSharpFunc<string, Script.Calculate.Result> ageResult
        {
            get
            {
                return TubeCalculator.AgeReport;
            }
        }

        /// <summary>
        /// Exposes a string-to-number function held by TubeCalculator. Compare weightFromAge, which
        /// takes the age already as a number.
        /// </summary>
        [CompilationMapping(SourceConstructFlags.Value)]
        public static FSharpFunc<string, double> weightFromAgeString
        {
            get
            {
                return TubeCalculator.WeightFromAge;
            }
        }

        [CompilationMapping(SourceConstructFlags.Value)]
        public static FSharpFunc<string, Script.Calculate.Result> weightFromAgeResult
        {
            get
            {
                return TubeCalculator.WeightReport;
            }
        }

        [CompilationMapping(SourceConstructFlags.Value)]
        public static FSharpFunc<string, double> tubeSizeFromAgeString
        {
            get
            {
                return TubeCalculator.TubeSizeFromAge;
            }
        }

        [CompilationMapping(SourceConstructFlags.Value)]
        public static FSharpFunc<string, Script.Calculate.Result> tubeSizeFromAgeResult
        {
            get
            {
                return TubeCalculator.TubeSizeReport;
            }
        }

        /// <summary>
        /// Exposes a number-to-number function held by TubeCalculator, so callers can apply it to
        /// an age already given in years instead of to text.
        /// </summary>
        [CompilationMapping(SourceConstructFlags.Value)]
        public static FSharpFunc<double, double> tubeLengthOralFromAge
        {
            get
            {
                return TubeCalculator.OralPositionFunc;
            }
        }

        [CompilationMapping(SourceConstructFlags.Value)]
        public static FSharpFunc<string, double> tubeLengthOralFromAgeString
        {
            get
            {
                return TubeCalculator.OralLengthFromAge;
            }
        }

        [CompilationMapping(SourceConstructFlags.Value)]
        public static FSharpFunc<string, Script.Calculate.Result> tubeLengthOralFromAgeResult
        {
            get
            {
                return TubeCalculator.OralLengthReport;
            }
        }

        /// <summary>
        /// Nasal counterpart of tubeLengthOralFromAge; both are number-to-number values read from
        /// TubeCalculator.
        /// </summary>
        [CompilationMapping(SourceConstructFlags.Value)]
        public static FSharpFunc<double, double> tubeLengthNasalFromAge
        {
            get
            {
                return TubeCalculator.NasalPositionFunc;
            }
        }

        [CompilationMapping(SourceConstructFlags.Value)]
        public static FSharpFunc<string, double> tubeLengthNasalFromAgeString
        {
            get
            {
                return TubeCalculator.NasalLengthFromAge;
            }
        }

        [CompilationMapping(SourceConstructFlags.Value)]
        public static FSharpFunc<string, Script.Calculate.Result> tubeLengthNasalFromAgeResult
        {
            get
            {
                return TubeCalculator.NasalLengthReport;
            }
        }

        /// <summary>
        /// Applies the age text to each result function in turn: age, weight, tube size, then oral
        /// and nasal tube length.
        /// </summary>
        public static FSharpList<Script.Calculate.Result> calcAll(string s)
        {
            // The array order fixes the order of the returned list: age, weight, tube size, oral
            // length, then nasal length. Adding a function here adds one entry to every calcAll
            // result.
            FSharpList<FSharpFunc<string, Script.Calculate.Result>> functions = ListModule.OfArray(new FSharpFunc<string, Script.Calculate.Result>[] { Script.Calculate.ageResult, Script.Calculate.weightFromAgeResult, Script.Calculate.tubeSizeFromAgeResult, Script.Calculate.tubeLengthOralFromAgeResult, Script.Calculate.tubeLengthNasalFromAgeResult });
            // ResultApplier captures s, so every function receives the same text. The map runs
            // eagerly, so if any function throws, the exception escapes and no partial list is
            // returned.
            return ListModule.Map<FSharpFunc<string, Script.Calculate.Result>, Script.Calculate.Result>(new Script.Calculate.ResultApplier(s), functions);
        }

        /// <summary>
        /// Record of a named quantity with a unit. Its fields are assigned only in the constructor
        /// shown and are exposed through get-only properties. Equality, hashing and ordering are
        /// structural over Name, Quantity and Unit.
        /// </summary>
        [Serializable, CompilationMapping(SourceConstructFlags.RecordType)]
        public sealed class Result : IEquatable<Script.Calculate.Result>, IStructuralEquatable, IComparable<Script.Calculate.Result>, IComparable, IStructuralComparable
        {
            /// <summary>
            /// The backing fields are hidden from the debugger, which shows the Name, Quantity and
            /// Unit properties instead.
            /// </summary>
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal string itemName;
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal double itemQuantity;
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal string itemUnit;

            /// <summary>
            /// The number in each CompilationMapping attribute is the field's position in the
            /// record: Name 0, Quantity 1, Unit 2. This matches the order the constructor takes.
            /// </summary>
            [CompilationMapping(SourceConstructFlags.Field, 0)]
            public string Name
            {
                get
                {
                    return itemName;
                }
            }

            [CompilationMapping(SourceConstructFlags.Field, 1)]
            public double Quantity
            {
                get
                {
                    return itemQuantity;
                }
            }

            [CompilationMapping(SourceConstructFlags.Field, 2)]
            public string Unit
            {
                get
                {
                    return itemUnit;
                }
            }
            /// <summary>
            /// Nothing is validated: a null name or unit and any double, including NaN, are stored
            /// as given. The comparison, hashing and equality code below copes with null strings.
            /// </summary>
            public Result(string name, double quantity, string unit)
            {
                itemName = name;
                itemQuantity = quantity;
                itemUnit = unit;
            }

            /// <summary>
            /// Orders by Name (ordinal), then by Quantity, then by Unit (ordinal), stopping at the
            /// first difference. For example, (Age, 1, y) sorts before (Age, 2, y), and (Age, 9, y)
            /// sorts before (Weight, 1, kg). Any instance compared with null returns 1, so null
            /// sorts first.
            /// </summary>
            public int CompareTo(Script.Calculate.Result obj)
            {
                if (this == null)
                {
                    return ((obj == null) ? 0 : -1);
                }
                else if (obj == null)
                {
                    return 1;
                }
                // CompareOrdinal compares UTF-16 code units, so "age" sorts after "Weight" because
                // lower-case letters come after upper-case ones. Only the sign of the result
                // matters, not its size.
                int nameComparison = string.CompareOrdinal(itemName, obj.itemName);
                if (nameComparison < 0)
                {
                    return nameComparison;
                }
                else if (nameComparison <= 0)
                {
                    // This branch is reached only when the names are equal, since negative values
                    // have already returned. The quantity is compared with F#'s generic comparer.
                    int quantityComparison = LanguagePrimitives.HashCompare.GenericComparisonWithComparerIntrinsic(LanguagePrimitives.GenericComparer, itemQuantity, obj.itemQuantity);
                    if (quantityComparison < 0)
                    {
                        return quantityComparison;
                    }
                    else if (quantityComparison <= 0)
                    {
                        // Units decide only when both name and quantity tie. A record equal on all
                        // three fields gives 0.
                        return string.CompareOrdinal(itemUnit, obj.itemUnit);
                    }
                    else
                    {
                        return quantityComparison;
                    }
                }
                else
                {
                    return nameComparison;
                }
            }

            /// <summary>
            /// Casts without a type check, so an argument that is not a Result throws
            /// InvalidCastException. A null argument casts to null and is handled by the typed
            /// overload.
            /// </summary>
            public int CompareTo(object obj)
            {
                return CompareTo((Script.Calculate.Result)obj);
            }

            /// <summary>
            /// Same ordering as CompareTo(Result), except that the supplied comparer is used for
            /// the quantity. Names and units stay ordinal whatever comparer is passed.
            /// </summary>
            public int CompareTo(object obj, System.Collections.IComparer comp)
            {
                Script.Calculate.Result other = (Script.Calculate.Result)obj;
                if (this == null)
                {
                    return ((other == null) ? 0 : -1);
                }
                else if (other == null)
                {
                    return 1;
                }
                int nameComparison = string.CompareOrdinal(itemName, other.itemName);
                if (nameComparison < 0)
                {
                    return nameComparison;
                }
                else if (nameComparison <= 0)
                {
                    int quantityComparison = LanguagePrimitives.HashCompare.GenericComparisonWithComparerIntrinsic(comp, itemQuantity, other.itemQuantity);
                    if (quantityComparison < 0)
                    {
                        return quantityComparison;
                    }
                    else if (quantityComparison <= 0)
                    {
                        return string.CompareOrdinal(itemUnit, other.itemUnit);
                    }
                    else
                    {
                        return quantityComparison;
                    }
                }
                else
                {
                    return nameComparison;
                }
            }

            /// <summary>
            /// Mixes Unit, Quantity and Name, in that order, into one int. Each step adds a fixed
            /// constant, the field's hash and shifted copies of the running value. Only the
            /// quantity hash goes through comp; the strings use their own GetHashCode, and a null
            /// string counts as 0.
            /// </summary>
            public int GetHashCode(System.Collections.IEqualityComparer comp)
            {
                if (this != null)
                {
                    int hash = 0;
                    // hash starts at 0, so the shifts add nothing on this first step. They only
                    // spread the earlier fields into the later steps.
                    hash = -1640531527 + ((itemUnit != null) ? itemUnit.GetHashCode() : 0) + ((hash << 6) + (hash >> 2));
                    hash = -1640531527 + (LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic(comp, itemQuantity) + ((hash << 6) + (hash >> 2)));
                    hash = -1640531527 + ((itemName != null) ? itemName.GetHashCode() : 0) + ((hash << 6) + (hash >> 2));
                    return hash;
                }
                else
                {
                    return 0;
                }
            }

            /// <summary>
            /// Passes F#'s generic equality comparer, so this gives the same hash as the comparer
            /// overload called with that comparer.
            /// </summary>
            public sealed override int GetHashCode()
            {
                return GetHashCode(LanguagePrimitives.GenericEqualityComparer);
            }

            /// <summary>
            /// Compares field by field, and any argument that is not a Result gives false. Unlike
            /// Equals(Result), the quantity here is tested with ==. A NaN quantity therefore makes
            /// two otherwise identical records unequal here, while Equals(Result) treats them as
            /// equal.
            /// </summary>
            public bool Equals(object obj, System.Collections.IEqualityComparer comp)
            {
                if (this != null)
                {
                    Script.Calculate.Result other = obj as Script.Calculate.Result;
                    if (other != null)
                    {
                        // Static string.Equals is ordinal and case-sensitive, so "kg" and "KG"
                        // count as different units.
                        return string.Equals(itemName, other.itemName) && itemQuantity == other.itemQuantity && string.Equals(itemUnit, other.itemUnit);
                    }
                    else
                    {
                        return false;
                    }
                }
                else
                {
                    return (obj == null);
                }
            }

            public bool Equals(Script.Calculate.Result obj)
            {
                if (this != null)
                {
                    if (obj != null)
                    {
                        return string.Equals(itemName, obj.itemName) && double.Equals(itemQuantity, obj.itemQuantity) && string.Equals(itemUnit, obj.itemUnit);
                    }
                    else
                    {
                        return false;
                    }
                }
                else
                {
                    return (obj == null);
                }
            }

            /// <summary>
            /// A null argument, or one that is not a Result, gives false. Otherwise the typed
            /// Equals decides, including its NaN rule.
            /// </summary>
            public sealed override bool Equals(object obj)
            {
                Script.Calculate.Result result = obj as Script.Calculate.Result;
                if (result != null)
                {
                    return Equals(result);
                }
                else
                {
                    return false;
                }
            }
        }
        /// <summary>
        /// Last link of the wrapper chain that resultToString builds. It holds the formatter
        /// already given a name and a quantity, and returns the finished text once given the unit.
        /// </summary>
        [Serializable]
        internal class PartialStringFunc : FSharpFunc<string, string>
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public FSharpFunc<string, string> innerFunction;

            internal PartialStringFunc(FSharpFunc<string, string> innerFunction)
            {
                this.innerFunction = innerFunction;
            }

            public override string Invoke(string text)
            {
                return innerFunction.Invoke(text);
            }
        }
        /// <summary>
        /// Middle link: applies the stored function to the quantity and wraps the result in
        /// PartialStringFunc, so the unit step also passes through a wrapper.
        /// </summary>
        [Serializable]
        internal class PartialQuantityFunc : FSharpFunc<double, FSharpFunc<string, string>>
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public FSharpFunc<double, FSharpFunc<string, string>> innerFunction;

            internal PartialQuantityFunc(FSharpFunc<double, FSharpFunc<string, string>> innerFunction)
            {
                this.innerFunction = innerFunction;
            }

            public override FSharpFunc<string, string> Invoke(double quantity)
            {
                FSharpFunc<string, string> next = innerFunction.Invoke(quantity);
                return new Script.Calculate.PartialStringFunc(next);
            }
        }
        /// <summary>
        /// First link: applies the formatter to the name and wraps the rest in PartialQuantityFunc.
        /// Each call builds new wrapper objects, so nothing is shared between formatted results.
        /// </summary>
        [Serializable]
        internal class PartialNameFunc : FSharpFunc<string, FSharpFunc<double, FSharpFunc<string, string>>>
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public FSharpFunc<string, FSharpFunc<double, FSharpFunc<string, string>>> innerFunction;

            internal PartialNameFunc(FSharpFunc<string, FSharpFunc<double, FSharpFunc<string, string>>> innerFunction)
            {
                this.innerFunction = innerFunction;
            }

            public override FSharpFunc<double, FSharpFunc<string, string>> Invoke(string name)
            {
                FSharpFunc<double, FSharpFunc<string, string>> next = innerFunction.Invoke(name);
                return new Script.Calculate.PartialQuantityFunc(next);
            }
        }
        /// <summary>
        /// Captures a result name and takes the unit and quantity together as a two-argument
        /// closure. It passes all three to createResult, which reorders them for the Result
        /// constructor. For example, name Weight with (kg, 12) gives Weight, 12, kg.
        /// </summary>
        [Serializable]
        internal class NamedResultFactoryOne : OptimizedClosures.FSharpFunc<string, double, Script.Calculate.Result>
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public string resultName;

            internal NamedResultFactoryOne(string resultName)
            {
                this.resultName = resultName;
            }

            public override Script.Calculate.Result Invoke(string unit, double quantity)
            {
                return Script.Calculate.createResult(resultName, unit, quantity);
            }
        }
        /// <summary>
        /// Same body as NamedResultFactoryOne: the captured name plus the given unit and quantity
        /// become one Result.
        /// </summary>
        [Serializable]
        internal class NamedResultFactoryTwo : OptimizedClosures.FSharpFunc<string, double, Script.Calculate.Result>
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public string resultName;

            internal NamedResultFactoryTwo(string resultName)
            {
                this.resultName = resultName;
            }

            public override Script.Calculate.Result Invoke(string unit, double quantity)
            {
                return Script.Calculate.createResult(resultName, unit, quantity);
            }
        }
        /// <summary>
        /// Same body as NamedResultFactoryOne, under its own type.
        /// </summary>
        [Serializable]
        internal class NamedResultFactoryThree : OptimizedClosures.FSharpFunc<string, double, Script.Calculate.Result>
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public string resultName;

            internal NamedResultFactoryThree(string resultName)
            {
                this.resultName = resultName;
            }

            public override Script.Calculate.Result Invoke(string unit, double quantity)
            {
                return Script.Calculate.createResult(resultName, unit, quantity);
            }
        }
        [Serializable]
        internal class NamedResultFactoryFour : OptimizedClosures.FSharpFunc<string, double, Script.Calculate.Result>
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public string resultName;

            internal NamedResultFactoryFour(string resultName)
            {
                this.resultName = resultName;
            }

            public override Script.Calculate.Result Invoke(string unit, double quantity)
            {
                return Script.Calculate.createResult(resultName, unit, quantity);
            }
        }
        [Serializable]
        internal class NamedResultFactoryFive : OptimizedClosures.FSharpFunc<string, double, Script.Calculate.Result>
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public string resultName;

            internal NamedResultFactoryFive(string resultName)
            {
                this.resultName = resultName;
            }

            public override Script.Calculate.Result Invoke(string unit, double quantity)
            {
                return Script.Calculate.createResult(resultName, unit, quantity);
            }
        }

        /// <summary>
        /// Stateless wrapper that turns parseAgeFromString into a string-to-number function value.
        /// AgeStringParserTwo through Five below do the same.
        /// </summary>
        [Serializable]
        internal class AgeStringParser : FSharpFunc<string, double>
        {
            internal AgeStringParser()
            {
            }

            public override double Invoke(string s)
            {
                // Any exception from parsing, such as a FormatException or the "Could not parse
                // age" failure, passes through unchanged.
                return Script.Parse.parseAgeFromString(s);
            }
        }

        /// <summary>
        /// Composes two functions: parser turns the text into a number and builder turns that
        /// number into a Result. With the age parser, "18 months" reaches builder as 1.5.
        /// </summary>
        [Serializable]
        internal class ParseAndCreateResultOne : FSharpFunc<string, Script.Calculate.Result>
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public FSharpFunc<string, double> parser;
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public FSharpFunc<double, Script.Calculate.Result> builder;

            internal ParseAndCreateResultOne(FSharpFunc<string, double> parser, FSharpFunc<double, Script.Calculate.Result> builder)
            {
                this.parser = parser;
                this.builder = builder;
            }

            public override Script.Calculate.Result Invoke(string x)
            {
                // parser runs first; if it throws, builder is never called.
                return builder.Invoke(parser.Invoke(x));
            }
        }
        [Serializable]
        internal class AgeStringParserTwo : FSharpFunc<string, double>
        {
            internal AgeStringParserTwo()
            {
            }

            public override double Invoke(string s)
            {
                return Script.Parse.parseAgeFromString(s);
            }
        }

        /// <summary>
        /// Wraps weightFromAge as a function value so it can be the second stage of a composition
        /// such as ParseThenWeight.
        /// </summary>
        [Serializable]
        internal class WeightFromAgeFunc : FSharpFunc<double, double>
        {
            internal WeightFromAgeFunc()
            {
            }

            public override double Invoke(double a)
            {
                return Script.Calculate.weightFromAge(a);
            }
        }
        /// <summary>
        /// Computes builder(parser(x)). With parseAgeFromString and weightFromAge, "2" gives 12,
        /// and "6 months" gives (0.5 + 4) x 2 = 9.
        /// </summary>
        [Serializable]
        internal class ParseThenWeight : FSharpFunc<string, double>
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public FSharpFunc<string, double> parser;
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public FSharpFunc<double, double> builder;

            internal ParseThenWeight(FSharpFunc<string, double> parser, FSharpFunc<double, double> builder)
            {
                this.parser = parser;
                this.builder = builder;
            }

            public override double Invoke(string x)
            {
                return builder.Invoke(parser.Invoke(x));
            }
        }

        /// <summary>
        /// Same composition as ParseAndCreateResultOne under its own type: the parser output goes
        /// straight into builder.
        /// </summary>
        [Serializable]
        internal class ParseAndCreateResultTwo : FSharpFunc<string, Script.Calculate.Result>
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public FSharpFunc<string, double> parser;
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public FSharpFunc<double, Script.Calculate.Result> builder;

            internal ParseAndCreateResultTwo(FSharpFunc<string, double> parser, FSharpFunc<double, Script.Calculate.Result> builder)
            {
                this.parser = parser;
                this.builder = builder;
            }

            public override Script.Calculate.Result Invoke(string x)
            {
                return builder.Invoke(parser.Invoke(x));
            }
        }

        [Serializable]
        internal class AgeStringParserThree : FSharpFunc<string, double>
        {
            internal AgeStringParserThree()
            {
            }

            public override double Invoke(string s)
            {
                return Script.Parse.parseAgeFromString(s);
            }
        }

        /// <summary>
        /// Wraps tubeSizeFromAge as a function value; for example, 8 gives 6.
        /// </summary>
        [Serializable]
        internal class TubeSizeFromAgeFunc : FSharpFunc<double, double>
        {
            internal TubeSizeFromAgeFunc()
            {
            }

            public override double Invoke(double a)
            {
                return Script.Calculate.tubeSizeFromAge(a);
            }
        }
        /// <summary>
        /// Computes builder(parser(x)). With the age parser and tubeSizeFromAge, "2 years" gives 2
        /// / 4 + 4 = 4.5, because a second word of "years" keeps the number in years.
        /// </summary>
        [Serializable]
        internal class ParseThenTubeSize : FSharpFunc<string, double>
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public FSharpFunc<string, double> parser;
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public FSharpFunc<double, double> builder;

            internal ParseThenTubeSize(FSharpFunc<string, double> parser, FSharpFunc<double, double> builder)
            {
                this.parser = parser;
                this.builder = builder;
            }

            public override double Invoke(string x)
            {
                return builder.Invoke(parser.Invoke(x));
            }
        }

        /// <summary>
        /// Same composition as the other ParseAndCreateResult classes: text to number, then number
        /// to Result.
        /// </summary>
        [Serializable]
        internal class ParseAndCreateResultThree : FSharpFunc<string, Script.Calculate.Result>
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public FSharpFunc<string, double> parser;
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public FSharpFunc<double, Script.Calculate.Result> builder;

            internal ParseAndCreateResultThree(FSharpFunc<string, double> parser, FSharpFunc<double, Script.Calculate.Result> builder)
            {
                this.parser = parser;
                this.builder = builder;
            }

            public override Script.Calculate.Result Invoke(string x)
            {
                return builder.Invoke(parser.Invoke(x));
            }
        }
        /// <summary>
        /// Union with two cases, Oral (tag 0) and Nasal (tag 1). Each case is one shared instance
        /// held in a static field. Equality, ordering and hashing all reduce to the tag, and
        /// tubeLength picks its formula through IsNasal.
        /// </summary>
        [Serializable, CompilationMapping(SourceConstructFlags.SumType), StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto), DebuggerDisplay("{__DebugDisplay(),nq}")]
        public class TubePosition : IEquatable<Script.Calculate.TubePosition>, IStructuralEquatable, IComparable<Script.Calculate.TubePosition>, IComparable, IStructuralComparable
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal readonly int _tag;
            /// <summary>
            /// Created once when the type initializes. Oral and Nasal return these same objects on
            /// every call, so reference comparison agrees with Equals for them.
            /// </summary>
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal static readonly Script.Calculate.TubePosition _unique_Oral = new Script.Calculate.TubePosition(0);
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal static readonly Script.Calculate.TubePosition _unique_Nasal = new Script.Calculate.TubePosition(1);

            /// <summary>
            /// The constructor is internal, so code outside the assembly only sees the Oral and
            /// Nasal instances. The tag is not range-checked here.
            /// </summary>
            [DebuggerNonUserCode]
            internal TubePosition(int _tag)
            {
                this._tag = _tag;
            }

            [DebuggerNonUserCode, DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public static Script.Calculate.TubePosition Oral
            {
                [CompilationMapping(SourceConstructFlags.UnionCase, 0)]
                get
                {
                    return Script.Calculate.TubePosition._unique_Oral;
                }
            }

            [DebuggerNonUserCode, DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public bool IsOral
            {
                [DebuggerNonUserCode]
                get
                {
                    return Tag == 0;
                }
            }

            [DebuggerNonUserCode, DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public static Script.Calculate.TubePosition Nasal
            {
                [CompilationMapping(SourceConstructFlags.UnionCase, 1)]
                get
                {
                    return Script.Calculate.TubePosition._unique_Nasal;
                }
            }

            [DebuggerNonUserCode, DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public bool IsNasal
            {
                [DebuggerNonUserCode]
                get
                {
                    return Tag == 1;
                }
            }

            [DebuggerNonUserCode, DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public int Tag
            {
                [DebuggerNonUserCode]
                get
                {
                    return _tag;
                }
            }

            [DebuggerNonUserCode, SpecialName]
            internal object __DebugDisplay()
            {
                // Formats the case with %A for the debugger display, so the debugger shows the
                // case name, such as Oral, rather than the type name.
                return ExtraTopLevelOperators.PrintFormatToString<FSharpFunc<Script.Calculate.TubePosition, string>>(new PrintfFormat<FSharpFunc<Script.Calculate.TubePosition, string>, Unit, string, string, string>("%+0.8A")).Invoke(this);
            }

            /// <summary>
            /// Orders by tag, so Oral sorts before Nasal (0 - 1 = -1). A null argument makes this
            /// instance compare greater, returning 1.
            /// </summary>
            public int CompareTo(Script.Calculate.TubePosition obj)
            {
                if (this != null)
                {
                    if (obj != null)
                    {
                        int tag = _tag;
                        int tag2 = obj._tag;
                        if (tag == tag2)
                        {
                            return 0;
                        }
                        else
                        {
                            // Returns the raw tag difference rather than a fixed -1 or 1. With
                            // tags 0 and 1 the difference is -1 or 1 anyway.
                            return tag - tag2;
                        }
                    }
                    else
                    {
                        return 1;
                    }
                }
                else if (obj != null)
                {
                    return -1;
                }
                else
                {
                    return 0;
                }
            }

            public int CompareTo(object obj)
            {
                return CompareTo((Script.Calculate.TubePosition)obj);
            }

            /// <summary>
            /// Casts without a type check and then compares tags directly as ints, whatever
            /// comparer is passed.
            /// </summary>
            public int CompareTo(object obj, System.Collections.IComparer comp)
            {
                Script.Calculate.TubePosition other = (Script.Calculate.TubePosition)obj;
                if (this != null)
                {
                    if (other != null)
                    {
                        int tag = _tag;
                        int tag2 = other.Tag;
                        if (tag == tag2)
                        {
                            return 0;
                        }
                        else
                        {
                            return tag - tag2;
                        }
                    }
                    else
                    {
                        return 1;
                    }
                }
                else if (other != null)
                {
                    return -1;
                }
                else
                {
                    return 0;
                }
            }

            /// <summary>
            /// The hash is the tag itself: 0 for Oral, 1 for Nasal.
            /// </summary>
            public int GetHashCode(System.Collections.IEqualityComparer comp)
            {
                if (this != null)
                {
                    if (Tag == 0)
                    {
                        return 0;
                    }
                    else
                    {
                        return 1;
                    }
                }
                else
                {
                    return 0;
                }
            }

            public sealed override int GetHashCode()
            {
                return GetHashCode(LanguagePrimitives.GenericEqualityComparer);
            }

            /// <summary>
            /// Two positions are equal when their tags match; an argument that is not a
            /// TubePosition gives false.
            /// </summary>
            public bool Equals(object obj, System.Collections.IEqualityComparer comp)
            {
                if (this != null)
                {
                    Script.Calculate.TubePosition other = obj as Script.Calculate.TubePosition;
                    if (other != null)
                    {
                        int tag = _tag;
                        int tag2 = other.Tag;
                        return tag == tag2;
                    }
                    else
                    {
                        return false;
                    }
                }
                else
                {
                    return (obj == null);
                }
            }

            public bool Equals(Script.Calculate.TubePosition obj)
            {
                if (this != null)
                {
                    if (obj != null)
                    {
                        int tag = _tag;
                        int tag2 = obj._tag;
                        return tag == tag2;
                    }
                    else
                    {
                        return false;
                    }
                }
                else
                {
                    return (obj == null);
                }
            }

            public sealed override bool Equals(object obj)
            {
                Script.Calculate.TubePosition tubePosition = obj as Script.Calculate.TubePosition;
                if (tubePosition != null)
                {
                    return Equals(tubePosition);
                }
                else
                {
                    return false;
                }
            }
        }
        /// <summary>
        /// Captures a position so that tubeLength becomes a one-argument function of age. With
        /// Nasal captured, 6 gives 18; with Oral, 6 gives 15.
        /// </summary>
        [Serializable]
        internal class TubeLengthFunc : FSharpFunc<double, double>
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public Script.Calculate.TubePosition position;

            internal TubeLengthFunc(Script.Calculate.TubePosition position)
            {
                this.position = position;
            }

            public override double Invoke(double a)
            {
                return Script.Calculate.tubeLength(position, a);
            }
        }
        [Serializable]
        internal class AgeStringParserFour : FSharpFunc<string, double>
        {
            internal AgeStringParserFour()
            {
            }

            public override double Invoke(string s)
            {
                return Script.Parse.parseAgeFromString(s);
            }
        }
        /// <summary>
        /// Computes builder(parser(x)). Paired with the age parser and an Oral length function, "4"
        /// gives 4 / 2 + 12 = 14, and "48 months" gives the same.
        /// </summary>
        [Serializable]
        internal class ParseThenTubeLength : FSharpFunc<string, double>
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public FSharpFunc<string, double> parser;
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public FSharpFunc<double, double> builder;

            internal ParseThenTubeLength(FSharpFunc<string, double> parser, FSharpFunc<double, double> builder)
            {
                this.parser = parser;
                this.builder = builder;
            }

            public override double Invoke(string x)
            {
                return builder.Invoke(parser.Invoke(x));
            }
        }
        [Serializable]
        internal class ParseAndCreateResultFour : FSharpFunc<string, Script.Calculate.Result>
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public FSharpFunc<string, double> parser;
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public FSharpFunc<double, Script.Calculate.Result> builder;

            internal ParseAndCreateResultFour(FSharpFunc<string, double> parser, FSharpFunc<double, Script.Calculate.Result> builder)
            {
                this.parser = parser;
                this.builder = builder;
            }

            public override Script.Calculate.Result Invoke(string x)
            {
                return builder.Invoke(parser.Invoke(x));
            }
        }
        /// <summary>
        /// Same behavior as TubeLengthFunc: the captured position plus an age in years give a
        /// length.
        /// </summary>
        [Serializable]
        internal class TubeLengthClosure : FSharpFunc<double, double>
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public Script.Calculate.TubePosition position;

            internal TubeLengthClosure(Script.Calculate.TubePosition position)
            {
                this.position = position;
            }

            public override double Invoke(double a)
            {
                return Script.Calculate.tubeLength(position, a);
            }
        }
        [Serializable]
        internal class AgeStringParserFive : FSharpFunc<string, double>
        {
            internal AgeStringParserFive()
            {
            }

            public override double Invoke(string s)
            {
                return Script.Parse.parseAgeFromString(s);
            }
        }

        /// <summary>
        /// Computes builder(parser(x)). With the age parser and a Nasal length function, "4" gives
        /// 4 / 2 + 15 = 17.
        /// </summary>
        [Serializable]
        internal class ParseThenTubeLengthTwo : FSharpFunc<string, double>
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public FSharpFunc<string, double> parser;
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public FSharpFunc<double, double> builder;

            internal ParseThenTubeLengthTwo(FSharpFunc<string, double> parser, FSharpFunc<double, double> builder)
            {
                this.parser = parser;
                this.builder = builder;
            }

            public override double Invoke(string x)
            {
                return builder.Invoke(parser.Invoke(x));
            }
        }

        /// <summary>
        /// Same composition as the other ParseAndCreateResult classes: the parsed number goes
        /// straight into builder.
        /// </summary>
        [Serializable]
        internal class ParseAndCreateResultFive : FSharpFunc<string, Script.Calculate.Result>
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public FSharpFunc<string, double> parser;
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public FSharpFunc<double, Script.Calculate.Result> builder;

            internal ParseAndCreateResultFive(FSharpFunc<string, double> parser, FSharpFunc<double, Script.Calculate.Result> builder)
            {
                this.parser = parser;
                this.builder = builder;
            }

            public override Script.Calculate.Result Invoke(string x)
            {
                return builder.Invoke(parser.Invoke(x));
            }
        }

        [Serializable]
        internal partial class ResultApplier : FSharpFunc<FSharpFunc<string, Script.Calculate.Result>, Script.Calculate.Result>
        {
            /// <summary>
            /// Holds the text given to calcAll. Each Invoke passes it unchanged to the function it
            /// receives.
            /// </summary>
            public string argument;

            internal ResultApplier(string argument)
            {
                this.argument = argument;
            }

            /// <summary>
            /// Applies the given function to the stored text. This reverses the usual roles, so a
            /// list map can walk a list of functions instead of a list of values.
            /// </summary>
            public override Script.Calculate.Result Invoke(FSharpFunc<string, Script.Calculate.Result> f)
            {
                return f.Invoke(argument);
            }
        }
    }
    /// <summary>
    /// Holds parseAgeFromString, which every AgeStringParser class in Calculate calls to turn age
    /// text into years.
    /// </summary>
    [CompilationMapping(SourceConstructFlags.Module)]
    public static class Parse
    {
        /// <summary>
        /// Accepts either a bare number or a number followed by one more space-separated word; a
        /// second word of months, weeks or days turns the number into years, and any other second
        /// word leaves it in years. Any other word count fails with "Could not parse age".
        /// </summary>
        public static double parseAgeFromString(string s)
        {
            // Empty parts are kept, so "3 " with a trailing space splits into two parts. The empty
            // second word then falls to the default case, and the result is 3.
            string[] parts = Script.String.splitAtSpace(s);
            if (parts.Length == 1)
            {
                // Float style with invariant culture accepts a sign, a decimal point and an
                // exponent but no thousands separator. So "1.5" is 1.5 on every machine, and "1,5"
                // throws a FormatException.
                return double.Parse(parts[0], NumberStyles.Float, CultureInfo.InvariantCulture);
            }
            else if (parts.Length == 2)
            {
                // The second token names the unit, so "3 years" gives 3.0 and "3 months" 0.25.
                double age = double.Parse(parts[0], NumberStyles.Float, CultureInfo.InvariantCulture);
                // Matching is case-insensitive through ToLowerInvariant, and the singular and
                // plural forms both count. "18 Months" gives 1.5.
                switch (parts[1].ToLowerInvariant())
                {
                    case "month": case "months": return age / 12.0;
                    // A year counts as exactly 52 weeks here, so "52 weeks" gives 1 and "6 weeks"
                    // gives about 0.115.
                    case "week": case "weeks": return age / 52.0;
                    // A year counts as exactly 365 days, so "365 days" gives 1 and "30 days" gives
                    // about 0.082.
                    case "day": case "days": return age / 365.0;
                    // The default case covers "years" and any unrecognised word, so "3 apples"
                    // returns 3 without an error.
                    default: return age;
                }
            }
            else
            {
                // Three or more words, or two words with two spaces between them, split into more
                // parts than expected and end up here rather than at double.Parse.
                return Operators.FailWith<double>("Could not parse age");
            }
        }
    }

    [CompilationMapping(SourceConstructFlags.Module)]
    public static partial class String
    {
        /// <summary>
        /// Holds the text to split and, once given the separators, calls string.Split on it. That
        /// overload keeps empty entries, so "3  months" with two spaces gives three parts. A null
        /// text throws NullReferenceException on Invoke.
        /// </summary>
        [Serializable]
        internal class SplitWithCharsFunc : FSharpFunc<char[], string[]>
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public string text;

            internal SplitWithCharsFunc(string text)
            {
                this.text = text;
            }

            public override string[] Invoke(char[] separators)
            {
                return text.Split(separators);
            }
        }
        /// <summary>
        /// Curried split: the first call captures the text in a SplitWithCharsFunc, and the second
        /// supplies the separators. So applying it to s and then to a single space is s.Split(' ').
        /// </summary>
        [Serializable]
        internal class SplitFactory : FSharpFunc<string, FSharpFunc<char[], string[]>>
        {
            internal SplitFactory()
            {
            }

            public override FSharpFunc<char[], string[]> Invoke(string s)
            {
                return new Script.String.SplitWithCharsFunc(s);
            }
        }
        /// <summary>
        /// Passes the text to apply together with the stored split function, which apply simply
        /// invokes on it.
        /// </summary>
        [Serializable]
        internal class ApplySplitFunc : FSharpFunc<string, FSharpFunc<char[], string[]>>
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public FSharpFunc<string, FSharpFunc<char[], string[]>> splitFunction;

            internal ApplySplitFunc(FSharpFunc<string, FSharpFunc<char[], string[]>> splitFunction)
            {
                this.splitFunction = splitFunction;
            }

            public override FSharpFunc<char[], string[]> Invoke(string s)
            {
                return Script.String.apply<FSharpFunc<char[], string[]>>(splitFunction, s);
            }
        }
        /// <summary>
        /// Splits on single spaces through split, keeping empty parts.
        /// </summary>
        public static string[] splitAtSpace(string s)
        {
            // A new separator array is built on each call. The curried split is given the text
            // first and the separators second.
            return Script.String.split.Invoke(s).Invoke(new char[] { ' ' });
        }

        /// <summary>
        /// Plain application of f to s with no checks, so a null f throws NullReferenceException.
        /// </summary>
        public static T apply<T>(FSharpFunc<string, T> f, string s)
        {
            return f.Invoke(s);
        }
        /// <summary>
        /// Exposes the split function held by TubeCalculator. splitAtSpace, and through it
        /// parseAgeFromString, rely on it.
        /// </summary>
        [CompilationMapping(SourceConstructFlags.Value)]
        public static FSharpFunc<string, FSharpFunc<char[], string[]>> split
        {
            get
            {
                return TubeCalculator.SplitWords;
            }
        }
    }
}
