/*
 * Holds a policy's id and name as read from JSON and decides whether the signed-in application
 * user may control that policy. IsPermission picks the user's id list that matches the given
 * policy type. It grants access when that list contains -1 or this policy's Id. A missing user, a
 * null list, a type with no case or a thrown exception all end in false. The disposal methods hold
 * no resources and only set a flag.
 */
using Backoffice_Mobile.BLL.Generices;
using Backoffice_Mobile.Classes;
using static Backoffice_Mobile.Classes.Enums;
using Newtonsoft.Json;
using System;

namespace Backoffice_Mobile.BLL.Results
{
   public class BasePolicy : Message, IDisposable
   {
      private bool _disposed = false;
      
      #region Properties
      [JsonProperty("id")]
      public long Id { get; set; }

      [JsonProperty("policyName")]
      public string Name { get; set; }
      #endregion

      #region Methods
      /// <summary>
      /// Each case below repeats one test against a different list on ApplicationManager.appUser,
      /// so a new policy type needs its own case here or it falls through to false.
      /// </summary>
      public bool IsPermission (PolicyType_Enum type)
      {
         try
         {
            // Returning here keeps every later case from dereferencing a missing user.
            if (ApplicationManager.appUser == null) { return false; }

            switch (type)
            {
               case PolicyType_Enum.DealerGeneric:
                  // The null-conditional Contains compared with true turns a null list into false
                  // instead of an exception. For example, Id 7 passes with a list of [3, 7], and
                  // any Id passes with a list holding -1.
                  if (ApplicationManager.appUser.CanControlDealerGenericPoliciesIds?.Contains(-1) == true || 
                      ApplicationManager.appUser.CanControlDealerGenericPoliciesIds?.Contains(this.Id) == true)
                     return true;

                  // Breaking instead of returning sends a failed check down to the shared return
                  // false at the end.
                  break;

               case PolicyType_Enum.DealerScript:
                  if (ApplicationManager.appUser.CanControlDealerScriptsPoliciesIds?.Contains(-1) == true || 
                      ApplicationManager.appUser.CanControlDealerScriptsPoliciesIds?.Contains(this.Id) == true)
                  return true;

                  break;


               case PolicyType_Enum.ClientGeneric:
                  if (ApplicationManager.appUser.CanControlClientGenericPoliciesIds?.Contains(-1) == true ||
                      ApplicationManager.appUser.CanControlClientGenericPoliciesIds?.Contains(this.Id) == true)
                     return true;

                  break;

               case PolicyType_Enum.ClientScript:

                  if (ApplicationManager.appUser.CanControlClientScriptsPoliciesIds?.Contains(-1) == true ||
                      ApplicationManager.appUser.CanControlClientScriptsPoliciesIds?.Contains(this.Id) == true)
                     return true;

                  break;


               case PolicyType_Enum.Robo:

                  if (ApplicationManager.appUser.CanControlRoboDealerPoliciesIds?.Contains(-1) == true ||
                      ApplicationManager.appUser.CanControlRoboDealerPoliciesIds?.Contains(this.Id) == true)
                     return true;

                  break;

               case PolicyType_Enum.Copier:

                  if (ApplicationManager.appUser.CanControlAccountCopierPoliciesIds?.Contains(-1) == true ||
                      ApplicationManager.appUser.CanControlAccountCopierPoliciesIds?.Contains(this.Id) == true)
                     return true;

                  break;

               case PolicyType_Enum.Agent:

                  if (ApplicationManager.appUser.CanControlAgentCommissionPoliciesIds?.Contains(-1) == true ||
                      ApplicationManager.appUser.CanControlAgentCommissionPoliciesIds?.Contains(this.Id) == true)
                     return true;

                  break;
            }
         }
         catch (Exception ex)
         {
            // The exception is reported and then swallowed, so a failure denies permission instead
            // of reaching the caller.
            ApplicationManager.HandleException(ex, "Empty");
         }

         return false;
      }

      public void Dispose()
      {
         Dispose(true);
         // No finalizer work remains after an explicit Dispose, so the runtime is told to skip it.
         GC.SuppressFinalize(this);
      }

      /// <summary>
      /// The disposing argument is ignored. The flag only makes repeated calls return early.
      /// </summary>
      protected void Dispose(bool disposing)
      {
         if (_disposed)
            return;

         _disposed = true;
      }
      ~BasePolicy()
      {
         Dispose(false);
      }
      #endregion
   }
}
