// The start: lays out the game's scene, then plays it from commands typed one a line (see README).
using System;
using UnityEngine;

var scene = GameScene.Load();
Console.WriteLine("Save folder: " + Application.persistentDataPath);
scene.Wait(GameScene.FrameTime);
Console.Write(scene.Describe());
string line;
while ((line = Console.ReadLine()) != null)
{
    if (!scene.Run(line))
        Console.WriteLine(GameScene.Usage);
    else if (line.Trim() == "quit")
        return;
    else
        Console.Write(scene.Describe());
}
scene.Run("quit");
