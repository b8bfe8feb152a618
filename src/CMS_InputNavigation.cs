/*
 * Asset pairing an input label with its keyboard and gamepad icons.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "InputNavigation", menuName = "ScriptableObjects/InputNavigation")]
public class CMS_InputNavigation : ScriptableObject
{
    public string inputName;
    public Sprite keyboardIcon;
    public Sprite gamepadIcon;
}
