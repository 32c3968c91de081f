/*
 * Talks to a remote visitor-activity service and turns its replies into room and file data that
 * can be loaded one file at a time. A single scene object, reachable through the static Instance
 * set in Awake, sends requests and hosts the coroutines. Message objects call SendMessage, which
 * starts their LoadData coroutine, and the POST bodies they send come from BuildUrlRequest and
 * BuildPostJson. The activity replies fill a LegoRoomLoadOperation, and LoadRoomDataFiles then
 * fetches its files in sequence before calling OnComplete. The static globalFileCount is shared by
 * the JSON parsing and the loading steps, and both of them reset it or add to it.
 */
using System.Collections;
using System.Collections.Generic;
using Core.Utilities;
using LitJson;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Networking;
using UnityEngine.UI;

public class LegoAPI : MonoBehaviour
{

    /// <summary>
    /// Set in Awake, so it stays null until this component has woken.
    /// </summary>
    public static LegoAPI Instance;
    public static Coroutine CurrentRoutine;
    /// <summary>
    /// Holds the operation whose files are being fetched, and is cleared when that operation
    /// completes.
    /// </summary>
    public static LegoRoomLoadOperation CurrentOperation;
    /// <summary>
    /// Sent in the x-api-key header on every request built by BuildUrlHeaders.
    /// </summary>
    public static string API_KEY = "YOUR_API_KEY";

    public const string VISITOR_ARRAY = "Lego_Visitors";
    public const string PIN_ORDER = "Lego_Pin_Order";
    public const string PIN_WRISTBAND = "Lego_Pin_Wristband";
    public const string PIN_EXIT = "Lego_Pin_Exit";

    public static int globalFileCount = 0; //Small hack to get files with a unique id's even when they have the same of a different room


    public Image testImage;


    void Awake()
    {
        Instance = this;
    }

    /// <summary>
    /// Builds a new operation with no OnFileLoad callback, so SendAllActivitiesMessage completes
    /// with the profile alone and fetches no files.
    /// </summary>
    public void SendProfileMessage(System.Action<LegoProfile> OnComplete, string pinOrder = "", string pinVisitor = "j0j1yf6o", string pinBrick = "esal1mj7")
    {
        LegoProfile profile = LegoProfileManager.Instance.GetProfile(pinOrder, pinVisitor, pinBrick);
        SendAllActivitiesMessage(new LegoRoomLoadOperation(OnComplete, null, pinOrder, pinVisitor, pinBrick));
    }

    /// <summary>
    /// A profile already held by the manager wins over the one in the reply, but the room list
    /// always comes from the reply, sorted and then filtered against the chosen profile. A failed
    /// reply completes the operation with null.
    /// </summary>
    public void SendAllActivitiesMessage(LegoRoomLoadOperation op)
    {
        LegoProfile profile = LegoProfileManager.Instance.GetProfile(op.pinOrder, op.pinVisitor, op.pinBrick);
        var message = new MessageVisitorAllActivities(op.pinOrder, op.pinVisitor, op.pinBrick);
        message.Send(delegate (MessageVisitorAllActivitiesResponse response)
        {
            if (response.IsSuccessful())
            {
                if (profile == null)
                {
                    profile = response.profile;
                }

                op.profile = profile;
                op.roomList = LegoProfile.SortRoomList(response.profile.roomData);
                op.roomList = LegoProfile.FilterRoomFiles(profile, op.roomList, op);

                // Files are fetched only when the caller asked to be told about each one.
                if (op.OnFileLoad != null)
                {
                    op.fileLoadRoutine = StartCoroutine(LoadRoomDataFiles(op));
                }
                else
                {
                    op.OnComplete(profile);
                }
            }
            else
            {
                op.OnComplete(null);
            }
        });
    }

