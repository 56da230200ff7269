using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Packaging;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Markup;
using System.Windows.Media;
using System.Windows.Threading;
using System.Windows.Xps;
using System.Windows.Xps.Packaging;

namespace PelneRix.PdfUtility
{
    /// <summary>
    /// Renders a file through a UserForm and sends it to a PDF file or a print dialog. It either
    /// prints one page scaled to the paper width, or splits the content into pages by collapsing
    /// nodes.
    /// </summary>
    public class ArchiveStuff
    {
        public enum ThirdPartyToUse
        {
            UseMicrosoft = 0,
            UsePdfSharp = 1
        }

        public readonly double SelectedPaperWidth;
        public readonly double SelectedPaperHeight;
        /// <summary>
        /// Static, so every instance and the static export methods share it. Once a save dialog
        /// fills it, later exports reuse that name until SaveOrPrintPDF sets it again.
        /// </summary>
        private static string _OutputNameNoExtension;

        /// <summary>
        /// When false, the whole element goes out as one visual however tall it is.
        /// </summary>
        public bool DoPaginate = true;
        public ThirdPartyToUse SelectedThirdParty = ThirdPartyToUse.UsePdfSharp;
        /// <summary>
        /// Device-independent units are 1/96 inch, so 5 is about 0.05 inch.
        /// </summary>
        public int MarginForPrint = 5; //in DIU.
        public int DIUPerInch = 96;
        private readonly List<int> _IndexOf_KeepTogether = new List<int>();


        #region Constructors

        /// <summary>
        /// Sizes are in inches and are stored in DIU. The DIUPerInch initializer has already run
        /// here, so 96 applies, and changing DIUPerInch later does not resize the paper.
        /// </summary>
        public ArchiveStuff(double? paperWidth = null, double? paperHeight = null)
        {
            // Programmatically set the size of the FixedPage, update the margins using DIU values.
            if (!paperWidth.HasValue)
            {
                SelectedPaperWidth = DIUPerInch * MSPageSize.Letter.Width;
            }
            else
            {
                // A width of 8.5 gives 8.5 * 96 = 816 DIU.
                SelectedPaperWidth = DIUPerInch * paperWidth.Value;
            }

            if (!paperHeight.HasValue)
            {
                SelectedPaperHeight = DIUPerInch * MSPageSize.Letter.Height;
            }
            else
            {
                // A height of 11 gives 11 * 96 = 1056 DIU.
                SelectedPaperHeight = DIUPerInch * paperHeight.Value;
            }
        }

        #endregion

        #region Main Call to save or Print PDF

        public void SaveOrPrintPDF(FileInfo activeFileInfo, string outputNameNoExtension = null)
        {
            // Set before any export runs, because GetFileFullName reads it. Null or blank makes
            // the export show a save dialog.
            _OutputNameNoExtension = outputNameNoExtension;

            if (activeFileInfo != null && activeFileInfo.Exists)
            {
                // Open file and de-serialize into a new UserControl
                var elementToPrint = GetUserControlFromFile(activeFileInfo);

                // Refine the page size.
                elementToPrint.Measure(new Size(double.PositiveInfinity, double.PositiveInfinity));
                // Measuring with infinite space lays the control out at its full content size
                // rather than a window size. Arranging at DesiredSize applies that size.
                elementToPrint.Arrange(new Rect(0, 0, elementToPrint.DesiredSize.Width, elementToPrint.DesiredSize.Height));
                elementToPrint.UpdateLayout();

                var allNodes = new List<FrameworkElement>();
                // Layout has to run first so templates are applied and their parts appear in the
                // walk. Every index stored later refers to this list order.
                GetElements(ref allNodes, elementToPrint);

                var theElement = PrepareForPrint(elementToPrint, allNodes);

                // ApplicationIdle runs after pending layout and render work, so the export sees
                // the finished layout.
                Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.ApplicationIdle, (Action)(() =>
                {
                    if (DoPaginate)
                    {
                        //Paginate and then save or print to PDF.
                        if (theElement.DesiredSize.Height > SelectedPaperHeight)
                        {
                            // The file info is passed so that each extra page can be rebuilt from
                            // a fresh load of the file.
                            var fixedDocument = Paginate(elementToPrint, allNodes, activeFileInfo);

                            if (SelectedThirdParty == ThirdPartyToUse.UsePdfSharp) ExportFixedDocumentAsPdf(fixedDocument);
                            else MicrosoftPrintToPaperOrPDF(fixedDocument);
                        }
                        else
                        {
                            if (SelectedThirdParty == ThirdPartyToUse.UsePdfSharp) ExportVisualAsPdf(theElement);
                            else MicrosoftPrintToPaperOrPDF(theElement);
                        }
                    }
                    else
                    {
                        //Save or Print to PDF.
                        if (SelectedThirdParty == ThirdPartyToUse.UsePdfSharp) ExportVisualAsPdf(theElement);
                        else MicrosoftPrintToPaperOrPDF(theElement);
                    }
                }));
            }
        }

