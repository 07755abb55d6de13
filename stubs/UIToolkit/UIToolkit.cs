// Small working replacement for the UI library the menus use, written from its callers in src/:
// sprites, buttons and text placed in screen pixels (top-left origin), touches that tap buttons
// and scroll the level list. Images are the placeholders under Resources/. Not the original library.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;

public class UI : MonoBehaviour
{
	public static UI instance;
	public static bool isHD;
}

public class UITextureInfo
{
	public Rect frame;
	/// <summary>Where the image sits in the toolkit's atlas; it names the image.</summary>
	public Rect uvRect;
}

/// <summary>Anything placed on screen: sprites, buttons, text and containers.</summary>
public class UIObject
{
	Func<Rect, Vector2, Vector2> _place = (parent, size) => new Vector2(parent.x, parent.y);
	public UIObject parentUIObject;
	public Vector3 scale = Vector3.one;
	public bool hidden;
	public object userData;
	internal UIToolkit toolkit;
	internal virtual Vector2 baseSize { get { return new Vector2(0, 0); } }

	/// <summary>Shown only when neither it nor any parent is hidden.</summary>
	public bool shown { get { return !hidden && (parentUIObject == null || parentUIObject.shown); } }

	/// <summary>On screen, in pixels from the top left; a toolkit's transform moves its objects.</summary>
	public Rect screenRect
	{
		get
		{
			Vector2 size = new Vector2(baseSize.x * scale.x, baseSize.y * scale.y);
			Vector2 at = Place(ParentRect(), size);
			return new Rect(at.x, at.y, size.x, size.y);
		}
	}

	Rect ParentRect()
	{
		if (parentUIObject != null) return parentUIObject.screenRect;
		Vector3 offset = toolkit != null ? toolkit.transform.position : Vector3.zero;
		return new Rect(offset.x, -offset.y, Screen.width, Screen.height);
	}

	internal float height { get { return baseSize.y * scale.y; } }

	Vector2 Place(Rect parent, Vector2 size)
	{
		UIAbstractContainer container = parentUIObject as UIAbstractContainer;
		return container != null ? container.PlaceChild(this, parent, size) : _place(parent, size);
	}

	internal void At(float x, float y) { _place = (p, s) => new Vector2(p.x + x, p.y + y); }

	public void positionFromCenter(float percentFromTop, float percentFromLeft)
	{
		_place = (p, s) => new Vector2(p.x + p.width * (.5f + percentFromLeft) - s.x / 2, p.y + p.height * (.5f + percentFromTop) - s.y / 2);
	}

	public void positionFromTopLeft(float percentFromTop, float percentFromLeft)
	{
		_place = (p, s) => new Vector2(p.x + p.width * percentFromLeft, p.y + p.height * percentFromTop);
	}

	/// <summary>A fraction of the parent's width from its left edge, level with its top.</summary>
	public void positionFromLeft(float percentFromLeft)
	{
		_place = (p, s) => new Vector2(p.x + p.width * percentFromLeft, p.y);
	}

	public void positionFromBottomLeft(float percentFromBottom, float percentFromLeft)
	{
		_place = (p, s) => new Vector2(p.x + p.width * percentFromLeft, p.y + p.height * (1 - percentFromBottom) - s.y);
	}

	public void pixelsFromCenter(int pixelsFromTop, int pixelsFromLeft)
	{
		_place = (p, s) => new Vector2(p.x + p.width / 2 + pixelsFromLeft - s.x / 2, p.y + p.height / 2 + pixelsFromTop - s.y / 2);
	}
}

public class UISprite : UIObject
{
	readonly Rect _frame;
	public readonly int depth;
	public readonly Rect uvFrame;

	public UISprite(Rect frame, int depth, Rect uvFrame)
	{
		_frame = frame;
		this.depth = depth;
		this.uvFrame = uvFrame;
	}

	internal override Vector2 baseSize { get { return new Vector2(_frame.width, _frame.height); } }
	public string imageName { get { return UIToolkit.ImageAt(uvFrame); } }
}

public class UIButton : UISprite
{
	public event Action<UIButton> onTouchUpInside;
	public readonly string highlightedImageName;

	UIButton(UITextureInfo info, int depth, string highlighted) : base(info.frame, depth, info.uvRect) { highlightedImageName = highlighted; }

	public static UIButton create(UIToolkit manager, string filename, string highlightedFilename, int xPos, int yPos)
	{
		return create(manager, filename, highlightedFilename, xPos, yPos, 1);
	}

	public static UIButton create(UIToolkit manager, string filename, string highlightedFilename, int xPos, int yPos, int depth)
	{
		manager.textureInfoForFilename(highlightedFilename);
		UIButton button = new UIButton(manager.textureInfoForFilename(filename), depth, highlightedFilename);
		manager.addSprite(button);
		button.At(xPos, yPos);
		return button;
	}

	internal void TouchUpInside() { if (onTouchUpInside != null) onTouchUpInside(this); }
}

public class UIText
{
	readonly UIToolkit _manager;

	/// <summary>Needs no font file: every glyph is GlyphWidth by GlyphHeight pixels.</summary>
	public UIText(UIToolkit manager, string fontName, string textureName) { _manager = manager; }

	public UITextInstance addTextInstance(string text, float xPos, float yPos, float scale, int depth)
	{
		UITextInstance instance = new UITextInstance(text, scale, depth) { toolkit = _manager };
		instance.At(xPos, yPos);
		_manager.texts.Add(instance);
		return instance;
	}
}

