// Stand-in for the Unity engine, which is not on these machines: only the members that the game's
// scripts, the example and the tests call. It draws and plays nothing; physics is a flat floor at y = 0.
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine {
    public struct Vector3 {
        public float x;
        public float y;
        public float z;

        public Vector3(float x, float y, float z) {
            this.x = x;
            this.y = y;
            this.z = z;
        }

        public static Vector3 operator +(Vector3 a, Vector3 b) {
            return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
        }

        public static Vector3 operator -(Vector3 a, Vector3 b) {
            return new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
        }

        public static Vector3 operator /(Vector3 a, float d) {
            return new Vector3(a.x / d, a.y / d, a.z / d);
        }

        public override string ToString() {
            return "(" + x.ToString("0.##") + ", " + y.ToString("0.##") + ", " + z.ToString("0.##") + ")";
        }
    }

    public static class Mathf {
        public static float Abs(float f) {
            return System.Math.Abs(f);
        }
    }

    public static class Random {
        private static System.Random random = new System.Random();

        // The upper bound is excluded.
        public static int Range(int min, int max) {
            return random.Next(min, max);
        }
    }

    public class Transform {
        public Transform parent;
        public Vector3 localPosition;

        /// <summary>
        /// A child's position here is only the parent's position plus the local position; Unity
        /// also applies the parent's rotation and scale.
        /// </summary>
        public Vector3 position {
            get { return parent == null ? localPosition : parent.position + localPosition; }
            set { localPosition = parent == null ? value : value - parent.position; }
        }
    }

    public class GameObject {
        public Transform transform = new Transform();
        private List<Component> components = new List<Component>();

        public T AddComponent<T>() where T : Component, new() {
            T component = new T();
            component.gameObject = this;
            components.Add(component);
            return component;
        }

        public T GetComponent<T>() where T : Component {
            foreach (Component component in components) {
                if (component is T found) {
                    return found;
                }
            }
            return null;
        }

        // Calls the named method on every component that has it, private or not, as the engine does.
        public void SendMessage(string methodName) {
            // A name that no component has is silently ignored in this stub, whereas Unity by
            // default logs an error when nothing receives the message.
            BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
            foreach (Component component in components) {
                MethodInfo method = component.GetType().GetMethod(methodName, flags);
                if (method != null) {
                    method.Invoke(component, null);
                }
            }
        }
    }

    public class Component {
        public GameObject gameObject { get; internal set; }

        public Transform transform {
            get { return gameObject.transform; }
        }

        public T GetComponent<T>() where T : Component {
            return gameObject.GetComponent<T>();
        }
    }

    public class MonoBehaviour : Component {
    }

    public class CharacterController : Component {
        public bool isGrounded { get; private set; }

        // A move that starts at or above the floor and would end at or below it stops on it.
        public void Move(Vector3 motion) {
            Vector3 target = transform.position + motion;
            isGrounded = transform.position.y >= 0 && target.y <= 0;
            if (isGrounded) {
                target.y = 0;
            }
            transform.position = target;
        }
    }

    public class Animator : Component {
        public int state;
    }

    public class AudioSource : Component {
        public bool isPlaying { get; private set; }

        public void Play() {
            isPlaying = true;
        }

        public void Stop() {
            isPlaying = false;
        }
    }

    public static class Input {
        private static HashSet<string> held = new HashSet<string>();
        private static HashSet<string> heldBefore = new HashSet<string>();
        private static Dictionary<string, float> axes = new Dictionary<string, float>();

        // The host calls this before each frame with the buttons held and the axis values.
        public static void SetFrame(IEnumerable<string> buttons, Dictionary<string, float> axisValues) {
            heldBefore = held;
            held = new HashSet<string>(buttons);
            axes = axisValues;
        }

        public static bool GetButton(string name) {
            // An undefined button name simply gives false here, unlike Unity, which throws for a
            // button not set up in its input settings.
            return held.Contains(name);
        }

        public static bool GetButtonDown(string name) {
            return held.Contains(name) && !heldBefore.Contains(name);
        }

        public static float GetAxis(string name) {
            float value;
            // An unknown axis gives 0 here, where Unity throws.
            return axes.TryGetValue(name, out value) ? value : 0f;
        }
    }
}
