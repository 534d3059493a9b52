namespace ZalraFen.Library.SerializationObject
{
    /// <summary>
    /// The manifest's asset types, as the int in an asset's type attribute.
    /// </summary>
    public static class AssetType
    {
        public const int Sequence = 3;
    }
}
