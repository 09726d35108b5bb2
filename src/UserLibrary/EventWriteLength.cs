namespace UserLibrary
{
    /// <summary>
    /// The byte lengths of the values an event file holds, as ReadEvent takes them.
    /// </summary>
    public static class EventWriteLength
    {
        public const int I_16 = 2;
    }
}
