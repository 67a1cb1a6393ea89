// The start: plays Unity's part. Builds the scene, runs frames in real time (30 a second) and takes taps from
// standard input, one a line: `Component.Method [argument]`, `wait SECONDS`, `pause`, `resume`, `screen`, `quit`.
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Threading;
using UnityEngine;

public static class Program {
	public static bool quit;

	static readonly Stopwatch clock = Stopwatch.StartNew();
	static double lastFrame;
	static volatile bool inputEnded;

	// the menus that `screen` names when they are active
	static readonly string[] menus = { "headerObjectButton", "objectInitialLogin", "objectHome", "objectWoF", "objectGeneralGame", "objectInfo",
		"objectLeaderboard", "objectCart", "objectConfirm", "objectPopUpBox", "objectDailyBonus", "spriteBoxBanner", "objectFbShareButton" };

	public static void Main() {
		Scene.Build();
		Host.Start();
		ConcurrentQueue<string> lines = new ConcurrentQueue<string>();
		new Thread(() => {
			string line;
			while((line = Console.ReadLine()) != null) {
				lines.Enqueue(line);
			}
			inputEnded = true;
		}) { IsBackground = true }.Start();

		// a command a frame; at the end of the input the queued commands finish, then the run ends
		while(!quit && !Host.quit) {
			Step();
			bool ended = inputEnded;
			if(lines.TryDequeue(out string line)) {
				Run(line);
			} else if(ended) {
				break;
			}
		}
	}

	// one frame, at most 30 a second, with the real time since the last one
	public static void Step() {
		double wait = lastFrame + 1 / 30.0 - clock.Elapsed.TotalSeconds;
		if(wait > 0) {
			Thread.Sleep((int)(wait * 1000));
		}
		double now = clock.Elapsed.TotalSeconds;
		Host.Frame((float)Math.Min(now - lastFrame, 0.1));
		lastFrame = now;
	}

	public static void Run(string line) {
		line = line.Trim();
		if(line.Length == 0) {
			return;
		}
		Console.WriteLine("> " + line);
		int space = line.IndexOf(' ');
		string command = space < 0 ? line : line.Substring(0, space);
		string rest = space < 0 ? "" : line.Substring(space + 1).Trim();
		try {
			switch(command) {
			case "wait":
				double until = clock.Elapsed.TotalSeconds + double.Parse(rest, CultureInfo.InvariantCulture);
				while(clock.Elapsed.TotalSeconds < until && !quit && !Host.quit) {
					Step();
				}
				break;
			case "pause":
			case "resume":
				Host.Pause(command == "pause");
				break;
			case "screen":
				PrintScreen();
				break;
			case "quit":
				quit = true;
				break;
			default:
				Tap(command, rest);
				break;
			}
		} catch(Exception e) {
			if(e is TargetInvocationException && e.InnerException != null) {
				e = e.InnerException;
			}
			Console.WriteLine(e.GetType().Name + ": " + e.Message);
			Console.WriteLine((e.StackTrace ?? "").Split('\n')[0].Trim());
		}
	}

	// a button's message: to the first live component of that type, preferably on an active object
	static void Tap(string command, string rest) {
		int dot = command.LastIndexOf('.');
		if(dot < 0) {
			throw new ArgumentException("unknown command " + command);
		}
		string typeName = command.Substring(0, dot), methodName = command.Substring(dot + 1);
		Component target = null;
		foreach(GameObject obj in Host.objects.ToArray()) {
			foreach(Component c in obj.GetComponents<Component>()) {
				if((c.GetType().Name == typeName || c.GetType().FullName == typeName) && (target == null || obj.activeInHierarchy && !target.gameObject.activeInHierarchy)) {
					target = c;
				}
			}
		}
		if(target == null) {
			throw new ArgumentException("no " + typeName + " in the scene");
		}
		MethodInfo method = null;
		for(Type t = target.GetType(); method == null && t != null; t = t.BaseType) {
			method = t.GetMethods(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly).FirstOrDefault(m => m.Name == methodName);
		}
		if(method == null) {
			throw new ArgumentException("no " + typeName + "." + methodName);
		}

		// one argument takes the whole rest of the line; more are split on spaces; ref/out strings start ""
		ParameterInfo[] ps = method.GetParameters();
		string[] parts = ps.Count(p => !p.ParameterType.IsByRef) == 1 && rest.Length > 0 ? new[] { rest } : rest.Split(' ', StringSplitOptions.RemoveEmptyEntries);
		object[] args = new object[ps.Length];
		for(int i = 0, k = 0; i < ps.Length; i++) {
			Type type = ps[i].ParameterType;
			if(type.IsByRef) {
				args[i] = type.GetElementType() == typeof(string) ? "" : null;
			} else if(k < parts.Length) {
				args[i] = type.IsEnum ? Enum.Parse(type, parts[k++]) : Convert.ChangeType(parts[k++], type, CultureInfo.InvariantCulture);
			} else {
				args[i] = ps[i].HasDefaultValue ? ps[i].DefaultValue : type == typeof(string) ? "" : type.IsValueType ? Activator.CreateInstance(type) : null;
			}
		}

		object result = method.Invoke(target, args);
		for(int i = 0; i < ps.Length; i++) {
			if(ps[i].ParameterType.IsByRef && args[i] is string s && s != "") {
				Console.WriteLine(ps[i].Name + ": " + s);
			}
		}
		if(result is IEnumerator routine && target is MonoBehaviour behaviour) {
			behaviour.StartCoroutine(routine);
		} else if(method.ReturnType != typeof(void)) {
			Console.WriteLine("= " + result);
		}
	}

	// the stand-in for the renderer: the active menus, then every active label with text
	static void PrintScreen() {
		string shown = "";
		foreach(string field in menus) {
			object value = typeof(AppHelper).GetField(field).GetValue(AppHelper.instance);
			GameObject obj = value as GameObject ?? (value as Component)?.gameObject;
			if(obj && obj.activeInHierarchy) {
				shown += " " + field;
			}
		}
		Console.WriteLine("menus:" + shown);
		foreach(GameObject obj in Host.objects.ToArray()) {
			if(!obj.activeInHierarchy) {
				continue;
			}
			foreach(UILabel label in obj.GetComponents<UILabel>()) {
				if(label.enabled && !string.IsNullOrEmpty(label.text)) {
					Console.WriteLine("  " + obj.name + ": " + label.text.Replace("\n", " "));
				}
			}
		}
	}
}
