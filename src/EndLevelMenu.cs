/*
 * Shows the end-of-level panel over the level, once it is won or lost. Start builds the
 * background, the level number, a row of star outlines with the stars earned this round on top,
 * and the level-select, retry and next buttons, all parented to the background. Start then parks
 * the panel off to one side, and Update slides it into view. Any button press makes Update slide
 * the panel out again, and after four seconds it destroys the parent object. The button handlers
 * ask LevelManager to restart or advance, or load scene 0.
 */
using UnityEngine;

public class EndLevelMenu : MonoBehaviour {

	public UIToolkit _endLevelToolkit;
	public UIToolkit _textToolkit;
	/// <summary>
	/// False while the panel slides in, set true by any button so Update slides it back out.
	/// </summary>
	private bool _flyUp = false;
	/// <summary>
	/// Seconds since Start or since the last button press; it is the t for both slide lerps.
	/// </summary>
	private float _flyUpTime = 0f;
	private UISprite _background;
	private bool _firstUpdate = true;

	// Use this for initialization
	void Start () {
		// Reference width is 480 px, or 800 px on HD, so scaleModifier is 1 at that width. For
		// example, a 960 px wide non-HD screen gives 2.
		float baseScreenWidth = 320f*1.5f;
		if(UI.isHD){
			baseScreenWidth = 320f*2.5f;
		}

		float scaleModifier = (Screen.width)/(baseScreenWidth);
		UITextureInfo info = _endLevelToolkit.textureInfoForFilename("background.png");
		Rect bg = new Rect(0f,0f,
		                   info.frame.width,info.frame.height);
		_background = new UISprite(bg,12,info.uvRect);
		_endLevelToolkit.addSprite(_background);
		_background.scale = new Vector3(.8f,.8f,1f) * scaleModifier;
		_background.positionFromCenter(.1f,0);

		UIText text = new UIText(_textToolkit, "UI/Text/prototype", "UI/Text/prototype.png");
		UITextInstance levelTitle = text.addTextInstance("" + LevelManager.GetInstance().getCurrentLevel(), 0, 0, 1.0f, 1);
		levelTitle.parentUIObject = _background;
		levelTitle.scale = new Vector3(scaleModifier,scaleModifier,1f);
		levelTitle.positionFromCenter(-.42f,0);

		// Moves the text toolkit 10 units along -z so its layer is offset from the end-level
		// sprites.
		_textToolkit.transform.position -= Vector3.forward * 10;

		//stars
 		for(int a = 0; a<3; a++){
			UITextureInfo starOutlineInfo = _endLevelToolkit.textureInfoForFilename("star_outline.png");
			Rect starRect = new Rect(0f,0f,
			                   starOutlineInfo.frame.width,starOutlineInfo.frame.height);
			UISprite starSprite = new UISprite(starRect,8,starOutlineInfo.uvRect);
			_endLevelToolkit.addSprite(starSprite);
			starSprite.parentUIObject = _background;
			starSprite.scale = new Vector3(.8f,.8f,1f)*scaleModifier;
			// Star slots sit at second offsets -.26, -.01 and .24, with the middle one at -.22 in
			// the first coordinate instead of -.12, so it stands out from the outer two.
			if(a==1){
				starSprite.positionFromCenter(-.22f,-.26f+.25f*a);
			}else{
				starSprite.positionFromCenter(-.12f,-.26f+.25f*a);
			}
		}
		// Earned stars reuse the outline slot formula, so earned star a lands on outline a. With
		// one star found, only the left outline gets filled.
		for(int a= 0; a<LevelManager.GetInstance().starsEarnedThisRound();a++){
			UITextureInfo starEarnedInfo = _endLevelToolkit.textureInfoForFilename("star_earned.png");
			Rect starRect = new Rect(0f,0f,
			                         starEarnedInfo.frame.width,starEarnedInfo.frame.height);
			// Depth 7 here against 8 for the outlines keeps the earned star layered above its
			// outline.
			UISprite starSprite = new UISprite(starRect,7,starEarnedInfo.uvRect);
			_endLevelToolkit.addSprite(starSprite);
			starSprite.parentUIObject = _background;
			starSprite.scale = new Vector3(.8f,.8f,1f)*scaleModifier;
			if(a==1){
				starSprite.positionFromCenter(-.22f,-.26f+.25f*a);
			}else{
				starSprite.positionFromCenter(-.12f,-.26f+.25f*a);
			}
		}

		UIButton levelSelectButton = UIButton.create(_endLevelToolkit,"levelSelect_up.png", "levelSelect_down.png", 0, 0);
		levelSelectButton.parentUIObject = _background;
		// The three buttons use the same -.26, -.01 and .24 offsets as the star slots.
		levelSelectButton.positionFromCenter(.1f,-.26f);
		levelSelectButton.onTouchUpInside += handelLevelSelect;
		levelSelectButton.scale = new Vector3(.7f,.7f,1f)*scaleModifier;

		UIButton retryButton = UIButton.create(_endLevelToolkit,"retry_up.png", "retry_down.png", 0, 0);
		retryButton.parentUIObject = _background;
		retryButton.positionFromCenter(.1f, -.01f);
		retryButton.onTouchUpInside += handelRetry;
		retryButton.scale = new Vector3(.7f,.7f,1f)*scaleModifier;
		
		// Next only appears when LevelManager says the following level is built and unlocked.
		if(LevelManager.GetInstance().canPlayLevel(LevelManager.GetInstance().getCurrentLevel()+1)){
			UIButton nextButton = UIButton.create(_endLevelToolkit,"next_up.png", "next_down.png", 0, 0);
			nextButton.parentUIObject = _background;
			nextButton.positionFromCenter(.1f, .24f);
			nextButton.onTouchUpInside += handelNext;
			nextButton.scale = new Vector3(.7f,.7f,1f)*scaleModifier;
		}
		// The panel starts at 2, so the first frames of Update have something to slide in.
		_background.positionFromCenter(2,0);
	}
	
	// Update is called once per frame
	void Update () {
		// Sprites are shown on the first Update, after Start has added and positioned all of them.
		if(_firstUpdate){
			_endLevelToolkit.showAllSprites();
			_firstUpdate = false;
		}
		_flyUpTime+=Time.deltaTime;
		if(_flyUp){
			// Mathf.Lerp clamps t, so the panel reaches -2 after one second and holds there until
			// it is destroyed at 4 seconds.
			_background.positionFromCenter(Mathf.Lerp(.1f,-2,_flyUpTime),0);
			if(_flyUpTime>=4){
				Destroy(transform.parent.gameObject);
			}
		}else{
			// Slides in from 2 to .1 over the first second after Start.
			_background.positionFromCenter(Mathf.Lerp(2,0.1f,_flyUpTime),0);
		}
	}

	public void handelLevelSelect(UIButton button){
		_flyUp = true;
		_flyUpTime = 0;
		// Loads scene 0 non-additively, replacing the loaded scenes.
		Application.LoadLevel(0);
	}
	public void handelRetry(UIButton button){
		_flyUp = true;
		_flyUpTime = 0;
		// Retry and next reload through LevelManager while this panel flies out and removes
		// itself.
		LevelManager.GetInstance().restartLevel();
	}
	public void handelNext(UIButton button){
		_flyUp = true;
		_flyUpTime = 0;
		LevelManager.GetInstance().nextLevel();
	}



}
