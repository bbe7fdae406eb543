// The host's part, which the Unity player and its scene files do in the game: builds the metro level
// (or, with the argument "lobby", the lobby) on the engine stand-in and runs it. Standard input
// drives it a line at a time: "click X Y" (GUI coordinates), "type TEXT" ("\b" erases a character),
// "wait SECONDS", which runs frames in real time and then prints what was drawn.
using System;
using System.Globalization;
using System.Threading;
using UnityEngine;

static class Program
{
    /// <summary>
    /// Only BuildLevel sets this. In the lobby it stays null, so Wait prints the drawn lines with
    /// no mini-scene number.
    /// </summary>
    static MiniSceneDirector director;

    static void Main(string[] args)
    {
        // Only an exact first argument "lobby" picks the lobby; no argument, or any other one,
        // builds the level.
        if (args.Length > 0 && args[0] == "lobby") BuildLobby();
        else BuildLevel();
        string line;
        // Runs until standard input ends. A line whose first word is not click, type or wait does
        // nothing.
        while ((line = Console.ReadLine()) != null)
        {
            string[] words = line.Trim().Split(' ');
            if (words[0] == "click") Player.Click(Number(words[1]), Number(words[2]));
            else if (words[0] == "type") Player.Type(line.Trim().Substring(4).Trim().Replace("\\b", "\b"));
            else if (words[0] == "wait") Wait(Number(words[1]));
        }
    }

    static float Number(string text)
    {
        // Invariant culture, so "0.5" means one half whatever the machine's locale.
        return float.Parse(text, CultureInfo.InvariantCulture);
    }

    static void Wait(float seconds)
    {
        for (float time = 0; time < seconds; time += Time.deltaTime)
        {
            Player.Frame();
            Thread.Sleep(20);
        }
        // Only what is in Player.Drawn after the last frame is printed, not each frame's lines.
        Console.WriteLine(string.Join(Environment.NewLine, Player.Drawn));
        if (director != null) Console.WriteLine("Mini-scene " + director.sceneNum);
    }

    /// <summary>
    /// Creates a named object under parent, or at the root when parent is null, at the given
    /// position.
    /// </summary>
    static GameObject Place(string name, Vector3 position, Transform parent = null)
    {
        GameObject gameObject = new GameObject(name);
        gameObject.transform.parent = parent;
        gameObject.transform.position = position;
        return gameObject;
    }

    /// <summary>
    /// A train on four wheels that touch the ground, with its nav points along z.
    /// </summary>
    static NavTrain Train(string name, Vector3 position, Transform parent, int navPoints)
    {
        GameObject train = Place(name, position, parent);
        // The 3 by 3 by 8 collider is 3 wide, 3 high and 8 long along z, the direction the nav
        // points lie in.
        train.AddComponent<Rigidbody>().mass = 1000;
        train.AddComponent<AudioSource>();
        train.AddComponent<BoxCollider>().size = new Vector3(3, 3, 8);
        NavTrain nav = train.AddComponent<NavTrain>();
        Transform[] wheels = new Transform[4];
        for (int i = 0; i < 4; i++)
        {
            // Even i goes to x −1 and odd i to +1; i below 2 goes to z +3 and the rest to z −3. So
            // wheels 0 and 1 are the front pair and 2 and 3 the rear, as assigned below. At height
            // 0.35 with a renderer 0.7 high, each wheel's bounds reach down to the train's own
            // height, which is 0 for both trains here.
            wheels[i] = Place("Wheel" + i, position + new Vector3(i % 2 == 0 ? -1 : 1, 0.35f, i < 2 ? 3 : -3), train.transform).transform;
            wheels[i].gameObject.AddComponent<Renderer>().size = new Vector3(0.3f, 0.7f, 0.7f);
        }
        nav.frontWheels = new[] { wheels[0], wheels[1] };
        nav.rearWheels = new[] { wheels[2], wheels[3] };
        // The route object is a sibling of the train under the same parent, not its child, and
        // sits at the origin.
        nav.navPointsParent = Place(name + " route", Vector3.zero, parent).transform;
        // Points 1 to navPoints lie straight ahead every 30 units. For the driven train at the
        // origin with 4 points, they are at z 30, 60, 90 and 120.
        for (int i = 1; i <= navPoints; i++) Place("Point" + i, position + new Vector3(0, 0, 30 * i), nav.navPointsParent);
        return nav;
    }

    static AnimationClip Clip(string name)
    {
        return new AnimationClip { name = name };
    }

