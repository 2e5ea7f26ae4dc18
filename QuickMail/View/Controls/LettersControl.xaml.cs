/*
 * Code-behind for a list of stored letters. Load and Search each replace the displayed letters
 * with view models built from letter records and their file records, read through the data-access
 * objects. The letter under the mouse is what double-click, the attachments popup and the
 * open-folder command act on; it is tracked on mouse enter rather than by selection. Column
 * headers sort the list and show a direction adorner. Deletion removes a letter from the list, the
 * database and its attachment folder on disk.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using DbWorker.AccessModels;
using DbWorker.DataModels;
using QuickMail.BusinessLogic;
using QuickMail.DataModels;
using QuickMail.ViewModels;

namespace QuickMail.View.Controls
{
    public partial class LettersControl
    {
        public delegate void MessageDbClickedDelegate(LetterVm letterVm);

        /// <summary>
        /// Raised on double-click with the letter last hovered, which is null if no item has been
        /// entered yet.
        /// </summary>
        public event MessageDbClickedDelegate MessageClicked;

        /// <summary>
        /// Bound as the list's ItemsSource; Load, Search and DeleteLetter change it in place.
        /// </summary>
        public readonly ObservableCollection<LetterVm> CurrentLetters = new ObservableCollection<LetterVm>();

        private readonly LetterAm _letterAm;
        private List<LetterDm> _letterDms;
        private readonly FileAm _fileAm;
        /// <summary>
        /// Set by LetterItem_OnMouseEnter and never cleared, so it keeps pointing at the last
        /// hovered letter.
        /// </summary>
        private LetterVm _currentLetterVm;

        /// <summary>
        /// Header sorted last and its adorner; both stay null until the first header click.
        /// </summary>
        private GridViewColumnHeader listViewSortCol;
        private SortAdorner listViewSortAdorner;

        public LettersControl()
        {
            InitializeComponent();

            SetCurrentTranslate();
            
            // Gives the control the thread's culture, so formatted values such as dates follow it
            // instead of the default en-US language.
            Language = System.Windows.Markup.XmlLanguage.GetLanguage(System.Threading.Thread.CurrentThread.CurrentCulture.Name);
            
            _letterAm = new LetterAm(StaticFields.DbConnection);
            _fileAm = new FileAm(StaticFields.DbConnection);
        }

        /// <summary>
        /// Reads labels from StaticFields.Lang each time, so calling it again applies whichever
        /// language is loaded then.
        /// </summary>
        public void SetCurrentTranslate()
        {
            OpenFolderTextBlock.Text = StaticFields.Lang.MainWindow.OpenAttachmentsFolder;

            FromColumn.Content = StaticFields.Lang.MainWindow.FromColumn;
            ToColumn.Content = StaticFields.Lang.MainWindow.ToColumn;
            SubjectColumn.Content = StaticFields.Lang.MainWindow.SubjectColumn;
            DateColumn.Content = StaticFields.Lang.MainWindow.DateColumn;
            AttachmentsColumn.Header = StaticFields.Lang.MainWindow.AttachmentsColumn;
        }

        /// <summary>
        /// Runs one letter query for the rule and then one file query per letter; the list is
        /// cleared only after the letter query returns.
        /// </summary>
        public void Load(long ruleId)
        {
            _letterAm.SelectByRule(ruleId, out _letterDms);
            CurrentLetters.Clear();

            // Reassigned through out on every iteration, so each LetterVm is built with the list
            // just read for its own letter.
            List<FileDm> fileDms = null;
            foreach (LetterDm item in _letterDms)
            {
                _fileAm.SelectByLetter(item.Id, out fileDms);
                CurrentLetters.Add(new LetterVm(item, fileDms));
            }
            LettersListView.ItemsSource = CurrentLetters;
        }

        /// <summary>
        /// Same path as Load, with the letters chosen by a text search instead of a rule.
        /// </summary>
        public void Search(string query)
        {
            _letterAm.Search(query, out _letterDms);
            CurrentLetters.Clear();

            List<FileDm> fileDms = null;
            foreach (LetterDm item in _letterDms)
            {
                _fileAm.SelectByLetter(item.Id, out fileDms);
                CurrentLetters.Add(new LetterVm(item, fileDms));
            }
            LettersListView.ItemsSource = CurrentLetters;
        }

        private void UnselectLetter_OnMouseDown(object sender, MouseButtonEventArgs e)
        {
            LettersListView.UnselectAll();
        }

        private void ShowAttachments_OnClick(object sender, RoutedEventArgs e)
        {
            if (_currentLetterVm != null)
            {
                // Shifts the popup left by 110 per attachment until it passes -460: one file gives
                // -140, three give -360, and four or more stop at -470.
                int offset = -30;
                AttachmentsWrapPanel.Children.Clear();
                foreach (FileVm fileVm in _currentLetterVm.FileVms)
                {
                    AttachmentsWrapPanel.Children.Add(new System.Windows.Controls.Button
                        {
                            Style = (Style)Resources["FileButtonStyle"],
                            Margin = new Thickness(5, 5, 5, 5),
                            Tag = HelpWorker.GetFileImage(fileVm.Extention),
                            Content = fileVm.FileName,
                            ToolTip = fileVm.FileName,
                            CommandParameter = Path.Combine(StaticFields.ResourcesPath, _currentLetterVm.Id.ToString(System.Globalization.CultureInfo.InvariantCulture), fileVm.FileName)
                        });
                    if(offset > -460)
                         offset -= 110;
                }
                AttachmentsPopup.HorizontalOffset = offset;
                AttachmentsPopup.IsOpen = true;
            }
        }

        private void LetterItem_OnMouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            if(MessageClicked != null)
                MessageClicked(_currentLetterVm);
        }

        private void LetterItem_OnMouseEnter(object sender, MouseEventArgs e)
        {
            _currentLetterVm = ((System.Windows.Controls.ListViewItem) sender).Content as LetterVm;
        }

        private void LettersSort_OnClick(object sender, RoutedEventArgs e)
        {
            GridViewColumnHeader column = sender as GridViewColumnHeader;
            if(column == null) return;
            
            // The header's Tag holds the property name that SortDescription sorts by.
            string field = column.Tag.ToString();
            // Removes the previous column's adorner and sort before adding the new one, so only
            // one sort applies at a time.
            if (listViewSortCol != null)
            {
                AdornerLayer.GetAdornerLayer(listViewSortCol).Remove(listViewSortAdorner);
                LettersListView.Items.SortDescriptions.Clear();
            }

            ListSortDirection newDir = ListSortDirection.Ascending;
            // Clicking the same column again while it is ascending switches to descending; any
            // other click sorts ascending.
            if (listViewSortCol == column && listViewSortAdorner.Direction == newDir)
                newDir = ListSortDirection.Descending;

            listViewSortCol = column;
            listViewSortAdorner = new SortAdorner(listViewSortCol, newDir);
            AdornerLayer.GetAdornerLayer(listViewSortCol).Add(listViewSortAdorner);
            LettersListView.Items.SortDescriptions.Add(new SortDescription(field, newDir));
        }

        private void DeleteButton_OnClick(object sender, RoutedEventArgs e)
        {
            // Walks backwards because DeleteLetter removes each item from CurrentLetters, which
            // shrinks SelectedItems during the loop.
            for (int i = LettersListView.SelectedItems.Count-1; i >= 0; i--)
            {
                LetterVm letterVm = LettersListView.SelectedItems[i] as LetterVm;
                if (letterVm != null)
                {
                    DeleteLetter(letterVm);
                }
            }
        }

        public void DeleteLetter(LetterVm letterVm)
        {
            CurrentLetters.Remove(letterVm);
            _fileAm.DeleteByLetter(letterVm.Id);
            _letterAm.Delete(letterVm.Id);

            // The id is appended directly to ResourcesPath; if the folder exists, it is removed
            // recursively with all its attachment files.
            string folder = StaticFields.ResourcesPath + letterVm.Id;
            if (Directory.Exists(folder))
            {
                Directory.Delete(folder, true);
            }
        }

        private void OpenFolder_OnClick(object sender, RoutedEventArgs e)
        {
            // Opens Explorer on the hovered letter's attachment folder.
            if (_currentLetterVm != null)
                Process.Start("explorer.exe", Path.Combine(StaticFields.ResourcesPath, _currentLetterVm.Id.ToString(System.Globalization.CultureInfo.InvariantCulture)));
        }

        private void OpenFile_OnClick(object sender, RoutedEventArgs e)
        {
            // Starts the file path through the shell, opening it with its associated program.
            Process.Start((string)((System.Windows.Controls.Button)sender).CommandParameter);
        }

        private void ClosePopup_OnClick(object sender, RoutedEventArgs e)
        {
            AttachmentsPopup.IsOpen = false;
        }
    }
}
