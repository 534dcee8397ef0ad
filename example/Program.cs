/*
 * Runs the game from typed lines: Main starts Host, which empties Input and has Engine build the
 * scene through Scene.Build, then hands each console line to Do and prints its answer. Do sets the
 * keys or touches that Input holds, runs the frames the command asks for through Engine.Frame,
 * then takes that input away again, so nothing held carries into the next command. Show reads
 * Engine.Objects, the ad banners and the audio sources into a text screen.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Text;
using UnityEngine;

/// <summary>
/// Does the engine's part for the scripts: builds the scene, runs the frames (60 a second), feeds
/// the typed input and prints what the screen holds. Screen points are pixels of a 1024 x 576
/// screen from its lower left corner.
/// </summary>
public static class Host
{
	/// <summary>
	/// Printed once at start and returned after any command that is unknown or fails to parse, so a
	/// bad line shows the usage instead of ending the session.
	/// </summary>
	public const string Commands = "commands: wait N | key NAME N | tap X Y | tap NAME | hold X Y N | close NAME | mute on|off | show";

	public static void Start()
	{
		Input.keys.Clear();
		Input.touches.Clear();
		Engine.Load(Scene.Build);
	}

	// Runs one command; answers what it prints.
	public static string Do(string line)
	{
		string[] word = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
		if (word.Length == 0)
			return string.Empty;
		try
		{
			switch (word[0])
			{
				case "wait":
					Frames(int.Parse(word[1]));
					return string.Empty;
				case "key":
					// The key stays in Input.keys for all N frames. GetKeyDown is true only in the
					// first, since Input.EndFrame copies the held keys at each frame's end: "key
					// Space 3" gives one key-down and three frames held. With 0 frames the key is
					// added and removed before any script can see it.
					KeyCode key = Enum.Parse<KeyCode>(word[1]);
					Input.keys.Add(key);
					Frames(int.Parse(word[2]));
					Input.keys.Remove(key);
					return string.Empty;
				case "tap":
					// Two words mean a name, so "tap 5" looks for an object named 5; three or more
					// words are read as X and Y.
					if (word.Length == 2)
					{
						GameObject target = Find(word[1]);
						if (target == null)
							return "nothing visible is named " + word[1] + "\n";
						Touch(ScreenPoint(target.transform.position), 1);
					}
					else
						Touch(new Vector2(Number(word[1]), Number(word[2])), 1);
					return string.Empty;
				case "hold":
					Touch(new Vector2(Number(word[1]), Number(word[2])), int.Parse(word[3]));
					return string.Empty;
				case "close":
					GameObject panel = Find(word[1]);
					if (panel == null)
						return "no open panel is named " + word[1] + "\n";
					panel.SetActive(false);
					Frames(1);
					return string.Empty;
				case "mute":
					Engine.Objects.Select(o => o.GetComponent<MoveHoverCraft>()).First(m => m != null).MuteSound = word[1] == "on";
					Frames(1);
					return string.Empty;
				case "show":
					return Show();
			}
		}
		catch (Exception e) when (e is FormatException || e is IndexOutOfRangeException || e is ArgumentException)
		{
		}
		// Reached for an unknown first word and for the caught exceptions: a missing word, text
		// that is not a number, or a name that is not a KeyCode.
		return Commands + "\n";
	}

	static float Number(string text)
	{
		return float.Parse(text, CultureInfo.InvariantCulture);
	}

	static void Frames(int count)
	{
		for (int i = 0; i < count; i++)
			Engine.Frame();
	}

	// A touch that begins at the point, stays there for the frames given, then ends.
	static void Touch(Vector2 point, int frames)
	{
		for (int i = 0; i < frames; i++)
		{
			Input.touches.Clear();
			Input.touches.Add(new Touch { position = point, phase = i == 0 ? TouchPhase.Began : TouchPhase.Stationary });
			Engine.Frame();
		}
		// With 0 or fewer frames the loop never runs and the list is empty. This assignment then
		// throws ArgumentOutOfRangeException, which Do catches as an ArgumentException and answers
		// with the usage text.
		Input.touches[0] = new Touch { position = point, phase = TouchPhase.Ended };
		Engine.Frame();
		Input.touches.Clear();
	}

	static GameObject Find(string name)
	{
		// Searches in creation order and skips inactive objects and any under an inactive parent;
		// with duplicate names the first one made wins.
		return Engine.Objects.FirstOrDefault(o => o.name == name && o.activeInHierarchy);
	}

	/// <summary>
	/// The inverse of Camera.ScreenToWorldPoint. With the camera at the origin, orthographicSize 3
	/// and aspect 1024/576, the world point (-4.5, -1.5) gives x = (-4.5 / 5.33 + 1) / 2 * 1024 =
	/// 80 and y = (-1.5 / 3 + 1) / 2 * 576 = 144.
	/// </summary>
	static Vector2 ScreenPoint(Vector3 world)
	{
		Camera camera = Camera.main;
		Vector3 d = world - camera.transform.position;
		return new Vector2((d.x / (camera.orthographicSize * camera.aspect) + 1) / 2 * Screen.width, (d.y / camera.orthographicSize + 1) / 2 * Screen.height);
	}

	/// <summary>
	/// An object with no Renderer counts only if it holds a UI Text or Image. With one, the
	/// renderer must be enabled, and both its material and any tk2dTextMesh must have alpha above
	/// zero.
	/// </summary>
	static bool Visible(GameObject o)
	{
		Renderer renderer = o.GetComponent<Renderer>();
		tk2dTextMesh label = o.GetComponent<tk2dTextMesh>();
		if (renderer == null)
			return o.GetComponent<UnityEngine.UI.Text>() != null || o.GetComponent<UnityEngine.UI.Image>() != null;
		return renderer.enabled && renderer.material.color.a > 0 && (label == null || label.color.a > 0);
	}

	// Each visible object with its position, sprite and text; then the banner and the sounds.
	public static string Show()
	{
		var screen = new StringBuilder();
		screen.AppendFormat(CultureInfo.InvariantCulture, "time {0:0.00} s\n", Time.time);
		foreach (GameObject o in Engine.Objects.Where(o => o.activeInHierarchy && Visible(o)))
		{
			Vector3 p = o.transform.position;
			screen.AppendFormat(CultureInfo.InvariantCulture, "{0} ({1:0.00}, {2:0.00})", o.name, p.x, p.y);
			SpriteRenderer sprite = o.GetComponent<SpriteRenderer>();
			if (sprite != null && sprite.sprite != null)
				screen.Append(" [" + sprite.sprite.name + "]");
			string text = o.GetComponent<tk2dTextMesh>()?.text ?? o.GetComponent<UnityEngine.UI.Text>()?.text;
			if (!string.IsNullOrEmpty(text))
				screen.Append(" \"" + text + "\"");
			screen.Append('\n');
		}
		// Only the last banner created is reported, and none when the list is empty.
		GoogleMobileAdBanner banner = GoogleMobileAd.banners.LastOrDefault();
		screen.Append("banner: " + (banner == null ? "none" : banner.IsShown ? "shown" : "hidden") + "\n");
		string[] sounds = Engine.Objects.Where(o => o.activeInHierarchy).Select(o => o.GetComponent<AudioSource>()).Where(a => a != null && a.isPlaying).Select(a => a.gameObject.name).ToArray();
		screen.Append("sounds: " + (sounds.Length == 0 ? "none" : string.Join(", ", sounds)) + "\n");
		return screen.ToString();
	}
}

public static class Program
{
	public static void Main()
	{
		Host.Start();
		Console.WriteLine(Host.Commands);
		string line;
		while ((line = Console.ReadLine()) != null)
			Console.Write(Host.Do(line));
	}
}
