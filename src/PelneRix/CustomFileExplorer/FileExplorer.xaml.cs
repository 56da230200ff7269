/*
 * Runs a two-pane file manager. The left pane lists the top-level files of the folders passed in
 * as tabs, and the right pane lists an external folder, which is either a USB drive or a folder
 * the user picks. A preview area shows one selected local file as an image, a paged CSV grid, a
 * PDF or plain text. Selection handlers decide which action buttons appear, and the preview state
 * sets the layout and whether CSV paging buttons show. Copy and delete work runs on thread-pool
 * tasks and the affected list is refreshed afterwards, while USB change notices are marshalled to
 * the UI thread through the Dispatcher. Fields such as LocalFile, CurrentTab,
 * ExternalSelectedDirectory, grid and RowToStartWith carry state between handlers.
 */
using PelneRix.ManagerOfUSB;
using PelneRix.Properties;
using PelneRix.WebServer;
using Syncfusion.Windows.PdfViewer;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Documents;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Shapes;

namespace PelneRix.CustomFileExplorer
{
    /// <summary>
    /// Interaction logic for FileExplorer.xaml
    /// </summary>
    public partial class FileExplorer : UserControl
    {

        
        /// <summary>
        /// Non-modal notice shown while files are copied to or from a removable drive; it is closed
        /// and replaced around overwrite prompts and closed again whenever either list is reloaded.
        /// </summary>
        YesAnNoDialogue displayMessageDlg;
        readonly Window ParentWindow;
        /// <summary>
        /// First selected item of the local list, set by LocalListView_SelectionChanged; the expand
        /// and rename handlers act on it.
        /// </summary>
        FileInfo LocalFile;
        /// <summary>
        /// CSV file currently shown in the full-screen grid; the paging handlers do nothing while
        /// it is null.
        /// </summary>
        LocalTextFileInfo _LocalTextFileInfo;
        /// <summary>
        /// True forces SetUIofCsvGrid to build a fresh grid; it is cleared after every grid update,
        /// so later paging only rewrites existing label text.
        /// </summary>
        bool NewFile = true;
        /// <summary>
        /// Stream handed to the PDF viewer; it is kept here so CleanUpResources can close it when
        /// the preview is cleared.
        /// </summary>
        FileStream PdfFile;
        /// <summary>
        /// Local folder currently listed; it only changes when SetSourceOfList gets a folder that
        /// exists, and copies from the external pane go into it.
        /// </summary>
        DirectoryInfo CurrentTab;
        /// <summary>
        /// External folder used as the copy destination; it is set by a USB arrival or by the
        /// folder picker, and the picker clears it on cancel.
        /// </summary>
        DirectoryInfo ExternalSelectedDirectory;
        /// <summary>
        /// Tracks the layout mode; ShowRowChangingButtons reads it, so handlers set it before
        /// calling SetPreviewState.
        /// </summary>
        PreviewState CurrentState;
        /// <summary>
        /// Text file under the system temp folder that remembers the last folder chosen with the
        /// picker, so GetInitialDirectory can reopen there.
        /// </summary>
        readonly string _TempFileDirectorPath = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "ExplorerTemp", "TempPath1479.txt");
        /// <summary>
        /// Zero-based file line index of the first CSV data row on the current page.
        /// </summary>
        int RowToStartWith;
        /// <summary>
        /// Page size for the CSV grid: each page reads at most this many lines and each paging
        /// click moves by this amount.
        /// </summary>
        const int RowsToShow = 23;
        /// <summary>
        /// CSV grid built on the first page of a file and reused for later pages.
        /// </summary>
        Grid grid;
        /// <summary>
        /// Optional logger; it is only called through ?.Invoke, so it may be null.
        /// </summary>
        readonly Action<string> FunctionForLogging;
        /// <summary>
        /// Host callback run by the close/home button after the preview is cleaned up.
        /// </summary>
        readonly Action ClosingButtonClicked;
        /// <summary>
        /// Layout modes of the preview area, applied by SetPreviewState.
        /// </summary>
        private enum PreviewState : byte
        {
            Hidden,
            Medium,
            FullScreen
        }

        public FileExplorer(Window ownerWindow, bool embedded, USB_Manager usbManager, Action<string> functionForLogging,
            List<FolderInformation> folderInformation, Action closingButtonClicked)
        {
            // With no owner given, dialogs are parented to the application's main window.
            ParentWindow = ownerWindow ?? Application.Current.MainWindow;
            ClosingButtonClicked = closingButtonClicked;
            FunctionForLogging = functionForLogging;
            // Must run before any named control (buttons, lists, panels) is touched below, because
            // InitializeComponent creates them.
            InitializeComponent();

            // Embedded mode hides the folder-search button and keeps the web-transfer info button;
            // otherwise the web-transfer info button is hidden.
            if (embedded)//if the machine needs to hid what is appropriate
            {
                SearchForFoldersButton.Visibility = Visibility.Collapsed;
            }
            else
            {
                WebTrInfoButton.Visibility = Visibility.Collapsed;
            }

            // Called before tabs are built so the preview starts hidden; no file is selected yet,
            // so Expand and Rename stay collapsed.
            SetPreviewState(PreviewState.Hidden);
            SetUpTabs(folderInformation);

            if (usbManager == null)
            {
                // A caller that passes no USB manager still gets drive tracking from a manager
                // created here.
                usbManager = new USB_Manager();
            }

            if (usbManager != null)
            {
                // A null ThumbDrivePath means no drive is present; UpdateExternalDrive then shows
                // the "please insert" text and clears the list.
                DirectoryInfo usbInfo = usbManager.ThumbDrivePath == null ? null : new DirectoryInfo(usbManager.ThumbDrivePath);
                UpdateExternalDrive(usbInfo);
                // Later insertions and removals come through this event and are marshalled to the
                // UI thread before the pane updates.
                usbManager.DeviceChanged += UpdateExDriveFromWorkerThread;
            }

            if (folderInformation != null && folderInformation.Count > 0)
            {
                // Free space is taken from the drive that holds the first tab's folder.
                DriveInfo InfoSdDrive = new DriveInfo(folderInformation[0].DirectoryInformation.Root.FullName);
                // Integer division by 1,000,000 gives whole decimal megabytes, e.g. 2,500,000,000
                // free bytes gives 2500, which the {1:N1} format prints with a trailing .0.
                long FreeBytesSd = InfoSdDrive.AvailableFreeSpace / 1000000L;

                string avail = Properties.Resources.CustomFileExplorer_DeviceStorage_Label;
                MainDriveLabel.Content = string.Format("{0} ({1:N1}MB available)", avail, FreeBytesSd);
            }
        }

