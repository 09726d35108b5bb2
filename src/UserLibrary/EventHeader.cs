namespace UserLibrary
{
    /// <summary>
    /// The event codes the library's players read: AdventureEventHeader's, and the base player's
    /// own commands below 500.
    /// </summary>
    public class EventHeader : UserLibraryEvent.AdventureEventHeader
    {
        public const int EV_JUMP = 1;           // 指定位置へ	[N4位置]
        public const int EV_JUMP_FLAG_OFF = 2;  // フラグOFFなら指定位置へ	[N2フラグ,N4位置]
        public const int EV_JUMP_SELECT = 4;    // 選んだ答えが違えば指定位置へ	[N2答え,N4位置]
        public const int EV_FLAG_ON = 5;        // フラグON	[N2フラグ]
        public const int EV_TALK = 10;          // 会話	[S名前,S文章]
    }
}
