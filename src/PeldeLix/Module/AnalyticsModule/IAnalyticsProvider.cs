/*
 * Analytics backend contract with Init, an IsReady flag, and SendEvent. When its parameters
 * argument is omitted, it is null.
 */
using System.Collections.Generic;

namespace PeldeLix.Module.AnalyticsModule
{
    public interface IAnalyticsProvider
    {
        bool IsReady { get; }

        void Init();
        void SendEvent(string key, Dictionary<string, object> parameters = null);
    }
}