public class UITextInstance : UIObject
{
	public const int GlyphWidth = 10, GlyphHeight = 16;
	readonly float _textScale;
	public readonly int depth;
	public string text;

	internal UITextInstance(string text, float textScale, int depth) { this.text = text; _textScale = textScale; this.depth = depth; }
	internal override Vector2 baseSize { get { return new Vector2(text.Length * GlyphWidth * _textScale, GlyphHeight * _textScale); } }
}

public class UIAbstractContainer : UIObject
{
	public enum UIContainerAlignMode { Left, Center }
	public UIContainerAlignMode alignMode;
	protected readonly List<UIObject> _children = new List<UIObject>();
	readonly int _spacing;
	Vector2 _size;

	public UIAbstractContainer(int spacing) { _spacing = spacing; }
	internal override Vector2 baseSize { get { return _size; } }
	public void setSize(float width, float height) { _size = new Vector2(width, height); }

	public void addChild(UIObject child)
	{
		if (toolkit == null) toolkit = child.toolkit;
		child.parentUIObject = this;
		_children.Add(child);
	}

	internal float contentHeight { get { return _children.Sum(c => c.height + _spacing); } }
	internal virtual float scrollTop { get { return 0; } }

	/// <summary>Children stand one under another, spacing pixels apart, from the top plus the scroll.</summary>
	internal Vector2 PlaceChild(UIObject child, Rect parent, Vector2 size)
	{
		float y = parent.y + scrollTop + _children.TakeWhile(c => c != child).Sum(c => c.height + _spacing);
		float x = alignMode == UIContainerAlignMode.Left ? parent.x : parent.x + (parent.width - size.x) / 2;
		return new Vector2(x, y);
	}
}

public class UIScrollableVerticalLayout : UIAbstractContainer
{
	internal static readonly List<UIScrollableVerticalLayout> all = new List<UIScrollableVerticalLayout>();
	public event Action<float> onLayoutDragged;
	float _top;

	public UIScrollableVerticalLayout(int spacing) : base(spacing) { all.Add(this); }

	/// <summary>How far the list is scrolled: 0 at the top, negative as it scrolls up.</summary>
	public float GetTop() { return _top; }
	internal override float scrollTop { get { return _top; } }

	internal void Drag(float pixels)
	{
		_top = Mathf.Clamp(_top + pixels, Math.Min(0, height - contentHeight), 0);
		if (onLayoutDragged != null) onLayoutDragged(_top);
	}
}

public class UIToolkit : MonoBehaviour
{
	static readonly Dictionary<string, UITextureInfo> atlas = new Dictionary<string, UITextureInfo>();
	static float atlasHeight;
	static int touchFrame = -1;
	static readonly Dictionary<int, Vector2> lastTouch = new Dictionary<int, Vector2>();
	public readonly List<UISprite> sprites = new List<UISprite>();
	public readonly List<UITextInstance> texts = new List<UITextInstance>();

	/// <summary>Reads the image's size from its placeholder under Resources/.</summary>
	public UITextureInfo textureInfoForFilename(string filename)
	{
		// Sizes come from each image's own PNG header, and each new image is stacked below the
		// last in an invented atlas, which ImageAt later reads back by its y. The library instead
		// reads frames from its texture atlas data.
		if (atlas.TryGetValue(filename, out UITextureInfo known)) return known;
		string path = Path.Combine(AppContext.BaseDirectory, "Resources", filename);
		if (!File.Exists(path)) throw new FileNotFoundException("Missing image " + filename, path);
		byte[] png = File.ReadAllBytes(path);
		int width = png[16] << 24 | png[17] << 16 | png[18] << 8 | png[19], height = png[20] << 24 | png[21] << 16 | png[22] << 8 | png[23];
		UITextureInfo info = new UITextureInfo { frame = new Rect(0, 0, width, height), uvRect = new Rect(0, atlasHeight, width, height) };
		atlasHeight += height;
		return atlas[filename] = info;
	}

	internal static string ImageAt(Rect uv) { return atlas.First(a => a.Value.uvRect.y == uv.y).Key; }

	public void addSprite(UISprite sprite)
	{
		sprite.toolkit = this;
		sprites.Add(sprite);
	}

	public void showAllSprites() { foreach (UISprite s in sprites) s.hidden = false; }

	void Update()
	{
		if (touchFrame == Time.frameCount) return;
		touchFrame = Time.frameCount;
		List<UIToolkit> toolkits = Engine.FindObjectsOfType<UIToolkit>();
		UIScrollableVerticalLayout.all.RemoveAll(c => c.toolkit == null);
		foreach (Touch touch in Input.touches)
		{
			Vector2 at = new Vector2(touch.position.x, Screen.height - touch.position.y);
			if (touch.phase == TouchPhase.Moved && lastTouch.TryGetValue(touch.fingerId, out Vector2 last))
				foreach (UIScrollableVerticalLayout list in UIScrollableVerticalLayout.all.ToList())
					if (list.shown && list.screenRect.Contains(at)) list.Drag(at.y - last.y);
			lastTouch[touch.fingerId] = at;
			if (touch.phase != TouchPhase.Ended) continue;
			lastTouch.Remove(touch.fingerId);
			UIButton hit = toolkits.SelectMany(t => t.sprites).OfType<UIButton>().Where(b => b.shown && b.screenRect.Contains(at))
				.OrderBy(b => b.depth).FirstOrDefault();
			if (hit != null) hit.TouchUpInside();
		}
	}
}
