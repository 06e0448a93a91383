// Stand-in for IceEngine.Api.Android (in-house framework): the bridge to the phone side; here a call only prints a line.
namespace IceEngine.Api.Android
{
    public static class AndroidBridge
    {
        public static void Call(string method, params object[] args)
        {
            UnityEngine.Debug.Log("[Android] " + method + "(" + string.Join(", ", args) + ")");
        }
    }
}
