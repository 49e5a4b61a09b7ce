/*
 * Fills a dropdown with the names in ChangeValue.valueNames. When an option is picked, it points
 * the parent ChangeValue at the matching field by casting the option index to FieldValues.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ChangeValueSelector : MonoBehaviour
{
    private ChangeValue changeValue;
    private Dropdown dropdown;

    // Start is called before the first frame update
    void Start()
    {
        changeValue = GetComponentInParent<ChangeValue>();
        dropdown = GetComponent<Dropdown>();
        dropdown.ClearOptions();
        // Clearing the old options and listeners first leaves the dropdown with only these labels
        // and this script's handlers.
        dropdown.onValueChanged.RemoveAllListeners();

        List<Dropdown.OptionData> newOptionsList = new List<Dropdown.OptionData>();
        for (int i = 0; i < ChangeValue.valueNames.Length; i++)
        {
            newOptionsList.Add(new Dropdown.OptionData(ChangeValue.valueNames[i]));
            // Each pass of the loop adds another listener, so one selection change runs SetOption
            // once per name, each time with the same dropdown value.
            dropdown.onValueChanged.AddListener((int val) =>
            {
                SetOption(dropdown.value);
            });
        }

        dropdown.AddOptions(newOptionsList);
    }

    public void SetOption(int option)
    {
        changeValue.field = (FieldValues)option;
    }
}
