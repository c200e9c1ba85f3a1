namespace FullSerializer
{
    /// <summary>
    /// All fsData elements are of one of the following types.
    /// </summary>
    public enum fsDataType
    {
        Array, Object, Double, Int64, Boolean, String, Null
    }
}
