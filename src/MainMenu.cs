/*
 * Runs the title screen and the level-select grid, each on its own UIToolkit. The two panels slide
 * horizontally between on-screen and off-screen positions recorded in Start. switchToState starts
 * a one-second slide, Update lerps the incoming and outgoing panels, and setState then snaps them
 * into place. Picking Start or an unlocked level destroys the "UI" object, tells LevelManager
 * which level to load, and retires the menu camera. Level-button stars and locks come from
 * PlayerPrefs and LevelManager.canPlayLevel.
 */
using UnityEngine;

public class MainMenu : MonoBehaviour {
    #region Ivars

    /// <summary>
    /// True during the one-second slide between panels. Most handlers ignore input while it is set.
    /// </summary>
    bool _sliding = false;
	public float _slideTime = 0f;
	private UIText _text;
	public cameraKiller _menuCam;
	public enum MenuState { MAIN_MENU, LEVEL_SELECT, OPTIONS }
	/// <summary>
	/// The state being switched to. It is set at the start of a slide.
	/// </summary>
	MenuState _uiState;
	/// <summary>
	/// The state being slid away from. setState makes it equal to the current state when a slide
	/// ends.
	/// </summary>
	MenuState _previousState;
	
	public UIToolkit _textToolKit;
	public UIToolkit _backgroundToolKit;
	public UIToolkit _titleToolKit;
	public UIToolkit _mainMenuToolKit;
	/// <summary>
	/// Where the main menu toolkit rests when visible. The off-screen copy is 1000 px times scale
	/// to the left.
	/// </summary>
	Vector3 _mainMenuOriginalPosition;
	Vector3 _mainMenuOffScreenPosition;
	public UIToolkit _levelMenuToolKit;
	Vector3 _levelMenuOriginalPosition;
	Vector3 _levelMenuOffScreenPosition;
	UIScrollableVerticalLayout _levelSelectContainer;

	/// <summary>
	/// Defers the first setState to Update, after every Start has run.
	/// </summary>
	bool _firstUpdate = true;

