// Stand-in for EasyTouch (HedgehogTeam.EasyTouch): the touch and swipe events, raised by the host
using UnityEngine;

namespace HedgehogTeam.EasyTouch
{
    public class EasyTouch
    {
        public enum SwipeDirection { Left, Right }

        public delegate void SwipeHandler(Gesture gesture);
        public delegate void SwipeEndHandler(Gesture gesture);
        public delegate void LongTapStartHandler(Gesture gesture);
        public delegate void TouchUpHandler(Gesture gesture);

        public static event SwipeHandler On_Swipe;
        public static event SwipeEndHandler On_SwipeEnd;
        public static event LongTapStartHandler On_LongTapStart;
        public static event TouchUpHandler On_TouchUp;

        // For the host alone; nothing in src/ calls these.
        public static void RaiseSwipe(Gesture gesture) { On_Swipe?.Invoke(gesture); }
        public static void RaiseSwipeEnd(Gesture gesture) { On_SwipeEnd?.Invoke(gesture); }
        public static void RaiseLongTapStart(Gesture gesture) { On_LongTapStart?.Invoke(gesture); }
        public static void RaiseTouchUp(Gesture gesture) { On_TouchUp?.Invoke(gesture); }
    }

    public class Gesture
    {
        public Vector2 swipeVector;
    }
}
