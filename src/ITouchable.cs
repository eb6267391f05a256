/*
 * Contract for clickable objects; TouchDetector.Awake uses SetTouchDetector and GetTransform to
 * attach itself.
 */
using UnityEngine;

public interface ITouchable {

    void OnClick();
    Transform GetTransform();
    void SetTouchDetector(TouchDetector touchDetectorIn);
	
}
