// Stand-in for the Unity engine: the base of every engine object, with Instantiate, Destroy and the
// null test that a destroyed object answers.
namespace UnityEngine
{
    public class Object
    {
        //Frames sets this at the end of the frame in which Destroy was called
        internal bool destroyed;

        public virtual string name { get; set; }

        //Copies a GameObject with its components and children, as a root object at that position
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
        {
            GameObject copy = ((GameObject)(Object)original).Copy();
            copy.name = original.name + "(Clone)";
            copy.transform.localPosition = position;
            return (T)(Object)copy;
        }

        public static void Destroy(Object obj)
        {
            Frames.Destroy(obj);
        }

        //A destroyed object equals null, as in Unity
        public static bool operator ==(Object a, Object b)
        {
            bool aNull = (object)a == null || a.destroyed;
            bool bNull = (object)b == null || b.destroyed;
            return aNull || bNull ? aNull && bNull : ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b)
        {
            return !(a == b);
        }

        public static implicit operator bool(Object obj)
        {
            return obj != null;
        }

        public override bool Equals(object other)
        {
            return other is Object obj ? this == obj : base.Equals(other);
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }
    }
}