        private void MessageToUsers(string message)
        {
            // Invoke runs the message box on the UI thread, so worker tasks such as the delete
            // loop can call this; the caller blocks until the box is dismissed.
            Application.Current.Dispatcher.Invoke((Action)(() =>
            {
                System.Windows.MessageBox.Show(message);
            }));
        }

        #region PageChangingfunctions

        /// <summary>
        /// Loops thought the selected items and check to see if we have enough to show/hide the correct buttons.
        /// </summary>
        /// <returns>(At least One File Has Been Selected, At least Two Files Have Been Selected)</returns>
        (bool, bool) IsLocalFileSelected()
        {
            // Only FileInfo items whose file still exists on disk are counted, so a file deleted
            // outside the app does not count as selected.
            int howMany = 0;
            for (int i = 0; i < LocalListView.SelectedItems.Count; i++)
            {
                if (LocalListView.SelectedItems[i] is FileInfo fileInfo && fileInfo?.Exists == true)
                {
                    howMany++;
                }
            }

            // The pair (at least one, at least two) lets callers test for exactly one file as
            // first && !second, e.g. one selected gives (true, false).
            return (howMany >= 1, howMany >= 2);
        }

        /// <summary>
        /// Returns true if either folder sits on a drive that reports DriveType.Removable; the
        /// drive is found from each folder's root path, and the second root is only checked when
        /// the first is not removable.
        /// </summary>
        public bool IsRemovableDrive(DirectoryInfo directoryInfo1, DirectoryInfo directoryInfo2)
        {
            DriveInfo driveInfo1 = new DriveInfo(directoryInfo1.Root.FullName);
            if (driveInfo1.DriveType == DriveType.Removable)
            {
                return true;
            }

            DriveInfo driveInfo2 = new DriveInfo(directoryInfo2.Root.FullName);
            if (driveInfo2.DriveType == DriveType.Removable)
            {
                return true;
            }

            return false;
        }
        #endregion

        #region Display On Screen Functions

        private void SetUpTabs(List<FolderInformation> folderInformation)
        {
            if (folderInformation != null && folderInformation.Count > 0)
            {
                // FindResource throws if no "TabLooking" style is reachable from this control.
                Style foundStyle = (Style)FindResource("TabLooking");

                object toDefault = null;
                for (int i = 0; i < folderInformation.Count; i++)
                {
                    TextBlock txtbox = new TextBlock { TextWrapping = TextWrapping.Wrap, Text = folderInformation[i].TranslatedName };

                    // The tab's folder is stored in DataContext, and FolderTabButton_Click reads
                    // it back from there.
                    Button createdButton = new Button { Style = foundStyle, Content = txtbox, DataContext = folderInformation[i].DirectoryInformation };
                    createdButton.Click += FolderTabButton_Click;

                    TabsButtonsPanel.Children.Add(createdButton);

                    if (i == 0)
                    {
                        toDefault = createdButton;
                    }
                }
                // Simulates a click on the first tab (with null event args) so the first folder is
                // listed and highlighted at start-up.
                FolderTabButton_Click(toDefault, null);
            }
        }

        private void SetPdfViewer(string fullPath)
        {
            try
            {

                if (File.Exists(fullPath))
                {
                    // FileShare.ReadWrite lets other processes keep writing the file while it is
                    // previewed; the stream stays open until CleanUpResources closes it.
                    PdfFile = new System.IO.FileStream(fullPath, FileMode.Open, FileAccess.Read, FileShare.ReadWrite);
                    if (PdfFile != null)
                    {
                        PdfViewerControl pdfViewerControl = new PdfViewerControl
                        {
                            ItemSource = PdfFile,
                        };
                        PrieviewWindow.Children.Add(pdfViewerControl);
                    }
                }
            }
            catch (Exception exception)
            {
                // Any failure opening the file or building the viewer is shown to the user instead
                // of being thrown.
                MessageToUsers($"Issue opening PDF{Environment.NewLine}{exception}");
            }
        }

        private void SetTextViewer(FileInfo fileInfo)
        {
            if (fileInfo != null && fileInfo.Exists)
            {
                // The whole file is read into memory on the UI thread before the read-only text
                // box is built.
                string contents = File.ReadAllText(fileInfo.FullName);

                TextBox txtbox = new TextBox
                {
                    IsReadOnly = true,
                    TextWrapping = TextWrapping.Wrap,
                    TextAlignment = TextAlignment.Left,
                    Text = contents,
                };

                // Horizontal scrolling is disabled so the wrapped text fits the preview width, and
                // it scrolls vertically.
                ScrollViewer scrollViewer = new ScrollViewer()
                {
                    Content = txtbox,
                    Margin = new Thickness(2),
                    HorizontalScrollBarVisibility = ScrollBarVisibility.Disabled,
                    VerticalScrollBarVisibility = ScrollBarVisibility.Auto
                };

                PrieviewWindow.Children.Add(scrollViewer);
            }
        }

