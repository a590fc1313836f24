/*
 * Keeps one static list of TaskObserver objects that every TaskNotifier instance shares, and calls
 * each observer in registration order when a task is inserted, updated or deleted.
 */
using System.Collections;
using LORVORIX.MPE.Domain;

namespace LORVORIX.MPE.UI.TimeManagement
{
	public class TaskNotifier 
	{
		private static ArrayList observers = new ArrayList();

		public TaskNotifier()
		{
		}

		public static void Insert(Task task)
		{
			int count = observers.Count;
			for (int index = 0; index < count; ++index)
			{
				TaskObserver form = (TaskObserver)observers[index];
				form.NotifyInsertTask(task);
			}
		}

		public static void Update(Task task)
		{
			int count = observers.Count;
			for (int index = 0; index < count; ++index)
			{
				TaskObserver form = (TaskObserver)observers[index];
				form.NotifyUpdateTask(task);
			}
		}

		public static void Delete(int taskId)
		{
			int count = observers.Count;
			for (int index = 0; index < count; ++index)
			{
				TaskObserver form = (TaskObserver)observers[index];
				form.NotifyDeleteTask(taskId);
			}
		}

		public void Register(TaskObserver observer)
		{
			// An observer registered twice is notified twice, and Unregister removes one
			// occurrence.
			observers.Add(observer);
		}

		public void Unregister(TaskObserver observer)
		{
			observers.Remove(observer);
		}
	}
}
