// Stand-in for the game engine's media and UI (AudioSource, Animator, Material, Texture,
// MeshRenderer, UI Text and Image): not the engine, plain holders of the values that the game
// sets. Nothing is drawn or heard: a sound that plays prints a line naming it.
using System.Collections.Generic;

namespace UnityEngine
{
	public class AudioSource : Behaviour
	{
		public float pitch = 1;
		public float volume = 1;
		public bool loop;

		// There is no clip that could end: a source that does not loop is over once it has played.
		public bool isPlaying { get; private set; }

		public void Play()
		{
			isPlaying = loop;
			Debug.Log("sound: " + name);
		}

		public void Pause() => isPlaying = false;

		public void Stop() => isPlaying = false;
	}

	public class Animator : Behaviour
	{
		readonly Dictionary<string, bool> bools = new Dictionary<string, bool>();

		public void SetBool(string name, bool value) => bools[name] = value;
	}

	public class Texture : Object
	{
	}

	public class Material : Object
	{
		public Color color = new Color(1, 1, 1);
		public Texture mainTexture;
	}

	public class MeshRenderer : Component
	{
		public Rendering.ShadowCastingMode shadowCastingMode = Rendering.ShadowCastingMode.On;
	}
}

namespace UnityEngine.Rendering
{
	public enum ShadowCastingMode
	{
		Off,
		On
	}
}

namespace UnityEngine.UI
{
	public class Text : Behaviour
	{
		public string text = string.Empty;
		public Color color = new Color(1, 1, 1);
	}

	public class Image : Behaviour
	{
		public float fillAmount = 1;
	}
}
