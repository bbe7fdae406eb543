using System;
using System.IO;
using UnityEngine;

/// <summary>
/// Builds what a scene file would hold, and reads the log of the frames that run it.
/// </summary>
static class Scene
{
    public static T Add<T>(string name, Vector3 position = default(Vector3), Transform parent = null) where T : Component, new()
    {
        GameObject gameObject = new GameObject(name);
        gameObject.transform.parent = parent;
        gameObject.transform.position = position;
        return gameObject.AddComponent<T>();
    }

    /// <summary>
    /// A director over new, empty mini-scenes.
    /// </summary>
    public static MiniSceneDirector Director(int count, int sceneNum = 0, bool looped = true)
    {
        MiniSceneDirector director = Add<MiniSceneDirector>("Director");
        director.scenes = new GameObject[count];
        for (int i = 0; i < count; i++) director.scenes[i] = new GameObject("Scene" + i);
        director.sceneNum = sceneNum;
        director.looped = looped;
        return director;
    }

    /// <summary>
    /// What the frames write to the log.
    /// </summary>
    public static string Run(int frames)
    {
        return Log(() => Player.Frame(frames));
    }

    public static string Log(Action action)
    {
        TextWriter console = Console.Out;
        StringWriter log = new StringWriter();
        Console.SetOut(log);
        try { action(); }
        finally { Console.SetOut(console); }
        return log.ToString();
    }

    public static bool Drew(string line)
    {
        return Player.Drawn.Contains(line);
    }

    public static void WriteResource(string path, string text)
    {
        string file = Path.Combine(AppContext.BaseDirectory, "Resources", path);
        Directory.CreateDirectory(Path.GetDirectoryName(file));
        File.WriteAllText(file, text);
    }
}
