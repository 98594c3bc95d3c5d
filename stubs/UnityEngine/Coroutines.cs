// Stand-in for the Unity engine: yield instructions and the coroutine scheduler.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine {
  public class YieldInstruction {
  }

  public sealed class WaitForSeconds : YieldInstruction {
    internal readonly float _seconds;

    public WaitForSeconds(float seconds) { _seconds = seconds; }
  }

  // The handle StartCoroutine returns; yielding it waits until the routine ends.
  public sealed class Coroutine : YieldInstruction {
    static readonly List<Coroutine> _running = new List<Coroutine>();

    internal MonoBehaviour _owner;
    internal string _method;
    internal IEnumerator _routine;
    internal bool _done;
    readonly Stack<IEnumerator> _stack = new Stack<IEnumerator>();
    object _wait;
    int _frame;
    double _until;

    internal Coroutine() { }

    internal static bool CanRun(MonoBehaviour owner) {
      return !owner._destroyed && owner._gameObject is not null && owner._gameObject.activeInHierarchy;
    }

    internal static Coroutine Refuse(MonoBehaviour owner) {
      Debug.LogError("Coroutine couldn't be started because the game object '" + owner.name + "' is inactive!");
      return new Coroutine { _done = true };
    }

    // Runs the routine up to its first yield at once.
    internal static Coroutine Start(MonoBehaviour owner, IEnumerator routine, string method) {
      if (!CanRun(owner)) return Refuse(owner);
      var co = new Coroutine { _owner = owner, _method = method, _routine = routine, _done = routine == null };
      if (co._done) return co;
      co._stack.Push(routine);
      _running.Add(co);
      co.Step();
      return co;
    }

    internal static void Stop(Predicate<Coroutine> match) {
      foreach (var co in _running) {
        if (match(co)) co._done = true;
      }
    }

    internal static void StopAll(MonoBehaviour owner) { Stop(co => ReferenceEquals(co._owner, owner)); }

    internal static void Clear() {
      Stop(co => true);
      _running.Clear();
    }

    // The frame's coroutine pass: resumes every routine whose wait is over.
    internal static void RunAll() {
      foreach (var co in _running.ToArray()) {
        if (co._done) continue;
        if (!CanRun(co._owner)) co._done = true;
        else if (co.Ready()) co.Step();
      }
      _running.RemoveAll(co => co._done);
    }

    bool Ready() {
      switch (_wait) {
        case Coroutine other: return other._done;
        case WWW www: return www.isDone;
        case WaitForSeconds _: return EngineLoop._frame >= _frame && EngineLoop._time >= _until - 1e-6;
        default: return EngineLoop._frame >= _frame;
      }
    }

    // A yielded IEnumerator runs nested at once; the parent resumes when it ends. Routines waiting on
    // this one resume as soon as it ends.
    void Step() {
      while (true) {
        var top = _stack.Peek();
        bool moved;
        try {
          moved = top.MoveNext();
        } catch {
          _done = true;
          // The exception propagates to whoever called StartCoroutine or the frame pass; Unity
          // instead logs it and stops only that coroutine.
          throw;
        }
        if (_done) return;
        if (!moved) {
          _stack.Pop();
          if (_stack.Count == 0) {
            _done = true;
            foreach (var waiter in _running.ToArray()) {
              if (!waiter._done && ReferenceEquals(waiter._wait, this) && CanRun(waiter._owner)) waiter.Step();
            }
            return;
          }
          continue;
        }
        _wait = top.Current;
        _frame = EngineLoop._frame + 1;
        switch (_wait) {
          case IEnumerator nested:
            _stack.Push(nested);
            continue;
          case Coroutine other:
            if (other._done) continue;
            return;
          case WWW www:
            if (www.isDone) continue;
            return;
          case WaitForSeconds wait:
            _until = EngineLoop._time + wait._seconds;
            return;
          default:
            return;
        }
      }
    }
  }
}
