/*
 * Stand-in for Unity's built-in components and assets (Camera, renderers, TextMesh, Sprite,
 * Texture2D, audio, Canvas, CanvasGroup, 2D colliders): only what the scripts and the example call.
 * Nothing is drawn; sound writes one console line when it plays.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        public float orthographicSize = 5;
        public Color backgroundColor;

        public static Camera main => GameObject.FindWithTag("MainCamera")?.GetComponent<Camera>();

        // Orthographic: the camera's position is the screen's centre, orthographicSize half its height.
        public Vector3 WorldToScreenPoint(Vector3 p)
        {
            // The stub ignores camera rotation and treats every camera as orthographic. Unity maps
            // the point through the camera's full transform and projection.
            Vector3 c = transform.position;
            float halfHeight = orthographicSize, halfWidth = orthographicSize * Screen.width / Screen.height;
            return new Vector3((p.x - c.x) / halfWidth * Screen.width / 2 + Screen.width / 2,
                               (p.y - c.y) / halfHeight * Screen.height / 2 + Screen.height / 2, p.z - c.z);
        }
    }

    public class Material
    {
        public Color color = Color.white;
    }

    public class Renderer : Component
    {
        private Material m_material;
        public int sortingOrder;
        public Material material => m_material ??= new Material();

        internal override void OnCloned()
        {
            if (m_material != null) m_material = new Material { color = m_material.color };
        }
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;
    }

    public class MeshRenderer : Renderer { }

    public class LineRenderer : Renderer
    {
        public Color startColor = Color.white, endColor = Color.white;
        public float startWidth = 1, endWidth = 1;
        private Vector3[] positions = new Vector3[0];

        public int numPositions
        {
            get => positions.Length;
            set => Array.Resize(ref positions, value);
        }

        public void SetPosition(int index, Vector3 position) { positions[index] = position; }

        internal override void OnCloned() { base.OnCloned(); positions = (Vector3[])positions.Clone(); }
    }

    public class TextMesh : Component
    {
        public string text = "";
        public Color color = Color.white;
    }

    public class Texture2D : Object
    {
        public int width, height;
    }

    public class Sprite : Object
    {
        public Rect textureRect;

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot)
            => new Sprite { name = texture.name, textureRect = rect };
    }

    public class AudioClip : Object { }

    // Plays nothing: each sound that starts or stops is one console line.
    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public bool loop;
        public bool isPlaying { get; private set; }

        public void Play()
        {
            if (clip == null) return;
            isPlaying = true;
            Console.WriteLine("sound: " + clip.name + (loop ? " (loop)" : ""));
        }

        public void Stop()
        {
            if (!isPlaying) return;
            isPlaying = false;
            Console.WriteLine("sound: stop " + clip.name);
        }

        public void PlayOneShot(AudioClip oneShot)
        {
            if (oneShot != null) Console.WriteLine("sound: " + oneShot.name);
        }
    }

    public class Canvas : Behaviour
    {
        public int sortingOrder;
    }

    public class CanvasGroup : Behaviour
    {
        public float alpha = 1;
    }

    public class RectTransform
    {
        private readonly UI.Graphic graphic;
        internal RectTransform(UI.Graphic graphic) { this.graphic = graphic; }
        public Vector2 sizeDelta { get => graphic.m_sizeDelta; set => graphic.m_sizeDelta = value; }
    }

    public class Collider2D : Behaviour { }

    public class CircleCollider2D : Collider2D
    {
        public float radius = 0.5f;
        internal float worldRadius => radius * Mathf.Abs(transform.lossyScale.x);
    }

    public class Collision2D
    {
        public Collider2D collider { get; internal set; }
        public Transform transform => collider.transform;
    }

    // The layer collision matrix of the project's settings.
    public static class Physics2D
    {
        internal static readonly HashSet<(int, int)> ignored = new HashSet<(int, int)>();

        public static void IgnoreLayerCollision(int layer1, int layer2, bool ignore = true)
        {
            var pair = (Math.Min(layer1, layer2), Math.Max(layer1, layer2));
            if (ignore) ignored.Add(pair); else ignored.Remove(pair);
        }

        public static bool GetIgnoreLayerCollision(int layer1, int layer2)
            => ignored.Contains((Math.Min(layer1, layer2), Math.Max(layer1, layer2)));
    }
}
