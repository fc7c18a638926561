// Stand-in for the Unity engine: components, and MonoBehaviour with its coroutines. Frames calls a
// behaviour's Awake, Start and Update by name, as Unity does.
using System.Collections;
using System.Reflection;

namespace UnityEngine
{
    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }

        public Transform transform { get { return gameObject.transform; } }

        public override string name
        {
            get { return gameObject.name; }
            set { gameObject.name = value; }
        }

        public T GetComponent<T>()
        {
            return gameObject.GetComponent<T>();
        }

        internal Component Copy()
        {
            Component copy = (Component)MemberwiseClone();
            copy.destroyed = false;
            return copy;
        }
    }

    public class MonoBehaviour : Component
    {
        //Runs the named method of this behaviour as a coroutine, at once up to its first yield
        public void StartCoroutine(string methodName)
        {
            Frames.StartCoroutine(this, (IEnumerator)Method(methodName).Invoke(this, null));
        }

        public void StopAllCoroutines()
        {
            Frames.StopCoroutines(this);
        }

        internal MethodInfo Method(string methodName)
        {
            return GetType().GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
        }
    }

    //What a coroutine yields to wait that many seconds of game time
    public sealed class WaitForSeconds
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }
}
