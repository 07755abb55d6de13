using UnityEngine;

public class PauseMenu : MonoBehaviour 
{
	public UIToolkit _endLevelToolkit;
	public UIToolkit _textToolkit;
	private UITextInstance _levelLabel;
	private UISprite _background;
	private UIButton _pause;
	private UIButton _play;
	private float _showStarsTimer;
	private bool _showingStars;
	private bool _firstUpdate = true;
	private UISprite[] _stars = new UISprite[3];


	// Use this for initialization
	void Start () 
	{
		float width = 480;
		if(UI.isHD)
		{
		   width = 800;
		}
		// Reference width is 480 or 800 in HD, so on an 800-wide HD screen scaleFactor is 1 and on
		// a 1600-wide one it is 2.
		float scaleFactor = Screen.width / width;
		//draw background
		UITextureInfo texInfo = _endLevelToolkit.textureInfoForFilename("background.png");
		Rect sourceRect = new Rect(0, 0, texInfo.frame.width, texInfo.frame.height);
		// Create a sprite instance, initialize it with a rect, depth and color.
		// Also pass in the uv rect from the atlas.
		// NOTE: the region rect and the position rect are not the same thing!
		_background = new UISprite(sourceRect, 12, texInfo.uvRect);
		_endLevelToolkit.addSprite( _background ); // Adds the game object and mesh renderer for this sprite to the toolkit.
		_background.scale = new Vector3(0.8f, 0.8f, 1) * scaleFactor;
		_background.positionFromCenter(0.1f, 0f);


		//manage level level
		UIText text = new UIText(_textToolkit, "UI/Text/prototype", "UI/Text/prototype.png");
        _levelLabel = text.addTextInstance(string.Empty + LevelManager.GetInstance().getCurrentLevel(), 0, 0, 1f, 1 );
		_levelLabel.parentUIObject = _background;
		_levelLabel.scale = new Vector3(scaleFactor, scaleFactor, 1);
		_levelLabel.positionFromCenter(-.42f, 0f );
		// Moves the text toolkit 10 units along negative z relative to the sprite toolkit.
		_textToolkit.transform.position -= Vector3.forward * 10;

		//draw pause title
		UITextureInfo pauseTitleInfo = _endLevelToolkit.textureInfoForFilename("pause.png");
		Rect pauseTitleRect = new Rect( 0, 0, pauseTitleInfo.frame.width, pauseTitleInfo.frame.height );
		UISprite pauseTitle = new UISprite( pauseTitleRect, 11, pauseTitleInfo.uvRect );
		_endLevelToolkit.addSprite( pauseTitle ); // Adds the game object and mesh renderer for this sprite to the toolkit.
		pauseTitle.parentUIObject = _background;
		pauseTitle.scale = new Vector3(0.8f, 0.8f, 1) * scaleFactor;
		pauseTitle.positionFromCenter(-.28f, 0f );


		//draw stars
		for(var i = 0; i < 3; i++)
		{
			UITextureInfo starOutlineInfo = _endLevelToolkit.textureInfoForFilename("star_outline.png");
			Rect starRect = new Rect(0,0,starOutlineInfo.frame.width, starOutlineInfo.frame.height);
			UISprite starSprite = new UISprite( starRect, 8, starOutlineInfo.uvRect );
			_endLevelToolkit.addSprite( starSprite ); // Adds the game object and mesh renderer for this sprite to the toolkit.
			starSprite.parentUIObject = _background;
			starSprite.scale = new Vector3(0.8f, 0.8f, 1) * scaleFactor;
			// The middle star sits at a different vertical offset from the two side stars; the
			// earned-star loop repeats these positions so each earned star covers its outline.
			if(i == 1)
			{
				starSprite.positionFromCenter( -.16f, -.26f + .25f * i);
			}
			else
			{
			   starSprite.positionFromCenter( -.06f, -.26f + .25f * i);
			}
		}

		//draw other stars
		for(var j = 0; j < 3; j++)
		{
			UITextureInfo starEarnedInfo = _endLevelToolkit.textureInfoForFilename("star_earned.png");
			Rect starRect = new Rect(0,0,starEarnedInfo.frame.width, starEarnedInfo.frame.height);
			// Depth 7 is lower than the outlines' 8, so an earned star sits over its outline at
			// the same position.
			UISprite starSprite = new UISprite( starRect, 7, starEarnedInfo.uvRect );
			_endLevelToolkit.addSprite( starSprite ); // Adds the game object and mesh renderer for this sprite to the toolkit.
			_stars[j] = starSprite;
			starSprite.parentUIObject = _background;
			starSprite.scale = new Vector3(0.8f, 0.8f, 1) * scaleFactor;
			if(j == 1)
			{
				starSprite.positionFromCenter( -.16f, -.26f + .25f * j);
			}
			else
			{
				starSprite.positionFromCenter( -.06f, -.26f + .25f * j);
			}
		}

		//draw level select
		UIButton levelSelectButton = UIButton.create(_endLevelToolkit, "levelSelect_up.png", "levelSelect_down.png", 0, 0); 
		levelSelectButton.parentUIObject = _background;
		levelSelectButton.positionFromCenter(.14f, -.26f);
		levelSelectButton.onTouchUpInside+= new System.Action<UIButton>(handelLevelSelect);
		levelSelectButton.scale = new Vector3(0.7f, 0.7f, 1) * scaleFactor;

		//draw retry
		UIButton retryButton = UIButton.create(_endLevelToolkit, "retry_up.png", "retry_down.png", 0, 0); 
		retryButton.parentUIObject = _background;
		retryButton.positionFromCenter(.14f, -.01f);
		retryButton.onTouchUpInside+= new System.Action<UIButton>(handelRetry);
		retryButton.scale = new Vector3(0.7f, 0.7f, 1) * scaleFactor;

		//draw pause button
		_pause = UIButton.create(_endLevelToolkit, "pause_up.png", "pause_down.png", 0, 0); 
		_pause.onTouchUpInside+= new System.Action<UIButton>(handelPause);
		// The pause and play buttons are not multiplied by scaleFactor and have no parent, unlike
		// the menu sprites, and both sit in the same bottom-left spot so only one is shown at a
		// time.
		_pause.scale = new Vector3(0.7f, 0.7f, 1);
		_pause.positionFromBottomLeft(0.01f, 0.01f);

		//draw play button
		_play = UIButton.create(_endLevelToolkit, "play_up.png", "play_down.png", 0, 0); 
		_play.onTouchUpInside+= new System.Action<UIButton>(handelPause);
		_play.scale = new Vector3(0.7f, 0.7f, 1);
		_play.positionFromBottomLeft(0.01f, 0.01f);
		_play.hidden = true;

		//hide thangs
		_background.hidden = true;
		_levelLabel.hidden = true;
		canPause(false);

	}

