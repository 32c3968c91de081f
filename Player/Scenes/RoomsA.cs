// Room scenes: Brick Builder, Creative Lab, Critter Creator, Fish Designer, Garden, Robo Lab,
// Library, and the empty room used for the two rooms whose scripts are not in the code base. Each
// holds the camera, sounds and touch indicator, a minifig (its animation events come from the host)
// and the manager with its bricks. A room that shows one variant per play has one construction per
// variant (AnimatedConstruction + skeleton + its own BrickSuperGroup), all with the same build steps.
using System.Collections.Generic;
using UnityEngine;

public static class RoomsA
{
    const int Variants = 3;

    static SFXController Common()
    {
        RoomKit.Camera();
        RoomKit.TouchIndicator();
        return RoomKit.Sfx();
    }

    static GameObject Animated(string name, Transform parent, Vector3 position)
    {
        GameObject go = Build.Object(name, parent, position);
        go.AddComponent<Animator>();
        return go;
    }

    /// <summary>A variant: an AnimatedConstruction with its skeleton and its bricks, whose built bricks may join the skeleton.</summary>
    static GameObject Construction(string name, bool attachToSkeleton, params int[] steps)
    {
        GameObject go = Build.Object(name);
        GameObject skeleton = Animated("Skeleton", go.transform, Vector3.zero);
        go.AddComponent<AnimatedConstruction>().m_Skeleton = skeleton;
        BrickSuperGroup bricks = RoomKit.Bricks("Bricks", go.transform, BrickManager.BuildMode.Normal, steps);
        if (attachToSkeleton)
            foreach (Brick brick in bricks.GetComponentsInChildren<Brick>(true))
                brick.m_AnimationParent = skeleton.transform;
        return go;
    }

    public static void BrickBuilder()
    {
        SFXController sfx = Common();
        Build.Solid("MD_floor", null, new Vector3(0f, -1f, 0f), Color.gray);
        ConstructionWorker worker = RoomKit.Minifig<ConstructionWorker>("ConstructionWorker", new Vector3(-5f, 0f, 0f));
        worker.m_FavoriteBrick = Build.Solid("FavoriteBrick", worker.transform, new Vector3(0.5f, 1f, 0f), Color.yellow);
        worker.m_FavoriteBrick.GetComponent<Collider>().enabled = false;
        worker.m_HeadHitBrick = Build.Solid("HeadHitBrick", worker.transform, new Vector3(0f, 3f, 0f), Color.blue);
        worker.m_HeadHitBrick.AddComponent<Rigidbody>().isKinematic = true;
        BoxCollider body = worker.gameObject.AddComponent<BoxCollider>();
        body.isTrigger = true;
        body.enabled = false;
        worker.m_Colliders = new Collider[] { body };
        worker.m_CollisionSoundFrequency = 3;

        BrickBuilder manager = RoomKit.Manager<BrickBuilder>(worker.gameObject);
        manager.m_BrickSpawnPoint = Build.Object("BrickSpawnPoint", null, new Vector3(0f, 12f, 0f)).transform;
        manager.m_SFXController = sfx;
        // Every step is a group: the first drops by itself, each tap drops the next.
        BrickSuperGroup bricks = RoomKit.Bricks("Bricks", null, BrickManager.BuildMode.Normal, 4, 4, 4);
        foreach (Brick brick in bricks.GetComponentsInChildren<Brick>(true))
            brick.gameObject.AddComponent<BrickPhysicsSFX>();
    }

    public static void CreativeLab()
    {
        Common();
        GameObject professor = RoomKit.Minifig<Minifig>("Professor", new Vector3(-5f, 0f, 0f)).gameObject;
        CreativeLab manager = RoomKit.Manager<CreativeLab>(professor);
        manager.m_AnimSkeleton = Animated("Skeleton", null, Vector3.zero);
        manager.m_ProfessorHand = Animated("ProfessorHand", professor.transform, new Vector3(0.5f, 1f, 0f));
        manager.m_RollingBrick = Build.Solid("RollingBrick", null, new Vector3(6f, 0f, 0f), Color.yellow);
        manager.m_RollingBrick.AddComponent<Rigidbody>().isKinematic = true;
        manager.m_RollingBrick.AddComponent<RollingBrick>();
        BrickSuperGroup bricks = RoomKit.Bricks("Bricks", null, BrickManager.BuildMode.Normal, 1, 3, 1);
        foreach (Brick brick in bricks.GetComponentsInChildren<Brick>(true))
            brick.m_AnimationParent = manager.m_AnimSkeleton.transform;
    }

    public static void CritterCreator()
    {
        Common();
        GameObject minifig = RoomKit.Minifig<Minifig>("CritterKeeper", new Vector3(-5f, 0f, 0f)).gameObject;
        CritterCreator manager = RoomKit.Manager<CritterCreator>(minifig);
        manager.m_Critters = new List<GameObject>();
        for (int i = 0; i < Variants; i++)
            manager.m_Critters.Add(Construction("Critter " + i, true, 2, 1, 3));
    }

