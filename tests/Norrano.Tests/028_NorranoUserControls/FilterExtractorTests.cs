using System.Collections.Generic;
using Norrano.UserControls.FileListView;
using Xunit;

namespace Norrano.Tests.UserControls
{
    public class FilterExtractorTests
    {
        [Fact]
        public void TheDefaultExtensionPicksItsFilterPartCountingDescriptionsAndThePartSplitsIntoPatterns()
        {
            FilterExtractor extractor = new FilterExtractor();
            const string filter = "Text|*.txt|Images|*.PNG;*.jpg";

            int pngIndex, missingIndex;
            extractor.GetIndex("png", filter, out pngIndex);
            Assert.Equal(3, pngIndex);
            extractor.GetIndex("xml", filter, out missingIndex);
            Assert.Equal(0, missingIndex);

            List<string> parts = new List<string>();
            extractor.GetFilterList(filter, ref parts);
            List<string> patterns = new List<string>();
            extractor.GetFilterDetailList(parts[pngIndex], ref patterns);
            Assert.Equal(new[] { "*.PNG", "*.jpg" }, patterns);
        }
    }
}
