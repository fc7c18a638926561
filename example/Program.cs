// Example program: plays a scenario on the Unity stand-in, one command a line from standard input
// (click, click NAME, wait [SECONDS], show) until the input ends.
using System;

string sceneName = args.Length > 0 ? args[0] : NovelScene.ShippedScenario;
NovelScene scene = new NovelScene(sceneName, Console.Out);
string line;
while ((line = Console.ReadLine()) != null)
{
    //Piped commands are echoed, so that the output reads step by step
    if (Console.IsInputRedirected)
    {
        Console.WriteLine("> " + line);
    }
    scene.Command(line);
}
