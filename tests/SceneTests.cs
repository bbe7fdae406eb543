/*
 * Exercises the mini-scene director and the components that run inside its scenes, by running
 * frames and reading what is drawn, logged and moved. Scene.Director makes empty child scenes, and
 * the director is expected to keep only its current scene active. Other tests follow an arriving
 * train with door buttons through a whole stop. They also cover level loading, a fade-in, a spline
 * preview, ambient motion scripts, a random picker and a circular buffer.
 */
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

public class SceneTests
{
    [Fact]
    public void DirectorShowsOnlyItsScene()
    {
        Player.Clear();
        // An out-of-range sceneNum of 4 on three unlooped scenes leaves only scene 1 active.
        MiniSceneDirector director = Scene.Director(3, sceneNum: 4, looped: false);
        Player.Frame();
        Assert.Equal(new[] { false, true, false }, director.scenes.Select(s => s.activeSelf));
    }

    [Fact]
    public void DirectorWrapsToSceneZeroOnlyWhenLooped()
    {
        Player.Clear();
        MiniSceneDirector director = Scene.Director(2, sceneNum: 1, looped: false);
        Player.Frame();
        // Stepping past the last scene without looping sets sceneNum to 0 but activates nothing.
        // Once looped is set, a step shows scene 0 alone.
        director.NextScene();
        Assert.Equal(0, director.sceneNum);
        Assert.DoesNotContain(director.scenes, s => s.activeSelf);
        director.NextScene();
        director.looped = true;
        director.NextScene();
        Assert.Equal(new[] { true, false }, director.scenes.Select(s => s.activeSelf));
    }

    [Fact]
    public void TimeoutClockRestartsOnEachActivation()
    {
        Player.Clear();
        MiniSceneDirector director = Scene.Director(2);
        // Scene 0 times out after one second. Switching away and back at frame 30 restarts its
        // clock, so 30 frames later it is still shown, and by 55 frames after the restart the
        // director has moved to scene 1.
        director.scenes[0].AddComponent<TimeoutMiniScene>().timeout = 1;
        Player.Frame(30);
        director.NextScene();
        director.NextScene();
        Player.Frame(30);
        Assert.True(director.scenes[0].activeSelf);
        Player.Frame(25);
        Assert.True(director.scenes[1].activeSelf);
    }

    [Fact]
    public void ArrivingTrainOpensAndClosesItsDoorsOnTheButton()
    {
        Player.Clear();
        MiniSceneDirector director = Scene.Director(2);
        AnimateTrain train = Scene.Add<AnimateTrain>("Train", new Vector3(0, 0, -10), director.scenes[0].transform);
        train.gameObject.AddComponent<Animation>();
        train.Target = new GameObject("Platform").transform;
        train.openDoors = new AnimationClip { name = "openDoors" };
        train.closeDoors = new AnimationClip { name = "closeDoors" };
        train.openDoorTexture = new Texture2D(1, 1) { name = "open" };
        train.closeDoorTexture = new Texture2D(1, 1) { name = "close" };
        train.peopleAnimations = new[] { Scene.Add<Animation>("Passenger") };

        // Over 250 frames the train pulls in and plays its arrival sounds, and no button is drawn
        // yet; the open button appears within 20 more frames.
        string log = Scene.Run(250);
        Assert.Contains("Sound: metroarrive", log);
        Assert.Contains("Sound: signal_arrive", log);
        Assert.Empty(Player.Drawn);
        Player.Frame(20);
        Assert.True(Scene.Drew("Button [25.6 38.4 153.6 115.2] open"));

        // The point (100, 90) lies in the button rect, x 25.6 to 179.2 and y 38.4 to 153.6. The
        // next frame opens the doors and starts each passenger's move animation.
        Player.Click(100, 90);
        log = Scene.Run(1);
        Assert.Contains("Animation Train: openDoors", log);
        Assert.Contains("Animation Passenger: move", log);
        // While passengers move, no button is drawn for 245 frames; then the close button appears.
        Player.Frame(245);
        Assert.Empty(Player.Drawn);
        Player.Frame(10);
        Assert.True(Scene.Drew("Button [25.6 38.4 153.6 115.2] close"));

        Player.Click(100, 90);
        Assert.Contains("Animation Train: closeDoors", Scene.Run(1));
        // After the doors close the director stays on scene 0 for 95 frames and reaches scene 1
        // within 10 more.
        Player.Frame(95);
        Assert.Equal(0, director.sceneNum);
        Player.Frame(10);
        Assert.Equal(1, director.sceneNum);

        // Reload sends passengers back to their init animation and the train back to its starting
        // z of -10.
        Assert.Contains("Animation Passenger: init", Scene.Log(train.Reload));
        Assert.Equal(new Vector3(0, 0, -10), train.transform.position);
    }

    [Fact]
    public void LevelLoaderLoadsTheSceneAfterTheLevel()
    {
        Player.Clear();
        // LoadLevel(2) loads level 3, the scene after the given level.
        Assert.Contains("Loaded level 3", Scene.Log(() => LevelLoader.LoadLevel(2)));
        Assert.Equal(3, Application.loadedLevel);
    }

