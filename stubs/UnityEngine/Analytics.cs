// Stand-in for the engine's analytics service (UnityEngine.Analytics): a custom event is printed.
using System.Collections.Generic;

namespace UnityEngine.Analytics
{
    public static class Analytics
    {
        public static void CustomEvent(string customEventName, IDictionary<string, object> eventData)
        {
            List<string> values = new List<string>();
            foreach (KeyValuePair<string, object> pair in eventData) values.Add(pair.Key + "=" + pair.Value);
            Debug.Log("Analytics: " + customEventName + " " + string.Join(", ", values));
        }
    }
}
