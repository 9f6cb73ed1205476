// Plain stand-in for the Unity engine: camera, physics body, sound, animation, particles and cursor,
// as far as the scripts use them. Sounds and cursors are written to the console.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    /// <summary>An orthographic camera looking along +z onto a screen of Screen.width by Screen.height pixels.</summary>
    public class Camera : Behaviour
    {
        public float orthographicSize = 5;

        public static Camera main => Engine.Live().Select(go => go.GetComponent<Camera>()).FirstOrDefault(camera => camera != null);

        private float UnitsPerPixel => orthographicSize * 2 / Screen.height;

        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            Vector3 eye = transform.position;
            return new Vector3(eye.x + (position.x - Screen.width / 2f) * UnitsPerPixel, eye.y + (position.y - Screen.height / 2f) * UnitsPerPixel, eye.z + position.z);
        }

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 eye = transform.position;
            return new Vector3((position.x - eye.x) / UnitsPerPixel + Screen.width / 2f, (position.y - eye.y) / UnitsPerPixel + Screen.height / 2f, position.z - eye.z);
        }
    }

    /// <summary>After each FixedUpdate the engine moves the body by its velocity; no gravity.</summary>
    public class Rigidbody : Component
    {
        public Vector3 velocity;

        public Vector3 position { get => transform.position; set => transform.position = value; }

        public void MovePosition(Vector3 position) => this.position = position;
    }

    public class AudioClip : Object
    {
        public float length;
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1;
        public float pitch = 1;
        private float endTime;

        /// <summary>True while a clip started by Play still has time left by its length.</summary>
        public bool isPlaying => clip && Time.time < endTime;

        public void Play()
        {
            endTime = Time.time + (clip ? clip.length : 0);
            Speak(clip);
        }

        public void PlayOneShot(AudioClip oneShot) => Speak(oneShot);

        private static void Speak(AudioClip played) => Console.WriteLine("Sound: " + (played ? played.name : "none"));
    }

    public class Animator : Behaviour
    {
        private readonly Dictionary<int, int> parameters = new();

        public static int StringToHash(string name) => name.GetHashCode();

        public void SetInteger(string name, int value) => parameters[StringToHash(name)] = value;

        public void SetTrigger(int id) => parameters[id] = 1;
    }

    public class ParticleSystem : Component
    {
        public bool isPlaying { get; private set; }

        public void Play() => isPlaying = true;

        public void Stop() => isPlaying = false;
    }

    public struct Keyframe
    {
        public float time, value;

        public Keyframe(float time, float value)
        {
            this.time = time;
            this.value = value;
        }
    }

    /// <summary>Linear between its keys, flat before the first and after the last.</summary>
    public class AnimationCurve
    {
        private readonly Keyframe[] keys;

        public AnimationCurve(params Keyframe[] keys) => this.keys = keys;

        public float Evaluate(float time)
        {
            if (time <= keys[0].time)
                return keys[0].value;
            for (int i = 1; i < keys.Length; i++)
                if (time <= keys[i].time)
                    return Mathf.Lerp(keys[i - 1].value, keys[i].value, (time - keys[i - 1].time) / (keys[i].time - keys[i - 1].time));
            return keys[^1].value;
        }
    }

    public class Texture2D : Object
    {
    }

    public enum CursorMode
    {
        Auto
    }

    public static class Cursor
    {
        /// <summary>Stand-in's own: the cursor last set.</summary>
        public static Texture2D current { get; private set; }

        public static void SetCursor(Texture2D texture, Vector2 hotspot, CursorMode cursorMode)
        {
            current = texture;
            Console.WriteLine("Cursor: " + (texture ? texture.name : "none"));
        }
    }
}
