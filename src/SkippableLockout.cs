// Counts the things that hold skippable play (and the GUI) locked out; watchers hear it start and end.

using System.Collections.Generic;

public static class SkippableLockout
{
	private static int s_count;
	private static List<ILockoutWatcher> s_watchers = new List<ILockoutWatcher>();

	public static bool Active
	{
		get { return s_count > 0; }
	}

	public static void Add()
	{
		++s_count;
		if (s_count == 1)
		{
			for (int i = 0; i < s_watchers.Count; ++i)
				s_watchers[i].OnLockoutEnable();
		}
	}

	public static void Subtract()
	{
		--s_count;
		if (s_count == 0)
		{
			for (int i = 0; i < s_watchers.Count; ++i)
				s_watchers[i].OnLockoutDisable();
		}
	}

	public static void RegisterWatcher(ILockoutWatcher watcher)
	{
		s_watchers.Add(watcher);
	}

	public static void DeregisterWatcher(ILockoutWatcher watcher)
	{
		s_watchers.Remove(watcher);
	}
}
