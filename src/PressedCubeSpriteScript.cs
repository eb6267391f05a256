/*
 * Drives one arrow sprite on a pressed cube: it fades the sprite in and out, pulses it, and tints
 * its material. The tint depends on whether the sprite's rounded forward vector equals the
 * rightWall direction. isSpriteChangeLocked is set by AnimateArrow and cleared by KillAnimation.
 * While it is set, fades and immediate tints are skipped, but currentColor and currentArrowColor
 * are still recorded so KillAnimation and AnimateArrow can apply them later. During a rotation,
 * the caller feeds tester directions into UpdateWallColorOnRotation, which only acts if
 * lastForwardPosition was refreshed beforehand by UpdateWallColor or UpdateLastForwardPosition.
 */
using UnityEngine;
using System.Collections;
using DG.Tweening;
using DarkTonic.MasterAudio;

public class PressedCubeSpriteScript : MonoBehaviour {

    /// <summary>
    /// The forward direction that counts as facing the highlighted wall; each rounded component
    /// must equal its constant exactly for the light colors to be chosen.
    /// </summary>
    private float rightWallX = 0.7f;
    private float rightWallY = 0.5f;
    private float rightWallZ = -0.5f;

    private float rightWallTesterX = 0.7f;
    private float rightWallTesterY = -0.5f;
    private float rightWallTesterZ = 0.5f;

    private float leftFrontWallX = -0.7f;
    private float leftFrontWallY = 0.5f;
    private float leftFrontWallZ = -0.5f;

    private SpriteRenderer sprite;

    private Color colorNormalWall;
    private Color colorLightWall;

    private Color currentArrowColor;
    private Color colorArrowLight;
    private Color colorArrowNormal;

    // Use this for initialization
    void Awake() {

        // Local x 0.32 is the resting place; AnimateArrow moves the sprite to 0.11 and
        // KillAnimation puts it back at 0.32.
        Vector3 newArrowPos = transform.localPosition;
        newArrowPos.x = 0.32f;
        transform.localPosition = newArrowPos;

		guzik = GetComponentInParent<Guzik>();

        sprite = GetComponent<SpriteRenderer>();

        // A zero-duration fade sets alpha to 0 at once, so the sprite starts hidden.
        sprite.DOFade(0f, 0);

        // Looked up through the parent, so the arrow can be a sibling; it may be null, and every
        // use checks for that.
        lastTouchedArrow = transform.parent.GetComponentInChildren<LastTouchedArrow>();

        //Initial normal color
        colorNormalWall = ColorHelper.hexToColor(ColorConfig.PRESSED_SPRITE_WHITE);
        //Initial light color
        colorLightWall = ColorHelper.hexToColor(ColorConfig.PRESSED_SPRITE_BLUE);

		colorArrowNormal = ColorHelper.hexToColor (ColorConfig.FIRST_ARROW_PRESSED_SPRITE_HIGHLIGHT_NORMAL);
		colorArrowLight = ColorHelper.hexToColor (ColorConfig.FIRST_ARROW_PRESSED_SPRITE_HIGHLIGHT_LIGHT);
    }

    /// <summary>
    /// Only the wall colors change; currentColor keeps its old value until one of the wall-color
    /// methods runs again.
    /// </summary>
    public void ChangeToRed() {

        colorNormalWall = ColorHelper.hexToColor(ColorConfig.PRESSED_SPRITE_LIGHT_RED);
        colorLightWall = ColorHelper.hexToColor(ColorConfig.PRESSED_SPRITE_RED);
    }

    /// <summary>
    /// While true, FadeIn, FadeOut and the non-delayed wall tints do nothing, which lets the
    /// AnimateArrow highlight stay visible.
    /// </summary>
    public bool isSpriteChangeLocked = false;

    /// <summary>
    /// Runs once per lock; repeated calls do nothing until KillAnimation or
    /// OnCompleteAnimateArrowBack clears the flag.
    /// </summary>
    public void AnimateArrow() {

        if (!isSpriteChangeLocked) {

            isSpriteChangeLocked = true;

            Vector3 newArrowPos = transform.localPosition;
            newArrowPos.x = 0.11f;
            transform.localPosition = newArrowPos;

            transform.DOPunchScale(Vector3.one * 0.1f, 0.1f, 0, 0);

            // currentArrowColor is set by the wall-color methods; before any of them runs it is
            // the default Color, all zeros.
            sprite.material.DOColor(currentArrowColor, 0.1f);

            // This kills tweens targeting the sprite (fades) but not the material color tween
            // above, which targets the material.
            sprite.DOKill(false);
            //Show arrow for rotating appropriate wall
            sprite.DOFade(1f, 0.2f);
        }
    }

