using System.Runtime.CompilerServices;

[assembly: InternalsVisibleTo("SystemSetup.Tests")]
