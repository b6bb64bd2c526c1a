// Stand-in for Rewired's Nintendo Switch input manager component (only looked up, never used here)
using UnityEngine;

namespace Rewired.Platforms.Switch
{
    public class NintendoSwitchInputManager : MonoBehaviour
    {
    }
}
