namespace FullSerializer
{
    /// <summary>
    /// Same as fsConverter, except it can't perform any reflection operations. Any reflection information
    /// that is required will be provided through fsMemberInformation, fsPropertyInformation, and
    /// fsEventInformation. fsAotConverters are registered into fsAotConverterRegistrars.
    /// </summary>
    /// <remarks>
    /// This is only needed when porting fsConverter into a partial AOT environment, such as Unity3D.
    /// </remarks>
    public partial interface fsIAotConverter
    {
        /// <summary>
        /// The model type that we can serialize/deserialize.
        /// </summary>
        System.Type ModelType { get; }

        /// <summary>
        /// The VersionInfo that this converter is associated with.
        /// </summary>
        fsAotVersionInfo VersionInfo { get; }
    }
}
