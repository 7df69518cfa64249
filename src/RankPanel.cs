/*
 * Shows the player's current rank, score multiplier and next rank, plus a row of up to eight star
 * checkboxes, and slides the panel between a shown position and an off-screen one. Both positions
 * are captured on the first LateUpdate, after which the panel is moved below the screen and
 * deactivated. ShowRankPanel always clears the texts and stars first. When showing, it fills them
 * from the mission manager and shifts the star row to fit the number of stars needed for the next
 * rank.
 */
using UnityEngine;

public class RankPanel : MonoBehaviour 
{
    public UICheckbox[] ranks;
    public UILabel currRank;
    public UILabel nextRank;
    public UILabel scores;	
    private Vector3 showPanelPos;			
    private Vector3 hidePanelPos;	
    
    public GameObject ranksPanel;
    
    private bool _isSetDefaultValues;

	private void Awake()
	{
	    _isSetDefaultValues = false;
	}
	
    private void Start ()
    {

    }
	
	private void LateUpdate()
	{
	    // Runs only once, on the first LateUpdate, taking the y the panel has at that moment as
	    // its shown position.
	    if (!_isSetDefaultValues)
        {
            _isSetDefaultValues = true;
            showPanelPos = new Vector3(0, transform.localPosition.y, -70);
            Vector3 newPos = new Vector3(0, -Screen.height, -70);
            transform.localPosition = newPos;
            hidePanelPos = newPos;
            
            EnableRankPanel(false);
        }	
    }
    
	/// <summary>
	/// Both branches leave the UIAnchor disabled, so the anchor never repositions the panel while
	/// springs move it. The hierarchy is then toggled only if its state differs.
	/// </summary>
	public void EnableRankPanel(bool enable)
    {
		if (enable)
		{
		    gameObject.GetComponent<UIAnchor>().enabled = !enable;
		}
		else
		{
		    gameObject.GetComponent<UIAnchor>().enabled = enable;
		}
		
        if (gameObject.active != enable)
        {
            gameObject.SetActiveRecursively(enable);
        }
    }
    
    public void ShowRankPanel(bool isShow)
    {
        currRank.text = string.Empty;
        nextRank.text = string.Empty;
        scores.text = string.Empty;
        
        foreach (UICheckbox cb in ranks)
        {
            cb.isChecked = false;
        }
        
        if (isShow)
        {
            EnableRankPanel(true);
            int currGlobalRank = GameManager.missionManager.GetCurrentRank().index;
            int currMaxStars = 0;
            
            //calc max stars
            if (currGlobalRank < GameManager.missionManager.rankHelper.ranks.Length - 1)
            {
                currMaxStars = GameManager.missionManager.GetRank(currGlobalRank + 1).starsCount;
            }
            else
            {
				currMaxStars = GameManager.missionManager.GetRank(currGlobalRank).starsCount;
            }
            
            currRank.text = Localization.instance.Get("rank" + currGlobalRank.ToString());
            scores.text = "[FFFFFF]" + Localization.instance.Get("rnkScores") + "[AEEC88] x" + GameManager.missionManager.GetRank(currGlobalRank).coeff;
            
            int currStars = 0;
            // When there is no next rank, the next-rank text stays empty and currStars equals
            // currMaxStars, so every visible star is filled.
            if (GameManager.missionManager.GetRank(currGlobalRank + 1) != null)
            {
                nextRank.text = "[FFFFFF]" + Localization.instance.Get("rnkNext") + ": [AEEC88]" + Localization.instance.Get("rank" + (currGlobalRank + 1).ToString()) + " (x" + GameManager.missionManager.GetRank(currGlobalRank + 1).coeff + ")";
                currStars = GameManager.missionManager.GetCurrentStars();
            }
            else
            {
                nextRank.text = string.Empty;
                currStars = currMaxStars;
            }
            
            // The row shifts left as the star count grows; any count outside 3 to 8 keeps the
            // row's existing position.
            switch (currMaxStars)
            {
                case 3:
                    ranksPanel.transform.localPosition = new Vector3(207, 54, -0.09f);
                    break;
                case 4:
                    ranksPanel.transform.localPosition = new Vector3(146, 54, -0.09f);
                    break;
                case 5:
                    ranksPanel.transform.localPosition = new Vector3(122, 54, -0.09f);
                    break;
                case 6:
                    ranksPanel.transform.localPosition = new Vector3(82, 54, -0.09f);
                    break;
                case 7:
                    ranksPanel.transform.localPosition = new Vector3(48, 54, -0.09f);
                    break;
                case 8:
                    ranksPanel.transform.localPosition = new Vector3(2, 54, -0.09f);
                    break;
                default:
                    break;
            }
            //activate need ranks (for parent center checking)
            for (int i = 0; i < (8-currMaxStars); i++)
            {
                ranks[8-i-1].gameObject.SetActiveRecursively(false);   
            }
            // Fills the first currStars boxes, skipping any that were deactivated above.
            for (int i = 0; i < currStars; i++)
            {
                if (ranks[i].gameObject.active)
                    ranks[i].isChecked = true;    
            }
            
            SpringPosition.Begin(base.gameObject, showPanelPos, 23f);
        }
        else
        {
           SpringPosition.Begin(base.gameObject, hidePanelPos, 23f);
        }
    }
}
