/*
 * Defines an asset, created from the editor menu, that pairs a music name with one audio clip.
 */
using UnityEngine;
using UnityEngine.EventSystems;

using TMPro;

[CreateAssetMenu(fileName = "Music", menuName = "ScriptableObjects/Music")]
public class CMS_Music : ScriptableObject
{
    public string musicName;
    public AudioClip musicClip;
}
