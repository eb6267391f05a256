/*
 * String constants naming the last level, level progress and two mute-state keys.
 */
using UnityEngine;

public class PrefsConfig : MonoBehaviour {

	public const string LAST_LEVEL				= "last_level";
	public const string LEVEL_PROGRESS			= "level_progress";
	public const string MUTE_STATE			= "mute_state";
	public const string MUTE_STATE_MUSIC			= "mute_state_music";

}
