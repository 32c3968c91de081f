// Parts every room scene holds: the "Camera", the "SFXController" with its clips, the "Touch
// Indicator", the magic dust prefab, the minifig with its Animator, the manager and the
// BrickSuperGroup whose children are the build steps (bricks, or groups of bricks).
using UnityEngine;

public static class RoomKit
{
    public static Camera Camera()
    {
        GameObject go = Build.Object("Camera", null, new Vector3(0f, 10f, -20f));
        go.tag = "MainCamera";
        Camera cam = go.AddComponent<Camera>();
        cam.orthographic = true;
        cam.orthographicSize = 10f;
        return cam;
    }

    /// <summary>The "SFXController" with placeholder clips in every slot the enums index.</summary>
    public static SFXController Sfx(string name = "SFXController")
    {
        GameObject go = Build.Object(name);
        go.AddComponent<AudioSource>();
        SFXController sfx = go.AddComponent<SFXController>();
        sfx.m_JoinClips = Clips("Join", 3);
        sfx.m_PullApartClips = Clips("PullApart", 3);
        sfx.m_DropClips = Clips("Drop", 3);
        sfx.m_SpecialClips = Clips("Special", 4);
        sfx.m_SparkleClip = Clips("Sparkle", 1)[0];
        sfx.m_GUIClips = Clips("GUI", 11);
        return sfx;
    }

    public static AudioClip[] Clips(string name, int count)
    {
        AudioClip[] clips = new AudioClip[count];
        for (int i = 0; i < count; i++)
            clips[i] = new AudioClip { name = name + i };
        return clips;
    }

    public static GameObject TouchIndicator()
    {
        return Build.Object("Touch Indicator");
    }

    public static GameObject MagicDust()
    {
        GameObject go = Build.Object("MagicDust");
        go.AddComponent<ParticleSystem>();
        return Build.Prefab(go);
    }

    /// <summary>The minifig, with its Animator and the Minifig class (or subclass) the room uses.</summary>
    public static T Minifig<T>(string name, Vector3 position) where T : Component
    {
        GameObject go = Build.Object(name, null, position);
        go.AddComponent<Animator>();
        return go.AddComponent<T>();
    }

    /// <summary>The room's manager with the objects every manager reads, and two blank post-room backgrounds.</summary>
    public static T Manager<T>(GameObject minifig) where T : BrickManager
    {
        T manager = Build.Object(typeof(T).Name).AddComponent<T>();
        manager.m_Minifig = minifig;
        manager.m_MagicDustParticle = MagicDust();
        manager.postRoomPicture = Build.BlankSprite();
        manager.postRoomBackgrounds = new[] { Build.BlankSprite(), Build.BlankSprite() };
        return manager;
    }

    /// <summary>
    /// The BrickSuperGroup with the given build steps: a step of one brick is a Brick child, a
    /// step of more is a BrickGroup of bricks. Each brick rests at its blueprint pose and starts
    /// scattered away from it.
    /// </summary>
    public static BrickSuperGroup Bricks(string name, Transform parent, BrickManager.BuildMode mode, params int[] steps)
    {
        GameObject go = Build.Object(name, parent);
        BrickSuperGroup group = go.AddComponent<BrickSuperGroup>();
        group.m_BuildMode = mode;
        for (int s = 0; s < steps.Length; s++)
        {
            if (steps[s] == 1)
            {
                Brick(go.transform, "Brick " + s, new Vector3(s, 0f, 0f));
                continue;
            }
            GameObject g = Build.Object("Group " + s, go.transform);
            g.AddComponent<BrickGroup>();
            for (int b = 0; b < steps[s]; b++)
                Brick(g.transform, "Brick " + s + "." + b, new Vector3(b, s, 0f));
        }
        return group;
    }

    public static Brick Brick(Transform parent, string name, Vector3 blueprint)
    {
        GameObject go = Build.Solid(name, parent, blueprint + new Vector3(0f, 8f, -6f), Color.red);
        go.transform.localScale = new Vector3(-1f, 1f, -1f);
        go.AddComponent<Rigidbody>().isKinematic = true;
        Brick brick = go.AddComponent<Brick>();
        brick.m_BlueprintPosition = blueprint;
        brick.m_BlueprintRotation = Quaternion.identity;
        return brick;
    }
}
