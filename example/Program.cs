// The host's part: registers the two levels, loads the splash, then plays the commands typed on
// standard input, one a line, and prints what the screen shows after each.
using System;
using System.Globalization;
using System.Linq;
using CultClicker;
using UnityEngine;
using Object = UnityEngine.Object;

Application.RegisterLevel("splash", Levels.Splash);
Application.RegisterLevel("ritual", Levels.Ritual);
Application.LoadLevel("splash");
PlayerLoop.RunFrame();

GameObject hovered = null;
string line;
while ((line = Console.ReadLine()) != null)
{
    // Splitting into at most two parts keeps the rest of the line as one argument, so "click Some
    // Name" looks up "Some Name".
    var words = line.Trim().Split(' ', 2);
    var argument = words.Length > 1 ? words[1] : null;
    // Find only returns objects active in the hierarchy, so clicking or hovering a hidden object
    // falls through to the usage line.
    var target = argument == null ? null : GameObject.Find(argument);
    float seconds;
    if (words[0] == "wait" && float.TryParse(argument, NumberStyles.Float, CultureInfo.InvariantCulture, out seconds))
    {
        // "wait 0.5" gives Math.Round(30) = 30 frames of 1/60 s. A wait under 1/120 s runs no
        // frame but still prints the screen.
        for (int frame = 0; frame < Math.Round(seconds * 60f); frame++)
        {
            PlayerLoop.RunFrame();
        }
    }
    else if (words[0] == "click" && target)
    {
        // NGUI's event system sends nothing to a disabled button.
        var button = target.GetComponent<UIButton>();
        if (!button || button.isEnabled)
        {
            target.SendMessage("OnClick");
        }
        PlayerLoop.RunFrame();
    }
    else if (words[0] == "hover" && target)
    {
        if (hovered)
        {
            // The implicit bool skips a previous target that has since been destroyed.
            hovered.SendMessage("OnHover", false);
        }
        hovered = target;
        target.SendMessage("OnHover", true);
        PlayerLoop.RunFrame();
    }
    else if (words[0] == "press" && argument != null)
    {
        // The axis is held for exactly one frame and then released, like one key press.
        Input.SetAxisRaw(argument, 1f);
        PlayerLoop.RunFrame();
        Input.SetAxisRaw(argument, 0f);
    }
    else
    {
        Console.WriteLine("commands: wait SECONDS | click NAME | hover NAME | press AXIS (Pause, Exit)");
        // Skips the screen print, so a bad command changes nothing and shows no screen.
        continue;
    }

    var labels = Object.FindObjectsOfType<UILabel>().Where(l => l.enabled && l.text != string.Empty);
    Console.WriteLine(string.Join(" | ", labels.Select(l => l.text.Replace("\n", " "))));
    var sprites = Object.FindObjectsOfType<UISprite>().Select(s => s.gameObject.name)
        .Concat(Object.FindObjectsOfType<SpriteRenderer>().Select(s => string.Format(CultureInfo.InvariantCulture, "{0} at {1:0}%", s.gameObject.name, s.color.r * 100)));
    // Equal names are counted, so three heretic clones print "Heretic x3".
    Console.WriteLine("sprites: " + string.Join(", ", sprites.GroupBy(n => n).Select(g => g.Key + " x" + g.Count())));
}