	/// <summary>
	/// Set by any drag of the level list, and cleared once the finger or mouse is released. Until
	/// then, a release over a button does not count as a click.
	/// </summary>
	bool _scrolledContainer = false;
    #endregion
    #region Start
    void Start () {
		LevelManager.GetInstance(); //to bring level manager in if we just run from level select
		// -1 is Unity's never-sleep value, so the screen stays on.
		Screen.sleepTimeout = -1;
		GameObject uICam = GameObject.Find ("UICamera");
		// Puts the menu camera where the UICamera is.
		_menuCam.transform.position = uICam.transform.position;
		float baseScreenWidth = 320f*1.5f;
		if(UI.isHD){
			baseScreenWidth = 320f*2.5f;
		}
		
		// Same reference width as the end-level menu: 480 px, or 800 px on HD.
		float scaleModifier = (Screen.width)/(baseScreenWidth);
		UIButton playButton =UIButton.create(_mainMenuToolKit, "start_up.png", "start_down.png", 0, 0);
		playButton.positionFromCenter(.3f, -.25f);
		playButton.scale = new Vector3(.8f,.8f,1f) * scaleModifier;
		playButton.onTouchUpInside += startGame;

		UIButton levelSelectButton =UIButton.create(_mainMenuToolKit, "levelSelect_up.png", "levelSelect_down.png", 0, 0);
		levelSelectButton.positionFromCenter(.3f, .25f);
		levelSelectButton.scale = new Vector3(.8f,.8f,1f) * scaleModifier;
		levelSelectButton.onTouchUpInside += selectLevel;
		
		_mainMenuOriginalPosition = _mainMenuToolKit.transform.position;
		_mainMenuOffScreenPosition = _mainMenuOriginalPosition + Vector3.left*1000f*scaleModifier;

		//title
		UITextureInfo titleInfo = _titleToolKit.textureInfoForFilename("logo.png");
		Rect rect = new Rect(0f,0f,
		                     titleInfo.frame.width,titleInfo.frame.height);
		UISprite titleSprite = new UISprite(rect,5,titleInfo.uvRect);
		_titleToolKit.addSprite(titleSprite);
		// Moves the title toolkit 10 units along -z, offsetting it from the other toolkits.
		_titleToolKit.transform.position -= Vector3.forward*10;
		if(UI.isHD){
			titleSprite.scale = new Vector3(.5f*scaleModifier,.5f*scaleModifier,1);
			titleSprite.positionFromCenter(-0.06f,0);
		}else{
			titleSprite.scale = new Vector3(1*scaleModifier,1*scaleModifier,1);
			titleSprite.positionFromCenter(-0.06f,0);
		}
		
		//Level select
		_levelSelectContainer = new UIScrollableVerticalLayout(15);
		_levelSelectContainer.alignMode = UIAbstractContainer.UIContainerAlignMode.Left;
		_levelSelectContainer.positionFromTopLeft(0, .05f);
		_levelSelectContainer.setSize(Screen.width, Screen.height);
		
		_text = new UIText(_textToolKit, "UI/Text/prototype", "UI/Text/prototype.png");
		// Parenting the text toolkit to the level toolkit makes the level numbers slide with the
		// level buttons.
		_textToolKit.transform.parent = _levelMenuToolKit.transform;
		// Builds 25 rows of 4, for levels 1 to 100. Row a starts at level a*4+1, so row 2 holds 9,
		// 10, 11 and 12.
		for(int a = 0; a<25; a++){
			int level = a*4+1;
			UIButton button =makeLevelButton(level,scaleModifier);
			_levelSelectContainer.addChild(button);
			for(int i = 0; i<3 ; i++){
				int levelOnRow = a*4+i+2;
				UIButton button1 =makeLevelButton(levelOnRow,scaleModifier);
				// Only the first button of each row joins the scroll container. The other three
				// hang off it and scroll with it.
				button1.parentUIObject = button;
				button1.positionFromLeft((i+1)*1.25f);
				// On HD the spacing is 1, replacing the 1.25 set just above.
				if(UI.isHD){
					button1.positionFromLeft((i+1)*1f);
				}
			}
		}
		// The list stays hidden until switchToState opens level select.
		_levelSelectContainer.hidden = true;
		_levelSelectContainer.onLayoutDragged += movedLevelContainer;
		_levelMenuOriginalPosition = _levelMenuToolKit.transform.position;
		_levelMenuOffScreenPosition = _levelMenuOriginalPosition + Vector3.right*1000f*scaleModifier;
		
		//DO AFTER LEVEL CONTAINER!
		UITextureInfo backMatteTop = _backgroundToolKit.textureInfoForFilename("back_matte_top.png");
		Rect topRect = new Rect(0f,0f,
		                     backMatteTop.frame.width,backMatteTop.frame.height);
		UISprite backMatteTopSprite = new UISprite(topRect,12,backMatteTop.uvRect);
		_backgroundToolKit.addSprite(backMatteTopSprite);
		
		UITextureInfo backMatteBot = _backgroundToolKit.textureInfoForFilename("back_matte_bot.png");
		Rect botRect = new Rect(0f,0f,
		                        backMatteBot.frame.width,backMatteBot.frame.height);
		UISprite backMatteBotSprite = new UISprite(botRect,12,backMatteBot.uvRect);
		_backgroundToolKit.addSprite(backMatteBotSprite);

		backMatteTopSprite.scale = new Vector3(1*scaleModifier,1*scaleModifier,1);
		backMatteBotSprite.scale = new Vector3(1*scaleModifier,1*scaleModifier,1);
		backMatteTopSprite.positionFromCenter(0,0);
		// Puts the bottom matte one top-matte height below centre, in scaled pixels. On HD that
		// distance is halved.
		backMatteBotSprite.pixelsFromCenter((int)(backMatteTop.frame.height*scaleModifier),0);

		if(UI.isHD){
			backMatteBotSprite.pixelsFromCenter((int)(backMatteTop.frame.height*scaleModifier*.5f),0);
		}

		_textToolKit.transform.position -= Vector3.forward*10;
	}

	#endregion

