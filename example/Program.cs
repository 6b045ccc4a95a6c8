// The start: the engine's frame loop, input from typed lines, and the UI printed as text.
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public static class Program
{
    // Each line is "frames [token ...]": the tokens apply, that many frames of 0.02 s run, and a status line is printed.
    public static void Main()
    {
        Game.Start();
        string line;
        while (Engine.Running && (line = System.Console.ReadLine()) != null)
        {
            string[] words = line.Split(' ', System.StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0) continue;
            foreach (string word in words.Skip(1)) Apply(word);
            for (int i = int.Parse(words[0]); i > 0 && Engine.Running; i--) Engine.Frame(0.02f);
            System.Console.WriteLine(Status(Game.Hud));
        }
        // The end of input quits as the QuitGame button does, so the highscore is kept.
        if (Engine.Running) Game.Hud.Ui.QuitGame();
    }

    static void Apply(string word)
    {
        string[] pair = word.Split('=', 2);
        switch (pair[0])
        {
            case "Horizontal" or "Vertical" or "MouseX" or "MouseY":
                Input.SetAxis(pair[0].Replace("Mouse", "Mouse "), float.Parse(pair[1], CultureInfo.InvariantCulture));
                break;
            case "PlayAgain": Game.Hud.Ui.PlayAgain(); break;
            case "QuitGame": Game.Hud.Ui.QuitGame(); break;
            case "OpenUrl": Game.Hud.Ui.OpenUrl(pair[1]); break;
            default:
                if (System.Enum.TryParse(pair[0], out KeyCode key)) Input.Press(key);
                else System.Console.WriteLine("Unknown input: " + word);
                break;
        }
    }

    static string Status(Hud hud) => string.Format(CultureInfo.InvariantCulture,
        "t={0:F2} | {1} | {2} | dash {3:F2} | shoot {4:F2} | floors {5} | enemies {6} | damage {7} | pause {8} | death {9}",
        Time.time, hud.Height.text, hud.Highscore.text, hud.Dash.Get<Image>("_image").fillAmount, hud.Shoot.Get<Image>("_image").fillAmount,
        Object.FindObjectsOfType<Level>().Length, Object.FindObjectsOfType<AIController>().Length,
        OnOff(hud.Damage), OnOff(hud.Pause), OnOff(hud.Death));

    static string OnOff(GameObject screen) => screen.activeSelf ? "on" : "off";
}
