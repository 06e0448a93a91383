// Stand-in for IceEngine.Utils.CommonUtil (in-house framework): active-state helpers for game objects.
using UnityEngine;

namespace IceEngine.Utils
{
    public static class CommonUtil
    {
        public static bool GetActive(GameObject go) { return go.activeSelf; }

        public static void SetActiveSelf(GameObject go, bool active) { go.SetActive(active); }

        // Sets the object and every descendant.
        public static void SetActiveRecursively(GameObject go, bool active)
        {
            go.SetActive(active);
            Transform t = go.transform;
            for (int i = 0; i < t.childCount; i++) SetActiveRecursively(t.GetChild(i).gameObject, active);
        }
    }
}