    /// <summary>
    /// Unlike SendAllActivitiesMessage, a failed reply still completes with the manager's profile,
    /// which may be null, and the room list is taken from the reply even before success is checked.
    /// </summary>
    public void SendActivitiesMessage(LegoRoomLoadOperation op, string[] activities)
    {
        LegoProfile profile = LegoProfileManager.Instance.GetProfile(op.pinOrder, op.pinVisitor, op.pinBrick);
        var message = new MessageVisitorActivities(op.pinOrder, op.pinVisitor, op.pinBrick, activities);
        message.Send(delegate (MessageVisitorActivitiesResponse response)
        {
            op.profile = profile;
            op.roomList = response.rooms;

            if (response.IsSuccessful())
            {
                globalFileCount = 0;
                op.fileLoadRoutine = StartCoroutine(LoadRoomDataFiles(op));
            }
            else
            {
                op.OnComplete(profile);
            }
        });
    }

    /// <summary>
    /// Fetches files one at a time. The isLoading flag keeps GetNext from being called until the
    /// current file's callback has run, and the loop yields once per frame while it waits. The loop
    /// ends when GetNext returns null, and then OnComplete runs.
    /// </summary>
    IEnumerator LoadRoomDataFiles(LegoRoomLoadOperation operation)
    {
        CurrentOperation = operation;
        globalFileCount = 0; //Reset filecounter for new operation

        if (CurrentOperation.OnDownloadStart != null)
        {
            CurrentOperation.OnDownloadStart();
        }
        // When CheckLoadedFiles returns false, no file is requested and the operation completes
        // at once.
        if (operation.CheckLoadedFiles())
        {
            bool isLoading = false;
            while (true)
            {

                ILegoRoomDataFile toLoad = null;
                if (!isLoading)
                {
                    toLoad = operation.GetNext();
                    if (toLoad == null)
                    {
                        break;
                    }

                    isLoading = true;
                    toLoad.LoadRemote(() =>
                    {
                        // Each loaded file is handed to OnFileLoad only after a 0.25 second delay,
                        // and only then can the next file start.
                        UnityUtilities.ExecuteAfterDelay(this, 0.25f, () =>
                        {

                            operation.OnFileLoad(toLoad);
                            isLoading = false;
                        });
                    });

                }
                yield return null;
            }
        }
        operation.OnComplete(operation.profile);
        CurrentOperation = null;

        yield return null;
    }

    /// <summary>
    /// When there is no network, the message reports its error path through CallError and no
    /// coroutine is started. Otherwise the routine is stored in CurrentRoutine.
    /// </summary>
    public void SendMessage<T, U>(T message, System.Action<U> OnComplete) where T : IMessage<U> where U : IMessageResponse
    {
        if (Application.internetReachability == NetworkReachability.NotReachable)
        {
            Debug.Log("Not reachable");
            message.CallError(OnComplete);
        }
        else
        {
            CurrentRoutine = StartCoroutine(message.LoadData(OnComplete));
        }
    }

    /// <summary>
    /// Expects a JSON array of room objects with ExperienceName, ResultId, two timestamp strings
    /// and an ExperienceFiles array. A missing key or a null timestamp surfaces as a LitJson or
    /// cast failure.
    /// </summary>
    public static List<LegoRoomData> ParseExperienceJson(LegoProfile profile, JsonData node)
    {
        List<LegoRoomData> rooms = new List<LegoRoomData>();

        for (int i = 0, amountOfRooms = node.Count; i < amountOfRooms; i++)
        {
            JsonData roomNode = node[i];

            string name = (string)roomNode["ExperienceName"];
            string resultID = (string)roomNode["ResultId"];

            LegoRoomData room = new LegoRoomData(
                resultID,
                name,
                UnityUtilities.ParseTime((string)roomNode["ResultTimeStamp"]),
                UnityUtilities.ParseTime((string)roomNode["ResultAvailableTimeStamp"])
                );

            List<ILegoRoomDataFile> files = ParseExperienceFilesJson(profile, roomNode["ExperienceFiles"], room);
            room.SetFiles(files);
            rooms.Add(room);
        }

        return rooms;
    }

