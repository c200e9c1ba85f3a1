namespace FullSerializer
{
    /// <summary>
    /// Serialization requirements that are applied to the entire class. These can be overriden
    /// by using per-field attributes, such as [fsKeepAsReferences(false)]
    /// </summary>
    public enum fsMemberSerialization
    {
        /// <summary>
        /// Any field or property that should be serialized must be annotated with a Serialize
        /// attribute.
        /// </summary>
        OptIn,

        /// <summary>
        /// Every field and property is to be serialized, unless it is annotated with a
        /// DontSerialize attribute.
        /// </summary>
        OptOut,

        /// <summary>
        /// All public instance fields and properties should be serialized.
        /// </summary>
        Default
    }
}
