// Stand-in for the JsonFx serializer (not available on this machine): JsonWriter and JsonReader
// doing their work through System.Text.Json, public fields included. It also declares the empty
// namespaces the game's using lines name (JsonFx.Model, JsonFx.Serialization,
// Pathfinding.Serialization.JsonFx and MiniJSON) so those lines compile.
using System.Text.Json;

namespace JsonFx.Json
{
    public class JsonWriter
    {
        public string Write(object value) { return JsonSerializer.Serialize(value, value.GetType(), Options.Fields); }
    }

    public class JsonReader
    {
        public T Read<T>(string value) { return JsonSerializer.Deserialize<T>(value, Options.Fields); }
    }

    static class Options
    {
        internal static readonly JsonSerializerOptions Fields = new JsonSerializerOptions { IncludeFields = true };
    }
}

namespace JsonFx.Model
{
    internal static class NamespaceMarker { }
}

namespace JsonFx.Serialization
{
    internal static class NamespaceMarker { }
}

namespace Pathfinding.Serialization.JsonFx
{
    internal static class NamespaceMarker { }
}

namespace MiniJSON
{
    internal static class NamespaceMarker { }
}