        /// <summary>
        /// Reads lines from the start of the file, keeps those from startLine onward, and stops
        /// after startLine + rowToGet lines or at end of file; e.g. startLine 24 and rowToGet 23
        /// read indexes 0–46 and keep 24–46, so at most rowToGet rows are returned.
        /// </summary>
        private string[] GetLimitedAmountOfFile(LocalTextFileInfo localTextFile, int startLine, int rowToGet, char sep)
        {
            string ErrorMessage = null;
            List<string> fileBeingCreated = new List<string>();
            int holdingForLoop = startLine + rowToGet;
            // With exactly one header line, each prefix becomes the 1-based line number in the
            // file, e.g. index 1 is shown as 2; otherwise the prefix is the zero-based index.
            int adder = localTextFile.HeaderCount == 1 ? 1 : 0;
            try
            {
                using (StreamReader sr = new StreamReader(localTextFile.FileInformation.FullName))
                {
                    for (int i = 0; i < holdingForLoop; i++)
                    {
                        if (sr.EndOfStream)
                        {
                            break;
                        }

                        string theLine = sr.ReadLine() + Environment.NewLine;
                        if (i >= startLine)
                        {
                            // The line number is prefixed with the separator so that it splits
                            // into column 0, under the line-number header inserted in
                            // SetUIofCsvGrid.
                            fileBeingCreated.Add($"{i + adder}{sep}{theLine}");
                        }
                    }
                }
            }
            catch (Exception IssueRead)
            {
                // A read error is logged below and the rows read before it are still returned.
                ErrorMessage = IssueRead.Message ?? "";
            }

            if (ErrorMessage != null)
            {
                FunctionForLogging?.Invoke("Issue reading file: " + localTextFile.FileInformation.Name
                    + Environment.NewLine + ErrorMessage);
            }

            return fileBeingCreated.ToArray();
        }

        /// <summary>
        /// The file slice is read on a thread pool task while the header row is built on the UI
        /// thread; after the await the rows are added or refreshed on the UI thread. As an async
        /// void method, callers do not wait for it to finish.
        /// </summary>
        private async void SetUIofCsvGrid(LocalTextFileInfo localTextFile, int startLine)
        {
            if (localTextFile != null && localTextFile.Header != null)
            {
                string[] data = null;
                Task getLimitedFile = Task.Run(() =>
                {
                    data = GetLimitedAmountOfFile(localTextFile, startLine, RowsToShow, localTextFile.SepIs);
                });

                if (NewFile)
                {
                    grid = new Grid() { ShowGridLines = true };//Setting up the grid with the row and column headers.
                    grid.RowDefinitions.Add(new RowDefinition() { Height = new GridLength(26.0, GridUnitType.Pixel) });
                    // The header text is split with the same separator as the data rows, and the
                    // line-number header is inserted at index 0 so columns line up with the
                    // prefixed data.
                    List<string> csvHeaders = new List<string>(localTextFile.Header.Split(localTextFile.SepIs));

                    csvHeaders.Insert(0, Properties.Resources.SpreedSheetHeadersLineNumber);
                    for (int i = 0; i < csvHeaders.Count; ++i)
                    {
                        grid.ColumnDefinitions.Add(new ColumnDefinition() { Width = GridLength.Auto });
                        string headerWord = csvHeaders[i];
                        // Empty header names get a column but no label.
                        if (!string.IsNullOrEmpty(headerWord))
                        {
                            Label txtBlock = new Label { Content = headerWord, FontWeight = FontWeights.Bold };
                            Grid.SetRow(txtBlock, grid.RowDefinitions.Count - 1);
                            Grid.SetColumn(txtBlock, i);
                            grid.Children.Add(txtBlock);
                        }
                    }
                }

                await getLimitedFile;

                if (data != null)
                {
                    if (NewFile)
                    {
                        for (int i = 0; i < data.Length; i++)//Setting up the grid with the row and columns.
                        {
                            grid.RowDefinitions.Add(new RowDefinition() { Height = new GridLength(26.0, GridUnitType.Pixel) });
                            string[] splitData = data[i].Split(localTextFile.SepIs);

                            for (int i1 = 0; i1 < splitData.Length; i1++)
                            {
                                string csvWord = splitData[i1];
                                if (!string.IsNullOrEmpty(csvWord))
                                {
                                    // The name encodes column and row as Ct{col}tRt{row}; the
                                    // refresh branch parses it back, e.g. "Ct2tRt5" is column 2,
                                    // row 5 of the page.
                                    Label txtBlock = new Label { Content = csvWord, Name = $"Ct{i1}tRt{i}" };
                                    Grid.SetRow(txtBlock, grid.RowDefinitions.Count - 1);
                                    Grid.SetColumn(txtBlock, i1);
                                    grid.Children.Add(txtBlock);
                                }
                            }
                        }
                        ScrollViewer scrollViewer = new ScrollViewer
                        {
                            Margin = new Thickness(2),
                            HorizontalScrollBarVisibility = ScrollBarVisibility.Auto,
                            VerticalScrollBarVisibility = ScrollBarVisibility.Auto,
                            Content = grid
                        };
                        PrieviewWindow.Children.Add(scrollViewer);
                    }
                    else// If it's on the same file we can refresh the text with out re-creating the grid.
                    {
                        // The refresh path keeps the grid's existing rows and labels: only labels
                        // created on the first page are rewritten, and no labels or rows are added
                        // for the new page.
                        for (int i = 1; i < grid.Children.Count; i++)
                        {
                            UIElement kid = grid.Children[i];
                            // Header labels have no name, so only data cells, which are named with
                            // "Ct", pass this filter.
                            if (kid is Label label && label.Name.Contains("Ct"))
                            {
                                // Splitting "Ct2tRt5" on 't' gives ["C","2","R","5"], so index 1
                                // is the column and index 3 is the row.
                                string[] splitName = label.Name.Split('t');
                                int col = int.Parse(splitName[1]);
                                int row = int.Parse(splitName[3]);
                                string theData = string.Empty;
                                // Cells past the end of a short page, such as the last page of a
                                // file, are blanked rather than keeping old text.
                                if (data.Length > row)
                                {
                                    string[] splitData = data[row].Split(localTextFile.SepIs);
                                    if (splitData.Length > col)
                                    {
                                        theData = splitData[col];
                                    }
                                }
                                label.Content = theData;
                            }
                        }
                    }
                }
                NewFile = false;
            }
        }

        private void CleanUpResources()
        {
            // Clears whatever preview is shown and closes the PDF stream, if one was opened, so
            // the file is released before another preview or a delete.
            PrieviewWindow.Children.Clear();
            PdfFile?.Close();
        }

