using System;
using UnityEngine;

// Starts the game at the Loading level, then reads commands from standard input, one a line.
class Program {
	static void Main () {
		Game.Command ("play");
		Engine.Frame (0.02f);
		string line;
		while ((line = Console.ReadLine ()) != null)
			Game.Command (line);
	}
}
