/*
 * Shows an input's label, and the icon matching the current input type. Any other input type
 * leaves the previous sprite in place.
 */
using Cysharp.Threading.Tasks;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class InputNavigationDisplay : MonoBehaviour
{
    public TMP_Text text;
    public Image icon;

    public async UniTaskVoid Display(CMS_InputNavigation _input)
    {
        text.text = _input.inputName;

        switch (AssetLibrary.Instance.currentInputType.inputType)
        {
            case InputTypeEnum.keyboard:
                icon.sprite = _input.keyboardIcon;
                break;
            case InputTypeEnum.gamepad:
                icon.sprite = _input.gamepadIcon;
                break;
        }

        await UniTask.Yield();
    }
}
