// A small working tween library standing in for GoKit: tweens of a transform's local euler
// angles, position, local position and scale, and of a float property by name, eased, looped and
// advanced every frame by a runner object in the scene.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

public enum GoLoopType { RestartFromBeginning, PingPong }
/// <summary>
/// Only two ease types here; GoKit offers many more curves.
/// </summary>
public enum GoEaseType { Linear, QuadInOut }

public class GoTweenConfig {
	internal class Prop { public string name; public Vector3 end; public float endFloat; public bool relative; }
	internal readonly List<Prop> props = new List<Prop>();
	public int iterations = 1;
	public GoLoopType loopType = GoLoopType.RestartFromBeginning;
	public GoEaseType easeType = GoEaseType.Linear;

	GoTweenConfig Add (string name, Vector3 end, float endFloat, bool relative) {
		props.Add(new Prop { name = name, end = end, endFloat = endFloat, relative = relative });
		return this;
	}

	public GoTweenConfig localEulerAngles (Vector3 end, bool isRelative) { return Add("localEulerAngles", end, 0f, isRelative); }
	public GoTweenConfig position (Vector3 end, bool isRelative) { return Add("position", end, 0f, isRelative); }
	public GoTweenConfig localPosition (Vector3 end) { return Add("localPosition", end, 0f, false); }
	public GoTweenConfig scale (Vector3 end) { return scale(end, false); }
	public GoTweenConfig scale (Vector3 end, bool isRelative) { return Add("localScale", end, 0f, isRelative); }
	public GoTweenConfig floatProp (string propertyName, float end, bool isRelative) { return Add(propertyName, Vector3.zero, end, isRelative); }
}

public class GoTween {
	readonly UnityEngine.Object target;
	readonly float duration;
	readonly GoTweenConfig config;
	readonly List<PropertyInfo> members = new List<PropertyInfo>();
	readonly List<object> starts = new List<object>();
	float elapsed;

	public GoTween (object target, float duration, GoTweenConfig config) {
		this.target = (UnityEngine.Object)target;
		this.duration = duration;
		this.config = config;
		foreach (GoTweenConfig.Prop p in config.props) {
			PropertyInfo m = target.GetType().GetProperty(p.name);
			members.Add(m);
			starts.Add(m.GetValue(target));
		}
	}

	static float Ease (GoEaseType type, float t) {
		if (type == GoEaseType.QuadInOut) {
			return t < 0.5f ? 2f * t * t : 1f - 2f * (1f - t) * (1f - t);
		}
		return t;
	}

	// false once the tween is over or its target is gone
	internal bool Advance (float dt) {
		if (!target) {
			return false;
		}
		elapsed += dt;
		int iteration = duration > 0f ? (int)(elapsed / duration) : 1;
		bool done = config.iterations >= 0 && iteration >= config.iterations;
		float t = done ? 1f : (elapsed - iteration * duration) / duration;
		if (config.loopType == GoLoopType.PingPong && iteration % 2 == 1 && !done) {
			t = 1f - t;
		}
		float e = Ease(config.easeType, t);
		for (int i = 0; i < members.Count; i++) {
			GoTweenConfig.Prop p = config.props[i];
			if (starts[i] is float) {
				float s = (float)starts[i], end = p.relative ? s + p.endFloat : p.endFloat;
				members[i].SetValue(target, s + (end - s) * e);
			} else {
				Vector3 s = (Vector3)starts[i], end = p.relative ? s + p.end : p.end;
				members[i].SetValue(target, s + (end - s) * e);
			}
		}
		return !done;
	}
}

public class Go : MonoBehaviour {
	static Go runner;
	readonly List<GoTween> tweens = new List<GoTween>();

	public static void addTween (GoTween tween) {
		if (!runner) {
			runner = new GameObject("GoKit").AddComponent<Go>();
		}
		runner.tweens.Add(tween);
	}

	void Update () {
		tweens.RemoveAll(t => !t.Advance(Time.deltaTime));
	}
}
