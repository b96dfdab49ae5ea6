// Stand-ins for outside assets: DOTween (DG.Tweening, the scale tween only), Realistic Car Controller's car and AI
// scripts (fields only) and the radar asset's MapCanvasController (field only).
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening {

	public delegate void TweenCallback ();

	public class Tweener {
		internal Transform target;
		internal Vector3 from, to;
		internal float duration, elapsed;
		internal TweenCallback complete;

		public Tweener OnComplete (TweenCallback action) {
			complete = action;
			return this;
		}
	}

	public static class ShortcutExtensions {
		public static Tweener DOScale (this Transform target, Vector3 endValue, float duration) {
			if (!Tweens.runner) {
				var runner = new GameObject ("[DOTween]");
				UnityEngine.Object.DontDestroyOnLoad (runner);
				Tweens.runner = runner.AddComponent<Tweens> ();
			}
			var tween = new Tweener { target = target, from = target.localScale, to = endValue, duration = duration };
			Tweens.runner.tweens.Add (tween);
			return tween;
		}
	}

	// Moves each tween's scale linearly in scaled time, then calls its OnComplete.
	class Tweens : MonoBehaviour {
		internal static Tweens runner;
		internal List<Tweener> tweens = new List<Tweener> ();

		void Update () {
			foreach (var tween in tweens.ToArray ()) {
				tween.elapsed += Time.deltaTime;
				float done = Math.Min (1, tween.elapsed / tween.duration);
				Vector3 change = tween.to - tween.from;
				tween.target.localScale = tween.from + new Vector3 (change.x * done, change.y * done, change.z * done);
				if (done == 1) {
					tweens.Remove (tween);
					tween.complete?.Invoke ();
				}
			}
		}
	}
}

public class RCC_CarControllerV3 : MonoBehaviour {
	public float maxspeed;
}

public class RCC_AICarController : MonoBehaviour {
	public enum AIType { FollowWaypoints, ChasePlayer }
	public AIType _AIType;
}

public class MapCanvasController : MonoBehaviour {
	public Transform playerTransform;
}