    /// <summary>
    /// Clearing the lock first is required, or the AnimateArrow call would be ignored.
    /// </summary>
    void OnCompleteAnimateArrowBack() {

        isSpriteChangeLocked = false;
        AnimateArrow();
    }

    /// <summary>
    /// Fades to 0.3 over one second and then restarts the arrow animation through the completion
    /// callback.
    /// </summary>
    void AnimateArrowBack() {
        sprite.DOFade(0.3f, 1f).OnComplete(OnCompleteAnimateArrowBack);
    }

    /// <summary>
    /// The wall color last chosen, restored by KillAnimation.
    /// </summary>
    private Color currentColor;
	private Guzik guzik;

    public void KillAnimation() {

        // Cleared before FadeIn/FadeOut below, since both return early while the lock is set.
        isSpriteChangeLocked = false;

        sprite.DOKill(false);

        Vector3 newArrowPos = transform.localPosition;
        newArrowPos.x = 0.32f;
        transform.localPosition = newArrowPos;

        sprite.material.DOColor(currentColor, 0.1f);

		if (guzik.IsPressed()) {
			FadeIn ();
		} else {
			FadeOut ();
		}
    }

    public void FadeIn() {

        if (isSpriteChangeLocked) return;

        sprite.DOKill(false);
        sprite.DOFade(1f, 0.2f);
    }

    /// <summary>
    /// Example, delay 0.5: at 0.45 s the coroutine kills the still-waiting delayed fade and starts
    /// FadeIn's 0.2 s fade. The punch targets the transform, so it survives that kill.
    /// </summary>
    public void Blink(float delay) {

        StartCoroutine(KillSpriteAnimationCO(delay));
        sprite.DOFade(1f, 0.1f).SetDelay(delay);

        //Disable punch for last level (for now) because the change colors animation doesn't play!
        if (!SolutionManager.Get().IsLastLevel()) {
            transform.DOPunchScale(Vector3.one * 0.6f, 0.2f, 0, 0).SetDelay(delay);
        }
    }

    IEnumerator KillSpriteAnimationCO(float delay) {
        yield return new WaitForSeconds(delay - 0.05f);
        sprite.DOKill(false);
        FadeIn();
    }

    /// <summary>
    /// The color tween is delayed and then calls FadeIn, which still respects the lock.
    /// </summary>
    public void ChangeColor(float delay, Color color, bool withSound) {

        if (withSound) {
            StartCoroutine(PlayChangeColorSoundCO(delay));
        }

        sprite.material.DOColor(color, 0.2f).SetDelay(delay).OnComplete(FadeIn);
    }

    IEnumerator PlayChangeColorSoundCO(float delay) {
        yield return new WaitForSeconds(delay);
        //Play sound
        MasterAudio.PlaySound(AudioConfig.CLICK_KLOCKI_2, 0.5f, 1f + delay / 5f);
        MasterAudio.PlaySound(AudioConfig.CLICK_LEVEL_FINISH, 0.3f, 2f);
    }

    public void FadeOut() {

        if (isSpriteChangeLocked) return;

        sprite.DOKill(false);
        sprite.DOFade(0f, 0.2f);
    }

    /// <summary>
    /// Forward vector recorded before a rotation; rotation updates compare against it to find which
    /// tester side belongs to this arrow.
    /// </summary>
    public Vector3 lastForwardPosition;
    public Vector3 currentForwardPosition;

    private LastTouchedArrow lastTouchedArrow;

	/// <summary>
	/// The rotator calls this for every tester side. It only acts when the side's previous forward
	/// matches this arrow's stored forward, both rounded. It then colors by where that side will
	/// face after the turn. The 0.15 s delay shifts the change into the rotation.
	/// </summary>
	public void UpdateWallColorOnRotation(Vector3 newForwardFromTester, Vector3 lastForwardFromTester) {

        Vector3 lastForwardRounded = new Vector3(MathHelper.Round(lastForwardPosition.x, 1), MathHelper.Round(lastForwardPosition.y, 1), MathHelper.Round(lastForwardPosition.z, 1));

        Vector3 lastForwardFromTesterRounded = new Vector3(MathHelper.Round(lastForwardFromTester.x, 1), MathHelper.Round(lastForwardFromTester.y, 1), MathHelper.Round(lastForwardFromTester.z, 1));

        if (lastForwardRounded.x.Equals(MathHelper.Round(lastForwardFromTesterRounded.x, 1)) && lastForwardRounded.y.Equals(MathHelper.Round(lastForwardFromTesterRounded.y, 1)) && lastForwardRounded.z.Equals(MathHelper.Round(lastForwardFromTesterRounded.z, 1))) {

            Vector3 newForwardFromTesterRounded = new Vector3(MathHelper.Round(newForwardFromTester.x, 1), MathHelper.Round(newForwardFromTester.y, 1), MathHelper.Round(newForwardFromTester.z, 1));

            if (newForwardFromTesterRounded.x.Equals(rightWallX) && newForwardFromTesterRounded.y.Equals(rightWallY) && newForwardFromTesterRounded.z.Equals(rightWallZ)) {

                if (!isSpriteChangeLocked) {
                    sprite.material.DOColor(colorLightWall, 0.1f).SetDelay(0.15f);
                }

                currentColor = colorLightWall;
                currentArrowColor = colorArrowLight;

                if (lastTouchedArrow != null) {

                    lastTouchedArrow.SetColorToLightWall(0.15f);
                }
            } else {

                if (lastTouchedArrow != null) {
                 
                    lastTouchedArrow.SetColorToNormalWall(0.15f);
                }

                currentColor = colorNormalWall;

                currentArrowColor = colorArrowNormal;

                if (!isSpriteChangeLocked) {
                    sprite.material.DOColor(colorNormalWall, 0.1f).SetDelay(0.15f);
                }
            }
        }
    }