        private void SetSourceOfImage(string FullPath)
        {
            BitmapImage bitmap = new BitmapImage();
            bitmap.BeginInit();
            // new Uri needs an absolute path; FullPath comes from FileInfo.FullName here.
            bitmap.UriSource = new Uri(FullPath);
            // OnLoad decodes the whole image at EndInit, so the file is not held open afterwards;
            // IgnoreImageCache makes a file changed at the same path load fresh.
            bitmap.CacheOption = BitmapCacheOption.OnLoad;
            bitmap.CreateOptions = BitmapCreateOptions.IgnoreImageCache;
            bitmap.EndInit();

            Image image1 = new Image { Source = bitmap, Margin = new Thickness() };
            PrieviewWindow.Children.Add(image1);
        }

        private void SetSourceOfList(DirectoryInfo directoryInfo)
        {
            // A copy notice may still be open from MoveFilesAsync; reloading the list is the point
            // where it gets closed.
            if (displayMessageDlg != null)//Hide the message just in case it hasn't been cloed.
            {
                displayMessageDlg.Close();
            }

            // The list is emptied first, so a folder that no longer exists leaves it empty while
            // CurrentTab keeps its previous value.
            LocalListView.ItemsSource = null;
            if (directoryInfo != null && directoryInfo.Exists)
            {
                LocalListView.ItemsSource = GetFiles(directoryInfo);
                CurrentTab = directoryInfo;
            }
        }

        /// <summary>
        /// Sets the list view to the current directory that the external SD has
        /// If it's not null and it exist. It will set itmes source to null so it will clean up
        /// all the information that has been set.
        /// </summary>
        /// <param name="directoryInfo"></param>
        private void SetSourceOfExternalList(DirectoryInfo directoryInfo)
        {
            if (displayMessageDlg != null)//Hide the message just in case it hasn't been cloed.
            {
                displayMessageDlg.Close();
            }

            ExternalListView.ItemsSource = null;
            if (directoryInfo != null && directoryInfo.Exists)
            {
                ExternalListView.ItemsSource = GetFiles(directoryInfo);
            }
        }

        private List<FileInfo> GetFiles(DirectoryInfo directoryInfo)
        {
            List<FileInfo> fileInfos = new List<FileInfo>();
            if (directoryInfo != null && directoryInfo.Exists)
            {
                // Only files directly in the folder are listed; subfolders and their contents are
                // not included.
                var files = Directory.GetFiles(directoryInfo.FullName);
                foreach (var file in files)
                {
                    fileInfos.Add(new FileInfo(file));
                }
            }
            return fileInfos;
        }

        private void SetPreviewState(PreviewState previewState)
        {
            (bool atLeastOne, bool atLeastTwo) = IsLocalFileSelected();

            switch (previewState)
            {
                // Hidden: the preview row gets zero height and the file list fills the pane.
                case PreviewState.Hidden:
                    {
                        RightGrid.Width = new GridLength(.6, GridUnitType.Star);
                        PreviewRow.Height = new GridLength(0);//the preview window will be hidden
                        ListVewGrid.Height = new GridLength(1, GridUnitType.Star);//the list window will take up the full space
                        LocalListView.Visibility = Visibility.Visible;// the list will be visible
                        TabsButtonsPanel.Visibility = Visibility.Visible;//the tabbs would be shoed.
                        ReduceButton.Visibility = Visibility.Collapsed;
                        ExpandButton.Visibility = atLeastOne && !atLeastTwo ? Visibility.Visible : Visibility.Collapsed;
                        RenameButton.Visibility = atLeastOne && !atLeastTwo ? Visibility.Visible : Visibility.Collapsed;
                        PreviousRowsButton.Visibility = Visibility.Collapsed;
                        NextRowsButton.Visibility = Visibility.Collapsed;
                        HomeRowsButton.Visibility = Visibility.Collapsed;
                        EndRowsButton.Visibility = Visibility.Collapsed;
                        ShowRowChangingButtons(false, false);
                    }
                    break;
                // Medium: a fixed 360-pixel preview row sits below a list that takes the rest of
                // the space.
                case PreviewState.Medium:
                    {
                        RightGrid.Width = new GridLength(1.0, GridUnitType.Star);
                        PreviewRow.Height = new GridLength(360);
                        ListVewGrid.Height = new GridLength(.6, GridUnitType.Star);
                        LocalListView.Visibility = Visibility.Visible;
                        TabsButtonsPanel.Visibility = Visibility.Visible;
                        ReduceButton.Visibility = Visibility.Visible;
                        ExpandButton.Visibility = atLeastOne && !atLeastTwo ? Visibility.Visible : Visibility.Collapsed;
                        RenameButton.Visibility = atLeastOne && !atLeastTwo ? Visibility.Visible : Visibility.Collapsed;

                        PreviousRowsButton.Visibility = Visibility.Collapsed;
                        NextRowsButton.Visibility = Visibility.Collapsed;
                        HomeRowsButton.Visibility = Visibility.Collapsed;
                        EndRowsButton.Visibility = Visibility.Collapsed;
                    }
                    break;
                // FullScreen: the list, tabs and right-hand pane collapse and the preview takes
                // all the space; CurrentState must already be FullScreen for later
                // ShowRowChangingButtons calls to show paging buttons.
                case PreviewState.FullScreen:
                    {
                        RightGrid.Width = new GridLength(0.0);
                        PreviewRow.Height = new GridLength(1, GridUnitType.Star);//the tab window will be full screened.
                        ListVewGrid.Height = new GridLength(0);
                        LocalListView.Visibility = Visibility.Collapsed;
                        TabsButtonsPanel.Visibility = Visibility.Collapsed;

                        ExpandButton.Visibility = Visibility.Hidden;
                        RenameButton.Visibility = Visibility.Collapsed;

                        ReduceButton.Visibility = Visibility.Visible;
                        PreviousRowsButton.Visibility = Visibility.Collapsed;
                        NextRowsButton.Visibility = Visibility.Collapsed;
                        HomeRowsButton.Visibility = Visibility.Collapsed;
                        EndRowsButton.Visibility = Visibility.Collapsed;
                        // This call hides the paging buttons; ExpandButton_Click then shows the
                        // correct ones once a CSV is loaded.
                        ShowRowChangingButtons(false, false);
                    }
                    break;
            }
        }

