/*
 * Runs the same checks as the apls tests against the Script copy of the library, whose Parse,
 * String and Calculate modules expose the same curried functions, Result record and TubePosition
 * union. Every assertion uses the same inputs and expected numbers as its twin, so both copies are
 * held to identical outputs. The first test has no counterpart: it makes sure that merely loading
 * Script.Calculate does not fail.
 */
using System;
using System.Collections;
using System.Linq;
using Microsoft.FSharp.Core;
using Xunit;
using Result = Script.Calculate.Result;
using TubePosition = Script.Calculate.TubePosition;

namespace Apls.Tests
{
  public class ScriptTests
  {
    [Fact]
    public void Load_time_run_of_calcAll_leaves_the_module_usable()
    {
      // Reading a value of Script.Calculate first runs the module's top-level initialisation, and
      // Record.Exception yields null only when the read throws nothing, so any failure during that
      // start-up surfaces here.
      Assert.Null(Record.Exception(() => Script.Calculate.ageResult));
    }

    /// <summary>
    /// A count of months, weeks or days is turned into years: 6 Months and 26 weeks both give 0.5,
    /// 365 days gives 1.0, and a lone number is already years.
    /// </summary>
    [Theory]
    [InlineData("2", 2.0)]
    [InlineData("10 years", 10.0)]
    [InlineData("6 Months", 0.5)]
    [InlineData("26 weeks", 0.5)]
    [InlineData("365 days", 1.0)]
    public void Parse_reads_the_leading_number(string text, double age)
    {
      Assert.Equal(age, Script.Parse.parseAgeFromString(text));
    }

    [Fact]
    public void Parse_fails_on_three_words_and_on_empty_text()
    {
      Assert.Equal("Could not parse age", Assert.Throws<Exception>(() => Script.Parse.parseAgeFromString("3 years old")).Message);
      // Empty text raises FormatException, a different type from the three-word case.
      Assert.Throws<FormatException>(() => Script.Parse.parseAgeFromString(""));
    }

    [Fact]
    public void Split_takes_text_then_separators_and_keeps_empty_parts()
    {
      // split is curried with the text first and the separators second; the double space gives an
      // empty middle entry, and a leading space gives an empty first entry.
      Assert.Equal(new[] { "3", "", "years" }, Script.String.split.Invoke("3  years").Invoke(new[] { ' ' }));
      Assert.Equal(new[] { "", "3" }, Script.String.splitAtSpace(" 3"));
    }

    [Fact]
    public void Age_result()
    {
      Assert.Equal(new Result("age", 2.0, "year"), Script.Calculate.ageResult.Invoke("2"));
    }

    [Fact]
    public void Weight_is_age_plus_four_times_two()
    {
      Assert.Equal(28.0, Script.Calculate.weightFromAgeString.Invoke("10 years"));
      Assert.Equal(new Result("weight", 12.0, "kg"), Script.Calculate.weightFromAgeResult.Invoke("2"));
    }

    [Fact]
    public void Tube_size_is_age_over_four_plus_four()
    {
      Assert.Equal(6.5, Script.Calculate.tubeSizeFromAgeString.Invoke("10 years"));
      Assert.Equal(new Result("tube size", 4.5, ""), Script.Calculate.tubeSizeFromAgeResult.Invoke("2"));
    }

    [Fact]
    public void Oral_tube_length_is_age_over_two_plus_twelve()
    {
      // Worked: 2 / 2 + 12 = 13 and 10 / 2 + 12 = 17; the age-string form parses its input first,
      // so text with a unit works directly.
      Assert.Equal(13.0, Script.Calculate.tubeLengthOralFromAge.Invoke(2.0));
      Assert.Equal(17.0, Script.Calculate.tubeLengthOralFromAgeString.Invoke("10 years"));
      Assert.Equal(new Result("tube length oral", 13.0, "cm"), Script.Calculate.tubeLengthOralFromAgeResult.Invoke("2"));
    }

