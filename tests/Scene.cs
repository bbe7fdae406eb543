using System;
using System.IO;
using UnityEngine;

/// <summary>
/// Builds what a scene file would hold, and reads the log of the frames that run it.
/// </summary>
static class Scene
{
    public static Transform Place(string name, Vector3 position = default(Vector3), Transform parent = null)
    {
        Transform transform = new GameObject(name).transform;
        transform.parent = parent;
        transform.position = position;
        return transform;
    }

    public static T Add<T>(string name, Vector3 position = default(Vector3), Transform parent = null) where T : Component, new()
    {
        return Place(name, position, parent).gameObject.AddComponent<T>();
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
    /// A train on four wheels that touch the ground, and its nav points.
    /// </summary>
    public static NavTrain Train(string name, Vector3 position, params Vector3[] route)
    {
        NavTrain train = Car<NavTrain>(name, position);
        train.navPointsParent = Place(name + "Route");
        foreach (Vector3 point in route) Place("Point", point, train.navPointsParent);
        return train;
    }

    /// <summary>
    /// A car or train on four wheels that touch the ground.
    /// </summary>
    public static T Car<T>(string name, Vector3 position) where T : CarEngine, new()
    {
        T train = Add<T>(name, position);
        train.gameObject.AddComponent<Rigidbody>();
        train.gameObject.AddComponent<AudioSource>();
        train.gameObject.AddComponent<BoxCollider>().size = new Vector3(3, 3, 8);
        Transform[] wheels = new Transform[4];
        for (int i = 0; i < 4; i++)
        {
            wheels[i] = Add<Renderer>("Wheel" + i, position + new Vector3(i % 2 == 0 ? -1 : 1, 0.35f, i < 2 ? 3 : -3), train.transform).transform;
            wheels[i].renderer.size = new Vector3(0.3f, 0.7f, 0.7f);
        }
        train.frontWheels = new[] { wheels[0], wheels[1] };
        train.rearWheels = new[] { wheels[2], wheels[3] };
        return train;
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
