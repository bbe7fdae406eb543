/*
 * Exercises gameplay components through a simulated player loop, where Player.Clear resets the
 * world, Scene.Add builds objects and Player.Frame advances time. The static helpers feed
 * Input.touches one frame batch at a time so that gestures can be scripted. The tests cover a
 * visitor boarding a train by trigger or by collision, returning to the platform, and a level
 * reload. They also check that tapping walks a character to a ground point, that drags and swipes
 * turn it, and that taps are ignored in the game menu or on ignored layers. The last two tests
 * cover a long press that must not count as a tap and a collector that reaches the win mode.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class VisitorTests
{
    /// <summary>
    /// Records each gesture type it receives, in arrival order, so tests can assert which gestures
    /// fired.
    /// </summary>
    class Listener : GestureListener
    {
        public readonly List<GestureType> heard = new List<GestureType>();

        public void OnGesture(Gesture gesture) { heard.Add(gesture.type); }
    }

    /// <summary>
    /// Holds a single touch for the given number of frames and then empties the touch list, so the
    /// following frame sees no finger.
    /// </summary>
    static void Touch(Vector2 position, TouchPhase phase, int frames = 1)
    {
        Input.touches = new[] { new Touch { position = position, phase = phase } };
        Player.Frame(frames);
        Input.touches = new Touch[0];
    }

    /// <summary>
    /// A tap takes three frames at one position: Began, then Stationary, then Ended.
    /// </summary>
    static void Tap(Vector2 position)
    {
        Touch(position, TouchPhase.Began);
        Touch(position, TouchPhase.Stationary);
        Touch(position, TouchPhase.Ended);
    }

    /// <summary>
    /// The visitor starts at x=10 under the Platform parent, and the tests give it a
    /// CharacterController and a BoxCollider to move and collide with.
    /// </summary>
    static TrainVisitor Visitor()
    {
        TrainVisitor visitor = Scene.Add<TrainVisitor>("Visitor", new Vector3(10, 0, 0), Scene.Place("Platform"));
        visitor.gameObject.AddComponent<CharacterController>();
        visitor.gameObject.AddComponent<BoxCollider>();
        return visitor;
    }

    [Fact]
    public void PassengerBoardsATrainAndRestartThenReloadsTheLevel()
    {
        Player.Clear();
        Scene.Add<UserInterface>("UI");
        TrainVisitor visitor = Visitor();
        Transform platform = visitor.transform.parent;
        BoxCollider wagon = Scene.Add<BoxCollider>("Wagon", Vector3.zero, Scene.Place("Train"));
        wagon.size = new Vector3(3, 3, 10);
        wagon.isTrigger = true;
        wagon.tag = "Train";
        Player.Frame();
        // Moving from x=10 by -9 puts the visitor at x=1, inside the wagon trigger, whose width of
        // 3 spans x from -1.5 to 1.5.
        visitor.GetComponent<CharacterController>().Move(new Vector3(-9, 0, 0));
        Player.Frame();
        Assert.True(visitor.Inside);
        Assert.Same(wagon.transform.parent, visitor.transform.parent);

        // The restart check runs only after the visitor has boarded, and the test expects the
        // reload message for level 4.
        Application.LoadLevel(4);
        RestartIfInTrain restart = Scene.Add<RestartIfInTrain>("Restart");
        restart.visitor = visitor;
        Assert.Contains("Loaded level 4", Scene.Run(1));

        // Back at x=10 the visitor is outside the wagon, so it must leave the train and be
        // re-parented to its original platform.
        visitor.transform.position = new Vector3(10, 0, 0);
        Player.Frame();
        Assert.False(visitor.Inside);
        Assert.Same(platform, visitor.transform.parent);
    }

    [Fact]
    public void PassengerBoardsOnCollisionToo()
    {
        Player.Clear();
        TrainVisitor visitor = Visitor();
        // The wagon is not a trigger here and sits on the visitor's own position, so boarding has
        // to come from contact, not trigger entry.
        Scene.Add<BoxCollider>("Wagon", new Vector3(10, 0, 0), Scene.Place("Train")).tag = "Train";
        Player.Frame(2);
        Assert.True(visitor.Inside);
        Assert.Equal("Train", visitor.transform.parent.name);
    }

    static TapToGo Walker(params int[] ignoredLayers)
    {
        Player.Clear();
        Scene.Add<UserInterface>("UI");
        Scene.Add<GestureRecognizer>("Gestures");
        TapToGo walker = Scene.Add<TapToGo>("Walker");
        walker.gameObject.AddComponent<CharacterController>();
        // The camera sits 20 units up and is pitched 90 degrees, so it looks straight down at the
        // ground.
        walker.camera = Scene.Add<Camera>("Camera", new Vector3(0, 20, 0));
        walker.camera.transform.rotation = Quaternion.Euler(90, 0, 0);
        walker.speed = 5;
        walker.near = 0.5f;
        walker.ignoreRaycast = ignoredLayers;
        Player.Frame();
        return walker;
    }

    [Fact]
    public void TapWalksToTheGroundPointAndDragAndSwipeTurn()
    {
        TapToGo walker = Walker(2);
        Vector2 tap = new Vector2(700, 500);
        RaycastHit ground;
        // Layer mask 1 limits the reference ray to layer 0, giving the ground point the tap should
        // reach.
        Physics.Raycast(walker.camera.ScreenPointToRay(tap), out ground, 100, 1);
        Tap(tap);
        Player.Frame(300);
        Vector3 offset = ground.point - walker.transform.position;
        // The walker should halt short of the point, within its near distance of 0.5, and then
        // stay still.
        Assert.InRange(offset.magnitude, 0.3f, 0.5f);
        Vector3 stopped = walker.transform.position;
        Player.Frame(10);
        Assert.Equal(stopped, walker.transform.position);

        // Two slow 10-pixel moves are a drag, and the test expects the walker's yaw to end at 350
        // degrees.
        walker.transform.rotation = Quaternion.identity;
        Touch(new Vector2(100, 100), TouchPhase.Began);
        Touch(new Vector2(110, 100), TouchPhase.Moved);
        Touch(new Vector2(120, 100), TouchPhase.Moved);
        Touch(new Vector2(120, 100), TouchPhase.Ended);
        Assert.Equal(350, walker.transform.eulerAngles.y, 2);

        // Two fast 50-pixel moves are a swipe, and the walker keeps turning after release: 30
        // frames later it has turned at least 100 degrees more, and then it settles.
        Touch(new Vector2(100, 100), TouchPhase.Began);
        Touch(new Vector2(150, 100), TouchPhase.Moved);
        Touch(new Vector2(200, 100), TouchPhase.Ended);
        float spun = walker.transform.eulerAngles.y;
        Player.Frame(30);
        Assert.InRange(walker.transform.eulerAngles.y, 200, spun - 100);
        spun = walker.transform.eulerAngles.y;
        Player.Frame(10);
        Assert.Equal(spun, walker.transform.eulerAngles.y);
    }

    [Fact]
    public void TapIsIgnoredInTheGameMenuAndOnIgnoredLayers()
    {
        // Ignoring layer 0, the layer the reference ray hit, leaves the tap without ground, so the
        // walker stays at the origin.
        TapToGo walker = Walker(0);
        Tap(new Vector2(700, 500));
        Player.Frame(50);
        Assert.Equal(Vector3.zero, walker.transform.position);

        walker = Walker();
        UserInterface.Instance.Mode = InterfaceMode.GameMenu;
        Tap(new Vector2(700, 500));
        Touch(new Vector2(100, 100), TouchPhase.Began);
        Touch(new Vector2(150, 100), TouchPhase.Moved);
        Touch(new Vector2(200, 100), TouchPhase.Ended);
        Player.Frame(50);
        Assert.Equal(Vector3.zero, walker.transform.position);
        Assert.Equal(Quaternion.identity, walker.transform.rotation);
    }

    [Fact]
    public void TouchHeldPastTheTapDelayIsNoTap()
    {
        Player.Clear();
        GestureRecognizer recognizer = Scene.Add<GestureRecognizer>("Gestures");
        Listener listener = new Listener();
        Player.Frame();
        recognizer.AddListener(listener);

        Touch(new Vector2(100, 100), TouchPhase.Began);
        // The touch is held stationary for 101 frames before release, past the tap delay.
        Touch(new Vector2(100, 100), TouchPhase.Stationary, 101);
        Touch(new Vector2(100, 100), TouchPhase.Ended);
        Assert.DoesNotContain(GestureType.TAP, listener.heard);
    }

    [Fact]
    public void CollectorCountsTaggedBoxesAndWinsWhenAllAreCollected()
    {
        Player.Clear();
        Scene.Add<UserInterface>("UI");
        // Three gems are placed at z = 5, 10 and 15, along the collector's path.
        for (int i = 1; i <= 3; i++) Scene.Add<BoxCollider>("Gem", new Vector3(0, 0, 5 * i)).tag = "Gem";
        Collectioner collector = Scene.Add<Collectioner>("Collector");
        collector.gameObject.AddComponent<BoxCollider>();
        collector.gameObject.AddComponent<Rigidbody>().velocity = new Vector3(0, 0, 5);
        collector.Explosion = new GameObject("Boom") { tag = "Boom" };
        collector.ObjectTag = "Gem";
        collector.ShowInfo = true;
        Player.Frame(2);
        Assert.Equal(3, collector.TotalCount);
        Assert.True(Scene.Drew("Label [0 0 512 96] 0/3"));

        Player.Frame(120);
        Assert.Equal(2, collector.CurrentCount);
        Assert.Equal(InterfaceMode.None, UserInterface.Instance.Mode);
        Player.Frame(60);
        Assert.Equal(InterfaceMode.Win, UserInterface.Instance.Mode);
        Assert.Empty(GameObject.FindGameObjectsWithTag("Gem"));
        // The three explosions plus the tagged template object make four Boom objects.
        Assert.Equal(4, GameObject.FindGameObjectsWithTag("Boom").Length);
        Assert.True(Scene.Drew("Label [0 0 512 96] 3/3"));
        Assert.True(Scene.Drew("Label [0 0 1024 768] Win"));
    }
}
