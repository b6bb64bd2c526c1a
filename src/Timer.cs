using System;
using UnityEngine;

/// <summary>
/// Countdown in scaled time (frozen while Time.timeScale is 0). onFinished is called once, when
/// the time runs out or Finish is called; after that the timer stays finished until the next Set.
/// </summary>
public class Timer : MonoBehaviour
{
	private float duration;
	private Action onFinished;
	private bool running;
	private bool finished;

	// Counted in double: a float near a long duration (freeroam's day) drops part of each frame.
	private double timeLeft;

	public float TimeLeft
	{
		get { return (float)timeLeft; }
	}

	public float TimeElapsed
	{
		get { return duration - TimeLeft; }
	}

	public void Setup(float duration, Action onFinished)
	{
		this.duration = duration;
		this.onFinished = onFinished;
		running = false;
		finished = false;
		timeLeft = duration;
	}

	/// <summary>
	/// Starts counting down from the full duration.
	/// </summary>
	public void Set()
	{
		timeLeft = duration;
		finished = false;
		running = true;
	}

	public void Pause()
	{
		running = false;
	}

	/// <summary>
	/// Counts on from the time left; a finished timer stays finished.
	/// </summary>
	public void Continue()
	{
		running = !finished;
	}

	/// <summary>
	/// Extends the run; time added after the end does not bring the timer back.
	/// </summary>
	public void AddTime(float seconds)
	{
		if (finished)
		{
			return;
		}
		timeLeft += seconds;
		duration += seconds;
	}

	public void Finish()
	{
		if (finished)
		{
			return;
		}
		timeLeft = 0d;
		running = false;
		finished = true;
		if (onFinished != null)
		{
			onFinished();
		}
	}

	private void Update()
	{
		if (!running)
		{
			return;
		}
		timeLeft -= Time.deltaTime;
		if (timeLeft <= 0d)
		{
			Finish();
		}
	}
}
