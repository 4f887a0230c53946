[System.CodeDom.Compiler.GeneratedCode("Nerdbank.GitVersioning.Tasks", "3.4.255.64262")]
[System.Diagnostics.CodeAnalysis.ExcludeFromCodeCoverage]
internal static class ThisAssembly
{
    internal const string AssemblyName  = "AX.ST.Semantic";

    internal const string AssemblyVersion = "2.4.0.0";

    internal const string AssemblyInformationalVersion = "2.4.4+7807b892ac";

    internal const string AssemblyFileVersion = "2.4.4.1912";

    internal const string AssemblyTitle = "AX.ST.Semantic";

    internal const string AssemblyConfiguration = "Release";

    internal const bool IsPrerelease = false;

    internal const string RootNamespace = "AX.ST.Semantic";

    internal const string GitCommitId = "7807b892acc006715c986445f5c43a3a169791be";

    internal const bool IsPublicRelease = true;

    internal static readonly System.DateTime GitCommitDate = new System.DateTime(637829468470000000L, System.DateTimeKind.Utc);
}