	private UIButton makeLevelButton(int level, float scaleModifier){
		
		// Random.Range with ints excludes the upper bound, so the button art is variant 1, 2 or 3.
		int selectedLevelImage = Random.Range(1, 4);
		UIButton button = UIButton.create(_levelMenuToolKit, "level_up_"+ selectedLevelImage + ".png", "level_down_"+ selectedLevelImage + ".png", 0, 0, 3);
		button.scale = new Vector3(.7f*scaleModifier,.7f*scaleModifier,1);
		// clickOnLevel reads the level number back from userData.
		button.userData = level;
		button.onTouchUpInside += clickOnLevel;
		
		UITextInstance i = _text.addTextInstance("" + level, 0, 0, 1.0f, 2);
		i.parentUIObject = button;
		i.scale = new Vector3(scaleModifier,scaleModifier,1);
		i.positionFromCenter(-.2f,-.02f*scaleModifier);
		
		// Playable levels get three outlines plus the saved number of earned stars, using the same
		// slot layout as the end-level menu. Other levels get a lock icon.
		if(LevelManager.GetInstance().canPlayLevel(level)){
			for(int a = 0; a<3; a++){
				UITextureInfo starOutlineInfo = _levelMenuToolKit.textureInfoForFilename("star_outline.png");
				Rect starRect = new Rect(0f,0f,
				                         starOutlineInfo.frame.width,starOutlineInfo.frame.height);
				UISprite starSprite = new UISprite(starRect,1,starOutlineInfo.uvRect);
				_levelMenuToolKit.addSprite(starSprite);
				starSprite.parentUIObject = button;
				starSprite.scale = new Vector3(.5f*scaleModifier,.5f*scaleModifier,1f);
				if(a==1){
					starSprite.positionFromCenter(.25f,-.27f+.25f*a);
				}else{
					starSprite.positionFromCenter(.15f,-.27f+.25f*a);
				}
			}
			
			for(int a = 0; a < PlayerPrefs.GetInt("Level" + level + "Stars", 0); a++){
				UITextureInfo starEarnedInfo = _levelMenuToolKit.textureInfoForFilename("star_earned.png");
				Rect starRect = new Rect(0f,0f,
				                         starEarnedInfo.frame.width,starEarnedInfo.frame.height);
				UISprite starSprite = new UISprite(starRect,0,starEarnedInfo.uvRect);
				_levelMenuToolKit.addSprite(starSprite);
				starSprite.parentUIObject = button;
				starSprite.scale = new Vector3(.5f*scaleModifier,.5f*scaleModifier,1f);
				if(a==1){
					starSprite.positionFromCenter(.25f,-.27f+.25f*a);
				}else{
					starSprite.positionFromCenter(.15f,-.27f+.25f*a);
				}
			}
		}else{
			UITextureInfo starEarnedInfo = _levelMenuToolKit.textureInfoForFilename("lock.png");
			Rect starRect = new Rect(0f,0f,
			                         starEarnedInfo.frame.width,starEarnedInfo.frame.height);
			UISprite starSprite = new UISprite(starRect,0,starEarnedInfo.uvRect);
			_levelMenuToolKit.addSprite(starSprite);
			starSprite.parentUIObject = button;
			starSprite.scale = new Vector3(.7f*scaleModifier,.7f*scaleModifier,1f);
			starSprite.positionFromCenter(0,0);
		}

		return button;
	}
	
	#region Update
	void Update () {
		if(_firstUpdate){
			// The first frame snaps the main menu on-screen and the level menu off-screen.
			setState(MenuState.MAIN_MENU);
			_firstUpdate = false;
		}
		if(_scrolledContainer){
			// In the editor, a mouse-up ends the drag. On a device, the drag ends once no touches
			// remain.
			if(Application.isEditor && Input.GetMouseButtonUp(0)){
				_scrolledContainer = false;
			}else if(!Application.isEditor && Input.touchCount==0){
				_scrolledContainer = false;
			}
		}
		if(_sliding){ //this feels weird, didnt have time to figure out something better
			// Vector3.Lerp clamps t, so both panels finish their move after one second.
			_slideTime+=Time.deltaTime;
			switch(_uiState){
			case MenuState.MAIN_MENU:
				_mainMenuToolKit.transform.position= Vector3.Lerp(_mainMenuOffScreenPosition,_mainMenuOriginalPosition,_slideTime);
				break;
			case MenuState.OPTIONS:
				break;
			case MenuState.LEVEL_SELECT:
				_levelMenuToolKit.transform.position= Vector3.Lerp(_levelMenuOffScreenPosition,_levelMenuOriginalPosition,_slideTime);
				break;
			}
			switch(_previousState){
			case MenuState.MAIN_MENU:
				_mainMenuToolKit.transform.position= Vector3.Lerp(_mainMenuOriginalPosition,_mainMenuOffScreenPosition,_slideTime);
				break;
			case MenuState.OPTIONS:
				break;
			case MenuState.LEVEL_SELECT:
				_levelMenuToolKit.transform.position= Vector3.Lerp(_levelMenuOriginalPosition,_levelMenuOffScreenPosition,_slideTime);
				break;
			}
			// setState then snaps to the final positions and records the new state as the previous
			// state for the next slide.
			if(_slideTime>=1f){
				setState(_uiState);
				_sliding=false;
			}
			
		}
		// The background follows the list's scroll at half rate.
		_backgroundToolKit.transform.position = Vector3.down*(_levelSelectContainer.GetTop()*.5f);
		HandleBackButton();
	}

