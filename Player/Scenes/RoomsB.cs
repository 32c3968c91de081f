// The builders of five rooms: City Architect, Character Creator, History, Masterpiece Gallery and
// Story Lab. Each makes the objects, names and references its manager, minifig and helpers use,
// with blank placeholder art; the animation events the rooms wait for come from the host.
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Builds each room's scene in code, with no scene file. Every public method starts with Common,
/// makes the room's minifig, and puts the room manager on that minifig's object through
/// RoomKit.Manager. It then fills the manager's public fields with the objects it will drive. The
/// private helpers build repeated pieces and hand them back, either as return values or through out
/// parameters bound straight to manager fields. The rooms share no state, and each method creates
/// only its own room's objects.
/// </summary>
public static class RoomsB
{
    /// <summary>Four houses, each a BrickGroup whose child 0 is the base already in place; a click on a house's brick moves its next brick.</summary>
    public static void CityArchitect()
    {
        // Only this room keeps the camera Common returns, because its manager needs it in m_Cam;
        // the other rooms ignore it.
        Camera cam = Common();
        Build.Object("DirectionalLight").AddComponent<Light>();
        Architect architect = RoomKit.Minifig<Architect>("Architect", new Vector3(0f, 0f, -4f));
        CityArchitect room = RoomKit.Manager<CityArchitect>(architect.gameObject);
        room.m_Cam = cam;
        room.m_TargetPosition = Build.Object("City View", null, new Vector3(0f, 25f, -30f)).transform;
        room.m_BaseMaterial = Build.Material(Color.gray);
        room.m_MaterialFadeSpeed = 1f;
        room.m_SpriteAnim = Build.Object("City Sprite Animation").Inactive();
        // The flash is sized to the screen's pixel size at build time, so a later resize leaves it
        // at the old size.
        Image flash = Build.Image("Magic Flash", Build.Canvas("Canvas").transform, 0f, 0f, Screen.width, Screen.height);
        // Alpha 0 makes the full-screen white image invisible until its alpha is raised.
        flash.color = new Color(1f, 1f, 1f, 0f);
        room.m_MagicFlash = flash.gameObject;

        // No step counts are passed here, so the four houses parented below are the only content
        // this method gives the city.
        Transform city = RoomKit.Bricks("City", null, BrickManager.BuildMode.Normal).transform;
        // The out arguments write the minifig and bubble straight into the manager's fields in the
        // same call that returns the house group. The x values -9, -3, 3 and 9 space the houses 6
        // units apart.
        room.m_RedHouse = House(city, "Red", Color.red, -9f, out room.m_RedMinifig, out room.m_RedMinifigBubble);
        room.m_BlueHouse = House(city, "Blue", Color.blue, -3f, out room.m_BlueMinifig, out room.m_BlueMinifigBubble);
        room.m_YellowHouse = House(city, "Yellow", Color.yellow, 3f, out room.m_YellowMinifig, out room.m_YellowMinifigBubble);
        room.m_GreenHouse = House(city, "Green", Color.green, 9f, out room.m_GreenMinifig, out room.m_GreenMinifigBubble);

        GameObject sign = Build.Solid("YellowSign", null, new Vector3(3f, 0f, -3f), Color.yellow);
        // GetChild(0) is the yellow base only because House creates the base first; changing that
        // creation order would point the sign at a loose brick.
        sign.AddComponent<CityArchitectSpecialBrick>().m_YellowBrick = room.m_YellowHouse.transform.GetChild(0).gameObject;
    }

    /// <summary>
    /// Makes three bricks at heights 0, 1 and 2, named for "Red" as RedBase, RedBrick1 and
    /// RedBrick2. Also makes a minifig at the house's x and z -2, outside the city hierarchy, with
    /// its speech bubble as a child.
    /// </summary>
    static BrickGroup House(Transform city, string color, Color tint, float x, out GameObject minifig, out GameObject bubble)
    {
        GameObject house = Build.Object(color + " House", city, new Vector3(x, 0f, 0f));
        BrickGroup group = house.AddComponent<BrickGroup>();
        for (int i = 0; i < 3; i++)
        {
            Brick brick = RoomKit.Brick(house.transform, color + (i == 0 ? "Base" : "Brick" + i), new Vector3(0f, i, 0f));
            // Only the base is moved onto its m_BlueprintPosition, so it starts built while bricks
            // 1 and 2 stay where RoomKit.Brick put them.
            if (i == 0)
                brick.transform.localPosition = brick.m_BlueprintPosition;
            brick.GetComponent<Renderer>().sharedMaterial = Build.Material(tint);
            // The base gets Clickable and CityMaterialContainer too, like the bricks still to be
            // placed.
            brick.gameObject.AddComponent<Clickable>();
            brick.gameObject.AddComponent<CityMaterialContainer>();
        }

        minifig = Build.Object(color + " Minifig", null, new Vector3(x, 0f, -2f));
        minifig.AddComponent<Animator>();
        faceControllerAttrCtrl face = minifig.AddComponent<faceControllerAttrCtrl>();
        face.controllingAttribute = "localPosition.x";
        face.multiplier = 1f;
        face.faceCONT = Build.Object("Face Control", minifig.transform).transform;
        face.faceGEO = Build.Solid("Face", minifig.transform, new Vector3(0f, 1.5f, 0f), Color.yellow).transform;
        // All four face slots share one blank texture, so every face state looks the same.
        face.one = face.two = face.three = face.four = Build.BlankSprite().texture;
        // As a child of the minifig, the bubble stays 3 units above it wherever the minifig goes.
        bubble = Build.Object(color + " Bubble", minifig.transform, new Vector3(0f, 3f, 0f));
        return group;
    }

