using System.Reflection;
using UnityEngine;

/// <summary>
/// Each test starts as a new process would: the engine emptied, the game's statics back to their
/// first values, and PlayerPrefs in a new temp file.
/// </summary>
public abstract class Fixture : IDisposable
{
	protected readonly string prefsPath = Path.Combine(Path.GetTempPath(), "prefs-" + Guid.NewGuid().ToString("N"));

	protected Fixture()
	{
		EngineLoop.Reset();
		ResetStatics();
		PlayerPrefs.FilePath = prefsPath;
	}

	public void Dispose()
	{
		EngineLoop.Reset();
		File.Delete(prefsPath);
	}

	static Dictionary<FieldInfo, object> firstValues;

	/// <summary>Sets the game's static fields back to the values they had before any test ran.</summary>
	static void ResetStatics()
	{
		if (firstValues == null)
		{
			firstValues = new Dictionary<FieldInfo, object>();
			foreach (Type type in typeof(Game).Assembly.GetTypes())
			{
				if (type.IsGenericTypeDefinition)
				{
					continue;
				}
				System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(type.TypeHandle);
				foreach (FieldInfo field in type.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
				{
					if (!field.IsLiteral && !field.IsInitOnly)
					{
						firstValues[field] = Copy(field.GetValue(null));
					}
				}
			}
		}
		foreach (KeyValuePair<FieldInfo, object> first in firstValues)
		{
			first.Key.SetValue(null, Copy(first.Value));
		}
		// A new process has a new SDK: no scores submitted yet.
		typeof(IvyFacade).GetField("_instance", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, null);
	}

	static object Copy(object value)
	{
		if (value is Array array)
		{
			return array.Clone();
		}
		if (value is System.Collections.ICollection && value.GetType().IsGenericType)
		{
			return Activator.CreateInstance(value.GetType(), value);
		}
		return value;
	}

	/// <summary>Builds the start's scene and runs its first second, as the start does.</summary>
	protected static void Launch()
	{
		MainScene.Build();
		EngineLoop.Run(1f);
	}

	/// <summary>A second start on the same save, after the first one quit.</summary>
	protected void Restart()
	{
		Application.Quit();
		EngineLoop.Reset();
		ResetStatics();
		PlayerPrefs.FilePath = prefsPath;
		Launch();
	}

	protected static void Do(params string[] commands)
	{
		foreach (string command in commands)
		{
			Assert.Null(Program.Run(command));
		}
	}

	protected static Transform UI(string path) => MainScene.UIRoot.Find(path);

	protected static string Text(string path) => UI(path).GetComponent<UILabel>().text;

	protected static bool Shown(string path) => Program.OnScreen(path) != null;

	/// <summary>Claims the launch's daily reward and closes the gift offer that follows it.</summary>
	protected static void CloseLaunchPopups()
	{
		Do("click DailyRewardDlg Green", "click DailyRewardDlg GetReward", "click ThankfulGiftDlg Close");
	}
}