	private void HandleBackButton(){
		if(Input.GetKeyDown(KeyCode.Escape)){
			// Escape goes back to the main menu from any other state, or quits from the main menu.
			// Both are ignored mid-slide.
			if( (_uiState != MenuState.MAIN_MENU) && !_sliding){
				switchToState(MenuState.MAIN_MENU);
			}
			else if(_uiState == MenuState.MAIN_MENU && !_sliding){
				Application.Quit();
			}
		}
	}
#endregion

	public void setState(MenuState state){
		_previousState = state;
		switch(state){
		case MenuState.MAIN_MENU:
			_mainMenuToolKit.transform.position= _mainMenuOriginalPosition;
			_levelMenuToolKit.transform.position= _levelMenuOffScreenPosition;
			// Hiding the list here, after the slide, keeps it visible while it slides away.
			_levelSelectContainer.hidden= true;
			break;
		case MenuState.OPTIONS:
			break;
		case MenuState.LEVEL_SELECT:
			_levelMenuToolKit.transform.position= _levelMenuOriginalPosition;
			_mainMenuToolKit.transform.position= _mainMenuOffScreenPosition;
			
			break;
		}
	}

	private void switchToState(MenuState state){
			// Records the target and restarts the slide clock. Update does the movement.
			_uiState = state;
			_sliding= true;
			_slideTime = 0;
		switch(state){
		case MenuState.MAIN_MENU:
			_mainMenuToolKit.enabled = true;
			break;
		case MenuState.OPTIONS:
			break;
		case MenuState.LEVEL_SELECT:
			// The list is unhidden before the slide so it is visible as it slides in.
			_levelSelectContainer.hidden = false;
			break;
		}

	}

	public void startGame(UIButton button){
		if(_uiState==MenuState.MAIN_MENU && !_sliding){
			// The menu's UI object is destroyed before the level loads additively.
			GameObject g = GameObject.Find("UI");
			Destroy(g);
			// Continue starts at the level after the last beaten one, or level 1 with no save; once the
			// last built level is beaten, it replays that one.
			LevelManager.GetInstance().initilizeLevel(Mathf.Min(PlayerPrefs.GetInt("LastLevelBeat", 0)+1, Application.levelCount-1));
			// Flags the menu camera to be killed and moves it 1000 units down.
			_menuCam._kill=true;
			_menuCam.transform.position += Vector3.down*1000f;
		}
	}

	public void selectLevel(UIButton button){
		if(_uiState==MenuState.MAIN_MENU){
			switchToState(MenuState.LEVEL_SELECT);
		}
	}

	public void options(UIButton button){
		if(_uiState==MenuState.MAIN_MENU){
			switchToState(MenuState.OPTIONS);
		}
	}

	public void clearSaveData(UIButton button){
		// Wiping save data only takes effect in the options state.
		if(_uiState==MenuState.OPTIONS){
			PlayerPrefs.DeleteAll();
		}
	}

	public void unlockAllLevels(UIButton button){
		// Marks levels 0 to 100 as done, so canPlayLevel opens every built level up to 101.
		for(int a = 0; a<= 100; a++){ //beat 100 levels to unlock all
			PlayerPrefs.SetInt("Level" + a + "Done", 1);
		}
	}

	public void pageBack(UIButton button){
		if(_uiState!=MenuState.MAIN_MENU && !_sliding){
			switchToState(MenuState.MAIN_MENU);
		}
	}

	public void clickOnLevel(UIButton button){ //some jank timing issues when switching states
		// Ignores clicks outside level select and releases that end a list drag.
		if(_uiState==MenuState.LEVEL_SELECT && !_scrolledContainer){
			int level = (int)button.userData;
			if(LevelManager.GetInstance().canPlayLevel(level)){
				GameObject g = GameObject.Find("UI");
				Destroy(g);
				LevelManager.GetInstance().initilizeLevel(level);
				_menuCam._kill=true;
				_menuCam.transform.position += Vector3.down*1000f;
			}else{
				// Locked levels only log their number.
				Debug.Log(button.userData);
			}
		}
	}

	public void movedLevelContainer(float currentY){
		_scrolledContainer = true;
	}
}
