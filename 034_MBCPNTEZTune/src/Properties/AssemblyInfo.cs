using System.Runtime.CompilerServices;

// The overclock data filters are internal; the shared tests project reaches them.
[assembly: InternalsVisibleTo("Norrano.Tests")]
