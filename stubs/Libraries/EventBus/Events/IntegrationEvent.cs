// Stand-in for the in-house EventBus library: the base class of every integration event.
using Newtonsoft.Json;

namespace EventBus.Events;

/// <summary>Base of every message sent over the event bus; carries an id and a creation time.</summary>
public class IntegrationEvent
{
    /// <summary>Creates an event with a new id, stamped now (UTC).</summary>
    public IntegrationEvent()
    {
        Id = Guid.NewGuid();
        CreationDate = DateTime.UtcNow;
    }

    /// <summary>Creates an event with a given id and creation time (used by the JSON reader).</summary>
    [JsonConstructor]
    public IntegrationEvent(Guid id, DateTime createDate)
    {
        Id = id;
        CreationDate = createDate;
    }

    /// <summary>The event's identity.</summary>
    [JsonProperty]
    public Guid Id { get; private set; }

    /// <summary>When the event was created (UTC).</summary>
    [JsonProperty]
    public DateTime CreationDate { get; private set; }
}