        private UserControl GetUserControlFromFile(FileInfo activeFileInfo)
        {
            //Make a formless UserForm.
            var userForm = new UserForm();
            userForm.Init(null, new List<ScriptObject>(), "", activeFileInfo.DirectoryName, activeFileInfo.DirectoryName, null);

            //Open and render the file object.
            userForm.OpenFile(activeFileInfo.FullName);

            return new UserControl
            {
                Content = userForm
            };
        }

        private UserControl GetUserControlCopy(FrameworkElement frameworkElement)
        {
            var element = XamlReader.Parse(XamlWriter.Save(frameworkElement)) as FrameworkElement;

            return new UserControl
            {
                Content = element
            };
        }

        /// <summary>
        /// Edits the tree in place and returns the same element.
        /// </summary>
        private FrameworkElement PrepareForPrint(FrameworkElement element, List<FrameworkElement> allNodes)
        {
            FrameworkElement theElement;

            // Remove ScrollViewers, replace with their content.
            //Extract the content from the scroll viewer.
            theElement = EditScrollViewers(element, allNodes);

            // Update the size & layout to get the actual size (not the available size).
            theElement.InvalidateMeasure();
            // The scroll viewer edits change measure inputs, so the element is invalidated and
            // measured again with unlimited space to get its natural size.
            theElement.Measure(new Size(double.PositiveInfinity, double.PositiveInfinity));
            theElement.Arrange(new Rect(0, 0, theElement.DesiredSize.Width, theElement.DesiredSize.Height));
            theElement.UpdateLayout();

            //Scale the element if needed.
            if (theElement.DesiredSize.Width > SelectedPaperWidth)
            {
                // LayoutTransform takes part in layout, so after UpdateLayout the DesiredSize
                // reflects the scaled size.
                ScaleToFitWidth(theElement);
                theElement.UpdateLayout();
            }

            return theElement;
        }

        private void ScaleToFitWidth(FrameworkElement frameworkElement)
        {
            var totalXMargin = MarginForPrint * 2;
            // With a width of 1000 and a margin of 5, the divisor is 1010. On 816-wide paper the
            // factor is about 0.808. Width and height are scaled alike.
            var scalingFactor = SelectedPaperWidth / (frameworkElement.DesiredSize.Width + totalXMargin);

            ScaleTransform scale = new ScaleTransform(scalingFactor, scalingFactor);
            frameworkElement.LayoutTransform = scale;
        }

