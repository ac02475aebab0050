// Starts the game: loads the scene, then reads one command a line and prints the screen after each.
using System;

Host.Start();
Console.Write(Host.Screen());
for (string line; (line = Console.ReadLine()) != null;) {
    if (line.Trim().Length == 0) continue;
    Console.WriteLine("> " + line.Trim());
    if (Host.Run(line.Trim())) Console.Write(Host.Screen());
}
