// Stand-in for the third-party MonsterLove StateMachine script package (StateMachine<T>, StateMapping),
// written from its callers. src/MonsterLove/StateMachine/StateMachine.cs keeps StateTransition and IStateMachine.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

namespace MonsterLove.StateMachine
{
    /// <summary>A state and the component's methods named State_Enter, State_Update, State_Exit.</summary>
    public class StateMapping
    {
        public object state;
        public Func<IEnumerator> Enter, Exit;
        public Action Update;

        public StateMapping(object state) { this.state = state; }
    }

    public class StateMachine<T> where T : struct, Enum
    {
        readonly MonoBehaviour component;
        readonly Dictionary<T, StateMapping> maps = new Dictionary<T, StateMapping>();
        StateMapping current, last;
        int changes;

        public T State { get { return current == null ? default(T) : (T)current.state; } }
        public T LastState { get { return last == null ? default(T) : (T)last.state; } }

        StateMachine(MonoBehaviour component)
        {
            this.component = component;
            foreach (T state in Enum.GetValues(typeof(T)))
            {
                var map = new StateMapping(state);
                map.Enter = Find(state + "_Enter");
                map.Exit = Find(state + "_Exit");
                // Only State_Enter, State_Exit and State_Update are bound here, and only Update is
                // called each frame. The MonsterLove package also binds and calls
                // State_LateUpdate, State_FixedUpdate and State_Finally.
                var update = Find(state + "_Update");
                if (update != null) map.Update = () => update();
                maps[state] = map;
            }
        }

        Func<IEnumerator> Find(string name)
        {
            var method = component.GetType().GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            if (method == null) return null;
            if (method.ReturnType == typeof(IEnumerator))
                return (Func<IEnumerator>)Delegate.CreateDelegate(typeof(Func<IEnumerator>), component, method);
            var call = (Action)Delegate.CreateDelegate(typeof(Action), component, method);
            return () => { call(); return null; };
        }

        public static StateMachine<T> Initialize(MonoBehaviour component)
        {
            var fsm = new StateMachine<T>(component);
            var runner = component.gameObject.GetComponent<StateMachineRunner>();
            if (runner == null) runner = component.gameObject.AddComponent<StateMachineRunner>();
            runner.updates.Add(() => { if (fsm.current != null && fsm.current.Update != null) fsm.current.Update(); });
            return fsm;
        }

        /// <summary>Exits the current state, then enters the new one. A newer change ends older Enter/Exit coroutines.</summary>
        public void ChangeState(T state)
        {
            // ChangeState here takes no StateTransition argument. In the MonsterLove package it
            // also accepts a transition mode that chooses how a running Exit coroutine is treated.
            int token = ++changes;
            var next = maps[state];
            var exit = current != null && current.Exit != null ? current.Exit() : null;
            if (exit != null) component.StartCoroutine(ExitThenEnter(exit, next, token));
            else Enter(next, token);
        }

        void Enter(StateMapping next, int token)
        {
            last = current;
            current = next;
            var routine = next.Enter != null ? next.Enter() : null;
            if (routine != null) component.StartCoroutine(Run(routine, token));
        }

        IEnumerator ExitThenEnter(IEnumerator exit, StateMapping next, int token)
        {
            yield return Run(exit, token);
            if (token == changes) Enter(next, token);
        }

        IEnumerator Run(IEnumerator routine, int token)
        {
            while (token == changes && routine.MoveNext()) yield return routine.Current;
        }
    }

    /// <summary>Hidden driver added to the component's GameObject: calls each machine's current State_Update every frame.</summary>
    public class StateMachineRunner : MonoBehaviour
    {
        internal readonly List<Action> updates = new List<Action>();

        void Update() { for (int i = 0; i < updates.Count; i++) updates[i](); }
    }
}
