// Stand-in for the Exceptionless client library: the fluent builder of one event.
using Exceptionless.Logging;
using Newtonsoft.Json;

namespace Exceptionless;

/// <summary>Collects the parts of one event; <see cref="Submit"/> writes it to the client's log.</summary>
public class EventBuilder
{
    private static readonly JsonSerializerSettings SerializerSettings = new()
    {
        ReferenceLoopHandling = ReferenceLoopHandling.Ignore,
        Error = (_, args) => args.ErrorContext.Handled = true
    };

    private readonly ExceptionlessClient _client;
    private readonly string _type;
    private readonly string _source;
    private readonly LogLevel? _level;
    private readonly List<string> _tags = new();
    private readonly Dictionary<string, object> _properties = new();
    private readonly Dictionary<string, object> _objects = new();
    private string _message;
    private bool _critical;

    internal EventBuilder(ExceptionlessClient client, string type, string source, string message, LogLevel? level)
    {
        _client = client;
        _type = type;
        _source = source;
        _message = message;
        _level = level;
    }

    /// <summary>Adds tags.</summary>
    public EventBuilder AddTags(params string[] tags)
    {
        if (tags != null)
            _tags.AddRange(tags.Where(t => !string.IsNullOrWhiteSpace(t)));
        return this;
    }

    /// <summary>Adds an object, under <paramref name="name"/> or its type name.</summary>
    public EventBuilder AddObject(object data, string name = null)
    {
        if (data == null) return this;
        var typeName = data.GetType().Name;
        _objects[name ?? (typeName.Contains('<') ? "data" : typeName)] = data;
        return this;
    }

    /// <summary>Sets the message.</summary>
    public EventBuilder SetMessage(string message)
    {
        _message = message;
        return this;
    }

    /// <summary>Sets a named property.</summary>
    public EventBuilder SetProperty(string name, object value)
    {
        if (name != null) _properties[name] = value;
        return this;
    }

    /// <summary>Marks the event as critical.</summary>
    public EventBuilder MarkAsCritical()
    {
        _critical = true;
        return this;
    }

    /// <summary>Writes the event as one line to the client's log, and returns the line written.</summary>
    public string Submit()
    {
        var record = new Dictionary<string, object>
        {
            ["date"] = DateTimeOffset.Now,
            ["type"] = _type,
            ["source"] = _source,
            ["level"] = _level?.ToString(),
            ["message"] = _message,
            ["critical"] = _critical,
            ["tags"] = _tags,
            ["properties"] = _properties,
            ["objects"] = _objects
        };
        string line;
        try
        {
            line = JsonConvert.SerializeObject(record, Formatting.None, SerializerSettings);
        }
        catch (Exception ex)
        {
            line = $"{{\"type\":\"{_type}\",\"message\":{JsonConvert.ToString(_message)},\"serializationError\":{JsonConvert.ToString(ex.Message)}}}";
        }
        line = "[Exceptionless] " + line;
        _client.Write(line);
        return line;
    }
}
