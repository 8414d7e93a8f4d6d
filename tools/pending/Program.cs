// Writes the pending list: the sources that do not compile yet. Starting from every .cs file under
// the given folders (less the copies that are not built), it compiles them as one assembly, moves
// each file that holds an error onto the list, and repeats until what is left compiles.
// usage (from the project root): dotnet run --project tools/pending -- pending.props duplicates.props DIR...
using Microsoft.CodeAnalysis;
using Microsoft.CodeAnalysis.CSharp;
using System.Text.RegularExpressions;

// The NuGet package cache is found under HOME, with /root as the fallback when HOME is unset.
var home = Environment.GetEnvironmentVariable("HOME") ?? "/root";
var refDir = Path.Combine(home, ".nuget/packages/microsoft.netframework.referenceassemblies.net48/1.0.3/build/.NETFramework/v4.8");
// Both the reference assemblies and their Facades are loaded, leaving out any path that contains
// EnterpriseServices.
var refs = Directory.GetFiles(refDir, "*.dll").Concat(Directory.GetFiles(Path.Combine(refDir, "Facades"), "*.dll"))
    .Where(p => !p.Contains("EnterpriseServices")).Select(p => (MetadataReference)MetadataReference.CreateFromFile(p)).ToList();
// PENDING_REFS holds extra assembly paths separated by colons; when it is unset or empty, nothing
// is added.
foreach (var extra in (Environment.GetEnvironmentVariable("PENDING_REFS") ?? "").Split(':', StringSplitOptions.RemoveEmptyEntries))
    refs.Add(MetadataReference.CreateFromFile(extra));
// Takes every .cs path from the file's text, ending at quotes, whitespace, angle brackets, = or ;,
// and turns backslashes into slashes, so Include="a\b.cs" yields a/b.cs. A missing file gives an
// empty set.
HashSet<string> Listed(string file) => File.Exists(file)
    ? Regex.Matches(File.ReadAllText(file), @"[^""'\s<>=;]+\.cs").Select(m => m.Value.Replace('\\', '/')).ToHashSet()
    : new HashSet<string>();
// The old list in args[0] is never read, so each run starts again from every file.
var dups = Listed(args[1]);
// Parsing as C# 7.3 makes newer syntax an error, which puts the file on the list.
var opts = new CSharpParseOptions(LanguageVersion.CSharp7_3);
// Paths are made relative to the working directory with forward slashes so they match the
// duplicate list. Each tree's FilePath is the key the loop below uses.
var trees = args.Skip(2).Where(Directory.Exists)
    .SelectMany(d => Directory.GetFiles(d, "*.cs", SearchOption.AllDirectories))
    .Select(f => Path.GetRelativePath(Directory.GetCurrentDirectory(), f).Replace('\\', '/'))
    .Where(f => !f.Contains("/obj/") && !f.Contains("/bin/") && !dups.Contains(f)).OrderBy(f => f)
    .Select(f => CSharpSyntaxTree.ParseText(File.ReadAllText(f), opts, f)).ToList();