        /// <summary>
        /// Paging buttons can only appear in full screen: Next and End follow showNext, and
        /// Previous and Home follow showPrevious. In any other state all four are collapsed
        /// whatever the arguments.
        /// </summary>
        private void ShowRowChangingButtons(bool showPrevious, bool showNext)
        {
            if (CurrentState == PreviewState.FullScreen)
            {
                if (showNext)
                {
                    NextRowsButton.Visibility = Visibility.Visible;
                    EndRowsButton.Visibility = Visibility.Visible;
                }
                else
                {
                    NextRowsButton.Visibility = Visibility.Collapsed;
                    EndRowsButton.Visibility = Visibility.Collapsed;
                }

                if (showPrevious)
                {
                    PreviousRowsButton.Visibility = Visibility.Visible;
                    HomeRowsButton.Visibility = Visibility.Visible;
                }
                else
                {
                    PreviousRowsButton.Visibility = Visibility.Collapsed;
                    HomeRowsButton.Visibility = Visibility.Collapsed;
                }
                return;
            }

            PreviousRowsButton.Visibility = Visibility.Collapsed;
            HomeRowsButton.Visibility = Visibility.Collapsed;

            NextRowsButton.Visibility = Visibility.Collapsed;
            EndRowsButton.Visibility = Visibility.Collapsed;
        }
        #endregion

        #region External USB
        private void UpdateExDriveFromWorkerThread(string path)
        {
            // BeginInvoke queues the update on the UI thread without blocking the thread that
            // raised the device event.
            this.Dispatcher.BeginInvoke(new System.Action(() =>
            {
                // A null path means the drive was removed, and the pane is reset to its "please
                // insert" state.
                DirectoryInfo directoryInfo = path == null ? null : new DirectoryInfo(path);
                UpdateExternalDrive(directoryInfo);
            }));
        }

        /// <summary>
        /// Updates the display with the correct information, null cleans up the screen
        /// </summary>
        /// <param name="directoryInfo"></param>
        private void UpdateExternalDrive(DirectoryInfo directoryInfo)
        {
            // ExternalSelectedDirectory is only replaced when the folder exists; the else branch
            // clears the label and list but leaves the field as it was.
            if (directoryInfo != null && directoryInfo.Exists)
            {
                ExternalSelectedDirectory = directoryInfo;
                DriveInfo exSdDrive = new DriveInfo(directoryInfo.Root.FullName);
                // Same whole-megabyte calculation as the constructor, applied to the external
                // drive.
                long FreeBytesSd = exSdDrive.AvailableFreeSpace / 1000000L;

                ExternalLable.Text = string.Format("{0} ({1:N1}MB available)", directoryInfo.FullName, FreeBytesSd);

                SetSourceOfExternalList(directoryInfo);
            }
            else
            {
                ExternalLable.Text = Properties.Resources.CustomFileExplorer_PleaseInsert;
                ExternalListView.ItemsSource = null;
            }
        }

        #endregion
        #region Data Funcitons
        /// <summary>
        /// Turns every tab button gray; FolderTabButton_Click then turns the chosen one white.
        /// </summary>
        private void ResetTabs()
        {
            if (TabsButtonsPanel != null)
            {
                foreach (var item in TabsButtonsPanel.Children)
                {
                    if (item is Button button)
                    {
                        button.Background = Brushes.Gray;
                    }
                }
            }
        }

        /// <summary>
        /// The picker's start folder comes from the first available of: the current external
        /// folder, the folder saved in the temp file, or the user's Personal (Documents) folder.
        /// </summary>
        private string GetInitialDirectory()
        {
            if (ExternalSelectedDirectory != null && !string.IsNullOrEmpty(ExternalSelectedDirectory.FullName))
            {
                return ExternalSelectedDirectory.FullName;
            }
            else if (File.Exists(_TempFileDirectorPath))
            {
                return File.ReadAllText(_TempFileDirectorPath);
            }
            else
            {
                return Environment.GetFolderPath(Environment.SpecialFolder.Personal);
            }
        }



        /// <summary>
        /// Copies the files into the destination, overwriting only where the user agrees, and
        /// leaves the source files in place. Each approved file is copied on its own thread-pool
        /// task, so copies run in parallel while later overwrite prompts are still shown.
        /// </summary>
        private async Task MoveFilesAsync(List<FileInfo> fileInfoList, DirectoryInfo destinationDirectoryInfo)
        {
            if (fileInfoList == null || fileInfoList.Count < 1)
            {
                return;
            }

            // The first file's folder stands for the source of every file when checking for a
            // removable drive.
            DirectoryInfo sourceDirectory = fileInfoList[0].Directory;

            try
            {
                List<Task> allTasks = new List<Task>();
                // Shows the "do not remove" notice when source or destination is removable; the
                // caller's later list reload closes it.
                displayMessageDlgForTask(destinationDirectoryInfo, sourceDirectory);
                foreach (var fileInfo in fileInfoList)
                {
                    bool ok = true;
                    string destFileName = System.IO.Path.Combine(destinationDirectoryInfo.FullName, fileInfo.Name);
                    if (File.Exists(destFileName))
                    {
                        // The non-modal notice is closed so the modal overwrite prompt is not
                        // hidden behind it, then it is reopened after the answer.
                        displayMessageDlg?.Close();
                        YesAnNoDialogue yesAnNoDialogue = new YesAnNoDialogue(ParentWindow,
                            Properties.Resources.CustomFileExplorer_ThereIsAlready + Environment.NewLine + fileInfo.Name,
                            Properties.Resources.CustomFileExplorer_Replace, Properties.Resources.CustomFileExplorer_Cancel);
                        yesAnNoDialogue.ShowDialog();
                        ok = yesAnNoDialogue.IsYes;
                        displayMessageDlgForTask(destinationDirectoryInfo, sourceDirectory);
                    }
                    if (ok)
                    {
                        string sourcePath = fileInfo.FullName;
                        string destinationPath = destFileName;
                        allTasks.Add(Task.Run(() =>
                        {
                            // The overwrite flag is true because a clash was already confirmed
                            // above, or the file was absent when checked.
                            File.Copy(sourcePath, destinationPath, true);
                        }));
                    }
                }

                // If any copy fails, the await rethrows and the catch below reports it; copies
                // that already finished stay on disk.
                await Task.WhenAll(allTasks);


            }
            catch (Exception exception)
            {
                // Errors from the prompts, the drive check and the copies all end here, so this
                // method does not throw to its callers.
                MessageToUsers("Issue copying file:" + Environment.NewLine + exception.Message);
            }
        }

