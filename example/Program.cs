using System;

// The start: loads the main menu, then reads one command a line from standard input and prints
// what the screen shows after each.
Host host = new Host();
Console.Write(host.Screen());
string line;
while ((line = Console.ReadLine()) != null)
{
	if (line.Trim().Length == 0 || line.StartsWith("#"))
	{
		continue;
	}
	Console.WriteLine("> " + line);
	host.Run(line);
	Console.Write(host.Screen());
}
