/*
 * Extension coroutines that play a legacy Animation clip and wait for it to finish. When time
 * scale must be ignored, they advance the clip themselves from Time.realtimeSinceStartup, setting
 * normalizedTime and sampling every frame, so playback continues while Time.timeScale is zero. The
 * second overload also fires queued listeners at chosen playback times.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;

static public class AnimationExt
{
	static public IEnumerator PlayC (this Animation animation, string name, bool useTimeScale, Action onComplete)
	{
		// Unscaled path: elapsed real seconds are summed and converted to normalized time, e.g.
		// 0.5 s into a 2 s clip gives 0.25.
		if (!useTimeScale) {
			AnimationState _currState = animation [name];		
	
			bool isPlaying = true;
			float _startTime = 0.0f;
			float _progressTime = 0.0f;
			float _timeAtLastFrame = 0.0f;
			float _timeAtCurrentFrame = 0.0f;
			float deltaTime = 0.0f;
			
			animation.Play (name);
			_timeAtLastFrame = Time.realtimeSinceStartup;
			
			while (isPlaying) {					
				_timeAtCurrentFrame = Time.realtimeSinceStartup;
				deltaTime = _timeAtCurrentFrame - _timeAtLastFrame;
				_timeAtLastFrame = _timeAtCurrentFrame;
				
				_progressTime += deltaTime;
				_currState.normalizedTime = _progressTime / _currState.length;
				animation.Sample ();
				
				// A non-looping clip ends after this frame; a looping one resets its elapsed time
				// and keeps going, so onComplete never runs for it.
				if (_progressTime >= _currState.length) {
					if (_currState.wrapMode != WrapMode.Loop) {
						isPlaying = false;
					} else {
						_progressTime = 0.0f;
					}
				}
								
				yield return new WaitForEndOfFrame ();
			}
		
			yield return null;
		
			if (onComplete != null) {
				onComplete ();
			}
		} else {
			// Scaled path: Unity drives the clip and the coroutine polls IsPlaying once per frame.
			animation.Play (name);
			while (animation.IsPlaying (name)) {
				yield return null;
			}
			if (onComplete != null) {
				onComplete ();
			}
		}
	}

	static public IEnumerator PlayC (this Animation animation, string name, params AnimationListener[] listeners)
	{
		Queue<AnimationListener> listenersQueue = new Queue<AnimationListener> (listeners);
		
		AnimationState _currState = animation [name];		
	
		bool isPlaying = true;
		float _startTime = 0.0f;
		float _progressTime = 0.0f;
		float _timeAtLastFrame = 0.0f;
		float _timeAtCurrentFrame = 0.0f;
		float deltaTime = 0.0f;
		
		animation.Play (name);
		_timeAtLastFrame = Time.realtimeSinceStartup;
		
		while (isPlaying) {					
			_timeAtCurrentFrame = Time.realtimeSinceStartup;
			deltaTime = _timeAtCurrentFrame - _timeAtLastFrame;
			_timeAtLastFrame = _timeAtCurrentFrame;
			_progressTime += deltaTime;
			_currState.normalizedTime = _progressTime / _currState.length;
			animation.Sample ();
			
			if (listenersQueue != null) {
				if (listenersQueue.Count > 0) {
					float time = listenersQueue.Peek ().time;
					// At most one listener fires per frame, in the given order; a negative time,
					// as set by the action-only constructor, fires as soon as it reaches the head
					// of the queue.
					if (_progressTime >= time || time < 0) {
						AnimationListener listener = listenersQueue.Dequeue ();
						if (listener.action != null) {
							listener.action ();
						}
						
					}
				}					
			}

			
			if (_progressTime >= _currState.length) {
				if (_currState.wrapMode != WrapMode.Loop) {
					isPlaying = false;
				} else {
					_progressTime = 0.0f;
					// Each loop pass starts with a fresh copy of all listeners, so they fire again
					// on every pass.
					listenersQueue = new Queue<AnimationListener> (listeners);
				}
			}
							
			yield return new WaitForEndOfFrame ();
		}
	
		yield return null;
	}
	
	public class AnimationListener
	{
		public float time = 0;
		public Action action;
		
		public AnimationListener (float time, Action action)
		{
			this.time = time;
			this.action = action;
		}
	
		public AnimationListener (Action action)
		{
			this.time = -1;
			this.action = action;
		}
	}
}
