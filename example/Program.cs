using System;

// Starts the game as the engine would, then takes one command a line from standard input and
// prints the screen after each.
Host.Boot();
Console.WriteLine(Host.Describe());
string line;
while ((line = Console.ReadLine()) != null)
{
    if (line.Trim().Length == 0)
    {
        continue;
    }
    Console.WriteLine("> " + line.Trim());
    if (!Host.Command(line))
    {
        Console.WriteLine("unknown or malformed, skipped (" + Host.USAGE + ")");
        continue;
    }
    Console.WriteLine(Host.Describe());
}
