/*
 * Shows the current key for one input action and lets the player rebind it by clicking a button.
 * Start fills the info text, hooks the click and draws the binding. A click presses the key art
 * down and starts an interactive rebind. When the rebind completes or is cancelled, the art lifts,
 * the action is re-enabled and the binding is redrawn. The click handler, the rebind callbacks and
 * hover all share the isRebinding flag, so only one rebind runs at a time and the highlighter
 * stays put during it.
 */
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using System.Linq;
using UnityEngine.InputSystem;

/// <summary>
/// RequireComponent makes Unity add a Button to this object, but rebindButton is a separate field
/// and may point at another button.
/// </summary>
[RequireComponent(typeof(Button))]
public class KeybindInformation : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler
{
    /// <summary>
    /// Every lookup goes through this asset, so a rebind changes the binding held by its action.
    /// </summary>
    public InputActionAsset inputActions; // Reference to your input actions asset
    public Button rebindButton; // Reference to the button to trigger rebinding
    public TMP_Text bindText; // Reference to text to display input action binding
    /// <summary>
    /// infoText receives the value of text once in Start, and later changes to text are not shown.
    /// </summary>
    public TMP_Text infoText;
    /// <summary>
    /// bindText2 always receives the same string as bindText.
    /// </summary>
    public TMP_Text bindText2; // Reference to text to display input action binding
    /// <summary>
    /// All three pad shapes animate together on press and release, and any pad left unassigned is
    /// skipped.
    /// </summary>
    public RectTransform kpadRectTransform; // Reference to the RectTransform of the keypad button
    public RectTransform epadRectTransform; // Reference to the RectTransform of the keypad button
    public RectTransform lpadRectTransform; // Reference to the RectTransform of the keypad button
    public RectTransform highlighter; // Reference to the RectTransform of the highlighter
    public VerticalLayoutGroup layoutGroup; // Reference to the Vertical Layout Group component
    public string inputActionName; // Name of the input action to be rebound
    public string text;

    /// <summary>
    /// After a single-key binding is drawn, ActivateKeyRectTransform leaves exactly one of these
    /// three key shapes active.
    /// </summary>
    public RectTransform normalKeyRectTransform;
    public RectTransform enterKeyRectTransform;
    public RectTransform longKeyRectTransform;


    /// <summary>
    /// Kept so OnDisable can cancel and dispose of a rebind that is still held; the complete and cancel
    /// callbacks dispose of it themselves.
    /// </summary>
    public InputActionRebindingExtensions.RebindingOperation rebindOperation; // Rebinding operation object
    /// <summary>
    /// Set true when a rebind starts and false in both of its callbacks; while it is true, clicks
    /// and hover are ignored.
    /// </summary>
    public bool isRebinding; // Flag to indicate if rebinding is currently in progress

    private RectTransform currentHoveredButton;

    private void Start()
    {
        infoText.text = text;
        // This guard and the one in StartRebinding stop a second click from pressing the art again
        // while a rebind is waiting for input.
        rebindButton.onClick.AddListener(() =>
        {
            if (!isRebinding)
            {
                AnimateButtonDown();
                StartRebinding(inputActionName);
            }
        });

        // Draws the binding as it stands at start-up, including any override already on the
        // action.
        UpdateBindingDisplay(inputActionName);
        ValidateFields();  // Validate that everything is assigned

        
    }

    /// <summary>
    /// Only logs missing references and does not stop the component from running.
    /// </summary>
    private void ValidateFields()
    {
        if (kpadRectTransform == null)
        {
            Debug.LogError("kpadRectTransform is not assigned!");
        }
        if (highlighter == null)
        {
            Debug.LogError("Highlighter is not assigned!");
        }
        if (normalKeyRectTransform == null || enterKeyRectTransform == null || longKeyRectTransform == null)
        {
            Debug.LogError("One or more RectTransforms are not assigned!");
        }
    }

