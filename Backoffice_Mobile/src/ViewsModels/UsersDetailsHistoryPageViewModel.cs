/*
 * Drives a report screen that looks up one user's account details. The user is picked through an
 * AutoSuggestBox: typing filters ApplicationManager.Users into suggestions and clears
 * SelectedUser, and choosing a suggestion sets it. Submitting fetches that user's report from the
 * admin service and drops demo accounts unless WithDemoAccounts is on. The rows are mapped to
 * UserDetailsItem, sorted newest first, stored in Data, and the result page is opened. Both
 * commands read the CanExecuteCommands flag, which is off while a request runs.
 */
using Backoffice_Mobile.BLL.Generices;
using Backoffice_Mobile.BLL.Results;
using Backoffice_Mobile.Classes;
using Backoffice_Mobile.Items;
using Backoffice_Mobile.ToastMessage;
using dotMorten.Xamarin.Forms;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms;

namespace Backoffice_Mobile.ViewsModels
{
	public class UsersDetailsHistoryPageViewModel : BasePageViewModel
	{
		private List<UserDetailsItem> _Data;
		private bool _WithDemoAccounts;

		#region Commands

		public ICommand SubmitCommand { private set; get; }

		public ICommand WithDemoAccountsTapGestureRecognizerCommand { private set; get; }

		#endregion

		#region Properties

		public User SelectedUser { set; get; }

		public List<UserDetailsItem> Data
		{
			get => _Data;
			set
			{
				// Compared by reference, so assigning a new list always reaches SetProperty, even
				// when its contents are equal.
				if (_Data != value)
				{
					SetProperty(ref _Data, value);
				}
			}
		}

		#endregion

		#region Constructors

		public UsersDetailsHistoryPageViewModel():base()
		{
			// Both commands read the same CanExecuteCommands flag through CanExecute.
			SubmitCommand = new Command(HandleSubmitCommand, CanExecute);
			WithDemoAccountsTapGestureRecognizerCommand = new Command(HandleWithDemoAccountsTapGestureRecognizerCommand, CanExecute);
		}

		#endregion

		/// <summary>
		/// Submit goes ahead only after a suggestion has been chosen, because typing again clears
		/// SelectedUser.
		/// </summary>
		private bool IsSubmitEnable => SelectedUser != null;


		public bool WithDemoAccounts
		{
			get => _WithDemoAccounts;
			set
			{
				if (_WithDemoAccounts != value)
				{
					SetProperty(ref _WithDemoAccounts, value);
				}
			}
		}


		#region Events

		private void HandleWithDemoAccountsTapGestureRecognizerCommand(object obj)
		{
			try
			{
				// Only flips the flag; Data already loaded is not filtered again, and the new
				// value takes effect at the next submit.
				WithDemoAccounts = !WithDemoAccounts;
			}
			catch (Exception ex)
			{
				ApplicationManager.HandleException(ex);
			}
		}

		private bool CanExecute(object arg)
		{
			return CanExecuteCommands;
		}

		private async void HandleSubmitCommand(object obj)
		{
			// The flag stays off for the whole request and is restored afterwards;
			// SubmitActionAsync catches its own exceptions, so a failed request still reaches the
			// restore.
			CanExecuteCommands = false;
			await SubmitActionAsync();
			CanExecuteCommands = true;
		}
		#endregion

		#region Actions