    [Fact]
    public void FadeInFadesABlackScreenOverThreeSeconds()
    {
        Player.Clear();
        FadeIn fade = Scene.Add<FadeIn>("Fade");
        Player.Frame();
        Assert.True(Scene.Drew("Texture [0 0 1024 768] "));
        // The private black texture is read by reflection to watch its alpha fall. After 150
        // frames the overlay is still drawn, and after 155 it is gone.
        Texture2D black = (Texture2D)typeof(FadeIn).GetField("black", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(fade);
        float alpha = black.GetPixel(0, 0).a;
        Player.Frame(50);
        Assert.InRange(black.GetPixel(0, 0).a, 0, alpha - 0.1f);
        Player.Frame(97);
        Assert.NotEmpty(Player.Drawn);
        Player.Frame(5);
        Assert.Empty(Player.Drawn);
    }

    [Fact]
    public void SplinePreviewPlacesSpheresAlongTheCurveWhenTheTargetMoves()
    {
        Player.Clear();
        SplineMove spline = Scene.Add<SplineMove>("Spline");
        spline.target = new GameObject("Target").transform;
        spline.target.position = new Vector3(10, 0, 0);
        spline.spherePrefab = new GameObject("Sphere") { tag = "Sphere" };
        spline.displayPreview = true;
        spline.SpheresCount = 5;
        Player.Frame();
        // Skip(1) drops the prefab, which carries the same tag and is found first, leaving the
        // five preview spheres.
        GameObject[] spheres = GameObject.FindGameObjectsWithTag("Sphere").Skip(1).ToArray();
        Assert.Equal(5, spheres.Length);
        // Sphere i sits at the target x times i/5, and its height scales with the target distance.
        // With the target at 10, sphere 1 is at (2, 1.6, 0); with the target at 20, sphere 1 is at
        // (4, 3.2, 0) and sphere 4 at (16, 3.2, 0), the same height at both ends of the arc.
        Assert.Equal(new Vector3(2, 1.6f, 0), spheres[1].transform.position);

        spline.ShowPreview();
        spline.target.position = new Vector3(20, 0, 0);
        Player.Frame();
        Assert.Equal(new Vector3(16, 3.2f, 0), spheres[4].transform.position);
        Assert.Equal(new Vector3(4, 3.2f, 0), spheres[1].transform.position);

        // HidePreview parks every sphere at -9999 on each axis; ShowPreview followed by a frame
        // puts them back on the curve.
        spline.HidePreview();
        Assert.All(spheres, s => Assert.Equal(new Vector3(-9999, -9999, -9999), s.transform.position));
        spline.ShowPreview();
        Player.Frame();
        Assert.Equal(new Vector3(4, 3.2f, 0), spheres[1].transform.position);
    }

    [Fact]
    public void SplinePreviewHasFortySpheresFromLevelFive()
    {
        Player.Clear();
        // From level 5 the preview has 40 spheres whatever SpheresCount says, and the 41 found
        // include the prefab.
        Application.LoadLevel(5);
        SplineMove spline = Scene.Add<SplineMove>("Spline");
        spline.spherePrefab = new GameObject("Sphere") { tag = "Sphere" };
        spline.displayPreview = true;
        spline.SpheresCount = 10;
        Player.Frame();
        Assert.Equal(41, GameObject.FindGameObjectsWithTag("Sphere").Length);
    }

    [Fact]
    public void AmbientMotionScrollsTurnsAndExpires()
    {
        Player.Clear();
        WaterSimpleScript water = Scene.Add<WaterSimpleScript>("Water");
        water.gameObject.AddComponent<Renderer>();
        water.offestValue = new Vector2(0.1f, 0);
        RotatorScript rotator = Scene.Add<RotatorScript>("Rotator", new Vector3(5, 0, 0));
        rotator.Speed = 90;
        RotateAroundScript orbit = Scene.Add<RotateAroundScript>("Orbit", new Vector3(10, 0, 0));
        orbit.RotatePoint = new GameObject("Pivot").transform;
        orbit.Speed = 90;
        LifetimeDestroyer lifetime = Scene.Add<LifetimeDestroyer>("Spark");
        lifetime.tag = "Spark";
        lifetime.LifeTime = 0.5f;

        // After 50 frames the texture offset has grown by 0.1 a frame to 5, and the rotator has
        // turned 90 degrees in place. The orbiter has gone a quarter turn round the pivot, from
        // (10, 0, 0) to (0, 0, -10), and the half-second spark has been destroyed.
        Player.Frame(50);
        Assert.Equal(5f, water.renderer.material.mainTextureOffset.x, 3);
        Assert.Equal(90f, rotator.transform.eulerAngles.y, 2);
        Assert.Equal(new Vector3(5, 0, 0), rotator.transform.position);
        Assert.Equal(new Vector3(0, 0, -10), orbit.transform.position);
        Assert.Empty(GameObject.FindGameObjectsWithTag("Spark"));
    }

    [Fact]
    public void RandomPicksAndBufferKeepsTheNewestFirst()
    {
        Player.Clear();
        GameObject a = new GameObject("A"), b = new GameObject("B");
        RandomFactory factory = new RandomFactory { Objects = new[] { a, b } };
        // Get returns null for indices outside the array instead of throwing.
        Assert.Null(factory.Get(-1));
        Assert.Null(factory.Get(2));
        Assert.Same(b, factory.Get(1));
        Assert.Contains(factory.GetRandom(), factory.Objects);
        Assert.Contains(factory.Objects.Rnd(), factory.Objects);
        // With A filtered out, Rnd has only B to return.
        Assert.Contains(factory.Objects.Where(o => o != a).Rnd(), new[] { b });

        // A buffer of three drops its oldest value on the fourth add: GetValue(0) is the newest,
        // 4, and GetBottom the oldest kept, 2.
        CircularBuffer<int> buffer = new CircularBuffer<int>(3);
        buffer.Add(1);
        buffer.Add(2);
        Assert.Equal(2, buffer.GetTop());
        Assert.Equal(2, buffer.EffectiveLength);
        buffer.Add(3);
        buffer.Add(4);
        Assert.Equal(new[] { 4, 3, 2 }, Enumerable.Range(0, buffer.EffectiveLength).Select(buffer.GetValue));
        Assert.Equal(2, buffer.GetBottom());
    }
}
