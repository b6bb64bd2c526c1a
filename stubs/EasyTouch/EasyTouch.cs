// Stand-in for EasyTouch (HedgehogTeam.EasyTouch): the touch and swipe events, raised by the host
using UnityEngine;

namespace HedgehogTeam.EasyTouch
{
    public class EasyTouch
    {
        public enum SwipeDirection { Left, Right }

        public delegate void GestureHandler(Gesture gesture);

        public static event GestureHandler On_Swipe, On_SwipeEnd, On_LongTapStart, On_TouchUp;

        // For the host alone; nothing in src/ calls these.
        public static void RaiseSwipe(Gesture gesture) { On_Swipe?.Invoke(gesture); }
        public static void RaiseSwipeEnd(Gesture gesture) { On_SwipeEnd?.Invoke(gesture); }
    }

    public class Gesture
    {
        public Vector2 swipeVector;
    }
}
