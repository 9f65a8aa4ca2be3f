/*
 * Turns the client policy dictionaries on CurrentInstance.CurrentServer into flat lists of
 * checkable tree nodes. There is one list each for script, generic, robo trader, copier and agent
 * policies. Each Bind method maps every row to a TreeNodeItem and publishes the list through a
 * notifying property: the ID, name, check icon and CheckState come from the row, and the ParentID
 * comes from MainNodeId. The script, robo, copier and agent lists are built on the UI thread
 * through Device.BeginInvokeOnMainThread. The generic list is built on a thread-pool thread, where
 * it is filtered and sorted. The Update methods count checked icons into the header node names, so
 * each one belongs after its matching Bind has run.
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
    /// Clients Polices ViewModel.
    /// </summary>
    public class ClientsPolicesPageViewModel : BasePageViewModel
    {        
        #region Public Fields

            /// <summary>
            /// Copied into the ParentID of every node the Bind methods create, so all nodes in a
            /// list share one parent id. Neither an initializer nor the constructor sets it, so it
            /// holds zero and each ParentID reads "0".
            /// </summary>
            public readonly long MainNodeId;

        #endregion

        #region Private Fields

            #region TreeNodes

                /// <summary>
                /// Backing lists for the trees. Each Bind method replaces the whole collection
                /// through its property instead of reusing the old one. A view bound to the
                /// previous instance only follows along through the property change notification.
                /// </summary>
                private ObservableCollection<TreeNodeItem> _ScriptsPolicesTreeNodes;
                /// <summary>
                /// Holds only non-inherited generic policies, sorted by numeric id. There is no
                /// header node or header update method for this list.
                /// </summary>
                private ObservableCollection<TreeNodeItem> _GenericPolicesTreeNodes;

                private ObservableCollection<TreeNodeItem> _RoboPolicesTreeNodes;
                private ObservableCollection<TreeNodeItem> _CopierPolicesTreeNodes;
                private ObservableCollection<TreeNodeItem> _AgentPolicesTreeNodes;

            #endregion
        #endregion

        #region Public Properties

            #region TreeNodes

                /// <summary>
                /// Header nodes that show the selected count. Nothing in this class assigns them,
                /// so each Update method does nothing until the owner sets the matching node.
                /// </summary>
                public TreeNodeItem ScriptsPolicesMainNode;

                public TreeNodeItem RoboPolicesMainNode;
                public TreeNodeItem CopierPolicesMainNode;
                public TreeNodeItem AgentPolicesMainNode;

            #endregion

            #region SearchBarText

                /// <summary>
                /// Search text for each tree. The properties below only store the value and raise a
                /// notification; this class never filters the node lists with it.
                /// </summary>
                private string _ScriptsPolciesSearchBarText;
                private string _GenericPolciesSearchBarText;
                private string _RoboPolciesSearchBarText;
                private string _CopierPolciesSearchBarText;
                private string _AgentPolciesSearchBarText;

                /// <summary>
                /// Backs SelectAllClientGenericPolicyTreeNodes. It is only stored and announced,
                /// and the node check states are left untouched when it changes.
                /// </summary>
                bool _SelectAllClientGenericPolicyTreeNodes;
                #endregion

        #endregion

        #region Consructors
            /// <summary>
            /// Leaves every tree collection null until a Bind method runs. The Update methods and
            /// anything that reads the lists must wait for binding.
            /// </summary>
            public ClientsPolicesPageViewModel() : base()
            {
            }


        #endregion

        #region Getters&Setters

            #region TreeNodes

                /// <summary>
                /// The setter swaps in the whole list and raises a change notification with the
                /// property name. Items added to the list afterwards are reported through the
                /// collection's own change events instead.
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


                public ObservableCollection<TreeNodeItem> RoboPolicesTreeNodes
                {
                    get { return _RoboPolicesTreeNodes; }
                    set { _RoboPolicesTreeNodes = value; Notify("RoboPolicesTreeNodes"); }
                }

                public ObservableCollection<TreeNodeItem> CopierPolicesTreeNodes
                {
                    get { return _CopierPolicesTreeNodes; }
                    set { _CopierPolicesTreeNodes = value; Notify("CopierPolicesTreeNodes"); }
                }


                public ObservableCollection<TreeNodeItem> AgentPolicesTreeNodes
                {
                    get { return _AgentPolicesTreeNodes; }
                    set { _AgentPolicesTreeNodes = value; Notify("AgentPolicesTreeNodes"); }
                }

                #region Update MainNodeText

                    /// <summary>
                    /// Updates the main node text at the top of the tree.
                    /// </summary>
                    public void UpdateScriptsPolicesMainNodeText()
                    {
                        if (ScriptsPolicesMainNode != null)
                        {
                            // This counts nodes whose Icon is "CheckIcon.png", which the Bind
                            // methods set when row.Selected is true, and shows that number as
                            // "selected". It must run after the tree has been filled, or it throws
                            // on a null collection.
                            int selectedNodes = ScriptsPolicesTreeNodes.Where(x => x.Icon == "CheckIcon.png").Count();
                            // Example: with five script nodes, two of them carrying
                            // "CheckIcon.png", the name becomes "Scripts Policies (2 selected)".
                            // The count reads Icon, not CheckState, so code that toggles a node
                            // must also change its Icon for the number to move.
                            ScriptsPolicesMainNode.Name = "Scripts Policies (" + selectedNodes + " selected)";
                        }
                    }

                    /// <summary>
                    /// Same rule as the scripts header: a null header node skips the update, but a
                    /// null RoboPolicesTreeNodes throws. Call it only after BindRoboPolices has run
                    /// on the UI thread.
                    /// </summary>
                    public void UpdateRoboPolicesMainNodeText()
                    {
                        if (RoboPolicesMainNode != null)
                        {
                            // Counts nodes by the "CheckIcon.png" icon, the same way as the
                            // scripts header.
                            int selectedNodes = RoboPolicesTreeNodes.Where(x => x.Icon == "CheckIcon.png").Count();
                            // Example: for robo rows with Selected true, false, true, the header
                            // reads "Robo Trader Policies (2 selected)".
                            RoboPolicesMainNode.Name = "Robo Trader Policies (" + selectedNodes + " selected)";
                        }
                    }

                    public void UpdateCopierPolicesMainNodeText()
                    {
                        if (CopierPolicesMainNode != null)
                        {
                            // Counts nodes by the "CheckIcon.png" icon, the same way as the
                            // scripts header.
                            int selectedNodes = CopierPolicesTreeNodes.Where(x => x.Icon == "CheckIcon.png").Count();
                            // A null CopierPolicesTreeNodes throws here, so BindCopierPolices has
                            // to have run first.
                            CopierPolicesMainNode.Name = "Copier Policies (" + selectedNodes + " selected)";
                        }
                    }

                    public void UpdateAgentPolicesMainNodeText()
                    {
                        if (AgentPolicesMainNode != null)
                        {
                            // Counts nodes by the "CheckIcon.png" icon, the same way as the
                            // scripts header.
                            int selectedNodes = AgentPolicesTreeNodes.Where(x => x.Icon == "CheckIcon.png").Count();
                            // A null AgentPolicesTreeNodes throws here, so BindAgentPolices has to
                            // have run first.
                            AgentPolicesMainNode.Name = "Agent Policies (" + selectedNodes + " selected)";
                        }
                    }

                #endregion                                

            #endregion

            #region SearchBarText

                /// <summary>
                /// Plain stored value with a notification. There is no equality check, so setting
                /// the same text notifies again.
                /// </summary>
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

                public string RoboPolciesSearchBarText
                {
                    get { return _RoboPolciesSearchBarText; }
                    set
                    {
                        _RoboPolciesSearchBarText = value;
                        Notify("RoboPolciesSearchBarText");
                    }
                }

                public string CopierPolciesSearchBarText
                {
                    get { return _CopierPolciesSearchBarText; }
                    set
                    {
                        _CopierPolciesSearchBarText = value;
                        Notify("CopierPolciesSearchBarText");
                    }
                }

                public string AgentPolciesSearchBarText
                {
                    get { return _AgentPolciesSearchBarText; }
                    set
                    {
                        _AgentPolciesSearchBarText = value;
                        Notify("AgentPolciesSearchBarText");
                    }
                }

            #endregion

            public bool SelectAllClientGenericPolicyTreeNodes
            {
                get { return _SelectAllClientGenericPolicyTreeNodes; }
                set { _SelectAllClientGenericPolicyTreeNodes = value; Notify("SelectAllClientGenericPolicyTreeNodes"); }
            }

        #endregion

        #region Methods


            #region TreeNodes Fill Methods

                /// <summary>
                /// Populates the Scripts Polices Tree using the Existing ScriptPolices in the CurrentInstance.
                /// </summary>
                public void BindScriptsPolices()
                {
                    // Queued on the UI thread and returns at once. The collection is assigned, and
                    // then filled, on the UI thread, and callers are not told when it finishes.
                    Device.BeginInvokeOnMainThread(() =>
                    {
                        // A fresh empty collection is published before the loop. The view sees an
                        // empty tree first, and each Add below reaches it through the collection's
                        // change events.
                        ScriptsPolicesTreeNodes = new ObservableCollection<TreeNodeItem>();

                        try
                        {
                            TreeNodeItem item;

                            // Nodes follow the enumeration order of the ClientScriptPolicies
                            // values. Unlike the generic list, no sorting is applied.
                            foreach (var row in CurrentInstance.CurrentServer.ClientScriptPolicies.Values)
                            {
                                item = new TreeNodeItem();
                                item.ID = row.Id.ToString();
                                item.ParentID = MainNodeId.ToString();                        
                                item.Name = row.ScriptName;
                                // Icon and CheckState are both taken from row.Selected, so they
                                // start in agreement; the header count reads only the Icon.
                                item.Icon = row.Selected ? "CheckIcon.png" : "UncheckedIcon.png";
                                item.CheckState = row.Selected ? CheckBoxState.Checked : CheckBoxState.Unchecked;
                                ScriptsPolicesTreeNodes.Add(item);
                            }
                        }
                        catch(Exception ex) {
                            // Nodes added before the failure are removed, so the tree ends empty
                            // instead of half filled.
                            ScriptsPolicesTreeNodes.Clear();
                            DisplayAlert("Bind clients err", ex.Message, "OK");
                        }
                    });                    
                }

                /// <summary>
                /// Populates the Generic Polices Tree using the Existing Policies in the CurrentInstance.
                /// </summary>
                public void BindGenericPolices()
                {
                    // Queued to a thread-pool thread, and the method returns at once; the caller
                    // is not told when the list is ready.
                    Task.Run(() =>
                    {
                        // Published empty first, so the tree clears right away and the catch block
                        // has a collection to clear if building fails.
                        GenericPolicesTreeNodes = new ObservableCollection<TreeNodeItem>();

                        try
                        {
                            TreeNodeItem item;

                            // Nodes collect in a separate list and are published once at the end.
                            // The view receives the full sorted list in a single property change
                            // instead of item by item.
                            ObservableCollection<TreeNodeItem> tempGenericPolicesTreeNodes = new ObservableCollection<TreeNodeItem>();
                            // Only policies with Inherited == false appear; inherited ones are
                            // left out of this tree.
                            foreach (var row in CurrentInstance.CurrentServer.ClientGenericPolicies.Values.Where(x => x.Inherited == false))
                            {
                                item = new TreeNodeItem();
                                item.ID = row.Id.ToString();
                                item.ParentID = MainNodeId.ToString();
                                item.Name = row.Name;
                                item.Icon = row.Selected ? "CheckIcon.png" : "UncheckedIcon.png";
                                item.CheckState = row.Selected ? CheckBoxState.Checked : CheckBoxState.Unchecked;
                                tempGenericPolicesTreeNodes.Add(item);
                            }
                            // Sorts by the numeric value of ID, not its text. Ids "100", "9" and
                            // "20" come out as 9, 20, 100, where a string sort would give "100",
                            // "20", "9". A non-numeric ID would make Convert.ToInt64 throw and
                            // fall into the catch.
                            GenericPolicesTreeNodes = new ObservableCollection<TreeNodeItem>(tempGenericPolicesTreeNodes.OrderBy(x => Convert.ToInt64(x.ID)).ToList());
                        }
                        catch (Exception ex)
                        {
                            // Clears the published collection, which is the empty one set at the
                            // start of the task, and shows the exception message in an alert.
                            GenericPolicesTreeNodes.Clear();
                            DisplayAlert("Bind clients err", ex.Message, "OK");
                        }
                    });
                    
                }                

                /// <summary>
                /// Populates the Robo Polices Tree using the Existing RoboPolices in the CurrentInstance.
                /// </summary>
                public void BindRoboPolices()
                {
                    // Runs on the UI thread and fills the assigned collection as it goes. On
                    // failure the collection is cleared and an alert is shown.
                    Device.BeginInvokeOnMainThread(() =>
                    {
                        // Published empty before the loop, so nodes appear in the tree one Add at
                        // a time.
                        RoboPolicesTreeNodes = new ObservableCollection<TreeNodeItem>();

                        try
                        {
                            TreeNodeItem item;

                            // Order follows the ClientRoboPolicies values as enumerated, with no
                            // sorting.
                            foreach (var row in CurrentInstance.CurrentServer.ClientRoboPolicies.Values)
                            {
                                item = new TreeNodeItem();
                                item.ID = row.Id.ToString();
                                item.ParentID = MainNodeId.ToString();
                                item.Name = row.Name;
                                item.Icon = row.Selected ? "CheckIcon.png" : "UncheckedIcon.png";
                                item.CheckState = row.Selected ? CheckBoxState.Checked : CheckBoxState.Unchecked;
                                RoboPolicesTreeNodes.Add(item);
                            }
                        }
                        catch (Exception ex)
                        {
                            RoboPolicesTreeNodes.Clear();
                            DisplayAlert("Bind clients err", ex.Message, "OK");
                        }
                    });
                }

                /// <summary>
                /// Populates the Copier Polices Tree using the Existing CopierPolices in the CurrentInstance.
                /// </summary>
                public void BindCopierPolices()
                {
                    // Runs on the UI thread and fills the assigned collection as it goes. On
                    // failure the collection is cleared and an alert is shown.
                    Device.BeginInvokeOnMainThread(() =>
                    {
                        // Published empty before the loop, so nodes appear in the tree one Add at
                        // a time.
                        CopierPolicesTreeNodes = new ObservableCollection<TreeNodeItem>();

                        try
                        {
                            TreeNodeItem item;

                            // Order follows the ClientCopierPolicies values as enumerated, with no
                            // sorting.
                            foreach (var row in CurrentInstance.CurrentServer.ClientCopierPolicies.Values)
                            {
                                item = new TreeNodeItem();
                                item.ID = row.Id.ToString();
                                item.ParentID = MainNodeId.ToString();
                                item.Name = row.Name;
                                item.Icon = row.Selected ? "CheckIcon.png" : "UncheckedIcon.png";
                                item.CheckState = row.Selected ? CheckBoxState.Checked : CheckBoxState.Unchecked;
                                CopierPolicesTreeNodes.Add(item);
                            }
                        }
                        catch (Exception ex)
                        {
                            CopierPolicesTreeNodes.Clear();
                            DisplayAlert("Bind clients err", ex.Message, "OK");
                        }
                    });                    
                }

                /// <summary>
                /// Populates the Agent Polices Tree using the Existing AgentPolices in the CurrentInstance.
                /// </summary>
                public void BindAgentPolices()
                {
                    // Runs on the UI thread and fills the assigned collection as it goes. On
                    // failure the collection is cleared and an alert is shown.
                    Device.BeginInvokeOnMainThread(() =>
                    {
                        // Published empty before the loop, so nodes appear in the tree one Add at
                        // a time.
                        AgentPolicesTreeNodes = new ObservableCollection<TreeNodeItem>();

                        try
                        {

                            TreeNodeItem item;

                            // Order follows the ClientAgentPolicies values as enumerated, with no
                            // sorting.
                            foreach (var row in CurrentInstance.CurrentServer.ClientAgentPolicies.Values)
                            {
                                item = new TreeNodeItem();
                                item.ID = row.Id.ToString();
                                item.ParentID = MainNodeId.ToString();
                                item.Name = row.Name;
                                item.Icon = row.Selected ? "CheckIcon.png" : "UncheckedIcon.png";
                                item.CheckState = row.Selected ? CheckBoxState.Checked : CheckBoxState.Unchecked;
                                AgentPolicesTreeNodes.Add(item);
                            }
                        }
                        catch (Exception ex)
                        {
                            AgentPolicesTreeNodes.Clear();
                            DisplayAlert("Bind clients err", ex.Message, "OK");
                        }
                    });
                    
                }

            #endregion

        #endregion
    }
}
