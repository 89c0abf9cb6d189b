/*
 * Holds the game's sound effect clips, one public AudioClip field per sound, on a component with
 * no behaviour of its own. Unity serialises these public fields, so each clip is assigned on the
 * object in the editor, and other scripts read the clip they need from this component. A field
 * left unassigned stays null, so a reader gets no clip for that sound.
 */
using UnityEngine;

/// <summary>
/// The gameplay sound clips, kept on the GameControll object.
/// </summary>
public class GamePlaySounds : MonoBehaviour
{
	public AudioClip elementsFallingSoundClip;
	public AudioClip hintSoundClip;
	public AudioClip lockDestroyingSoundClip;
	public AudioClip match3SoundClip;
	public AudioClip match4CreationSoundClip;
	public AudioClip match4v4SoundClip;
	public AudioClip match4v5SoundClip;
	public AudioClip match4v6SoundClip;
	public AudioClip match4vLSoundClip;
	public AudioClip match5CreationClip;
	public AudioClip match5spV6spSoundClip;
	public AudioClip match5v5SoundClip;
	public AudioClip match5v6SoundClip;
	public AudioClip match5vLSoundClip;
	public AudioClip match6CreationClip;
	public AudioClip match6v6SoundClip;
	public AudioClip match6vLSoundClip;
	public AudioClip matchLCreationClip;
	public AudioClip matchLvLSoundClip;
	public AudioClip oneStarReachedSoundClip;
	public AudioClip rahulDestroyingSoundClip;
	public AudioClip rajnikanthPowerUpSoundClip;
	public AudioClip randomShuffleClip;
	public AudioClip sachinPowerUpSoundClip;
	public AudioClip salmanPowerUpSoundClip;
	public AudioClip successfullPurchaseSoundClip;
	public AudioClip threeStarReachedSoundClip;
	public AudioClip threeXBlockerSoundClip;
	public AudioClip twoStarReachedSoundClip;
}
