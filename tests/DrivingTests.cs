/*
 * Drives trains and a car through whole frames and checks speed, brakes, gears and finish triggers
 * by what the scene draws, logs and holds. DrivenTrain builds a user interface, a train on the
 * three-point Loop and a camera given that train. It then runs two frames, so the speed label
 * already exists when a test first reads it through SpeedText. Each test calls Player.Clear before
 * it builds anything.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class DrivingTests
{
    /// <summary>
    /// Three nav points that the train visits in turn; after the last one it goes back to index 0,
    /// as the visited order checked below shows.
    /// </summary>
    static readonly Vector3[] Loop = { new Vector3(0, 0, 30), new Vector3(15, 0, 60), new Vector3(0, 0, 90) };

    static NavTrain DrivenTrain(out CameraNT camera)
    {
        Player.Clear();
        Scene.Add<UserInterface>("UI");
        NavTrain train = Scene.Train("Train", Vector3.zero, Loop);
        camera = Scene.Add<CameraNT>("Camera");
        camera.NT = train;
        // Two frames run before returning, so the speed label has been drawn at least once before
        // any test reads it.
        Player.Frame(2);
        return train;
    }

    static string SpeedText()
    {
        // Takes the first label drawn at the speed rectangle and skips 19 characters: the 18 of
        // "Label [0 0 512 96]" plus the space. What is left is text such as "0 km/h", and First
        // throws if no such label was drawn.
        return Player.Drawn.First(line => line.StartsWith("Label [0 0 512 96]")).Substring(19);
    }

    [Fact]
    public void AcceleratorDrivesTheTrainThroughItsNavPointsInOrder()
    {
        CameraNT camera;
        NavTrain train = DrivenTrain(out camera);
        Assert.Equal("0 km/h", SpeedText());
        // This click holds the accelerator, which the test sees below as maxSpeedMult becoming 1.
        Player.Click(110, 268.8f);
        List<int> visited = new List<int> { train.cnp };
        // Records each change of cnp until five indices are seen. The 1500-frame cap makes a stuck
        // train fail the assertion instead of looping forever, and the expected 0, 1, 2, 0, 1
        // proves the route wraps.
        for (int i = 0; i < 1500 && visited.Count < 5; i++)
        {
            Player.Frame();
            if (train.cnp != visited.Last()) visited.Add(train.cnp);
        }
        Assert.Equal(1, train.maxSpeedMult);
        Assert.Equal(new[] { 0, 1, 2, 0, 1 }, visited);
        Assert.NotEqual("0 km/h", SpeedText());

        // This click asks for boost; the next two frames log the sound and leave boost at 2.
        Player.Click(100, 170);
        Assert.Contains("Sound: nabiraet skorost", Scene.Run(2));
        Assert.Equal(2, train.boost);

        // With the camera disabled, the top-left text is expected to be empty.
        camera.enabled = false;
        Assert.Equal("", UserInterface.Instance.LeftUpText);
    }

    [Fact]
    public void BrakeSlowsTheTrainStopsItUnderTheThresholdAndLetsGoAtTheBottom()
    {
        CameraNT camera;
        NavTrain train = DrivenTrain(out camera);
        Rigidbody body = train.GetComponent<Rigidbody>();
        // Starts the train at 3 along z so the brake has speed to take off.
        body.velocity = new Vector3(0, 0, 3);
        Player.Click(880, 268.8f);
        Player.Frame(3);
        Assert.Equal(1, train.maxBrakeFrictionMult);
        // After three frames the speed must be below 3 yet above zero, so braking is gradual, not
        // an instant stop.
        Assert.InRange(body.velocity.z, 0.01f, 2.9f);
        Player.Frame(200);
        // Within 200 more frames the speed falls under the stop threshold and the velocity becomes
        // exactly zero.
        Assert.Equal(Vector3.zero, body.velocity);
        Assert.Equal("0 km/h", SpeedText());

        // The lower click releases the brake. After one frame the accelerator is held, and 50
        // frames later the friction multiplier is 0 and the train moves again.
        Player.Click(880, 575.9f);
        Player.Frame();
        Player.Click(110, 268.8f);
        Player.Frame(50);
        Assert.Equal(0, train.maxBrakeFrictionMult);
        Assert.NotEqual("0 km/h", SpeedText());
    }

    [Fact]
    public void SlowCarDrivesAndReversesWithinItsEnginePower()
    {
        Player.Clear();
        CarEngine car = Scene.Car<CarEngine>("Car", Vector3.zero);
        // A top speed of 10 bounds the forward speed checked after 20 frames.
        car.topSpeed = 10;
        car.boost = 1;
        Player.Frame(20);
        Assert.InRange(car.rigidbody.velocity.z, 0.1f, 10);
        // Reversing from -3 must leave the car in gear 0 with engine power between 0 and 1.
        car.boost = -1;
        car.rigidbody.velocity = new Vector3(0, 0, -3);
        Player.Frame(5);
        Assert.Equal(0, car.CurrentGear);
        Assert.InRange(car.RelativeEnginePower, 0, 1);
    }

    [Fact]
    public void FinishTriggerMovesTheDirectorOnOncePerFinish()
    {
        Player.Clear();
        MiniSceneDirector director = Scene.Director(3);
        NavTrain train = Scene.Train("Train", Vector3.zero, Loop);
        // The 8-long train box centred at z 18 spans 14 to 22, so it overlaps this trigger at z
        // 20.
        BoxCollider finish = Scene.Add<BoxCollider>("Finish", new Vector3(0, 0, 20));
        finish.isTrigger = true;
        finish.tag = "Finish";
        Player.Frame();
        // The first frame sees the train outside the trigger, and the next one sees it
        // overlapping.
        train.transform.position = new Vector3(0, 0, 18);
        Player.Frame();
        Assert.Equal(1, director.sceneNum);
        // Leaving and re-entering the same trigger does not advance the director again, so
        // sceneNum stays 1.
        train.transform.position = Vector3.zero;
        Player.Frame();
        train.transform.position = new Vector3(0, 0, 18);
        Player.Frame();
        Assert.Equal(1, director.sceneNum);
        // A copy of the finish trigger at z 40 counts as a new finish, and entering it moves the
        // director to 2.
        Object.Instantiate(finish.gameObject, new Vector3(0, 0, 40), Quaternion.identity);
        train.transform.position = new Vector3(0, 0, 38);
        Player.Frame();
        Assert.Equal(2, director.sceneNum);
    }
}
