// The start of the game: load the intro, show the menu, then play typed commands.
using System;

var host = new Host();
host.Start();
for (string line; !host.Done && (line = Console.ReadLine()) != null;) {
    Console.WriteLine("> " + line);
    string output = host.Run(line);
    if (output.Length > 0) Console.WriteLine(output);
}
UnityEngine.EngineHost.Quit();