        /// <summary>
        /// Keep-together pages are added first and the body pages after them. In the single-page
        /// case the full page is moved to the front.
        /// </summary>
        private FixedDocument Paginate(UserControl elementToPrint, List<FrameworkElement> allNodes, FileInfo activeFileInfo)
        {
            if (elementToPrint != null)
            {
                //Paginate
                var fixedPages = new List<FixedPage>();
                var hiding_List = new List<int>();
                var keeping_List = new List<int>();

                //1. Handle Keep together
                if (_IndexOf_KeepTogether.Count > 0)
                {
                    //Make a hidden page?
                    for (int i = 0; i < _IndexOf_KeepTogether.Count; i++)
                    {
                        // Removes the keep-together node from the body so it is not printed twice.
                        // It gets its own page below.
                        allNodes[_IndexOf_KeepTogether[i]].Visibility = Visibility.Collapsed;

                        //Get a new user control.
                        var hiddenElement = GetUserControlFromFile(activeFileInfo);
                        hiddenElement.Measure(new Size(double.PositiveInfinity, double.PositiveInfinity));
                        hiddenElement.Arrange(new Rect(0, 0, hiddenElement.DesiredSize.Width, hiddenElement.DesiredSize.Height));
                        hiddenElement.UpdateLayout();

                        //get all new nodes (they are not subject to editing).
                        var hiddenElementNodes = new List<FrameworkElement>();
                        GetElements(ref hiddenElementNodes, hiddenElement);
                        // This runs EditScrollViewers again. Its Contains check keeps
                        // _IndexOf_KeepTogether from growing during this loop as long as the
                        // indexes match.
                        PrepareForPrint(hiddenElement, hiddenElementNodes);

                        var heldElement = hiddenElementNodes[_IndexOf_KeepTogether[i]];
                        // Collapses every node that is neither on the held node's path to the root
                        // nor inside it. Keeping the ancestors visible keeps the held node in the
                        // layout.
                        for (int k = 0; k < hiddenElementNodes.Count; k++)
                        {
                            // Don't examine anyone in my line (to the root).
                            if (!heldElement.IsDescendantOf(hiddenElementNodes[k])
                                && !heldElement.IsAncestorOf(hiddenElementNodes[k])
                                && !heldElement.Equals(hiddenElementNodes[k]))
                            {
                                hiddenElementNodes[k].Visibility = Visibility.Collapsed;
                            }
                        }

                        var heldPage = GetFixedPage(hiddenElement);
                        fixedPages.Add(heldPage);
                    }
                }

                //2.See if pagination is NOT required.
                if (elementToPrint.DesiredSize.Height < SelectedPaperHeight)
                {
                    //Return single page.
                    var listFixedPage = GetFixedPage(elementToPrint);
                    fixedPages.Insert(0, listFixedPage);

                    return GetFixedDocument(fixedPages.ToArray());
                }

                //3. Handle the Pagination for PDF.
                //Determine the necessary number of pages.
                int numberOfPages = (int)Math.Ceiling(elementToPrint.DesiredSize.Height / SelectedPaperHeight);

                //To paginate, go from the bottom to top, and hide items.
                // Then move up until items fit the page. Note items that
                // can't be split at all are either stuck on the bottom of the page,
                // or the top of the page depending on their location.
                for (int numP = 0; numP < numberOfPages; numP++)
                {
                    UserControl tempElement;
                    List<FrameworkElement> tempElementsList;

                    // On 2nd and beyond pass, we have to get a new user control.
                    if (numP > 0)
                    {
                        //Get a new user control.
                        tempElement = GetUserControlFromFile(activeFileInfo);
                        tempElement.Measure(new Size(double.PositiveInfinity, double.PositiveInfinity));
                        tempElement.Arrange(new Rect(0, 0, tempElement.DesiredSize.Width, tempElement.DesiredSize.Height));
                        tempElement.UpdateLayout();

                        //get all new nodes (they are not subject to editing).
                        tempElementsList = new List<FrameworkElement>();
                        GetElements(ref tempElementsList, tempElement);
                        // The return value is not needed because the tree is edited in place.
                        PrepareForPrint(tempElement, tempElementsList);
                    }
                    else /*First Pass*/
                    {
                        tempElement = elementToPrint;
                        tempElementsList = allNodes;
                    }

                    // Nodes are collapsed starting from the end of the walk order until the page
                    // fits.
                    for (int i = tempElementsList.Count - 1; i >= 0; i--)
                    {
                        // Stops once the page fits. The last pass never stops early and walks
                        // every node.
                        if (tempElement.DesiredSize.Height < SelectedPaperHeight && numP < numberOfPages - 1)
                        {
                            //Discontinue editing, we have a page now.
                            break;
                        }
                        
                        // hiding_List holds every index collapsed in any pass. In a later pass, an
                        // index found there is kept visible and recorded in keeping_List.
                        if (!hiding_List.Contains(i))
                        {
                            //Note: can't use ObjectNodeType to see if node is visible after changing visibility. It will 
                            // always return visible.
                            // Also only examine nodes we don't care about (an ancestor).
                            if (NotAnAncestorOfList(keeping_List, tempElementsList[i], tempElementsList))
                            {
                                tempElementsList[i].Visibility = Visibility.Collapsed;
                                hiding_List.Add(i);
                                // Layout is refreshed after each collapse so the height test above
                                // sees it. This costs one layout pass per collapsed node.
                                tempElement.UpdateLayout();
                            }
                        }
                        else
                        {
                            keeping_List.Add(i);
                        }
                    } //for each node in nodes.

                    // The page takes tempElement as its child, which is why the next pass needs a
                    // new tree.
                    var thePage = GetFixedPage(tempElement);
                    fixedPages.Add(thePage);

                    
                } //for each page

                //4. Return the Document
                return GetFixedDocument(fixedPages.ToArray());
            } //if there is an element to paginate.

            // Null only when the element is null.
            return null;
        }


