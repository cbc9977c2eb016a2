using System;
using System.IO;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test starts the example afresh from cleared PlayerPrefs and drives it with the example's
/// own commands. What the game prints (sounds, analytics, adverts) is kept in Printed; a test
/// fails when a behaviour threw.
/// </summary>
public abstract class Job : IDisposable
{
	readonly TextWriter console = Console.Out;
	readonly StringWriter printed = new StringWriter();

	protected Job()
	{
		Console.SetOut(printed);
		PlayerPrefs.DeleteAll();
		Host.Start();
	}

	public void Dispose()
	{
		Console.SetOut(console);
		Assert.Equal(0, Engine.errors);
	}

	protected string Printed => printed.ToString();

	protected static PlayerControl Pc => UnityEngine.Object.FindObjectOfType<PlayerControl>();
	protected static PlayerAnimation Pa => UnityEngine.Object.FindObjectOfType<PlayerAnimation>();
	protected static TrickControl Tc => UnityEngine.Object.FindObjectOfType<TrickControl>();
	protected static GameControl Gc => UnityEngine.Object.FindObjectOfType<GameControl>();
	protected static MainMenuControl Menu => UnityEngine.Object.FindObjectOfType<MainMenuControl>();

	protected static void Do(params string[] commands)
	{
		foreach (string command in commands)
			Host.Command(command);
	}

	protected static string Text(string path) => GameObject.Find("Canvas").transform.FindChild(path).GetComponent<Text>().text;

	protected static bool Shown(string path) => GameObject.Find("Canvas/" + path) != null;

	/// <summary>
	/// From the menu into a round of the first map, the rider standing at the start.
	/// </summary>
	protected static void IntoRound(params string[] then)
	{
		Do("click StartNewGame", "wait 0.2", "mouse", "wait 0.5");
		Do(then);
	}

	/// <summary>
	/// Steps frames until the condition holds, at most the seconds given; true when it held.
	/// </summary>
	protected static bool Until(Func<bool> condition, float seconds = 3)
	{
		for (int i = 0; i < seconds * 60; i++)
		{
			if (condition())
				return true;
			Engine.Frame();
		}
		return condition();
	}
}
