namespace FullSerializer
{
    /// <summary>
    /// All fsData elements are of one of the following types.
    /// </summary>
    public enum fsDataType
    {
        /// <summary>
        /// The kind of value one fsData node holds.
        /// </summary>
        Array, Object, Double, Int64, Boolean, String, Null
    }
}
