using System.Collections;

namespace ValroLin
{
    /// <summary>
    /// Runs an enumerator as a coroutine on the RoutinesManager, so objects that are not components
    /// can wait on downloads and frames.
    /// </summary>
    public class Routine
    {
        private readonly IEnumerator routine;

        public Routine(IEnumerator routine, bool autoStart)
        {
            this.routine = routine;
            if (autoStart)
            {
                Start();
            }
        }

        public void Start()
        {
            RoutinesManager.Instance.StartCoroutine(routine);
        }
    }
}
