namespace ZalraFen.Library.SerializationObject
{
    /// <summary>
    /// Marks the content a manifest loads: signs, playlists, sequences and sign lists.
    /// </summary>
    public interface ISignData
    {
    }
}
