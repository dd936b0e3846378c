// Stands in for the JSONObject class of a free JSON plug-in: a parsed JSON tree, read through System.Text.Json.
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Text.Encodings.Web;
using System.Text.Json;

public class JSONObject
{
    private JsonValueKind kind = JsonValueKind.Null;
    private string rawNumber;
    private readonly List<string> keys = new List<string>();
    private readonly List<JSONObject> list = new List<JSONObject>();

    public float n;
    public string str;

    // Text that is not JSON gives a null object, as the plug-in does.
    public JSONObject(string json)
    {
        try
        {
            using (JsonDocument document = JsonDocument.Parse(json ?? string.Empty))
            {
                Read(document.RootElement);
            }
        }
        catch (JsonException)
        {
        }
    }

    private JSONObject(JsonElement element)
    {
        Read(element);
    }

    private void Read(JsonElement element)
    {
        kind = element.ValueKind;
        switch (kind)
        {
            case JsonValueKind.Object:
                foreach (JsonProperty property in element.EnumerateObject())
                {
                    keys.Add(property.Name);
                    list.Add(new JSONObject(property.Value));
                }
                break;
            case JsonValueKind.Array:
                foreach (JsonElement item in element.EnumerateArray())
                    list.Add(new JSONObject(item));
                break;
            case JsonValueKind.String:
                str = element.GetString();
                break;
            case JsonValueKind.Number:
                rawNumber = element.GetRawText();
                n = (float)element.GetDouble();
                break;
        }
    }

    public int Count
    {
        get { return list.Count; }
    }

    public JSONObject this[int index]
    {
        get { return index >= 0 && index < list.Count ? list[index] : null; }
    }

    public JSONObject this[string key]
    {
        get
        {
            int index = kind == JsonValueKind.Object ? keys.IndexOf(key) : -1;
            return index >= 0 ? list[index] : null;
        }
    }

    public override string ToString()
    {
        using (var stream = new MemoryStream())
        {
            using (var writer = new Utf8JsonWriter(stream, new JsonWriterOptions { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping }))
            {
                Write(writer);
            }
            return Encoding.UTF8.GetString(stream.ToArray());
        }
    }

    private void Write(Utf8JsonWriter writer)
    {
        switch (kind)
        {
            case JsonValueKind.Object:
                writer.WriteStartObject();
                for (int i = 0; i < list.Count; i++)
                {
                    writer.WritePropertyName(keys[i]);
                    list[i].Write(writer);
                }
                writer.WriteEndObject();
                break;
            case JsonValueKind.Array:
                writer.WriteStartArray();
                foreach (JSONObject item in list)
                    item.Write(writer);
                writer.WriteEndArray();
                break;
            case JsonValueKind.String:
                writer.WriteStringValue(str);
                break;
            case JsonValueKind.Number:
                writer.WriteRawValue(rawNumber);
                break;
            case JsonValueKind.True:
            case JsonValueKind.False:
                writer.WriteBooleanValue(kind == JsonValueKind.True);
                break;
            default:
                writer.WriteNullValue();
                break;
        }
    }
}
