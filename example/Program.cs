/*
 * Builds a small scene of GameObjects, each holding one component, and sends Awake and then Start
 * to every object through SendMessage in the order they were added. It then prints where enemies
 * were placed during Start and turns each line of standard input into one step. Step parses the
 * line into held buttons, axis values and moves called at once on the player. It then sets the
 * input frame, sends FixedUpdate and then Update, and returns a one-line report. The scene list,
 * the charge node and the spawn offsets are static, so the tests can rebuild and read the same
 * scene.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

// Does the engine's part: builds a small scene, sends Awake and Start, then runs one physics step
// and one frame for each line of standard input, with the buttons, axis values and moves it names.
public class Program {
    public static List<GameObject> scene;
    public static ChargeNode chargeNode;
    /// <summary>
    /// Local offsets of each set piece's three spawn points; the tests subtract a piece's position
    /// from an enemy's position and look the result up here.
    /// </summary>
    public static Vector3[] spawnOffsets = { new Vector3(40, 0, 0), new Vector3(120, 30, 0), new Vector3(200, 60, 0) };

    public static void Main() {
        BuildScene();
        foreach (GameObject enemy in MyLittleEnemyManager.Get().enemies) {
            Console.WriteLine("enemy at " + enemy.transform.position);
        }
        string line;
        // Reads until end of input; every line, even an empty one, advances exactly one physics
        // step and one frame.
        while ((line = Console.ReadLine()) != null) {
            Console.WriteLine(Step(line));
        }
    }

    public static void BuildScene() {
        scene = new List<GameObject>();
        // Starts from an empty frame with no buttons and no axes, since BuildScene may run more
        // than once in one process, as the tests do.
        Input.SetFrame(new string[0], new Dictionary<string, float>());
        Add<GenericInfo>();
        Add<MyLittleLevelManager>();
        Add<MyLittleHighScore>();
        Add<MyLittleEnemyManager>();
        // The AudioSource must be on the object before Send("Awake"), because the sound manager
        // looks it up in its Awake.
        Add<MyLittleSoundManager>().gameObject.AddComponent<AudioSource>();
        Add<MyLittleCamera>().transform.position = new Vector3(75, 0, 0);
        chargeNode = Add<ChargeNode>();
        chargeNode.transform.position = new Vector3(50, 40, 0);
        // Two set pieces, each with three child spawn points; the children are never put in the
        // scene list, so they get no messages.
        for (int i = 0; i < 2; i++) {
            SetPiece piece = Add<SetPiece>();
            foreach (Vector3 offset in spawnOffsets) {
                GameObject spawn = new GameObject();
                spawn.transform.parent = piece.transform;
                spawn.transform.localPosition = offset;
                piece.AddSpawn(spawn.transform);
            }
        }
        GameObject player = Add<PlayerController>().gameObject;
        player.AddComponent<CharacterController>();
        player.AddComponent<Animator>();
        Send("Awake");
        Send("Start");
    }

    // A line such as "Up Horisontal=-1 Dash": buttons held, axis values, and moves called first.
    public static string Step(string line) {
        PlayerController player = PlayerController.Get();
        List<string> buttons = new List<string>();
        Dictionary<string, float> axes = new Dictionary<string, float>();
        // RemoveEmptyEntries makes repeated spaces and an empty line yield no words, so an empty
        // line steps with nothing held and no move.
        foreach (string word in line.Split(' ', StringSplitOptions.RemoveEmptyEntries)) {
            switch (word) {
                case "Up": case "Down": buttons.Add(word); break;
                case "Charge": player.Charge(chargeNode); break;
                case "AirJump": player.AirJump(); break;
                case "Dash": player.Dash(); break;
                case "Dive": player.Dive(); break;
                case "SlowDown": player.SlowDown(); break;
                default:
                    // Any other word is read as name=value, so "Horisontal=-1" sets that axis to
                    // -1 and a repeated name keeps the last value. A word without '=' throws
                    // IndexOutOfRangeException, and a value that is not a number throws
                    // FormatException. The invariant culture makes the decimal point a dot
                    // whatever the locale.
                    string[] axis = word.Split('=');
                    axes[axis[0]] = float.Parse(axis[1], CultureInfo.InvariantCulture);
                    break;
            }
        }
        Input.SetFrame(buttons, axes);
        AudioSource crashSound = MyLittleSoundManager.Get().GetComponent<AudioSource>();
        // Stopped before each step, so the report's crash flag shows only a Play made during this
        // step.
        crashSound.Stop();
        Send("FixedUpdate");
        Send("Update");
        return "player " + player.transform.position + " state " + player.GetComponent<Animator>().state
            + " move " + player.LastMove + " attacking " + player.Attacking + " crash " + crashSound.isPlaying
            + " camera " + MyLittleCamera.Get().transform.position.x.ToString("0.##");
    }

    /// <summary>
    /// Only objects made here join the scene list, so only they receive Send's messages.
    /// </summary>
    private static T Add<T>() where T : Component, new() {
        GameObject gameObject = new GameObject();
        scene.Add(gameObject);
        return gameObject.AddComponent<T>();
    }

    private static void Send(string methodName) {
        foreach (GameObject gameObject in scene) {
            gameObject.SendMessage(methodName);
        }
    }
}
