/*
 * Escape pauses or resumes by setting Time.timeScale to 0 or 1, and a Unity GUI label and button
 * show while paused.
 */
using UnityEngine;

public class Pause : MonoBehaviour
{
    bool paused;

    // Use this for initialization
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            paused = togglePause();
        }
    }

    void OnGUI()
    {
        if (paused)
        {
            GUILayout.Label("Game is paused!");

            if (GUILayout.Button("Click me to unpause"))
            {
                paused = togglePause();
            }
        }
    }

    /// <summary>
    /// Reads the current time scale, not the paused field: 0 becomes 1 and returns false; any other
    /// value, such as 0.5, becomes 0 and returns true.
    /// </summary>
    bool togglePause()
    {
        if (Time.timeScale == 0.0f)
        {
            Time.timeScale = 1.0f;
            return false;

        }
        else
        {
            Time.timeScale = 0.0f;
            
            return true;

        }
    }

}
