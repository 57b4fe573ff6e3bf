// The start of the game: the host program that does the engine player's part. It registers the
// scenes (Scenes.cs), loads OpeningVideo, then reads commands from standard input, one a line:
//   wait <seconds>              run frames of 1/60 s
//   tap <x> <y>                 press the touch screen at pixel x, y (from the bottom left), lift it the next frame
//   drag <x1> <y1> <x2> <y2>    press, move over a few frames, lift
//   pause                       the OS sends the app away and back
//   show                        print the loaded scene, what the screen shows and the sounds playing
using System;
using System.Globalization;
using UnityEngine;

public static class Program
{
    public static void Main()
    {
        Scenes.Register();
        Host.Load("OpeningVideo");
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            if (line.Trim().Length == 0) continue;
            Console.WriteLine("> " + line.Trim());
            if (!Execute(line)) Console.WriteLine("? can't read: " + line.Trim());
        }
    }

    public static bool Execute(string line)
    {
        string[] words = line.Trim().Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
        float[] n = new float[words.Length - 1];
        for (int i = 1; i < words.Length; i++)
            if (!float.TryParse(words[i], NumberStyles.Float, CultureInfo.InvariantCulture, out n[i - 1])) return false;
        switch (words[0] + "/" + n.Length)
        {
            case "wait/1":
                Host.Run(n[0]);
                return true;
            case "tap/2":
                Input.Press(n[0], n[1]);
                Input.Release();
                Finish();
                return true;
            case "drag/4":
                Input.Press(n[0], n[1]);
                for (int i = 1; i <= 5; i++) Input.Move(n[0] + (n[2] - n[0]) * i / 5, n[1] + (n[3] - n[1]) * i / 5);
                Input.Release();
                Finish();
                return true;
            case "pause/0":
                Host.ApplicationPause(true);
                Host.ApplicationPause(false);
                Host.Step();
                return true;
            case "show/0":
                Show();
                return true;
        }
        return false;
    }

    private static void Finish()
    {
        while (Input.pending) Host.Step();
    }

    /// <summary>Screen x, y = world x + 1024, world y + 768.</summary>
    public static void Show()
    {
        Console.WriteLine("scene " + Application.loadedLevelName);
        foreach (GameObject go in Host.Objects())
        {
            if (!go.active) continue;
            Renderer renderer = go.renderer;
            GUITexture texture = go.guiTexture;
            TextMesh text = (TextMesh)go.GetComponent(typeof(TextMesh));
            Vector3 p = go.transform.position;
            if (renderer && renderer.enabled)
                Console.WriteLine(string.Format(CultureInfo.InvariantCulture, "  {0} ({1:0}, {2:0}){3}", go.name, p.x + 1024, p.y + 768, text ? " \"" + text.text + "\"" : ""));
            if (texture && texture.enabled)
            {
                Rect r = texture.pixelInset;
                Console.WriteLine(string.Format(CultureInfo.InvariantCulture, "  {0} [{1:0} {2:0} {3:0}x{4:0}]", go.name, r.x, r.y, r.width, r.height));
            }
            AudioSource source = go.audio;
            if (source && source.isPlaying) Console.WriteLine("  sound " + source.clip.name);
        }
    }
}