    /// <summary>28 props (7 per slot) drop one a tap, then four taps equip one per slot on the catwalk model.</summary>
    public static void CharacterCreator()
    {
        Common();
        GameObject model = Build.Object("CatwalkModel");
        model.AddComponent<Animator>();
        model.AddComponent<CatwalkModel>();

        FashionPhotographer photographer = RoomKit.Minifig<FashionPhotographer>("Photographer", new Vector3(6f, 0f, -4f));
        photographer.m_FlashSprite = Build.Object("Flash Sprite", photographer.transform).Inactive();
        photographer.m_CameraFlash = Build.Object("Camera Flash", photographer.transform).AddComponent<Light>();
        photographer.m_CameraFlashValueJoint = Build.Object("Flash Value Joint", photographer.transform).transform;

        CharacterCreator room = RoomKit.Manager<CharacterCreator>(photographer.gameObject);
        room.m_Model = model;
        // The hair point sits at 2.2, just above the head attach point at 2 set below.
        room.m_Hair = Build.Object("Hair", model.transform, new Vector3(0f, 2.2f, 0f)).transform;
        room.m_Photo = Build.Image("Photo", Build.Canvas("Canvas").transform, 0f, 0f, 600f, 400f).gameObject.Inactive();
        room.m_FallingStuff = Build.Object("Falling Stuff");
        room.m_FallingStuff.AddComponent<Animator>();
        room.m_DropPoint = Build.Object("Drop Point", null, new Vector3(0f, 12f, -2f)).transform;
        // The attach points are children of the model, so they move with it: hands at ±0.6 and
        // height 1, head at 2, back at 1.2 and 0.4 behind.
        room.m_LeftHand = Build.Object("Left Hand", model.transform, new Vector3(-0.6f, 1f, 0f)).transform;
        room.m_RightHand = Build.Object("Right Hand", model.transform, new Vector3(0.6f, 1f, 0f)).transform;
        room.m_Head = Build.Object("Head", model.transform, new Vector3(0f, 2f, 0f)).transform;
        room.m_Back = Build.Object("Back", model.transform, new Vector3(0f, 1.2f, 0.4f)).transform;
        // Four slots of 7 props each make the 28 props dropped by taps. Slot order in these lists
        // follows the manager's field names, not any order in the scene.
        room.m_LeftHandAttachments = Props("Left Hand Prop", 7);
        room.m_RightHandAttachments = Props("Right Hand Prop", 7);
        room.m_HeadAttachments = Props("Head Prop", 7);
        room.m_BackAttachments = Props("Back Prop", 7);
    }

    /// <summary>
    /// Each prop is named from name and its index, for example "Head Prop 0" to "Head Prop 6", and
    /// is placed at x = index, 10 units below the origin.
    /// </summary>
    static List<Transform> Props(string name, int count)
    {
        List<Transform> props = new List<Transform>();
        for (int i = 0; i < count; i++)
        {
            GameObject prop = Build.Solid(name + " " + i, null, new Vector3(i, -10f, 0f), Color.magenta);
            // Zero scale keeps the prop from being seen until something scales it up.
            prop.transform.localScale = Vector3.zero;
            // A kinematic body is not moved by gravity or collisions until isKinematic is cleared.
            prop.AddComponent<Rigidbody>().isKinematic = true;
            props.Add(prop.transform);
        }
        return props;
    }

    /// <summary>One year a play (two years), each its own build and a box its BoxContainer enables at the end.</summary>
    public static void History()
    {
        Common();
        Librarian librarian = RoomKit.Minifig<Librarian>("Librarian", new Vector3(6f, 0f, -4f));
        History room = RoomKit.Manager<History>(librarian.gameObject);
        room.m_Box = Build.Object("Box");
        room.m_Box.AddComponent<Animator>();
        room.m_Years = new List<GameObject>();
        // The order of this array is the order of m_Years, so Year 1932 comes before Year 1958.
        foreach (string year in new[] { "Year 1932", "Year 1958" })
        {
            GameObject go = Build.Object(year);
            // Both years get the same step counts, each in its own Bricks object under the year.
            RoomKit.Bricks("Bricks", go.transform, BrickManager.BuildMode.Normal, 1, 1, 2, 1);
            // Each year's BoxContainer holds its own Year Box child, separate from the shared
            // animated m_Box above.
            go.AddComponent<BoxContainer>().m_Box = Build.Object("Year Box", go.transform).Inactive();
            room.m_Years.Add(go);
        }
    }

