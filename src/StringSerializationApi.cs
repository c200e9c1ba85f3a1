using FullSerializer;

/// <summary>
/// Provides an API to serialize and deserialize objects to and from strings.
/// </summary>
public static class StringSerializationAPI {
    /// <summary>
    /// One serializer instance, shared by every call.
    /// </summary>
    private static readonly fsSerializer _serializer = new fsSerializer();

    /// <summary>
    /// Serializes the given object and returns the serialized state as a JSON string.
    /// </summary>
    public static string Serialize(System.Type type, object value) {
        // serialize the data
        fsData data;
        // Throws on failure and also on any warning, so partial results are never returned.
        _serializer.TrySerialize(type, value, out data).AssertSuccessWithoutWarnings();

        // emit the data via JSON
        return fsJsonPrinter.CompressedJson(data);
    }

    /// <summary>
    /// Deserializes an object from the given JSON string.
    /// </summary>
    public static object Deserialize(System.Type type, string serializedState) {
        // step 1: parse the JSON data
        fsData data = fsJsonParser.Parse(serializedState);

        // step 2: deserialize the data
        object deserialized = null;
        _serializer.TryDeserialize(data, type, ref deserialized).AssertSuccessWithoutWarnings();

        return deserialized;
    }

    /// <summary>
    /// Deserializes an object from the given JSON string.
    /// </summary>
    public static void DeserializeOverride(System.Type type, string serializedState, object deserialized) {
        // step 1: parse the JSON data
        fsData data = fsJsonParser.Parse(serializedState);

        // step 2: deserialize the data
        _serializer.TryDeserialize(data, type, ref deserialized).AssertSuccessWithoutWarnings();
    }
}