    [Fact]
    public void Nasal_tube_length_is_age_over_two_plus_fifteen()
    {
      // Same shape as the oral length with 15 in place of 12: 2 / 2 + 15 = 16 and 10 / 2 + 15 =
      // 20.
      Assert.Equal(16.0, Script.Calculate.tubeLengthNasalFromAge.Invoke(2.0));
      Assert.Equal(20.0, Script.Calculate.tubeLengthNasalFromAgeString.Invoke("10 years"));
      Assert.Equal(new Result("tube length nasal", 16.0, "cm"), Script.Calculate.tubeLengthNasalFromAgeResult.Invoke("2"));
    }

    [Fact]
    public void Named_results_take_unit_then_quantity()
    {
      // Each builder fixes the name, then takes the unit and finally the quantity, so a unit can
      // be bound once and reused.
      Assert.Equal(new Result("age", 1.0, "u"), Script.Calculate.createResultAge.Invoke("u").Invoke(1.0));
      Assert.Equal(new Result("weight", 2.0, "u"), Script.Calculate.createResultWeight.Invoke("u").Invoke(2.0));
      Assert.Equal(new Result("tube size", 3.0, "u"), Script.Calculate.createResultTubeSize.Invoke("u").Invoke(3.0));
      Assert.Equal(new Result("tube length oral", 4.0, "u"), Script.Calculate.createResultTubeLengthOral.Invoke("u").Invoke(4.0));
      Assert.Equal(new Result("tube length nasal", 5.0, "u"), Script.Calculate.createResultTubeLengthNasal.Invoke("u").Invoke(5.0));
    }

    [Fact]
    public void Result_formats_as_name_quantity_unit()
    {
      Assert.Equal("weight 12.000000 kg", Script.Calculate.resultToString(new Result("weight", 12.0, "kg")));
    }

    [Fact]
    public void CalcAll_gives_the_five_results_in_order()
    {
      // The order is age, weight, tube size, oral length, nasal length; tube size has an empty
      // unit, so its text ends in a space.
      Assert.Equal(
        new[] { "age 2.000000 year", "weight 12.000000 kg", "tube size 4.500000 ", "tube length oral 13.000000 cm", "tube length nasal 16.000000 cm" },
        Script.Calculate.calcAll("2").Select(Script.Calculate.resultToString));
      Assert.Equal("Could not parse age", Assert.Throws<Exception>(() => Script.Calculate.calcAll("3 years old")).Message);
    }

    [Fact]
    public void Results_are_equal_by_value()
    {
      Result a = new Result("a", 1.0, "x");
      Assert.Equal(a, new Result("a", 1.0, "x"));
      Assert.Equal(a.GetHashCode(), new Result("a", 1.0, "x").GetHashCode());
      Assert.NotEqual(a, new Result("a", 1.0, "y"));
      Assert.False(((IStructuralEquatable)a).Equals(new Result("a", 2.0, "x"), LanguagePrimitives.GenericEqualityComparer));
    }

    [Fact]
    public void Results_order_by_name_then_quantity_then_unit()
    {
      Assert.True(new Result("a", 2.0, "z").CompareTo(new Result("b", 1.0, "a")) < 0);
      Assert.True(new Result("a", 1.0, "z").CompareTo(new Result("a", 2.0, "a")) < 0);
      Assert.True(new Result("a", 1.0, "a").CompareTo(new Result("a", 1.0, "b")) < 0);
      // Through IStructuralComparable with the generic comparer, the quantity still outranks the
      // unit.
      Assert.True(((IStructuralComparable)new Result("a", 2.0, "a")).CompareTo(new Result("a", 1.0, "b"), LanguagePrimitives.GenericComparer) > 0);
    }

    [Fact]
    public void Oral_sorts_before_nasal_and_positions_are_equal_by_case()
    {
      Assert.True(TubePosition.Oral.CompareTo(TubePosition.Nasal) < 0);
      Assert.True(((IStructuralComparable)TubePosition.Nasal).CompareTo(TubePosition.Oral, LanguagePrimitives.GenericComparer) > 0);
      Assert.Equal(TubePosition.Oral, TubePosition.Oral);
      Assert.NotEqual(TubePosition.Oral, TubePosition.Nasal);
      Assert.NotEqual(TubePosition.Oral.GetHashCode(), TubePosition.Nasal.GetHashCode());
    }
  }
}