        /// <summary>
        /// Asks for confirmation listing the file names, then deletes them in order on a
        /// thread-pool task.
        /// </summary>
        private async Task DeleteFilesAsync(List<FileInfo> fileInfoList, string message)
        {
            YesAnNoDialogue yesAnNoDialogue = new YesAnNoDialogue(ParentWindow,
                Properties.Resources.CustomFileExplorer_ThisWillDelete + " " + message, Properties.Resources.CustomFileExplorer_Delete,
                Properties.Resources.CustomFileExplorer_Cancel);
            yesAnNoDialogue.ShowDialog();
            if (yesAnNoDialogue.IsYes)
            {
                await Task.Run(() =>
                {
                    foreach (var item in fileInfoList)
                    {
                        try
                        {
                            item.Delete();
                        }
                        catch (Exception exe)
                        {
                            // The first failed delete is reported and the loop stops there; files
                            // deleted before it stay deleted and later files are left untouched.
                            MessageToUsers($" Issue deleting File{Environment.NewLine}{exe}");
                            return;
                        }
                    }
                });
            }
        }
        #endregion
        #region EVENTS
        private void FolderTabButton_Click(object sender, RoutedEventArgs e)
        {/// <summary>
         /// Finds the button that was clicked. Goes to the button's Datacontext
         /// which contains the directory info it will set the tempDirectory to display as well,
         /// and it will make the background of the button change to white to let the user know which 
         /// tab is active
         /// </summary>
         /// <param name="sender"></param>
         /// <param name="e"></param>
            if (sender != null)
            {
                // SetUpTabs calls this with null event args, so only the sender is used.
                if (sender is Button changeTabButton)
                {
                    ResetTabs();
                    DirectoryInfo directoryInfo = changeTabButton.DataContext as DirectoryInfo;
                    SetSourceOfList(directoryInfo);
                    changeTabButton.Background = System.Windows.Media.Brushes.White;
                }
            }
        }

        private void ExpandButton_Click(object sender, RoutedEventArgs e)
        {
            // The state is set before SetPreviewState so ShowRowChangingButtons, called inside it,
            // sees full screen.
            CurrentState = PreviewState.FullScreen;
            SetPreviewState(CurrentState);
            // Clears the previous preview and closes any open PDF stream before the new preview is
            // built.
            CleanUpResources();
            if (LocalFile != null && LocalFile.Exists)
            {
                // The extension is lowered before comparing, so ".PNG" and ".png" both show as an
                // image; any extension not listed falls through to the text viewer.
                if (LocalFile.Extension.ToLower().Equals(".png"))
                {
                    SetSourceOfImage(LocalFile.FullName);
                    return;
                }
                else if (LocalFile.Extension.ToLower().Equals(".csv"))
                {
                    // Forces a new grid, since a previous CSV's grid may have a different column
                    // layout.
                    NewFile = true;
                    _LocalTextFileInfo = new LocalTextFileInfo(LocalFile);
                    // Starting at HeaderCount skips the header lines, e.g. HeaderCount 1 starts at
                    // file line index 1.
                    RowToStartWith = _LocalTextFileInfo.HeaderCount;
                    SetUIofCsvGrid(_LocalTextFileInfo, RowToStartWith);
                    // The first page has nothing before it; Next and End appear only if the file
                    // has more than 23 lines.
                    ShowRowChangingButtons(false, _LocalTextFileInfo.NumberOfLines > RowsToShow);
                    return;
                }
                else if (LocalFile.Extension.ToLower().Equals(".pdf"))
                {
                    SetPdfViewer(LocalFile.FullName);
                    return;
                }
                SetTextViewer(LocalFile);
            }
        }

        private void ReduceButton_Click(object sender, RoutedEventArgs e)
        {
            CurrentState = PreviewState.Hidden;
            // Only the layout changes; the preview content stays in place until the next selection
            // change or expand clears it.
            SetPreviewState(CurrentState);
        }

        private async void DeleteFileButton_Click(object sender, RoutedEventArgs e)
        {
            if (LocalListView.SelectedItems.Count > 0)
            {
                // Closes any PDF stream first, because the file being deleted may be the one open
                // in the preview.
                CleanUpResources();
                string tempMessage = Environment.NewLine;
                List<FileInfo> fileInfoList = new List<FileInfo>();
                for (int i = 0; i < LocalListView.SelectedItems.Count; i++)
                {
                    if (LocalListView.SelectedItems[i] is FileInfo fileInfo)
                    {
                        fileInfoList.Add(fileInfo);
                        // Names are collected one per line for the confirmation text.
                        tempMessage = tempMessage + fileInfo.Name + Environment.NewLine;
                    }
                }

                await DeleteFilesAsync(fileInfoList, tempMessage);
                // The list is reloaded even if deleting was cancelled or failed, so it matches
                // what is on disk.
                SetSourceOfList(CurrentTab);
            }
        }

        /// <summary>
        /// The user would click the Choose Location for External File Path
        /// button. It would then get the full path that they had selected.
        /// in Addtion to All the other stuff, It would then
        /// Write the full path to our TempDirectory.
        /// Where the full path would be stored, next time this class is used
        /// it would be the first place it would look when a Request is made for 
        /// a directory. 
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ExStorageButton_Click(object sender, RoutedEventArgs e)
        {
            // The file dialog is used to pick a folder: CheckFileExists is false and FileName
            // holds placeholder text, so accepting inside a folder returns a path whose directory
            // part is that folder.
            string cleanPath = GetInitialDirectory();
            var OFD = new System.Windows.Forms.OpenFileDialog
            {
                Title = "Select a folder",
                CheckFileExists = false,
                CheckPathExists = true,
                FileName = "Select Folder",
                InitialDirectory = cleanPath
            };
            if (OFD.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                // GetDirectoryName drops the placeholder file name and keeps the folder the user
                // was in.
                ExternalSelectedDirectory = new DirectoryInfo(System.IO.Path.GetDirectoryName(OFD.FileName));
                ExternalLable.Text = ExternalSelectedDirectory.FullName;
                // The choice is saved on a background task for GetInitialDirectory;
                // CreateDirectory makes the temp subfolder on first use.
                Task.Run(() =>
                {
                    Directory.CreateDirectory(System.IO.Path.GetDirectoryName(_TempFileDirectorPath));
                    File.WriteAllText(_TempFileDirectorPath, ExternalSelectedDirectory.FullName);
                });
            }
            else
            {
                // Cancelling clears the external selection, and the call below then empties the
                // external list.
                ExternalSelectedDirectory = null;
            }

            SetSourceOfExternalList(ExternalSelectedDirectory);
        }

