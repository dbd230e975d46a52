// The start: begins in the "Start" menu and plays the game from typed lines (see README.md).
using System;
using System.Globalization;
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;

// Reads commands from standard input until it ends, printing Game.Report after the opening load
// and after each line. A first word naming a public method declared on Scene is invoked on the
// first live Scene, any scene it requested is loaded, and 0.02 seconds run; a first word that
// parses as seconds instead sets the simulated input from the remaining words and runs that long.
Game.Load("Start");
Console.WriteLine(Game.Report());
for (string line; (line = Console.ReadLine()) != null;)
{
    var words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
    if (words.Length == 0) continue;
    // DeclaredOnly keeps methods that Scene inherits from its base classes from being called by
    // name.
    var handler = typeof(Scene).GetMethod(words[0], BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly);
    if (handler != null)
    {
        var menu = UnityEngine.Object.FindObjectOfType<Scene>();
        if (menu == null) Console.Error.WriteLine("no menu stands here");
        else handler.Invoke(menu, null);
        if (SceneManager.requested != null) Game.Load(SceneManager.requested);
        Game.Run(0.02f);
    }
    else if (float.TryParse(words[0], NumberStyles.Float, CultureInfo.InvariantCulture, out var seconds))
    {
        // Axes, buttons and mouse buttons hold only for this line: "1.5 forward fire" sets
        // Vertical to 1 and mouse button 0 and clears everything set before.
        Input.axes.Clear();
        Input.buttons.Clear();
        Input.mouseButtons.Clear();
        foreach (var word in words[1..])
        {
            switch (word)
            {
                case "forward": Input.axes["Vertical"] = 1; break;
                case "back": Input.axes["Vertical"] = -1; break;
                case "right": Input.axes["Horizontal"] = 1; break;
                case "left": Input.axes["Horizontal"] = -1; break;
                case "jump": Input.buttons.Add("Jump"); break;
                case "fire": Input.mouseButtons.Add(0); break;
                case "space": Input.keysDown.Add(KeyCode.Space); break;
                default: Console.Error.WriteLine("unknown input: " + word); break;
            }
        }
        Game.Run(seconds);
    }
    else Console.Error.WriteLine("not a menu button or a number of seconds: " + line);
    Console.WriteLine(Game.Report());
}
