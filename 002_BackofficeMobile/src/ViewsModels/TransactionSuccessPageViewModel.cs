using Xamarin.Forms;
using System.Windows.Input;
using AppCenterEvents;
using Microsoft.AppCenter.Analytics;
using Backoffice_Mobile.Classes.Converters;

namespace Backoffice_Mobile.ViewsModels
{
    public partial class TransactionSuccessPageViewModel : BasePageViewModel
    {        
        #region Fields

            #region Commands

                private ICommand _SubmitCommand;
                public ICommand SubmitCommand { get => _SubmitCommand; private set => _SubmitCommand = value; }

            #endregion

            #region Others

                private string _IconSource;
                private string _Message;
                private string _PreMessage;

            #endregion

        #endregion
        
        #region Constructors

            /// <summary>
            /// Only wires the submit command. The display values come in later through the
            /// write-only setters below.
            /// </summary>
            public TransactionSuccessPageViewModel() : base()
            {
                #region Commands Initialization
            
                    SubmitCommand = new Command(HandleSubmitCommand);

                #endregion
            }

        #endregion

        #region Methods

            #region Getters&Setters

                /// <summary>
                /// Write-only: the value reaches the view only through the "IconSource" change
                /// notification.
                /// </summary>
                public string IconSource
                {
                    set
                    {
                        _IconSource = value;
                        Notify("IconSource");
                    }
                }

                /// <summary>
                /// Write-only: the value reaches the view only through the "Message" change
                /// notification.
                /// </summary>
                public string Message
                {
                    set
                    {
                        _Message = value;
                        Notify("Message");
                    }
                }


                /// <summary>
                /// Write-only: the value reaches the view only through the "PreMessage" change
                /// notification.
                /// </summary>
                public string PreMessage
                {
                    set
                    {
                        _PreMessage = value;
                        Notify("PreMessage");
                    }
                }



            #endregion

        #endregion
    }
}