        private void PaginateBySize2(FrameworkElement elementToPrint, List<FrameworkElement> allNodes)
        {
            if (elementToPrint != null)
            {
                var hiding_List = new List<int>();
                var keeping_List = new List<int>();

                elementToPrint.UpdateLayout();

                if (elementToPrint.DesiredSize.Height > SelectedPaperHeight)
                {
                    //First pass - hide last until doing-so doesn't make the items any shorter (not all are one line in height).
                    int numberOfPages = (int)Math.Ceiling(elementToPrint.DesiredSize.Height / SelectedPaperHeight);

                    for (int i = 0; i < numberOfPages; i++)
                    {
                        //Reset the elements to visible on i > 0.
                        if (i > 0)
                        {
                            for (int k = 0; k < hiding_List.Count; k++)
                            {
                                allNodes[hiding_List[k]].Visibility = Visibility.Visible;
                            }
                        }

                        for (int j = allNodes.Count - 1; j >= 0; j--)
                        {
                            if (elementToPrint.DesiredSize.Height < SelectedPaperHeight && i < numberOfPages - 1)
                            {
                                //Discontinue editing, we have a page now.
                                break;
                            }

                            if (!hiding_List.Contains(j))
                            {
                                //Note: can't use ObjectNodeType to see if node is visible after changing visibility. It will 
                                // always return visible.
                                // Also only examine nodes we don't care about (an ancestor).
                                if (allNodes[j].Visibility == Visibility.Visible
                                    && NotAnAncestorOfList(keeping_List, allNodes[j], allNodes))
                                {
                                    allNodes[j].Visibility = Visibility.Collapsed;
                                    hiding_List.Add(j);

                                    elementToPrint.UpdateLayout();
                                }
                            }
                            else
                            {
                                keeping_List.Add(j);
                            }
                        } //for each node in nodes.

                    } //for each page

                } //if page is longer than paper.
            }
        }

        /// <summary>
        /// True when targetItem is an ancestor of none of the listed nodes. A null or empty list
        /// gives true.
        /// </summary>
        private bool NotAnAncestorOfList(List<int> keepingList, FrameworkElement targetItem, List<FrameworkElement> frameworkElements)
        {
            var NoneFound = true;
            if (keepingList != null && keepingList.Count > 0)
            {
                for (int kl = 0; kl < keepingList.Count; kl++)
                {
                    if (targetItem.IsAncestorOf(frameworkElements[keepingList[kl]]))
                    {
                        //Exit since we found one.
                        NoneFound = false;
                        break;
                    }
                }
            }
            return NoneFound;
        }


        #endregion

        #region Support for printing / PDFs

        /// <summary>
        /// Walks depth-first with each parent before its children. It descends through every Visual
        /// but records only FrameworkElements, so template parts such as scroll bars are included.
        /// </summary>
        private void GetElements(ref List<FrameworkElement> frameworkElements, Visual myVisual)
        {
            for (int i = 0; i < VisualTreeHelper.GetChildrenCount(myVisual); i++)
            {
                if (VisualTreeHelper.GetChild(myVisual, i) is Visual visualChild)
                {
                    if (visualChild is FrameworkElement frameworkElement)
                        frameworkElements.Add(frameworkElement);

                    GetElements(ref frameworkElements, visualChild);
                }
            }
        }


