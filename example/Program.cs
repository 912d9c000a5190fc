using System;
using System.Linq;
using UnityEngine;

/// <summary>
/// Plays the game's scenes on the stand-in engine. Options: --scene NAME (else "menu"), --ad-free,
/// --buttons, --gamecircle. Commands, one a line: wait N, tap, key NAME, button NAME,
/// axis NAME VALUE, click NAME, send NAME MESSAGE, show.
/// </summary>
public static class Program
{
	public static void Main(string[] args)
	{
		Scenes.Register(args.Contains("--ad-free"), args.Contains("--buttons"), args.Contains("--gamecircle"));
		int scene = Array.IndexOf(args, "--scene");
		Host.Load(scene >= 0 ? args[scene + 1] : "menu");
		string line;
		while ((line = Console.ReadLine()) != null)
		{
			string[] word = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
			if (word.Length == 0)
				continue;
			switch (word[0])
			{
				case "wait":
					for (int i = int.Parse(word[1]); i > 0; i--)
						Host.Frame();
					break;
				case "tap": Input.touch = true; break;
				case "key": Input.keys.Add(Enum.Parse<KeyCode>(word[1])); break;
				case "button": Input.buttons.Add(word[1]); break;
				case "axis": Input.axes[word[1]] = float.Parse(word[2]); break;
				case "click": Scenes.Click(word[1]); break;
				case "send": Host.Find(word[1]).SendMessage(word[2]); break;
				case "show": Show(); break;
				default: Console.WriteLine("unknown command: " + line); break;
			}
		}
	}

	/// <summary>The screen as text, after frame Time.frameCount.</summary>
	private static void Show()
	{
		Console.WriteLine("frame " + Time.frameCount);
		foreach (GameObject o in Host.Objects)
		{
			if (o.GetComponent<UIPanel>() != null)
				Console.WriteLine("panel " + o.name + (o.activeSelf ? " shown" : " hidden"));
			if (!o.activeInHierarchy)
				continue;
			UILabel label = o.GetComponent<UILabel>();
			UIButton button = o.GetComponent<UIButton>();
			Camera view = o.GetComponent<Camera>();
			if (label != null)
				Console.WriteLine("label " + o.name + " \"" + label.text + "\" " + label.color);
			if (button != null)
				Console.WriteLine("button " + o.name + " " + button.state + (button.isEnabled ? ", enabled" : ", disabled"));
			if (o.GetComponent<SphereCollider>() != null || view != null)
				Console.WriteLine(o.name + " at " + o.transform.position);
			if (view != null)
				Console.WriteLine("field of view " + view.fieldOfView.ToString("F2") + ", music volume " + o.GetComponent<AudioSource>().volume.ToString("F2"));
		}
	}
}
