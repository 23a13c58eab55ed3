/*
 * Restores default key bindings for a list of configured actions when its button handler runs.
 * Each entry gives an action asset and action name; each action that is found loses all overrides
 * and refreshes its shown binding.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.InputSystem;

public class DefaultKeyBind : MonoBehaviour
{
    [SerializeField]
    private List<KeybindInformation> keybindList;
    // Start is called before the first frame update
    void Start()
    {
        
    }

    public void DefaultBtn()
    {
        for(int i = 0; i < keybindList.Count; ++i)
        {
            InputAction action = keybindList[i].inputActions.FindAction(keybindList[i].inputActionName);
            if(action != null)
            {
                action.RemoveAllBindingOverrides();
                keybindList[i].UpdateBindingDisplay(keybindList[i].inputActionName);
            }
        }
    }
}