        /// <summary>
        /// One pass over the nodes. Scroll viewers grow to their content, buttons are hidden, and
        /// nodes tagged KeepTogether are recorded by index.
        /// </summary>
        private FrameworkElement EditScrollViewers(FrameworkElement frameworkElement, List<FrameworkElement> allNodes)
        {
            // Print the full-size verison of the user control (not sized to fit screen).
            // Remove any scrollviewers.
            // Extract the content from the scroll viewer.
            for (int i = 0; i < allNodes.Count; i++)
            {
                if (allNodes[i] is ScrollViewer scrollViewer)
                {
                    //Check if the scrollbars need to be hidden (not showing above or below UserForm).
                    if (scrollViewer.Content is FrameworkElement content)
                    {
                        // Clearing the fixed size and capping at the content height lets the
                        // viewer grow to its content instead of clipping at its on-screen size.
                        if (scrollViewer.DesiredSize.Height != content.DesiredSize.Height)
                        {
                            scrollViewer.Height = double.NaN;
                            scrollViewer.Width = double.NaN;
                            scrollViewer.MaxHeight = content.DesiredSize.Height;
                        }
                    }

                    //Remove the scrollbars from viewing.
                    scrollViewer.VerticalScrollBarVisibility = ScrollBarVisibility.Disabled;
                    scrollViewer.HorizontalScrollBarVisibility = ScrollBarVisibility.Disabled;
                }
                else if (allNodes[i] is Button button)
                {
                    // Hidden keeps the button's space, so the other nodes do not shift.
                    button.Visibility = Visibility.Hidden;
                }
                else if (allNodes[i].Tag is string TagValue
                  && string.IsNullOrEmpty(TagValue) == false
                  && TagValue.Contains("KeepTogether")
                  && _IndexOf_KeepTogether.Contains(i) == false)
                {
                    // The list belongs to the instance and is never cleared, so the Contains check
                    // prevents duplicate indexes when the tree is edited again.
                    _IndexOf_KeepTogether.Add(i);
                }
            }

            // Set the margin of the element.
            frameworkElement.Margin = new Thickness(MarginForPrint);

            return frameworkElement;
        }

        /// <summary>
        /// Returns the target path with defaultExt, or null if the dialog is cancelled. A name
        /// chosen in the dialog is kept for later calls.
        /// </summary>
        public static string GetFileFullName(string defaultExt, string filter)
        {
            if (string.IsNullOrWhiteSpace(_OutputNameNoExtension))
            {
                var saveFileDialog = new Microsoft.Win32.SaveFileDialog
                {
                    DefaultExt = defaultExt,
                    Filter = filter
                };

                if (saveFileDialog.ShowDialog() == true)
                {
                    _OutputNameNoExtension = saveFileDialog.FileName;
                }
                else
                {
                    return null;
                }
            }

            // Any extension is swapped out, so "report.txt" becomes "report.pdf" and "report"
            // becomes "report.pdf".
            return Path.ChangeExtension(_OutputNameNoExtension, defaultExt);
        }

        /// <summary>
        /// The element becomes the page's child. An element can have only one parent, so each
        /// element can go on only one page.
        /// </summary>
        public FixedPage GetFixedPage(FrameworkElement element)
        {
            var pageSize = new Size(SelectedPaperWidth, SelectedPaperHeight);

            // This method is used to convert the FrameworkElement to FixedPage and adds the printer margin
            var fixedPage = new FixedPage
            {
                Background = Brushes.Transparent,
                Width = pageSize.Width,
                Height = pageSize.Height,
                Margin = new Thickness(MarginForPrint),
                Children = { element }
            };

            //Set the layout of the fixed page
            fixedPage.Measure(pageSize);
            // Measure and arrange at paper size so the page lays out at its final dimensions.
            fixedPage.Arrange(new Rect(new Point(0, 0), pageSize));

            // Refresh
            fixedPage.UpdateLayout();

            return fixedPage;
        }

        public FixedDocument GetFixedDocument(FixedPage[] fixedPages)
        {
            var pageSize = new Size(SelectedPaperWidth, SelectedPaperHeight);

            // This method is used to convert the FixedPage to FixedDocument
            var fixedDocument = new FixedDocument();
            // In DIU, the same units as the paper fields.
            fixedDocument.DocumentPaginator.PageSize = pageSize;

            foreach (FixedPage fixedPage in fixedPages)
            {
                //Create first page of document
                PageContent pageContent = new PageContent();
                ((IAddChild)pageContent).AddChild(fixedPage);

                // Add the the page to the document
                fixedDocument.Pages.Add(pageContent);
            }

            return fixedDocument;
        }

