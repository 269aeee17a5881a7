using UnityEngine;

public class GameMusic : MonoBehaviour {
	
    /// <summary>
    /// Static, so the flag survives scene loads.
    /// </summary>
    private static bool isCreated = false;
    void Awake () {
	//if it's the first GameMusic
        if (!isCreated)
        {
            isCreated = true;
        }
        else
        {
		//if it already exists, deactivate the new one to avoid duplicates.
            GameObject go = GameObject.Find("GameMusic");
            // A later copy removes itself only when some object named GameMusic exists.
            if (go != null)
            {
                Destroy(gameObject);
                return;
            }
        }
        DontDestroyOnLoad(gameObject);
	}
    /// <summary>
    /// Lets the next GameMusic to wake become the kept one.
    /// </summary>
    public void ChangeCreatedToFalse()
    {
        isCreated = false;
    }
}
