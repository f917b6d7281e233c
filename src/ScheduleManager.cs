using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// Calls actions once after some seconds, or again every interval, on the frame loop of a hidden
/// persistent object, so schedules last from scene to scene until they run or are cancelled.
/// </summary>
public class ScheduleManager : MonoBehaviour
{
    class Task
    {
        public UnityAction action;
        public float interval;
        public bool repeat;
        public float due;
    }

    private static ScheduleManager _instance;
    private List<Task> tasks = new List<Task>();

    private static ScheduleManager instance
    {
        get
        {
            if (_instance == null)
            {
                GameObject obj = new GameObject("[ScheduleManager]");
                DontDestroyOnLoad(obj);
                _instance = obj.AddComponent<ScheduleManager>();
            }
            return _instance;
        }
    }

    /// <summary>
    /// Calls action after seconds (game time), and with repeat again every seconds after that.
    /// delay holds back the first call by that many more seconds.
    /// </summary>
    public static void Schedule(UnityAction action, float seconds, bool repeat = false, float delay = 0)
    {
        instance.tasks.Add(new Task { action = action, interval = seconds, repeat = repeat, due = Time.time + delay + seconds });
    }

    public static void UnSchedule(UnityAction action)
    {
        instance.tasks.RemoveAll(t => t.action == action);
    }

    public static void UnScheduleAll()
    {
        instance.tasks.Clear();
    }

    void Update()
    {
        // A copy, as an action may schedule or cancel; one cancelled earlier in this frame is skipped.
        foreach (Task task in tasks.ToArray())
        {
            if (Time.time < task.due || !tasks.Contains(task))
                continue;
            if (task.repeat)
                task.due += task.interval;
            else
                tasks.Remove(task);
            task.action();
        }
    }
}
