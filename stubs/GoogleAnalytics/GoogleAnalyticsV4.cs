// Stand-in for Google Analytics for Unity (GoogleAnalyticsV4, EventHitBuilder): records and prints each hit; sends nothing.
using System.Collections.Generic;
using UnityEngine;

public class GoogleAnalyticsV4 : MonoBehaviour
{
    public List<string> screens = new List<string>();
    public List<EventHitBuilder> events = new List<EventHitBuilder>();

    public void LogScreen(string title)
    {
        screens.Add(title);
        Debug.Log("[Analytics] screen " + title);
    }

    /// <summary>
    /// The hit is only stored and printed. The real plugin sends it to Google Analytics.
    /// </summary>
    public void LogEvent(EventHitBuilder builder)
    {
        events.Add(builder);
        Debug.Log("[Analytics] event " + builder.GetEventCategory() + " / " + builder.GetEventAction() + " / " + builder.GetEventLabel() + " / " + builder.GetEventValue());
    }
}

public class EventHitBuilder
{
    private string eventCategory = "", eventAction = "", eventLabel = "";
    private long eventValue;

    public EventHitBuilder SetEventCategory(string eventCategory)
    {
        this.eventCategory = eventCategory;
        return this;
    }

    public EventHitBuilder SetEventAction(string eventAction)
    {
        this.eventAction = eventAction;
        return this;
    }

    public EventHitBuilder SetEventLabel(string eventLabel)
    {
        this.eventLabel = eventLabel;
        return this;
    }

    public EventHitBuilder SetEventValue(long eventValue)
    {
        this.eventValue = eventValue;
        return this;
    }

    public string GetEventCategory() => eventCategory;
    public string GetEventAction() => eventAction;
    public string GetEventLabel() => eventLabel;
    public long GetEventValue() => eventValue;
}
