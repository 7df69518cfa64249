/*
 * Keeps pause and game-started flags and turns them into Time.timeScale and the pause button's
 * visibility on every frame.
 */
using UnityEngine;
using System.Collections;

public class GameState : MonoBehaviour {

    private bool isPaused = false;
    private bool isGameStarted = false;
    public GameObject btnPause;

	// Use this for initialization
	void Awake () {
        try
        {
            if (btnPause != null)
                Debug.Log("Not null");
        }
        catch(System.Exception e)
        {
            Debug.Log(e.Message);
        }
        

	}

    void Start()
    {
        
    }

    void OnPause()
    {
        isPaused = !isPaused;
        PauseWaitResume(0.01f);
    }

    public void GameStarted()
    {
        isGameStarted = true;
        if (isGameStarted)
            Time.timeScale = 1.0f;
        else
            Time.timeScale = 0.0f;
    }

    /// <summary>
    /// Waits on realtimeSinceStartup because scaled time runs at a tenth of normal speed during the
    /// one-second slowdown.
    /// </summary>
    IEnumerator Pause(float p)
    {
        Time.timeScale = 0.1f;
        float pauseEndTime = Time.realtimeSinceStartup + 1;
        while (Time.realtimeSinceStartup < pauseEndTime)
        {
            yield return 0;
        }
        Time.timeScale = 1;
    }

    IEnumerator PauseWaitResume(float pauseDelay)
    {
        Time.timeScale = 0.0000001f;
        // WaitForSeconds counts scaled time, so multiplying by the tiny scale makes the wait about
        // pauseDelay real seconds: 0.01 becomes 1e-9 scaled seconds.
        yield return new WaitForSeconds(pauseDelay * Time.timeScale);
        Time.timeScale = 1;
    }

    void Update()
    {
        
        // Time.timeScale is 1 only when the game has started and is not paused, so a value set
        // elsewhere lasts only until the next frame.
        if (!isPaused && isGameStarted)
            Time.timeScale = 1.0f;
        else
            Time.timeScale = 0.0f;

        if (!isGameStarted)
            btnPause.active = false;
        else
            btnPause.active = true;
   
    }


}
