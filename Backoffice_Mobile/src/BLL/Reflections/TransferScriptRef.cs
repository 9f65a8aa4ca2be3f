/*
 * TransferScriptRef subclasses TransferRef without adding members, and its constructor only calls
 * the base constructor.
 */
namespace Backoffice_Mobile.BLL.Reflections
{
    public class TransferScriptRef : TransferRef
    {
        public TransferScriptRef() : base()
        {

        }

    }
}
