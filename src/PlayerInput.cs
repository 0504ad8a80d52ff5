/*
 * A per-player input front end: the constructor wraps an IPlayerInputWrapper built from the player
 * ID, and each query forwards to it, with helpers that combine two axes into a vector.
 */
using UnityEngine;


public class PlayerInput
{

    IPlayerInputWrapper _input;
    Vector2 _axis;

    public PlayerInput(int pID) {

        _input = new PlayerInput_REWIRED(pID);
    }

   
    public bool GetButtonDown(InputButton button) {
        return _input.GetButtonDown(button);
    }
    public bool GetButtonUp(InputButton button) {
        return _input.GetButtonUp(button);
    }
    public bool GetButton(InputButton button) {
        return _input.GetButton(button);
    }
    public InputState GetButtonState(InputButton button) {
        return _input.GetButtonState(button);
    }

    public float GetAxis(InputAxis axis) {
        return _input.GetAxis(axis);
    }
    /// <summary>
    /// Reuses the _axis field and normalizes by default, so any tilt gives length 1; IsAiming
    /// therefore reads the raw length and compares it with 0.1.
    /// </summary>
    public Vector2 GetVector(InputAxis axisX, InputAxis axisY, bool normalized = true) {
        _axis.x = GetAxis(axisX);
        _axis.y = GetAxis(axisY);
        if(normalized) return _axis.normalized;
        return _axis;
    }
    public Vector2 GetMoveVector() {
        return GetVector(InputAxis.MOVEX, InputAxis.MOVEY);
    }
    public Vector2 GetAimVector() {
        return GetVector(InputAxis.AIMX, InputAxis.AIMY);
    }

    public bool IsAiming() {
        return GetVector(InputAxis.AIMX, InputAxis.AIMY, false).magnitude > 0.1f;
    }
}