    public static void FishDesigner()
    {
        Common();
        GameObject hatch = Animated("FloorHatch", null, new Vector3(0f, -1f, 0f));
        GameObject diver = RoomKit.Minifig<ScubaDiver>("ScubaDiver", new Vector3(-5f, 0f, 0f)).gameObject;
        FishDesigner manager = RoomKit.Manager<FishDesigner>(diver);
        manager.m_FloorHatch = hatch;
        manager.m_SplashParticle = Build.Object("SplashParticle");
        manager.m_SplashParticle.AddComponent<ParticleSystem>();
        manager.m_Fish = new List<GameObject>();
        for (int i = 0; i < Variants; i++)
        {
            GameObject fish = Construction("Fish " + i, true, 2, 1, 3);
            // The skeleton is shown only for the chosen fish; the splash rises at its second part.
            GameObject skeleton = fish.GetComponent<AnimatedConstruction>().m_Skeleton;
            Build.Object("Head", skeleton.transform, new Vector3(-1f, 1f, 0f));
            Build.Object("Body", skeleton.transform, new Vector3(0f, 1f, 0f));
            skeleton.SetActive(false);
            manager.m_Fish.Add(fish);
        }
    }

    public static void Garden()
    {
        Common();
        GameObject artist = RoomKit.Minifig<FlowerArtist>("FlowerArtist", new Vector3(-5f, 0f, 0f)).gameObject;
        Garden manager = RoomKit.Manager<Garden>(artist);
        manager.m_Flowers = new List<GameObject>();
        for (int i = 0; i < Variants; i++)
        {
            // The sneeze knocks loose the last m_SneezeAmount steps, single bricks with a body.
            GameObject flower = Build.Object("Flower " + i);
            BrickSuperGroup bricks = RoomKit.Bricks("Bricks", flower.transform, BrickManager.BuildMode.Normal, 3, 1, 1);
            bricks.gameObject.AddComponent<Flower>().m_SneezeAmount = 2;
            manager.m_Flowers.Add(flower);
        }
    }

    public static void RoboLab()
    {
        Common();
        GameObject minifig = RoomKit.Minifig<Minifig>("RoboEngineer", new Vector3(-5f, 0f, 0f)).gameObject;
        RoboLab manager = RoomKit.Manager<RoboLab>(minifig);
        manager.m_Robots = new List<GameObject>();
        for (int i = 0; i < Variants; i++)
        {
            GameObject robot = Construction("Robot " + i, true, 2, 1, 3);
            robot.GetComponent<AnimatedConstruction>().m_Skeleton.AddComponent<RoboLabRobot>();
            manager.m_Robots.Add(robot);
        }
    }

    public static void Library()
    {
        Common();
        GameObject librarian = RoomKit.Minifig<Librarian>("Librarian", new Vector3(-5f, 0f, 0f)).gameObject;
        Library manager = RoomKit.Manager<Library>(librarian);
        manager.m_Book = Animated("Book", null, new Vector3(3f, 0f, 0f));
        manager.m_Libraries = new List<GameObject>();
        // Every step is a group; the outro starts once all of them are built.
        int[] steps = { 3, 2, 3 };
        manager.m_AutoBuildGroups = steps.Length;
        for (int i = 0; i < Variants; i++)
        {
            GameObject library = Construction("Library " + i, true, steps);
            Bookshelf shelf = library.AddComponent<Bookshelf>();
            shelf.m_PhysicsableBricks = new List<Rigidbody>();
            for (int b = 0; b < 3; b++)
            {
                GameObject wall = Build.Solid("ShelfBrick " + b, library.transform, new Vector3(b - 5f, 0f, 2f), Color.white);
                Rigidbody body = wall.AddComponent<Rigidbody>();
                body.isKinematic = true;
                shelf.m_PhysicsableBricks.Add(body);
            }
            manager.m_Libraries.Add(library);
        }
    }

    /// <summary>
    /// A room whose scripts are not in the code base: only what takes the visitor home, the
    /// manager RoomBackButton.OnPress stops, the sounds, the camera and the room's own back button.
    /// </summary>
    public static void EmptyRoom()
    {
        RoomKit.Camera();
        RoomKit.Sfx();
        Build.Object("BrickManager").AddComponent<BrickManager>();
        GameObject canvas = Build.Canvas("RoomCanvas");
        EmptyRoomBack back = canvas.AddComponent<EmptyRoomBack>();
        Build.Button("BackButton", canvas.transform, back, "OnPress", null, -860f, 470f);
    }
}

/// <summary>Stand-in for the rolling brick's missing script: Activate sets it rolling.</summary>
public class RollingBrick : MonoBehaviour
{
    void Activate()
    {
        GetComponent<Rigidbody>().isKinematic = false;
        GetComponent<Rigidbody>().AddForce(new Vector3(-5f, 0f, 0f), ForceMode.VelocityChange);
    }
}

/// <summary>
/// The empty room's back button reaches the transitions scene's RoomBackButton when clicked. No
/// room showed that button, and OnPress animates it, so it is shown first (OnPress hides it).
/// </summary>
public class EmptyRoomBack : MonoBehaviour
{
    public void OnPress()
    {
        if (RoomBackButton.Instance == null)
        {
            Debug.LogError("No RoomBackButton: SC_TransitionsScene is not loaded.");
            return;
        }
        RoomBackButton.Instance.Show();
        RoomBackButton.Instance.OnPress();
    }
}