    static void BuildLevel()
    {
        Place("UI", Vector3.zero).AddComponent<UserInterface>();
        Place("Fade", Vector3.zero).AddComponent<FadeIn>();
        director = Place("Director", Vector3.zero).AddComponent<MiniSceneDirector>();
        director.scenes = new GameObject[4];
        for (int i = 0; i < director.scenes.Length; i++)
        {
            director.scenes[i] = Place("Mini-scene " + i, Vector3.zero);
            // Only mini-scene 0 starts active.
            director.scenes[i].SetActive(i == 0);
        }
        director.looped = false;

        // 0: the train arrives at the platform; its door button lets the passengers in.
        GameObject arriving = Place("Train", new Vector3(-20, 0, -10), director.scenes[0].transform);
        arriving.AddComponent<Animation>();
        AnimateTrain animate = arriving.AddComponent<AnimateTrain>();
        animate.Target = Place("Platform", new Vector3(-20, 0, 0), director.scenes[0].transform).transform;
        animate.openDoors = Clip("openDoors");
        animate.closeDoors = Clip("closeDoors");
        animate.openDoorTexture = new Texture2D(1, 1) { name = "openDoor" };
        animate.closeDoorTexture = new Texture2D(1, 1) { name = "closeDoor" };
        animate.peopleAnimations = new Animation[2];
        for (int i = 0; i < 2; i++)
        {
            // The passengers stand at x −17, 3 units off the platform at x −20, at z 0 and z 1.
            animate.peopleAnimations[i] = Place("Passenger" + i, new Vector3(-17, 0, i), director.scenes[0].transform).AddComponent<Animation>();
        }

        // 1: the player drives the train to the finish.
        NavTrain driven = Train("Driven train", Vector3.zero, director.scenes[1].transform, 4);
        CameraNT cameraNT = Place("Train camera", new Vector3(0, 3, -10), director.scenes[1].transform).AddComponent<CameraNT>();
        cameraNT.NT = driven;
        // The finish trigger is 10 by 10 by 2 and centred at z 60, which is the driven train's
        // second nav point.
        BoxCollider finish = Place("Finish", new Vector3(0, 0, 60), director.scenes[1].transform).AddComponent<BoxCollider>();
        finish.size = new Vector3(10, 10, 2);
        finish.isTrigger = true;
        finish.tag = "Finish";

        // 2: the automatic train stops, opens its right doors and closes them; 3: it drives off.
        NavTrain automatic = Train("Automatic train", new Vector3(20, 0, -20), null, 8);
        AutoTrain autoTrain = automatic.gameObject.AddComponent<AutoTrain>();
        autoTrain.trainNT = automatic;
        autoTrain.anim = automatic.gameObject.AddComponent<Animation>();
        // The lights are a child of the train, 2 units above its position.
        autoTrain.lights = Place("Lights", new Vector3(20, 2, -20), automatic.transform);
        autoTrain.openLeftDoors = Clip("openLeftDoors");
        autoTrain.closeLeftDoors = Clip("closeLeftDoors");
        autoTrain.openRightDoors = Clip("openRightDoors");
        autoTrain.closeRightDoors = Clip("closeRightDoors");
        AnimateAutoTrain stop = Place("Stop", Vector3.zero, director.scenes[2].transform).AddComponent<AnimateAutoTrain>();
        stop.train = autoTrain;
        stop.target = Place("Station", new Vector3(20, 0, 0), director.scenes[2].transform).transform;
        // The platform edge is also a root object, 2 units short of the station in x.
        stop.dynamicBounds = Place("Platform edge", new Vector3(18, 0, 0), null);
        stop.doors = Door.RIGHT_DOORS;
        GameObject departure = Place("Departure", Vector3.zero, director.scenes[3].transform);
        departure.AddComponent<NavigateAutoTrain>().train = autoTrain;
        departure.AddComponent<TimeoutMiniScene>().timeout = 10;
    }

    static void BuildLobby()
    {
        GameObject lobby = Place("Lobby", Vector3.zero);
        lobby.AddComponent<NetworkView>();
        NetworkLoader loader = lobby.AddComponent<NetworkLoader>();
        // The texts are 24 and 16 in size. The five button textures are named so the printed drawn
        // lines tell them apart.
        loader.nextSceneID = 1;
        loader.textStyle.fontSize = 24;
        loader.smallTextStyle.fontSize = 16;
        loader.leftButtonPart = new Texture2D(1, 1) { name = "buttonLeft" };
        loader.middleButtonPart = new Texture2D(1, 1) { name = "buttonMiddle" };
        loader.rightButtonPart = new Texture2D(1, 1) { name = "buttonRight" };
        loader.rightCreateButtonPart = new Texture2D(1, 1) { name = "buttonCreate" };
        loader.rightJoinButtonPart = new Texture2D(1, 1) { name = "buttonJoin" };
    }
}
