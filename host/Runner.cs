// The host's commands: frames, button, key, axis, call and click, and the status line printed
// after each `frames`.
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;

namespace Host
{
	/// <summary>
	/// Turns one text command per line into calls on the static Engine and writes replies and
	/// status lines to the given writer; it holds no state of its own between commands.
	/// </summary>
	public class Runner
	{
		readonly TextWriter output;

		public Runner(TextWriter output) { this.output = output; }

		public void Execute(string line)
		{
			// Splits at the first space only, so "axis Horizontal 0.5 0.2" gives the word "axis"
			// and the rest "Horizontal 0.5 0.2"; a blank line trims to the single word "".
			string[] words = line.Trim().Split(new[] { ' ' }, 2);
			string rest = words.Length > 1 ? words[1].Trim() : "";
			switch (words[0])
			{
				case "":
					break;
				case "frames":
					int count = int.Parse(rest, CultureInfo.InvariantCulture);
					// Frames stop early once the game quits, but the status is still printed,
					// which is why Program prints no extra status after a frames command.
					for (int i = 0; i < count && !Engine.HasQuit; i++) Engine.Frame();
					output.WriteLine(Status());
					break;
				case "button":
				case "key":
					Engine.Press(rest);
					break;
				case "axis":
					// NAME VALUE [RAW]: a raw value apart from the value is a key axis easing back after release.
					string[] axis = rest.Split(' ');
					// For example "axis Vertical 0 0.4" sets value 0 with raw 0.4, while "axis
					// Vertical 1" passes a null raw.
					Engine.SetAxis(axis[0], float.Parse(axis[1], CultureInfo.InvariantCulture),
						axis.Length > 2 ? float.Parse(axis[2], CultureInfo.InvariantCulture) : (float?)null);
					break;
				case "call":
					string[] parts = rest.Split(' ');
					Call(parts[0], parts[1]);
					break;
				case "click":
					Engine.Click(rest);
					break;
				default:
					output.WriteLine("unknown command: " + line);
					break;
			}
		}

		// What an NGUI button does: a public method on the first active component of the type.
		void Call(string typeName, string method)
		{
			// Components are matched by short type name in scene order, children included; a
			// component that is not a Behaviour counts as active.
			Component target = Engine.SceneObjects.SelectMany(g => g.GetComponentsInChildren<Component>())
				.FirstOrDefault(c => c.GetType().Name == typeName && (!(c is Behaviour) || ((Behaviour)c).enabled));
			if (target == null)
			{
				output.WriteLine("no active " + typeName);
				return;
			}
			// Only public methods are found; an exception thrown inside the method is printed
			// instead of stopping the host.
			try { target.GetType().GetMethod(method).Invoke(target, null); }
			catch (TargetInvocationException e) { output.WriteLine(e.InnerException); }
		}

		public static string Status()
		{
			// Materialised once so every part of the line reads the same set of objects.
			var objects = Engine.SceneObjects.ToArray();
			// Copies of one prefab (named "Coin(Clone): 12" by the track) are counted together.
			string machines = string.Join(" ", objects.Select(g => g.GetComponent<StateMachineBase>()).Where(m => m != null && m.enabled)
				.GroupBy(m => m.name.Split(':')[0] + "=" + m.currentState)
				.Select(m => m.Count() > 1 ? m.Key + "*" + m.Count() : m.Key));
			// GUIText must be enabled, but every TextMesh is listed; labels from Engine.GuiLabels
			// come last.
			string texts = string.Join(" | ", objects.Select(g => g.GetComponent<GUIText>()).Where(t => t != null && t.enabled).Select(t => t.text.Replace("\n", " "))
				.Concat(objects.Select(g => g.GetComponent<TextMesh>()).Where(t => t != null).Select(t => t.text))
				.Concat(Engine.GuiLabels));
			string player = "";
			GameObject p = GameObject.Find("Player");
			if (p != null)
				player = string.Format(CultureInfo.InvariantCulture, " player={0} blocks={1} score={2}", p.transform.position,
					p.GetComponent<Voxelize>().blockDictionary.Count, (int)DisplayScore.scoreValue);
			// Untagged objects are left out and tags are sorted, giving a stable line such as
			// "Coin=3 Enemy=1".
			string tags = string.Join(" ", objects.Where(g => g.tag != "Untagged").GroupBy(g => g.tag).OrderBy(t => t.Key).Select(t => t.Key + "=" + t.Count()));
			return string.Format(CultureInfo.InvariantCulture,
				"frame={0} level={1} timeScale={2:0.##} volume={3:0.##} pause={4} errors={5} quit={6} states=[{7}] texts=[{8}]{9} tags=[{10}]",
				Engine.FrameCount, Application.loadedLevelName, Time.timeScale, AudioListener.volume, AudioListener.pause,
				Engine.Errors, Engine.HasQuit, machines, texts, player, tags);
		}
	}
}