    /// <summary>
    /// Builds a readable label for the action's binding and writes it to both bind texts. A missing
    /// action, or one with no bindings, leaves the texts unchanged.
    /// </summary>
    public void UpdateBindingDisplay(string actionName)
    {
        InputAction action = inputActions.FindAction(actionName);
        if (action != null)
        {
            string bindingDisplay = string.Empty;
            if (action.bindings.Count > 0)
            {
                // The first binding decides the layout: a composite is shown as one line per
                // direction, and anything else as a single key.
                if (action.bindings[0].isComposite)
                {
                    // Only get bindings that are part of a composite
                    var compositeBindings = action.bindings.Where(b => b.isPartOfComposite).Select(b => new { Path = b.effectivePath, Name = b.name }).ToList();

                    // Only parts named Up, Down, Left or Right are written, each on its own line
                    // in binding order; parts with other names add nothing.
                    foreach (var binding in compositeBindings)
                    {
                        if (binding.Name == "Up")
                            bindingDisplay += $"Up: {InputControlPath.ToHumanReadableString(binding.Path)}\n";

                        if (binding.Name == "Down")
                            bindingDisplay += $"Down: {InputControlPath.ToHumanReadableString(binding.Path)}\n";

                        if (binding.Name == "Left")
                            bindingDisplay += $"Left: {InputControlPath.ToHumanReadableString(binding.Path)}\n";

                        if (binding.Name == "Right")
                            bindingDisplay += $"Right: {InputControlPath.ToHumanReadableString(binding.Path)}\n";
                    }

                    bindText.text = bindingDisplay;
                    bindText2.text = bindingDisplay;
                }
                else
                {
                    // effectivePath includes any rebind override, and OmitDevice drops the device
                    // name, so only the key itself is shown.
                    bindingDisplay = InputControlPath.ToHumanReadableString(action.bindings[0].effectivePath, InputControlPath.HumanReadableStringOptions.OmitDevice);
                    bindText.text = bindingDisplay;
                    bindText2.text = bindingDisplay;

                    // Activate the correct RectTransform based on the binding type
                    if (bindingDisplay == "Enter")
                    {
                        // Key shape rule: "Enter" gets its own shape, a longer label such as
                        // "Space" (length 5) gets the long shape, and a one-character label such
                        // as "A" gets the normal shape.
                        ActivateKeyRectTransform(enterKeyRectTransform);
                    }
                    else if (bindingDisplay.Length > 1) // "Long" keys are determined by the length of the display string
                    {
                        ActivateKeyRectTransform(longKeyRectTransform);
                    }
                    else
                    {
                        ActivateKeyRectTransform(normalKeyRectTransform);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Starts an interactive rebind of the named action, which waits for the next input and stores
    /// it as the new binding. It does nothing if the action is not found or a rebind is already
    /// running.
    /// </summary>
    public void StartRebinding(string actionName)
    {
        InputAction action = inputActions.FindAction(actionName);
        if (action != null)
        {
            if (isRebinding)
            {
                Debug.LogWarning("Already rebinding.");
                return; // Prevent multiple rebinding operations
            }

            isRebinding = true;
            // The Input System will not rebind an enabled action, so it is disabled here and
            // enabled again in both callbacks.
            action.Disable(); // Temporarily disable the action while rebinding

            // Mouse position and delta are excluded so that simply moving the mouse does not
            // become the new binding, and Escape cancels instead of being bound.
            rebindOperation = action.PerformInteractiveRebinding()
                .WithControlsExcluding("<Mouse>/position")
                .WithControlsExcluding("<Mouse>/delta")
                .WithCancelingThrough("<Keyboard>/escape")
                .OnComplete(operation =>
                {
                    AnimateButtonUp(); // Animate the button back up

                    operation.Dispose(); // Dispose of the operation object
                    action.Enable(); // Re-enable the action after rebinding is completed
                    UpdateBindingDisplay(actionName); // Update the text
                    isRebinding = false; // Reset the rebinding flag
                })
                .OnCancel(operation =>
                {
                    // Cancelling runs the same cleanup as completing, so the old binding is
                    // redrawn and the flag is cleared either way.
                    AnimateButtonUp(); // Animate the button back up

                    operation.Dispose(); // Dispose of the operation object
                    action.Enable(); // Re-enable the action after rebinding is canceled
                    UpdateBindingDisplay(actionName); // Update the text
                    isRebinding = false; // Reset the rebinding flag
                })
                .Start(); // Start the rebinding process
        }
    }


    // Animate the button when it is pressed down
    private void AnimateButtonDown()
    {
        // Pressed look: each pad shrinks to 95%, moves to local Y 1.5 and is tinted grey.
        AnimateButtonTransform(kpadRectTransform, new Vector3(0.95f, 0.95f, 1), 1.5f, new Color(0.702f, 0.702f, 0.702f));
        AnimateButtonTransform(epadRectTransform, new Vector3(0.95f, 0.95f, 1), 1.5f, new Color(0.702f, 0.702f, 0.702f));
        AnimateButtonTransform(lpadRectTransform, new Vector3(0.95f, 0.95f, 1), 1.5f, new Color(0.702f, 0.702f, 0.702f));
    }

    // Animate the button when it is lifted up
    private void AnimateButtonUp()
    {
        // Released look: each pad returns to full size, local Y 2.5959 and a white tint, reversing
        // AnimateButtonDown.
        AnimateButtonTransform(kpadRectTransform, new Vector3(1f, 1f, 1), 2.5959f, new Color(1f, 1f, 1f));
        AnimateButtonTransform(epadRectTransform, new Vector3(1, 1f, 1), 2.5959f, new Color(1f, 1f, 1f));
        AnimateButtonTransform(lpadRectTransform, new Vector3(1, 1f, 1), 2.5959f, new Color(1f, 1f, 1f));
    }

    // Animate the button's movement and scaling
    private void AnimateButtonTransform(RectTransform rectTransform, Vector3 scale, float moveY, Color color)
    {
        // Unassigned pads are skipped without an error, which is why callers can always pass all
        // three.
        if (rectTransform == null)
        {
            return;
        }

        var image = rectTransform.GetComponent<Image>();
        if (image == null)
        {
            Debug.LogError("No Image component found on RectTransform!");
            return;
        }

        // Kill any existing tweens to avoid conflicts
        rectTransform.DOKill();

        // Animate the scale and position
        rectTransform.DOScale(scale, 0.3f).SetEase(Ease.OutBack);
        // moveY is an absolute local Y, not an offset, so repeated presses always land in the same
        // place; the DOKill above stops a press tween and a release tween from fighting.
        rectTransform.DOLocalMoveY(moveY, 0.3f).SetEase(Ease.OutBack);

        // Animate the color of the button
        image.DOColor(color, 0.2f).SetEase(Ease.Linear);
    }

    // Handle pointer enter event to move the highlighter to the hovered button
    public void OnPointerEnter(PointerEventData eventData)
    {
        // Hover is ignored during a rebind so the highlighter stays on the key being rebound.
        if (isRebinding)
            return;

        // pointerEnter is the object the pointer entered, which may be a child of this button, and
        // the highlighter lines up with its world Y.
        RectTransform hoveredButton = eventData.pointerEnter.GetComponent<RectTransform>();
        if (hoveredButton != null)
        {
            currentHoveredButton = hoveredButton; // Store the currently hovered button
            MoveHighlighterToButton(hoveredButton);
        }
    }

    // Handle pointer exit event (no action needed here)
    public void OnPointerExit(PointerEventData eventData)
    {
        // No action needed here since we are moving to next hover
    }

    // Move the highlighter to the target button
    private void MoveHighlighterToButton(RectTransform targetButton)
    {
        if (targetButton == null || highlighter == null)
        {
            return;
        }

        // Kill any existing tweens to avoid conflicts
        highlighter.DOKill();

        // Animate the movement of the highlighter to the target button
        highlighter.DOMoveY(targetButton.position.y, 0.3f).SetEase(Ease.OutCirc);
    }

    // Set the action to display and the text element that shows its binding
    public void SetKeybindInformation(string actionName, TMP_Text textElement)
    {
        // Lets other code point this component at another action and text element. The new text
        // replaces bindText, and the label is redrawn at once into it and into bindText2.
        this.inputActionName = actionName;
        this.bindText = textElement;
        UpdateBindingDisplay(actionName);
    }

    /// <summary>
    /// Hides all three shapes and then shows the requested one, so at most one is visible; passing
    /// null leaves all three hidden.
    /// </summary>
    private void ActivateKeyRectTransform(RectTransform keyRectTransform)
    {
        // Deactivate all RectTransforms first
        normalKeyRectTransform.gameObject.SetActive(false);
        enterKeyRectTransform.gameObject.SetActive(false);
        longKeyRectTransform.gameObject.SetActive(false);

        // Activate the desired key transform
        if (keyRectTransform != null)
        {
            keyRectTransform.gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// Cancels and ends a rebind operation that is still held when the component is disabled.
    /// </summary>
    private void OnDisable()
    {
        // Cancel a rebind still waiting, so its callback re-enables the action, then dispose of it
        rebindOperation?.Cancel();
        rebindOperation?.Dispose();
    }
}
