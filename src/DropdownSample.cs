/*
 * Shows a message reporting the values of two TextMeshPro dropdowns when a button is clicked.
 */
using UnityEngine;
using TMPro;

public class DropdownSample : MonoBehaviour
{
    [SerializeField]
    private TextMeshProUGUI text = default;

    [SerializeField]
    private TMP_Dropdown dropdownWithoutPlaceholder = default;

    [SerializeField]
    private TMP_Dropdown dropdownWithPlaceholder = default;

    public void OnButtonClick()
    {
        // Only the placeholder dropdown is checked. A negative value there gives the error text,
        // while the other dropdown's value is shown as it is.
        text.text = dropdownWithPlaceholder.value > -1 ?
            "Selected values:\n" + dropdownWithoutPlaceholder.value +
            " - " + dropdownWithPlaceholder.value : "Error: Please make a selection";
    }
}