        /// <summary>
        /// Detaches child from its visual parent and returns that parent, or null if there is none.
        /// A parent of any other type keeps the child.
        /// </summary>
        public DependencyObject RemoveOriginalParent(FrameworkElement child)
        {
            //Take the child element from the existing parent before transfer to the fixed page
            // Get Parent of UIElement
            var parent = VisualTreeHelper.GetParent(child);

            if (parent is Panel panel)
            {
                //Remove child from parent
                panel.Children.Remove(child);
            }
            else if (parent is ContentControl contentControl)
            {
                //Remove child from parent
                contentControl.Content = null;
            }
            else if (parent is ItemsControl itemsControl)
            {
                itemsControl.Items.Remove(child);
            }
            else if (parent is ContentPresenter contentPresenter)
            {
                if (contentPresenter.Content == child)
                    contentPresenter.Content = null;
            }

            return parent;
        }

        /// <summary>
        /// Prints the visual via Microsoft Print dialog.
        /// Just pass the control in that you want printed.
        /// </summary>
        /// <param name="visual"></param>
        public static void MicrosoftPrintToPaperOrPDF(Visual visual)
        {
            var printDialog = new System.Windows.Controls.PrintDialog();

            if (printDialog.ShowDialog() == true)
            {
                // PrintVisual sends the visual as a single page without splitting it.
                printDialog.PrintVisual(visual, "Document to print");
            }
        }

        public static void MicrosoftPrintToPaperOrPDF(FixedDocument fixedDocument)
        {
            var printDialog = new System.Windows.Controls.PrintDialog();

            if (printDialog.ShowDialog() == true)
            {
                printDialog.PrintDocument(fixedDocument.DocumentPaginator, "Document to print");
            }
        }

        public static void ExportVisualAsPdf(Visual visual)
        {
            string fullName = GetFileFullName(".pdf", "PDF Documents (.pdf)|*.pdf");
            if (fullName == null)
                return;

            // The Xps Document Writer doesn't release the file handle even though we explicitly close it, at least not immediately.
            // To work around this we're creating an in-memory stream for it to close instead.

            using (var stream = new MemoryStream())
            {
                var inputPackage = Package.Open(stream, FileMode.Create);
                var xpsDocument = new XpsDocument(inputPackage);
                XpsDocument.CreateXpsDocumentWriter(xpsDocument).Write(visual);
                // The document is closed before the package so its content is flushed into the
                // stream before conversion reads it.
                xpsDocument.Close();
                inputPackage.Close();

                PdfSharp.Xps.XpsConverter.Convert(PdfSharp.Xps.XpsModel.XpsDocument.Open(stream), fullName, 0);
            }
        }

        public static void ExportFixedDocumentAsPdf(FixedDocument fixedDocument)
        {
            string fullName = GetFileFullName(".pdf", "PDF Documents (.pdf)|*.pdf");
            if (fullName == null)
                return;

            // The Xps Document Writer doesn't release the file handle even though we explicitly close it, at least not immediately.
            // To work around this we're creating an in-memory stream for it to close instead.
            using (var stream = new MemoryStream())
            {
                var inputPackage = Package.Open(stream, FileMode.Create);
                var xpsDocument = new XpsDocument(inputPackage);
                XpsDocument.CreateXpsDocumentWriter(xpsDocument).Write(fixedDocument);
                // The document is closed before the package so its content is flushed into the
                // stream before conversion reads it.
                xpsDocument.Close();
                inputPackage.Close();

                PdfSharp.Xps.XpsConverter.Convert(PdfSharp.Xps.XpsModel.XpsDocument.Open(stream), fullName, 0);
            }
        }

        public static void ExportVisualAsXps(Visual visual)
        {
            string fullName = GetFileFullName(".xps", "XPS Documents (.xps)|*.xps");
            if (fullName == null)
                return;

            // Writes straight to the file, without the in-memory step the PDF exports use.
            var file = new XpsDocument(fullName, FileAccess.Write);
            var xw = XpsDocument.CreateXpsDocumentWriter(file);
            xw.Write(visual);
            file.Close();
        }

