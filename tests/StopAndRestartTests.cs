/*
 * Runs an automatic train through stops set up as mini-scenes, and checks that reloading and
 * restarting put a train and the level back as they started. AutomaticTrain lays eight nav points
 * 30 apart and gives the train an AutoTrain with door clips and a lights object. Stop places an
 * AnimateAutoTrain in a scene, aimed at a platform at a given z. FirstOfThreeScenes deactivates
 * scenes 1 and 2, so scene 0's stop runs first and a later scene's component starts only when the
 * director reaches it.
 */
using UnityEngine;
using Xunit;

public class StopAndRestartTests
{
    static AutoTrain AutomaticTrain(out NavTrain train)
    {
        Vector3[] route = new Vector3[8];
        // Nav points at z 40, 70, 100 up to 250, indices 0 to 7.
        for (int i = 0; i < route.Length; i++) route[i] = new Vector3(0, 0, 40 + 30 * i);
        train = Scene.Train("AutoTrain", Vector3.zero, route);
        AutoTrain auto = train.gameObject.AddComponent<AutoTrain>();
        auto.trainNT = train;
        auto.anim = train.gameObject.AddComponent<Animation>();
        auto.lights = Scene.Place("Lights", Vector3.zero, train.transform).gameObject;
        auto.openLeftDoors = new AnimationClip { name = "openLeftDoors" };
        auto.closeLeftDoors = new AnimationClip { name = "closeLeftDoors" };
        auto.openRightDoors = new AnimationClip { name = "openRightDoors" };
        auto.closeRightDoors = new AnimationClip { name = "closeRightDoors" };
        return auto;
    }

    static MiniSceneDirector FirstOfThreeScenes()
    {
        MiniSceneDirector director = Scene.Director(3);
        director.scenes[1].SetActive(false);
        director.scenes[2].SetActive(false);
        return director;
    }

    static AnimateAutoTrain Stop(AutoTrain auto, GameObject scene, float z)
    {
        AnimateAutoTrain stop = Scene.Add<AnimateAutoTrain>("Stop", Vector3.zero, scene.transform);
        stop.train = auto;
        stop.target = Scene.Place("Platform", new Vector3(0, 0, z));
        stop.dynamicBounds = new GameObject("Bounds");
        stop.doors = Door.RIGHT_DOORS;
        return stop;
    }

    [Fact]
    public void AutomaticTrainStopsOpensClosesAndDrivesOff()
    {
        Player.Clear();
        MiniSceneDirector director = FirstOfThreeScenes();
        NavTrain train;
        AutoTrain auto = AutomaticTrain(out train);
        AnimateAutoTrain stop = Stop(auto, director.scenes[0], 20);
        Scene.Add<NavigateAutoTrain>("Go", Vector3.zero, director.scenes[1].transform).train = auto;

        // While the stop runs, the train is kinematic, its lights are off and NavTrain is
        // disabled.
        Player.Frame();
        Assert.True(train.rigidbody.isKinematic);
        Assert.False(auto.lights.activeSelf);
        Assert.False(train.enabled);
        // Within 300 frames the train halts just short of the platform at z 20, opens its right
        // doors and hides the dynamic bounds.
        string log = Scene.Run(300);
        Assert.Contains("Animation AutoTrain: openRightDoors", log);
        Assert.False(stop.dynamicBounds.activeSelf);
        Assert.InRange(train.transform.position.z, 19.95f, 20);

        // Another 255 frames close the doors. Within 100 more the director reaches scene 1, where
        // NavigateAutoTrain gives the train back its bounds, lights, driving and physics.
        Assert.Contains("Animation AutoTrain: closeRightDoors", Scene.Run(255));
        Player.Frame(100);
        Assert.Equal(1, director.sceneNum);
        Assert.True(stop.dynamicBounds.activeSelf);
        Assert.True(auto.lights.activeSelf);
        Assert.True(train.enabled);
        Assert.False(train.rigidbody.isKinematic);
        // cnp 6 is the nav point at z 220.
        Assert.Equal(6, train.cnp);
        Player.Frame(100);
        // After 100 more frames the train has moved on past its stopping place.
        Assert.True(train.transform.position.z > 21);
    }

    [Fact]
    public void AutomaticTrainKeepsToItsRouteAfterTwoStopsAndADeparture()
    {
        Player.Clear();
        MiniSceneDirector director = FirstOfThreeScenes();
        NavTrain train;
        AutoTrain auto = AutomaticTrain(out train);
        Stop(auto, director.scenes[0], 20);
        Stop(auto, director.scenes[1], 30);
        Scene.Add<NavigateAutoTrain>("Go", Vector3.zero, director.scenes[2].transform).train = auto;

        // 1100 frames cover both stops and the departure, ending with the train on nav point 1,
        // whose position at z 70 is its target.
        Player.Frame(1100);
        Assert.Equal(2, director.sceneNum);
        Assert.Equal(1, train.cnp);
        Assert.Equal(new Vector3(0, 0, 70), train.target.position);
    }

    [Fact]
    public void AutoTrainPlaysTheLeftDoorsForTheLeftSide()
    {
        Player.Clear();
        NavTrain train;
        AutoTrain auto = AutomaticTrain(out train);
        Player.Frame();
        // Door.LEFT_DOORS selects the left-door clips for both opening and closing.
        Assert.Contains("Animation AutoTrain: openLeftDoors", Scene.Log(() => auto.OpenDoors(Door.LEFT_DOORS)));
        Assert.Contains("Animation AutoTrain: closeLeftDoors", Scene.Log(() => auto.CloseDoors(Door.LEFT_DOORS)));
    }

    [Fact]
    public void ReloadRestoresTheTrainAndRestartsMoveOn()
    {
        Player.Clear();
        // Five scenes, starting at scene 1; the train's route is two points, at z 12 and z 40.
        MiniSceneDirector director = Scene.Director(5, sceneNum: 1);
        NavTrain train = Scene.Train("Train", Vector3.zero, new Vector3(0, 0, 12), new Vector3(0, 0, 40));
        Scene.Add<UserInterface>("UI");
        Player.Frame();
        // Driving for 100 frames with a turned heading leaves position, speed, cnp, multipliers
        // and rotation all changed, so the reset has state to undo.
        train.maxSpeedMult = 1;
        train.cnp = 1;
        train.transform.rotation = Quaternion.Euler(0, 30, 0);
        Player.Frame(100);
        // ReloadTrain in the active scene restores all of those values, and the director moves on
        // to scene 3.
        Scene.Add<ReloadTrain>("Reload", Vector3.zero, director.scenes[1].transform).train = train;
        Player.Frame();
        Assert.Equal(3, director.sceneNum);
        Assert.Equal(new object[] { Vector3.zero, Vector3.zero, 0, 0f, 0f }, new object[] { train.transform.position, train.rigidbody.velocity, train.cnp, train.maxSpeedMult, train.maxBrakeFrictionMult });
        Assert.Equal(Quaternion.identity, train.transform.rotation);

        // RestartIfInTrain, given the train and a visitor, moves the director from 3 to 4.
        RestartIfInTrain restart = Scene.Add<RestartIfInTrain>("Restart", Vector3.zero, director.scenes[3].transform);
        restart.train = train;
        restart.visitor = Scene.Add<TrainVisitor>("Visitor");
        Player.Frame();
        Assert.Equal(4, director.sceneNum);

        // In its first frame, RestartLevel loads the current level, 2, again.
        Application.LoadLevel(2);
        Scene.Add<RestartLevel>("RestartLevel");
        Assert.Contains("Loaded level 2", Scene.Run(1));
    }
}
