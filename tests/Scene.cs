using System.IO;
using UnityEngine;
using Xunit;

// The engine stand-in is static, so the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

public static class Scene
{
	// An empty scene and empty PlayerPrefs, then the example's scene and its first frame.
	public static StringWriter Start()
	{
		PlayerPrefs.DeleteAll();
		return Restart();
	}

	// The next start of the game: a new scene with the saved PlayerPrefs. Returns the log.
	public static StringWriter Restart()
	{
		Engine.Reset();
		StringWriter log = new StringWriter();
		System.Console.SetOut(log);
		Example.BuildScene();
		Engine.Frame(Example.Frame);
		return log;
	}

	public static T Get<T>(string name)
	{
		return GameObject.Find(name).GetComponent<T>();
	}

	public static void Run(params string[] commands)
	{
		foreach (string command in commands)
		{
			Example.Run(command);
		}
	}
}