        public static void ExportFixedDocumentAsXps(FixedDocument fixedDocument)
        {
            string fullName = GetFileFullName(".xps", "XPS Documents (.xps)|*.xps");
            if (fullName == null)
                return;

            var file = new XpsDocument(fullName, FileAccess.Write);
            var xw = XpsDocument.CreateXpsDocumentWriter(file);
            xw.Write(fixedDocument);
            file.Close();
        }


        #endregion

        #region Not used, pagination methods
        private void PaginateByKeepTogether(List<int> indexOfKeepTogether, FrameworkElement elementToPrint, List<FrameworkElement> allNodes)
        {
            if (elementToPrint != null && indexOfKeepTogether.Count > 0)
            {
                elementToPrint.UpdateLayout();

                var alreadyExamined = new List<int>();
                var sectionIncluded = new List<int>();
                var below_List = new List<int>();

                //The keep-together indexes are first on the backs; collections within collections should come later
                // and therefore have higher indexes.
                List<FrameworkElement> keepTogetherItems = new List<FrameworkElement>();
                for (int KT = 0; KT < indexOfKeepTogether.Count; KT++)
                {
                    var firstItemOfKT = allNodes[indexOfKeepTogether[KT]];
                    keepTogetherItems.Add(firstItemOfKT);

                    for (int i = 0; i < allNodes.Count; i++)
                    {
                        //This keep-together item is a descendent or ancestor of item i, skip it (always keep).
                        // Alternatively, exit if we have seen this node before.
                        if (firstItemOfKT.IsDescendantOf(allNodes[i])
                            || firstItemOfKT.IsAncestorOf(allNodes[i])
                            || firstItemOfKT.Equals(allNodes[i])
                            || allNodes[i].Visibility != Visibility.Visible)
                        {
                            continue;
                        }

                        var itemSize = allNodes[i].DesiredSize;
                        if (itemSize.Height <= 0)
                            continue;

                        allNodes[i].Visibility = Visibility.Collapsed;
                        alreadyExamined.Add(i);

                        //found an item that's above the keep-together section.
                        if (KT == 0 && i < indexOfKeepTogether[KT])
                        {
                            sectionIncluded.Add(i);
                        }

                        //found an item that's below the keep-together section
                        if (KT == indexOfKeepTogether.Count - 1 && i > indexOfKeepTogether[KT])
                        {
                            below_List.Add(i);
                        }
                    }

                    //The item above keep-together will be removed from the display causing extra space.
                    // This puts them back, hides the selected item, then runs the keep-together pagination.
                    // Then periminates them.
                    if (KT == 0 && sectionIncluded.Count > 0)
                    {
                        foreach (var showIndex in sectionIncluded)
                        {
                            allNodes[showIndex].Visibility = Visibility.Visible;
                        }

                        firstItemOfKT.Visibility = Visibility.Collapsed;

                        elementToPrint.UpdateLayout();

                        if (elementToPrint.ActualHeight > 10)
                        {
                            PaginateBySize(elementToPrint, allNodes);
                        }

                        foreach (var hideIndex in sectionIncluded)
                        {
                            allNodes[hideIndex].Visibility = Visibility.Collapsed;
                        }

                        firstItemOfKT.Visibility = Visibility.Visible;
                    }

                    //paginate individual keep toghters
                    elementToPrint.UpdateLayout();
                    PaginateBySize(elementToPrint, allNodes);

                    //remove the remaining displayed items
                    for (int i = 0; i < alreadyExamined.Count; i++)
                    {
                        allNodes[alreadyExamined[i]].Visibility = Visibility.Visible;
                    }

                    alreadyExamined.Clear();
                }//for each keeptogether first node in tree.

                //The below list will have extra space; remove displayed items, add the keep-together back in. Then pagiante
                // and perniminate.
                if (below_List.Count > 0)
                {
                    foreach (var showIndex in sectionIncluded)
                    {
                        allNodes[showIndex].Visibility = Visibility.Collapsed;
                    }

                    foreach (var hideKTItem in keepTogetherItems)
                    {
                        hideKTItem.Visibility = Visibility.Collapsed;
                    }

                    foreach (var hideIndex in below_List)
                    {
                        allNodes[hideIndex].Visibility = Visibility.Visible;
                    }

                    elementToPrint.UpdateLayout();

                    if (elementToPrint.ActualHeight > 10)
                    {
                        PaginateBySize(elementToPrint, allNodes);
                    }
                }
            }
        }

