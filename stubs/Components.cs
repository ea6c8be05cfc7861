// Stand-in for the Unity engine's built-in components (UnityEngine): camera, animator, audio,
// renderers, text meshes, particles and textures. Nothing is drawn or heard: state is kept, and sounds
// are printed when played. Not the engine.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;

namespace UnityEngine
{
	/// <summary>An orthographic camera looking along +z.</summary>
	public class Camera : Behaviour
	{
		static List<Camera> cameras = new List<Camera>();
		public float orthographicSize = 5;

		internal override void OnAdded() { cameras.Add(this); }

		/// <summary>
		/// This stub returns the first enabled camera on an active object, whatever its tag.
		/// Unity's Camera.main instead looks for an enabled camera tagged MainCamera.
		/// </summary>
		public static Camera main
		{
			get
			{
				cameras.RemoveAll(c => !Alive(c));
				return cameras.Find(c => c.enabled && c.gameObject.activeInHierarchy);
			}
		}
		public float aspect => (float)Screen.width / Screen.height;

		public Vector3 ScreenToWorldPoint(Vector3 p)
		{
			Vector3 c = transform.position;
			return new Vector3(c.x + (p.x / Screen.width - 0.5f) * 2 * orthographicSize * aspect,
			                   c.y + (p.y / Screen.height - 0.5f) * 2 * orthographicSize, c.z + p.z);
		}
		public Vector3 WorldToScreenPoint(Vector3 p)
		{
			Vector3 c = transform.position;
			return new Vector3(((p.x - c.x) / (2 * orthographicSize * aspect) + 0.5f) * Screen.width,
			                   ((p.y - c.y) / (2 * orthographicSize) + 0.5f) * Screen.height, p.z - c.z);
		}
		/// <summary>
		/// This stub always aims the ray along world +z from the screen point and ignores the
		/// camera's rotation. Unity aims it along the camera's forward direction.
		/// </summary>
		public Ray ScreenPointToRay(Vector3 p) => new Ray(ScreenToWorldPoint(new Vector3(p.x, p.y, 0)), new Vector3(0, 0, 1));
	}

	/// <summary>A clip event: the named script method called when the animator's clock passes the time.</summary>
	public class AnimationEvent
	{
		public float time;
		public string functionName;
	}

	/// <summary>Keeps its parameters; its clock runs at speed and calls the clip's events once.</summary>
	public class Animator : Behaviour
	{
		Dictionary<string, bool> bools = new Dictionary<string, bool>();
		HashSet<string> triggers = new HashSet<string>();
		float fClock;
		public float speed = 1;
		public List<AnimationEvent> events = new List<AnimationEvent>();

		internal override Component Copy()
		{
			var a = (Animator)base.Copy();
			a.bools = new Dictionary<string, bool>(bools);
			a.triggers = new HashSet<string>();
			a.fClock = 0;
			return a;
		}
		/// <summary>
		/// Parameters are only stored here; no state or clip ever reads them. Triggers are never
		/// consumed either, while Unity's Animator clears a trigger once a transition uses it.
		/// </summary>
		public void SetBool(string name, bool value) { bools[name] = value; }
		public void SetTrigger(string name) { triggers.Add(name); }

		internal override void Tick(float dt)
		{
			if (!enabled) return;
			float fBefore = fClock;
			fClock += dt * speed;
			foreach (var e in events.ToArray())
				if (e.time > fBefore && e.time <= fClock) gameObject.SendMessage(e.functionName);
		}
	}

	public class AudioClip : Object
	{
		public float length = 1;
	}

	public class AudioSource : Behaviour
	{
		float fStarted = -1;
		public AudioClip clip;
		public float volume = 1;
		public float pitch = 1;

		/// <summary>
		/// After Play with no clip, this stub reports the source as playing forever. Unity's
		/// AudioSource plays nothing without a clip.
		/// </summary>
		public bool isPlaying => fStarted >= 0 && (clip == null || Time.realtimeSinceStartup - fStarted < clip.length);
		public void Play()
		{
			fStarted = Time.realtimeSinceStartup;
			Played(clip);
		}
		public void PlayOneShot(AudioClip c) { Played(c); }
		void Played(AudioClip c)
		{
			Engine.Output.WriteLine("Sound " + (c == null ? "(none)" : c.name) + " at volume " + volume.ToString("0.##"));
		}
	}

	public static class AudioListener
	{
		public static bool pause;
	}