    /// <summary>
    /// File ids join the room's ResultId and the position of the file, so room "R7" gives "R7_0",
    /// "R7_1". The global counter keeps rising across rooms: after two files in one room, the first
    /// file of the next room gets index 2.
    /// </summary>
    public static List<ILegoRoomDataFile> ParseExperienceFilesJson(LegoProfile profile, JsonData node, LegoRoomData parent)
    {
        List<ILegoRoomDataFile> files = new List<ILegoRoomDataFile>();

        for (int i = 0; i < node.Count; i++)
        {
            JsonData fileData = node[i];

            ILegoRoomDataFile file = LegoRoomDataFile.CreateFileInstance(profile, parent.resultId + "_" + i, (string)fileData["FileType"], (string)fileData["Url"], (string)fileData["expires"], parent.experienceName, globalFileCount);
            globalFileCount++;
            file.Parent = parent;
            files.Add(file);
        }
        return files;
    }

    public void LoadString(string url, System.Action<string> OnComplete)
    {
        StartCoroutine(LoadStringRoutine(url, OnComplete));
    }

    /// <summary>
    /// Hands back the response text once the WWW request finishes, with no check for an error.
    /// </summary>
    IEnumerator LoadStringRoutine(string url, System.Action<string> OnComplete)
    {
        using (WWW webResult = BuildUrlRequest(url))
        {
            yield return webResult;
            OnComplete(webResult.text);
        }
    }

    public void LoadSprite(string url, System.Action<UnityWebRequest> OnStart, System.Action<Sprite> OnComplete)
    {
        StartCoroutine(LoadSpriteRoutine(url, OnStart, OnComplete));
    }

    /// <summary>
    /// Loops until a sprite is built. A network error or a failure to decode the texture logs,
    /// waits one frame and starts a fresh request. OnStart receives each new request, so a caller
    /// may see several.
    /// </summary>
    IEnumerator LoadSpriteRoutine(string url, System.Action<UnityWebRequest> OnStart, System.Action<Sprite> OnComplete)
    {
        while (true)
        {
            using (UnityWebRequest www = UnityWebRequest.GetTexture(url))
            {
                OnStart(www);
                yield return www.Send();

                if (www.isError)
                {
                    Debug.Log(www.error);
                }
                else
                {
                    try
                    {
                        Texture2D downloadedTexture = DownloadHandlerTexture.GetContent(www);
                        Texture2D t = new Texture2D(downloadedTexture.width, downloadedTexture.height);
                        // The image is decoded from the raw downloaded bytes into a new texture,
                        // and only the size of the handler's texture is used.
                        t.LoadImage(www.downloadHandler.data);
                        Sprite s = UnityUtilities.CreateSpriteFromTex2D(t);
                        OnComplete(s);
                        break;
                    }
                    catch (System.Exception)
                    {
                        Debug.Log("Tex load went wrong... retrying");
                    }
                }
                yield return null;
            }
        }
    }

    /// <summary>
    /// Creates the local folder first so the file checks and the download have somewhere to read
    /// and write. A saved copy is played from disk, and anything else is downloaded and then loaded
    /// by the player.
    /// </summary>
    public void LoadMovie(string url, MediaPlayerCtrl destination)
    {
        if (!System.IO.Directory.Exists(FileUtilities.GetLocalLocation()))
        {
            System.IO.Directory.CreateDirectory(FileUtilities.GetLocalLocation());
        }

        if (FileUtilities.IsFileSaved(url, true))
        {
            destination.Load(FileUtilities.GetLocalLoadLocation(url, true));
        }
        else
        {
            StartCoroutine(destination.DownloadStreamingVideoAndLoad(url));
        }
    }

