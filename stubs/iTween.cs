// Stand-in for the iTween animation library: each tween is a component that moves its value linearly over game time
// after its "delay", ends on the exact target, then sends "oncomplete" to "oncompletetarget".
using System;
using System.Collections;
using System.Linq;
using UnityEngine;

public class iTween : MonoBehaviour
{
	public enum LoopType { loop }

	public enum EaseType { linear, easeInSine, easeInOutSine }

	static GameObject cameraFade;
	Hashtable args;
	Func<Action<float>> begin;
	Action<float> apply;
	float elapsed;

	public static Hashtable Hash(params object[] args)
	{
		var hash = new Hashtable();
		for(int i = 0; i < args.Length; i += 2)
			hash[args[i]] = args[i + 1];
		return hash;
	}

	static float Arg(Hashtable args, string name) => args.ContainsKey(name) ? Convert.ToSingle(args[name]) : 0;

	// begin is called once the delay is over and gives what to apply at each fraction of the time.
	static void Add(GameObject target, Hashtable args, Func<Action<float>> begin)
	{
		var tween = target.AddComponent<iTween>();
		tween.args = args;
		tween.begin = begin;
	}

	/// <summary>
	/// Every tween is linear; no easetype argument is read, unlike iTween, which eases.
	/// </summary>
	void Update()
	{
		var delay = Arg(args, "delay");
		var time = Arg(args, "time");
		elapsed += Time.deltaTime;
		if(elapsed < delay)
			return;
		apply ??= begin();
		var fraction = time > 0 ? Math.Min((elapsed - delay) / time, 1) : 1;
		apply(fraction);
		if(fraction < 1)
			return;
		if(args.ContainsKey("looptype"))
		{
			elapsed = delay;
			return;
		}
		Destroy(this);
		if(args.ContainsKey("oncomplete"))
			((GameObject)args["oncompletetarget"]).SendMessage((string)args["oncomplete"]);
	}

	/// <summary>
	/// Goes along straight segments between the path points, where iTween bends a curve through
	/// them; only the path argument is read.
	/// </summary>
	public static void MoveTo(GameObject target, Hashtable args)
	{
		var path = (Vector3[])args["path"];
		Add(target, args, () => fraction =>
		{
			var point = fraction * (path.Length - 1);
			var i = Math.Min((int)point, path.Length - 2);
			target.transform.position = path[i] + (path[i + 1] - path[i]) * (point - i);
		});
	}

	public static void MoveBy(GameObject target, Vector3 amount, float time) => MoveBy(target, Hash("amount", amount, "time", time));

	public static void MoveBy(GameObject target, Hashtable args)
	{
		Add(target, args, () =>
		{
			var from = target.transform.position;
			return fraction => target.transform.position = from + (Vector3)args["amount"] * fraction;
		});
	}

	public static void ScaleTo(GameObject target, Hashtable args)
	{
		Add(target, args, () =>
		{
			var from = target.transform.localScale;
			return fraction => target.transform.localScale = from + ((Vector3)args["scale"] - from) * fraction;
		});
	}

	public static void FadeTo(GameObject target, float alpha, float time) => FadeTo(target, Hash("alpha", alpha, "time", time));

	// The alpha of the renderers' colours of the object and its children.
	public static void FadeTo(GameObject target, Hashtable args)
	{
		Add(target, args, () =>
		{
			var materials = target.Tree().Select(o => o.GetComponent<Renderer>()).Where(r => r != null).Select(r => r.material).ToArray();
			var from = materials.Select(m => m.color.a).ToArray();
			var alpha = Arg(args, "alpha");
			return fraction =>
			{
				for(int i = 0; i < materials.Length; i++)
					materials[i].color.a = from[i] + (alpha - from[i]) * fraction;
			};
		});
	}

	/// <summary>
	/// Jumps to a fresh random offset each frame at full strength, where iTween's shake dies down
	/// over the time.
	/// </summary>
	public static void ShakePosition(GameObject target, Vector3 amount, float time)
	{
		Add(target, Hash("time", time), () =>
		{
			var from = target.transform.position;
			return fraction => target.transform.position = fraction < 1 ? from + new Vector3(UnityEngine.Random.Range(-amount.x, amount.x), UnityEngine.Random.Range(-amount.y, amount.y), UnityEngine.Random.Range(-amount.z, amount.z)) : from;
		});
	}

	public static void Stab(GameObject target, AudioClip clip, float delay)
	{
		var source = target.GetComponent<AudioSource>() ?? target.AddComponent<AudioSource>();
		Add(target, Hash("delay", delay), () => fraction => source.PlayOneShot(clip));
	}

	/// <summary>
	/// The colour is dropped, unlike iTween, which makes a texture of it.
	/// </summary>
	public static Texture2D CameraTexture(Color color) => new Texture2D();

	// The fade is a full-screen renderer of that texture; CameraFadeTo fades its alpha.
	public static void CameraFadeAdd(Texture2D texture, int depth = 0)
	{
		cameraFade = new GameObject("iTween Camera Fade");
		cameraFade.AddComponent<Renderer>().material.mainTexture = texture;
	}

	public static void CameraFadeTo(float amount, float time) => FadeTo(cameraFade, amount, time);
}
