// Stand-in for Unity's renderers, materials, textures, sprites, audio, animator and Handheld (placeholders; sound is recorded).
namespace UnityEngine {
	public class Texture : Object { }
	public class Texture2D : Texture { }
	public class Sprite : Object {
		public Texture2D texture { get; set; }
	}
	public class Shader : Object {
		public static Shader Find (string name) => new Shader { name = name };
	}
	public class Material : Object {
		public Shader shader { get; set; }
		public Color color { get; set; } = Color.white;
		public Texture mainTexture { get; set; }
		public Material () { }
		public Material (Shader shader) { this.shader = shader; }
		public Material (Material m) { name = m.name; shader = m.shader; color = m.color; mainTexture = m.mainTexture; }
	}

	public class Renderer : Component {
		Material[] mats = { new Material () };
		public bool enabled { get; set; } = true;
		public Material[] materials { get => (Material[])mats.Clone (); set => mats = (Material[])value.Clone (); }
		/// <summary>
		/// material returns the shared Material itself, so a change through one renderer reaches
		/// every user of that Material. Unity copies the material for each renderer the first time
		/// it is accessed.
		/// </summary>
		public Material material { get => sharedMaterial; set => sharedMaterial = value; }
		public Material sharedMaterial {
			get => mats.Length > 0 ? mats[0] : null;
			set { if (mats.Length == 0) mats = new Material[1]; mats[0] = value; }
		}
	}
	public class MeshRenderer : Renderer { }

	public class AudioClip : Object { }

	public class AudioSource : Behaviour {
		public AudioClip clip { get; set; }
		public float volume { get; set; } = 1f;
		public bool loop { get; set; }
		public bool mute { get; set; }
		/// <summary>Placeholder clips have no length: only a looping clip keeps playing.</summary>
		public bool isPlaying { get; private set; }

		bool Audible (AudioClip c, float scale = 1f) => c != null && isActiveAndEnabled && !mute && volume * scale > 0;

		public void Play () {
			isPlaying = loop && clip != null && isActiveAndEnabled;
			if (Audible (clip)) Engine.Record (loop ? "bgm" : "se", clip.name);
		}
		public void PlayOneShot (AudioClip c, float volumeScale = 1f) {
			if (Audible (c, volumeScale)) Engine.Record ("se", c.name);
		}
		public void Stop () {
			if (isPlaying) Engine.Record ("bgm-stop", clip?.name);
			isPlaying = false;
		}
	}

	public class RuntimeAnimatorController : Object { }

	public struct AnimatorStateInfo {
		public float length, normalizedTime;
	}

	/// <summary>Placeholder controllers have no clips: every state lasts one second.</summary>
	public class Animator : Behaviour {
		public RuntimeAnimatorController runtimeAnimatorController { get; set; }
		float start = -1f;
		public void Play (string stateName, int layer = -1, float normalizedTime = float.NegativeInfinity) {
			start = Time.time - (float.IsInfinity (normalizedTime) ? 0 : normalizedTime);
		}
		public AnimatorStateInfo GetCurrentAnimatorStateInfo (int layer) =>
			new AnimatorStateInfo { length = 1f, normalizedTime = start < 0 ? 0 : Time.time - start };
	}

	public static class Handheld {
		public static void Vibrate () { Engine.Record ("vibrate", ""); }
	}
}
