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
            /// properties below.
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
                /// The value reaches the view through the "IconSource" change
                /// notification.
                /// </summary>
                public string IconSource
                {
                    get => _IconSource;
                    set
                    {
                        _IconSource = value;
                        Notify("IconSource");
                    }
                }

                /// <summary>
                /// The value reaches the view through the "Message" change
                /// notification.
                /// </summary>
                public string Message
                {
                    get => _Message;
                    set
                    {
                        _Message = value;
                        Notify("Message");
                    }
                }


                /// <summary>
                /// The value reaches the view through the "PreMessage" change
                /// notification.
                /// </summary>
                public string PreMessage
                {
                    get => _PreMessage;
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
