// Stand-in for the Unity engine: the player loop of the one scene. The start and the tests call
// NewScene, PressMouseButton and Run; each Run is one frame of 1/60 s of game time.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    /// <summary>
    /// Awake runs as soon as a behaviour is added, even on an inactive object. Unity, by contrast,
    /// calls Awake only once the object is first active.
    /// </summary>
    public static class Frames
    {
        //The scene's root objects, in order
        internal static readonly List<Transform> roots = new List<Transform>();
        internal static bool mouseDown;

        //Behaviours in the order they were added, and those whose Start has run
        private static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        private static readonly HashSet<MonoBehaviour> started = new HashSet<MonoBehaviour>();
        private static readonly List<Routine> routines = new List<Routine>();
        private static readonly List<GameObject> toDestroy = new List<GameObject>();
        private static bool mousePressed;
        private static int frame;
        private static double time;

        private class Routine
        {
            public MonoBehaviour owner;
            public Stack<IEnumerator> stack = new Stack<IEnumerator>();
            public bool ended;
            public int resumeFrame;
            public double resumeTime;
        }

        //Empties the scene and makes the named one active
        public static void NewScene(string sceneName)
        {
            roots.Clear();
            behaviours.Clear();
            started.Clear();
            routines.Clear();
            toDestroy.Clear();
            Resources.Clear();
            mousePressed = mouseDown = false;
            frame = 0;
            time = 0;
            SceneManager.activeSceneName = sceneName;
        }

        //The mouse button goes down in the next frame
        public static void PressMouseButton()
        {
            mousePressed = true;
        }

        //One frame: Starts, the frame's click, Updates, coroutines, then the objects destroyed in it
        public static void Run(Action click = null)
        {
            frame++;
            mouseDown = mousePressed;
            mousePressed = false;
            foreach (MonoBehaviour behaviour in behaviours.ToArray())
            {
                if (!started.Contains(behaviour) && Live(behaviour))
                {
                    started.Add(behaviour);
                    Call(behaviour, "Start");
                }
            }
            if (click != null)
            {
                Guard(click);
            }
            foreach (MonoBehaviour behaviour in behaviours.ToArray())
            {
                if (started.Contains(behaviour) && Live(behaviour))
                {
                    Call(behaviour, "Update");
                }
            }
            foreach (Routine routine in routines.ToArray())
            {
                if (!routine.ended && routine.resumeFrame <= frame && time >= routine.resumeTime - 1e-4)
                {
                    Step(routine);
                }
            }
            foreach (GameObject gameObject in toDestroy)
            {
                gameObject.MarkDestroyed();
                gameObject.transform.Detach();
            }
            toDestroy.Clear();
            routines.RemoveAll(routine => routine.ended || routine.owner.destroyed);
            mouseDown = false;
            time += Time.deltaTime;
        }

        internal static void Add(MonoBehaviour behaviour)
        {
            behaviours.Add(behaviour);
            Call(behaviour, "Awake");
        }

        /// <summary>
        /// Only a GameObject is queued here. Destroying a component does nothing in this stub,
        /// whereas Unity removes that component.
        /// </summary>
        internal static void Destroy(Object obj)
        {
            if (obj is GameObject gameObject)
            {
                toDestroy.Add(gameObject);
            }
        }

        internal static void StartCoroutine(MonoBehaviour owner, IEnumerator body)
        {
            Routine routine = new Routine { owner = owner };
            routine.stack.Push(body);
            routines.Add(routine);
            Step(routine);
        }

        internal static void StopCoroutines(MonoBehaviour owner)
        {
            foreach (Routine routine in routines)
            {
                if (routine.owner == owner)
                {
                    routine.ended = true;
                }
            }
        }

        //Runs a coroutine up to its next yield; a yielded IEnumerator runs to its end first
        private static void Step(Routine routine)
        {
            while (true)
            {
                IEnumerator top = routine.stack.Peek();
                bool more;
                try
                {
                    more = top.MoveNext();
                }
                catch (Exception exception)
                {
                    Debug.LogException(exception);
                    routine.ended = true;
                    return;
                }
                if (routine.ended)
                {
                    return;
                }
                if (!more)
                {
                    routine.stack.Pop();
                    if (routine.stack.Count == 0)
                    {
                        routine.ended = true;
                        return;
                    }
                    continue;
                }
                if (top.Current is IEnumerator inner)
                {
                    routine.stack.Push(inner);
                    continue;
                }
                WaitForSeconds wait = top.Current as WaitForSeconds;
                routine.resumeFrame = frame + 1;
                routine.resumeTime = wait == null ? 0 : time + wait.seconds;
                return;
            }
        }

        /// <summary>
        /// Looks only at destroyed and activeInHierarchy. This stub has no enabled flag, while
        /// Unity also skips disabled behaviours.
        /// </summary>
        private static bool Live(MonoBehaviour behaviour)
        {
            return !behaviour.destroyed && behaviour.gameObject.activeInHierarchy;
        }

        private static void Call(MonoBehaviour behaviour, string methodName)
        {
            MethodInfo method = behaviour.Method(methodName);
            if (method != null)
            {
                Guard(() => method.Invoke(behaviour, null));
            }
        }

        //An exception is logged and ends only that call, as in Unity
        private static void Guard(Action action)
        {
            try
            {
                action();
            }
            catch (TargetInvocationException exception)
            {
                Debug.LogException(exception.InnerException);
            }
            catch (Exception exception)
            {
                Debug.LogException(exception);
            }
        }
    }
}
