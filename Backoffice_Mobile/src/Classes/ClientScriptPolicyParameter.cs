/*
 * Pairs a ClientScriptPolicyParameter_Enum with its display text. The client script policy view
 * model fills its parameter list with these from PolicyBuilder's collection. It also matches this
 * enum's names against policy detail keys when creating a policy.
 */
using System;
using static Backoffice_Mobile.Classes.Enums;
using Newtonsoft.Json;

namespace Backoffice_Mobile.Classes
{
    public class ClientScriptPolicyParameter
    {
        private ClientScriptPolicyParameter_Enum _type;
        private string _description;
        
        public ClientScriptPolicyParameter(ClientScriptPolicyParameter_Enum type, string description)
        {
            Type = type;
            Description = description;
        }

        public ClientScriptPolicyParameter_Enum Type
        {
            get => _type;
            set => _type = value;
        }

        public string Description
        {
            get => _description;
            set => _description = value;
        }
    }
}
