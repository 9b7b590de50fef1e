using System.Runtime.CompilerServices;

// The csproj's InternalsVisibleTo item is not generated while GenerateAssemblyInfo is false.
[assembly: InternalsVisibleTo("BrivoDor.Tests")]
