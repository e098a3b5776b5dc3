// The start: plays the scene from typed lines, one a line, and prints a line after each.
//   KEYS TICKS     run TICKS ticks with KEYS held: Z, X, ZX, or - for none
//   message TYPE   publish a Message of that MESSAGE_TYPE through the scene's MessageManager
using System;
using System.Linq;
using UnityEngine;

Scene scene = new Scene();
string line;
while ((line = Console.ReadLine()) != null)
{
    string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
    if (words.Length == 0)
    {
        continue;
    }
    if (words.Length == 2 && words[0] == "message" && Enum.GetNames<MESSAGE_TYPE>().Contains(words[1]))
    {
        scene.Publish(Enum.Parse<MESSAGE_TYPE>(words[1]));
    }
    else if (words.Length == 2 && (words[0] == "-" || words[0].All(key => key == 'Z' || key == 'X'))
        && int.TryParse(words[1], out int ticks) && ticks >= 0)
    {
        scene.Run(ticks, words[0].Where(key => key != '-').Select(key => Enum.Parse<KeyCode>(key.ToString())).ToArray());
    }
    else
    {
        Console.WriteLine("expected: KEYS TICKS (KEYS: Z, X, ZX or -; TICKS: a whole number) or message TYPE (one of "
            + string.Join(", ", Enum.GetNames<MESSAGE_TYPE>()) + ")");
        continue;
    }
    Console.WriteLine($"t={Time.time:F2} {Describe(scene.fistL)} {Describe(scene.fistR)} "
        + $"Body {(Vector2)scene.body.transform.position} joints={scene.body.GetComponents<SpringJoint2D>().Length}");
}

static string Describe(GameObject fist)
{
    ArmFSM arm = fist.GetComponent<StickyArm>().controller.armFSM;
    return $"{fist.name} {arm.state} {arm.action} {(Vector2)fist.transform.position}";
}
