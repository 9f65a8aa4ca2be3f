/*
 * Maps a client generic policy from JSON on top of the id and name it inherits from BasePolicy.
 * Its fields cover statements, hedging, liquidation, margin calls and commission calculation. Its
 * Dispose methods are declared again rather than overridden, so a caller holding a BasePolicy
 * reference runs the base versions. Those base versions set the base flag, not this class's flag.
 */
using static Backoffice_Mobile.Classes.Enums;
using Newtonsoft.Json;
using System;

namespace Backoffice_Mobile.BLL.Results
{
   public class ClientGenericPolicy : BasePolicy, IDisposable
   {
      /// <summary>
      /// This flag is separate from the private one in BasePolicy, so each level tracks its own
      /// disposal.
      /// </summary>
      private bool _disposed = false;

      #region Properties
      [JsonProperty("autoLiquidation")]
      public bool AutoLiquidation { get; set; }

      [JsonProperty("dailyStatement")]
      public bool DailyStatement { get; set; }

      [JsonProperty("enableHedging")]
      public bool EnableHedging { get; set; }

      [JsonProperty("weeklyStatement")]
      public bool WeeklyStatement { get; set; }

      [JsonProperty("monthlyStatement")]
      public bool MonthlyStatement { get; set; }

      [JsonProperty("gmtOffset")]
      public double GmtOffset { get; set; }

      [JsonProperty("slideNews")]
      public string SlideNews { get; set; }

      [JsonProperty("hedgeCalculationTypeId")] 
      public HedgeCalculationType_Enum HedgeCalculationType { get; set; }

      /// <summary>
      /// The open and close commission calculation types reuse HedgeCalculationType_Enum, so both
      /// accept the same set of values as the hedge setting.
      /// </summary>
      [JsonProperty("calculateOpenCommissionTypeId")]
      public HedgeCalculationType_Enum OpenCalculationType { get; set; }

      [JsonProperty("calculateCloseCommissionTypeId")]
      public HedgeCalculationType_Enum CloseCalculationType { get; set; }

      [JsonProperty("liquidationPoint")]
      public decimal LiquidationPoint { get; set; }

      [JsonProperty("liquidationTypeId")]
      public LiquidationType_Enum LiquidationType { get; set; } 

      /// <summary>
      /// With no JsonProperty attribute, Json.NET binds this property by its own name. It writes
      /// the key "MarginCallType" and reads a matching key without regard to case, unlike the
      /// camel-case keys set explicitly on the other properties.
      /// </summary>
      public MarginCallType_Enum MarginCallType { get; set; }

      [JsonProperty("marginCallValue")]
      public decimal MarginCallValue { get; set; }

      [JsonProperty("statementFooter")]
      public string StatementFooter { get; set; }

      [JsonProperty("statementHeader")]
      public string StatementHeader { get; set; }

      [JsonProperty("createdBy")]
      public long CreatedBy { get; set; }
      #endregion

      public void Dispose()
      {
         Dispose(true);
         GC.SuppressFinalize(this);
      }

      /// <summary>
      /// Nothing is released here. The method only marks this level as disposed so later calls
      /// return at once.
      /// </summary>
      protected void Dispose(bool disposing)
      {
         if (_disposed)
            return;

         _disposed = true;
      }
      ~ClientGenericPolicy()
      {
         Dispose(false);
      }
   }
}
