using System;

// Prints every result of both copies of the library for the age given on the command line,
// e.g. `dotnet run --project example -- 3 years`.
string text = string.Join(" ", args);
try
{
    Microsoft.FSharp.Collections.FSharpList<Script.Calculate.Result> scriptResults = Script.Calculate.calcAll(text);
    Console.WriteLine("Script");
    foreach (Script.Calculate.Result result in scriptResults)
    {
        Console.WriteLine(Script.Calculate.resultToString(result));
    }

    Microsoft.FSharp.Collections.FSharpList<apls.Calculate.Result> aplsResults = apls.Calculate.calcAll(text);
    Console.WriteLine("apls");
    foreach (apls.Calculate.Result result in aplsResults)
    {
        Console.WriteLine(apls.Calculate.resultToString(result));
    }
    return 0;
}
catch (Exception e)
{
    Console.Error.WriteLine(e.Message);
    return 1;
}
