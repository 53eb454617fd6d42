// The host's part that Unity plays: loads Game1, runs about 30 frames a second, prints the screen when it changes
// and uses each typed line at the next frame.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using UnityEngine;

var arrows = new Dictionary<string, KeyCode> { ["up"] = KeyCode.UpArrow, ["down"] = KeyCode.DownArrow, ["left"] = KeyCode.LeftArrow, ["right"] = KeyCode.RightArrow };
var typed = new BlockingCollection<string>();
_ = Task.Run(() =>
{
	for(var line = Console.ReadLine(); line != null; line = Console.ReadLine())
		typed.Add(line.Trim());
	typed.CompleteAdding();
});
Scenes.Register();
Application.LoadLevel("Game1");
var shown = "";
while(!typed.IsCompleted)
{
	if(typed.TryTake(out var line))
	{
		if(line == "quit")
			break;
		if(arrows.TryGetValue(line, out var arrow))
			Engine.Press(arrow);
		else if(line.StartsWith("load "))
			Application.LoadLevel(line.Substring(5));
		else
			Engine.Type(line);
	}
	Engine.Step(1 / 30f);
	var screen = string.Join("\n", Engine.screen);
	if(screen != shown)
		Console.WriteLine((shown = screen) + "\n");
	Thread.Sleep(33);
}
