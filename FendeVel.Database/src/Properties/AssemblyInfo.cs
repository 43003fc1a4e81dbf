using System.Runtime.CompilerServices;

[assembly: InternalsVisibleTo("FendeVel.Tests")]
