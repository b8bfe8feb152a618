/*
 * Defines an asset, created from the editor menu, that pairs a sound-effect name with one audio
 * clip.
 */
using UnityEngine;
using UnityEngine.EventSystems;

using TMPro;

[CreateAssetMenu(fileName = "SFX", menuName = "ScriptableObjects/SFX")]
public class CMS_SFX : ScriptableObject
{
    public string sfxName;
    public AudioClip sfxClip;
}
