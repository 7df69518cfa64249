/*
 * Drives one slot of a fruit-bonus display: a fruit sprite that pops up with a one-second scale
 * tween, and a lighting object that swells and then shrinks away. All scaling goes through iTween.
 * PlayLightScaleAnimation records the current phase in _bonusState and sets
 * BonusEffectOnFinishScale as the completion callback. That callback moves Showing into Hiding,
 * then Hiding into Hide, and deactivates the lighting at the end. SetEnableObject must run before
 * PlayBonusAnimation, because it captures the default lighting scale that the bonus animation
 * multiplies.
 */
using UnityEngine;
using System.Collections;

public class FruitBonusElement : MonoBehaviour {
	public UISprite fruit;
	public GameObject lighting;
	public UISprite plane;
	private BonusState _bonusState;
	
	public float fruitMaxScale = 1.2f;
	public iTween.EaseType fruitEasyType = iTween.EaseType.easeOutBounce;
		
	public enum BonusState {
		Showing,
		Hiding,
		Hide
	}
	
	private Vector3 _defaultLightScale = Vector3.zero;
	
	public float startShowBonusScale = 0.8f;
	public float finishShowBonusScale = 1.2f;
	public float showingBonusTime = 0.3f;
	public float hidingBonusTime = 3f;	
	
	public void SetEnableObject(bool isEnable) {
		gameObject.active = isEnable;		
		plane.gameObject.active = isEnable;
		
		// Vector3.zero marks "not captured yet", so the default scale is read only once and later
		// calls keep it. For example, a lighting scale of (1,1,1) is stored and then set to
		// (0.8,0.8,0.8).
		if (_defaultLightScale == Vector3.zero) {
			_defaultLightScale = lighting.transform.localScale;
			
			lighting.transform.localScale = _defaultLightScale*startShowBonusScale;			
		}
		
		
		// Whatever isEnable is, the plane, fruit and lighting all end up inactive in state Hide;
		// only this object's own active flag follows isEnable.
		plane.gameObject.active = false;
		fruit.gameObject.active = false;
		lighting.SetActiveRecursively(false);
		
		_bonusState = BonusState.Hide;		
	}
	
	public void PlayTakeFruitAnimation(FoodObject food) {
		// Any lighting still showing starts its 3-second linear shrink to zero instead of stopping
		// at once.
		this.StopBonusAnimation();
		
		fruit.gameObject.active = true;
		fruit.spriteName = food.uiFoodObjectSpriteName;
		fruit.MakePixelPerfect();
		
		iTween.Stop(fruit.gameObject);
		Hashtable scaleHash = new Hashtable();
		// The target is computed from the scale MakePixelPerfect has just set, with z forced to 1.
		// For example, 40x40 becomes 48x48 with fruitMaxScale 1.2.
		scaleHash.Add("scale", new Vector3(fruit.transform.localScale.x*fruitMaxScale,fruit.transform.localScale.y*fruitMaxScale, 1));
		scaleHash.Add("time", 1f);				
		scaleHash.Add("easetype", fruitEasyType);
		scaleHash.Add("looptype", iTween.LoopType.none);
		scaleHash.Add("oncomplete", "EndiTween");
		scaleHash.Add("oncompletetarget", gameObject);
		iTween.ScaleTo(fruit.gameObject, scaleHash);
	}	
	
	public void PlayBonusAnimation(int index) {			
		// The lighting is reset to 0.8x the default before it is activated, so each bonus grows
		// from 0.8x to 1.2x over 0.3 seconds with a bounce, then enters Hiding.
		lighting.transform.localScale = _defaultLightScale*startShowBonusScale;		
		iTween.Stop(lighting);
		lighting.SetActiveRecursively(true);				
		
		this.PlayLightScaleAnimation(BonusState.Showing, _defaultLightScale*finishShowBonusScale, showingBonusTime, iTween.EaseType.easeOutBounce);
	}
	
	private void StopBonusAnimation() {
		this.PlayLightScaleAnimation(BonusState.Hiding, Vector3.zero, hidingBonusTime, iTween.EaseType.linear);
	}
	
	public void HideFruit() {
		iTween.Stop(lighting);
		iTween.Stop(fruit.gameObject);
		lighting.SetActiveRecursively(false);
		fruit.gameObject.active = false;
	}
		
	private void PlayLightScaleAnimation(BonusState bonusState, Vector3 toValue, float duration, iTween.EaseType easyType) {
		// The phase is stored before any running tween is stopped, so the completion callback of
		// the new tween sees the new phase.
		_bonusState = bonusState;
		iTween.Stop(lighting);
		
		Hashtable scaleHash = new Hashtable();
		scaleHash.Add("scale", toValue);
		scaleHash.Add("time", duration);				
		scaleHash.Add("easetype", easyType);
		scaleHash.Add("looptype", iTween.LoopType.none);
		scaleHash.Add("oncomplete", "BonusEffectOnFinishScale");
		scaleHash.Add("oncompletetarget", gameObject);
		iTween.ScaleTo(lighting, scaleHash);
	}
	
	/// <summary>
	/// Hide needs no action; Showing starts the shrink; Hiding turns the lighting off and ends the
	/// chain.
	/// </summary>
	void BonusEffectOnFinishScale() {
		switch (_bonusState) {
			case BonusState.Hide:				
				break;
			case BonusState.Showing:
				this.PlayLightScaleAnimation(BonusState.Hiding, Vector3.zero, hidingBonusTime, iTween.EaseType.linear);
				break;
			case BonusState.Hiding:
				this._bonusState = BonusState.Hide;
				iTween.Stop(this.lighting);
				this.lighting.SetActiveRecursively(false);
				break;
		}
	}
}
