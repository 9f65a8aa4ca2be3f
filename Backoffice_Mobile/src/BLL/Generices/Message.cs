using static Backoffice_Mobile.Classes.Enums;

namespace Backoffice_Mobile.BLL.Generices
{
    /// <summary>
    /// Base of every live-feed payload. Reflection is set only on the bare messages built for
    /// delete events, which carry no payload of their own.
    /// </summary>
    public class Message
    {
        public Reflections_Enum Reflection { get; set; }
    }
}