	public class SpriteRenderer : Component
	{
		public bool enabled = true;
		public Color color = Color.white;
	}

	public class TextMesh : Component
	{
		public string text = "";
	}

	/// <summary>Old-style emitter: only its emit switch is kept.</summary>
	public class ParticleEmitter : Component
	{
		public bool emit;
	}

	/// <summary>Emits maxParticles at once on its first frame; particles fly, fall and age.</summary>
	public class ParticleSystem : Component
	{
		public struct Particle
		{
			public Vector3 position;
			public Vector3 velocity;
			public float lifetime;
		}

		List<Particle> particles = new List<Particle>();
		bool bEmitted;
		public int maxParticles = 100;
		public float startLifetime = 3;
		public float startSpeed = 5;
		public float gravityModifier = 1;

		internal override Component Copy()
		{
			var p = (ParticleSystem)base.Copy();
			p.particles = new List<Particle>();
			p.bEmitted = false;
			return p;
		}

		internal override void Tick(float dt)
		{
			if (!bEmitted)
			{
				bEmitted = true;
				for (int i = 0; i < maxParticles; i++)
				{
					float a = Random.Range(20f, 160f) * Mathf.Deg2Rad;
					particles.Add(new Particle { position = transform.position, velocity = new Vector3(Mathf.Cos(a), Mathf.Sin(a), 0) * startSpeed, lifetime = startLifetime });
				}
			}
			for (int i = 0; i < particles.Count; i++)
			{
				Particle p = particles[i];
				p.velocity += (Vector3)(Physics2D.gravity * gravityModifier * dt);
				p.position += p.velocity * dt;
				p.lifetime -= dt;
				particles[i] = p;
			}
			particles.RemoveAll(p => p.lifetime <= 0);
		}

		public int GetParticles(Particle[] buffer)
		{
			int n = Math.Min(buffer.Length, particles.Count);
			particles.CopyTo(0, buffer, 0, n);
			return n;
		}
		public void SetParticles(Particle[] buffer, int size)
		{
			particles.Clear();
			for (int i = 0; i < size; i++)
				if (buffer[i].lifetime > 0) particles.Add(buffer[i]);
		}
	}

	public enum TextureFormat { RGB24, ARGB32 }

	/// <summary>A picture of the screen; nothing is drawn here, so what it reads is blank (black).</summary>
	public class Texture2D : Object
	{
		int iWidth, iHeight;
		/// <summary>
		/// The format and mipmap arguments are ignored, so EncodeToPNG always writes RGB with no
		/// alpha, even for ARGB32.
		/// </summary>
		public Texture2D(int width, int height, TextureFormat format, bool mipmap) { iWidth = width; iHeight = height; }
		public void ReadPixels(Rect source, int destX, int destY) { }
		public void Apply() { }

		public byte[] EncodeToPNG()
		{
			var raw = new MemoryStream();
			using (var z = new ZLibStream(raw, CompressionLevel.Fastest, true))
			{
				var row = new byte[1 + iWidth * 3];
				for (int y = 0; y < iHeight; y++) z.Write(row, 0, row.Length);
			}
			var png = new MemoryStream();
			png.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 });
			var header = new byte[13];
			Big(header, 0, (uint)iWidth);
			Big(header, 4, (uint)iHeight);
			header[8] = 8; header[9] = 2;
			Chunk(png, "IHDR", header);
			Chunk(png, "IDAT", raw.ToArray());
			Chunk(png, "IEND", new byte[0]);
			return png.ToArray();
		}

		static void Big(byte[] b, int at, uint v) { b[at] = (byte)(v >> 24); b[at + 1] = (byte)(v >> 16); b[at + 2] = (byte)(v >> 8); b[at + 3] = (byte)v; }

		static void Chunk(Stream s, string type, byte[] data)
		{
			var b = new byte[12 + data.Length];
			Big(b, 0, (uint)data.Length);
			for (int i = 0; i < 4; i++) b[4 + i] = (byte)type[i];
			data.CopyTo(b, 8);
			uint crc = 0xFFFFFFFF;
			for (int i = 4; i < 8 + data.Length; i++)
			{
				crc ^= b[i];
				for (int k = 0; k < 8; k++) crc = (crc & 1) != 0 ? 0xEDB88320 ^ (crc >> 1) : crc >> 1;
			}
			Big(b, 8 + data.Length, ~crc);
			s.Write(b, 0, b.Length);
		}
	}
}
