/*
 * Plays a list of comic prefabs one after another. PlayComix resets the state, can switch to the
 * comic music, and instantiates the first prefab next to this object under the same parent. Each
 * instance's ComixScreen reports its end through onFinished; Update then waits comixDelay seconds
 * and swaps in the next prefab. When the index passes the end of the array or a slot is empty, the
 * player destroys itself and sends finishFunctionName to finishTarget.
 */
using UnityEngine;
#pragma warning disable

public class ComixPlayer : MonoBehaviour
{
	
	public GameObject[] comixes;
	
	private int _currentComixIndex = 0;
	
	private GameObject _currentComix;
	
	public GameObject finishTarget;
	
	public string finishFunctionName; 
	
	public float comixDelay;
	private float _comixTime;	
	private bool _isShowEndComix;
	
	public bool isChangeMusic = false;

	/// <summary>
	/// The instance's local position and scale are copied from the prefab after reparenting, so it
	/// keeps the prefab's layout under the new parent. A missing prefab returns null, which
	/// InitCurrentComix treats as the end of the sequence.
	/// </summary>
	public static GameObject InstantiateGameObject(GameObject prefub, Transform parent, string goName)
	{
	    if (prefub)
	    {
	        GameObject tempGO = (GameObject)Instantiate(prefub);
	        tempGO.name = goName;
	        tempGO.transform.parent = parent;
	        tempGO.transform.localPosition = prefub.transform.localPosition;
	        tempGO.transform.localScale = prefub.transform.localScale;
	        return tempGO;
	    }
	    return null;
	}
	
	private void EndComixPlayer()
	{
		// Destroy takes effect only at the end of the frame, so the message below is still sent
		// from this object.
		Destroy(gameObject);
		Resources.UnloadUnusedAssets();
        finishTarget.SendMessage(finishFunctionName);
	}
	
	private void InitCurrentComix()
	{
		_currentComix = InstantiateGameObject(comixes[_currentComixIndex], transform.parent, "CurrentComix");
		if(_currentComix != null)
		{
			// Every comic prefab must carry a ComixScreen, because its result is used without a
			// null check.
			ComixScreen comixBg = _currentComix.GetComponent<ComixScreen>();
			comixBg.onFinished = OnComixEnd;
			comixBg.playComix = true;
			
		}
		else
		{
			EndComixPlayer();
		}
	}
	
	private void ShowComix(int index)
	{
		_currentComixIndex = index;
		if(_currentComix != null)
		{
			_currentComix.SetActiveRecursively(false);
			Destroy(_currentComix);
			Resources.UnloadUnusedAssets();
		}
		
		// An index equal to comixes.Length means every comic has been shown.
		if(_currentComixIndex +0 < comixes.Length)
		{
			InitCurrentComix();
		}
		else
		{
			EndComixPlayer();
		}
	}
	
	private void OnComixEnd(GameObject comix)
	{
		// Once the end is reported, further reports are ignored until the delay has run out, so
		// they cannot restart the timer.
		if(_isShowEndComix)
			return;
		
		_isShowEndComix = true;
		_comixTime = 0;
	}
	
	private void Activate()
	{
		_comixTime = 0;
				
		_isShowEndComix = false;
		
		_currentComixIndex = 0;
	}
	
	public void PlayComix(bool isPlayMusicNow)
	{
		
		if(isChangeMusic && GameManager.musicManager != null)
		{
			GameManager.musicManager.PlayMusic(GameManager.musicManager.soundData.comixMusic, isPlayMusicNow);
			GameManager.musicManager.StopCurrentNoise();
		}
		Activate ();
		ShowComix(_currentComixIndex);
	}
	
	void Awake()
	{
		Activate();
	}
	
	void Update()
	{
		if(_isShowEndComix)
		{
			_comixTime += Time.deltaTime;
			// For example, with comixDelay set to 2, the next comic replaces the current one about
			// two seconds after the click.
			if(_comixTime >= comixDelay)
			{
				_isShowEndComix = false;
				ShowComix(_currentComixIndex + 1);
			}
		}
	}
}
#pragma warning restore
