/*
 * Controls the last-touched-arrow sprite. The sprite starts fully transparent, tweens its material
 * color between the light-wall and normal-wall colors from ColorConfig, and passes fade in and out
 * to the pressed sprite under its grandparent.
 */
using UnityEngine;

using DG.Tweening;

public class LastTouchedArrow : MonoBehaviour {
    private SpriteRenderer sprite;

    private Color colorLightWall;
    private Color colorNormalWall;

    private PressedCubeSpriteScript pressedSprite;

    /// <summary>
    /// The optional delay lets callers stagger the 0.1 s color tween; SetColorToNormalWall works
    /// the same way.
    /// </summary>
    public void SetColorToLightWall(float delay = 0f) {
        sprite.material.DOColor(colorLightWall, 0.1f).SetDelay(delay);
    }

    public void SetColorToNormalWall(float delay = 0f) {
        sprite.material.DOColor(colorNormalWall, 0.1f).SetDelay(delay);
    }

    private void Awake() {
        // The search starts at the grandparent, so a PressedCubeSpriteScript must sit somewhere
        // below it for FadeIn and FadeOut to work.
        pressedSprite = transform.parent.parent.GetComponentInChildren<PressedCubeSpriteScript>();

        colorLightWall = ColorHelper.hexToColor(ColorConfig.LAST_PRESSED_ARROW_LIGHT_WALL);
        colorNormalWall = ColorHelper.hexToColor(ColorConfig.LAST_PRESSED_ARROW_NORMAL_WALL);

        sprite = GetComponent<SpriteRenderer>();
        // A zero-duration fade hides the sprite at once.
        sprite.DOFade(0f, 0f);
    }

    public void FadeIn() {
        pressedSprite.AnimateArrow();
    }

    public void FadeOut() {
        pressedSprite.KillAnimation();
    }

    void Start () {
		
	}

	void Update () {
		
	}
}
