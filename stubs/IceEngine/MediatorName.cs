// Stand-in for IceEngine.Datas.MediatorName (in-house framework): mediator ids, also sent as notification ids (kept clear of the game's 0..21).
namespace IceEngine.Datas
{
    public static class MediatorName
    {
        public const int SETTING_MEDIATOR = 100;
        public const int MAGNET_MEDIATOR = 101;
    }
}