        /// <summary>
        /// Used to copy the selected files to the external device.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private async void MoveDeviceTabButton_Click(object sender, RoutedEventArgs e)
        {
            // Copies the selected local files into the external folder, and shows a message when
            // nothing is selected or no external folder is available.
            if (LocalListView?.SelectedItems.Count > 0)
            {
                if (ExternalSelectedDirectory != null && ExternalSelectedDirectory.Exists == true)
                {
                    List<FileInfo> fileInfoList = new List<FileInfo>();
                    foreach (var item in LocalListView.SelectedItems)
                    {
                        if (item is FileInfo fileInfo)
                        {
                            fileInfoList.Add(fileInfo);
                        }
                    }

                    // MoveFilesAsync catches its own errors, so the refresh below runs whether or
                    // not the copy succeeded.
                    await MoveFilesAsync(fileInfoList, ExternalSelectedDirectory);

                    this.Dispatcher.BeginInvoke(new Action(() =>///needs to let the worker thread finish it's job
                    {
                        SetSourceOfExternalList(ExternalSelectedDirectory);
                    }), System.Windows.Threading.DispatcherPriority.Normal);

                }
                else
                {
                    MessageToUsers(Properties.Resources.SelectDestination_FileExplorer);
                }
            }
            else
            {
                MessageToUsers(Properties.Resources.SelectFile_FileExplorer);
            }
        }

        private async void ExFileMoveButton_Click(object sender, RoutedEventArgs e)
        {
            // Copies selected external files into the current tab's folder; with no selection or
            // no existing external folder the click does nothing.
            if (ExternalListView?.SelectedItems.Count > 0 && ExternalSelectedDirectory != null && ExternalSelectedDirectory.Exists)
            {
                List<FileInfo> fileInfoList = new List<FileInfo>();
                foreach (var item in ExternalListView.SelectedItems)
                {
                    if (item is FileInfo fileInfo)
                    {
                        fileInfoList.Add(fileInfo);
                    }
                }

                await MoveFilesAsync(fileInfoList, CurrentTab);
                this.Dispatcher.BeginInvoke(new Action(() =>///needs to let the worker thread finish it's job
                {
                    // Reloading the local list also closes any open copy notice.
                    SetSourceOfList(CurrentTab);
                }), System.Windows.Threading.DispatcherPriority.Normal);
            }
        }
        private async void DeleteButtonEx_Click(object sender, RoutedEventArgs e)
        {

            // The preview only ever shows local files, so no preview cleanup is needed before
            // deleting external files.
            if (ExternalListView.SelectedItems.Count > 0)
            {
                string tempMessage = Environment.NewLine;
                List<FileInfo> fileInfoList = new List<FileInfo>();
                for (int i = 0; i < ExternalListView.SelectedItems.Count; i++)
                {
                    if (ExternalListView.SelectedItems[i] is FileInfo fileInfo)
                    {
                        fileInfoList.Add(fileInfo);
                        tempMessage = tempMessage + fileInfo.Name + Environment.NewLine;
                    }
                }

                await DeleteFilesAsync(fileInfoList, tempMessage);
                // Reloading the external list shows the result and closes any leftover notice.
                SetSourceOfExternalList(ExternalSelectedDirectory);
            }
        }

        private void NextRows_Click(object sender, RoutedEventArgs e)
        {
            if (_LocalTextFileInfo != null)
            {
                // Advances one page; e.g. with HeaderCount 1 and NumberOfLines 50, clicks move the
                // start from 1 to 24 to 47, and Next hides at 47 because 47 + 23 is not below 50.
                RowToStartWith += RowsToShow;
                SetUIofCsvGrid(_LocalTextFileInfo, RowToStartWith);
                ShowRowChangingButtons(true, RowToStartWith + RowsToShow < _LocalTextFileInfo.NumberOfLines);

            }
        }

        private void PreviousRows_Click(object sender, RoutedEventArgs e)
        {
            if (_LocalTextFileInfo != null)
            {
                // Going back is clamped to the first data line, e.g. from 24 a click gives 1 and
                // Previous then hides; Next stays shown because a later page exists.
                RowToStartWith -= RowsToShow;
                if (RowToStartWith <= _LocalTextFileInfo.HeaderCount)
                {
                    RowToStartWith = _LocalTextFileInfo.HeaderCount;
                }
                SetUIofCsvGrid(_LocalTextFileInfo, RowToStartWith);
                ShowRowChangingButtons(RowToStartWith > _LocalTextFileInfo.HeaderCount, true);
            }
        }

        private void HomeRows_Click(object sender, RoutedEventArgs e)
        {
            if (_LocalTextFileInfo != null)
            {
                // Returns to the first data page with the same button rules as opening the file.
                RowToStartWith = _LocalTextFileInfo.HeaderCount;
                SetUIofCsvGrid(_LocalTextFileInfo, RowToStartWith);
                ShowRowChangingButtons(false, _LocalTextFileInfo.NumberOfLines > RowsToShow);

            }
        }

        private void EndRows_Click(object sender, RoutedEventArgs e)
        {
            if (_LocalTextFileInfo != null)
            {
                // The start is placed near the end of the file, e.g. NumberOfLines 50 gives 50 + 5
                // − 23 = 32; the grid is only redrawn when the result is positive.
                RowToStartWith = _LocalTextFileInfo.NumberOfLines + 5 - RowsToShow;
                if (RowToStartWith > 0)
                {
                    SetUIofCsvGrid(_LocalTextFileInfo, RowToStartWith);
                    ShowRowChangingButtons(true, false);

                }
            }
        }

