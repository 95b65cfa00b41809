/*
 * Checks Pub's path helpers. Kind 0 maps to BgImgs .jpg, 1 to Elements .png, 2 to LayerOuts .png
 * and 4 to Models .xml, each under a numbered subfolder. For backgrounds and layouts, the editor
 * path adds "s" to the file name and the printer path does not. GetseqbyPath reads the number back
 * only from names without that suffix.
 */
using System;
using Xunit;

namespace taltedex.Tests
{
    public class PubTests
    {
        private readonly taltedex.Pub.Pub pub = new taltedex.Pub.Pub();

        [Fact]
        public void EditorAndPrinterPathsDifferOnlyInTheSNames()
        {
            Assert.Equal("/e/data/BgImgs/1/7s.jpg", pub.PathCreateEditor(7, 0, "/e"));
            Assert.Equal("/e/data/BgImgs/1/7.jpg", pub.PathCreatePrinter(7, 0, "/e"));
            Assert.Equal("/e/data/LayerOuts/3/250s.png", pub.PathCreateEditor(250, 2, "/e"));
            Assert.Equal("/e/data/LayerOuts/3/250.png", pub.PathCreatePrinter(250, 2, "/e"));
            Assert.Equal("/e/data/Models/2/100.xml", pub.PathCreateEditor(100, 4, "/e"));
            // Elements get no "s" even from PathCreateEditor.
            Assert.Equal("/e/data/Elements/1/99.png", pub.PathCreateEditor(99, 1, "/e"));
        }

        [Fact]
        public void GetseqbyPathReadsPrinterNamesOnly()
        {
            Assert.Equal(250, pub.GetseqbyPath(pub.PathCreatePrinter(250, 2, "/e")));
            Assert.Equal(12, pub.GetseqbyPath(@"C:\city\data\Elements\1\12.png"));
            // "250s" is not a number, so parsing an editor path throws FormatException.
            Assert.Throws<FormatException>(() => pub.GetseqbyPath(pub.PathCreateEditor(250, 2, "/e")));
        }

        [Fact]
        public void GetseqbyPathSplitsALinuxDialogPath()
        {
            // Forward slashes split as well as the backslashes above.
            Assert.Equal(31, pub.GetseqbyPath("/home/user/CityPhotoBook/data/Elements/1/31.png"));
        }
    }
}
