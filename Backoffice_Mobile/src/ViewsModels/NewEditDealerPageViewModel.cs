/*
 * Backs a page that creates or edits a user record. Its submit handler validates the form, builds
 * a CreateUpdateUserModel and sends it through ServiceLayer.UsersService.CreateUpdateUserAsync.
 * Shell navigation sets UserId, whose setter calls GetUserForUpdate and FillUsersTrees to populate
 * the country list and the policy node collections from CachingManager and HierarchyInfo. Most
 * other properties are write-only setters that store values in the fields the submit handler reads
 * later. AddNodeId and RemoveNodeId move ids between the client and dealer id lists, and those
 * lists decide which hierarchy nodes feed the merged script and generic trees built on submit. The
 * request result is handled in chained continuations that hide the progress indicator and show
 * alerts on the main thread.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;
using Backoffice_Mobile.BLL.Caching;
using Backoffice_Mobile.BLL.Caching.DealerCachingInfo;
using Backoffice_Mobile.BLL.Helpers;
using Backoffice_Mobile.BLL.Models;
using Backoffice_Mobile.BLL.Results;
using Backoffice_Mobile.Classes;
using Backoffice_Mobile.Configuration;
using Backoffice_Mobile.Items;
using Backoffice_MobileApp.Interfaces;
using Syncfusion.XForms.TreeView;
using Xamarin.Forms;
using Backoffice_Mobile.BLL;
using Backoffice_Mobile.BLL.Enumerations;
using Microsoft.AppCenter.Analytics;
using Backoffice_Mobile.BLL.Common;

namespace Backoffice_Mobile.ViewsModels
{
    [QueryProperty("UserId", "UserId")]
    [QueryProperty("IsAdd", "IsAdd")]
    public partial class NewEditDealerPageViewModel : BasePageViewModel
    {
        #region Fields

        private long ParentId;

        /// <summary>
        /// Shown with the saved credentials in the add-mode success alert and sent as an analytics
        /// property; generatedPassword is only used in that alert.
        /// </summary>
        private string generatedUsername;
        private string generatedPassword;
        /// <summary>
        /// Starts as null and is read only on the edit path of HandleSubmitCommand (Token, Address,
        /// PostCode), so it must be populated before an edit is submitted, or that access throws
        /// NullReferenceException.
        /// </summary>
        GetUserByIDResult getUserByIDResult = null;
        #endregion

        #region Commands
        ICommand _SubmitCommand;

        /// <summary>
        /// Only this class can assign the command because the setter is private; the getter returns
        /// whatever was last stored in _SubmitCommand.
        /// </summary>
        public ICommand SubmitCommand
        {
            get
            {
                return _SubmitCommand;
            }
            private set
            {
                _SubmitCommand = value;
            }
        }
        #endregion

        #region CTOR
        /// <summary>
        /// Does no initialization, so every list and tree field starts null until a property setter
        /// assigns it; for example, AddNodeId needs ClientsNodesIds and DealersNodesIds set first.
        /// </summary>
        public NewEditDealerPageViewModel() 
        { 

        }

        /// <summary>
        /// Runs from the UserId setter right after GetUserForUpdate. Each Fill step replaces one
        /// backing collection, so calling it again discards any nodes added since, such as those
        /// appended by AddNodeId-driven selections or AddNoPrivNodes.
        /// </summary>
        private void FillUsersTrees()
        {
            FillCountries();
            FillUsersInDepartment();

            FillClientScriptsPolicesNodes();
            FillCanControlClientScriptPolicesNodes();
            FillCanControlDealerScriptPolicesNodes();
            FillCanControlClientGenericPolicesNodes();
            FillCanControlDealerGenericPolicesNodes();
            FillCanControlRoboPolicesNodes();
            FillCanControlCopierPolicesNodes();
            FillCanControlAgentPolicesNodes();
            FillGenericPolicesNodes();
        }

        private void FillCountries()
        {
            // The ObservableCollection constructor copies the cached countries into a new
            // collection, so later changes to CachingManager.PropBagInfo.Countries do not appear
            // here unless FillCountries runs again.
            Countries = new ObservableCollection<Country>(CachingManager.PropBagInfo.Countries);
        }

        private void FillClientScriptsPolicesNodes()
        {
            // _GenPolicyTreeNodes takes the client script policy nodes, and AddNoPrivNodes later
            // appends NO_PRIV nodes to this same collection.
            _GenPolicyTreeNodes = HierarchyInfo.GetClientsScriptPolicy();

            // The policy controls are enabled only when at least one node came back; an empty
            // result turns them off.
            IsPolicesEnabled = _GenPolicyTreeNodes.Any();
        }
        private void FillCanControlClientScriptPolicesNodes()
        {
            _CanControlClientScriptPolicyTreeNodes = HierarchyInfo.GetCanControlClientsScriptPolicy();
        }
        private void FillCanControlDealerScriptPolicesNodes()
        {
            _CanControlDealerScriptPolicyTreeNodes = HierarchyInfo.GetCanControlDealerScriptPolicy();
        }
        private void FillCanControlClientGenericPolicesNodes()
        {
            _CanControlClientGenericPolicyTreeNodes = HierarchyInfo.GetCanControlClientGenericPolicy();
        }
        private void FillCanControlDealerGenericPolicesNodes()
        {
            _CanControlDealerGenericPolicyTreeNodes = HierarchyInfo.GetCanControlDealerGenericPolicy();
        }
        private void FillCanControlRoboPolicesNodes()
        {
            _CanControlRoboPolicyTreeNodes = HierarchyInfo.GetCanControlRoboPolicy();
        }
        private void FillCanControlCopierPolicesNodes()
        {
            _CanControlCopierPolicyTreeNodes = HierarchyInfo.GetCanControlCopierPolicy();
        }
        private void FillCanControlAgentPolicesNodes()
        {
            _CanControlAgentPolicyTreeNodes = HierarchyInfo.GetCanControlAgentPolicy();
        }

        private void FillGenericPolicesNodes()
        {
            // _ScriptPolicyTreeNodes takes the generic policy nodes from
            // HierarchyInfo.GetGenericsPolicy.
            _ScriptPolicyTreeNodes = HierarchyInfo.GetGenericsPolicy();
        }
        #endregion

        #region Methods

        /// <summary>
        /// Runs in stages: validation, copying form fields into the model, building merged
        /// can-control trees (department mode only), choosing policies, setting manager-only
        /// groups, adding edit-mode fields, and then the service call. The method does not await
        /// the request. It returns once the call has started, and the continuations below handle
        /// the result.
        /// </summary>
        private async void HandleSubmitCommand(object obj)
        {

            // A true result from CheckContactInfo stops the submit before any other validation or
            // model building.
            if (CheckContactInfo())
            {
                return;
            }

            // Only null is rejected here; an empty string passes this check and is sent as
            // AdminName.
            if (_FirstName == null)
            {
                FirstNameErrorText = Languages.Errors.ErrorRequiredField;
                FirstNameHasError = true;

                // Each early return hides the progress indicator itself, because the continuations
                // that normally hide it are never reached on these paths.
                IProgressIndicator progressIde2 = DependencyService.Get<IProgressIndicator>();
                progressIde2.HideLoading();

                return;
            }
            if (_UserCountry == null)
            {
                CountryErrorText = Languages.Errors.ErrorRequiredField;
                CountryHasError = true;

                IProgressIndicator progressIde2 = DependencyService.Get<IProgressIndicator>();
                progressIde2.HideLoading();

                return;
            }

            // Id and IsAdd come from the Shell query properties, so an add and an edit differ only
            // in these two values and the extra edit-mode fields set further down.
            CreateUpdateUserModel model = new CreateUpdateUserModel
            {
                Id = this._UserId,
                IsAdd = this._IsAdd,
                AddressLine = this._Address,
                AdminName = this._FirstName,
                CountryID = this._UserCountry,
                ManagerPhone = this._Mobile,
                UserEmail = this._Email,
            };

            model.MaxUsers = this._MaxUsers;

            // A missing selection sends null instead of an empty id list.
            model.GenericPolices = _SelectedGenPolicy?.GetChildIds();
            model.ScriptPolices = _SelectedScriptsPolicy?.GetChildIds();
            // The flag sent is the visibility of the second-password field, which
            // CheckCanUpdateAllFields sets to _IsAdd for permitted managers and to false for
            // everyone else.
            model.IsSecondPassEnabled = _IsSecoundPassVisible;
            model.SecondPasword = _SecoundPassword;

            model.IsMultiSessionsUser = _IsMultiSession;
            model.CanTransferMoney = _IsCanTransferMoney;
            model.CanTransferPosition = _IsCanTransferPosition;
            model.ValidateMoneyBeforeEntryOrder = _IsValidateMoneyBeforeEntryOrder;
            model.ValidateMoneyBeforeClose = _IsValidateMoneyBeforeClose;

            model.IsCanApproveCreditTrans = IsCanApproveCreditTrans;

            // Two root nodes collect the script and generic can-control policies from the selected
            // clients and dealers. In edit mode a successful save stores both through ChangetoDLL
            // into the cached user settings.
            TreeNodeItem newScriptTree = new TreeNodeItem();
            TreeNodeItem newGenericsTree = new TreeNodeItem();

            // Department mode merges client and dealer selections into the trees and registers the
            // user as a Client controller. Otherwise the dealer policy trees are used and the two
            // merged trees stay empty.
            if (this._IsDepartmentChecked)
            {
                if (_SelectedClients != null)
                {
                    foreach (var itr in _SelectedClients)
                    {
                        // Only top-level selections are handled here; deeper selected nodes are
                        // reached through _ClientsNodesIds in the next loop.
                        if ((itr as TreeNode).Level == 0)
                        {

                            // The node label is the lookup key; the returned info gives the Id,
                            // ScriptId and GenericId used below.
                            DetailHierarchyInfo item = SaveDetailHierarchyInfo((itr as TreeNode).Label);

                            TreeNodeItem scriptChild = (_CanControlClientScriptPolicyTreeNodes as IEnumerable<TreeNodeItem>).FirstOrDefault(x => x.Id == item.ScriptId);

                            if (scriptChild != null)
                            {
                                if (newScriptTree.children == null)
                                    newScriptTree.children = new System.Collections.Generic.List<TreeNodeItem>();

                                // Each policy is added at the top level at most once. Its parent
                                // is then found among the top-level nodes. Example: child S2 with
                                // parent P1 first gives [S2, P1], and P1 gets an empty children
                                // list. A later child S3 of P1 gives [S2, P1, S3] and appends S3
                                // under P1. Because P1 was added after S2, S2 itself stays only at
                                // the top level.
                                var x = newScriptTree.children.Find(y => y.Id == scriptChild.Id);
                                if (x == null)
                                {
                                    newScriptTree.children.Add(scriptChild);
                                }

                                var parent = newScriptTree.children.Find(y => y.Id == scriptChild.ParentId);
                                if (parent == null)
                                {
                                    TreeNodeItem scriptParentChild = _CanControlClientScriptPolicyTreeNodes.FirstOrDefault(z => z.Id == scriptChild.ParentId);

                                    if (scriptParentChild != null)
                                    {
                                        // The parent's children are replaced with an empty list,
                                        // so only policies merged after this point get attached
                                        // beneath it.
                                        scriptParentChild.children = new System.Collections.Generic.List<TreeNodeItem>();
                                        newScriptTree.children.Add(scriptParentChild);
                                    }
                                }
                                else
                                {
                                    parent.children.Add(scriptChild);
                                }
                            }

                            // Repeats the same merge for the generic policy, using the client
                            // generic can-control nodes and GenericId.
                            TreeNodeItem genericChild = (_CanControlClientGenericPolicyTreeNodes as IEnumerable<TreeNodeItem>).FirstOrDefault(x => x.Id == item.GenericId);

                            if (genericChild != null)
                            {
                                if (newGenericsTree.children == null)
                                    newGenericsTree.children = new System.Collections.Generic.List<TreeNodeItem>();

                                var x = newGenericsTree.children.Find(y => y.Id == genericChild.Id);
                                if (x == null)
                                {
                                    newGenericsTree.children.Add(genericChild);
                                }

                                var parent = newGenericsTree.children.Find(y => y.Id == genericChild.ParentId);
                                if (parent == null)
                                {
                                    TreeNodeItem genericParentChild = _CanControlClientGenericPolicyTreeNodes.FirstOrDefault(z => z.Id == genericChild.ParentId);

                                    if (genericParentChild != null)
                                    {
                                        genericParentChild.children = new System.Collections.Generic.List<TreeNodeItem>();
                                        newGenericsTree.children.Add(genericParentChild);
                                    }
                                }
                                else
                                {
                                    parent.children.Add(genericChild);
                                }
                            }

                            (itr as TreeNode).IsChecked = true;
                            // List.Find returns 0 when no element matches, so an id counts as
                            // present only if it is positive. Removing it here keeps the following
                            // loop from merging the same client a second time.
                            if (_ClientsNodesIds != null)
                            {
                                var node = _ClientsNodesIds.Find(x => x == item.Id);
                                if (node > 0)
                                {
                                    _ClientsNodesIds.Remove(item.Id);
                                }
                            }
                        }
                    }
                }

                // Handles the client ids still listed, meaning the ones not already merged from a
                // top-level selection. Each id is found among the children of a client tree node,
                // that node is marked checked, and the same script and generic merge is applied.
                foreach (var itr in _ClientsNodesIds)
                {
                    TreeNodeItem treeNode = (_ClientsTreeNodes as IEnumerable<TreeNodeItem>)?.FirstOrDefault(x => x.children.Select(y => y.Id).Contains(itr));
                    if (treeNode != null)
                    {
                        // The child list is cast to DetailHierarchyInfo to read ScriptId and
                        // GenericId for the matching id.
                        DetailHierarchyInfo item2 = (treeNode.children as IEnumerable<DetailHierarchyInfo>).FirstOrDefault(z => z.Id == itr);

                        treeNode.IsChecked = true;

                        TreeNodeItem scriptChild = (_CanControlClientScriptPolicyTreeNodes as IEnumerable<TreeNodeItem>).FirstOrDefault(x => x.Id == item2.ScriptId);

                        if (scriptChild != null)
                        {
                            if (newScriptTree.children == null)
                                newScriptTree.children = new System.Collections.Generic.List<TreeNodeItem>();

                            var x = newScriptTree.children.Find(y => y.Id == scriptChild.Id);
                            if (x == null)
                            {
                                newScriptTree.children.Add(scriptChild);
                            }

                            var parent = newScriptTree.children.Find(y => y.Id == scriptChild.ParentId);
                            if (parent == null)
                            {
                                TreeNodeItem scriptParentChild = _CanControlClientScriptPolicyTreeNodes.FirstOrDefault(z => z.Id == scriptChild.ParentId);
                                if (scriptParentChild != null)
                                {
                                    scriptParentChild.children = new System.Collections.Generic.List<TreeNodeItem>();
                                    newScriptTree.children.Add(scriptParentChild);
                                }
                            }
                            else
                            {
                                parent.children.Add(scriptChild);
                            }
                        }

                        TreeNodeItem genericChild = (_CanControlClientGenericPolicyTreeNodes as IEnumerable<TreeNodeItem>).FirstOrDefault(x => x.Id == item2.GenericId);

                        if (genericChild != null)
                        {
                            if (newGenericsTree.children == null)
                                newGenericsTree.children = new System.Collections.Generic.List<TreeNodeItem>();

                            var x = newGenericsTree.children.Find(y => y.Id == genericChild.Id);
                            if (x == null)
                            {
                                newGenericsTree.children.Add(genericChild);
                            }

                            var parent = newGenericsTree.children.Find(y => y.Id == genericChild.ParentId);
                            if (parent == null)
                            {
                                TreeNodeItem genericParentChild = _CanControlClientGenericPolicyTreeNodes.FirstOrDefault(z => z.Id == genericChild.ParentId);

                                if (genericParentChild != null)
                                {
                                    genericParentChild.children = new System.Collections.Generic.List<TreeNodeItem>();
                                    newGenericsTree.children.Add(genericParentChild);
                                }
                            }
                            else
                            {
                                parent.children.Add(genericChild);
                            }
                        }
                    }
                }

                // Dealer ids go through the same merge, but against the dealer script and generic
                // can-control nodes. Their policies land in the same two merged trees as the
                // client ones.
                foreach (var itr in _DealersNodesIds)
                {
                    TreeNodeItem treeNode = _DealersTreeNodes?.FirstOrDefault(x => x.children.Select(y => y.Id).Contains(itr));
                    if (treeNode != null)
                    {
                        DetailHierarchyInfo item3 = (treeNode.children as IEnumerable<DetailHierarchyInfo>).FirstOrDefault(z => z.Id == itr);

                        TreeNodeItem scriptChild = _CanControlDealerScriptPolicyTreeNodes?.FirstOrDefault(x => x.Id == item3.ScriptId);

                        if (scriptChild != null)
                        {
                            if (newScriptTree.children == null)
                                newScriptTree.children = new System.Collections.Generic.List<TreeNodeItem>();

                            var x = newScriptTree.children.Find(y => y.Id == scriptChild.Id);
                            if (x == null)
                            {
                                newScriptTree.children.Add(scriptChild);
                            }

                            var parent = newScriptTree.children.Find(y => y.Id == scriptChild.ParentId);
                            if (parent == null)
                            {
                                TreeNodeItem scriptParentChild = _CanControlDealerScriptPolicyTreeNodes.FirstOrDefault(z => z.Id == scriptChild.ParentId);

                                if (scriptParentChild!= null)
                                {
                                    scriptParentChild.children = new System.Collections.Generic.List<TreeNodeItem>();
                                    newScriptTree.children.Add(scriptParentChild);
                                }
                            }
                            else
                            {
                                parent.children.Add(scriptChild);
                            }
                        }

                        TreeNodeItem genericChild = _CanControlDealerGenericPolicyTreeNodes?.FirstOrDefault(x => x.Id == item3.GenericId);

                        if (genericChild != null)
                        {
                            if (newGenericsTree.children == null)
                                newGenericsTree.children = new System.Collections.Generic.List<TreeNodeItem>();

                            var x = newGenericsTree.children.Find(y => y.Id == genericChild.Id);
                            if (x == null)
                            {
                                newGenericsTree.children.Add(genericChild);
                            }

                            var parent = newGenericsTree.children.Find(y => y.Id == genericChild.ParentId);
                            if (parent == null)
                            {
                                TreeNodeItem genericParentChild = _CanControlDealerGenericPolicyTreeNodes.FirstOrDefault(z => z.Id == genericChild.ParentId);

                                if (genericParentChild != null)
                                {
                                    genericParentChild.children = new System.Collections.Generic.List<TreeNodeItem>();
                                    newGenericsTree.children.Add(genericParentChild);
                                }
                            }
                            else
                            {
                                parent.children.Add(genericChild);
                            }
                        }

                        treeNode.IsChecked = true;
                    }
                }

                model.CanControlRegisterUserType = (short)ERegisterUserType.Client;
                // In department mode the client can-control trees from the separate VM objects
                // decide the policies; the merged trees above are not passed to CheckPolicy.
                model.Policies = CheckPolicy(CanControlClientScriptPolicyVM.TreeNodes, CanControlClientGenericPolicyVM.TreeNodes);

            }
            //Dealer
            else
            {
                model.CanControlRegisterUserType = (short)ERegisterUserType.Dealer;
                model.Policies = CheckPolicy(CanControlDealerScriptPolicyVM.TreeNodes, CanControlDealerGenericPolicyVM.TreeNodes);
            }
            // A null result from CheckPolicy makes the method inject the NO_PRIV nodes and retry
            // on the trees of the branch that produced the null.
            if (model.Policies == null)
            {
                // In addition of parent and child policies.
                // Check Policies With NoPriv.
                AddNoPrivNodes();

                // The retry picks its tree pair from the register type set above, so it checks the
                // same branch that produced the null.
                model.Policies = model.CanControlRegisterUserType == (short)ERegisterUserType.Dealer
                    ? CheckPolicy(CanControlDealerScriptPolicyVM.TreeNodes, CanControlDealerGenericPolicyVM.TreeNodes)
                    : CheckPolicy(CanControlClientScriptPolicyVM.TreeNodes, CanControlClientGenericPolicyVM.TreeNodes);
            }

            // Only a Manager gets robo, copier and agent groups. In this case each
            // IsXxxPolicyTreeVisible is itself true only for a Manager, so all three flags are
            // true and CheckPolicyPoints always runs for the three trees. Every other user type
            // sends all three as false.
            switch (AppSettings.User.RegisterUserType)
            {
                case (short)ERegisterUserType.Manager:
                    model.CanControlRoboGroups = IsRoboPolicyTreeVisible;
                    if (model.CanControlRoboGroups)
                    {
                        model.Robo = CheckPolicyPoints(_CanControlRoboPolicyTreeNodes);
                    }
                    model.CanControlCopierGroups = IsCopierPolicyTreeVisible;
                    if (model.CanControlCopierGroups)
                    {
                        model.Copier = CheckPolicyPoints(_CanControlCopierPolicyTreeNodes);
                    }
                    model.CanControlAgentGroups = IsAgentPolicyTreeVisible;
                    if (model.CanControlAgentGroups)
                    {
                        model.Agent = CheckPolicyPoints(_CanControlAgentPolicyTreeNodes);
                    }

                    break;
                default:
                    model.CanControlRoboGroups = false;
                    model.CanControlCopierGroups = false;
                    model.CanControlAgentGroups = false;
                    break;
            }


            // Each top-level dealer selection whose id is not already in the client list is passed
            // to SaveDetailHierarchyInfo; the returned info is not used.
            if (_SelectedDealers != null)
            {
                foreach (var itr in _SelectedDealers)
                {
                    if ((itr as TreeNode).Level == 0 && !_ClientsNodesIds.Contains((itr as DetailHierarchyInfo).Id))
                    {
                        SaveDetailHierarchyInfo((itr as TreeNode).Label);
                    }
                }
            }

            // Edit mode adds the token and the existing postal address and code from
            // getUserByIDResult, and sends the typed username, password and force-change flag.
            if (!_IsAdd)
            {
                model.Token = getUserByIDResult.Token;
                model.Username = this._Username;
                model.Password = this._Password;
                model.AdminName = this._FirstName;
                model.CountryID = model.CountryID;
                model.AddressLine = this._Address;
                model.UserEmail = this._Email;
                model.ForceChangePassword = this._IsForceChangePassword;
                model.PostalAddress = getUserByIDResult.Address;
                model.PostalCode = getUserByIDResult.PostCode;
                model.ManagerPhone = this._Mobile;
            }

            try
            {
                // CreateUpdateUserAsync is not awaited, so this try block only catches exceptions
                // thrown while starting the call. Results are handled in the first continuation,
                // and the second one inspects that continuation's own task.
                ServiceLayer.UsersService.CreateUpdateUserAsync(model).ContinueWith(async task =>
                    {
                        // A completed request with a failure status hides the progress indicator,
                        // logs the server message and shows it through GetCommonMessage, and does
                        // not navigate away.
                        if (!task.Result.IsSuccessStatusCode)
                        {
                            IProgressIndicator progressIde2 = DependencyService.Get<IProgressIndicator>();
                            progressIde2.HideLoading();
                            // Analytics and alerts run on the main thread because the continuation
                            // may run on a thread-pool thread.
                            Device.BeginInvokeOnMainThread(async () =>
                            {
                                // Analytics
                                Analytics.TrackEvent(TrackConsts.ClickAlerBad, new Dictionary<string, string>
                                 {
                                    {"Action", "NewEditDealerPage Submit Alert" },
                                    {"Description", $"NewEditDealerPage Msg: {task.Result.Message}" }
                                 });

                                await Application.Current.MainPage.DisplayAlert(
                                    LanguageResourses.Dealers,
                                    task.Result.Message.GetCommonMessage(),
                                  "Ok");
                            });
                        }
                        else
                        {
                            // On success the progress indicator is hidden. The alert and
                            // back-navigation are queued to the main thread, and the edit-mode
                            // cache update continues on this thread without waiting for them.
                            IProgressIndicator progressIde2 = DependencyService.Get<IProgressIndicator>();
                            progressIde2.HideLoading();
                            Device.BeginInvokeOnMainThread(async () =>
                            {
                                // Analytics
                                Analytics.TrackEvent(TrackConsts.PoPPageVisited, new Dictionary<string, string>
                                {
                                {"IsAdd", this._IsAdd.ToString()},
                                {"Generated Username", this.generatedUsername}
                                });

                                // In add mode the success text is followed by a new line and the
                                // values of generatedUsername and generatedPassword; edits show
                                // only the localized success text.
                                await Application.Current.MainPage.DisplayAlert(
                                              LanguageResourses.Dealers,
                                              this._IsAdd
                                              ? LanguageResourses.Save_Success + $" {System.Environment.NewLine} ðŸ‘¤ðŸ”’Username: {this.generatedUsername} " + $"ðŸ”‘Password: {this.generatedPassword}"
                                              : LanguageResourses.Save_Success,
                                              "Ok");

                                // Goes back one level in the Shell stack, and only after the alert
                                // has been dismissed.
                                await Shell.Current.GoToAsync("..");
                            });

                            if (!_IsAdd)
                            {
                                // Only edits refresh the hierarchy and overwrite the cached
                                // can-control trees with the two merged trees built before the
                                // request.
                                UpdateDetailHierarchy();

                                var user = await ServiceLayer.UsersService.GetByIDAsync(model.Id);
                                AppSettings.UpdateUserCanControlTreeCachingInfo(
                                    newScriptTree.ChangetoDLL(),
                                    newGenericsTree.ChangetoDLL()
                                    );
                            }
                        }
                    })
                    .ContinueWith(task2 =>
                    {
                        // Builds one message from the exception chain: the aggregate's message
                        // first, then each inner message after "; ". With inner messages A and B
                        // the text is the outer message followed by "; A; B", and err ends up as
                        // the last inner exception.
                        if (task2.IsFaulted)
                        {
                            string txtError = task2.Exception.Message;
                            Exception err = task2.Exception;
                            if (task2.Exception.InnerExceptions != null)
                            {
                                foreach (Exception e in task2.Exception.InnerExceptions)
                                {
                                    txtError += "; " + e.Message;
                                    err = e;
                                }
                            }

                            IProgressIndicator progressIde2 = DependencyService.Get<IProgressIndicator>();
                            progressIde2.HideLoading();

                            Device.BeginInvokeOnMainThread(async () =>
                            {
                                // Analytics
                                Analytics.TrackEvent(TrackConsts.ClickAlerBad, new Dictionary<string, string>
                                 {
                                    {"Action", "NewEditDealerPage Submit Alert" },
                                    {"Description", $"NewEditDealerPage Exception: {txtError}" }
                                 });

                                await Application.Current.MainPage.DisplayAlert(
                                        LanguageResourses.Error_Title,
                                        txtError,
                                        LanguageResourses.Error_Dialog_Ok
                                        );
                            });
                        }
                    });

            }
            catch (Exception ex)
            {
                // A synchronous failure while starting the request still hides the progress
                // indicator and shows the exception message in an error alert on the main thread.
                IProgressIndicator progressIde2 = DependencyService.Get<IProgressIndicator>();
                progressIde2.HideLoading();

                Device.BeginInvokeOnMainThread(async () =>
                {
                    // Analytics
                    Analytics.TrackEvent(TrackConsts.ClickAlerBad, new Dictionary<string, string>
                                 {
                                    {"Action", "Marketing Submit Alert" },
                                    {"Description", $"Marketing Exception: {ex.Message}" }
                                 });

                    await Application.Current.MainPage.DisplayAlert(
                                       LanguageResourses.Error_Title,
                                        ex.Message,
                                        LanguageResourses.Error_Dialog_Ok
                                        );
                });
            }
        }

        /// <summary>
        /// The white-label option is shown only to a Manager who also holds the ClonePage master
        /// privilege; any other combination hides it.
        /// </summary>
        private void HandleWhiteLabelVisibility()
        {
            bool check = GlobalConfig.CheckMasterPrivilege(Backoffice_Mobile.BLL.Enumerations.EMPrivKey.ClonePage);
            if (AppSettings.User.RegisterUserType == (short)ERegisterUserType.Manager && check)
            {
                IsWhiteLabelVisible = true;
            }
            else
            {
                IsWhiteLabelVisible = false;
            }
        }

        /// <summary>
        /// Applies the same Manager plus ClonePage test as HandleWhiteLabelVisibility to enable or
        /// disable every editable group together. A permitted manager sees the second-password
        /// field only when adding.
        /// </summary>
        private void CheckCanUpdateAllFields()
        {
            bool check = GlobalConfig.CheckMasterPrivilege(Backoffice_Mobile.BLL.Enumerations.EMPrivKey.ClonePage);
            if (AppSettings.User.RegisterUserType == (short)ERegisterUserType.Manager && check)
            {
                this.IsFirstNameEnabled = true;
                this.IsLastNameEnabled = true;
                this.IsUsernameEnabled = true;
                this.IsSecoundPassVisible = this._IsAdd;
                this.IsSecoundPasswordEnabled = true;
                this.IsYesNoPropEnabled = true;
                this.IsContactInfoEnabled = true;
                this.IsPrivGroupEnabled = true;
                this.IsCheckDepartmentEnabled = true;
            }
            else
            {
                this.IsFirstNameEnabled = false;
                this.IsLastNameEnabled = false;
                this.IsUsernameEnabled = false;
                this.IsSecoundPassVisible = false;
                this.IsSecoundPasswordEnabled = false;
                this.IsYesNoPropEnabled = false;
                this.IsContactInfoEnabled = false;
                this.IsPrivGroupEnabled = false;
                this.IsCheckDepartmentEnabled = false;
            }

            // Runs after the block above and overrides parts of it by register type. A Dealer
            // always loses the department checkbox and leaves the transfer visibility unchanged. A
            // Manager sees both transfer options even without ClonePage, while name and contact
            // fields stay disabled. Any other type has the transfer options hidden.
            if (AppSettings.User.RegisterUserType == (short)ERegisterUserType.Dealer)
                IsCheckDepartmentEnabled = false;
            else if (AppSettings.User.RegisterUserType == (short)ERegisterUserType.Manager)
            {
                IsCanTransferMoneyVisible = true;
                IsCanTransferPositionVisible = true;
            }
            else
            {
                IsCanTransferMoneyVisible = false;
                IsCanTransferPositionVisible = false;
            }
        }

        /// <summary>
        /// Looks for a NO_PRIV node in the client script and client generic can-control nodes. Each
        /// one found is marked checked and appended to _GenPolicyTreeNodes. A History entry with
        /// the same key records the injection, so repeated calls never append the same node twice.
        /// </summary>
        private void AddNoPrivNodes()
        {
            var scriptPrivNoPriv = _CanControlClientScriptPolicyTreeNodes.FirstOrDefault(x => x.PrivilegeKey == "NO_PRIV");
            if (scriptPrivNoPriv != null)
            {
                // Creating the history list on first use lets the NO_PRIV lookup below run on
                // nodes that had no history.
                if (scriptPrivNoPriv.history == null)
                {
                    scriptPrivNoPriv.history = new List<History>();
                }
                var historyNoPriv = scriptPrivNoPriv.history.FirstOrDefault(x => x.PrivilegeKey == "NO_PRIV");
                if (historyNoPriv == null)
                {
                    scriptPrivNoPriv.IsChecked = true;
                    scriptPrivNoPriv.history.Add(new History { PrivilegeKey = "NO_PRIV" });

                    _GenPolicyTreeNodes.Add(scriptPrivNoPriv);
                }
            }

            var genericPrivNoPriv = _CanControlClientGenericPolicyTreeNodes.FirstOrDefault(x => x.PrivilegeKey == "NO_PRIV");
            if (genericPrivNoPriv != null)
            {
                if (genericPrivNoPriv.history == null)
                {
                    genericPrivNoPriv.history = new List<History>();
                }
                var historyNoPriv = genericPrivNoPriv.history.FirstOrDefault(x => x.PrivilegeKey == "NO_PRIV");
                if (historyNoPriv == null)
                {
                    genericPrivNoPriv.IsChecked = true;
                    genericPrivNoPriv.history.Add(new History { PrivilegeKey = "NO_PRIV" });

                    _GenPolicyTreeNodes.Add(genericPrivNoPriv);
                }
            }
        }

        /// <summary>
        /// When flag is false, the id moves into the client list: it is added if missing and
        /// removed from the dealer list. For example, id 7 held by dealers gives clients [7] and
        /// dealers []. With flag true only the label is refreshed. Because Find returns 0 for a
        /// missing value, ids must be positive to be detected.
        /// </summary>
        internal void AddNodeId(long id, bool flag)
        {
            if (flag == false)
            {
                var node = _ClientsNodesIds.Find(x => x == id);
                if (node == 0)
                {
                    _ClientsNodesIds.Add(id);
                }

                node = _DealersNodesIds.Find(x => x == id);
                if (node > 0)
                {
                    _DealersNodesIds.Remove(id);
                }
            }

            UpdateClientsTreeLabel();
        }

        /// <summary>
        /// This mirrors AddNodeId: flag true moves the id from the client list into the dealer
        /// list, and either flag value refreshes the dealer label.
        /// </summary>
        internal void RemoveNodeId(long id, bool flag)
        {
            if (flag == true)
            {
                var node = _DealersNodesIds.Find(x => x == id);
                if (node == 0)
                {
                    _DealersNodesIds.Add(id);
                }

                node = _ClientsNodesIds.Find(x => x == id);
                if (node > 0)
                {
                    _ClientsNodesIds.Remove(id);
                }
            }

            UpdateDealersTreeLabel();
        }

        private void UpdateClientsTreeLabel()
        {
            // The label combines the localized client type name with the current count of client
            // ids, so it changes after every AddNodeId call.
            ClientsTreeLabel = string.Format("{0} ({1} ðŸ‘¤s)", Languages.Dealers.Register_Type_Client, _ClientsNodesIds.Count);
        }

        private void UpdateDealersTreeLabel()
        {
            // Same format as the client label, counting _DealersNodesIds, and refreshed after
            // every RemoveNodeId call.
            DealersTreeLabel = string.Format("{0} ({1} ðŸ‘¤s)", Languages.Dealers.Register_Type_Dealer, _DealersNodesIds.Count);
        }
        #endregion

        #region Props
        /// <summary>
        /// The backing fields for the tree collections are read by the submit handler and the Fill
        /// methods. Their public properties only have setters, which replace the stored collection.
        /// </summary>
        ObservableCollection<TreeNodeItem> _GenPolicyTreeNodes;
        public ObservableCollection<TreeNodeItem> GenPolicyTreeNodes { set { _GenPolicyTreeNodes = value; } }

        ObservableCollection<TreeNodeItem> _ScriptPolicyTreeNodes;
        public ObservableCollection<TreeNodeItem> ScriptPolicyTreeNodes { set { _ScriptPolicyTreeNodes = value; } }
        ObservableCollection<TreeNodeItem> _CanControlClientScriptPolicyTreeNodes;
        public ObservableCollection<TreeNodeItem> CanControlClientScriptPolicyTreeNodes { set { _CanControlClientScriptPolicyTreeNodes = value; } }
        ObservableCollection<TreeNodeItem> _CanControlDealerScriptPolicyTreeNodes;
        public ObservableCollection<TreeNodeItem> CanControlDealerScriptPolicyTreeNodes { set { _CanControlDealerScriptPolicyTreeNodes = value; } }
        ObservableCollection<TreeNodeItem> _CanControlClientGenericPolicyTreeNodes;
        public ObservableCollection<TreeNodeItem> CanControlClientGenericPolicyTreeNodes { set { _CanControlClientGenericPolicyTreeNodes = value; } }
        ObservableCollection<TreeNodeItem> _CanControlDealerGenericPolicyTreeNodes;
        public ObservableCollection<TreeNodeItem> CanControlDealerGenericPolicyTreeNodes { set { _CanControlDealerGenericPolicyTreeNodes = value; } }
        ObservableCollection<TreeNodeItem> _CanControlRoboPolicyTreeNodes;
        public ObservableCollection<TreeNodeItem> CanControlRoboPolicyTreeNodes { set { _CanControlRoboPolicyTreeNodes = value; } }
        ObservableCollection<TreeNodeItem> _CanControlCopierPolicyTreeNodes;
        public ObservableCollection<TreeNodeItem> CanControlCopierPolicyTreeNodes { set { _CanControlCopierPolicyTreeNodes = value; } }
        ObservableCollection<TreeNodeItem> _CanControlAgentPolicyTreeNodes;
        public ObservableCollection<TreeNodeItem> CanControlAgentPolicyTreeNodes { set { _CanControlAgentPolicyTreeNodes = value; } }

        ObservableCollection<TreeNodeItem> _ClientsTreeNodes;
        public ObservableCollection<TreeNodeItem> ClientsTreeNodes { set { _ClientsTreeNodes = value; } }
        ObservableCollection<TreeNodeItem> _DealersTreeNodes;
        public ObservableCollection<TreeNodeItem> DealersTreeNodes { set { _DealersTreeNodes = value; } }

        ObservableCollection<Country> _Countries;
        public ObservableCollection<Country> Countries { set { _Countries = value; } }

        string _HeaderText;

        public string HeaderText { set { _HeaderText = value; } }
        long _UserId;
        /// <summary>
        /// Setting the id triggers loading. The subtitle becomes "#" plus the id, so 42 gives
        /// "#42". Then GetUserForUpdate and FillUsersTrees run in that order, which makes each
        /// assignment reload the trees.
        /// </summary>
        public long UserId { set {

                this._UserId = value;
                PageSubTitle = "#" + _UserId;
                this.GetUserForUpdate();
                FillUsersTrees();
            }
        }
        bool _IsAdd;
        public bool IsAdd { set { _IsAdd = value; } }

        /// <summary>
        /// Stored as a string and sent unchanged as CountryID; a null value blocks submission with
        /// the country error.
        /// </summary>
        string _UserCountry;
        public string UserCountry { set { _UserCountry = value; } }
        string _FirstNameErrorText;
        public string FirstNameErrorText { set { _FirstNameErrorText = value; } }
        bool _FirstNameHasError;
        public bool FirstNameHasError { set { _FirstNameHasError = value; } }

        bool _IsDepartmentChecked;
        /// <summary>
        /// Chooses the submit branch: true merges the selected clients and dealers and registers
        /// the user as a Client controller, false uses the dealer policy trees.
        /// </summary>
        public bool IsDepartmentChecked { set { _IsDepartmentChecked = value; } }

        bool _IsForceChangePassword;
        public bool IsForceChangePassword { set { _IsForceChangePassword = value; } }

        bool _IsCheckDepartmentEnabled;
        public bool IsCheckDepartmentEnabled { set { _IsCheckDepartmentEnabled = value; } }

        bool _IsWhiteLabelVisible;
        public bool IsWhiteLabelVisible { set { _IsWhiteLabelVisible = value; } }

        bool _IsWhiteLabel;
        public bool IsWhiteLabel { set { _IsWhiteLabel = value; } }

        TreeNodeItem _SelectedGenPolicy;
        public TreeNodeItem SelectedGenPolicy { set { _SelectedGenPolicy = value; } }

        string _GenPolicyLabel;
        public string GenPolicyLabel { set { _GenPolicyLabel = value; } }

        TreeNodeItem _SelectedScriptsPolicy;
        public TreeNodeItem SelectedScriptsPolicy { set { _SelectedScriptsPolicy = value; } }

        string _ScriptsPolicyLabel;
        public string ScriptsPolicyLabel { set { _ScriptsPolicyLabel = value; } }

        /// <summary>
        /// The items are treated as TreeNode for level, label and checked state during submit.
        /// </summary>
        ObservableCollection<object> _SelectedClients;
        public ObservableCollection<object> SelectedClients { set { _SelectedClients = value; } }

        ObservableCollection<object> _SelectedDealers;
        public ObservableCollection<object> SelectedDealers { set { _SelectedDealers = value; } }

        string _ClientsTreeLabel;
        public string ClientsTreeLabel { set { _ClientsTreeLabel = value; } }

        string _DealersTreeLabel;
        public string DealersTreeLabel { set { _DealersTreeLabel = value; } }

        /// <summary>
        /// The private setters mean only this class can replace the id lists. AddNodeId and
        /// RemoveNodeId keep each id in at most one of the two lists.
        /// </summary>
        List<long> _ClientsNodesIds;
        private List<long> ClientsNodesIds { set { _ClientsNodesIds = value; } }

        List<long> _DealersNodesIds;
        private List<long> DealersNodesIds { set { _DealersNodesIds = value; } }

        string _FirstName;
        public string FirstName { set { _FirstName = value; } }

        string _Username;
        public string Username { set { _Username = value; } }

        string _Email;
        public string Email { set { _Email = value; } }

        string _Mobile;
        public string Mobile { set { _Mobile = value; } }

        string _Address;
        public string Address { set { _Address = value; } }

        string _Password;
        public string Password { set { _Password = value; } }

        bool _IsFirstNameEnabled;
        public bool IsFirstNameEnabled { set { _IsFirstNameEnabled = value; } }

        bool _IsLastNameEnabled;
        public bool IsLastNameEnabled { set { _IsLastNameEnabled = value; } }

        bool _IsUsernameEnabled;
        public bool IsUsernameEnabled { set { _IsUsernameEnabled = value; } }

        bool _IsSecoundPasswordEnabled;
        public bool IsSecoundPasswordEnabled { set { _IsSecoundPasswordEnabled = value; } }

        bool _IsYesNoPropEnabled;
        public bool IsYesNoPropEnabled { set { _IsYesNoPropEnabled = value; } }

        bool _IsContactInfoEnabled;
        public bool IsContactInfoEnabled { set { _IsContactInfoEnabled = value; } }

        bool _IsPrivGroupEnabled;
        public bool IsPrivGroupEnabled { set { _IsPrivGroupEnabled = value; } }

        bool _IsPolicesEnabled;

        public bool IsPolicesEnabled { set { _IsPolicesEnabled = value; } }

        string _LastName;
        public string LastName { set { _LastName = value; } }

        bool _IsMultiSession;
        public bool IsMultiSession { set { _IsMultiSession = value; } }

        bool _IsMultiSessionEnabled;
        public bool IsMultiSessionEnabled { set { _IsMultiSessionEnabled = value; } }

        bool _IsCanTransferMoney;
        public bool IsCanTransferMoney { set { _IsCanTransferMoney = value; } }

        bool _IsCanTransferPosition;
        public bool IsCanTransferPosition { set { _IsCanTransferPosition = value; } }

        bool _IsCanTransferMoneyVisible;
        public bool IsCanTransferMoneyVisible { set { _IsCanTransferMoneyVisible = value; } }

        bool _IsCanTransferPositionVisible;
        public bool IsCanTransferPositionVisible { set { _IsCanTransferPositionVisible = value; } }

        bool _IsValidateMoneyBeforeEntryOrder;
        public bool IsValidateMoneyBeforeEntryOrder { set { _IsValidateMoneyBeforeEntryOrder = value; } }

        bool _IsValidateMoneyBeforeClose;
        public bool IsValidateMoneyBeforeClose { set { _IsValidateMoneyBeforeClose = value; } }

        string _CountryErrorText;
        public string CountryErrorText { set { _CountryErrorText = value; } }

        bool _CountryHasError;
        public bool CountryHasError { set { _CountryHasError = value; } }

        long _MaxUsers;
        public long MaxUsers { set { _MaxUsers = value; } }

        /// <summary>
        /// These three flags are recomputed on every read from the current user's register type,
        /// and they also decide the robo, copier and agent parts of the submit model.
        /// </summary>
        public bool IsRoboPolicyTreeVisible => AppSettings.User.RegisterUserType == (short)ERegisterUserType.Manager;

        public bool IsCopierPolicyTreeVisible => AppSettings.User.RegisterUserType == (short)ERegisterUserType.Manager;

        public bool IsAgentPolicyTreeVisible => AppSettings.User.RegisterUserType == (short)ERegisterUserType.Manager;

        bool _SelectAllCanControlClientGenericPolicyTreeNodes;
        public bool SelectAllCanControlClientGenericPolicyTreeNodes
        {
            set { _SelectAllCanControlClientGenericPolicyTreeNodes = value; }
        }

        bool _SelectAllCanControlDealerGenericPolicyTreeNodes;
        public bool SelectAllCanControlDealerGenericPolicyTreeNodes
        {
            set { _SelectAllCanControlDealerGenericPolicyTreeNodes = value; }
        }


        /// <summary>
        /// Holds the second-password visibility and is also sent as model.IsSecondPassEnabled, so
        /// hiding the field turns the second password off in the request.
        /// </summary>
        bool _IsSecoundPassVisible;

        public bool IsSecoundPassVisible
        {
            set { _IsSecoundPassVisible = value; }
        }

        string _SecoundPassword;

        public string SecoundPassword
        {
            set { _SecoundPassword = value; }
        }
        #endregion
    }
}
