/*
 * Pauses play when joystick button 7 or Escape is pressed by freezing time and spawning a pause
 * menu under the player. It does nothing during a camera fade, while already paused, or after the
 * player has exploded.
 */
using UnityEngine;

public class PauseGame : MonoBehaviour
{
    public GameObject pauseMenu;
    /// <summary>
    /// Static so MenuLogic can clear it before loading a level; while true the pause key is
    /// ignored.
    /// </summary>
    public static bool camFade = false;
    public GameObject player;

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {
        if (Input.GetKeyDown("joystick button 7") || Input.GetKeyDown (KeyCode.Escape))
        {
            if (!camFade)
            {
                if (Time.timeScale == 0.0f)
                {
                    return;
                }
                if (player.GetComponent<Voxelize>().exploded)
                {
                    return;
                }
                Time.timeScale = 0.0f;
                Vector3 pos = player.transform.position;
                // Places the menu 10 units below the player.
                pos.y += -10.0f;
                GameObject pause = (GameObject)Instantiate(pauseMenu, pos, pauseMenu.transform.rotation);
                // Detaches the fifth child of the spawned menu to the scene root, so the prefab
                // needs at least five children.
                pause.transform.GetChild(4).transform.parent = null;
            }
        }
    }
}
