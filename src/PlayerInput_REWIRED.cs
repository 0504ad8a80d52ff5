using System;
using System.Collections.Generic;
using Rewired;
using UnityEngine;

/// <summary>
/// <list type="bullet">
/// <item>Used to provide an input interface that can hook into various input systems without it being hard-coded in to gameplay scripts.</item>
/// <item>Provides a layer between Rewired and Gameplay code</item>
/// </list>
/// </summary>
public class PlayerInput_REWIRED : IPlayerInputWrapper
{
    private Player _player;
    private Dictionary<InputButton, int> _buttonMap = new Dictionary<InputButton, int>();
    private Dictionary<InputAxis, int>   _axisMap   = new Dictionary<InputAxis, int>();
    public PlayerInput_REWIRED(int pID)
    {
        // Rewired needs an InputManager in the scene before ReInput can be used. One is spawned
        // from Resources only when none exists, so building several wrappers never creates
        // duplicates.
        if ( UnityEngine.Object.FindObjectOfType<InputManager>() == null )
        {
            UnityEngine.Object.Instantiate( Resources.Load<GameObject>( "RewiredInputManager" ) );
        }

        // pID is the Rewired player index, so each wrapper reads only that player's mapped
        // controllers.
        _player = ReInput.players.GetPlayer(pID);
        
        // These names must match the actions in the Rewired Input Manager exactly. Every
        // InputButton or InputAxis queried later needs an entry in these maps, or the dictionary
        // lookup throws KeyNotFoundException.
        _buttonMap[InputButton.USE]         = ReInput.mapping.GetActionId("Use");        // Rewired Action "Use" - defined in Rewired Input Manager
        _buttonMap[InputButton.SWAP] = ReInput.mapping.GetActionId("Swap"); // Rewired Action "Swap" - defined in Rewired Input Manager
        _buttonMap[InputButton.JUMP]         = ReInput.mapping.GetActionId("Jump");        // Rewired Action "Jump" - defined in Rewired Input Manager
        _buttonMap[InputButton.BOMB]         = ReInput.mapping.GetActionId("Bomb");        // Rewired Action "Bomb" - defined in Rewired Input Manager
        _buttonMap[InputButton.SCRATCH]         = ReInput.mapping.GetActionId("Scratch");        // Rewired Action "Scratch" - defined in Rewired Input Manager

        _axisMap[InputAxis.MOVEX]            = ReInput.mapping.GetActionId("MoveX");       // Rewired Action "MoveX" - defined in Rewired Input Manager
        _axisMap[InputAxis.MOVEY]            = ReInput.mapping.GetActionId("MoveY");       // Rewired Action "MoveY" - defined in Rewired Input Manager
        _axisMap[InputAxis.AIMX]         = ReInput.mapping.GetActionId( "AimX" );        // Rewired Action "AimX" - defined in Rewired Input Manager
        _axisMap[InputAxis.AIMY]         = ReInput.mapping.GetActionId( "AimY" );        // Rewired Action "AimY" - defined in Rewired Input Manager
    }
    
    private int GetActionID(InputButton button) { return _buttonMap[button]; }
    private int GetActionID(InputAxis axis)     { return _axisMap[axis]; }
    
    public bool       GetButtonDown(InputButton button) { return _player.GetButtonDown(GetActionID(button)); }
    public bool       GetButtonUp(InputButton button)   { return _player.GetButtonUp(GetActionID(button)); }
    public bool       GetButton(InputButton button)     { return _player.GetButton(GetActionID(button)); }
    /// <summary>
    /// The order matters: a press frame reports DOWN, a release frame reports UP, and held frames
    /// report PRESSING. Each frame therefore yields exactly one state.
    /// </summary>
    public InputState GetButtonState(InputButton button)
    {
        int actionID = GetActionID(button);
        if ( _player.GetButtonDown(actionID) ) { return InputState.DOWN; }
        if ( _player.GetButtonUp(actionID) )   { return InputState.UP; }
        if ( _player.GetButton(actionID) )     { return InputState.PRESSING; }
        return InputState.OFF;
    }
    public float GetAxis(InputAxis axis) { return _player.GetAxis(GetActionID(axis)); }
}
