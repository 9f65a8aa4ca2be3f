/*
 * Builds the dealer script and generic policy lists from DealerScriptPolicies and
 * DealerGenericPolicies on CurrentInstance.CurrentServer. Each row becomes a checkable
 * TreeNodeItem. Both Bind methods run on thread-pool threads, collect nodes in a temporary list
 * and publish it with one property assignment. The generic list is first cut to non-inherited rows
 * and sorted by numeric id. UpdateScriptsPolicesMainNodeText writes the checked count into the
 * scripts header node, so it has to follow binding. Search text and the select-all flag are only
 * stored and announced.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using Backoffice_Mobile.BLL.Util;
using Backoffice_Mobile.Classes.Converters;
using Backoffice_Mobile.Items;
using Syncfusion.TreeView.Engine;
using Xamarin.Forms;

namespace Backoffice_Mobile.ViewsModels.Polices
{
    /// <summary>
    /// Dealers Polices ViewModel.
    /// </summary>
    public class DealersPolicesPageViewModel : BasePageViewModel
    {        
        #region Public Fields

            /// <summary>
            /// Copied into every node's ParentID. Nothing here assigns it, so it holds zero and
            /// each ParentID reads "0".
            /// </summary>
            public readonly long MainNodeId;

        #endregion

        #region Private Fields

            #region TreeNodes

                /// <summary>
                /// Both lists are replaced whole by their Bind methods, never edited in place, and
                /// stay null until the first Bind.
                /// </summary>
                private ObservableCollection<TreeNodeItem> _ScriptsPolicesTreeNodes;
                private ObservableCollection<TreeNodeItem> _GenericPolicesTreeNodes;

            #endregion
        #endregion

        #region Public Properties

            #region TreeNodes

                /// <summary>
                /// Nothing in this class assigns this header node, and the update method below
                /// reads it without a check.
                /// </summary>
                public TreeNodeItem ScriptsPolicesMainNode;

            #endregion

            #region SearchBarText

                /// <summary>
                /// Search text is stored and announced only; this class never filters the lists
                /// with it.
                /// </summary>
                private string _ScriptsPolciesSearchBarText;
                private string _GenericPolciesSearchBarText;

                #endregion

                /// <summary>
                /// Backs SelectAllDealerGenericPolicyTreeNodes. Changing it does not touch any
                /// node's check state.
                /// </summary>
                bool _SelectAllDealerGenericPolicyTreeNodes;

        #endregion

        #region Consructors
            /// <summary>
            /// Leaves both tree collections null until a Bind method runs.
            /// </summary>
            public DealersPolicesPageViewModel() : base()
            {
            }


        #endregion

        #region Getters&Setters

            #region TreeNodes

                /// <summary>
                /// Assigning a new list raises a change notification by property name, so a bound
                /// tree switches to the new instance.
                /// </summary>
                public ObservableCollection<TreeNodeItem> ScriptsPolicesTreeNodes
                {
                    get { return _ScriptsPolicesTreeNodes; }
                    set { _ScriptsPolicesTreeNodes = value; Notify("ScriptsPolicesTreeNodes"); }
                }

                public ObservableCollection<TreeNodeItem> GenericPolicesTreeNodes
                {
                    get { return _GenericPolicesTreeNodes; }
                    set { _GenericPolicesTreeNodes = value; Notify("GenericPolicesTreeNodes"); }
                }

                #region Update MainNodeText

                    /// <summary>
                    /// Updates the main node text at the top of the tree.
                    /// </summary>
                    public void UpdateScriptsPolicesMainNodeText()
                    {
                        // There is no null check here, unlike in the client view model. Both
                        // ScriptsPolicesMainNode and the filled tree must exist before this is
                        // called. It counts nodes with the "CheckIcon.png" icon.
                        int selectedNodes = ScriptsPolicesTreeNodes.Where(x => x.Icon == "CheckIcon.png").Count();
                        // Example: with four nodes, three carrying "CheckIcon.png", the name
                        // becomes "Scripts Policies (3 selected)". Only the Icon is counted, not
                        // CheckState.
                        ScriptsPolicesMainNode.Name = "Scripts Policies (" + selectedNodes + " selected)";
                    }


                #endregion

            #endregion

            #region SearchBarText

                public string ScriptsPolciesSearchBarText
                {
                    get { return _ScriptsPolciesSearchBarText; }
                    set
                    {
                        _ScriptsPolciesSearchBarText = value;
                        Notify("ScriptsPolciesSearchBarText");
                    }
                }

                public string GenericPolciesSearchBarText
                {
                    get { return _GenericPolciesSearchBarText; }
                    set
                    {
                        _GenericPolciesSearchBarText = value;
                        Notify("GenericPolciesSearchBarText");
                    }
                }

            #endregion

            public bool SelectAllDealerGenericPolicyTreeNodes
            {
                get { return _SelectAllDealerGenericPolicyTreeNodes; }
                set { _SelectAllDealerGenericPolicyTreeNodes = value; Notify("SelectAllDealerGenericPolicyTreeNodes"); }
            }

        #endregion

        #region Methods

            #region TreeNodes Fill Methods

                /// <summary>
                /// Populates the Scripts Polices Tree using the Existing ScriptPolices in the CurrentInstance.
                /// </summary>
                public void BindScriptsPolices()
                {
                    // Runs on a worker thread, builds the list from DealerScriptPolicies and
                    // assigns it once. On failure the collection is cleared and an alert is
                    // shown.
                    Task.Run(() =>
                    {
                        // The empty list published here is what the view shows while the loop
                        // runs. It is also what the catch block clears.
                        ScriptsPolicesTreeNodes = new ObservableCollection<TreeNodeItem>();

                        try
                        {
                            TreeNodeItem item;
                            // Nodes gather here and are published together, so the view gets one
                            // property change instead of one per item.
                            ObservableCollection<TreeNodeItem> tempScriptsPolicesTreeNodes = new ObservableCollection<TreeNodeItem>();

                            // Order follows the DealerScriptPolicies values as enumerated; this
                            // list is not sorted.
                            foreach (var row in CurrentInstance.CurrentServer.DealerScriptPolicies.Values)
                            {
                                item = new TreeNodeItem();
                                item.ID = row.Id.ToString();
                                item.ParentID = MainNodeId.ToString();
                                item.Name = row.ScriptName;
                                item.Icon = row.Selected ? "CheckIcon.png" : "UncheckedIcon.png";
                                // Icon and CheckState both come from row.Selected, so they agree
                                // when first built.
                                item.CheckState = row.Selected ? CheckBoxState.Checked : CheckBoxState.Unchecked;
                                tempScriptsPolicesTreeNodes.Add(item);
                            }
                            ScriptsPolicesTreeNodes = tempScriptsPolicesTreeNodes;
                        }
                        catch (Exception ex)
                        {
                            // On failure the published list is the empty one from the start of the
                            // task, so the tree ends empty.
                            ScriptsPolicesTreeNodes.Clear();
                            DisplayAlert("Bind dealers err", ex.Message, "OK");
                        }
                    });
                }

                /// <summary>
                /// Populates the Generic Polices Tree using the Existing Policies in the CurrentInstance.
                /// </summary>
                public void BindGenericPolices()
                {
                    // Queued to a thread-pool thread, and the method returns at once without a
                    // completion signal.
                    Task.Run(() =>
                    {
                        GenericPolicesTreeNodes = new ObservableCollection<TreeNodeItem>();

                        try
                        {
                            TreeNodeItem item;

                            ObservableCollection<TreeNodeItem> tempGenericPolicesTreeNodes = new ObservableCollection<TreeNodeItem>();
                            // Inherited dealer generic policies are left out; only rows with
                            // Inherited == false become nodes.
                            foreach (var row in CurrentInstance.CurrentServer.DealerGenericPolicies.Values.Where(x => x.Inherited == false))
                            {
                                item = new TreeNodeItem();
                                item.ID = row.Id.ToString();
                                item.ParentID = MainNodeId.ToString();
                                item.Name = row.Name;
                                item.Icon = row.Selected ? "CheckIcon.png" : "UncheckedIcon.png";
                                item.CheckState = row.Selected ? CheckBoxState.Checked : CheckBoxState.Unchecked;
                                tempGenericPolicesTreeNodes.Add(item);
                            }
                            // Numeric sort on the parsed ID: "15", "3", "120" come out as 3, 15,
                            // 120. A string sort would give "120", "15", "3".
                            GenericPolicesTreeNodes = new ObservableCollection<TreeNodeItem>(tempGenericPolicesTreeNodes.OrderBy(x => Convert.ToInt64(x.ID)).ToList());
                        }
                        catch (Exception ex)
                        {
                            // Any exception from reading or parsing ends here with an empty tree
                            // and an alert carrying the message.
                            GenericPolicesTreeNodes.Clear();
                            DisplayAlert("Bind dealers err", ex.Message, "OK");
                        }
                    });
                }                                

            #endregion

        #endregion
    }
}
