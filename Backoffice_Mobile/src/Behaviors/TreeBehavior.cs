/*
 * Filters an SfTreeView against search-bar text. Empty text puts the full tree source back. Any
 * other text builds a new collection, and GetChildNode walks each top-level node's subtree
 * recursively. A node is added when one of its direct children matches, and the fields compared
 * depend on that node's GroupType. The filtered collection exists only as the tree's new
 * ItemsSource: the FilteredSource parameter is reassigned locally, so the caller's collection is
 * never changed.
 */
using Backoffice_Mobile.Items;
using System;
using System.Collections.ObjectModel;
using Syncfusion.XForms.TreeView;
using Xamarin.Forms;

namespace Backoffice_Mobile.Behaviors
{
    static class TreeBehavior
    {
        #region Methods
        internal static void SearchBar_TextChanged(TextChangedEventArgs e,SfTreeView TreeView, ObservableCollection<TreeNodeItem> _TreeSource, ObservableCollection<TreeNodeItem> FilteredSource)
        {
            // Both null and empty text restore the unfiltered source.
            if (string.IsNullOrEmpty(e.NewTextValue))
            {
                TreeView.ItemsSource = _TreeSource;
            }
            else
            {
                // This assignment replaces the local parameter only. The caller keeps whatever
                // collection it passed in.
                FilteredSource = new ObservableCollection<TreeNodeItem>();
                foreach (TreeNodeItem node in _TreeSource)
                {
                    GetChildNode(node, e.NewTextValue, FilteredSource);
                }
                TreeView.ItemsSource = FilteredSource;
            }
        }

        /// <summary>
        /// Adds node to FilteredSource as soon as one of its children matches, then returns, which
        /// skips the remaining children and any further descent under node. A child that does not
        /// match is searched in turn through the recursive call. Any node's children are scanned
        /// once, so a node is added at most once. A node and one of its descendants can both appear
        /// if an earlier sibling's subtree matched before the match that added the node.
        /// </summary>
        static void GetChildNode(TreeNodeItem node, string searchText, ObservableCollection<TreeNodeItem> FilteredSource)
        {
            foreach (TreeNodeItem Childnode in node.SubItems)
            {
                if (Childnode != null)
                {
                    // The field set is chosen by the parent's GroupType, not the child's. A
                    // default group type compares nothing and only recurses. So, for an Account
                    // parent, a child whose MoneyCurrency is "USD" matches the text "usd" and the
                    // parent is added.
                    switch (node.GroupType)
                    {
                        case Classes.Enums.Nodetype_Enum.Message:
                        {
                            // Only Message children that are not parents themselves are compared.
                            // Parent children are still descended into below.
                            if (!Childnode.IsParent)
                            {
                                if (Childnode.DisplayText.Contains(searchText, StringComparison.InvariantCultureIgnoreCase)
                                    || (Childnode.Subject != null && Childnode.Subject.Contains(searchText, StringComparison.InvariantCultureIgnoreCase))
                                    || (Childnode.CreatedUser != null && Childnode.CreatedUser.Contains(searchText, StringComparison.InvariantCultureIgnoreCase))
                                    || (Childnode.CreatedTime != null && Childnode.CreatedTime.Contains(searchText, StringComparison.InvariantCultureIgnoreCase)))
                                {
                                    FilteredSource.Add(node);
                                    return;
                                }
                            }
                        }
                        break;

                        case Classes.Enums.Nodetype_Enum.Account:
                        {
                            if (Childnode.DisplayText.Contains(searchText, StringComparison.InvariantCultureIgnoreCase)
                                || (Childnode.Id.ToString().Contains(searchText))
                                || (Childnode.MoneyCurrency != null && Childnode.MoneyCurrency.Contains(searchText, StringComparison.InvariantCultureIgnoreCase)))
                            {
                                FilteredSource.Add(node);
                                return;
                            }

                        }
                        break;

                        case Classes.Enums.Nodetype_Enum.Deal:
                        {
                            if (Childnode.DisplayText.Contains(searchText, StringComparison.InvariantCultureIgnoreCase)
                                || (Childnode.Id.ToString().Contains(searchText))
                                || (Childnode.DealAction != null && Childnode.DealAction.Contains(searchText, StringComparison.InvariantCultureIgnoreCase))
                                || (Childnode.OpenedPrice.ToString().Contains(searchText))
                                || (Childnode.ClosedPrice.ToString().Contains(searchText))
                                || (Childnode.Commission.ToString().Contains(searchText))
                                || (Childnode.Profit.ToString().Contains(searchText))
                                || (Childnode.Volume.ToString().Contains(searchText))
                                || (Childnode.Action != null && Childnode.Action.Contains(searchText, StringComparison.InvariantCultureIgnoreCase))
                                || (Childnode.SymbolName != null && Childnode.SymbolName.Contains(searchText, StringComparison.InvariantCultureIgnoreCase))
                                || (Childnode.CommentInfo != null && Childnode.CommentInfo.Contains(searchText, StringComparison.InvariantCultureIgnoreCase))
                                || (Childnode.CreateDate != null && Childnode.CreateDate.Contains(searchText, StringComparison.InvariantCultureIgnoreCase)))
                            {
                                FilteredSource.Add(node);
                                return;
                            }
                        }
                        break;
                        case Classes.Enums.Nodetype_Enum.Order:
                        {
                            if (Childnode.DisplayText.Contains(searchText, StringComparison.InvariantCultureIgnoreCase)
                            || (Childnode.Id.ToString().Contains(searchText))
                            || (Childnode.StopLoss != null && Childnode.StopLoss.Contains(searchText, StringComparison.InvariantCultureIgnoreCase))
                            || (Childnode.TakeProfit != null && Childnode.TakeProfit.Contains(searchText, StringComparison.InvariantCultureIgnoreCase))
                            || (Childnode.OpenedPrice.ToString().Contains(searchText))
                            || (Childnode.MarketPrice.ToString().Contains(searchText))
                            || (Childnode.SlippedPrice.ToString().Contains(searchText))
                            || (Childnode.Volume.ToString().Contains(searchText))
                            || (Childnode.Action != null && Childnode.Action.Contains(searchText, StringComparison.InvariantCultureIgnoreCase))
                            || (Childnode.OrderType != null && Childnode.OrderType.Contains(searchText, StringComparison.InvariantCultureIgnoreCase) || (Childnode.ExecutionType != null && Childnode.ExecutionType.Contains(searchText, StringComparison.InvariantCultureIgnoreCase))
                            || (Childnode.Status != null && Childnode.Status.Contains(searchText, StringComparison.InvariantCultureIgnoreCase)))
                            || (Childnode.SymbolName != null && Childnode.SymbolName.Contains(searchText, StringComparison.InvariantCultureIgnoreCase))
                            || (Childnode.CommentInfo != null && Childnode.CommentInfo.Contains(searchText, StringComparison.InvariantCultureIgnoreCase))
                            || (Childnode.CreateDate != null && Childnode.CreateDate.Contains(searchText, StringComparison.InvariantCultureIgnoreCase)))
                            {
                                FilteredSource.Add(node);
                                return;
                            }
                        }
                        break;
                        default:
                        break;

                    }
                    // This is reached only when the child did not match. The search continues one
                    // level deeper, with the child as the candidate node.
                    GetChildNode(Childnode, searchText, FilteredSource);
                }
            }

        }
        #endregion Methods
    }
}
