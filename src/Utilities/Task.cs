using System.Collections;
using UnityEngine;

namespace Utilities
{
    /// <summary>
    /// A coroutine that starts when it is constructed and runs on a hidden MonoBehaviour, so plain
    /// classes can run coroutines too.
    /// </summary>
    public class Task
    {
        private static TaskRunner _runner;

        private readonly Coroutine _coroutine;

        public Task(IEnumerator routine)
        {
            if (_runner == null || !_runner.isActiveAndEnabled)
            {
                _runner = new GameObject("TaskRunner").AddComponent<TaskRunner>();
            }
            _coroutine = _runner.StartCoroutine(Wrap(routine));
        }

        public bool Running { get; private set; } = true;

        public void Stop()
        {
            if (Running)
            {
                Running = false;
                _runner.StopCoroutine(_coroutine);
            }
        }

        private IEnumerator Wrap(IEnumerator routine)
        {
            while (Running && routine.MoveNext())
            {
                yield return routine.Current;
            }
            Running = false;
        }

        private class TaskRunner : MonoBehaviour
        {
        }
    }
}
