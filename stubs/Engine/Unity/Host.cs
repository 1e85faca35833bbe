// Stand-in for Unity's player loop (UnityEngine); not the engine: the host (example, tests) builds objects,
// then runs frames, waits for requests, presses Escape and reads or clicks the immediate-mode GUI.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;

namespace UnityEngine
{
    public static partial class Host
    {
        /// <summary>
        /// Each RunFrame advances game time and Time.deltaTime by exactly this step, whatever the
        /// wall clock does, whereas Unity's frame time follows real time.
        /// </summary>
        public const float FrameStep = 0.05f;

        internal static readonly List<GameObject> all = new List<GameObject>();
        internal static readonly List<Object> pending = new List<Object>();
        internal static readonly List<Coroutine> routines = new List<Coroutine>();
        internal static readonly List<WWW> requests = new List<WWW>();
        internal static double now;
        internal static List<string> guiNow = new List<string>(), guiNowButtons = new List<string>();
        internal static string click;
        private static readonly Dictionary<(Type, string, bool), MethodInfo> s_Methods = new Dictionary<(Type, string, bool), MethodInfo>();
        private static readonly List<Exception> s_Exceptions = new List<Exception>();
        private static List<string> s_GuiTexts = new List<string>(), s_GuiButtons = new List<string>();
        private static int s_Frame;
        private static bool s_Escape;

        public static bool QuitRequested { get; internal set; }
        public static IReadOnlyList<string> GuiTexts => s_GuiTexts;
        // Exceptions thrown by scripts in messages and coroutines: logged to stderr and kept here, as Unity goes on.
        public static IReadOnlyList<Exception> Exceptions => s_Exceptions;

        static partial void ResetServices();
        static partial void ResetNGUI();

        // Destroys every object at once (no messages) and clears all state.
        public static void Reset()
        {
            foreach (GameObject g in all)
            {
                g.destroyed = true;
                g.comps.ForEach(c => c.destroyed = true);
            }
            all.Clear();
            pending.Clear();
            routines.Clear();
            requests.Clear();
            s_Exceptions.Clear();
            now = 0;
            s_Frame = 0;
            Time.deltaTime = 0;
            s_Escape = Input.escape = false;
            s_GuiTexts = new List<string>();
            s_GuiButtons = new List<string>();
            click = null;
            QuitRequested = false;
            PlayerPrefs.Reload();
            ResetServices();
            ResetNGUI();
        }

        public static void RunFrame() => Frame(FrameStep);

        public static void RunFor(float seconds)
        {
            for (int i = (int)Math.Ceiling(seconds / FrameStep - 1e-3); i > 0; i--)
            {
                RunFrame();
            }
        }

        // Frames of zero game time while a request is pending, a coroutine waits on one or a device answer is due.
        public static void RunUntilIdle(double timeoutSeconds = 30)
        {
            Stopwatch watch = Stopwatch.StartNew();
            while (true)
            {
                Frame(0);
                if (requests.Count == 0 && !routines.Any(c => c.wait is WWW || c.owner is ServiceRunner))
                {
                    return;
                }
                if (watch.Elapsed.TotalSeconds > timeoutSeconds)
                {
                    throw new TimeoutException("requests still pending after " + timeoutSeconds + " s");
                }
                if (requests.Count > 0)
                {
                    Task.WaitAny(requests.Select(w => w.task).ToArray(), 20);
                }
            }
        }

        public static void PressEscape() => s_Escape = true;

        public static bool ClickGuiButton(string caption)
        {
            if (!s_GuiButtons.Contains(caption))
            {
                return false;
            }
            click = caption;
            return true;
        }

        public static string PathOf(GameObject go)
        {
            Transform p = go.transform.par;
            return p is null ? go.name : PathOf(p.gameObject) + "/" + go.name;
        }

        private static void Frame(float dt)
        {
            s_Frame++;
            now += dt;
            Time.deltaTime = dt;
            Input.escape = s_Escape;
            s_Escape = false;
            Each("Start");
            Each("Update");
            foreach (Coroutine c in routines.ToArray())
            {
                if (!c.done && Ready(c))
                {
                    Step(c);
                }
            }
            routines.RemoveAll(c => c.done);
            Each("LateUpdate");
            guiNow = new List<string>();
            guiNowButtons = new List<string>();
            Each("OnGUI");
            // OnGUI runs once per frame here, so each GUILayout call is seen once a frame; Unity
            // calls OnGUI several times a frame, once per GUI event such as layout and repaint.
            s_GuiTexts = guiNow;
            s_GuiButtons = guiNowButtons;
            click = null;
            while (pending.Count > 0)
            {
                Object o = pending[0];
                pending.RemoveAt(0);
                Kill(o);
            }
            Input.escape = false;
            requests.RemoveAll(w => w.isDone);
        }