    public static WWW BuildUrlRequest(string url)
    {
        return new WWW(url, null, BuildUrlHeaders(false));
    }

    /// <summary>
    /// The body is the pin JSON encoded as ASCII and sent with the POST headers.
    /// </summary>
    public static WWW BuildUrlRequest(string url, string pinOrder, string pinVisitor, string pinBrick)
    {

        string jsonString = BuildPostJson(pinOrder, pinVisitor, pinBrick, null);
        byte[] bytes = System.Text.Encoding.ASCII.GetBytes(jsonString);

        return new WWW(url, bytes, BuildUrlHeaders(true));
    }

    public static WWW BuildUrlRequest(string url, string pinOrder, string pinVisitor, string pinBrick, string[] resultIDs)
    {
        byte[] bytes = System.Text.Encoding.ASCII.GetBytes(BuildPostJson(pinOrder, pinVisitor, pinBrick, resultIDs));
        return new WWW(url, bytes, BuildUrlHeaders(true));
    }



    /// <summary>
    /// Each pin is written only if IsPinUsed accepts it, and a comma goes before a field only when
    /// an earlier pin was written. Example: pinOrder "", pinVisitor "a", pinBrick "b", resultIDs
    /// {"r1","r2"} gives {"pinVisitor":"a","pinVisitor6Brick":"b","resultIds":["r1","r2"]}.
    /// </summary>
    public static string BuildPostJson(string pinOrder, string pinVisitor, string pinBrick, string[] resultIDs)
    {
        return "{" +
                ((!IsPinUsed(pinOrder)) ? string.Empty : "\"pinOrder\":\"" + pinOrder + "\"") +
                ((!IsPinUsed(pinVisitor)) ? string.Empty : (((!IsPinUsed(pinOrder)) ? string.Empty : ",") + "\"pinVisitor\":\"" + pinVisitor + "\"")) +
                ((!IsPinUsed(pinBrick)) ? string.Empty : (((!IsPinUsed(pinOrder) && !IsPinUsed(pinVisitor)) ? string.Empty : ",") + "\"pinVisitor6Brick\":\"" + pinBrick + "\"")) +
                ((resultIDs == null) ? string.Empty : "," + BuildResultIDJson(resultIDs)) +
               "}";
    }

    /// <summary>
    /// A pin that is null, empty or exactly the string of nine X characters counts as absent.
    /// </summary>
    static bool IsPinUsed(string pin) //Checks if pin is valid
    {
        if (string.IsNullOrEmpty(pin) || pin.Equals("XXXXXXXXX"))
            return false;

        return true;
    }

    /// <summary>
    /// Values are quoted but not escaped. An empty array yields "resultIds":[].
    /// </summary>
    private static string BuildResultIDJson(string[] resultIDs)
    {
        string json = "\"resultIds\":[";
        for (int i = 0; i < resultIDs.Length; i++)
        {
            json += "\"" + resultIDs[i] + "\"";
            if(i != resultIDs.Length-1)
                json+= ",";
        }
        json += "]";

        return json;
    }

    /// <summary>
    /// Every request carries the key, and POST requests also declare a JSON body and turn off
    /// caching.
    /// </summary>
    private static Dictionary<string, string> BuildUrlHeaders(bool isPostOperation)
    {
        Dictionary<string, string> headers = new Dictionary<string, string>();
        headers["x-api-key"] = API_KEY;

        if (isPostOperation)
        {
            headers["Content-Type"] = "application/json";
            headers["Cache-Control"] = "no-cache";
        }

        return headers;
    }

    /// <summary>
    /// A JSON array always counts as success. An object counts as success unless it has an
    /// errorMessage key, and null counts as failure.
    /// </summary>
    public static bool IsSuccesfullyLoaded(JsonData data)
    {
        if (data == null)
        {
            return false;
        }

        if (data.IsArray)
            return true;

        return !data.Keys.Contains("errorMessage");
    }
   
}