	// Update is called once per frame
	void Update () 
	{
		//handles setting the stars to only show for so long if we have just beaten the level
		if(_firstUpdate)
		{
			_firstUpdate = false;
		}
		if(_showingStars)
		{
			_showStarsTimer -= Time.deltaTime;
			// Once the timer runs out all three earned stars are hidden, whatever count showStars
			// was given.
			if(_showStarsTimer <= 0)
			{
				_showingStars = false;
			   for(int i = 2; i >= 0; i--)
				{
					_stars[i].hidden = true;
				}	
			}
		}
	}

	void updateStarCount()
	{
		// Stops the win-screen countdown so Update cannot hide the stars while the pause menu is
		// showing them.
		_showingStars = false;
		// Shows earned star i when more than i stars were found this round and hides it otherwise,
		// e.g. 1 star shows index 0 and hides indices 2 and 1.
		for(int i = 2; i >= 0; i--)
		{
			_stars[i].hidden = LevelManager.GetInstance().starsEarnedThisRound() <= i;
		}
	}
	void updateLevelLabel()
	{
		_levelLabel.text = string.Empty + LevelManager.GetInstance().getCurrentLevel();
	}

    //if back to level select, go to beginning
	public void handelLevelSelect( UIButton button ){
		Application.LoadLevel(0);
	}

	//restart the level
    public void handelRetry( UIButton button){
		// Restarting also closes the menu and leaves the pause button hidden until canPause(true)
		// is called.
		LevelManager.GetInstance().restartMidLevel();
		_pause.hidden = false;
		_play.hidden = true;
		_background.hidden = true;
		_levelLabel.hidden = true;
		canPause(false);
	}


	//handles the pausing and unpausing functions
	public void handelPause(UIButton button)
	{
		// Toggles state: when paused, restores the pause button and hides the menu; otherwise
		// opens the menu with the current level and star count.
		if(LevelManager.GetInstance().isPaused())
		{
			    _pause.hidden = false;
				_play.hidden = true;
				LevelManager.GetInstance().unPause();
			    _background.hidden = true;
				_levelLabel.hidden = true;
		}
		else
		{
			// Looks up the UI component on the parent before the menu opens.
			UI.instance = transform.parent.GetComponent<UI>();
		   updateLevelLabel();
		   _pause.hidden = true;
		   _play.hidden = false;
		   LevelManager.GetInstance().pause();
		   _background.hidden = false;
		   _levelLabel.hidden = false;
			updateStarCount();
		}

	}

	/// <summary>
	/// Shows or hides only the pause button; the play button and menu are left alone.
	/// </summary>
	public void canPause( bool canPause )
	{
		if(canPause)
		{
			_pause.hidden = false;
		}
		else
		{
			_pause.hidden = true;
		}
	}

	//handles telling the pause menu the stars earned this round so the win screen can show the right amount
	public void showStars(int stars)
	{
		// stars must be no more than 3, the length of _stars, or this throws; zero or negative
		// shows nothing but still starts the timer.
		for(int i = 0; i < stars; i++)
		{
			_stars[i].hidden = false;
		}
		_showingStars = true;
		// Seconds the earned stars stay visible before Update hides all three.
		_showStarsTimer = 4;
	}
}
