using System.Runtime.CompilerServices;

// The folder listing's filter rules (FileListView.FilterExtractor) are tested in Norrano.Tests.
[assembly: InternalsVisibleTo("Norrano.Tests")]
