// Stand-in for Syncfusion's WPF PDF viewer (Syncfusion.PdfViewer.WPF), a paid package that is not served here.
// A plain control that takes the PDF stream FileExplorer hands it; it shows nothing.
using System.IO;
using System.Windows.Controls;

namespace Syncfusion.Windows.PdfViewer
{
    public class PdfViewerControl : Control
    {
        public Stream ItemSource { get; set; }
    }
}
