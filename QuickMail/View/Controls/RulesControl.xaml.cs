/*
 * Shows a tree of rules, each tied to a directory path, and keeps that tree in step with the
 * database through RuleAm. Load must run before any button handler, because it creates the RuleAm
 * that the handlers use. It reads the root rules and then, recursively, their subrules into RuleVm
 * nodes bound to the tree. Add, delete and property actions work on _selectedRuleVm, which the
 * selection handler keeps current and uses to enable or disable commands. Adds write a rule and
 * then its children top-down, so each child receives its parent's new Id.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using DbWorker.AccessModels;
using DbWorker.DataModels;
using QuickMail.BusinessLogic;
using QuickMail.DataModels;
using QuickMail.View.Windows;
using QuickMail.ViewModels;

namespace QuickMail.View.Controls
{
    /// <summary>
    /// Логика взаимодействия для RulesControl.xaml
    /// </summary>
    public partial class RulesControl
    {
        /// <summary>
        /// Holds only the root nodes; deeper levels live in each RuleVm.Childrens. Load binds this
        /// collection to the tree.
        /// </summary>
        public readonly ObservableCollection<RuleVm> RuleVms = new ObservableCollection<RuleVm>();
        private readonly EnvironmentWorker _dirWorker = new EnvironmentWorker();

        private RuleVm _selectedRuleVm;
        /// <summary>
        /// RecursiveDeleteVm sets this flag once it has removed the node, which stops
        /// DeleteButton_OnClick from searching further roots. The flag is reset after every delete.
        /// </summary>
        private bool _deletedRule;

        private RuleAm _ruleAm;

        public RulesControl()
        {
            InitializeComponent();

            SetCurrentTranslate();
        }

        /// <summary>
        /// The constructor calls this method, so StaticFields.Lang must already be set when the
        /// control is built.
        /// </summary>
        public void SetCurrentTranslate()
        {
            PropertyTextBlock.Text = StaticFields.Lang.MainWindow.PropertyFolder.ToUpper();

            PropertyButton.ToolTip = StaticFields.Lang.MainWindow.PropertyFolderTt;
            DeleteButton.ToolTip = StaticFields.Lang.MainWindow.DeleteFolder;
            AddButton.ToolTip = StaticFields.Lang.MainWindow.AddFolder;

            AddMenuItem.Header = StaticFields.Lang.MainWindow.AddFolder;
            DeleteMenuItem.Header = StaticFields.Lang.MainWindow.DeleteFolder;
            PropertyMenuItem.Header = StaticFields.Lang.MainWindow.PropertyFolderTt;
            OpenFolderMenuItem.Header = StaticFields.Lang.MainWindow.OpenFolder;
        }

        public void Load()
        {
            _ruleAm = new RuleAm(StaticFields.DbConnection);

            List<RuleDm> ruleDms;
            _ruleAm.SelectMainRules(out ruleDms);

            foreach (RuleDm parentRule in ruleDms)
            {
                RuleVm parentRuleVm = new RuleVm(parentRule);

                // Each root's whole subtree is built before the root is added, so the bound tree
                // never shows a partly loaded branch.
                GetSubrules(parentRule, parentRuleVm);

                RuleVms.Add(parentRuleVm);
            }

            RulesTreeView.ItemsSource = RuleVms;
        }

        private void TreeView_OnSelectedItemChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            // SelectedItem is null when nothing is selected, and the cast then yields null. That
            // disables every command that needs a target and dims its menu icon to half opacity.
            _selectedRuleVm = RulesTreeView.SelectedItem as RuleVm;

            if (_selectedRuleVm == null)
            {
                PropertyButton.IsEnabled = DeleteButton.IsEnabled = 
                    PropertyMenuItem.IsEnabled = DeleteMenuItem.IsEnabled = OpenFolderMenuItem.IsEnabled = false;

                PropertyMenuItemImage.Opacity = DeleteMenuItemImage.Opacity = OpenFolderMenuItemImage.Opacity = 0.5;
            }
            else
            {
                PropertyButton.IsEnabled = DeleteButton.IsEnabled =
                    PropertyMenuItem.IsEnabled = DeleteMenuItem.IsEnabled = OpenFolderMenuItem.IsEnabled = true;

                PropertyMenuItemImage.Opacity = DeleteMenuItemImage.Opacity = OpenFolderMenuItemImage.Opacity = 1;
            }
        }

        private void AddButton_OnClick(object sender, RoutedEventArgs e)
        {
            PropertyWindow propertyWindow = new PropertyWindow();

            bool? dialogOk = propertyWindow.ShowDialog();

            // A dialog that is cancelled or closed returns null or false, and nothing is saved.
            if (dialogOk == false || dialogOk == null)
            {
                return;
            }

            if (propertyWindow.AddChildrensCheckBox.IsChecked == true)
            {
                // The flag is reset to true before each scan. If RecursiveCreateRules returns
                // false, neither the rule nor its scanned children are stored.
                _dirWorker.ResultScanDirs = true;

                if (!_dirWorker.RecursiveCreateRules(propertyWindow.CurrentRuleVm.DirectoryPath, propertyWindow.CurrentRuleVm))
                {
                    return;
                }
            }

            // With no selection the new rule becomes a root. Otherwise it becomes a child of the
            // selected rule.
            if (_selectedRuleVm == null)
            {
                // Insert fills in the new Id through out, and SaveSubrules needs that Id as ParentId
                // for the children.
                if (_ruleAm.Insert(propertyWindow.CurrentRuleVm.CreateDataModel(), out propertyWindow.CurrentRuleVm.Id))
                {
                    SaveSubrules(propertyWindow.CurrentRuleVm);
                    RuleVms.Add(propertyWindow.CurrentRuleVm);
                }
            }
            else
            {
                // ParentId must be set before CreateDataModel, so that the stored row carries the
                // parent link.
                propertyWindow.CurrentRuleVm.ParentId = _selectedRuleVm.Id;

                if (_ruleAm.Insert(propertyWindow.CurrentRuleVm.CreateDataModel(), out propertyWindow.CurrentRuleVm.Id))
                {
                    SaveSubrules(propertyWindow.CurrentRuleVm);
                    _selectedRuleVm.Childrens.Add(propertyWindow.CurrentRuleVm);
                }
            }
        }

        private void DeleteButton_OnClick(object sender, RoutedEventArgs e)
        {
            // The rule's own row is deleted first, then every descendant row, and only after that
            // the node is removed from the tree.
            _ruleAm.Delete(_selectedRuleVm.Id); //Удаление из БД главного

            DeleteSubrules(_selectedRuleVm); //Удаление из БД дочерних

            // Remove returns false when the node is not a root, so each root's subtree is searched
            // for it.
            if (RuleVms.Remove(_selectedRuleVm) == false)
            {
                foreach (RuleVm root in RuleVms)
                {
                    if (_deletedRule)
                        break;

                    RecursiveDeleteVm(root);
                }
            }

            _deletedRule = false;
        }

        private void PropertyButton_OnClick(object sender, RoutedEventArgs e)
        {
            PropertyWindow propertyWindow = new PropertyWindow(_selectedRuleVm);

            bool? dialogOk = propertyWindow.ShowDialog();

            if (dialogOk == true)
                _ruleAm.Update(propertyWindow.CurrentRuleVm.CreateDataModel());
        }

        private void RulesTreeView_OnMouseRightButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Clicks usually land on inner elements such as text, so the search walks up to the
            // enclosing item. Focusing a TreeViewItem selects it, which updates _selectedRuleVm
            // before the context menu acts.
            TreeViewItem item = VisualUpwardSearch(e.OriginalSource as DependencyObject);

            if (item != null)
            {
                item.Focus();
                e.Handled = true;
            }
        }

        private void RulesTreeView_OnPreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Clearing the selection before each left click means that a click on empty space
            // leaves nothing selected, so Add then creates a root rule.
            if (RulesTreeView != null)
            {
                if (RulesTreeView.SelectedItem != null)
                {
                    TreeViewItem item = RulesTreeView.ContainerFromItem(RulesTreeView.SelectedItem);
                    item.IsSelected = false;
                }
            }
        }

        private void OpenFolderMenuItem_OnClick(object sender, RoutedEventArgs e)
        {
            // Opens Explorer on the selected rule's folder.
            Process.Start("explorer.exe", _selectedRuleVm.DirectoryPath);
        }

        /// <summary>
        /// Descends depth-first with one SelectSubrules query per node. For root A with child B and
        /// grandchild C, the queries run for A, B and C, and C's query returns an empty list.
        /// </summary>
        private void GetSubrules(RuleDm parentRule, RuleVm ruleVm)
        {
            List<RuleDm> subrules;
            _ruleAm.SelectSubrules(parentRule.Id, out subrules);

            foreach (RuleDm subrule in subrules)
            {
                RuleVm subruleVm = new RuleVm(subrule);
                ruleVm.Childrens.Add(subruleVm);

                GetSubrules(subrule, subruleVm);
            }
        }

        /// <summary>
        /// Insert assigns each child's Id through out before the recursion, so the grandchildren
        /// get a valid ParentId. If a child's insert fails, its whole subtree is skipped.
        /// </summary>
        private void SaveSubrules(RuleVm parentRuleVm)
        {
            foreach (RuleVm subrule in parentRuleVm.Childrens)
            {
                subrule.ParentId = parentRuleVm.Id;
                if (_ruleAm.Insert(subrule.CreateDataModel(), out subrule.Id))
                {
                    SaveSubrules(subrule);
                }
            }
        }

        /// <summary>
        /// Recurses only after a successful delete, so the descendants of a child whose delete
        /// fails are left untouched.
        /// </summary>
        private void DeleteSubrules(RuleVm parentRuleVm)
        {
            foreach (RuleVm subrule in parentRuleVm.Childrens)
            {
                if (_ruleAm.Delete(subrule.Id))
                {
                    DeleteSubrules(subrule);
                }
            }
        }

        /// <summary>
        /// After removing the node the loop breaks at once, because continuing a foreach over a
        /// collection it has just changed would throw.
        /// </summary>
        private void RecursiveDeleteVm(RuleVm parentFolder)
        {
            foreach (RuleVm subfolder in parentFolder.Childrens)
            {
                if (subfolder == _selectedRuleVm) //Если нашли совпадение в поддиректориях
                {
                    parentFolder.Childrens.Remove(subfolder);
                    _deletedRule = true;

                    break;
                }

                RecursiveDeleteVm(subfolder);
            }
        }

        /// <summary>
        /// Walks up through visual parents until it reaches a TreeViewItem, or returns null at the
        /// top of the tree.
        /// </summary>
        private TreeViewItem VisualUpwardSearch(DependencyObject source)
        {
            while (source != null && source is TreeViewItem == false)
                source = VisualTreeHelper.GetParent(source);

            return source as TreeViewItem;
        }
    }
}