		private async Task SubmitActionAsync()
		{
			try
			{
				if (IsSubmitEnable)
				{
					// Loading is shown only on this path, and each branch below, the catch
					// included, hides it again.
					DependencyService.Get<IMessage>().ShowLoading();

					ApplicationManager.TrackEvent("Users Details Report");

					MultiRows<UserDetails> response =
                        await ApplicationManager._ArkFactory.AdminService.GetUsersDetailsReportAsync(SelectedUser.Id);

					if (response != null)
					{
						if (response.Success)
						{
							if (response.Data != null)
							{
								// Keeps a row when demo accounts are wanted or the row isn't a
								// demo: with WithDemoAccounts false, 3 rows of which 1 is a demo
								// give 2 items. Some fields change name, such as CreatedBy to
								// CreatedById and CurrenciesPoliciesID to ScriptsPolicyID. If
								// response.Data is null, Data keeps its previous list.
								Data = response.Data.Where(x => WithDemoAccounts || x.IsDemo == false)
									.Select(x => new UserDetailsItem
									{
										UserId = x.UserId,
										FirstName = x.FirstName,
										LastName = x.LastName,
										UserType = x.UserType,
										Username = x.Username,
										AccountId = x.AccountId,
										CreatedById = x.CreatedBy,
										TermsAccepted = x.TermsAccepted,
										TermsAcceptedDate = x.TermsAcceptedDate,
										OpenDate = x.OpenDate,
										Country = x.Country,
										Email = x.Email,
										Mobile = x.Mobile,
										TelephonePass = x.TelephonePass,
										TradingType = x.TradingType,
										GenericPolicyID = x.GenericPoliciesID,
										ScriptsPolicyID = x.CurrenciesPoliciesID,
										RoboDealerPolicyID = x.RoboDealerPoliciesID,
										AccountCopierPolicyID = x.AccountCopierPoliciesID,
										AgentCommissionPolicyID = x.AgentCommissionPoliciesID,
										BlockFrequentTradesSeconds = x.BlockFrequentTradesSeconds,
										Ignoreliquidation = x.IgnoreLiquidation,
										Demo = x.IsDemo,
										AllowMultiSession = x.AllowMultiSession,
										ValidateMoneyBeforeEntry = x.ValidateMoneyBeforeEntry,
										ValidateMoneyBeforeClose = x.ValidateMoneyBeforeClose,
										Locked = x.Locked
									})
									.OrderByDescending(x => x.OpenDate).ToList();
							}

							if (Data.Count() > 0)
							{
								await Shell.Current.GoToAsync(nameof(Views.ReportsViews.ResultsViews.UsersDetailsHistoryResultPage));
							}
							else
							{
								DependencyService.Get<IMessage>().LongAlert("No data to display");
							}
						}
						else
						{
							DependencyService.Get<IMessage>().LongAlert(response.Message);
						}

						// The response is disposed once Data has been built from it.
						response.Dispose();
						response = null;
					}
					else
					{
						DependencyService.Get<IMessage>()
							.LongAlert("Unable To Get Users Details Report, Please Try Again Later.");
					}

					DependencyService.Get<IMessage>().HideLoading();
				}
				else
				{
					DependencyService.Get<IMessage>().LongAlert("Select user please");
				}
			}
			catch(Exception ex)
			{
				DependencyService.Get<IMessage>()
							.LongAlert("Unable To Get Users Details Report, Please Try Again Later.");
				DependencyService.Get<IMessage>().HideLoading();
				ApplicationManager.HandleException(ex);
			}
		}

		#endregion

		#region AutoSuggestion

		internal void AutoSuggestBox_TextChanged(AutoSuggestBox sender, AutoSuggestBoxTextChangedEventArgs args)
		{
			try
			{
				// Reacts only to typing; text set from code, such as in
				// AutoSuggestBox_SuggestionChosen, leaves SelectedUser alone.
				if (args.Reason == AutoSuggestionBoxTextChangeReason.UserInput)
				{
					sender.ItemsSource = null;
					SelectedUser = null;
					if (string.IsNullOrEmpty(sender.Text.Trim()))
					{
						return;
					}

					// Matches the trimmed text as a substring of the account id, or
					// case-insensitively of the username, first name or last name, skipping null
					// names: "12" matches account 3124 and username "Al12".
					IEnumerable<User> Suggestions = ApplicationManager.Users.Values
						.Where(user => user.AccountId
						.ToString().Contains(sender.Text.Trim()) ||
						(user.UserName != null && user.UserName.ToLower().Contains(sender.Text.Trim().ToLower())) ||
						(user.FirstName != null && user.FirstName.ToLower().Contains(sender.Text.Trim().ToLower())) ||
						(user.LastName != null && user.LastName.ToLower().Contains(sender.Text.Trim().ToLower())));
					if (Suggestions != null && Suggestions.Count() > 0)
					{
						// Suggestions are sorted by NodeText, the same text that is written into
						// the box when one is chosen.
						sender.ItemsSource = Suggestions.OrderBy(x => x.NodeText).ToList();
					}
				}
			}
			catch (Exception ex)
			{
				ApplicationManager.HandleException(ex);
			}
		}

		internal void AutoSuggestBox_SuggestionChosen(AutoSuggestBox sender, AutoSuggestBoxSuggestionChosenEventArgs args)
		{
			try
			{
				if (args != null && args.SelectedItem != null)
				{
					SelectedUser = (User)args.SelectedItem;
					sender.Text = SelectedUser.NodeText;
				}
			}
			catch (Exception ex)
			{
				ApplicationManager.HandleException(ex);
			}
		}

		internal void AutoSuggestBox_QuerySubmitted(AutoSuggestBox sender, AutoSuggestBoxQuerySubmittedEventArgs args)
		{
			try
			{
				_ = args.ChosenSuggestion;
			}
			catch (Exception ex)
			{
				ApplicationManager.HandleException(ex);
			}
		}

		#endregion
	}
}
