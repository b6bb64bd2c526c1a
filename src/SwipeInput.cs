using System;
using HedgehogTeam.EasyTouch;
using UnityEngine;

/// <summary>
/// Touch controls of a car, added by CarInput: a swipe turns the car in the air (up/down pitches,
/// left/right yaws), a sideways swipe with all wheels down asks for a drift handbrake, holding a
/// finger still stabilizes, lifting it ends the touch.
/// </summary>
public class SwipeInput : MonoBehaviour
{
	public Action<SwipeInputCommand> OnSwipe;
	public Action<EasyTouch.SwipeDirection> OnSwipeHandbrake;
	public Action OnTouchUp;
	public Action<bool> OnStabilize;

	[SerializeField]
	private float swipeForceFactor = 20f;
	[SerializeField]
	private float maxSwipeForce = 60f;
	[SerializeField]
	private float swipeDuration = 0.25f;

	private VehicleParent vehicleParent;

	private void Awake()
	{
		vehicleParent = GetComponent<VehicleParent>();
	}

	private void OnEnable()
	{
		EasyTouch.On_Swipe += OnSwiping;
		EasyTouch.On_SwipeEnd += OnSwipeEnd;
		EasyTouch.On_LongTapStart += OnLongTapStart;
		EasyTouch.On_TouchUp += OnTouchUpGesture;
	}

	private void OnDisable()
	{
		EasyTouch.On_Swipe -= OnSwiping;
		EasyTouch.On_SwipeEnd -= OnSwipeEnd;
		EasyTouch.On_LongTapStart -= OnLongTapStart;
		EasyTouch.On_TouchUp -= OnTouchUpGesture;
	}

	private void OnSwiping(Gesture gesture)
	{
		Vector2 swipe = gesture.swipeVector;
		if (Mathf.Abs(swipe.x) > Mathf.Abs(swipe.y) && vehicleParent.groundedWheels == 4 && OnSwipeHandbrake != null)
		{
			OnSwipeHandbrake(swipe.x < 0f ? EasyTouch.SwipeDirection.Left : EasyTouch.SwipeDirection.Right);
		}
	}

	/// <summary>
	/// The force grows with the swipe's length relative to the screen height, as a stick flick's
	/// grows with the stick's travel; yaw is given negated as a flick gives it.
	/// </summary>
	private void OnSwipeEnd(Gesture gesture)
	{
		Vector2 swipe = gesture.swipeVector;
		if (swipe == Vector2.zero || OnSwipe == null)
		{
			return;
		}
		float force = Mathf.Clamp(swipe.magnitude / Screen.height * swipeForceFactor, 0.1f, maxSwipeForce);
		SwipeInputCommand command = new SwipeInputCommand();
		command.duration = swipeDuration;
		if (Mathf.Abs(swipe.y) >= Mathf.Abs(swipe.x))
		{
			command.myDir = SwipeInputCommand.Dir.Pitch;
			command.force = swipe.y > 0f ? force : -force;
		}
		else
		{
			command.myDir = SwipeInputCommand.Dir.Yaw;
			command.force = swipe.x > 0f ? -force : force;
		}
		OnSwipe(command);
	}

	private void OnLongTapStart(Gesture gesture)
	{
		if (OnStabilize != null)
		{
			OnStabilize(true);
		}
	}

	private void OnTouchUpGesture(Gesture gesture)
	{
		if (OnStabilize != null)
		{
			OnStabilize(false);
		}
		if (OnTouchUp != null)
		{
			OnTouchUp();
		}
	}
}