        // Start goes to enabled scripts on active objects not started yet; the other messages to started ones.
        private static void Each(string message)
        {
            bool start = message == "Start";
            foreach (GameObject g in all.ToArray())
            {
                foreach (Component c in g.comps.ToArray())
                {
                    if (c.live && c is MonoBehaviour && c.started != start)
                    {
                        c.started = true;
                        Send(c, message);
                    }
                }
            }
        }

        internal static void Kill(Object o)
        {
            if (o is null || o.destroyed)
            {
                return;
            }
            if (o is GameObject g)
            {
                List<GameObject> tree = g.Tree(new List<GameObject>());
                foreach (GameObject x in tree)
                {
                    foreach (Component c in x.comps.ToArray())
                    {
                        c.Die();
                    }
                }
                g.transform.par?.kids.Remove(g.transform);
                g.transform.par = null;
                foreach (GameObject x in tree)
                {
                    x.destroyed = true;
                    all.Remove(x);
                }
            }
            else if (o is Component c)
            {
                // A Transform is left in place without a word, whereas Unity refuses to destroy a
                // Transform and logs an error.
                if (!(c is Transform))
                {
                    c.Die();
                    c.gameObject.comps.Remove(c);
                }
            }
            else
            {
                o.destroyed = true;
            }
        }

        // The method on the most derived class declaring it, public or not; with arg, one taking a parameter also fits.
        private static MethodInfo Find(Type type, string name, bool arg)
        {
            if (!s_Methods.TryGetValue((type, name, arg), out MethodInfo m))
            {
                for (Type t = type; m == null && t != typeof(MonoBehaviour); t = t.BaseType)
                {
                    m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                        .FirstOrDefault(x => x.Name == name && x.GetParameters().Length <= (arg ? 1 : 0));
                }
                s_Methods[(type, name, arg)] = m;
            }
            return m;
        }

        internal static void Send(Component c, string message)
        {
            MethodInfo m = c is MonoBehaviour ? Find(c.GetType(), message, false) : null;
            if (m != null)
            {
                Invoke(c, m, null);
            }
        }

        internal static bool Call(Component c, string method, object value)
        {
            MethodInfo m = c is MonoBehaviour ? Find(c.GetType(), method, true) : null;
            if (m != null)
            {
                Invoke(c, m, m.GetParameters().Length == 0 ? null : new[] { value });
            }
            return m != null;
        }

        private static void Invoke(Component c, MethodInfo m, object[] args)
        {
            try
            {
                m.Invoke(c, args);
            }
            catch (TargetInvocationException e)
            {
                Fail(e.InnerException);
            }
        }

        private static void Fail(Exception e)
        {
            s_Exceptions.Add(e);
            Debug.LogError(e);
        }

        // Runs to the first yield; Unity refuses to start one on an inactive object.
        internal static Coroutine Start(MonoBehaviour owner, IEnumerator routine)
        {
            if (!owner.gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the game object '" + owner.name + "' is inactive!");
                return null;
            }
            Coroutine c = new Coroutine { owner = owner, routine = routine };
            Step(c);
            if (!c.done)
            {
                routines.Add(c);
            }
            return c;
        }

        internal static void StopCoroutines(Component owner)
        {
            foreach (Coroutine c in routines)
            {
                c.done |= ReferenceEquals(c.owner, owner);
            }
            routines.RemoveAll(c => c.done);
        }

        private static void Step(Coroutine c)
        {
            try
            {
                c.done = !c.routine.MoveNext();
            }
            catch (Exception e)
            {
                c.done = true;
                Fail(e);
            }
            c.wait = c.done ? null : c.routine.Current;
            c.frame = s_Frame;
            if (c.wait is WaitForSeconds w)
            {
                c.until = now + w.seconds;
            }
        }

        // Never in the frame it yielded: null waits a frame, WaitForSeconds game time, WWW and Coroutine until done.
        private static bool Ready(Coroutine c)
        {
            if (s_Frame == c.frame)
            {
                return false;
            }
            switch (c.wait)
            {
                case WWW w:
                    return w.isDone;
                case WaitForSeconds _:
                    return now >= c.until - 1e-6;
                case Coroutine k:
                    return k.done;
                default:
                    // Any other yielded value, an IEnumerator included, just waits one frame;
                    // Unity runs a yielded IEnumerator as a nested coroutine and waits for it to
                    // finish.
                    return true;
            }
        }
    }
}
