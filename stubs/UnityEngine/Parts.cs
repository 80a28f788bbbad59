// Stand-in for the engine's renderer, sound and editor parts: TextMesh, SpriteRenderer, Sprite, AudioClip,
// AudioSource, Animation, AnimationClip, Animator, Camera, Mesh, MeshFilter, Gizmos, UI.Image and the
// attributes. Plain: nothing is drawn or heard; the text renderer of Host prints the texts.
using System;

namespace UnityEngine
{
    public class TextMesh : Component, IShownText
    {
        public string text { get; set; }

        public Color color { get; set; }
    }

    public class SpriteRenderer : Component
    {
        public Sprite sprite { get; set; }
    }

    public class Sprite : Object
    {
    }

    public class AudioClip : Object
    {
    }

    /// <summary>
    /// There is no sound device here: it plays nothing.
    /// </summary>
    public class AudioSource : Behaviour
    {
        public float pitch { get; set; }

        public float volume { get; set; }

        public void PlayOneShot(AudioClip clip, float volumeScale)
        {
        }
    }

    public class AnimationClip : Object
    {
        public float length { get; set; }
    }

    public class Animation : Behaviour
    {
        public AnimationClip clip { get; set; }

        /// <summary>
        /// Play and Stop have empty bodies, and nothing is sampled, unlike Unity, where Play starts
        /// the default clip.
        /// </summary>
        public void Play()
        {
        }

        public void Stop()
        {
        }
    }

    public class Animator : Behaviour
    {
        /// <summary>
        /// The trigger is dropped here, while Unity sets that Animator parameter.
        /// </summary>
        public void SetTrigger(string name)
        {
        }
    }

    public class Camera : Behaviour
    {
        public float orthographicSize { get; set; }

        public float aspect { get; set; }
    }

    public class Mesh : Object
    {
        public Vector3[] vertices { get; set; }

        public Vector2[] uv { get; set; }

        public int[] triangles { get; set; }

        /// <summary>
        /// Bounds and normals are never computed in this stub, unlike Unity.
        /// </summary>
        public void RecalculateBounds()
        {
        }

        public void RecalculateNormals()
        {
        }
    }

    public class MeshFilter : Component
    {
        public Mesh mesh { get; set; }
    }

    public static class Gizmos
    {
        public static Color color { get; set; }

        public static void DrawLine(Vector3 from, Vector3 to)
        {
        }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class SerializeField : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class HeaderAttribute : Attribute
    {
        public HeaderAttribute(string header)
        {
        }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class RangeAttribute : Attribute
    {
        public RangeAttribute(float min, float max)
        {
        }
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public class RequireComponent : Attribute
    {
        public readonly Type type;

        public RequireComponent(Type type)
        {
            this.type = type;
        }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public class CreateAssetMenuAttribute : Attribute
    {
        public string menuName { get; set; }
    }
}

namespace UnityEngine.UI
{
    public class Image : Behaviour
    {
        public float fillAmount { get; set; }
    }
}
