// Stand-in for the Unity engine's built-in components and services: colliders as boxes along the
// world axes, the character controller on a floor at y = 0, rays, camera, audio, light, animator,
// UI text and images, terrain, quality, prefs and scenes. No rendering or sound: what would be
// drawn or played is recorded for the host to read.
using System.Collections.Generic;
using System.Linq;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public abstract class Collider : Behaviour
    {
        public bool isTrigger;
        internal abstract Vector3 Center { get; }
        internal abstract Vector3 Size { get; }

        static float[] A(Vector3 v) => new[] { v.x, v.y, v.z };

        internal bool Overlaps(Collider other)
        {
            float[] c = A(Center), s = A(Size), oc = A(other.Center), os = A(other.Size);
            return Enumerable.Range(0, 3).All(i => System.Math.Abs(c[i] - oc[i]) < (s[i] + os[i]) / 2);
        }

        // Slab test; a ray that starts inside the box does not hit it.
        internal bool Raycast(Ray ray, out float distance)
        {
            float[] c = A(Center), s = A(Size), o = A(ray.origin), d = A(ray.direction);
            float near = float.NegativeInfinity, far = float.PositiveInfinity;
            for (int i = 0; i < 3; i++)
            {
                float lo = c[i] - s[i] / 2, hi = c[i] + s[i] / 2;
                if (d[i] == 0 && (o[i] < lo || o[i] > hi))
                    far = float.NegativeInfinity;
                else if (d[i] != 0)
                {
                    near = System.Math.Max(near, System.Math.Min((lo - o[i]) / d[i], (hi - o[i]) / d[i]));
                    far = System.Math.Min(far, System.Math.Max((lo - o[i]) / d[i], (hi - o[i]) / d[i]));
                }
            }
            distance = near;
            return near <= far && near > 0;
        }
    }

    public class BoxCollider : Collider
    {
        public Vector3 center;
        public Vector3 size = new Vector3(1, 1, 1);
        internal override Vector3 Center => transform.position + transform.rotation * center;
        // The box along the world axes that holds the turned box.
        internal override Vector3 Size => Abs(transform.right * size.x) + Abs(transform.up * size.y) + Abs(transform.forward * size.z);

        static Vector3 Abs(Vector3 v) => new Vector3(System.Math.Abs(v.x), System.Math.Abs(v.y), System.Math.Abs(v.z));
    }

    public class CharacterController : Collider
    {
        public Vector3 center;
        public float height = 2, radius = 0.5f;
        public bool isGrounded { get; private set; }
        internal override Vector3 Center => transform.position + center;
        internal override Vector3 Size => new Vector3(2 * radius, height, 2 * radius);

        // Moves by motion; the floor is the plane y = 0, which the bottom never goes below.
        public void Move(Vector3 motion)
        {
            Vector3 p = transform.position + motion;
            float bottom = p.y + center.y - height / 2;
            isGrounded = bottom <= 0;
            if (isGrounded)
                p.y -= bottom;
            transform.position = p;
        }

        // Walks at speed along the floor plane, falling at 9.81 units per second.
        public bool SimpleMove(Vector3 speed)
        {
            Move(new Vector3(speed.x, -9.81f, speed.z) * Time.deltaTime);
            return isGrounded;
        }
    }

    public struct Ray
    {
        public Vector3 origin, direction;

        public Ray(Vector3 origin, Vector3 direction)
        {
            this.origin = origin;
            this.direction = direction.normalized;
        }
    }

    public struct RaycastHit
    {
        public Transform transform;
        public float distance;
    }

    public static class Physics
    {
        // The nearest enabled collider of an active object on a layer in the mask.
        public static bool Raycast(Ray ray, out RaycastHit hit, float maxDistance, int layerMask)
        {
            hit = new RaycastHit { distance = float.PositiveInfinity };
            foreach (Collider c in Engine.Active().SelectMany(g => g.components).OfType<Collider>())
                if (c.enabled && (layerMask & (1 << c.gameObject.layer)) != 0 && c.Raycast(ray, out float d) && d <= maxDistance && d < hit.distance)
                    hit = new RaycastHit { transform = c.transform, distance = d };
            return hit.transform != null;
        }
    }

    public static class LayerMask
    {
        static readonly Dictionary<string, int> layers = new Dictionary<string, int> { { "Default", 0 }, { "UI", 5 }, { "Enemies", 8 } };
        /// <summary>
        /// A name missing from this table throws here; Unity's GetMask skips names it does not
        /// know.
        /// </summary>
        public static int GetMask(params string[] layerNames) => layerNames.Sum(n => 1 << layers[n]);
    }

    public class Camera : Behaviour
    {
        public float fieldOfView = 60;

        public static Camera main => Engine.Active().Where(g => g.tag == "MainCamera").Select(g => g.GetComponent<Camera>()).FirstOrDefault(c => c != null);

        public Ray ViewportPointToRay(Vector3 p)
        {
            float h = (float)System.Math.Tan(fieldOfView * Mathf.Deg2Rad / 2), w = h * Screen.width / Screen.height;
            // This ray starts at the camera's position; Unity's starts on the near clip plane.
            return new Ray(transform.position, transform.forward + transform.right * ((p.x - 0.5f) * 2 * w) + transform.up * ((p.y - 0.5f) * 2 * h));
        }
    }

    public class Renderer : Behaviour
    {
    }

    public class SpriteRenderer : Renderer
    {
        public Color color = new Color(1, 1, 1, 1);
    }

    public class Light : Behaviour
    {
        public float intensity = 1;
    }

    public class AudioClip : Object
    {
        public float length;
    }

    public class AudioSource : Behaviour
    {
        public readonly List<AudioClip> played = new List<AudioClip>();
        float playingUntil;
        public bool isPlaying => Time.time < playingUntil;

        public void PlayOneShot(AudioClip clip)
        {
            played.Add(clip);
            playingUntil = System.Math.Max(playingUntil, Time.time + clip.length);
        }
    }

    public class Animator : Behaviour
    {
        public string state { get; private set; }
        public void Play(string stateName) => state = stateName;
    }

    public struct AnimatorStateInfo
    {
    }

    public abstract class StateMachineBehaviour : Object
    {
        public virtual void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
        {
        }

        public virtual void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
        {
        }

        public virtual void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
        {
        }

        public virtual void OnStateMove(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
        {
        }

        public virtual void OnStateIK(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
        {
        }
    }

    public class Sprite : Object
    {
    }

    public class Material : Object
    {
    }

    public class Texture : Object
    {
    }

    public class RenderTexture : Texture
    {
    }

    public static class Graphics
    {
        public static readonly List<(Rect rect, Texture texture)> drawn = new List<(Rect, Texture)>();
        public static void DrawTexture(Rect screenRect, Texture texture, Material mat) => drawn.Add((screenRect, texture));
    }

    public static class Screen
    {
        /// <summary>
        /// Fixed sizes; Unity reports the real screen or window size.
        /// </summary>
        public static int width = 1280, height = 720;
    }

    public static class QualitySettings
    {
        internal static int level;
        public static void SetQualityLevel(int index, bool applyExpensiveChanges) => level = index;
        public static int GetQualityLevel() => level;
    }

    public static class Shader
    {
        public static int globalMaximumLOD = int.MaxValue;
    }

    public class Terrain : Behaviour
    {
        public TerrainData terrainData;
        public static Terrain activeTerrain => Engine.Active().Select(g => g.GetComponent<Terrain>()).FirstOrDefault(t => t != null);
    }

    public class TerrainData : Object
    {
        public Vector3 size;
        public TreeInstance[] treeInstances = new TreeInstance[0];
    }

    public struct TreeInstance
    {
        public Vector3 position;
    }

    // Kept in memory for the run.
    public static class PlayerPrefs
    {
        internal static readonly Dictionary<string, int> ints = new Dictionary<string, int>();
        public static int GetInt(string key, int defaultValue = 0) => ints.TryGetValue(key, out int v) ? v : defaultValue;
        public static void SetInt(string key, int value) => ints[key] = value;

        public static void Save()
        {
        }
    }
}

namespace UnityEngine.UI
{
    public class Graphic : Behaviour
    {
        public Color color = new Color(1, 1, 1, 1);
    }

    public class Text : Graphic
    {
        public string text;
    }

    public class Image : Graphic
    {
        public Sprite sprite;
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name;
    }

    // No scene content is written: a load empties the scene at the end of the frame.
    public static class SceneManager
    {
        public static void LoadScene(string sceneName) => Engine.LoadScene(sceneName);
        public static Scene GetActiveScene() => new Scene { name = Engine.activeScene };
    }
}
