/*
 * Defines an editor-made asset that gives an input kind a display name and icon.
 */
using UnityEngine;
using UnityEngine.EventSystems;

using TMPro;

[CreateAssetMenu(fileName = "InputType", menuName = "ScriptableObjects/InputType")]
public class InputType : ScriptableObject
{
    public InputTypeEnum inputType;
    public string inputName;
    public Sprite inputIcon;
}