        private void WebTransferInfoButton_Click(object sender, RoutedEventArgs e)
        {
            // Shows the address held by CustomHttpListener.IpAddress together with the instruction
            // text.
            YesAnNoDialogue yesNoDialogue = new YesAnNoDialogue(ParentWindow, Properties.Resources.WebTransferInfo_typeThisInfo 
                + Environment.NewLine + CustomHttpListener.IpAddress, "Ok", "", true, false);
            yesNoDialogue.ShowDialog();
        }

        private void RenameButton_Click(object sender, RoutedEventArgs e)
        {
            // Rename is only visible when exactly one file is selected, and LocalFile then holds
            // that file.
            string fileName = System.IO.Path.GetFileNameWithoutExtension(LocalFile.FullName);

            EntryBoxAndListOptions entryBox = new EntryBoxAndListOptions(true, fileName 
                + " " + Properties.Resources.CustomFileExplorer_RenamingMessage, fileName, false,null,null);
            entryBox.ShowDialog();
            if(entryBox.OkClicked)
            {
                // Empty names and names with characters invalid in file names are refused with a
                // message; the original extension is always kept.
                if(!string.IsNullOrEmpty(entryBox.TheTextBoxResult) &&  
                    entryBox.TheTextBoxResult.IndexOfAny(System.IO.Path.GetInvalidFileNameChars()) == -1 )
                {
                    try
                    {
                        // The new name keeps the old extension, e.g. "report.csv" entered as
                        // "data" becomes "data.csv" in the same folder.
                        string newName = entryBox.TheTextBoxResult + LocalFile.Extension;
                        string newFullPath = System.IO.Path.Combine(LocalFile.DirectoryName, newName);
                        // MoveTo throws if the target already exists, and the catch shows that
                        // message; on success the list is reloaded to show the new name.
                        LocalFile.MoveTo(newFullPath);
                        SetSourceOfList(CurrentTab);
                    }
                    catch (Exception renameIssue)
                    {
                        MessageToUsers(renameIssue.Message);
                    }
                }
                else
                {
                    YesAnNoDialogue yes = new YesAnNoDialogue(ParentWindow, Properties.Resources.SaveFileNameMessage, "Ok", "", true, false);
                    yes.ShowDialog();
                }
            }
        }

        private void CloseOrHomeButton_Click(object sender, RoutedEventArgs e)
        {
            // The preview is cleared and the PDF stream closed before the host's close callback
            // runs.
            CleanUpResources();
            ClosingButtonClicked.Invoke();
        }

        private void LocalListView_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            /// <summary>
            /// Checks to see if there is something selected, if there is
            /// Goes to the files selecting and sets it to local file. Set some of the
            /// visibility's
            /// </summary>
            /// <param name="sender"></param>
            /// <param name="e"></param>
            if (LocalListView.SelectedIndex >= 0)
            {
                (bool atLeastOneLcFile, bool atLeastTwoLcFile) = IsLocalFileSelected();
                // With several items selected, SelectedItem is the first one, so LocalFile follows
                // the first selection.
                LocalFile = LocalListView.SelectedItem as FileInfo;
              
                DeleteButton.Visibility = Visibility.Visible;
                LocMoveButton.Visibility = Visibility.Visible;
                ExpandButton.Visibility = atLeastOneLcFile && !atLeastTwoLcFile ? Visibility.Visible : Visibility.Collapsed;
                RenameButton.Visibility = atLeastOneLcFile && !atLeastTwoLcFile ? Visibility.Visible : Visibility.Collapsed;
                // Select-all and unselect-all appear only when two or more existing files are
                // selected.
                UnSelectAllButton.Visibility = (atLeastOneLcFile && atLeastTwoLcFile) ? Visibility.Visible : Visibility.Collapsed;
                SelectAllButton.Visibility = (atLeastOneLcFile && atLeastTwoLcFile) ? Visibility.Visible : Visibility.Collapsed;
                // Any change of selection clears the current preview, which closes an open PDF.
                CleanUpResources();
            }
            else
            {
                // Hidden rather than Collapsed keeps the buttons' space so the toolbar layout does
                // not shift.
                UnSelectAllButton.Visibility = Visibility.Hidden;
                SelectAllButton.Visibility = Visibility.Hidden;
                DeleteButton.Visibility = Visibility.Hidden;
                LocMoveButton.Visibility = Visibility.Hidden;
                ExpandButton.Visibility = Visibility.Hidden;
                RenameButton.Visibility = Visibility.Hidden;
            }
        }

        #endregion

        private void ExternalListView_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            int selectedIndex = ExternalListView.SelectedIndex;

            // Move and delete for the external list show only while a valid item index is
            // selected.
            if (selectedIndex >= 0 && selectedIndex < ExternalListView.Items.Count)
            {
                ExMoveButton.Visibility = Visibility.Visible;
                ExDeleteButton.Visibility = Visibility.Visible;
            }
            else
            {
                ExMoveButton.Visibility = Visibility.Hidden;
                ExDeleteButton.Visibility = Visibility.Hidden;
            }
        }

        private void UnSelectAllButton_Click(object sender, RoutedEventArgs e)
        {
            LocalListView.UnselectAll();
        }

        private void SelectAllButton_Click(object sender, RoutedEventArgs e)
        {
            LocalListView.SelectAll();
        }

        private void displayMessageDlgForTask(DirectoryInfo destinationDirectoryInfo, DirectoryInfo sourceDirectory)
        {
            // The notice is shown only when source or destination is on a removable drive, and it
            // names the destination's drive root.
            if (IsRemovableDrive(destinationDirectoryInfo, sourceDirectory))
            {
                displayMessageDlg = new YesAnNoDialogue(ParentWindow,
                Properties.Resources.CustomFileExplorer_PleaseNoRemove + Environment.NewLine + destinationDirectoryInfo.Root.FullName,
                "", "", true, true);
                // Show is non-modal, so copying continues while the notice is open; it is kept in
                // displayMessageDlg so later code can close it.
                displayMessageDlg.Show();
            }
        }
    }
}
