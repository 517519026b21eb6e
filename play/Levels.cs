/*
 * Builds each level that the scripts load, with only the objects that they look up or are handed.
 * Every public GUITexture or GUIText field that a script leaves unset gets an object named after
 * the field, at its own spot on the 850 x 480 screen.
 */
using System;
using System.Reflection;
using UnityEngine;

/// <summary>
/// Each level is a builder stored by name in Engine.levels. Engine.Frame runs it after destroying
/// the previous level's objects, and the scripts created here start later in that same frame.
/// </summary>
public static class Levels
{
	const float groundY = 7.033984f;
	/// <summary>
	/// Index of the next GUI slot, reset to 0 for each level. Slots fill rows of ten, so slot 12
	/// sits at x 170, y 48.
	/// </summary>
	static int spot;

	public static void Register()
	{
		Level("intro", delegate { Make("introSplash", Vector3.zero, typeof(introSplash)); });
		Level("menu", Menu);
		Level("selectLevel", delegate { Wire(Make("levelSelector", Vector3.zero, typeof(levelSelector), typeof(AudioSource))); });
		Level("selectSpell", delegate { Wire(Make("spellSelect", Vector3.zero, typeof(spellSelect), typeof(AudioSource))); });
		Level("getgems", delegate
		{
			Make("Main Camera", Vector3.zero, typeof(Camera), typeof(AudioSource));
			Wire(Make("getgems", Vector3.zero, typeof(getgems), typeof(buyGemsAmazon)));
		});
		Level("bugs", Bugs);
		Level("Victory", delegate
		{
			victory v = Make("victory", Vector3.zero, typeof(victory)).GetComponent<victory>();
			v.nextBut = (GUITexture)Gui("nextBut", typeof(GUITexture));
			// Parenting ties nextText to the button's object, so when that object is inactive,
			// activeInHierarchy is false for the text too.
			Gui("nextText", typeof(GUIText)).transform.parent = v.nextBut.transform;
		});
		Level("lost", delegate { Wire(Make("lost", Vector3.zero, typeof(lost))); });
	}

	/// <summary>
	/// The wrapper resets spot before each build, so every load of a level places its GUI elements
	/// from the first slot again.
	/// </summary>
	static void Level(string name, Action build)
	{
		Engine.levels[name] = delegate
		{
			Console.WriteLine("level " + name);
			spot = 0;
			build();
		};
	}

	static void Menu()
	{
		Wire(Make("menu", Vector3.zero, typeof(menu_button), typeof(AudioSource)));
		GameObject warrior = Make("warrior", Vector3.zero, typeof(Animation), typeof(anim), typeof(move));
		warrior.GetComponent<move>().endPoint = Make("endPoint", new Vector3(-20, 0, 0));
		Make("testForce", new Vector3(10, 0, 0), typeof(testForce));
		Make("crate", new Vector3(12, 0, 0), typeof(Collider), typeof(Rigidbody));
	}

	static void Bugs()
	{
		// The camera comes first, so that its Start hides the originals below before they start.
		MoveCam cam = Make("Main Camera", new Vector3(60, 9, -4), typeof(Camera), typeof(MoveCam)).GetComponent<MoveCam>();
		cam.pauseBlock = (GUITexture)Gui("pauseBlock", typeof(GUITexture));
		// Parenting to pauseBlock ties these buttons to its object: when it is inactive,
		// activeInHierarchy is false for them and GameObject.Find no longer sees them.
		Gui("unpauseBut", typeof(GUITexture)).transform.parent = cam.pauseBlock.transform;
		Gui("exitBut", typeof(GUITexture)).transform.parent = cam.pauseBlock.transform;
		cam.spell1filter = (GUITexture)Gui("spell1filter", typeof(GUITexture));
		cam.spell1filter.gameObject.AddComponent<Animation>();
		cam.endPoint = Make("endPoint", new Vector3(0, groundY, -9.9f));
		cam.fighter1 = Fighter(1, cam.endPoint);
		cam.fighter2 = Fighter(2, cam.endPoint);
		cam.fighter3 = Fighter(3, cam.endPoint);
		GameObject blood = Make("bugblood", Vector3.zero);
		GameObject explosion = Make("explosionBug", Vector3.zero, typeof(bugExplode), typeof(AudioSource));
		// While inactive, its bugExplode script does not start and Find skips it; the bugs reach
		// it through the reference set below.
		explosion.SetActive(false);
		for (int i = 0; i < 5; i++)
		{
			// Names run from Bug01Master to Bug05Master, with bugtype 0 to 4.
			bug_walk bug = Make("Bug0" + (i + 1) + "Master", Vector3.zero, typeof(Animator), typeof(bug_walk)).GetComponent<bug_walk>();
			bug.bugtype = i;
			bug.explosionBug = explosion;
			bug.bugBlood = blood;
		}
		Make("JumpinGem", Vector3.zero);
		Make("explosion", Vector3.zero, typeof(spellTimer), typeof(AudioSource));
		Make("Freeze", Vector3.zero, typeof(spellTimer)).GetComponent<spellTimer>().type = 1;
		for (int i = 0; i < 7; i++)
			Make("vagonas0" + (i + 1), new Vector3(59 - 21.5035f * i, 7, -10.9f));
		// This call comes last because pauseBlock and spell1filter are already set, so only the
		// camera's still-null GUI fields get new objects.
		Wire(cam.gameObject);
	}

	static GameObject Fighter(int n, GameObject endPoint)
	{
		movefighter f = Make("fighter" + n, new Vector3(65, groundY, -9.9f), typeof(Animator), typeof(AudioSource), typeof(movefighter)).GetComponent<movefighter>();
		// fighter1 to fighter3 get type 0 to 2 and share one endPoint.
		f.type = n - 1;
		f.endPoint = endPoint;
		return f.gameObject;
	}

	static GameObject Make(string name, Vector3 position, params Type[] components)
	{
		GameObject o = new GameObject(name);
		o.transform.position = position;
		foreach (Type t in components)
			o.AddComponent(t);
		return o;
	}

	static Component Gui(string name, Type type)
	{
		Component c = Make(name, Vector3.zero, type).GetComponent(type);
		// Column is spot % 10 times 85 and row is spot / 10 times 48, each slot 80 by 40; for
		// example, slot 23 gives x 255, y 96.
		Rect r = new Rect(spot % 10 * 85, spot / 10 * 48, 80, 40);
		spot++;
		// Only GUITexture and GUIText are passed in, so any other type is taken as GUIText.
		if (c is GUITexture)
			((GUITexture)c).pixelInset = r;
		else
			((GUIText)c).pixelOffset = new Vector2(r.x, r.y);
		return c;
	}

	static void Wire(GameObject o)
	{
		// GetFields() sees public fields only. Each unset field of exactly GUITexture or GUIText
		// gets an object named after the field, so GameObject.Find can reach it by that name.
		foreach (MonoBehaviour script in o.GetComponents(typeof(MonoBehaviour)))
			foreach (FieldInfo f in script.GetType().GetFields())
				if ((f.FieldType == typeof(GUITexture) || f.FieldType == typeof(GUIText)) && f.GetValue(script) == null)
					f.SetValue(script, Gui(f.Name, f.FieldType));
	}
}
