/*
 * Defines a transition-mode enum and a read-only state machine interface: owning component,
 * current mapping, transition flag.
 */
using UnityEngine;

namespace MonsterLove.StateMachine
{
    public enum StateTransition
    {
        Safe,
        Overwrite
    }

    public interface IStateMachine
    {
        MonoBehaviour Component { get; }
        StateMapping CurrentStateMap { get; }
        bool IsInTransition { get; }
    }
}