    /// <summary>Two eggs, one a play: each the BrickSuperGroup, child 0 the shell (in place, fading in), child 1 the decorations, and its skeleton.</summary>
    public static void MasterpieceGallery()
    {
        Common();
        MasterpieceArtist artist = RoomKit.Minifig<MasterpieceArtist>("Artist", new Vector3(6f, 0f, -4f));
        MasterpieceGallery room = RoomKit.Manager<MasterpieceGallery>(artist.gameObject);
        room.m_BaseMaterial = Build.Material(Color.white);
        // Twice the city room's fade speed of 1.
        room.m_MaterialFadeSpeed = 2f;
        room.m_Dino = Build.Object("Dino");
        room.m_Dino.AddComponent<Animator>();
        // The dino starts at zero scale, so it cannot be seen until something scales it up.
        room.m_Dino.transform.localScale = Vector3.zero;
        room.m_Eggs = new List<GameObject>();
        for (int e = 0; e < 2; e++)
        {
            GameObject egg = Build.Object("Egg " + e);
            egg.AddComponent<BrickSuperGroup>();
            // Shell is created before Decorations so they are children 0 and 1 of the egg; the
            // skeleton made after them is child 2.
            Steps(egg.transform, "Shell", true, 2, 1, 2, 1);
            Steps(egg.transform, "Decorations", false, 1, 2);
            GameObject skeleton = Build.Object("Skeleton", egg.transform);
            skeleton.AddComponent<Animator>();
            egg.AddComponent<AnimatedConstruction>().m_Skeleton = skeleton;
            room.m_Eggs.Add(egg);
        }
    }

    /// <summary>A holder of build steps (a Brick, or a BrickGroup of bricks); shell bricks rest in place and fade from the base material.</summary>
    static void Steps(Transform parent, string name, bool shell, params int[] steps)
    {
        Transform holder = Build.Object(name, parent).transform;
        for (int s = 0; s < steps.Length; s++)
        {
            Transform step = holder;
            // A single-brick step gets no BrickGroup; its brick stands alone under the holder.
            if (steps[s] > 1)
            {
                step = Build.Object(name + " " + s, holder).transform;
                step.gameObject.AddComponent<BrickGroup>();
            }
            for (int b = 0; b < steps[s]; b++)
            {
                // Bricks are laid out with their index along x and their step along y, so "Shell
                // 2.1" is at (1, 2, 0).
                Brick brick = RoomKit.Brick(step, name + " " + s + "." + b, new Vector3(b, s, 0f));
                // Decoration bricks skip the blueprint move and the fade container, so they stay
                // unbuilt.
                if (!shell)
                    continue;
                brick.transform.localPosition = brick.m_BlueprintPosition;
                brick.gameObject.AddComponent<EggShellMaterialContainer>();
            }
        }
    }

    /// <summary>Two sets, one a play (set 0 with the western cast, set 1 the knights), the film crew and the scaffolding.</summary>
    public static void StoryLab()
    {
        Common();
        // The director is a plain Minifig with StoryLabMinifig added, and the manager sits on the
        // same object.
        Minifig director = RoomKit.Minifig<Minifig>("Director", new Vector3(6f, 0f, -4f));
        director.gameObject.AddComponent<StoryLabMinifig>();
        StoryLab_New room = RoomKit.Manager<StoryLab_New>(director.gameObject);
        // The western and knight cast members go through Inactive() while the crew below does not.
        room.m_WesternActor = Animated("Western Actor").Inactive();
        room.m_WesternExtra = Animated("Western Extra").Inactive();
        room.m_KnightActor = Animated("Knight Actor").Inactive();
        room.m_KnightExtra = Animated("Knight Extra").Inactive();
        room.m_Gaffer = Animated("Gaffer");
        room.m_SoundGuy = Animated("Sound Guy");
        // List order picks the set: index 0 is the western set and index 1 the knight set.
        room.m_Sets = new List<GameObject>
        {
            RoomKit.Bricks("Western Set", null, BrickManager.BuildMode.Normal, 1, 2, 1).gameObject,
            RoomKit.Bricks("Knight Set", null, BrickManager.BuildMode.Normal, 2, 1, 1).gameObject,
        };
        room.m_Scaffolding = new List<GameObject>();
        for (int i = 0; i < 2; i++)
        {
            // Two scaffolds stand at x -8 and -6, height 2 and z 2, each with a kinematic body so
            // physics leaves them in place until released.
            GameObject scaffold = Build.Solid("Scaffolding " + i, null, new Vector3(-8f + 2f * i, 2f, 2f), Color.gray);
            scaffold.AddComponent<Rigidbody>().isKinematic = true;
            room.m_Scaffolding.Add(scaffold);
        }
    }

    /// <summary>What every room holds: the camera, the SFX controller and the touch indicator.</summary>
    static Camera Common()
    {
        Camera cam = RoomKit.Camera();
        RoomKit.Sfx();
        RoomKit.TouchIndicator();
        return cam;
    }

    /// <summary>
    /// Returns the object itself rather than the Animator, so callers can chain Inactive() on it.
    /// </summary>
    static GameObject Animated(string name)
    {
        GameObject go = Build.Object(name);
        go.AddComponent<Animator>();
        return go;
    }
}
