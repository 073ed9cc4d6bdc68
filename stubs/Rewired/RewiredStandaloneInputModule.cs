// Stand-in for Rewired's Unity UI input module (Rewired.Integration.UnityUI): names the Rewired players that drive the UI.
using UnityEngine;

namespace Rewired.Integration.UnityUI
{
    public class RewiredStandaloneInputModule : MonoBehaviour
    {
        public int[] RewiredPlayerIds = { 0 };
    }
}