	/// <summary>
	/// Compares the stored forward with the current one and returns if they match. Otherwise it
	/// flips the color: if the stored forward was the right wall, it goes to normal, and any other
	/// stored direction goes to light. LastTouchedArrow is left alone.
	/// </summary>
	public void UpdateWallColorOnRotation() {

        Vector3 lastForwardRounded = new Vector3(MathHelper.Round(lastForwardPosition.x, 1), MathHelper.Round(lastForwardPosition.y, 1), MathHelper.Round(lastForwardPosition.z, 1));

        //IMPORTANT for accurate displaying:
        if (lastForwardRounded.x.Equals(MathHelper.Round(transform.forward.x, 1)) && lastForwardRounded.y.Equals(MathHelper.Round(transform.forward.y, 1)) && lastForwardRounded.z.Equals(MathHelper.Round(transform.forward.z, 1))) {
            return; //If same, do not update colors
        }

        if (lastForwardRounded.x.Equals(rightWallX) && lastForwardRounded.y.Equals(rightWallY) && lastForwardRounded.z.Equals(rightWallZ)) {

            if (!isSpriteChangeLocked) {
                sprite.material.DOColor(colorNormalWall, 0.1f).SetDelay(0.15f);
            }

            currentColor = colorNormalWall;
            currentArrowColor = colorArrowNormal;

        } else {

            if (!isSpriteChangeLocked) {
                sprite.material.DOColor(colorLightWall, 0.1f).SetDelay(0.15f);
            }

            currentColor = colorLightWall;
            currentArrowColor = colorArrowLight;

        }
    }

    /// <summary>
    /// Zero-duration tints that ignore the lock and do not update currentColor.
    /// </summary>
    private void MakeSureProperColorSet() {

        Vector3 myForwardRounded = new Vector3(MathHelper.Round(transform.forward.x, 1), MathHelper.Round(transform.forward.y, 1), MathHelper.Round(transform.forward.z, 1));

        if (!myForwardRounded.x.Equals(rightWallX) || !myForwardRounded.y.Equals(rightWallY) || !myForwardRounded.z.Equals(rightWallZ)) {

            sprite.material.DOColor(colorNormalWall, 0f);
        } else {

            sprite.material.DOColor(colorLightWall, 0f);
        }
    }

    public void UpdateLastForwardPosition() {
        lastForwardPosition = transform.forward;
    }

	/// <summary>
	/// Immediate version: it colors by the current forward, syncs lastTouchedArrow, then stores
	/// forward so the next rotation can match this arrow.
	/// </summary>
	public void UpdateWallColor() {

        if (MathHelper.Round(transform.forward.x, 1).Equals(rightWallX)&& MathHelper.Round(transform.forward.y, 1).Equals(rightWallY) && MathHelper.Round(transform.forward.z, 1).Equals(rightWallZ)) {

            if (!isSpriteChangeLocked) {
                sprite.material.DOColor(colorLightWall, 0f);
            }

            currentColor = colorLightWall;
            currentArrowColor = colorArrowLight;

            if (lastTouchedArrow != null) {
                lastTouchedArrow.SetColorToLightWall(0f);
            }

        } else {

            if (!isSpriteChangeLocked) {
                sprite.material.DOColor(colorNormalWall, 0f);
            }

            currentColor = colorNormalWall;
            currentArrowColor = colorArrowNormal;

            if (lastTouchedArrow != null) {
                lastTouchedArrow.SetColorToNormalWall(0f);
            }
        }

        lastForwardPosition = transform.forward;
    }

    void Start() {
    }

    /// <summary>
    /// Keeps a public copy of the forward vector current every frame.
    /// </summary>
    void Update() {
        currentForwardPosition = transform.forward;
    }
}
