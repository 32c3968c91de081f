/*
 * Rebuilds the profile list on every enable. It destroys each child of userParent except those
 * named "Header", then sorts the manager's profiles. Next it instantiates date and user rows in
 * that order and schedules a delayed layout rebuild. Awake publishes the component through the
 * static Instance, and ClickedUser is a static slot for the selected row.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

/// <summary>
/// Lists saved profiles oldest first, inserting a date row before the first and wherever the
/// calendar day changes between neighbours.
/// </summary>
public class UserScreenController : MonoBehaviour
{
    public static UserScreenController     Instance;

    public static UserScreenUser           ClickedUser;

    public GameObject                   datePrefab;
    public GameObject                   userPrefab;
    public Transform                    userParent;

    void Awake()   { Instance = this; }

    void OnEnable()
    {
        UpdateUsers();
    }

    public void UpdateUsers()
    {
        foreach(Transform child in userParent)
        {
            if(child.name == "Header")
                continue;

            // Unity destroys objects at the end of the frame, so removing children while
            // enumerating userParent leaves the loop intact.
            Destroy(child.gameObject);
        }

        // The sort runs in place, so LegoProfileManager.Instance.profiles itself stays reordered
        // by lastUpdate ascending.
        List<LegoProfile> profiles = LegoProfileManager.Instance.profiles;
        if(profiles.Count != 0)
        {
            //sort by date
            profiles.Sort((LegoProfile p1, LegoProfile p2) => p1.lastUpdate.Ticks.CompareTo(p2.lastUpdate.Ticks));

            //create entries
            System.DateTime lastDate = System.DateTime.MinValue;
            foreach(LegoProfile p in profiles)
            {
                // Only year, month and day are compared, so profiles from the same calendar day
                // share one header. lastDate starts at DateTime.MinValue, so the first profile
                // gets a header unless it also falls on that day.
                if(lastDate.Year != p.lastUpdate.Year || lastDate.Month != p.lastUpdate.Month || lastDate.Day != p.lastUpdate.Day)
                {
                    //instantiate a date
                    GameObject go = Instantiate(datePrefab, userParent);
                    go.transform.SetAsLastSibling();
                    go.GetComponentInChildren<Text>().text = p.lastUpdate.ToString("d MMM yyyy");
                    go.GetComponent<RectTransform>().localScale = new Vector3(1,1,1);

                    lastDate = p.lastUpdate;
                }

                GameObject userGO = Instantiate(userPrefab, userParent);
                UserScreenUser user = userGO.GetComponent<UserScreenUser>();

                user.text.text = p.name;
                user.linkedProfile = p;

                user.GetComponent<RectTransform>().localScale = new Vector3(1,1,1);
                user.transform.SetAsLastSibling();
            }
        }

        RebuildLayouts();
    }

	[ContextMenu("Rebuild Layouts")]
	public void RebuildLayouts()
	{
		// The layout and canvas refresh runs through the helper after 0.15 seconds rather than
		// immediately.
		UnityUtilities.ExecuteAfterDelay(LegoProfileManager.Instance, 0.15f, ()=> {
            LayoutRebuilder.ForceRebuildLayoutImmediate(userParent.parent.GetComponent<RectTransform>());
            Canvas.ForceUpdateCanvases();
        });
	}
}