var copt = new CSharpCompilationOptions(OutputKind.WindowsApplication, allowUnsafe: true, mainTypeName: "IxlaNex.Win32.MainModule");
var pending = new SortedSet<string>();
while (true)
{
    // Dropping a file can break files that use its types, so this repeats: if B uses A and A
    // fails, round one removes A and round two removes B.
    var comp = CSharpCompilation.Create("IxlaNex", trees.Where(t => !pending.Contains(t.FilePath)), refs, copt);
    // Errors with no source tree, such as a missing entry point, are skipped, so they never keep
    // the loop going.
    var bad = comp.GetDiagnostics().Where(d => d.Severity == DiagnosticSeverity.Error && d.Location.SourceTree != null)
        .Select(d => d.Location.SourceTree!.FilePath).Distinct().ToList();
    Console.WriteLine($"{bad.Count} more files with errors");
    if (Environment.GetEnvironmentVariable("PENDING_VERBOSE") != null && bad.Count < 60) Console.WriteLine("  " + string.Join("\n  ", bad));
    if (bad.Count == 0) break;
    pending.UnionWith(bad);
}
// The tests: a test file that does not compile against what is built waits on tests/pending.props.
var testPending = new SortedSet<string>();
if (Directory.Exists("tests"))
{
    var nuget = Path.Combine(home, ".nuget/packages");
    var testRefs = refs.Concat(new[] { "xunit.assert/2.9.3/lib/netstandard1.1/xunit.assert.dll",
        "xunit.extensibility.core/2.9.3/lib/net452/xunit.core.dll", "xunit.abstractions/2.0.3/lib/net35/xunit.abstractions.dll" }
        .Select(p => (MetadataReference)MetadataReference.CreateFromFile(Path.Combine(nuget, p)))).ToList();
    // The compiling remainder is rebuilt as a library with no entry point and emitted in memory,
    // so the tests compile against exactly what is built.
    var program = CSharpCompilation.Create("IxlaNex", trees.Where(t => !pending.Contains(t.FilePath)), refs,
        copt.WithOutputKind(OutputKind.DynamicallyLinkedLibrary).WithMainTypeName(null));
    var image = new MemoryStream();
    var emitted = program.Emit(image);
    // Returns before either props file is written, so both keep their earlier contents.
    if (!emitted.Success) { Console.WriteLine("the build does not emit"); return 1; }
    testRefs.Add(MetadataReference.CreateFromImage(image.ToArray()));
    // Only files directly in tests are taken, not those in subfolders.
    var tests = Directory.GetFiles("tests", "*.cs").OrderBy(f => f)
        .Select(f => CSharpSyntaxTree.ParseText(File.ReadAllText(f), opts, f.Replace('\\', '/'))).ToList();
    while (true)
    {
        var comp = CSharpCompilation.Create("IxlaNex.Tests", tests.Where(t => !testPending.Contains(t.FilePath)), testRefs,
            new CSharpCompilationOptions(OutputKind.DynamicallyLinkedLibrary));
        var bad = comp.GetDiagnostics().Where(d => d.Severity == DiagnosticSeverity.Error && d.Location.SourceTree != null)
            .Select(d => d.Location.SourceTree!.FilePath).Distinct().ToList();
        if (bad.Count == 0) break;
        testPending.UnionWith(bad);
    }
    using var tw = new StreamWriter("tests/pending.props");
    tw.WriteLine("<!-- Test files that wait on code still on the pending list (tools/pending writes it). -->");
    tw.WriteLine("<Project>\n  <ItemGroup>");
    // Test entries are bare file names, unlike the main list's project-relative paths.
    foreach (var f in testPending) tw.WriteLine($"    <Compile Remove=\"{Path.GetFileName(f)}\" />");
    tw.WriteLine("  </ItemGroup>\n</Project>");
    Console.WriteLine($"tests pending: {testPending.Count} of {tests.Count} files");
}
using (var w = new StreamWriter(args[0]))
{
    w.WriteLine("<!-- The pending list: tracked sources that do not compile yet (tools/pending writes it). -->");
    w.WriteLine("<Project>");
    // Until the start compiles, the program has no entry point: it builds as a library then.
    if (pending.Any(f => f.EndsWith("IxlaNex/Win32/MainModule.cs")))
        w.WriteLine("  <PropertyGroup>\n    <OutputType>Library</OutputType>\n    <StartupObject></StartupObject>\n  </PropertyGroup>");
    w.WriteLine("  <ItemGroup>");
    // Each file on the list is removed from the build by its relative path.
    foreach (var f in pending) w.WriteLine($"    <Compile Remove=\"{f}\" />");
    w.WriteLine("  </ItemGroup>\n</Project>");
}
Console.WriteLine($"pending: {pending.Count} of {trees.Count} files");
return 0;
