using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.InputSystem.Composites;
using UnityEngine.InputSystem.Controls;
using UnityEngine.InputSystem.Layouts;
using UnityEngine.InputSystem.Utilities;

// This is just an adapted version of GamePad Vector2 Composite.
// However, it does not apply a radial normalize on the resultant Vector2.
// Just as the gamepads sticks do.

[DisplayStringFormat("{multiplier}*{stick}")]
public class CustomComposite : InputBindingComposite<Vector2>
{
    [InputControl(layout = "Axis")]
    public int multiplier;

    public float scaleFactor = 1.0f;  // Configurable scale factor for individual control sensitivity.

    [InputControl(layout = "Vector2")]
    public int stick;

    [RuntimeInitializeOnLoadMethod(RuntimeInitializeLoadType.BeforeSceneLoad)]
    private static void Initialize()
    {
        // Registers the binding composite.
        InputSystem.RegisterBindingComposite<CustomComposite>();
    }

    public override Vector2 ReadValue(ref InputBindingCompositeContext context)
    {
        var value = context.ReadValue<Vector2, Vector2MagnitudeComparer>(stick); //obtains the vector of the joystick

        var multiplierValue = context.ReadValue<float>(multiplier);

        return value * (multiplierValue * scaleFactor);
    }
}