        private void PaginateByPageBreak(FrameworkElement elementToPrint, List<FrameworkElement> allNodes)
        {
            List<int> indexOfKeepTogether = new List<int>();
            if (elementToPrint != null && indexOfKeepTogether.Count > 0)
            {
                var alreadyExamined = new List<int>();
                var above_List = new List<int>();
                var below_List = new List<int>();
                List<int> freeKeepsTogether = null;

                // Sort-out which elements go on their  own page.
                for (int sep = 0; sep <= indexOfKeepTogether.Count; sep++)
                {
                    int sepIndex;
                    if (sep < indexOfKeepTogether.Count)
                    {
                        sepIndex = indexOfKeepTogether[sep];
                    }
                    else
                    {
                        sepIndex = int.MaxValue;
                    }

                    for (int i = 0; i < allNodes.Count; i++)
                    {
                        if (i > sepIndex)
                        {
                            if (allNodes[i].Visibility == Visibility.Visible)
                            {
                                // If the size is <= 0, stop hiding.  Subsequently this may cause orphaned elmenets,
                                // but that shouldn't be a problem.
                                var size = allNodes[i].DesiredSize;

                                if (size.Height <= 0)
                                {
                                    continue;
                                }

                                allNodes[i].Visibility = Visibility.Collapsed;
                                below_List.Add(i);
                            }
                        }
                        else if (i == sepIndex)
                        {
                            //Have to hide it. :(
                            allNodes[i].Visibility = Visibility.Collapsed;
                        }
                        else //item i is above the split line.
                        {
                            if (!alreadyExamined.Contains(i))
                            {
                                above_List.Add(i);
                            }
                        }
                    }

                    //At this point we have a selection of items to pick through to find things not adjacent to any
                    // above keep-together items.
                    foreach (var checkIndex in alreadyExamined)
                    {
                        var item = allNodes[checkIndex];
                        //Again, bail if the control is hidden.
                        if (item.Visibility != Visibility.Visible)
                        {
                            continue;
                        }

                        if (NotAnAncestorOfList(above_List, item, allNodes))
                        {
                            allNodes[checkIndex].Visibility = Visibility.Collapsed;
                        }
                    }

                    //look for keeptogether items that are above-of split-line and below-of previous split-line.
                    if (_IndexOf_KeepTogether.Count > 0)
                    {
                        freeKeepsTogether = new List<int>();
                        //for each above item, determine if there are any keep togethers.
                        var upper = above_List[0];
                        var lower = above_List[above_List.Count - 1];
                        foreach (var itemIndex in _IndexOf_KeepTogether)
                        {
                            if (itemIndex >= upper && itemIndex <= lower)
                            {
                                freeKeepsTogether.Add(itemIndex);
                            }
                        }
                    }

                    //Do normal pagination.
                    if (freeKeepsTogether != null && freeKeepsTogether.Count > 0)
                    {
                        PaginateByKeepTogether(freeKeepsTogether, elementToPrint, allNodes);
                        freeKeepsTogether?.Clear();
                    }
                    else
                    {
                        PaginateBySize(elementToPrint, allNodes);
                    }

                    //now, re-display those hidden visible items.
                    alreadyExamined.AddRange(above_List);
                    above_List.Clear();

                    foreach (var checkIndex in below_List)
                    {
                        allNodes[checkIndex].Visibility = Visibility.Visible;
                    }

                    below_List.Clear();

                } //for each element in the list of items a page-break has been placed after
            } //if there are elements.
        }

        private void PaginateBySize(FrameworkElement elementToPrint, List<FrameworkElement> allNodes)
        {
            if (elementToPrint != null)
            {
                elementToPrint.UpdateLayout();

                if (elementToPrint.DesiredSize.Height > SelectedPaperHeight)
                {
                    var hiding_List = new List<int>();
                    var keeping_List = new List<int>();

                    throw new ArgumentException(
                        $"Timed out paginating the document.",
                        "elementToPrint");

                }//if the element needs pagination.
            }//if there is an element to size.
        }

        #endregion

    } //class
} //namespace
