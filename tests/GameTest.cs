/*
 * Base for the game tests: the constructor resets the static state that lasts between tests (saved
 * preferences, the data singleton, time scale, quit flag and offer-wall plug-in), then loads an
 * empty level. Helpers load levels, replay script lines and read labels.
 */
using UnityEngine;
using Xunit;

// The tests share the engine's static state (PlayerPrefs, MyDataBean.instance, the level): one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

public abstract class GameTest
{
	protected const float groundY = 7.033984f;

	protected GameTest()
	{
		PlayerPrefs.DeleteAll();
		MyDataBean.instance = null;
		Time.timeScale = 1;
		Application.quitRequested = false;
		SponsorPay.SponsorPayPluginMonoBehaviour.PluginInstance = new SponsorPay.SponsorPayPlugin();
		Levels.Register();
		// The empty level has no setup, so loading it leaves no level from the previous test
		// running.
		Engine.levels["empty"] = delegate { };
		Load("empty");
	}

	protected static string Level { get { return Application.loadedLevelName; } }

	protected static void Load(string level)
	{
		Application.LoadLevel(level);
		Play.Frame();
	}

	protected static void Run(params string[] lines)
	{
		foreach (string line in lines)
			Play.Run(line);
	}

	protected static string Text(string name)
	{
		return GameObject.Find(name).GetComponent<GUIText>().text;
	}

	protected static GameObject At(float x)
	{
		GameObject o = new GameObject("at" + x);
		o.transform.position = new Vector3(x, groundY, -10f);
		return o;
	}
}
