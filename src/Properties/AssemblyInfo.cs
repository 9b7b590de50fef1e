using System.Runtime.CompilerServices;

// GenerateAssemblyInfo is off in the project, so its InternalsVisibleTo item is not written; the tests
// reach the program's internal classes through this attribute.
[assembly: InternalsVisibleTo("BrivoDor.Tests")]
