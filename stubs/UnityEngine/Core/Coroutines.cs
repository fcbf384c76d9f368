// Stand-in for the Unity engine (UnityEngine): Invoke timers and coroutines (Coroutine, YieldInstruction, WaitForSeconds) on scaled time.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine {
	public class YieldInstruction { }

	public sealed class WaitForSeconds : YieldInstruction {
		internal readonly float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	public sealed class Coroutine : YieldInstruction {
		internal MonoBehaviour owner;
		internal IEnumerator root;
		internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
		internal bool done;
		internal int waitFrame;
		internal double waitUntil;
		internal Coroutine waitFor;
		internal AsyncOperation waitOp;
		internal Coroutine() { }
	}

	internal static class Scheduler {
		sealed class Timer {
			internal MonoBehaviour owner;
			internal string name;
			internal MethodInfo method;
			internal double due;
			internal float rate;
			internal bool cancelled;
		}
		static readonly List<Timer> timers = new List<Timer>();
		static readonly List<Coroutine> routines = new List<Coroutine>();

		internal static void Clear() { timers.Clear(); routines.Clear(); }

		internal static void AddInvoke(MonoBehaviour owner, string name, float time, float rate) {
			MethodInfo m = null;
			foreach (MethodInfo c in Runtime.Methods(owner.GetType(), name)) if (c.GetParameters().Length == 0) { m = c; break; }
			if (m == null) { Debug.LogError("Trying to Invoke method: " + owner.GetType().Name + "." + name + " couldn't be called."); return; }
			timers.Add(new Timer { owner = owner, name = name, method = m, due = Time.timeD + time, rate = rate });
		}
		internal static void CancelInvoke(MonoBehaviour owner, string name) {
			foreach (Timer t in timers) if (t.owner == (object)owner && (name == null || t.name == name)) t.cancelled = true;
			timers.RemoveAll(t => t.cancelled);
		}
		internal static bool IsInvoking(MonoBehaviour owner, string name) =>
			timers.Exists(t => !t.cancelled && t.owner == (object)owner && (name == null || t.name == name));

		internal static void RunInvokes() {
			int n = timers.Count;
			for (int i = 0; i < n && i < timers.Count; i++) {
				Timer t = timers[i];
				if (t.cancelled) continue;
				if (t.owner.destroyed) { t.cancelled = true; continue; }
				if (Time.timeD < t.due) continue;
				if (t.rate > 0f) t.due += t.rate; else t.cancelled = true;
				Runtime.Call(t.owner, t.method);
			}
			timers.RemoveAll(t => t.cancelled);
		}

		internal static Coroutine Start(MonoBehaviour owner, IEnumerator routine) {
			if (routine == null) { Debug.LogError("Coroutine continue failure"); return null; }
			if (owner.destroyed || !owner.m_go.activeInHierarchy) {
				Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
				return null;
			}
			var c = new Coroutine { owner = owner, root = routine };
			c.stack.Push(routine);
			routines.Add(c);
			Step(c);
			return c;
		}

		internal static void Stop(MonoBehaviour owner, Predicate<Coroutine> which) {
			foreach (Coroutine c in routines.ToArray()) if (!c.done && c.owner == (object)owner && which(c)) Finish(c, false);
		}

		static bool Ready(Coroutine c) => Time.frameCount > c.waitFrame && Time.timeD >= c.waitUntil
			&& (c.waitFor == null || c.waitFor.done) && (c.waitOp == null || c.waitOp.isDone);

		// Runs the coroutine to its next yield; a yielded IEnumerator runs nested at once, as Unity does.
		static void Step(Coroutine c) {
			while (!c.done) {
				IEnumerator e = c.stack.Peek();
				bool more;
				try { more = e.MoveNext(); } catch (Exception ex) { Debug.LogException(ex); Finish(c, false); return; }
				if (c.done) return;
				if (!more) {
					c.stack.Pop();
					if (c.stack.Count == 0) { Finish(c, true); return; }
					continue;
				}
				object y = e.Current;
				if (y is IEnumerator nested) { c.stack.Push(nested); continue; }
				c.waitFrame = Time.frameCount;
				c.waitUntil = y is WaitForSeconds w ? Time.timeD + w.seconds : double.NegativeInfinity;
				c.waitFor = y as Coroutine;
				c.waitOp = y as AsyncOperation;
				return;
			}
		}

		static void Finish(Coroutine c, bool ended) {
			c.done = true;
			routines.Remove(c);
			if (!ended) return;
			foreach (Coroutine w in routines.ToArray())
				if (!w.done && w.waitFor == c && w.owner.m_go.activeInHierarchy) { w.waitFor = null; Step(w); }
		}

		internal static void RunCoroutines() {
			foreach (Coroutine c in routines.ToArray()) {
				if (c.done) continue;
				if (c.owner.destroyed || !c.owner.m_go.activeInHierarchy) { Finish(c, false); continue; }
				if (Ready(c)) Step(c);
			}
		}
	}
}
