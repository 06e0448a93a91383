using System;
using System.Globalization;
using System.IO;
using System.Text;
using UnityEngine;

/// <summary>
/// The start: loads the main scene, runs one second of frames, then reads commands one a line
/// (from the file named on the command line, else standard input) and prints the screen after
/// each.
/// </summary>
public static class Program
{
	public static int Main(string[] args)
	{
		CdKeyServer server = CdKeyServer.Start();
		IceEngine.Utils.HttpUtil.Proxy = server.ProxyUrl;
		TextReader input = args.Length > 0 ? new StreamReader(args[0]) : Console.In;
		MainScene.Build();
		EngineLoop.Run(1f);
		Console.Write(Screen());
		string line;
		while (!EngineLoop.QuitRequested && (line = input.ReadLine()) != null)
		{
			if (line.Trim().Length == 0)
			{
				continue;
			}
			Console.WriteLine("> " + line);
			string error = Run(line);
			if (error != null)
			{
				Console.WriteLine(error);
			}
			Console.Write(Screen());
		}
		if (!EngineLoop.QuitRequested)
		{
			// The end of input closes the game as quitting does.
			Application.Quit();
		}
		server.Stop();
		return 0;
	}

	/// <summary>Carries out one command; returns a message when it could not.</summary>
	public static string Run(string line)
	{
		string[] words = line.Trim().Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
		try
		{
			switch (words[0])
			{
				case "click":
					return Click(words[1], words[2]);
				case "type":
					return Type(words[1], words[2], words.Length > 3 ? string.Join(" ", words, 3, words.Length - 3) : string.Empty);
				case "key":
					Input.PressKey((KeyCode)Enum.Parse(typeof(KeyCode), words[1], true));
					EngineLoop.Step();
					return null;
				case "drag":
					Drag(Number(words[1]), Number(words[2]), Number(words[3]), Number(words[4]));
					return null;
				case "wait":
					EngineLoop.Run(Number(words[1]));
					return null;
				case "quit":
					Application.Quit();
					return null;
			}
			return "unknown command: " + words[0];
		}
		catch (IndexOutOfRangeException)
		{
			return "missing argument: " + line;
		}
		catch (FormatException)
		{
			return "not a number: " + line;
		}
		catch (ArgumentException)
		{
			return "unknown key: " + line;
		}
	}

	static float Number(string word)
	{
		return float.Parse(word, CultureInfo.InvariantCulture);
	}

	/// <summary>Sends OnClick with the button to the object's scripts, as NGUI's button message does.</summary>
	static string Click(string objectName, string buttonName)
	{
		Transform target = OnScreen(objectName);
		if (target == null)
		{
			return objectName + " is not on the screen";
		}
		Transform button = Descendant(target, buttonName) ?? target.Find(buttonName);
		if (!button.gameObject.activeInHierarchy)
		{
			return buttonName + " is not on the screen";
		}
		target.gameObject.SendMessage("OnClick", button.gameObject, SendMessageOptions.DontRequireReceiver);
		return null;
	}

	static string Type(string objectName, string inputName, string text)
	{
		Transform target = OnScreen(objectName);
		if (target == null)
		{
			return objectName + " is not on the screen";
		}
		Transform field = Descendant(target, inputName) ?? target.Find(inputName);
		field.GetComponent<UIInput>().value = text;
		return null;
	}

	/// <summary>The UI object at that path when it is on the screen; unlike Find, it makes no blank one.</summary>
	public static Transform OnScreen(string path)
	{
		GameObject shown = GameObject.Find("/" + MainScene.UIRoot.name + "/" + path);
		return shown == null ? null : shown.transform;
	}

	/// <summary>The first descendant of that name, a shown one before a hidden one.</summary>
	static Transform Descendant(Transform parent, string name)
	{
		Transform hidden = null;
		foreach (Transform child in parent)
		{
			Transform found = child.name == name ? child : Descendant(child, name);
			if (found != null && found.gameObject.activeInHierarchy)
			{
				return found;
			}
			hidden = hidden ?? found;
		}
		return hidden;
	}

	/// <summary>A mouse swipe: press, five moves, release, a frame each.</summary>
	static void Drag(float x1, float y1, float x2, float y2)
	{
		Input.SetMouse(new Vector3(x1, y1, 0f), true);
		EngineLoop.Step();
		for (int i = 1; i <= 5; i++)
		{
			Input.SetMouse(new Vector3(x1 + (x2 - x1) * i / 5f, y1 + (y2 - y1) * i / 5f, 0f), true);
			EngineLoop.Step();
		}
		Input.SetMouse(new Vector3(x2, y2, 0f), false);
		EngineLoop.Step();
	}

	/// <summary>
	/// For each active top-level UI object, its name in brackets, then its active labels as
	/// "path: text".
	/// </summary>
	public static string Screen()
	{
		StringBuilder text = new StringBuilder();
		foreach (Transform top in MainScene.UIRoot)
		{
			if (top.gameObject.activeInHierarchy)
			{
				text.Append('[').Append(top.name).Append("]\n");
				Labels(top, top.name, text);
			}
		}
		return text.ToString();
	}

	static void Labels(Transform t, string path, StringBuilder text)
	{
		// GetComponents adds nothing to a placeholder, unlike GetComponent.
		foreach (UILabel label in t.gameObject.GetComponents<UILabel>())
		{
			if (label.enabled)
			{
				text.Append(path).Append(": ").Append(label.text).Append('\n');
			}
		}
		foreach (Transform child in t)
		{
			if (child.gameObject.activeSelf)
			{
				Labels(child, path + "/" + child.name, text);
			}
		}
	}
}
