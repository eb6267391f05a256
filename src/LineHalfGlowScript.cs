/*
 * Drives the glow sprite on a connection line half. Start makes it transparent and instantly tints
 * it to the touch-lock glow color. FadeIn and FadeOut stop running tweens and fade the alpha over
 * 0.2 s.
 */
using UnityEngine;

using DG.Tweening;

public class LineHalfGlowScript : MonoBehaviour {
    private SpriteRenderer spriteRenderer;

    private void Awake() {
        this.spriteRenderer = GetComponent<SpriteRenderer>();
    }

    void Start () {
        spriteRenderer.DOFade(0, 0f);
        spriteRenderer.material.DOColor(ColorHelper.hexToColor(ColorConfig.CONNECTION_LINE_TOUCH_LOCK_GLOW), 0f);
    }

    void Update () {

    }

    public void FadeIn() {
        // Stopping earlier tweens keeps an unfinished fade from competing with the new one;
        // FadeOut does the same.
        spriteRenderer.DOKill();
        spriteRenderer.DOFade(1, 0.2f);
    }

    public void FadeOut() {
        spriteRenderer.DOKill();
        spriteRenderer.DOFade(0f, 0.2f);
    }
}
