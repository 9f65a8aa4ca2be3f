/*
 * Holds settings-page state: the constructor sets the page title and reports any exception through
 * ApplicationManager, and DarkMode is a bindable flag that passes only real changes to
 * SetProperty.
 */
using Backoffice_Mobile.Classes;
using System;

namespace Backoffice_Mobile.ViewsModels
{
    public class SettingsPageViewModel : BasePageViewModel
    {
        #region Fields

        private bool _DarkMode;

        #endregion

        #region Ctor

        public SettingsPageViewModel()
        {
            try
            {
                Title = "Settings";
            }
            catch (Exception ex)
            {
                ApplicationManager.HandleException(ex);
            }
        }

        #endregion

        #region Public Properties

        public bool DarkMode { get => _DarkMode; set { if (_DarkMode != value) SetProperty(ref _DarkMode, value); } }

        #endregion
    }
}
