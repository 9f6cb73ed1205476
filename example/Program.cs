using System;

// The start: builds the game's scene and plays it from commands on standard input, one a line.
var game = new Game();
Console.WriteLine(Game.Help);
string line;
while ((line = Console.ReadLine()) != null && game.Run(line))
{
}
