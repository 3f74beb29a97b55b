namespace GameAnalyticsSDK
{
   /// <summary>
   /// Defines the severity of the different errors for error reporting
   /// </summary>
    public enum GAErrorSeverity {
       /// <summary>
       /// Undefined is 0, the value of an unset field.
       /// </summary>
       Undefined,
       Debug,
       Info,
       Warning,
       Error,
       Critical
    }

   /// <summary>
   /// Defines the gender of the player
   /// </summary>
   public enum GAGender {
       Undefined,
       /// <summary>
       /// Lowercase names, so their ToString text differs from capitalised members elsewhere.
       /// </summary>
       male,
       female
   }

   /// <summary>
   /// Defines the different types of resource flow (source/sink).
   /// </summary>
    public enum GAResourceFlowType {
       /// <summary>
       /// Undefined is 0, so a default value names neither source nor sink.
       /// </summary>
       Undefined,
       Source,
       Sink
    }

    /// <summary>
    /// Defines the different types of progression (start/complete/fail)
    /// </summary>
    public enum GAProgressionStatus {
        /// <summary>
        /// Undefined is 0, so a default value means no progression status.
        /// </summary>
        Undefined,
        Start,
        Complete,
        Fail
    }
}
